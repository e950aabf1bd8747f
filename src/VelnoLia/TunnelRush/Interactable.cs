using UnityEngine;

namespace VelnoLia.TunnelRush
{
    /// <summary>
    /// Abstract base for interactable objects such as pickups and special effects
    /// </summary>
    public abstract class Interactable : MonoBehaviour
    {
        /// <summary>
        /// Apply runs before the component is removed. Destroy(this) removes only this component,
        /// not its GameObject.
        /// </summary>
        public void OnCollected()
        {
            Apply();
            Destroy(this);
        }

        protected abstract void Apply();
    }
}
