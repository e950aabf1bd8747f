using UnityEngine;

namespace VelnoLia.TunnelRush
{
    public class CameraLookAhead : MonoBehaviour
    {
        [Tooltip("Distance ahead to focus on")]
        // How far ahead from the ship do we orient the camera
        public float lookatDist = 20.0f;

        private bool insideTunnel = true;

        // Update is called once per frame
        void Update()
        {
            // Get position a little ahead of where the ship is
            Vector3 lookatPos;
            // In reverse mode the ship travels toward negative z, so the focus point is placed
            // behind in world space.
            if (GameManager.CurrentMode == GameManager.ReverseMode)
            {
                lookatPos = transform.position + lookatDist * Vector3.back;
            }
            else
            {
                lookatPos = transform.position + lookatDist * Vector3.forward;
            }

            // Shift the focus point onto the tunnel's curve at that depth so the camera turns
            // ahead of bends.
            lookatPos += GameManager.LevelManager.CalcOffset(lookatPos.z) - GameManager.LevelManager.CameraOffset;

            // Get position down where the spaceship is
            Vector3 downPos = transform.position.normalized;

            // Orient it
            if (insideTunnel) downPos = -downPos;

            transform.LookAt(lookatPos, downPos);
        }

        public bool InsideTunnel
        {
            get { return insideTunnel; }
            set { insideTunnel = value; }
        }
    }
}
