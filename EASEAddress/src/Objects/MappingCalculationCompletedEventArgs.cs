/*
 * Carries one mapping result: a grid of levels per column, row and band, the world rectangle it
 * covers, and the stride and first indices of the lattice that holds data. Serialize and
 * Deserialize write and read these fields under keys built from a path prefix. GetWeightedAveraged
 * reduces the bands to one level per grid point, optionally A-weighted and minus a noise level,
 * and records the minimum and maximum. The overloads take these options from the application
 * settings.
 */
namespace EASE.Address.Objects
{
    using S3.CustomTypes;
    using System;
    using System.Drawing;

    public class MappingCalculationCompletedEventArgs
    {
        /// <summary>
        /// Option values that GetWeightedAveraged compares with its arguments to decide whether
        /// averagedData can be returned as it is.
        /// </summary>
        private bool cachedAWeighted;
        private bool cacheValid;
        private NoiseLevels cachedNoiseLevels;
        /// <summary>
        /// Reduced grid; GetWeightedAveraged rebuilds it when the options or the noise levels
        /// differ from the cached ones.
        /// </summary>
        private MappingAveragedData averagedData;
        public float[,,] Values; // SERIALIZE
        public RectangleF MappingBounds; // SERIALIZE
        /// <summary>
        /// Spacing in grid cells between points that hold data. GetWeightedAveraged reads only
        /// column indices FirstX, FirstX + LevelInterval and so on, and likewise for rows.
        /// </summary>
        public int LevelInterval; // SERIALIZE
        public int FirstX;
        public int FirstY;
        private MappingAveraging cachedAveraging = MappingAveraging.Broadband;
        private int cachedFrequencyIndex = -1;

        public MappingCalculationCompletedEventArgs(float[,,] result, RectangleF mappingBounds, int levelInterval, int firstX, int firstY)
        {
            this.Values = result;
            this.MappingBounds = mappingBounds;
            this.LevelInterval = levelInterval;
            this.FirstX = firstX;
            this.FirstY = firstY;
        }

        public MappingCalculationCompletedEventArgs() // DESERIALIZE
        {
        }
        public void Deserialize(SBProperties properties, string path)
        {
            // For each key missing from properties, the current field value is kept as the
            // default.
            this.FirstX = properties.GetIntegerValue(path + ".FirstX", this.FirstX);
            this.FirstY = properties.GetIntegerValue(path + ".FirstY", this.FirstY);
            this.LevelInterval = properties.GetIntegerValue(path + ".LevelInterval", this.LevelInterval);
            float x = properties.GetGeometryValueDouble(path + ".MappingBounds.X", this.MappingBounds.X);
            float y = properties.GetGeometryValueDouble(path + ".MappingBounds.Y", this.MappingBounds.Y);
            float width = properties.GetGeometryValueDouble(path + ".MappingBounds.Width", this.MappingBounds.Width);
            float height = properties.GetGeometryValueDouble(path + ".MappingBounds.Height", this.MappingBounds.Height);
            this.MappingBounds = new RectangleF(x, y, width, height);
            string serializedValues = properties.GetValue(path + ".Values", "");
            // An empty string means there are no values, so Values becomes null.
            if (serializedValues.Length > 0)
            {
                this.Values = SBProperties.ParseArray(serializedValues);                
            }
            else
            {
                this.Values = null;
            }
        }
        public void Serialize(ref SBProperties properties, string path)
        {
            properties.SetValue(path + ".FirstX", this.FirstX);
            properties.SetValue(path + ".FirstY", this.FirstY);
            properties.SetValue(path + ".LevelInterval", this.LevelInterval);
            properties.SetGeometryValue(path + ".MappingBounds.X", this.MappingBounds.X);
            properties.SetGeometryValue(path + ".MappingBounds.Y", this.MappingBounds.Y);
            properties.SetGeometryValue(path + ".MappingBounds.Width", this.MappingBounds.Width);
            properties.SetGeometryValue(path + ".MappingBounds.Height", this.MappingBounds.Height);
            // Uses the same keys that Deserialize reads, so a written result reads back into the
            // same fields.
            properties.SetValue(path + ".Values", SBProperties.FormatArray(this.Values));
        }


        public MappingAveragedData GetUnweightedAveraged()
        {
            return this.GetWeightedAveraged(null);
        }

        public MappingAveragedData GetWeightedAveraged(NoiseLevels noiseLevels)
        {
            // With the signal-to-noise setting off, noise levels are ignored and plain levels
            // result.
            if (!EASEAddress.Settings.MappingSNRatio)
            {
                noiseLevels = null;
            }
            return this.GetWeightedAveraged((MappingAveraging)EASEAddress.Settings.MappingAveraging, EASEAddress.FrequencyViewScale.GetBandIndex(EASEAddress.Settings.MappingFrequency), EASEAddress.Settings.MappingAWeighted, noiseLevels);
        }

