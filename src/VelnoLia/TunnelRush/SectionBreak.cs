using UnityEngine;

namespace VelnoLia.TunnelRush
{
    /// <summary>
    /// Turns off level generation when spawned during play and turns it back on when collising. This acts as a block to
    /// forcing the level generation to move on rather than move infinitely forwards. Ensures that we can chain together
    /// things like boss battles and bonus rounds
    /// </summary>
    public class SectionBreak : Interactable
    {
        /// <summary>
        /// Optional increase factor that will be applied to the player speed when collising
        /// </summary>
        [Tooltip("Optional factor to increase the speed by")]
        public float increaseFactor = 1f;

        /// <summary>
        /// Optional message to show on screen when colliding
        /// </summary>
        [Tooltip("Message to display")]
        public string message = string.Empty;

        /// <summary>
        /// Awake runs when the block is made, so generation stops as soon as the break is built
        /// ahead of the player.
        /// </summary>
        private void Awake()
        {
            // Turn off generation when spawned while playing.
            if (GameManager.CurrentState == GameManager.GameState.Playing)
            {
                GameManager.LevelManager.EnableGeneration = false;
            }
        }

        protected override void Apply()
        {
            // Turning generation back on lets the track continue into the next section.
            GameManager.LevelManager.EnableGeneration = true;
            // With the default factor of 1 the speed is unchanged. The SpeedMultiplier setter caps
            // the result at 2.
            GameManager.Player.SpeedMultiplier *= increaseFactor;

            // An empty message shows nothing.
            if (message != string.Empty)
            {
                GameManager.ShowInfo(message);
            }

            SoundManager.PlaySfxUncut("Portal");
        }
    }
}
