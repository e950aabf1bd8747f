// Stand-in for the Amplify Bloom image effect: its settings as plain data; nothing is drawn.
using UnityEngine;

namespace AmplifyBloom
{
    /// <summary>
    /// The SDK's UpscaleQuality, PrecisionModes and MainThresholdSize enums are shown here with
    /// only the values named below.
    /// </summary>
    public enum UpscaleQualityEnum { Realistic, Natural }
    public enum PrecisionModes { Low, High }
    public enum MainThresholdSizeEnum { Full, Quarter }

    public class AmplifyBloomEffect : MonoBehaviour
    {
        public UpscaleQualityEnum UpscaleQuality { get; set; } = UpscaleQualityEnum.Realistic;
        public PrecisionModes CurrentPrecisionMode { get; set; } = PrecisionModes.Low;
        public MainThresholdSizeEnum MainThresholdSize { get; set; } = MainThresholdSizeEnum.Full;
        public float OverallThreshold { get; set; } = 0.53f;
        public float OverallIntensity { get; set; } = 0.8f;
        public float LensStarburstStrength { get; set; } = 2f;
        public int BloomDownsampleCount { get; set; } = 5;
    }
}
