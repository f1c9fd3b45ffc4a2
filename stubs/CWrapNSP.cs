// Stand-in for the wrapper over the native signal-processing library (nsp) that the library was
// built against; that native library can't be had. This managed replacement does the same array
// work for the members the library calls: the source comes first, the array it writes into last.
namespace ALSAZO.SignalProc
{
	public static class CWrapNSP
	{
		public static void MultiplyInPlace(double dFactor, double[] daData)
		{
			for (int i = 0; i < daData.Length; i++) daData[i] *= dFactor;
		}

		public static void AddInPlace(double[] daSrc, double[] daDst)
		{
			for (int i = 0; i < daDst.Length; i++) daDst[i] += daSrc[i];
		}

		public static void SubInPlace(double[] daSrc, double[] daDst)
		{
			for (int i = 0; i < daDst.Length; i++) daDst[i] -= daSrc[i];
		}

		/// <summary>Adds the phasors (mag2, phs2) to (mag1, phs1), leaving the sum in mag1 and phs1.</summary>
		public static void AddPolarsInPlace(double[] daMagSrc, double[] daPhsSrc, double[] daMagDst, double[] daPhsDst)
		{
			for (int i = 0; i < daMagDst.Length; i++)
			{
				double re = daMagDst[i] * System.Math.Cos(daPhsDst[i]) + daMagSrc[i] * System.Math.Cos(daPhsSrc[i]);
				double im = daMagDst[i] * System.Math.Sin(daPhsDst[i]) + daMagSrc[i] * System.Math.Sin(daPhsSrc[i]);
				daMagDst[i] = System.Math.Sqrt(re * re + im * im);
				daPhsDst[i] = System.Math.Atan2(im, re);
			}
		}

		public static void LnInPlace(double[] daData)
		{
			for (int i = 0; i < daData.Length; i++) daData[i] = System.Math.Log(daData[i]);
		}

		public static void ExpInPlace(double[] daData)
		{
			for (int i = 0; i < daData.Length; i++) daData[i] = System.Math.Exp(daData[i]);
		}

		public static unsafe void nspdbCopy(ref double dSrc, ref double dDst, int nCount)
		{
			fixed (double* pSrc = &dSrc, pDst = &dDst)
				for (int i = 0; i < nCount; i++) pDst[i] = pSrc[i];
		}

		public static unsafe void nspdbAdd2(ref double dSrc, ref double dDst, int nCount)
		{
			fixed (double* pSrc = &dSrc, pDst = &dDst)
				for (int i = 0; i < nCount; i++) pDst[i] += pSrc[i];
		}

		/// <summary>Converts nCount integers to doubles, divided by 2^nFixedPoint.</summary>
		public static unsafe void nspdbShortToFloat(ref short sSrc, ref double dDst, int nCount, int nWordSize, int nFixedPoint)
		{
			double dScale = 1.0 / (1L << nFixedPoint);
			fixed (short* pSrc = &sSrc)
			fixed (double* pDst = &dDst)
				for (int i = 0; i < nCount; i++) pDst[i] = pSrc[i] * dScale;
		}
	}
}
