/*
 * Drives the in-game heads-up display. Start caches child elements by name and hides the canvas,
 * and Update rewrites the distance and speed text each frame from GameManager. Show and Hide slide
 * panels and fade the canvas with SimpleTweener tweens. In touch input mode, Show also reveals
 * on-screen arrows that grow and fade out after a delay. Start must run before Show, Hide or
 * OnNewRecord, because they use the references it caches.
 */
using UnityEngine;
using UnityEngine.UI;
using VelnoLia.SimpleTween;

namespace VelnoLia.TunnelRush
{
    public class HUD : MonoBehaviour
    {
        private CanvasGroup canvasGroup;

        RectTransform speedPanel;
        Text distanceText;
        Text speedText;
        Text recordText;

        RectTransform leftArrow;
        RectTransform rightArrow;
        [Tooltip("Time in seconds to show the Arrow images for at the start")]
        public float showArrowsTime = 2.0f;

        RectTransform SlowMoButton;
        RectTransform ShieldButton;

        // Use this for initialization
        void Start()
        {
            canvasGroup = GetComponent<CanvasGroup>();
            // Find searches by child name, so a renamed child gives null, and the chained
            // GetComponent then throws.
            speedPanel = transform.Find("SpeedPanel").GetComponent<RectTransform>();

            SlowMoButton = transform.Find("Button_SlowMotion").GetComponent<RectTransform>();
            ShieldButton = transform.Find("Button_Shield").GetComponent<RectTransform>();
            distanceText = speedPanel.Find("Distance").GetComponent<Text>();
            speedText = speedPanel.Find("Speed").GetComponent<Text>();
            recordText = speedPanel.Find("Record").GetComponent<Text>();

            leftArrow = transform.Find("LeftArrow").GetComponent<RectTransform>();
            rightArrow = transform.Find("RightArrow").GetComponent<RectTransform>();

            // The HUD starts invisible until Show fades alpha up to 1.
            canvasGroup.alpha = 0f;
        }

        // Update is called once per frame
        void Update()
        {
            // The cast truncates to whole metres, so 123.9 shows as "123m".
            distanceText.text = string.Format("{0}m", (int)GameManager.LevelManager.TotalDistance);
            // The 0.0 format rounds to one decimal, so 7.46 shows as "7.5m/s".
            speedText.text = string.Format("Speed: {0:0.0}m/s", GameManager.Player.Speed);
        }

        public void Show()
        {
            // The getter returns a fixed start point, so each Show slides the panel in from (80,0)
            // rather than from its current position.
            SimpleTweener.AddTween(() => new Vector2(80f, 0), x => speedPanel.anchoredPosition = x, Vector2.zero, 0.5f);

            // The two buttons rise from 150 below to 10 above, with mirrored x offsets for the
            // left and right corners.
            SimpleTweener.AddTween(() => new Vector2(10, -150), x => SlowMoButton.anchoredPosition = x, new Vector2(10, 10), 0.5f);
            SimpleTweener.AddTween(() => new Vector2(-10, -150), x => ShieldButton.anchoredPosition = x, new Vector2(-10, 10), 0.5f);

            SimpleTweener.AddTween(() => canvasGroup.alpha, x => canvasGroup.alpha = x, 1f, 0.5f);
            recordText.text = string.Format("Record: {0:0.0}m", GameManager.CurrentMode.RecordDistance);

GameManager.instance.ShowCurrencies();

            if (GameManager.CurrentMode.inputMode == PlayerControl.MobileInputMode.Touch)
            {
                leftArrow.gameObject.SetActive(true);
                rightArrow.gameObject.SetActive(true);

                // After a 0.3 s delay, the arrows slide 150 units outward from the centre line.
                SimpleTweener.AddTween(() => new Vector2(0, 250), x => leftArrow.anchoredPosition = x, new Vector2(150, 250), 0.5f).Delay(0.3f);
                SimpleTweener.AddTween(() => new Vector2(0, 250), x => rightArrow.anchoredPosition = x, new Vector2(-150, 250), 0.5f).Delay(0.3f);

                Image leftArrowImage = leftArrow.GetComponent<Image>();
                Image rightArrowImage = rightArrow.GetComponent<Image>();

                // Colors are reset because a previous Show left both arrows faded to clear.
                leftArrowImage.color = Color.white;
                rightArrowImage.color = Color.white;

                // Once showArrowsTime has passed, each arrow doubles in size while its color fades
                // to clear over the same 0.6 s.
                SimpleTweener.AddTween(() => Vector3.one, x => leftArrow.localScale = x, 2f * Vector3.one, 0.6f).Delay(showArrowsTime);
                SimpleTweener.AddTween(() => Vector3.one, x => rightArrow.localScale = x, 2f * Vector3.one, 0.6f).Delay(showArrowsTime);

                SimpleTweener.AddTween(() => leftArrowImage.color, x => leftArrowImage.color = x, Color.clear, 0.6f).Delay(showArrowsTime);
                SimpleTweener.AddTween(() => rightArrowImage.color, x => rightArrowImage.color = x, Color.clear, 0.6f).Delay(showArrowsTime);
            }
            else
            {
                leftArrow.gameObject.SetActive(false);
                rightArrow.gameObject.SetActive(false);
            }
        }

        public void Hide()
        {
            GameManager.instance.HideCurrencies();
            // Reverses the speed panel slide from Show, easing in.
            SimpleTweener.AddTween(() => new Vector2(0f, 0f), x => speedPanel.anchoredPosition = x, new Vector2(80f, 0f), 0.5f).Ease(Easing.EaseIn);
            SimpleTweener.AddTween(() => canvasGroup.alpha, x => canvasGroup.alpha = x, 0f, 0.5f).Ease(Easing.EaseIn);
        }

        public void OnNewRecord()
        {
            RectTransform distRect = distanceText.GetComponent<RectTransform>();

            // Scales the distance text from its current scale toward 1.5x over 0.5 s, using the
            // EaseKick curve.
            SimpleTweener.AddTween(() => distRect.localScale, x => distRect.localScale = x, 1.5f * Vector3.one, 0.5f)
                .Ease(Easing.EaseKick);
        }
    }
}
