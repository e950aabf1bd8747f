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
            // Values are clamped to 0..maxValue, so callers can add freely without overshooting.
            currentValue = Mathf.Clamp(value, 0, maxValue);
            refreshBar();
        }
    }

    void refreshBar() {
        // A maxValue of 0 makes the ratio NaN for 0/0 or infinity for a positive value divided by
        // 0.
        float ratio = currentValue / maxValue;
        if (text)
            text.text = string.Format(textFormat, ((int)currentValue).ToString());

        if (fillImage) {
            fillImage.fillAmount = ratio;
            fillImage.color = imageColorGrad.Evaluate(ratio);
        }
    }
}
