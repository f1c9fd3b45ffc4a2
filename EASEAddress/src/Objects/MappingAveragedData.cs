using System;

namespace EASE.Address.Objects
{
    /// <summary>
    /// Which weighting a level summed over the bands gets.
    /// </summary>
    public enum FrequencyWeighting
    {
        Unweighted,
        AWeighted
    }

    /// <summary>
    /// A mapping pass averaged over its bands: one level per grid point (negative infinity
    /// outside the area), the lowest and highest of them, and the grid the pass covered (its
    /// first x and y index, its step and the grid's size).
    /// </summary>
    public class MappingAveragedData
    {
        public readonly float[,] Levels;
        public readonly float Minimum;
        public readonly float Maximum;
        public int FirstX;
        public int FirstY;
        public int Step;
        public int SizeX;
        public int SizeY;

        public MappingAveragedData(float[,] levels, float minimum, float maximum)
        {
            Levels = levels;
            Minimum = minimum;
            Maximum = maximum;
        }

        /// <summary>
        /// The level heard from a response of one level per band: the bands summed as powers,
        /// each A-weighted first when asked.
        /// </summary>
        public static double GetHearingData(double[] levels, FrequencyWeighting weighting)
        {
            double power = 0;
            for (int i = 0; i < levels.Length; i++)
                power += Math.Pow(10, 0.1 * (weighting == FrequencyWeighting.AWeighted ? levels[i] + EASEAddress.AWeighting[i] : levels[i]));
            return 10 * Math.Log10(power);
        }
    }
}
