// The splash scene "Splash", built in code: SplashLoading with its progress bar and black screen,
// under a Canvas. SplashLoading then loads GameScene.Name.
using UnityEngine;
using UnityEngine.UI;

namespace VelnoLia.TunnelRush
{
    public static class SplashScene
    {
        public const string Name = "Splash";

        public static void Build()
        {
            var canvas = UI("Canvas", null, typeof(Canvas)).transform;
            var splash = UI("SplashLoading", canvas, typeof(SplashLoading)).GetComponent<SplashLoading>();
            UI("Logo", splash.transform, typeof(Image)).GetComponent<Image>().sprite = Sprite.Blank("Logo");

            var bar = UI("ProgressBar", splash.transform, typeof(ProgressBarFilled)).GetComponent<ProgressBarFilled>();
            UI("Background", bar.transform, typeof(Image)).GetComponent<Image>().sprite = Sprite.Blank("BarBackground");
            var fill = UI("Fill", bar.transform, typeof(Image)).GetComponent<Image>();
            fill.sprite = Sprite.Blank("BarFill");
            fill.fillAmount = 0f;
            var text = UI("Text", bar.transform, typeof(Text)).GetComponent<Text>();
            text.text = "Loading 0%";
            bar.textFormat = "Loading {0}%";
            GameScene.Set(bar, "text", text);
            GameScene.Set(bar, "fillImage", fill);
            GameScene.Set(bar, "imageColorGrad", GameScene.Grad(new Color(0.2f, 0.4f, 1f), Color.cyan));
            GameScene.Set(bar, "maxValue", 100f);

            // Covers the frames of the resolution change; off until SplashLoading needs it.
            var black = UI("BlackScreen", canvas, typeof(Image));
            black.GetComponent<Image>().color = Color.black;
            black.SetActive(false);

            GameScene.Set(splash, "pb", bar);
            GameScene.Set(splash, "blackScreen", black);
        }

        static GameObject UI(string name, Transform parent, System.Type component)
        {
            return GameScene.Make(name, parent, typeof(RectTransform), component);
        }
    }
}
