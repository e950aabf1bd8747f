using UnityEngine;
using VelnoLia.SimpleTween;

namespace VelnoLia.TunnelRush
{
    /// <summary>
    /// One menu screen, faded in and out through the CanvasGroup on its object. Until it is first
    /// shown or hidden, it stays as the scene left it.
    /// </summary>
    public class MenuScreen : MonoBehaviour
    {
        CanvasGroup canvasGroup;
        Tween fadeTween;

        // Looked up on first use: an inactive screen has had no Awake yet.
        CanvasGroup Group
        {
            get
            {
                if (canvasGroup == null)
                    canvasGroup = GetComponent<CanvasGroup>();
                return canvasGroup;
            }
        }

        public void Show(float fadeTime)
        {
            // A screen that was off fades in from nothing.
            if (!gameObject.activeSelf)
                Group.alpha = 0f;
            gameObject.SetActive(true);
            Fade(1f, fadeTime);
        }

        public void Hide(float fadeTime)
        {
            // Deactivated only once fully faded out.
            Fade(0f, fadeTime).OnCompleted(() => gameObject.SetActive(false));
        }

        Tween Fade(float alpha, float fadeTime)
        {
            if (fadeTween != null)
                SimpleTweener.RemoveTween(fadeTween);

            fadeTween = SimpleTweener.AddTween(() => Group.alpha, x => Group.alpha = x, alpha, fadeTime);
            return fadeTween;
        }
    }
}
