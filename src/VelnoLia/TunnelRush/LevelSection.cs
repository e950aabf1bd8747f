using UnityEngine;

namespace VelnoLia.TunnelRush
{
    /// <summary>
    /// Collection of LevelBlocks. This allows an optional first and last fixed block and populates a child number of other 
    /// level blocks in-between the other two. This allows us to have curved sections that look fine
    /// </summary>
    public class LevelSection : MonoBehaviour
    {
        /// <summary>
        /// Optional first block
        /// </summary>
        [Tooltip("Optional LevelBlock that will always appear first in the section")]
        public LevelBlock firstBlock;

        /// <summary>
        /// Optional last block
        /// </summary>
        [Tooltip("Optional LevelBlock that will always appear last in the section")]
        public LevelBlock lastBlock;

        /// <summary>
        /// Other blocks to populate the section with
        /// </summary>
        [Tooltip("Array of LevelBlocks to build the section from")]
        public LevelBlock[] blocks;

        /// <summary>
        /// Optional material to over-ride all child blocks of this section with
        /// </summary>
        public Material overrideMat;

        /// <summary>
        /// Total length of section to build
        /// </summary>
        [Tooltip("Total number of blocks to generate in this section")]
        public float sectionLength = 10f;

        /// <summary>
        /// Parent container of the blocks currently on the track
        /// </summary>
        private Transform activeBlocks;

        /// <summary>
        /// Parent container of the blocks to spawn from
        /// </summary>
        private Transform blockPool;

        /// <summary>
        /// Should the z-rotation of the blocks be randomised
        /// </summary>
        [Tooltip("Should the z-rotation of the blocks be randomised?")]
        public bool randomiseRotation = true;

        /// <summary>
        /// Index of the next block to spawn (current section progress)
        /// </summary>
        private int blockCount;

        /// <summary>
        /// Texture name to replace
        /// </summary>
        private string defaultTunnelTextureName = "Grid";

        public void Initialise()
        {
            if (blocks.Length == 0)
            {
                Debug.LogError("No LevelBlock objects found in section " + gameObject.name);
                return;
            }

            // Setup the parent containers
            activeBlocks = new GameObject("ActiveBlocks").transform;
            activeBlocks.SetParent(transform);

            blockPool = new GameObject("BlockPool").transform;
            blockPool.gameObject.SetActive(false);
            blockPool.SetParent(transform);

            // Setup all of the block types
            if (firstBlock != null)
            {
                InitBlock(firstBlock);
                // The section's count goes up by one for each fixed end block, so the random
                // middle blocks still number sectionLength.
                sectionLength++;
            }

            if (lastBlock != null)
            {
                InitBlock(lastBlock);
                sectionLength++;
            }

            // Pool child order matters: first block, then last block, then the others.
            // GenerateBlock picks blocks by these indexes.
            for (int i = 0; i < blocks.Length; i++)
            {
                InitBlock(blocks[i]);
            }
        }

        /// <summary>
        /// Prepare a block ready for use
        /// </summary>
        /// <param name="blockPrefab">object to spawn from</param>
        private void InitBlock(LevelBlock blockPrefab)
        {
            var block = Instantiate(blockPrefab);
            block.CalcBounds();

            var meshes = block.GetComponentsInChildren<MeshFilter>();
            // Bounds are enlarged by twice the bend amplitude so blocks shifted by the shader are
            // not culled. The amplitude is read when sections are initialised, so later mode
            // changes do not update it.
            float bendFactor = 2f * GameManager.LevelManager.BendAmplitude;
            for (int i = 0; i < meshes.Length; i++)
            {
                Mesh mesh = meshes[i].mesh;
                Bounds bounds = mesh.bounds;
                bounds.Expand(bendFactor);
                mesh.bounds = bounds;

                if (overrideMat != null)
                {
                    Material mat = meshes[i].GetComponent<Renderer>().material;
                    // Only materials whose main texture is named "Grid" are swapped; other
                    // materials on the block, and those without a main texture, keep their own look.
                    if (mat.mainTexture != null && mat.mainTexture.name == defaultTunnelTextureName)
                    {
                        meshes[i].GetComponent<Renderer>().material = overrideMat;
                    }
                }
            }

            block.transform.SetParent(blockPool);
        }

        public void Reset()
        {
            blockCount = 0;
        }

        public void StartSection()
        {
            Reset();
        }

        /// <summary>
        /// Generate a block in the current position
        /// </summary>
        /// <param name="zPos"></param>
        /// <returns></returns>
        public LevelBlock GenerateBlock(float zPos)
        {
            // Find out what block to spawn next
            int nextType;

            // If there's an optional first block and we haven't spawned that yet, spawn it now
            if (blockCount == 0 && firstBlock != null)
            {
                nextType = 0;
            }
            else if (blockCount == (sectionLength - 1) && lastBlock != null)
            {
                // Check if we should be spawning the last block
                nextType = (firstBlock != null) ? 1 : 0;
            }
            else
            {
                // Random a different type but not the first or last block
                int startIdx = 0;
                if (firstBlock != null)
                {
                    startIdx++;
                }
                if (lastBlock != null)
                {
                    startIdx++;
                }

                // The upper bound is exclusive, so only the middle blocks can be chosen, never the
                // fixed first or last block.
                nextType = Random.Range(startIdx, blockPool.childCount);
            }
            
            Transform t = blockPool.GetChild(nextType);
            // Copies are made from the inactive template and then moved under the active
            // container, so they show up in the scene.
            Transform newBlock = Instantiate(t);

            newBlock.SetParent(activeBlocks);
            newBlock.position = Vector3.forward * zPos;
            if (randomiseRotation)
            {
                // Picks one of eight 45-degree steps around the tunnel axis.
                newBlock.localEulerAngles = Random.Range(0, 8) * 45f * Vector3.forward;
            }

            var block = newBlock.GetComponent<LevelBlock>();
            blockCount++;
            return block;
        }

        public bool IsSectionCompleted()
        {
            return blockCount >= sectionLength;
        }
    }
}
