/*
 * Moves and steers the player and detects what it hits. Update reads steer input, adjusts it for
 * the current game mode, then bobs and rolls the ship model. FixedUpdate turns the parent root by
 * that steer to orbit the tunnel, ramps acceleration, and sphere-casts ahead to collect pickups or
 * resolve a hit through lives, invincibility time, shield or crash. The level manager reads Speed
 * each frame to scroll the track, so a crash, which zeroes Speed, also stops the tunnel moving.
 */
using UnityEngine;

namespace VelnoLia.TunnelRush
{
    /// <summary>
    /// Handles Player movement and collisions
    /// </summary>
    public class PlayerControl : MonoBehaviour
    {

        public enum MobileInputMode { Touch, Accelerometer };

        /// <summary>
        /// Starting speed of the player
        /// </summary>
        [Tooltip("Starting speed of the player")] public float baseSpeed = 60f;

        /// <summary>
        /// Sideways steering speed of player
        /// </summary>
        public float baseSteerSpeed = 80f;

        /// <summary>
        /// Time in seconds to take for reaching starting speed
        /// </summary>
        public float accelTime = 5f;

        /// <summary>
        /// When set, an obstacle hit with no lives, no invincibility time and no shield does
        /// nothing instead of crashing.
        /// </summary>
        public bool isInvincible;

        /// <summary>
        /// While set, a hit that would crash plays the explosion, grants half a second of
        /// invincibility and raises CrashedShield; this class never clears it.
        /// </summary>
        [HideInInspector]
        public bool isShielded;

        /// <summary>
        /// Radius of collision checking
        /// </summary>
        [Header("Collision")]
        public float collisionRadius = 0.4f;
        
        [Header("Plane Options")]
        public GameObject ShipContainer;

        [Header("Mobile Options")]
        [Tooltip("How sensitive the turning is to changes in the device orientation")]
        [Range(1.5f,4f)]
        public float accelerometerSensitivity = 2f;

        [HideInInspector]
        public float accelerometerSensitivityMultiplier=1f;

        /// <summary>
        /// When false, FixedUpdate negates the turn applied to the root.
        /// </summary>
        private bool insideTunnel = true;

        /// <summary>
        /// Amount of rotation when steering
        /// </summary>
        public float rotationSpeed = 1f;
        public float maxRotation = 45f;
        public float upDownDistance = 1f;
        public float upDownSpeed = 1f;

        private Vector3 originalPos;
        private float currentRotation;
        private int interactLayer;
        public float acceleration = 1f;
        private float speedMultiplier = 1f;

        /// <summary>
        /// Root game object that is rotated during steering so the tunnel turns, but we can still calc collisions
        /// against the tunnel blocks
        /// </summary>
        private Transform root;
        /// <summary>
        /// Zeroes Speed and SteerSpeed and skips FixedUpdate until Reset or Revive clears it.
        /// </summary>
        private bool crashed;
        private float invincibleTimer;
        /// <summary>
        /// Each obstacle hit while this is above zero costs one life instead of a crash.
        /// </summary>
        private int numLives;
        private bool isReversed;

        [HideInInspector]
        public bool revived;

        private float currentSteer;
        public bool InsideTunnel
        {
            get { return insideTunnel; }
            set { insideTunnel = value; }
        }

        public float Speed
        {
            get
            {
                if (crashed)
                {
                    return 0.0f;
                }

                float speed = acceleration * speedMultiplier * baseSpeed;
                // PerlinNoise gives roughly 0 to 1, mapped to -1 to 1 and doubled, so speed
                // wobbles by about two units. For example, 1 × 1 × 60 gives about 58 to 62.
                float calcPerlinNoise = 2 * Mathf.PerlinNoise(Time.time, 0) - 1;
                speed += (2 * calcPerlinNoise);
                return speed;
            }
        }

        public float SteerSpeed
        {
            get
            {
                if (crashed)
                {
                    return 0.0f;
                }

                return acceleration * speedMultiplier * baseSteerSpeed;
            }
        }

        
        public float SpeedMultiplier
        {
            get { return speedMultiplier; }
            // Caps the multiplier at 2. For example, 1.5 multiplied by a factor of 1.5 is stored
            // as 2, not 2.25.
            set { speedMultiplier = Mathf.Min(2f, value); }
        }

        private void Awake()
        {
            // Steering rotates this parent, so the player must be parented or FixedUpdate fails.
            root = transform.parent;
            originalPos = ShipContainer.transform.localPosition;
            interactLayer = LayerMask.NameToLayer("Interactable");
        }

        public void Reset()
        {
            revived = false;
            ShipContainer.SetActive(true);
            crashed = false;
            // Starts at half speed. FixedUpdate adds deltaTime / accelTime each step, so with
            // accelTime 5 it reaches full speed after 2.5 s.
            acceleration = 0.5f;
            speedMultiplier = 1f;
            insideTunnel = true;
            root.rotation = Quaternion.identity;
            ShipsManager.instance.displaySelectedShip();

            PowerUpsUI.instance.SloMoUsed = 0;
            PowerUpsUI.instance.ShieldsUsed = 0;

        }

        public void Revive()
        {
            revived = true;
            ShipContainer.SetActive(true);
            crashed = false;
            // Restarts almost from a standstill: 0.05 takes 4.75 s to reach 1 with accelTime 5.
            // The 2.5 s timer makes early hits only shake the camera.
            acceleration = .05f;
            invincibleTimer = 2.5f;
        }