        public MappingAveragedData GetWeightedAveraged(MappingAveraging averaging, int frequencyIndex, bool AWeighted, NoiseLevels noiseLevels)
        {
            // A change of weighting, averaging or band drops the stored grid; a different
            // noise-levels object also forces a rebuild below.
            if ((AWeighted != this.cachedAWeighted) || ((averaging != this.cachedAveraging) || (frequencyIndex != this.cachedFrequencyIndex)))
            {
                averagedData = null;
            }
            if (averagedData == null || this.cachedNoiseLevels != noiseLevels)
            {
                int sizeX = Values.GetLength(0);
                int sizeY = Values.GetLength(1);
                float[,] levels = new float[sizeX, sizeY];
                int firstBand = 0;
                int lastBand = EASEAddress.FrequencyViewScale.NumberOfBands - 1;
                float minimum = float.MaxValue;
                float maximum = float.MinValue;
                // Picks the bands to combine. Unweighted uses the chosen band alone, OneThird adds
                // one neighbour on each side, and OneSixth adds four on each side, each range
                // clipped to the available bands; any other averaging uses all bands.
                switch (averaging)
                {
                    case MappingAveraging.Unweighted:
                        firstBand = frequencyIndex;
                        lastBand = frequencyIndex;
                        break;

                    case MappingAveraging.OneThird:
                        firstBand = Math.Max(firstBand, frequencyIndex - 1);
                        lastBand = Math.Min(frequencyIndex + 1, lastBand);
                        break;

                    case MappingAveraging.OneSixth:
                        firstBand = Math.Max(firstBand, frequencyIndex - 4);
                        lastBand = Math.Min(frequencyIndex + 4, lastBand);
                        break;

                    default:
                        break;
                }
                double noisePower = 0.0;
                float noiseLevel = 0f;
                if (noiseLevels != null)
                {
                    for (int k = firstBand; k <= lastBand; k++)
                    {
                        // Noise is summed as power over the same bands; for example, two bands of
                        // 40 dB give 10 × log10(2 × 10^4) ≈ 43 dB.
                        noisePower += Math.Pow(10.0, 0.1 * noiseLevels.Levels[k]);
                    }
                    noiseLevel = (float)(10.0 * Math.Log10(noisePower));
                }
                // Only lattice points are visited; the other cells of levels stay 0.
                for (int i = this.FirstX; i < sizeX; i += this.LevelInterval) 
                {
                    int j = this.FirstY;
                    while (j < sizeY)
                    {
                        // Points outside the floor carry negative infinity and stay out of the
                        // minimum and maximum.
                        if (float.IsNegativeInfinity(Values[i, j, 0]))
                        {
                            levels[i, j] = float.NegativeInfinity;
                        }
                        else
                        {
                            double power = 0.0;
                            if (firstBand == lastBand)
                            {
                                levels[i, j] = Values[i, j, firstBand];
                                if (AWeighted)
                                {
                                    levels[i, j] += EASEAddress.AWeighting[firstBand];
                                }
                            }
                            else
                            {
                                // Levels are added as powers, not as decibels: two bands at 80 dB
                                // combine to about 83 dB.
                                for (int band = firstBand; band <= lastBand; band++)
                                {
                                    double level = AWeighted ? (Values[i, j, band] + EASEAddress.AWeighting[band]) : Values[i, j, band];
                                    power += Math.Pow(10.0, 0.1 * level);
                                }
                                power = 10.0 * Math.Log10(power);
                                levels[i, j] = (float)power;
                            }
                            // Subtracting the noise level turns the value into a signal-to-noise
                            // ratio; with no noise levels it is 0 and changes nothing.
                            levels[i, j] -= noiseLevel;
                            // If no visited point is inside the floor, minimum stays
                            // float.MaxValue and maximum stays float.MinValue.
                            if (levels[i, j] < minimum)
                            {
                                minimum = levels[i, j];
                            }
                            if (levels[i, j] > maximum)
                            {
                                maximum = levels[i, j];
                            }
                        }
                        j += this.LevelInterval;
                    }
                }
                this.averagedData = new MappingAveragedData(levels, minimum, maximum);
                this.averagedData.FirstX = this.FirstX;
                this.averagedData.FirstY = this.FirstY;
                this.averagedData.Step = this.LevelInterval;
                this.averagedData.SizeX = this.Values.GetLength(0);
                this.averagedData.SizeY = this.Values.GetLength(1);
            }
            return averagedData;
        }
    }
}
