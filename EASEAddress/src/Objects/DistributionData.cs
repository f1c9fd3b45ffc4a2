using System;
using System.Collections.Generic;
using System.Linq;

namespace EASE.Address.Objects {
  /// <summary>
  /// Wrapper class the DistributionData. Its constructor allows for easy checkpointing (if the
  /// parameters of even the value encapsulated is NULL).
  /// </summary>
  public class DistributionData {
    /// <summary>
    /// Bin size of the histogram.
    /// </summary>
    public float                       dBin;
    /// <summary>
    /// Lowerbound index
    /// </summary>
    public int                         iLower;
    /// <summary>
    /// Upperbound index
    /// </summary>
    public int                         iUpper;
    /// <summary>
    /// The lowest value in this histogram.
    /// </summary>
    public int                         iMin;
    /// <summary>
    /// The lowest value in this histogram.
    /// </summary>
    public float                       dMin;
    /// <summary>
    /// The highest value in this histogram.
    /// </summary>
    public float                       dMax;
    /// <summary>
    /// The weighed sum of all added values in this histogram.
    /// </summary>
    public float                       dWeighedSumOfValues;
    /// <summary>
    /// The weighed sum of all values below bin size in this histogram.
    /// </summary>
    public float                       dBelowBinBarrier;
    /// <summary>
    /// The weighed sum of all values about the bin range.
    /// </summary>
    public float                       dAboveBinBarrier;
    /// <summary>
    /// The distance scaling factor used to calculate the bin index above.
    /// </summary>
    public float                       dDistanceScalingFactor;
    /// <summary>
    /// The internal values of the discrete histogramm.
    /// </summary>
    public SortedDictionary<int, float> Histogram ;
    /// <summary>
    /// Instance specific user data. (Can point to anything.)
    /// </summary>
    public Object                      tag ;
    /// <summary>
    /// The share of the values within the target range around their mean, as a fraction; null
    /// when no target is shown.
    /// </summary>
    public float?                      total ;

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="d"></param>
    public DistributionData (float d) {
      // Starts with empty bounds: iLower == iUpper == 0 but no bin 0 in Histogram.
      dBin                   = d;
      iLower                 = 0;
      iUpper                 = 0;
      dMin                   = 0;
      dBelowBinBarrier       = 0;
      dMax                   = 0;
      dAboveBinBarrier       = 0;
      iMin                   = 0;
      dWeighedSumOfValues    = 0;
      dDistanceScalingFactor = 0;
      Histogram = new SortedDictionary<int, float>();
    }

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="d"></param>
    /// <param name="l"></param>
    /// <param name="u"></param>
    /// <param name="i"></param>
    public DistributionData (float d, int l, int u, DistributionData i) : this (d) {

      // Copies the statistics of i, then rebins its bins into [l, u] with bin size d.
      dDistanceScalingFactor = i.dDistanceScalingFactor;
      dMin                   = i.dMin;
      dMax                   = i.dMax;
      dWeighedSumOfValues    = i.dWeighedSumOfValues;
      iMin                   = i.iMin;

      iLower                 = l;
      iUpper                 = u;

      Add (i);
    }

    /// <summary>
    /// Add another distribution data.
    /// </summary>
    /// <param name="rhs"></param>
    private void Add (DistributionData rhs) {
      // Every bin from iLower to iUpper is created with zero weight first, so the indexers below
      // always find their key. Barrier sums are taken over from rhs before the new overflow is
      // added.
      Histogram.Clear ();

      dBelowBinBarrier   = rhs.dBelowBinBarrier;
      dAboveBinBarrier   = rhs.dAboveBinBarrier;
      for (int i = iLower ; i <= iUpper ; ++ i) {
        Histogram.Add (i, 0);
      }

      for (int i = rhs.iLower ; i <= rhs.iUpper ; ++ i) {
        // Bin i stands for value i*rhs.dBin. Example: from bin size 0.5 to 2, bin 5 (value 2.5)
        // goes to Round(1.25)=1. Weight is moved whole, never split.
        int j = (int) Math.Round (i * rhs.dBin / dBin);
        if (j < iLower) {
          dBelowBinBarrier += rhs.Histogram[i];
        } else if (j > iUpper) {
          dAboveBinBarrier += rhs.Histogram[i];
        } else {
          Histogram[j] += rhs.Histogram[i];
        }
      }
    }

    /// <summary>
    /// The histogram of the finite values in bins of width d, each bin holding its percentage of
    /// them; the weighed sum is their mean. Null when there is no finite value.
    /// </summary>
    public static DistributionData FromValues (float d, IEnumerable<float> values) {
      List<float> finite = values.Where (v => !float.IsNaN (v) && !float.IsInfinity (v)).ToList ();
      if (finite.Count == 0) {
        return null;
      }
      DistributionData r = new DistributionData (d) {
        dMin                   = finite.Min (),
        dMax                   = finite.Max (),
        dWeighedSumOfValues    = finite.Average (),
        dDistanceScalingFactor = 1
      };
      r.iLower = r.iMin = (int) Math.Round (r.dMin / d);
      r.iUpper = (int) Math.Round (r.dMax / d);
      for (int t_idx = r.iLower ; t_idx <= r.iUpper ; ++ t_idx) {
        r.Histogram.Add (t_idx, 0);
      }
      foreach (float v in finite) {
        r.Histogram[(int) Math.Round (v / d)] += 100f / finite.Count;
      }
      return r;
    }

