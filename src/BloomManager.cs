/*
 * Applies the chosen bloomQuality to the AmplifyBloom effect on this GameObject, the beat
 * detector's bloom range and GameManager's base starburst. Awake stores the effect and publishes
 * this component as instance, so ApplyConfig works only after Awake. Lower tiers use fewer
 * downsample passes but a higher intensity range and starburst. For example, High uses 5 passes, a
 * range of 2.8–4.8 and starburst 4.2, while Low uses 3 passes, 4.5–6.5 and 10.
 */
using UnityEngine;
using AmplifyBloom;
using VelnoLia.TunnelRush;

public class BloomManager : MonoBehaviour {

    /// <summary>
    /// Overwritten by each Awake, so the latest instance wins.
    /// </summary>
    public static BloomManager instance;
    private AmplifyBloomEffect amplifyBloom;
    public enum BloomQualities { Off, High, Medium,Low,xLow} ;

    public BloomQualities bloomQuality;
    [SerializeField]
    private CustomBeatDetection cbd;
    void Awake()
    {
        instance = this;
        amplifyBloom = GetComponent<AmplifyBloomEffect>();
    }
    public void ApplyConfig()
    {
        if(bloomQuality==BloomQualities.High)
        {
            amplifyBloom.enabled=true;
            cbd.minBloom = 2.8f;
            cbd.maxBloom = 4.8f;
            amplifyBloom.UpscaleQuality = UpscaleQualityEnum.Natural;
            amplifyBloom.CurrentPrecisionMode = PrecisionModes.High;
            
            // Upscale quality, precision and threshold size are the same in every enabled tier;
            // only threshold, downsample count, bloom range and starburst differ.
            amplifyBloom.MainThresholdSize = MainThresholdSizeEnum.Quarter;
            amplifyBloom.OverallThreshold = 0.08f;
            amplifyBloom.BloomDownsampleCount = 5;

			GameManager.instance.baseStarburst = 4.2f;
        }
        else if(bloomQuality==BloomQualities.Medium)
        {
            amplifyBloom.enabled = true;
            cbd.minBloom = 3.2f;
            cbd.maxBloom = 5.2f;
            amplifyBloom.UpscaleQuality = UpscaleQualityEnum.Natural;
            amplifyBloom.CurrentPrecisionMode = PrecisionModes.High;
            
            amplifyBloom.MainThresholdSize = MainThresholdSizeEnum.Quarter;
            amplifyBloom.OverallThreshold = 0.08f;
            amplifyBloom.BloomDownsampleCount = 4;

			GameManager.instance.baseStarburst = 5.5f;
        }
		else if(bloomQuality==BloomQualities.Low)
        {
            amplifyBloom.enabled = true;
            cbd.minBloom = 4.5f;
            cbd.maxBloom = 6.5f;
            amplifyBloom.UpscaleQuality = UpscaleQualityEnum.Natural;
            amplifyBloom.CurrentPrecisionMode = PrecisionModes.High;
            
            amplifyBloom.MainThresholdSize = MainThresholdSizeEnum.Quarter;
            amplifyBloom.OverallThreshold = 0.05f;
            amplifyBloom.BloomDownsampleCount = 3;

			GameManager.instance.baseStarburst = 10;
        }
		else if(bloomQuality==BloomQualities.xLow)
        {
            cbd.minBloom = 9.5f;
            cbd.maxBloom = 11.5f;
            amplifyBloom.enabled = true;
            amplifyBloom.UpscaleQuality = UpscaleQualityEnum.Natural;
            amplifyBloom.CurrentPrecisionMode = PrecisionModes.High;
            
            amplifyBloom.MainThresholdSize = MainThresholdSizeEnum.Quarter;
            // A zero threshold and a single downsample pass go with the widest range, 9.5–11.5,
            // and starburst 30.
            amplifyBloom.OverallThreshold = 0f;
            amplifyBloom.BloomDownsampleCount = 1;

			GameManager.instance.baseStarburst = 30;
        }
		else if(bloomQuality==BloomQualities.Off)
        {
            // Off only disables the effect; cbd's range and baseStarburst keep the values from
            // whichever tier was applied last.
            amplifyBloom.enabled = false;
        }
    }
}
