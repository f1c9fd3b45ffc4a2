/*
 * Converts between level, magnitude, power and phase, and between these and real and imaginary
 * parts, and resamples band levels from one LogSpectrumDefinition onto another. The array
 * overloads overwrite their argument element by element, and the composite conversions chain them
 * in place, so an output array briefly holds an intermediate form. SmoothLevel starts from
 * InterpolateLevel's result and replaces each band that has source bands inside its window.
 */
namespace ALSAZO.Math
{
	/// <summary>
	/// Conversions between level (dB, 20 log10 of the magnitude), magnitude, power (magnitude
	/// squared) and phase (radians), as scalars and in place on arrays.
	/// </summary>
	public static class Math
	{
		/// <summary>
		/// Magnitude 10 gives 20 dB; magnitude 0 gives negative infinity.
		/// </summary>
		public static double GetLvlFromMag(double dMag) { return 20 * System.Math.Log10(dMag); }
		public static double GetMagFromLvl(double dLvl) { return System.Math.Pow(10, dLvl / 20); }
		/// <summary>
		/// Power is magnitude squared, so power 100 gives 20 dB, the same as magnitude 10.
		/// </summary>
		public static double GetLvlFromPow(double dPow) { return 10 * System.Math.Log10(dPow); }
		public static double GetMagFromPow(double dPow) { return System.Math.Sqrt(dPow); }
		public static double GetPowFromLvl(double dLvl) { return System.Math.Pow(10, dLvl / 10); }
		public static double GetPowFromMag(double dMag) { return dMag * dMag; }

		/// <summary>
		/// Callers that need the input afterwards must copy it first.
		/// </summary>
		public static void GetLvlFromMag(double[] da) { for (int i = 0; i < da.Length; i++) da[i] = GetLvlFromMag(da[i]); }
		public static void GetMagFromLvl(double[] da) { for (int i = 0; i < da.Length; i++) da[i] = GetMagFromLvl(da[i]); }
		public static void GetLvlFromPow(double[] da) { for (int i = 0; i < da.Length; i++) da[i] = GetLvlFromPow(da[i]); }
		public static void GetMagFromPow(double[] da) { for (int i = 0; i < da.Length; i++) da[i] = GetMagFromPow(da[i]); }
		public static void GetPowFromLvl(double[] da) { for (int i = 0; i < da.Length; i++) da[i] = GetPowFromLvl(da[i]); }
		public static void GetPowFromMag(double[] da) { for (int i = 0; i < da.Length; i++) da[i] = GetPowFromMag(da[i]); }

		/// <summary>
		/// Example: (3, 4) gives power 25, magnitude 5 and level about 13.98 dB.
		/// </summary>
		public static double GetPowFromRealImag(double dReal, double dImag) { return dReal * dReal + dImag * dImag; }
		public static double GetMagFromRealImag(double dReal, double dImag) { return System.Math.Sqrt(GetPowFromRealImag(dReal, dImag)); }
		public static double GetLvlFromRealImag(double dReal, double dImag) { return GetLvlFromPow(GetPowFromRealImag(dReal, dImag)); }
		/// <summary>
		/// Atan2 returns a phase in (-pi, pi]; for example, (0, -1) gives -pi/2.
		/// </summary>
		public static double GetPhsFromRealImag(double dReal, double dImag) { return System.Math.Atan2(dImag, dReal); }

		/// <summary>Writes the magnitudes and phases of (real, imag) into daMag and daPhs.</summary>
		public static void GetMagPhsFromRealImag(double[] daReal, double[] daImag, double[] daMag, double[] daPhs)
		{
			// The loop length comes from daReal, so the other three arrays must be at least as
			// long.
			for (int i = 0; i < daReal.Length; i++)
			{
				double re = daReal[i], im = daImag[i];
				daMag[i] = GetMagFromRealImag(re, im);
				daPhs[i] = GetPhsFromRealImag(re, im);
			}
		}

		public static void GetLvlPhsFromRealImag(double[] daReal, double[] daImag, double[] daLvl, double[] daPhs)
		{
			// daLvl receives magnitudes first and is then turned into levels in place, so no
			// temporary array is needed.
			GetMagPhsFromRealImag(daReal, daImag, daLvl, daPhs);
			GetLvlFromMag(daLvl);
		}

		public static void GetPowPhsFromRealImag(double[] daReal, double[] daImag, double[] daPow, double[] daPhs)
		{
			// daPow holds magnitudes until GetPowFromMag squares them.
			GetMagPhsFromRealImag(daReal, daImag, daPow, daPhs);
			GetPowFromMag(daPow);
		}