        /// <summary>
        /// Calculate player steer input from keyboard or mobile
        /// </summary>
        private float GetSteerInput()
        {
            if (!Application.isMobilePlatform)
            {
                return Input.GetAxis("Horizontal");
            }

            if (GameManager.CurrentMode.inputMode == PlayerControl.MobileInputMode.Touch)
            {
                float steer = 0.0f;
                // Holding both buttons cancels out to 0.
                if (InputsController.leftButtonDown)
                {
                    steer+=-1;
                }

                if (InputsController.rightButtonDown)
                {
                    steer += 1;
                }
                return steer;
            }

            // Tilt is normalized, then scaled. For example, x 0.3 × 2 × 1 gives 0.6, and any tilt
            // past ±1 after scaling is clamped.
            return Mathf.Clamp((Input.acceleration.normalized * accelerometerSensitivity*accelerometerSensitivityMultiplier).x, -1f, 1f);
        }

        void Update()
        {
            // Pausing freezes the input read, bob and roll; FixedUpdate still reuses the last
            // steer value.
            if (GameManager.CurrentState == GameManager.GameState.Paused)
            {
                return;
            }

            currentSteer = GetSteerInput();
            
            if (GameManager.CurrentMode == GameManager.LeftMode)
            {
                // LeftMode only turns one way, RightMode only the other, and Switch and Reverse
                // invert the input.
                currentSteer = Mathf.Abs(currentSteer) * -1f;
            }
            else if (GameManager.CurrentMode == GameManager.RightMode)
            {
                currentSteer = Mathf.Abs(currentSteer);
            }
            else if (GameManager.CurrentMode == GameManager.SwitchMode ||
                    GameManager.CurrentMode == GameManager.ReverseMode)
            {
                currentSteer = currentSteer * -1f;
            }
            // Move up and down
            float upDown = Mathf.Sin(Time.time * upDownSpeed) * upDownDistance;
            ShipContainer.transform.localPosition = originalPos + new Vector3(0f, upDown, 0f);

            // Determine how much we should roll the plane when steering
            float rotateZ = -currentSteer * maxRotation;
            // Eases the roll toward the target instead of snapping. Full steer of 1 targets -45
            // degrees.
            currentRotation = Mathf.Lerp(currentRotation, rotateZ, rotationSpeed * Time.deltaTime);
            ShipContainer.transform.localRotation = Quaternion.Euler(0f, 0f, currentRotation);
        }

        void FixedUpdate()
        {
            if (crashed)
            {
                return;
            }

            // Inside FixedUpdate, Time.deltaTime is the fixed step, so turning is frame-rate
            // independent.
            float turn = currentSteer * Time.deltaTime;
            if (!insideTunnel)
            {
                turn = -turn;
            }

            // Runs before the menu check, so the ship still steers around the tunnel in menus
            // while acceleration and collisions wait for play.
            root.Rotate(Vector3.forward, turn * SteerSpeed, Space.Self);

            if (GameManager.CurrentState == GameManager.GameState.InMenus)
            {
                return;
            }

            acceleration = Mathf.Min(1f, acceleration + (Time.deltaTime / accelTime));

            // Countdown to turning off crash check (still allow bounce back)
            if (invincibleTimer > 0f)
            {
                invincibleTimer -= Time.deltaTime;
            }

            float travelDist = Speed * Time.deltaTime;
            RaycastHit obs;
            // The cast starts one step's travel behind the player and reaches travelDist + 3.8
            // ahead, so obstacles passed during a fast step are still found.
            if (Physics.SphereCast(transform.position - travelDist * Vector3.forward,
                    collisionRadius, Vector3.forward, out obs, travelDist + 3.8f))
            {
                if (obs.collider.gameObject.layer == interactLayer)
                {
                    // The collider may sit on a child object, so the Interactable is searched up
                    // the parents; hits on this layer never cost a life.
                    Interactable interactable = obs.collider.gameObject.GetComponentInParent<Interactable>();
                    if (interactable != null)
                    {
                        interactable.OnCollected();
                    }
                }
                else if (numLives > 0)
                {
                    // Lives are checked before the invincibility timer, so a hit still spends a
                    // life during invincibility. Dropping acceleration to 0.3 slows the player,
                    // and it ramps back up.
                    acceleration = 0.3f;
                    numLives--;
                    invincibleTimer = 2.5f;

                    Camera.main.SendMessage("Shake", 0.7f, SendMessageOptions.DontRequireReceiver);
                    GameManager.FlashScreen(0.5f);
                }
                else if (invincibleTimer > 0f)
                {
                    // During invincibility a hit only gives a small shake and a flash.
                    Camera.main.SendMessage("Shake", 0.2f, SendMessageOptions.DontRequireReceiver);
                    GameManager.FlashScreen(0.5f);
                }
                else if (isShielded)
                {
                    SoundManager.PlaySfxUncut("Explosion");
                    Camera.main.SendMessage("Shake", 0.5f, SendMessageOptions.DontRequireReceiver);
                    GameManager.FlashScreen(0.5f);
                    // The short window keeps the next fixed steps against the same obstacle from
                    // triggering the shield again.
                    invincibleTimer = .5f;
                    EventsManager.TriggerEvent(EventsManager.Events.CrashedShield);

                }
                else if(!isInvincible)
                {
                    SoundManager.PlaySfxUncut("Explosion");
                    // Setting crashed zeroes Speed, which stops the level scrolling, before the
                    // ship is hidden and game over is raised.
                    crashed = true;
                    Camera.main.SendMessage("Shake", 0.5f, SendMessageOptions.DontRequireReceiver);
                    GameManager.FlashScreen(2f);
                    ShipContainer.SetActive(false);
                    GameManager.OnGameOver();
                }
            }
        }
    }
}
