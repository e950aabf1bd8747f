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
            // No parent, so this canvas is a scene root.
            var canvas = GameScene.NewUI("Canvas", null, typeof(Canvas)).transform;
            // Added while active, so SplashLoading's Awake runs before pb and blackScreen are set
            // at the end of Build.
            var splash = GameScene.NewUI("SplashLoading", canvas, typeof(SplashLoading)).GetComponent<SplashLoading>();
            GameScene.NewUI("Logo", splash.transform, typeof(Image)).GetComponent<Image>().sprite = Sprite.Blank("Logo");

            var bar = GameScene.NewUI("ProgressBar", splash.transform, typeof(ProgressBarFilled)).GetComponent<ProgressBarFilled>();
            GameScene.NewUI("Background", bar.transform, typeof(Image)).GetComponent<Image>().sprite = Sprite.Blank("BarBackground");
            var fill = GameScene.NewUI("Fill", bar.transform, typeof(Image)).GetComponent<Image>();
            fill.sprite = Sprite.Blank("BarFill");
            // Starts empty, matching the "Loading 0%" text.
            fill.fillAmount = 0f;
            var text = GameScene.NewUI("Text", bar.transform, typeof(Text)).GetComponent<Text>();
            text.text = "Loading 0%";
            // A string.Format pattern; "Loading 0%" above is what it gives for 0.
            bar.textFormat = "Loading {0}%";
            GameScene.Set(bar, "text", text);
            GameScene.Set(bar, "fillImage", fill);
            GameScene.Set(bar, "imageColorGrad", GameScene.Grad(new Color(0.2f, 0.4f, 1f), Color.cyan));
            GameScene.Set(bar, "maxValue", 100f);

            // Covers the frames of the resolution change; off until SplashLoading needs it.
            var black = GameScene.NewUI("BlackScreen", canvas, typeof(Image)).gameObject;
            black.GetComponent<Image>().color = Color.black;
            black.SetActive(false);

            // Set last, once the bar and the black screen are complete.
            GameScene.Set(splash, "pb", bar);
            GameScene.Set(splash, "blackScreen", black);
        }
    }
}
