using UnityEngine;

namespace VelnoLia.TunnelRush
{
    /// <summary>
    /// Handles generating blocks from the LevelSections
    /// </summary>
    public class LevelManager : MonoBehaviour
    {
        private int material_ZOffset;
        private int material_Bend;
        private int material_BendFreq;
        private int material_CameraOffset;

        /// <summary>
        /// All LevelSections found under this object
        /// </summary>
        private LevelSection[] sections;

        /// <summary>
        /// List of blocks that are currently on the track
        /// </summary>
        private System.Collections.Generic.List<LevelBlock> activeBlocks;

        /// <summary>
        /// Position that the next block will be placed
        /// </summary>
        private float currentZ;

        /// <summary>
        /// Index of the section that we are currently spawning blocks from
        /// </summary>
        private int currentSectionIdx;

        /// <summary>
        /// Distance along the tunnel that we have generated
        /// </summary>
        private float zOffset;

        /// <summary>
        /// Length of the tunnel in view (farthest distance that we will generate)
        /// </summary>
        [Tooltip("Visible length of the tunnel")]
        public float tunnelLength = 500f;

        /// <summary>
        /// Distance we should keep blocks alive for behind us
        /// </summary>
        [Tooltip("Visible length of the tunnel")]
        public float despawnDistance = 20f;

        /// <summary>
        /// How wavy will the tunnel be 'waviness'
        /// </summary>
        [Tooltip("How 'bendy' is the tunnel")]
        public float bendFreq = 0.5f;

        /// <summary>
        /// Amplitude of the sin function used for bending the tunnel
        /// </summary>
        [Tooltip("How large are the bends in the tunnel")]
        public float bendAmp = 50f;

        // Actual values being used for bending - can be changed by game modes
        private float m_bendFreq = 0.5f;
        private float m_bendAmp = 50f;

        /// <summary>
        /// Camera offset from the player
        /// </summary>
        private Vector3 cameraOffset;

        /// <summary>
        /// Player object reference
        /// </summary>
        private PlayerControl player;

        /// <summary>
        /// Singleton reference
        /// </summary>
        private static LevelManager instance;

        private bool enableGeneration = true;

        /// <summary>
        /// How far we have gone
        /// </summary>
        public float TotalDistance
        {
            get { return zOffset; }
        }

        public float BendAmplitude
        {
            get { return m_bendAmp; }
        }

        public float TunnelLength
        {
            get { return tunnelLength; }
        }

        public float DespawnDistance
        {
            get { return despawnDistance; }
        }

        public Vector3 CameraOffset
        {
            get { return cameraOffset; }
        }

        public bool EnableGeneration
        {
            get
            {
                return enableGeneration;
            }
            set
            {
                // Writes through the static instance, so the setter affects the live manager
                // whichever reference it is called on.
                instance.enableGeneration = value;
            }
        }

        private void Awake()
        {
            material_ZOffset = Shader.PropertyToID("_ZOffset");
            material_Bend = Shader.PropertyToID("_Bend");
            material_BendFreq = Shader.PropertyToID("_BendFreq");
            material_CameraOffset = Shader.PropertyToID("_CameraOffset");
        }

        // Use this for initialization
        void Start()
        {
            // The instance is assigned in Start, so the EnableGeneration setter cannot be used
            // before this runs.
            instance = this;

            // Find the child blocks
            sections = GetComponentsInChildren<LevelSection>();

            // Find the player
            player = FindObjectOfType<PlayerControl>();

            activeBlocks = new System.Collections.Generic.List<LevelBlock>();

            // Initialise the sections
            for (int i = 0; i < sections.Length; i++)
            {
                sections[i].Initialise();
            }

            setFogDistance();
            enableGeneration = true;

        }

        public void setFogDistance()
        {
            // Example: with tunnelLength 500, fog starts at 300 and ends at 440, hiding blocks as
            // they spawn at the far end.
            RenderSettings.fogStartDistance =(0.7f * tunnelLength) - 50;
            RenderSettings.fogEndDistance = tunnelLength - 60;
            RenderSettings.fog = true;
        }

        private void OnEnable()
        {
            EventsManager.AddListner(EventsManager.Events.GameModeChanged, Reset);
        }
        
        private void OnDisable()
        {
            EventsManager.RemoveListner(EventsManager.Events.GameModeChanged, Reset);
        }

        void OnDestroy()
        {
            Shader.SetGlobalFloat(material_ZOffset, 0f);
            Shader.SetGlobalFloat(material_Bend, 0f);
            Shader.SetGlobalFloat(material_BendFreq, 1f);
            Shader.SetGlobalVector(material_CameraOffset, Vector3.zero);
        }

