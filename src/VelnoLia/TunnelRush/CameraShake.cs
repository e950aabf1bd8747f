using UnityEngine;

namespace VelnoLia.TunnelRush
{
    public class CameraShake : MonoBehaviour
    {
        private float shakeAmount = 0;                      // A value that can vary the magnitude of shake effect.  0 = no shake.
        private float shakeDecay = 2.0f;                    // A value for the decay of the shake effect.

        // Update is called once per frame
        void Update()
        {
            // Skipped while time is stopped, so a paused game neither jitters nor lets the shake
            // decay.
            if (Time.deltaTime > 0)
            {
                transform.localPosition = Random.insideUnitSphere * shakeAmount;
                // Decays by a fraction of the remaining amount each frame, so it fades smoothly
                // toward zero without ever going negative.
                shakeAmount = Mathf.Lerp(shakeAmount, 0, shakeDecay * Time.deltaTime);
            }
        }

        // Causes the effect to start.
        // Shake amount is a value for the magnitude of the shake effect that may vary for different usability.
        // 1.0 = 100% of the effect visible in the view.
        public void Shake(float amount)
        {
            // Replaces rather than adds, so a new shake resets the strength of any one still
            // fading.
            shakeAmount = amount;
        }
    }

}
