using UnityEngine;

namespace VelnoLia.TunnelRush
{
    /// <summary>
    /// Switches the player and camera between flying inside and outside the tunnel
    /// </summary>
    public class SwitchInsideOutside : MonoBehaviour
    {
        /// <summary>
        /// True if starting from inside current track, false if outside
        /// </summary>
        [Tooltip("should we be inside or outside the tunnel from this point?")]
        public bool insideTunnel = true;

        /// <summary>
        /// Radius the plane should be placed at (0f being centre)
        /// </summary>
        [Tooltip("Distance the player should be from the centre of the tunnel")]
        public float playerRadius = 8f;

        void Awake()
        {
            var look = Camera.main.GetComponent<CameraLookAhead>();
            if (look != null)
            {
                look.InsideTunnel = insideTunnel;
            }

            var player = GameManager.Player;
            if (player != null)
            {
                // Inside puts the ship below the centre and outside puts it above, at playerRadius
                // units from the centre.
                player.transform.localPosition = playerRadius * (insideTunnel ? Vector3.down : Vector3.up);
                // PlayerControl uses this flag to flip the steering direction while outside.
                player.InsideTunnel = insideTunnel;
            }
        }
    }
}