		/// <summary>In place: magnitudes become real parts, phases imaginary parts.</summary>
		public static void GetRealImagFromMagPhsFast(double[] daMagToReal, double[] daPhsToImag)
		{
			for (int i = 0; i < daMagToReal.Length; i++)
			{
				// Both values are read before either slot is written, because each array is both
				// input and output.
				double dMag = daMagToReal[i], dPhs = daPhsToImag[i];
				daMagToReal[i] = dMag * System.Math.Cos(dPhs);
				daPhsToImag[i] = dMag * System.Math.Sin(dPhs);
			}
		}

		public static void GetRealImagFromLvlPhsFast(double[] daLvlToReal, double[] daPhsToImag)
		{
			// Afterwards daLvlToReal holds real parts, not levels.
			GetMagFromLvl(daLvlToReal);
			GetRealImagFromMagPhsFast(daLvlToReal, daPhsToImag);
		}

		public static void GetRealImagFromPowPhsFast(double[] daPowToReal, double[] daPhsToImag)
		{
			GetMagFromPow(daPowToReal);
			GetRealImagFromMagPhsFast(daPowToReal, daPhsToImag);
		}

		public static void GetRealImagFromPowPhs(double dPow, double dPhs, out double dReal, out double dImag)
		{
			double dMag = GetMagFromPow(dPow);
			dReal = dMag * System.Math.Cos(dPhs);
			dImag = dMag * System.Math.Sin(dPhs);
		}
		/// <summary>
		/// Levels resampled onto the bands of another definition, linear over log frequency and held
		/// constant past either end.
		/// </summary>
		public static void InterpolateLevel(ALSAZO.SignalProc.LogSpectrumDefinition cSourceDef, double[] daSource, ALSAZO.SignalProc.LogSpectrumDefinition cDestDef, out double[] daDest)
		{
			daDest = new double[cDestDef.NumberOfBands];
			int nLast = daSource.Length - 1;
			for (int i = 0; i < daDest.Length; i++)
			{
				// A destination band's log frequency becomes a fractional source position, clamped
				// so bands past either end take the edge value. Example: a source at 3 bands per
				// octave and a destination at 6 with the same first frequency; destination band 3
				// maps to position 1.5, giving i0 = 1, i1 = 2 and dW = 0.5.
				double dBand = Base.EnforceLimits(cSourceDef.GetBandFromLogFreq(cDestDef.GetLogFreqFromBand(i)), 0, nLast);
				// The cap keeps a right-hand neighbour at the top end: for dBand = nLast, i0 =
				// nLast - 1 and dW = 1, so the result is daSource[nLast]. With one source band, i0
				// and i1 are both 0.
				int i0 = System.Math.Min((int)System.Math.Floor(dBand), System.Math.Max(nLast - 1, 0));
				int i1 = System.Math.Min(i0 + 1, nLast);
				double dW = dBand - i0;
				daDest[i] = daSource[i0] * (1 - dW) + daSource[i1] * dW;
			}
		}

		/// <summary>Phases (radians, unwrapped) resampled as InterpolateLevel does.</summary>
		public static void InterpolatePhase(ALSAZO.SignalProc.LogSpectrumDefinition cSourceDef, double[] daSource, ALSAZO.SignalProc.LogSpectrumDefinition cDestDef, out double[] daDest)
		{
			// Phases are blended linearly like levels, so a 2pi step between neighbouring bands
			// would be blended as well.
			InterpolateLevel(cSourceDef, daSource, cDestDef, out daDest);
		}

		/// <summary>
		/// For each destination band, the energy average of the source levels within dLogBandwidth
		/// octaves around it; where no source band falls inside, the interpolated level.
		/// </summary>
		public static void SmoothLevel(ALSAZO.SignalProc.LogSpectrumDefinition cSourceDef, double[] daSource, ALSAZO.SignalProc.LogSpectrumDefinition cDestDef, double dLogBandwidth, out double[] daDest)
		{
			// The interpolated values remain only for bands whose window holds no source band.
			InterpolateLevel(cSourceDef, daSource, cDestDef, out daDest);
			for (int i = 0; i < daDest.Length; i++)
			{
				double dCentre = cDestDef.GetLogFreqFromBand(i);
				double dSum = 0;
				int nCount = 0;
				for (int j = 0; j < daSource.Length; j++)
				{
					// The tolerance keeps a band lying exactly on the window edge despite
					// rounding. With a bandwidth of 1 octave and third-octave source bands,
					// offsets of 0 and ±1/3 octave fall inside, so three bands count.
					if (System.Math.Abs(cSourceDef.GetLogFreqFromBand(j) - dCentre) <= dLogBandwidth / 2 + 1e-12)
					{
						// Levels are averaged as powers: 0 dB and 10 dB become 1 and 10, whose
						// mean of 5.5 gives about 7.4 dB.
						dSum += GetPowFromLvl(daSource[j]);
						nCount++;
					}
				}
				if (nCount > 0) daDest[i] = GetLvlFromPow(dSum / nCount);
			}
		}
	}
}