        /// <summary>
        /// Reset back to starting state
        /// </summary>
        public void Reset()
        {
            // A mode change while the player is dead leaves the track as it is.
            if (GameManager.CurrentState == GameManager.GameState.Dead)
            {
                return;
            }

            // Bends are lower in hard mode because it's basically impossible
            m_bendFreq = (GameManager.CurrentMode == GameManager.HardMode) ? 1f : bendFreq;
            m_bendAmp = (GameManager.CurrentMode == GameManager.HardMode) ? 30f : bendAmp;
            
            // Reset the current position, and clear the generated blocks
            currentZ = 0f;
            zOffset = 0f;
            currentSectionIdx = 0;
            enableGeneration = true;
            for (int i = 0; i < sections.Length; i++)
            {
                sections[i].Reset();
            }

            // Generated blocks are destroyed here; the templates in each section's pool are kept.
            for (int i = 0; i < activeBlocks.Count; i++)
            {
                Destroy(activeBlocks[i].gameObject);
            }

            activeBlocks.Clear();
        }

        public void StartGame()
        {
            Reset();

            // Build out the first few sections
            currentSectionIdx = 1;
            sections[currentSectionIdx].StartSection();
        }

        public Vector3 CalcOffset(float zPos)
        {
            // We use 4 different functions to make a random blend that appears to go in a circle in the x/y
            float fZ = 0.01f * m_bendFreq * (zPos + zOffset);
            float sX = Mathf.Sin(fZ + 0f);
            float sY = Mathf.Sin(fZ * 1.77f);
            float sX2 = Mathf.Sin(fZ * 0.57f);
            float sY2 = Mathf.Sin(fZ * 0.31f);

            // The 1 keeps z shifted away from zero. z feeds the vector's x and x feeds its y,
            // giving the circular x/y drift.
            float z = 1f + (sX2 * (sX*sY)) - (sX * sX2) + sY2;
            float x = (sX2 * sY) - (sX * sY2);

            // Bend along the freq
            return m_bendAmp * new Vector3(z, x, 0f);
        }

        // Update is called once per frame
        void Update()
        {

            float distance = player.Speed;
            if(GameManager.CurrentState == GameManager.GameState.InMenus){
                // In the menu the track scrolls at a fixed 20 units per second while the player's
                // own speed does not apply.
                distance = 20f;
            }

            float travel = distance * Time.deltaTime;

            // The next spawn point moves back with the blocks so new blocks join up with the last
            // one.
            currentZ -= travel;

            for (int i = 0; i < activeBlocks.Count; i++)
            {
                var block = activeBlocks[i];
                var t = block.transform;
                t.Translate(travel * Vector3.back);

                // A block is removed once it is fully behind the player by more than
                // despawnDistance. Reverse mode keeps a whole extra tunnel length behind.
                float minZ = -block.BlockLength - despawnDistance;
                if (GameManager.CurrentMode == GameManager.ReverseMode)
                {
                    minZ -= tunnelLength;
                }
                if (t.position.z < minZ)
                {
                    activeBlocks.Remove(block);
                    Destroy(block.gameObject);
                    // Steps the index back after the removal so the block that moves into this
                    // slot is not skipped.
                    i--;
                }
            }

            // With nothing left on the track, generation is turned back on so the tunnel cannot
            // stay empty after a section break.
            if (activeBlocks.Count == 0) {
                enableGeneration = true;
            }

            float maxZ = tunnelLength;
            if (GameManager.CurrentMode == GameManager.ReverseMode)
            {
                // In reverse mode blocks are only built just past the player, because the visible
                // tunnel lies behind.
                maxZ = despawnDistance;
            }

            // A SectionBreak block turns generation off when it is created, stopping this loop
            // partway until the player reaches it.
            while (enableGeneration && currentZ < maxZ)
            {
                var block = sections[currentSectionIdx].GenerateBlock(currentZ);
                activeBlocks.Add(block);
                currentZ += block.BlockLength;

                if (sections[currentSectionIdx].IsSectionCompleted())
                {
                    currentSectionIdx++;
                    if (currentSectionIdx == sections.Length)
                    {
                        // The wrap skips index 0, so that section appears only at the start.
                        currentSectionIdx = 1;
                    }

                    sections[currentSectionIdx].StartSection();
                }
            }

            zOffset += travel;

            // The bend at the player's position is subtracted elsewhere, so the tunnel bends
            // around the camera instead of moving it away.
            cameraOffset = CalcOffset(0f);

            // Shaders bend the blocks using these global values, so they must stay in step with
            // CalcOffset.
            Shader.SetGlobalFloat (material_ZOffset, zOffset);
			Shader.SetGlobalFloat (material_Bend, m_bendAmp);
			Shader.SetGlobalFloat (material_BendFreq, m_bendFreq);
			Shader.SetGlobalVector (material_CameraOffset, cameraOffset);
        }
    }
}
