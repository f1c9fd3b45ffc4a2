namespace ALSAZO.Math
{
	/// <summary>
	/// Scalar helpers: wrapping, clamping and a safe arc cosine.
	/// </summary>
	public static class Base
	{
		/// <summary>
		/// Wraps dValue into [-dLimit, dLimit) with the period 2*dLimit; e.g. 4 with limit pi gives
		/// 4 - 2pi.
		/// </summary>
		public static double NormalizeSymmetric(double dValue, double dLimit)
		{
			double dPeriod = 2 * dLimit;
			return dValue - dPeriod * System.Math.Floor((dValue + dLimit) / dPeriod);
		}

		/// <summary>
		/// Clamps dValue to [dMin, dMax].
		/// </summary>
		public static double EnforceLimits(double dValue, double dMin, double dMax)
		{
			if (dValue < dMin) return dMin;
			if (dValue > dMax) return dMax;
			return dValue;
		}

		/// <summary>
		/// Arc cosine of dValue clamped to [-1, 1], so rounding just past 1 gives 0 and not NaN.
		/// </summary>
		public static double AcosSafe(double dValue)
		{
			return System.Math.Acos(EnforceLimits(dValue, -1, 1));
		}
	}
}
