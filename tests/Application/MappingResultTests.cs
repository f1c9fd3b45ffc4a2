/*
 * Checks how the per-band levels of a mapping result collapse to one level per grid point around a
 * chosen band. A 2×1 grid is used, with 60 dB in every band at one point and negative infinity in
 * band 0 at the other.
 */
using System.Drawing;
using EASE.Address.Objects;
using S3.CustomTypes;
using Xunit;

namespace EASE.Address.Tests.Application
{
    public class MappingResultTests
    {
        private static MappingCalculationCompletedEventArgs TwoPoints()
        {
            int bands = EASEAddress.FrequencyViewScale.NumberOfBands;
            var levels = new float[2, 1, bands];
            for (int k = 0; k < bands; k++) levels[0, 0, k] = 60;
            levels[1, 0, 0] = float.NegativeInfinity;
            return new MappingCalculationCompletedEventArgs(levels, new RectangleF(0, 0, 2, 1), 1, 0, 0);
        }

        /// <summary>
        /// The expected values equal 60 + 10·log10(n) for n = 1, 3, 9 and 21 equal bands added as
        /// powers. The second point stays negative infinity from one band alone. With only the
        /// first point finite, the minimum equals the maximum.
        /// </summary>
        [Theory]
        [InlineData(MappingAveraging.Unweighted, 60.0)]
        [InlineData(MappingAveraging.OneThird, 64.77)]
        [InlineData(MappingAveraging.OneSixth, 69.54)]
        [InlineData(MappingAveraging.Broadband, 73.22)]
        public void BandsAreSummedAsPowersOverTheAveragingRange(MappingAveraging averaging, double expected)
        {
            MappingAveragedData data = TwoPoints().GetWeightedAveraged(averaging, 10, false, null);
            Assert.Equal(expected, data.Levels[0, 0], 2);
            Assert.True(float.IsNegativeInfinity(data.Levels[1, 0]));
            Assert.Equal(data.Minimum, data.Maximum);
        }

        [Fact]
        public void AWeightingAndNoiseShiftTheAverage()
        {
            var noise = new NoiseLevels();
            noise.Levels[10] = 40;
            MappingAveragedData data = TwoPoints().GetWeightedAveraged(MappingAveraging.Unweighted, 10, true, noise);
            // A-weighting for band 10 is added and the 40 dB noise in that band is subtracted.
            // With null noise, only the weighting applies.
            Assert.Equal(60 + EASEAddress.AWeighting[10] - 40, data.Levels[0, 0], 3);
            Assert.Equal(60 + EASEAddress.AWeighting[2], TwoPoints().GetWeightedAveraged(MappingAveraging.Unweighted, 2, true, null).Levels[0, 0], 3);
        }
    }
}
