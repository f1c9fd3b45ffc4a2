using System.Collections.Generic;
using System.Linq;
using EASE.Address.Controls;
using EASE.Address.Objects;
using Xunit;

namespace EASE.Address.Tests.Application
{
    public class ChartTests
    {
        [Fact]
        public void DistributionOfLevelsInPercentAndWithinTarget()
        {
            var levels = new List<float> { 80, 80.4f, 81, 82, 82.2f, 90, float.NegativeInfinity, float.NaN };
            DistributionData data = DistributionData.FromValues(1, levels);
            Assert.Equal(new object[] { 80, 90, 82.6f }, new object[] { data.iLower, data.iUpper, data.dWeighedSumOfValues });
            Assert.Equal(100f / 3, data.Histogram[80], 3);
            Assert.Equal(0f, data.Histogram[85]);
            // The bins 80, 81 and 82, 5 of the 6 values, lie within 82.6 +- 3 dB.
            Assert.Equal(5f / 6, DistributionData.Focus(data, 3), 4);
            // Relative to the mean, the 90 dB bin (16.7 %) is trimmed as a tail above the barrier
            // when the penalty allows it, and 80 dB lands at -3 dB.
            DistributionData delta = DistributionData.AbsoluteDeltaDistribution(1, 20, data, 3);
            Assert.Equal(100f / 3, delta.Histogram[-3], 3);
            Assert.Equal(100f / 6, delta.dAboveBinBarrier, 3);
            // A penalty above the whole weight trims from both ends without counting a bin twice.
            DistributionData trimmed = DistributionData.NewDistributionData(1, 200, data);
            Assert.Equal(100f, trimmed.dBelowBinBarrier + trimmed.Histogram.Values.Sum() + trimmed.dAboveBinBarrier, 3);
            Assert.Null(DistributionData.FromValues(1, new[] { float.NegativeInfinity }));
        }

        [Fact]
        public void DistributionGraphAxesFollowTheData()
        {
            var graph = new Chart2D_DistributionGraph();
            graph.Distribution = DistributionData.NewDistributionData(2, 0, DistributionData.FromValues(1, new float[] { 80, 81, 84, 85, 85 }));
            // 2 dB bins 40 to 42 (the empty bin 43 is trimmed), half a bin beyond; the highest
            // bar, 60 %, rounds up to 70.
            Assert.Equal(new[] { 79f, 85f, 0f, 70f }, new[] { graph.FrequencyAxis.Low, graph.FrequencyAxis.High, graph.LevelAxis.Low, graph.LevelAxis.High });
        }

        [Fact]
        public void FrequencyViewScalesToTracesOrToRelativeDifferences()
        {
            var view = new FrequencyView();
            try
            {
                view.Traces = new List<double[]> { new double[] { 70, 80, 90 }, null, new double[] { 60, 80, 100 } };
                Assert.Equal(new[] { 58f, 102f }, new[] { view.LevelAxis.Low, view.LevelAxis.High });
                Assert.Equal(20.5f, view.FrequencyAxis.High);
                EASEAddress.Settings.FrequencyResponseRelative = true;
                view.ResetView();
                // The first trace is the reference: the third differs by -10, 0 and +10 dB.
                Assert.Equal(new[] { -11f, 11f }, new[] { view.LevelAxis.Low, view.LevelAxis.High });
            }
            finally
            {
                EASEAddress.Settings.FrequencyResponseRelative = false;
            }
        }
    }
}