    /// <summary>
    /// Create and condense a distribution with a different step size.
    /// NB: While the resulting distribution will have the same values accumulated, it may well
    /// be that the resolution of the distribution is lowered by this method.
    /// </summary>
    /// <param name="d"></param>
    /// <param name="penalty"></param>
    /// <param name="i"></param>
    /// <returns></returns>
    public static DistributionData NewDistributionData (float d, float penalty, DistributionData i) {
      DistributionData r = new DistributionData (d) {
        dDistanceScalingFactor = i.dDistanceScalingFactor,
        dMin                   = i.dMin,
        dMax                   = i.dMax,
        dWeighedSumOfValues    = i.dWeighedSumOfValues,
        iMin                   = i.iMin,

        iLower                 = (int) Math.Floor   (i.iLower * i.dBin / d),
        iUpper                 = (int) Math.Ceiling (i.iUpper * i.dBin / d)
      };
      r.Add (i);
      // int.MaxValue and int.MinValue leave both trims bounded by the histogram range alone.
      r.Condense (penalty, int.MaxValue, int.MinValue);

      return r;
    }

    /// <summary>
    /// Compress the value range to [iLower, iUpper] - and propagate the outlier bins to
    /// dBelowBinBarrier and dAboveBinBarrier accordingly.
    /// </summary>
    private void Condense (float tbd, int lim_min, int lim_max) {
      // Trims outer bins from each end while their running weight stays at or below tbd; the
      // trimmed weight goes to the barrier sums.
      int iNewBoundLower = iLower;
      int iNewBoundUpper = iUpper;
      float t_tbd     = 0;

      // Condense to bound
      for (int t_idx = iLower; t_idx < Math.Min (lim_min, iUpper); t_idx++) {
        t_tbd += Histogram[t_idx];
        if (t_tbd > tbd) {
          break;
        }
        iNewBoundLower = t_idx + 1;
      }
      t_tbd = 0;
      // Stops above the new lower bound and at lim_max, so trimming from the top never reaches
      // the bins already trimmed from the bottom, and one bin remains.
      for (int t_idx = iUpper; t_idx > Math.Max (iNewBoundLower, lim_max); t_idx--) {
        t_tbd += Histogram[t_idx];
        if (t_tbd > tbd) {
          break;
        }
        iNewBoundUpper = t_idx - 1;
      }

      // Add to barrier
      for (int t_idx = iLower ; t_idx < iNewBoundLower ; ++ t_idx) {
        dBelowBinBarrier += Histogram[t_idx];
        Histogram.Remove (t_idx);
      }
      for (int t_idx = iUpper ; t_idx > iNewBoundUpper ; --t_idx) {
        dAboveBinBarrier += Histogram[t_idx];
        Histogram.Remove (t_idx);
      }

      // Assume new bounds
      iLower = iNewBoundLower;
      iUpper = iNewBoundUpper;
    }

    /// <summary>
    /// Calculates the fraction of the weighed sum of all values inside a certain distance
    /// around the given value to the weighed sum of all values above and below that distance.
    /// </summary>
    /// <param name="i"></param>
    /// <param name="d"></param>
    /// <returns></returns>
    public static float Focus (DistributionData i, float d) {
      float dBelow = 0;
      float dIn = 0;
      for (int t_idx = i.iLower ; t_idx <= i.iUpper ; ++ t_idx) {
        float t_val = t_idx * i.dBin;
        if (t_val < i.dWeighedSumOfValues - d) {
          dBelow += i.Histogram[t_idx];
        } else if (t_val > i.dWeighedSumOfValues + d) {
          dBelow += i.Histogram[t_idx];
        } else {
          dIn    += i.Histogram[t_idx];
        }
      }
      // Returns the fraction of in-range weight around dWeighedSumOfValues, ignoring the barrier
      // sums. With no weight in the bins the result is NaN (0/0).
      return dIn / (dBelow + dIn);
    }

    public static DistributionData AbsoluteDeltaDistribution (
      float dBin, float tbd, DistributionData i, float scale
    ) {

      // Builds the histogram of deviations from dWeighedSumOfValues, so the new centre lies at
      // value 0.
      DistributionData f = new DistributionData (dBin) {
        dWeighedSumOfValues    = 0,
        dMin                   = i.dMin - i.dWeighedSumOfValues,
        dMax                   = i.dMax - i.dWeighedSumOfValues,
        dDistanceScalingFactor = i.dDistanceScalingFactor,
        iMin                   = i.iMin,
      };

      // Calculate bounds so that the distribution can be move one-to-one
      f.dMin             = Math.Min (-scale, f.dMin);
      // The range always covers at least [-scale, scale].
      f.dMax             = Math.Max (scale, f.dMax);

      f.iLower           = (int) Math.Floor   (f.dMin / dBin);
      f.iUpper           = (int) Math.Ceiling (f.dMax / dBin);
      f.Histogram        = new SortedDictionary<int, float>();
      for (int t_idx = f.iLower ; t_idx <= f.iUpper ; ++ t_idx) {
        f.Histogram.Add (t_idx, 0);
      }

      // Move values from one histogram to another
      for (int t_idx = i.iLower ; t_idx <= i.iUpper ; ++ t_idx) {
        // Example: with centre 3.0, source bin 8 of size 0.5 (value 4.0) and dBin 0.25, the
        // deviation 1.0 falls in bin 4.
        int j = (int) Math.Round ((t_idx * i.dBin - i.dWeighedSumOfValues) / f.dBin);
        if (j < f.iLower) {
          f.dBelowBinBarrier += i.Histogram[t_idx];
        }
        else if (j > f.iUpper) {
          f.dAboveBinBarrier += i.Histogram[t_idx];
        }
        else {
          f.Histogram[j] += i.Histogram[t_idx];
        }
      }

      // The trim limits keep the bins inside [-scale, scale] from being moved into the barrier
      // sums.
      f.Condense (tbd, (int)Math.Ceiling(-scale / dBin), (int)Math.Floor(scale / dBin));

      return f;
    }
  }
}
