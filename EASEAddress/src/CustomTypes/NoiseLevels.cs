namespace S3.CustomTypes
{
    /// <summary>
    /// Background noise levels in dB, one per band of EASEAddress.FrequencyViewScale.
    /// </summary>
    public class NoiseLevels
    {
        public readonly float[] Levels = new float[EASE.EASEAddress.FrequencyViewScale.NumberOfBands];
    }
}
