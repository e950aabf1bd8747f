using UnityEngine;

namespace VelnoLia.TunnelRush
{
    /// <summary>
    /// Bends the plane and camera to look like it is following the same bend as the level blocks
    /// </summary>
    public class PositionInTunnel : MonoBehaviour
    {
        private Vector3 startOffset;

        void Awake()
        {
            startOffset = transform.localPosition;
            // Only the x/y offset is kept; z always comes from the object's current world
            // position.
            startOffset.z = 0f;
        }

        void Update()
        {
            // Calculate the bend offset for the current z position
            var pos = transform.position;
            float z = pos.z;
            // The bend at the player's spot is subtracted, so the player and camera follow the
            // tunnel relative to the camera.
            pos = startOffset + GameManager.LevelManager.CalcOffset(z) - GameManager.LevelManager.CameraOffset;
            pos.z = z;
            transform.position = pos;
        }
    }
}
