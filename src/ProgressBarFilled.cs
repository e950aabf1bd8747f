/*
 * Draws a value between 0 and a maximum as an Image fill amount tinted by a gradient, with
 * optional text. Both property setters redraw at once, and a negative maximum becomes 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProgressBarFilled : MonoBehaviour {
    [SerializeField]
    Text text;

    public string textFormat;

    [SerializeField]
    Image fillImage;

    [SerializeField]
    Gradient imageColorGrad;

    [SerializeField]
    private float maxValue;

    private float currentValue;

    public float MaxValue {
        get { return maxValue; }
        set {
            maxValue = value;
            if (maxValue < 0)
                maxValue = 0;
            refreshBar();
        }
    }

    public float CurrentValue {
        get { return currentValue; }
        set {
            currentValue = Mathf.Clamp(value, 0, maxValue);
            refreshBar();
        }
    }

    void refreshBar() {
        // A maxValue of 0 shows an empty bar.
        float ratio = maxValue > 0 ? currentValue / maxValue : 0;
        if (text)
            text.text = string.Format(textFormat, ((int)currentValue).ToString());

        if (fillImage) {
            fillImage.fillAmount = ratio;
            fillImage.color = imageColorGrad.Evaluate(ratio);
        }
    }
}
