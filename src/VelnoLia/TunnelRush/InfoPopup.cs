using UnityEngine;
using UnityEngine.UI;
using VelnoLia.SimpleTween;

namespace VelnoLia.TunnelRush
{
    /// <summary>
    /// A short message faded in, held, and faded out again through the CanvasGroup on its object.
    /// </summary>
    public class InfoPopup : MonoBehaviour
    {
        [SerializeField] Text text;

        CanvasGroup canvasGroup;
        Tween tween;

        void Awake()
        {
            // Stays active (GameManager finds it by type) but unseen until a message comes.
            canvasGroup = GetComponent<CanvasGroup>();
            canvasGroup.alpha = 0f;
        }

        /// <summary>
        /// Fades in over fadeTime, holds for seconds, then fades out. A new message replaces the
        /// one showing.
        /// </summary>
        public void ShowMessage(string message, float seconds, float fadeTime)
        {
            text.text = message;
            if (tween != null)
                SimpleTweener.RemoveTween(tween);

            tween = SimpleTweener.AddTween(() => canvasGroup.alpha, x => canvasGroup.alpha = x, 1f, fadeTime)
                .OnCompleted(() =>
                {
                    tween = SimpleTweener.AddTween(() => canvasGroup.alpha, x => canvasGroup.alpha = x, 0f, fadeTime)
                        .Delay(seconds);
                });
        }
    }
}
