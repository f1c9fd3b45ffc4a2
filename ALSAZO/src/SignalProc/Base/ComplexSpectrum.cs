using System;

using ALSAZO.SignalProc.Base;
using ALSAZO.Math;
using MathNsp = ALSAZO.Math.Math;
using ALSAZO.Math.Numerics;
using ALSAZO.Base.MemoryStream;



namespace ALSAZO.SignalProc.Base
{

	/// <summary>
	/// The Spectrum object provides some basic methods for constructing and describing a audio signal spectrum object.
	/// </summary>
	public class ComplexSpectrum: ALSAZO.Base.Interfaces.ISaveable, ALSAZO.Base.Interfaces.ILoadable, ALSAZO.Base.Interfaces.ICopyDeepProvider
	{		
		//members
		private ComplexSequence CMySequence = null;

		// the delay in seconds
		private double DMyDelayIns = 0.0;
        private LogSpectrumDefinition CMyLogSpecDef = null;

		/// <summary>
		/// The Spectrum constructor.
		/// </summary>
		protected ComplexSpectrum() {}

		protected ComplexSpectrum(ComplexSequence.NativeDataType eDataType, Record.PrecisionDescriptor cPrecFirst, Record.PrecisionDescriptor cPrecSecond, LogSpectrumDefinition cLogSpectrumDef) 
		{
			Init(eDataType, cPrecFirst, cPrecSecond, cLogSpectrumDef);
		}
			
		void Init(ComplexSequence.NativeDataType eDataType, Record.PrecisionDescriptor cPrecFirst, Record.PrecisionDescriptor cPrecSecond, LogSpectrumDefinition cLogSpectrumDef)
		{
			CMyLogSpecDef = cLogSpectrumDef;
		
			// create the sequence(it is checked in the sequence that both precisions are equal)
			CMySequence = new ComplexSequence(eDataType, cPrecFirst, cPrecSecond, CMyLogSpecDef.NumberOfBands); 
		}

		/// <summary>
		/// Makes a copy of itself into the object passed as parameter.
		/// </summary>
		/// <param name="cSpectrumTo">The spectrum to copy the values to.</param>
		public void CopyDeepTo(ComplexSpectrum cSpectrumTo)
		{
			// The sequence is replaced, so the destination takes over this spectrum's native data
			// type.
			cSpectrumTo.Sequence = CMySequence.CopyDeep();
			cSpectrumTo.DMyDelayIns = DMyDelayIns;
            cSpectrumTo.CMyLogSpecDef = CMyLogSpecDef.CopyDeep();
		}

		/// <summary>
		/// Makes a copy of itself and returns the copy as a new object of the same type.
		/// <returns>The new created copy of itself.</returns>
		/// </summary>
		public ComplexSpectrum CopyDeep()
		{
			ComplexSpectrum cReturnSpectrum = new ComplexSpectrum();
			CopyDeepTo(cReturnSpectrum);
			return cReturnSpectrum;
		}

		/// <summary>
		/// Unlike CopyDeepTo, this keeps the destination's own native data type and converts the
		/// values into it.
		/// </summary>
		public void CopyDataDeepTo(ComplexSpectrum cSpectrumTo)
		{
			double[] daDataFirst;
			double[] daDataSecond;
			LogSpectrumDefinition cLogSpecDef;
			double dDelay;
			switch (CMySequence.DataType) 
			{
				case ComplexSequence.NativeDataType.MagnitudePhase:
					this.GetMagPhase(out cLogSpecDef, out daDataFirst, out daDataSecond, out dDelay);
					cSpectrumTo.SetMagPhase(cLogSpecDef, daDataFirst, daDataSecond, dDelay);
					break;
				case ComplexSequence.NativeDataType.RealImaginary:
					this.GetRealImag(out cLogSpecDef, out daDataFirst, out daDataSecond, out dDelay);
					cSpectrumTo.SetRealImag(cLogSpecDef, daDataFirst, daDataSecond, dDelay);
					break;
				default:
					this.GetLevelPhase(out cLogSpecDef, out daDataFirst, out daDataSecond, out dDelay);
					cSpectrumTo.SetLevelPhase(cLogSpecDef, daDataFirst, daDataSecond, dDelay);
					break;
			}
		}

		/// <summary>
		/// Property sequence contains the spectral data itself.
		/// </summary>
		protected ComplexSequence Sequence { get { return CMySequence; } set { CMySequence = value; } }

		/// <summary>
		/// Returns a read only reference to the current spectrum definition.
		/// </summary>
		public LogSpectrumDefinition Definition { get { return CMyLogSpecDef; } }

		/// <summary>
		/// Delay of the spectrum in seconds. The delay is always a logical inversion of the phase.
		/// The delay is calculated with the GetAverageDelay()-function.
		/// </summary>
		public double Delay { get { return DMyDelayIns; } }

		
		protected void GetDataDouble(out LogSpectrumDefinition cLogSpecDef, out double[] daDataFirst, out double[] daDataSecond, out double dDelay)
		{
			// The returned definition is a copy, so callers cannot change this spectrum's grid.
			cLogSpecDef = CMyLogSpecDef.CopyDeep(); 
			CMySequence.RecordFirst.GetDataDouble(out daDataFirst);
			CMySequence.RecordSecond.GetDataDouble(out daDataSecond);
			dDelay = DMyDelayIns;
		}

		/// <summary>
		/// A special GetData()-function, which copies the interal spectrum values to the array (and scales if needed).
		/// The output array length must be at least NumberOfBands().
		/// </summary>
		/// <param name="daDataFirst">The Spectral data as an double array. The size of the array must be passed
		/// as a parameter. For complex spectra the real part is returned, for real spectra the resulting SpectralDataType.</param> 
		/// <param name="daDataSecond">The Spectral data as an double array. The size of the array must be passed
		/// as a parameter. For complex spectra the imaginary part is returned, for real spectra the phase angle."NaN"s</param> 
		protected void GetDataCopyTo(double[] daDataFirst, double[] daDataSecond)
		{
			CMySequence.RecordFirst.GetDataCopyTo(daDataFirst);			
			CMySequence.RecordSecond.GetDataCopyTo(daDataSecond);
		}

		/// <summary>
		/// Stores the given data arrays, the log spectrum definition and the delay in this spectrum.
		/// </summary>
		/// <param name="cLogSpecDef">The log spectrum definition.</param>
		/// <param name="daDataFirst">The first data array in the native data type.</param>
		/// <param name="daDataSecond">The second data array in the native data type.</param>
		/// <param name="dDelay">The delay of the signal.</param>
		protected void SetDataDouble(LogSpectrumDefinition cLogSpecDef, double[] daDataFirst, double[] daDataSecond, double dDelay)
		{
			// The definition object is stored by reference, not copied.
			CMyLogSpecDef = cLogSpecDef;
			CMySequence.RecordFirst.SetDataDouble(daDataFirst);
			CMySequence.RecordSecond.SetDataDouble(daDataSecond);
			DMyDelayIns = dDelay;
		}

		/// <summary>
		/// Calculates the delay of the spectrum in seconds. The delay is always a logical inversion of the phase.
		/// </summary>
		/// <param name="daMagSquared">Array with the squared magnitudes. This array is used as a weighting of the Phase-slope
		/// to the average delay.</param>
		/// <param name="daUnwrappedPhs">Array with the UNWRAPPED phase readings. The array needs to be unwrapped to allow
		/// the slope to be linearly fitted.</param>
		/// <param name="dFreqRes">The frequency resolution in Hz.</param>
		/// <returns>The delay.</returns>
		private double GetAverageDelay(double[] daMagSquared, double[] daUnwrappedPhs, double dFreqRes)
		{
			double[] daIndices = new double[daUnwrappedPhs.Length];
			double[] daWeightings = new double[daUnwrappedPhs.Length];
			for (int i=0; i<daUnwrappedPhs.Length; i++) 
			{
				daIndices[i] = i;
				// The weight is 1/|H|^2, clamped to [1e-9, 1e9]. The clamp avoids infinite weights
				// for zero magnitude. This weights bins of low magnitude more heavily in the fit.
				daWeightings[i] = ALSAZO.Math.Base.EnforceLimits(1/daMagSquared[i], 1e-9, 1e9);
			}
			// A linear fit of phase over bin index gives the slope dA in radians per bin.
			LinearFit.Fit(daIndices, daUnwrappedPhs, daUnwrappedPhs.Length, daWeightings, 1, 
				out double dY0, out double dA, out double dVy0, out double dVa, out double dMse, out double dQ);

			// Dividing by 2*pi*frequency resolution converts the slope to seconds. Example: a
			// slope of -0.0628 rad per bin at 10 Hz resolution gives 0.0628/(2*pi*10) = 1 ms. The
			// sign is flipped because a delay gives a falling phase.
			double dGradientNorm = dA/(2*System.Math.PI*dFreqRes);
			return -dGradientNorm;
		}


		/// <summary>
		/// Sets the spectrum data from a linear magnitude and phase response, averaged into the bands of the log spectrum definition.
		/// </summary>
		/// <param name="daMag">The magnitude array. It is squared in place.</param>
		/// <param name="daPhs">The phase array, wrapped or unwrapped in radians. It is unwrapped in place.</param>
		/// <param name="dFreqRes">The frequency resolution in Hz.</param>
		/// <param name="bExtractDelay">Option to try to extract a delay from the phase. The resulting phase is smoother.
		/// The extracted delay does not need to be a group delay.</param>
		/// <param name="cLogSpectrumDef">The log spectrum definition.</param>
		public void SetFRData(double[] daMag, double[] daPhs, double dFreqRes, bool bExtractDelay, LogSpectrumDefinition cLogSpectrumDef)
		{
			//unwrap the phase and square the magnitude
			daPhs.UnwrapPhase();
			// From here on daMag holds power values. The caller's array is modified.
			ArrayMath.Square(daMag, 0, daMag.Length);

			double dDelayIteration = 0;

			// try to extract the delay from the phase
			if (bExtractDelay)
			{
				//extraction of delay from phase
				dDelayIteration = GetAverageDelay(daMag, daPhs, dFreqRes);
				for (int i=0; i<daPhs.Length; i++) 
				{
					//wrap phase and remove delay
					daPhs[i] = ALSAZO.Math.Base.NormalizeSymmetric(daPhs[i], System.Math.PI);
					// Adding 2*pi*f*delay removes the linear phase of the extracted delay. The
					// delay is stored separately, so the phase plus the delay still describe the
					// same response.
					daPhs[i] = ALSAZO.Math.Base.NormalizeSymmetric(daPhs[i] + i*dFreqRes*2*System.Math.PI * dDelayIteration, System.Math.PI);
				}
				
				//unwrapping run
				daPhs.UnwrapPhase();				
			}

			double dFreqLower = 0;
			double dFreqUpper = 0;
			double dPower = 0;
			double dPhase = 0;
			// Once a band lies beyond the linear data, later bands are not recomputed and keep the
			// last power and phase.
			bool bBandOutOfData = false;
			double[] daDataFirst = new double[cLogSpectrumDef.NumberOfBands];
			double[] daDataSecond = new double[cLogSpectrumDef.NumberOfBands];
			for (int i=0; i<cLogSpectrumDef.NumberOfBands; i++)
			{
				//mean power and phase of the linear bins within the log band
				if (!bBandOutOfData)
				{
					dFreqLower = cLogSpectrumDef.GetFrequencyLower(i);
					dFreqUpper = cLogSpectrumDef.GetFrequencyUpper(i);
					dPower = ArrayMath.CalculateLogBandEnergy(daMag, dFreqRes, dFreqLower, dFreqUpper, ArrayMath.BandCalculationMethod.Mean, out bBandOutOfData);
					dPhase = ArrayMath.CalculateLogBandEnergy(daPhs, dFreqRes, dFreqLower, dFreqUpper, ArrayMath.BandCalculationMethod.Mean, out bBandOutOfData);
				}
				switch (CMySequence.DataType)
				{
					case ComplexSequence.NativeDataType.LevelPhase:
						// Powers are clamped to a -200 to +200 dB range, so a zero power never
						// reaches the log.
						if (dPower < 1e-20)
						{
							daDataFirst[i] = -200;
						}
						else if (dPower > 1e20)
						{
							daDataFirst[i] = 200;
						}
						else
						{
							daDataFirst[i] = MathNsp.GetLvlFromPow(dPower);
						}
						daDataSecond[i] = dPhase;
						break;
					case ComplexSequence.NativeDataType.MagnitudePhase:
						daDataFirst[i] = MathNsp.GetMagFromPow(dPower);
						daDataSecond[i] = dPhase;
						break;
					case ComplexSequence.NativeDataType.RealImaginary:
						MathNsp.GetRealImagFromPowPhs(dPower, dPhase, out daDataFirst[i], out daDataSecond[i]);
						break;
					default:
						break;
				}
			}
			SetDataDouble(cLogSpectrumDef, daDataFirst, daDataSecond, dDelayIteration);
		}


        /// <summary>
        /// With this GetValueAtLogFreq it is possible to get the spectrum value at any LogFreq.
        /// It is constructed as a inner function, so it can be tested and used inside other base functions.
        /// </summary>
        protected void GetValuesAtLogFreq(double dLogFreq, out double ValueFirst, out double dValueSecond)
		{
			// The band index is not range-checked here.
			int iLogIndex = CMyLogSpecDef.GetBandIndexFromLogFreq(dLogFreq);
			ValueFirst = CMySequence.RecordFirst.GetValueDouble(iLogIndex);
			dValueSecond = CMySequence.RecordSecond.GetValueDouble(iLogIndex);
		}

		/// <summary>
		/// With this GetValueAtLogFreq it is possible to get the spectrum value at any LogFreq.
		/// It is constructed as a inner function, so it can be tested and used inside other base functions.
		/// unchecked!
		/// </summary>
		protected double GetValueFirstAtLogFreq(double dLogFreq)
		{
			int iLogIndex = CMyLogSpecDef.GetBandIndexFromLogFreq(dLogFreq);
			return (CMySequence.RecordFirst.GetValueDouble(iLogIndex));
		}

		protected double GetValueFirstMax()
		{
			return CMySequence.RecordFirst.GetDataMax();
		}

		protected double GetValueFirstMin()
		{
			return CMySequence.RecordFirst.GetDataMin();
		}

		/// <summary>
		/// With this GetValueAtLogFreq it is possible to get the spectrum value at any LogFreq.
		/// It is constructed as a inner function, so it can be tested and used inside other base functions.
		/// unchecked!
		/// </summary>
		protected double GetValueSecondAtLogFreq(double dLogFreq)
		{
			int iLogIndex = CMyLogSpecDef.GetBandIndexFromLogFreq(dLogFreq);
			return (CMySequence.RecordSecond.GetValueDouble(iLogIndex));
		}

		protected double GetValueSecondMax()
		{
			return CMySequence.RecordSecond.GetDataMax();
		}

		protected double GetValueSecondMin()
		{
			return CMySequence.RecordSecond.GetDataMin();
		}


		/// <summary>
		/// A special GetData() - function, which returns the internal spectrum data as a level and phase in radians double arrays.
		/// The log spectrum definition is also copied and returned. The output array length must be at least NumberOfBands.
		/// </summary>
		/// <param name="cLogSpecDef">Contains copy of current log spec definition.</param>
		/// <param name="daLevel">The Spectral Level data as an double array. The size of the array must be passed
		/// as a parameter. The power level of each frequency band is computed as 20*ld(abs(coeff)).</param> 
		/// <param name="daPhaseRad">The Spectral Phase data in radians. The size of the array must be passed
		/// as a parameter. </param> 
		public void GetLevelPhase(out LogSpectrumDefinition cLogSpecDef, out double[] daLevel, out double[] daPhaseRad, out double dDelay)
		{
			this.GetDataDouble(out cLogSpecDef, out daLevel, out daPhaseRad, out dDelay);
			switch (CMySequence.DataType) 
			{
				case ComplexSequence.NativeDataType.MagnitudePhase:
					MathNsp.GetLvlFromMag(daLevel);
					break;
				case ComplexSequence.NativeDataType.RealImaginary:
					// The inputs are copied because the conversion writes its output into the same
					// arrays it reads from.
					MathNsp.GetLvlPhsFromRealImag(daLevel.Copy(), daPhaseRad.Copy(), daLevel, daPhaseRad);
					break;
				default:
					break;
			}			
		}

		public void GetLevelPhaseCopyTo(LogSpectrumDefinition cLogSpecDef, double[] daLevel, double[] daPhaseRad, ref double dDelay)
		{
			this.GetDataCopyTo(daLevel, daPhaseRad);
			dDelay = this.Delay;
			this.Definition.CopyDeepTo(cLogSpecDef);
			switch (CMySequence.DataType) 
			{
				case ComplexSequence.NativeDataType.MagnitudePhase:
					MathNsp.GetLvlFromMag(daLevel);
					break;
				case ComplexSequence.NativeDataType.RealImaginary:
					MathNsp.GetLvlPhsFromRealImag(daLevel.Copy(), daPhaseRad.Copy(), daLevel, daPhaseRad);
					break;
				default:
					break;
			}			
		}

		/// <summary>
		/// A special SetData() - function, which stores the given level and phase in radians values to the internal spectrum data.
		/// </summary>
		/// <param name="cLogSpecDef">Contains the definition of the LogSpectrum.</param>
		/// <param name="daLevel">The Spectral level data as an double array. The size of the Array can be computed
		/// by passing the correct spectrum object as a parameter. The power level of each frequency band is computed as 20*ld(abs(coeff)).</param> 
		/// <param name="daPhaseRad">The Spectral Phase data in radians as an double array. The size of the Array can be computed
		/// by passing the correct spectrum object as a parameter. </param>
		/// <param name="dDelay">The delay of the signal.</param> 
		public void SetLevelPhase(LogSpectrumDefinition cLogSpecDef, double[] daLevel, double[] daPhaseRad, double dDelay)
		{
			switch (CMySequence.DataType) 
			{
				case ComplexSequence.NativeDataType.MagnitudePhase:
					// Conversions run in place, so the caller's arrays are changed and then stored
					// by SetDataDouble.
					MathNsp.GetMagFromLvl(daLevel);
					break;
				case ComplexSequence.NativeDataType.RealImaginary:
					MathNsp.GetRealImagFromLvlPhsFast(daLevel, daPhaseRad);
					break;
				default:
					break;
			}			
			SetDataDouble(cLogSpecDef, daLevel, daPhaseRad, dDelay);
		}
		
		/// <summary>
		/// A special GetData() - function, which returns the internal spectrum data as a magnitude and phase in radians double arrays.
		/// The log spectrum definition is also copied and returned. The output array length must be at least NumberOfBands.
		/// </summary>
		/// <param name="cLogSpecDef">Contains copy of current log spec definition.</param>
		/// <param name="daMag">The Spectral magnitude data as an double array. The size of the array must be passed
		/// as a parameter. The power magnitude of each frequency band is computed as abs(coeff).</param> 
		/// <param name="daPhaseRad">The Spectral Phase data in radians. The size of the array must be passed
		/// as a parameter.</param> 
		public void GetMagPhase(out LogSpectrumDefinition cLogSpecDef, out double[] daMag, out double[] daPhaseRad, out double dDelay)
		{
			this.GetDataDouble(out cLogSpecDef, out daMag, out daPhaseRad, out dDelay);
			switch (CMySequence.DataType) 
			{
				case ComplexSequence.NativeDataType.LevelPhase:
					MathNsp.GetMagFromLvl(daMag);
					break;
				case ComplexSequence.NativeDataType.RealImaginary:
					MathNsp.GetMagPhsFromRealImag(daMag.Copy(), daPhaseRad.Copy(), daMag, daPhaseRad);
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// A special SetData() - function, which stores the given magnitude and phase values to the internal spectrum data.
		/// </summary>
		/// <param name="cLogSpecDef">Contains the definition of the LogSpectrum.</param>
		/// <param name="daMag">The Spectral magnitude data as an double array. The size of the Array must be passed
		/// as a parameter. The power magnitude of each frequency band is computed as abs(coeff).</param> 
		/// <param name="daPhaseRad">The Spectral Phase data in radians as an double array. The size of the Array must be passed
		/// as a parameter. </param>
		/// <param name="dDelay">The delay of the signal.</param> 
		public void SetMagPhase(LogSpectrumDefinition cLogSpecDef, double[] daMag, double[] daPhaseRad, double dDelay)
		{
			switch (CMySequence.DataType) 
			{
				case ComplexSequence.NativeDataType.LevelPhase:
					MathNsp.GetLvlFromMag(daMag);
					break;
				case ComplexSequence.NativeDataType.RealImaginary:
					MathNsp.GetRealImagFromMagPhsFast(daMag, daPhaseRad);
					break;
				default:
					break;
			}
			SetDataDouble(cLogSpecDef, daMag, daPhaseRad, dDelay);
		}

		/// <summary>
		/// A special GetData() - function, which returns the internal spectrum data as a power and phase in radians double arrays.
		/// The log spectrum definition is also copied and returned. The output array length must be at least NumberOfBands.
		/// </summary>
		/// <param name="cLogSpecDef">Contains copy of current log spec definition.</param>
		/// <param name="daPower">The Spectral power data as an double array. The size of the array must be passed
		/// as a parameter. The power power of each frequency band is computed as 10*log(abs(coeff)^2).</param> 
		/// <param name="daPhaseRad">The Spectral Phase data in radians. The size of the array must be passed
		/// as a parameter. </param>
		public void GetPowerPhase(out LogSpectrumDefinition cLogSpecDef, out double[] daPower, out double[] daPhaseRad, out double dDelay)
		{
			this.GetDataDouble(out cLogSpecDef, out daPower, out daPhaseRad, out dDelay);
			switch (CMySequence.DataType) 
			{
				case ComplexSequence.NativeDataType.MagnitudePhase:
					MathNsp.GetPowFromMag(daPower);
					break;
				case ComplexSequence.NativeDataType.RealImaginary:
					MathNsp.GetPowPhsFromRealImag(daPower.Copy(), daPhaseRad.Copy(), daPower, daPhaseRad);
					break;
				case ComplexSequence.NativeDataType.LevelPhase:
					MathNsp.GetPowFromLvl(daPower);
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// A special SetData() - function, which stores the given power and phase in radians values to the internal spectrum data.
		/// </summary>
		/// <param name="cLogSpecDef">Contains the definition of the LogSpectrum.</param>
		/// <param name="daPower">The Spectral power data as an double array. The size of the Array must be passed
		/// as a parameter. The power power of each frequency band is computed as 10*log(abs(coeff)^2).</param> 
		/// <param name="daPhaseRad">The Spectral Phase data in radians as an double array. The size of the Array must be passed
		/// as a parameter. </param>
		/// <param name="dDelay">The delay of the signal.</param> 
		public void SetPowerPhase(LogSpectrumDefinition cLogSpecDef, double[] daPower, double[] daPhaseRad, double dDelay)
		{
			switch (CMySequence.DataType) 
			{
				case ComplexSequence.NativeDataType.MagnitudePhase:
					MathNsp.GetMagFromPow(daPower);
					break;
				case ComplexSequence.NativeDataType.LevelPhase:
					MathNsp.GetLvlFromPow(daPower);
					break;
				case ComplexSequence.NativeDataType.RealImaginary:
					MathNsp.GetRealImagFromPowPhsFast(daPower, daPhaseRad);
					break;
				default:
					break;
			}
			SetDataDouble(cLogSpecDef, daPower, daPhaseRad, dDelay);
		}

		/// <summary>
		/// A special GetData() - function, which returns the internal spectrum data as a real and imaginary double arrays.
		/// The log spectrum definition is also copied and returned. The output array length must be at least NumberOfBands.
		/// </summary>
		/// <param name="cLogSpecDef">Contains copy of current log spec definition.</param>
		/// <param name="daReal">The Spectral real data as an double array. The size of the array must be passed
		/// as a parameter. </param> 
		/// <param name="daImag">The Spectral Imag data as an double array. The size of the array must be passed
		/// as a parameter.</param> 
		public void GetRealImag(out LogSpectrumDefinition cLogSpecDef, out double[] daReal, out double[] daImag, out double dDelay)
		{
			this.GetDataDouble(out cLogSpecDef, out daReal, out daImag, out dDelay);
			switch (CMySequence.DataType) 
			{
				case ComplexSequence.NativeDataType.MagnitudePhase:
					MathNsp.GetRealImagFromMagPhsFast(daReal, daImag);
					break;
				case ComplexSequence.NativeDataType.LevelPhase:
					MathNsp.GetRealImagFromLvlPhsFast(daReal, daImag);
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// A special GetData() - function, which returns the internal spectrum data as a real and imaginary double arrays.
		/// The log spectrum definition is also copied and returned. The output array length must be at least NumberOfBands.
		/// </summary>
		/// <param name="cLogSpecDef">Contains copy of current log spec definition.</param>
		/// <param name="daReal">The Spectral real data as an double array. The size of the array must be passed
		/// as a parameter. </param> 
		/// <param name="daImag">The Spectral Imag data as an double array. The size of the array must be passed
		/// as a parameter.</param> 
		public void GetRealImagCopyTo(LogSpectrumDefinition cLogSpecDef, double[] daReal, double[] daImag, ref double dDelay)
		{
			this.GetDataCopyTo(daReal, daImag);
			dDelay = this.Delay;
			this.Definition.CopyDeepTo(cLogSpecDef);
			switch (CMySequence.DataType) 
			{
				case ComplexSequence.NativeDataType.MagnitudePhase:
					MathNsp.GetRealImagFromMagPhsFast(daReal, daImag);
					break;
				case ComplexSequence.NativeDataType.LevelPhase:
					MathNsp.GetRealImagFromLvlPhsFast(daReal, daImag);
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// A special SetData() - function, which stores the given magnitude and phase values to the internal spectrum data.
		/// </summary>
		/// <param name="cLogSpecDef">Contains the definition of the LogSpectrum.</param>
		/// <param name="daReal">The Spectral real data as an double array. The size of the Array must be passed
		/// as a parameter.</param> 
		/// <param name="daImag">The Spectral imag data as an double array. The size of the Array must be passed
		/// as a parameter. </param> 
		/// <param name="dDelay">The delay of the signal.</param> 
		public void SetRealImag(LogSpectrumDefinition cLogSpecDef, double[] daReal, double[] daImag, double dDelay)
		{
			switch (CMySequence.DataType) 
			{
				case ComplexSequence.NativeDataType.MagnitudePhase:
					// The inputs are copied because the output arrays are the input arrays.
					MathNsp.GetMagPhsFromRealImag(daReal.Copy(), daImag.Copy(), daReal, daImag);
					break;
				case ComplexSequence.NativeDataType.LevelPhase:
					MathNsp.GetLvlPhsFromRealImag(daReal.Copy(), daImag.Copy(), daReal, daImag);
					break;
				default:
					break;
			}
			SetDataDouble(cLogSpecDef, daReal, daImag, dDelay);
		}


		/// <summary>
		/// Returns the level and phase in radians at a specific LogFreq.
		/// </summary>
		/// <param name="dLogFreq">The LogFreq to analyze.</param> 
		/// <param name="dLevel">The level in dB FS.</param>
		/// <param name="dPhase">The phase in radians.</param>
		public void GetLevelPhaseAtLogFreq(double dLogFreq, out double dLevel, out double dPhase)
		{
			double dReal, dImag, dMag;
			switch (CMySequence.DataType) 
			{
				case ComplexSequence.NativeDataType.MagnitudePhase:
					this.GetValuesAtLogFreq(dLogFreq, out dMag, out dPhase);
					dLevel = MathNsp.GetLvlFromMag(dMag);
					break;
				case ComplexSequence.NativeDataType.RealImaginary:
					this.GetValuesAtLogFreq(dLogFreq, out dReal, out dImag);
					dLevel = MathNsp.GetLvlFromRealImag(dReal, dImag);
					dPhase = MathNsp.GetPhsFromRealImag(dReal, dImag);
					break;
				default:
					this.GetValuesAtLogFreq(dLogFreq, out dLevel, out dPhase);
					break;
			}
		}

		/// <summary>
		/// Returns the level in dB FS at a specific LogFreq.
		/// </summary>
		/// <param name="dLogFreq">The LogFreq to analyze.</param> 
		public double GetLevelAtLogFreq(double dLogFreq)
		{
			double dReal, dImag;
			switch (CMySequence.DataType) 
			{
				case ComplexSequence.NativeDataType.MagnitudePhase:
					return MathNsp.GetLvlFromMag(this.GetValueFirstAtLogFreq(dLogFreq));
				case ComplexSequence.NativeDataType.RealImaginary:
					this.GetValuesAtLogFreq(dLogFreq, out dReal, out dImag);
					return MathNsp.GetLvlFromRealImag(dReal, dImag);
				default:
					return this.GetValueFirstAtLogFreq(dLogFreq);
			}
		}

		/// <summary>
		/// Returns the level in dB FS of the spectral maximum.
		/// </summary>
		public double GetLevelMax()
		{
			double[] daLevel, daPhaseRad;
			double dDelay;
			LogSpectrumDefinition cSpecDef;
			switch (CMySequence.DataType) 
			{
				case ComplexSequence.NativeDataType.MagnitudePhase:
					return MathNsp.GetLvlFromMag(this.GetValueFirstMax());
				case ComplexSequence.NativeDataType.RealImaginary:
					this.GetLevelPhase(out cSpecDef, out daLevel, out daPhaseRad, out dDelay);
					return daLevel.GetMax();
				default:
					return this.GetValueFirstMax();
			}
		}

		/// <summary>
		/// Returns the level in dB FS of the spectral minimum.
		/// </summary>
		public double GetLevelMin()
		{
			double[] daLevel, daPhaseRad;
			double dDelay;
			LogSpectrumDefinition cSpecDef;
			switch (CMySequence.DataType) 
			{
				case ComplexSequence.NativeDataType.MagnitudePhase:
					return MathNsp.GetLvlFromMag(this.GetValueFirstMin());
				case ComplexSequence.NativeDataType.RealImaginary:
					this.GetLevelPhase(out cSpecDef, out daLevel, out daPhaseRad, out dDelay);
					return daLevel.GetMin();
				default:
					return this.GetValueFirstMin();
			}
		}

		/// <summary>
		/// Returns the power of the spectrum at a specific LogFreq.
		/// </summary>
		/// <param name="dLogFreq">The LogFreq to analyze.</param> 
		public double GetPowerAtLogFreq(double dLogFreq)
		{
			double dReal, dImag;
			switch (CMySequence.DataType) 
			{
				case ComplexSequence.NativeDataType.LevelPhase:
					return MathNsp.GetPowFromLvl(this.GetValueFirstAtLogFreq(dLogFreq));
				case ComplexSequence.NativeDataType.MagnitudePhase:
					return MathNsp.GetPowFromMag(this.GetValueFirstAtLogFreq(dLogFreq));
				case ComplexSequence.NativeDataType.RealImaginary:
					this.GetValuesAtLogFreq(dLogFreq, out dReal, out dImag);
					return MathNsp.GetPowFromRealImag(dReal, dImag);
				default:
					return this.GetValueFirstAtLogFreq(dLogFreq);
			}
		}

		/// <summary>
		/// Returns the magnitude of the spectrum at a specific LogFreq.
		/// </summary>
		/// <param name="dLogFreq">The LogFreq to analyze.</param> 
		public double GetMagAtLogFreq(double dLogFreq)
		{
			double dReal, dImag;
			switch (CMySequence.DataType) 
			{
				case ComplexSequence.NativeDataType.LevelPhase:
					return MathNsp.GetMagFromLvl(this.GetValueFirstAtLogFreq(dLogFreq));
				case ComplexSequence.NativeDataType.RealImaginary:
					this.GetValuesAtLogFreq(dLogFreq, out dReal, out dImag);
					return MathNsp.GetMagFromRealImag(dReal, dImag);
				default:
					return this.GetValueFirstAtLogFreq(dLogFreq);
			}
		}

		/// <summary>
		/// Returns the magnitude of the maximum of the spectrum.
		/// </summary>
		public double GetMagMax()
		{
			double[] daMag, daPhaseRad;
			double dDelay;
			LogSpectrumDefinition cSpecDef;
			switch (CMySequence.DataType) 
			{
				case ComplexSequence.NativeDataType.LevelPhase:
					return MathNsp.GetMagFromLvl(this.GetValueFirstMax());
				case ComplexSequence.NativeDataType.RealImaginary:
					this.GetMagPhase(out cSpecDef, out daMag, out daPhaseRad, out dDelay);
					return daMag.GetMax();
				default:
					return this.GetValueFirstMax();
			}
		}

		/// <summary>
		/// Returns the magnitude of the minimum of the spectrum.
		/// </summary>
		public double GetMagMin()
		{
			double[] daMag, daPhaseRad;
			double dDelay;
			LogSpectrumDefinition cSpecDef;
			switch (CMySequence.DataType) 
			{
				case ComplexSequence.NativeDataType.LevelPhase:
					return MathNsp.GetMagFromLvl(this.GetValueFirstMin());
				case ComplexSequence.NativeDataType.RealImaginary:
					this.GetMagPhase(out cSpecDef, out daMag, out daPhaseRad, out dDelay);
					return daMag.GetMin();
				default:
					return this.GetValueFirstMin();
			}
		}

		/// <summary>
		/// Returns the phase in radians at a specific LogFreq.
		/// </summary>
		/// <param name="dLogFreq">The LogFreq to analyze.</param> 
		public double GetPhaseAtLogFreq(double dLogFreq)
		{
			double dReal, dImag;		
			switch (CMySequence.DataType) 
			{
				case ComplexSequence.NativeDataType.RealImaginary:
					this.GetValuesAtLogFreq(dLogFreq, out dReal, out dImag);
					return MathNsp.GetPhsFromRealImag(dReal, dImag);
				case ComplexSequence.NativeDataType.LevelPhase:
				case ComplexSequence.NativeDataType.MagnitudePhase:
					return this.GetValueSecondAtLogFreq(dLogFreq);
				default:
					return this.GetValueSecondAtLogFreq(dLogFreq);
			}
		}

		/// <summary>
		/// Returns the phase in radians of the maximum of the spectrum.
		/// </summary>
		public double GetPhaseMax()
		{
			double[] daMag, daPhaseRad;
			double dDelay;
			LogSpectrumDefinition cSpecDef;
			switch (CMySequence.DataType) 
			{
				case ComplexSequence.NativeDataType.RealImaginary:
					this.GetMagPhase(out cSpecDef, out daMag, out daPhaseRad, out dDelay);
					return daPhaseRad.GetMax();
				case ComplexSequence.NativeDataType.LevelPhase:
				case ComplexSequence.NativeDataType.MagnitudePhase:
					return this.GetValueSecondMax();
				default:
					return this.GetValueSecondMax();
			}
		}

		/// <summary>
		/// Returns the phase in radians of the minimum of the spectrum.
		/// </summary>
		public double GetPhaseMin()
		{
			double[] daMag, daPhaseRad;
			double dDelay;
			LogSpectrumDefinition cSpecDef;
			switch (CMySequence.DataType) 
			{
				case ComplexSequence.NativeDataType.RealImaginary:
					this.GetMagPhase(out cSpecDef, out daMag, out daPhaseRad, out dDelay);
					return daPhaseRad.GetMin();
				case ComplexSequence.NativeDataType.LevelPhase:
				case ComplexSequence.NativeDataType.MagnitudePhase:
					return this.GetValueSecondMin();
				default:
					return this.GetValueSecondMin();
			}
		}

		/// <summary>
		/// Adds a gain to this spectrum.
		/// </summary>
		/// <param name="dGainIndB">The gain in dB.</param>
		public void AddGain(double dGainIndB)
		{
			switch (CMySequence.DataType) 
			{
				case ComplexSequence.NativeDataType.LevelPhase:
					CMySequence.RecordFirst.AddValue((dGainIndB));
					break;
				case ComplexSequence.NativeDataType.MagnitudePhase:
					// In magnitude form a dB gain becomes a linear factor. Real and imaginary
					// parts both scale by this factor.
					CMySequence.RecordFirst.MultiplyValue(MathNsp.GetMagFromLvl(dGainIndB));
					break;
				case ComplexSequence.NativeDataType.RealImaginary:
					double dGain = MathNsp.GetMagFromLvl(dGainIndB);
					CMySequence.RecordFirst.MultiplyValue(dGain);
					CMySequence.RecordSecond.MultiplyValue(dGain);
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Adds a delay to this spectrum.
		/// </summary>
		/// <param name="dDelayInSeconds">The delay in seconds.</param>
		public void AddDelay(double dDelayInSeconds)
		{
			DMyDelayIns += dDelayInSeconds;
		}

		/// <summary>
		/// With this GetAvgFromToLogFreq it is possible to get the average value of the signal between
		/// 2 log-frequencies.
		/// It is constructed as a inner function, so it can be tested and used inside other base functions.
		/// </summary>
		protected void GetAvgValuesFromToLogFreq(double dLogFreqFrom, double dLogFreqTo, ComplexSequence.NativeDataType eDataTypeOut, out double dFirst, out double dSecond)
		{
			//get the log band from and to; because of rounding these numbers might be a little big off, and might not be integer typed
			double dExactBandFrom = CMyLogSpecDef.GetBandFromLogFreq(dLogFreqFrom);
			double dExactBandTo = CMyLogSpecDef.GetBandFromLogFreq(dLogFreqTo);

			//make band integer values
			int iBandFrom = (int)System.Math.Round(dExactBandFrom);
			int iBandTo = (int)System.Math.Round(dExactBandTo);
			
			// The weights are fractions of the total requested width in Hz, so full coverage sums
			// to 1. The first and last bands are cut at the exact edges.
			double dFreqEqvlBandWidth = (CMyLogSpecDef.GetFrequency(dExactBandTo) - CMyLogSpecDef.GetFrequency(dExactBandFrom));
			double dPower = 0;
			double dReal = 0;

			for (int i = iBandFrom; i <= iBandTo; i++) 
			{
				// Bands outside the definition contribute nothing. The result is then lower than
				// the true average, because the weights are not renormalized.
				if ((i >= 0) && (i < CMyLogSpecDef.NumberOfBands)) 
				{
					//get the log Spec Freq-Borders
					double dFreqLower = CMyLogSpecDef.GetFrequencyLower(i);
					double dFreqUpper = CMyLogSpecDef.GetFrequencyUpper(i);

					//get the correct user-defined borders
					if (i == iBandFrom) dFreqLower = CMyLogSpecDef.GetFrequency(dExactBandFrom);
					if (i == iBandTo) dFreqUpper = CMyLogSpecDef.GetFrequency(dExactBandTo);

					//how much percent of bandwidth contributes to result
					double dWeighting = (dFreqUpper - dFreqLower)/dFreqEqvlBandWidth;

					//conversion and averaging
					double dLogFreqCurrent = CMyLogSpecDef.GetLogFreqFromBand(i);
					// Power is averaged, not level. The phase is taken from the band at the center
					// log-frequency and is not averaged.
					dReal = GetPowerAtLogFreq(dLogFreqCurrent);
					dPower += dWeighting*dReal;
				
				}
			}
			//if the bandwidth of the loop is reached, dPower is now average over bandwidth, 
			//but might have to be interpolated later, depending
			//of what kind of output format is chosen
			switch (eDataTypeOut) 
			{
				case ComplexSequence.NativeDataType.LevelPhase:
					dFirst = MathNsp.GetLvlFromPow(dPower);
					dSecond = GetPhaseAtLogFreq((dLogFreqTo + dLogFreqFrom)*.5);
					break;
				case ComplexSequence.NativeDataType.MagnitudePhase:
					dFirst = MathNsp.GetMagFromPow(dPower);
					dSecond = GetPhaseAtLogFreq((dLogFreqTo + dLogFreqFrom)*.5);
					break;
				case ComplexSequence.NativeDataType.RealImaginary:
					double dPhase = GetPhaseAtLogFreq((dLogFreqTo + dLogFreqFrom)*.5);
					MathNsp.GetRealImagFromPowPhs(dPower, dPhase,out dFirst, out dSecond);
					break;
				default:
					dFirst = MathNsp.GetMagFromPow(dPower);
					dSecond = GetPhaseAtLogFreq((dLogFreqTo + dLogFreqFrom)*.5);
					break;
			}			
		}


		/// <summary>
		/// With this GetLogLogAvgValueFromToLogFreq it is possible to get the log-averaged value of the signal between
		/// 2 log-frequencies.
		/// It is constructed as a inner function, so it can be tested and used inside other base functions.
		/// </summary>
		protected void GetLogLogAvgValueFromToLogFreq(double dLogFreqFrom, double dLogFreqTo, ComplexSequence.NativeDataType eDataTypeOut, out double dFirst)
		{
			//get the log band from and to; because of rounding these numbers might be a little big off, and might not be integer typed
			double dExactBandFrom = CMyLogSpecDef.GetBandFromLogFreq(dLogFreqFrom);
			double dExactBandTo = CMyLogSpecDef.GetBandFromLogFreq(dLogFreqTo);

			//make band integer values
			int iBandFrom = (int)System.Math.Round(dExactBandFrom);
			int iBandTo = (int)System.Math.Round(dExactBandTo);
			
			double dLogMag = 0;

			// sum all elements log-frequency-wise
			for (int i = iBandFrom; i <= iBandTo; i++) 
			{
				if ((i >= 0) && (i < CMyLogSpecDef.NumberOfBands)) 
				{
					// Each in-range band has equal weight in dB. Out-of-range bands are skipped
					// without renormalizing, which pulls the mean toward 0 dB.
					double dWeighting = 1.0/(iBandTo-iBandFrom+1);
					//conversion and averaging
					double dLogFreqCurrent = CMyLogSpecDef.GetLogFreqFromBand(i);
					dLogMag += dWeighting*GetLevelAtLogFreq(dLogFreqCurrent);
				}
			}
			//if the bandwidth of the loop is reached, dlogMag is now average over log the bandwidth, 
			//but might have to be interpolated later, depending
			//of what kind of output format is chosen
			switch (eDataTypeOut) 
			{
				case ComplexSequence.NativeDataType.LevelPhase:
					dFirst = dLogMag;
					break;
				case ComplexSequence.NativeDataType.MagnitudePhase:
				case ComplexSequence.NativeDataType.RealImaginary:
					dFirst = MathNsp.GetMagFromLvl(dLogMag);
					break;
				default:
					dFirst = MathNsp.GetMagFromLvl(dLogMag);
					break;
			}			
		}

		
		/// <summary>
		/// With this GetAvgValuesAtLogFreq it is possible to get the average value of the signal at a log-
		/// frequency with a 1/(dLogBandwidth*100%) bandwidth.
		/// It is constructed as a inner function, so it can be tested and used inside other base functions.
		/// </summary>
		protected void GetAvgValuesAtLogFreq(double dLogFreq, double dLogBandwidth, ComplexSequence.NativeDataType eDataTypeOut, out double dFirst, out double dSecond)
		{
			//average between the log frequencies from and to
			this.GetAvgValuesFromToLogFreq(dLogFreq - (dLogBandwidth*.5), dLogFreq + (dLogBandwidth*.5), eDataTypeOut, out dFirst, out dSecond);
		}

		/// <summary>
		/// Calculates the average level in dB FS and phase in radians in a band around a log-frequency. 
		/// The average is calculated as the power average between the frequency range does not need to match an integer number of log spaced log bands.
		/// Possibly non-integer band numbers between the start and end frequency are rounded to the respective next integer bands.
		/// </summary>
		/// <param name="dLogFreq">The center log-frequency of the range.</param> 
		/// <param name="dLogBandwidth">The width of the range in log-frequency units.</param> 
		/// <param name="dLevel">The power averaged level in dB FS.</param>
		/// <param name="dPhase">The phase in radians.</param>
		public void GetAvgLevelPhaseAtLogFreq(double dLogFreq, double dLogBandwidth, out double dLevel, out double dPhase)
		{
			this.GetAvgValuesAtLogFreq(dLogFreq, dLogBandwidth, ComplexSequence.NativeDataType.LevelPhase, out dLevel, out dPhase);
		}

		/// <summary>
		/// Calculates the average level in dB FS and phase in radians in a given range between two log-frequencies. 
		/// The average is calculated as the power average in the band between the respective frequencies.
		/// </summary>
		/// <param name="dLogFreqFrom">The lower limit of the log-frequency range.</param> 
		/// <param name="dLogFreqTo">The high limit of the log-frequency range.</param> 
		/// <param name="dLevel">The power averaged level in dB FS.</param>
		/// <param name="dPhase">The phase in radians.</param>
		public void GetAvgLevelPhaseFromToLogFreq(double dLogFreqFrom, double dLogFreqTo, out double dLevel, out double dPhase)
		{
			this.GetAvgValuesFromToLogFreq(dLogFreqFrom, dLogFreqTo, ComplexSequence.NativeDataType.LevelPhase, out dLevel, out dPhase);
		}

		/// <summary>
		/// Calculates the average level in dB FS in a given range between two log-frequencies. 
		/// The average is calculated as the log average between the frequency range. 
		/// The levels are averaged and then converted back to levels. NO POWERS
		/// Possibly non-integer band numbers between the start and end frequency are rounded to the respective next integer bands.
		/// </summary>
		/// <param name="dLogFreqFrom">The lower limit of the log-frequency range.</param> 
		/// <param name="dLogFreqTo">The high limit of the log-frequency range.</param> 
		/// <param name="dLevel">The log averaged level in dB FS.</param>
		public void GetLogLogAvgLevelFromToLogFreq(double dLogFreqFrom, double dLogFreqTo, out double dLevel)
		{
			this.GetLogLogAvgValueFromToLogFreq(dLogFreqFrom, dLogFreqTo, ComplexSequence.NativeDataType.LevelPhase, out dLevel);
		}

		/// <summary>
		/// Calculates the average magnitude and phase in radians in a band around a log-frequency. 
		/// The average is calculated as the power average between the frequency range.
		/// </summary>
		/// <param name="dLogFreq">The center log-frequency of the range.</param> 
		/// <param name="dLogBandwidth">The width of the range in log-frequency units.</param> 
		/// <param name="dMagnitude">The averaged magnitude.</param>
		/// <param name="dPhase">The phase in radians at the band of average.</param>
		public void GetAvgMagPhaseAtLogFreq(double dLogFreq, double dLogBandwidth, out double dMagnitude, out double dPhase)
		{
			this.GetAvgValuesAtLogFreq(dLogFreq, dLogBandwidth, ComplexSequence.NativeDataType.MagnitudePhase, out dMagnitude, out dPhase);
		}

		/// <summary>
		/// Smoothes the spectrum in the linear domain by an averaging of a defined width. This function calculates a new spectrum
		/// with possibly a completely different LogSpectrumDefinition. The type of average is defined by eResampleMethod and eAlgorithm.
		/// </summary>
		/// <param name="eResampleMethod">Resampling method defines how coefficients will be averaged and interpolated.
		/// </param>
		/// <param name="dLogBandwidth">The averaging bandwidth in octaves. It can be between one and 1.0E-12. Because of the desired sample precision,
		/// the dLogSmoothed should be 1/NumberOfBands or less. A good choice for good resolution is 1E-4.</param>
		/// <param name="cSmoothedDestination">The smoothed destination spectrum.</param>
		protected void GetSmoothedResponse(ResampleMethod eResampleMethod, double dLogBandwidth, ComplexSpectrum cSmoothedDestination) 
		{
			//construct destination result object
			LogSpectrumDefinition cLogSpecDef = cSmoothedDestination.Definition;

			// A smoothing width of exactly one band on the same grid leaves the data unchanged, so
			// a copy is enough.
			if (cLogSpecDef.Equals(Definition) && (dLogBandwidth == 1.0/cLogSpecDef.BandsPerOctave)) 
			{
				//a one to one smoothing is just a simple copy
				this.CopyDeepTo(cSmoothedDestination);
				return;
			} 

			double[] daSourceLevel;
			double[] daSourcePhase;
			double dDelay;
			GetLevelPhase(out LogSpectrumDefinition cSourceSpecDef, out daSourceLevel, out daSourcePhase, out dDelay);
			
			//construct destination data arrays
			MathNsp.SmoothLevel(cSourceSpecDef, daSourceLevel, cLogSpecDef, dLogBandwidth, out double[] daDestLevel);
			MathNsp.InterpolatePhase(cSourceSpecDef, daSourcePhase, cLogSpecDef, out double[] daDestPhase);
			
			cSmoothedDestination.SetLevelPhase(cLogSpecDef, daDestLevel, daDestPhase, dDelay);
		}

        /// <summary>
        /// Converts the Spectrum from the Resolution of one log spectrum band to another. 
        /// </summary>
		/// <param name="cLogSpecDefTarget">The log spec definition to produce.</param>
        public void Resample(LogSpectrumDefinition cLogSpecDefTarget)
        {
			if (cLogSpecDefTarget.Equals(Definition)) 
			{
				// With an equal definition the data and native type stay as they are.
				return; // no resampling required
			} 
			this.GetLevelPhase(out LogSpectrumDefinition cLogSpecDefSource, out double[] daOriginalLevels, out double[] daOriginalPhases, out double dDelay);
			MathNsp.InterpolateLevel(cLogSpecDefSource, daOriginalLevels, cLogSpecDefTarget, out double[] daResampledLevel);
			MathNsp.InterpolatePhase(cLogSpecDefSource, daOriginalPhases, cLogSpecDefTarget, out double[] daResampledPhase);
			this.SetLevelPhase(cLogSpecDefTarget, daResampledLevel, daResampledPhase, dDelay);
        }

		/// <summary>
		/// Gets the this spectrum resampled to another log spectrum definition (also see Resample(LogSpecDef)).
		/// </summary>
		/// <param name="eResampleMethod">Resampling method defines how coefficients will be averaged and interpolated.</param>
		/// <param name="cResampleDestination">The destination spectrum.</param>
		protected void GetResampledResponse(ResampleMethod eResampleMethod, ComplexSpectrum cResampleDestination)
		{
			LogSpectrumDefinition cLogSpecDef = cResampleDestination.Definition.CopyDeep();
			double[] daOriginalLevels;
			double[] daOriginalPhases;
			double[] daResampledLevel;
			double[] daResampledPhase;
			this.GetLevelPhase(out LogSpectrumDefinition cLogSpecDefSource, out daOriginalLevels, out daOriginalPhases, out double dDelay);

			if (cLogSpecDef.Equals(Definition))
			{
				// same definition: no resampling required
				daResampledLevel = daOriginalLevels;
				daResampledPhase = daOriginalPhases;
			} 
			else
			{
				MathNsp.InterpolateLevel(cLogSpecDefSource, daOriginalLevels, cLogSpecDef, out daResampledLevel);
				MathNsp.InterpolatePhase(cLogSpecDefSource, daOriginalPhases, cLogSpecDef, out daResampledPhase);
			}
			cResampleDestination.SetLevelPhase(cLogSpecDef, daResampledLevel, daResampledPhase, dDelay);
		}

		/// <summary>
		/// Calculates a sum of a broadband signal from this spectrum. A broadband signal is defines as a signal that is not time-correlated 
		/// at all, not periodic in any way, and generally, completely random. It is also known as "white noise".
		/// </summary>
		/// <param name="cSumDestination"></param>
		protected void GetResampledSumResponse(ComplexSpectrum cSumDestination) 
		{
			double[] daOriginalLevels;
			double[] daOriginalPhases;

			ComplexSpectrum cOrg = this.CopyDeep();
			cOrg.GetLevelPhase(out LogSpectrumDefinition cLogSpecDefSource, out daOriginalLevels, out daOriginalPhases, out double dDelay);

			for (int i=0; i<cLogSpecDefSource.NumberOfBands; i++) 
			{
				// Dividing by the band width in Hz turns band power into power density before
				// resampling. Example: a 100 Hz wide band lowers the level by 20 dB. Resampling
				// densities keeps the total broadband power when band widths change.
				daOriginalLevels[i] -= 10*System.Math.Log10(cLogSpecDefSource.GetFrequencyUpper(i) - cLogSpecDefSource.GetFrequencyLower(i));
			}
			cOrg.SetLevelPhase(cLogSpecDefSource, daOriginalLevels, daOriginalPhases, dDelay);
			cOrg.GetResampledResponse(ResampleMethod.PowerAveragePhaseConst, cSumDestination);
			cSumDestination.GetLevelPhase(out cLogSpecDefSource, out daOriginalLevels, out daOriginalPhases, out dDelay);
			for (int i=0; i<cLogSpecDefSource.NumberOfBands; i++) 
			{
				// Multiplying by each destination band's width turns density back into band power.
				daOriginalLevels[i] += 10*System.Math.Log10(cLogSpecDefSource.GetFrequencyUpper(i) - cLogSpecDefSource.GetFrequencyLower(i));
			}
			cSumDestination.SetLevelPhase(cLogSpecDefSource, daOriginalLevels, daOriginalPhases, dDelay);
		}

		/// <summary>
		/// Gets this spectrum resampled to the destination and summed over the bandwidth of each band.
		/// </summary>
		/// <param name="cSumDestination"></param>
		protected void GetSummedSpectrum(ComplexSpectrum cSumDestination) 
		{
			double[] daOriginalLevels;
			double[] daOriginalPhases;
			this.GetResampledResponse(ResampleMethod.PowerAveragePhaseConst, cSumDestination);
			cSumDestination.GetLevelPhase(out LogSpectrumDefinition cLogSpecDefSource, out daOriginalLevels, out daOriginalPhases, out double dDelay);
			for (int i=0; i<cLogSpecDefSource.NumberOfBands; i++) 
			{
				// Without the density step first, this adds 10*log10(width in Hz) to the resampled
				// levels.
				daOriginalLevels[i] += 10*System.Math.Log10(cLogSpecDefSource.GetFrequencyUpper(i) - cLogSpecDefSource.GetFrequencyLower(i));
			}
			cSumDestination.SetLevelPhase(cLogSpecDefSource, daOriginalLevels, daOriginalPhases, dDelay);
		}

		/// <summary>
		/// Calculates the spectral density of a signal.
		/// </summary>
		/// <param name="cDensityDestination">result: spectral density of the signal</param>
		protected void GetDensitySpectrum(ComplexSpectrum cDensityDestination) 
		{
			double[] daOriginalLevels;
			double[] daOriginalPhases;

			ComplexSpectrum cOrg = this.CopyDeep();
			cOrg.GetLevelPhase(out LogSpectrumDefinition cLogSpecDefSource, out daOriginalLevels, out daOriginalPhases, out double dDelay);
			for (int i=0; i<cLogSpecDefSource.NumberOfBands; i++) 
			{
				// The destination receives density levels (per Hz) and is not converted back.
				daOriginalLevels[i] -= 10*System.Math.Log10(cLogSpecDefSource.GetFrequencyUpper(i) - cLogSpecDefSource.GetFrequencyLower(i));
			}
			cOrg.SetLevelPhase(cLogSpecDefSource, daOriginalLevels, daOriginalPhases, dDelay);
			cOrg.GetResampledResponse(ResampleMethod.PowerAveragePhaseConst, cDensityDestination);
		}

		
		/// <summary>
		/// Converts the complex spectrum to a real spectrum.
		/// </summary>
		public void ConvertToRealSpectrum(RealSpectrum cModulusDestination)
		{
			this.GetLevelPhase(out LogSpectrumDefinition cLogSpecDef, out double[] daLevel, out double[] daPhase, out double dDelay);
			// The phase and delay are dropped, and only the level reaches the real spectrum.
			cModulusDestination.SetLevel(cLogSpecDef, daLevel);
		}

		/// <summary>
		/// Combines a spectrum with a provided algorithm into this spectrum. Log spec def, precision: adapted to this spectrum
		/// </summary>
		/// <param name="cSpectrumToAdd">The spectrum to combine with this spectrum.</param>
		/// <param name="eCombine">The combine operation.</param>
		protected void CombineSpectrum(ComplexSpectrum cSpectrumToAdd, CombineOperation eCombine) 
		{
			double[] daFirstLevel;
			double[] daFirstPhase;
			double[] daSecondLevel;
			double[] daSecondPhase;
			double[] daFirstReal;
			double[] daFirstImag;
			double[] daSecondReal;
			double[] daSecondImag;
			double dFirstDelay;
			double dSecondDelay;
			LogSpectrumDefinition cLogSpecDef;
			ComplexSpectrum cSpecOperate = cSpectrumToAdd;
			bool bSameLogDefs = CMyLogSpecDef.Equals(cSpectrumToAdd.Definition);
			if (!bSameLogDefs) // different log definitions: resample to this spectrum
			{
				// When the definitions differ, the other spectrum is resampled into a copy of this
				// spectrum. The copy keeps this spectrum's definition and data type, so both
				// operands match band for band.
				cSpecOperate = this.CopyDeep();
				cSpectrumToAdd.GetResampledResponse(ResampleMethod.PowerAveragePhaseConst, cSpecOperate); 
			}

			switch (CMySequence.DataType)
			{
				case ComplexSequence.NativeDataType.LevelPhase:
				case ComplexSequence.NativeDataType.MagnitudePhase:
					//get both levels/phases
					this.GetLevelPhase(out cLogSpecDef, out daFirstLevel, out daFirstPhase, out dFirstDelay);
					cSpecOperate.GetLevelPhase(out cLogSpecDef, out daSecondLevel, out daSecondPhase, out dSecondDelay);

					switch (eCombine)
					{
						case CombineOperation.ComplexSum:
							// Each of dInterpolateFrom and dInterpolateDelay is zero unless its
							// spectrum carries the larger delay, so only one phase array is
							// actually shifted.
							double dBreakFrom = 0, dInterpolateFrom = 0, dInterpolateDelay = 0;
							if (dFirstDelay < dSecondDelay) 
							{
								dBreakFrom = dFirstDelay;
								dInterpolateDelay = dSecondDelay - dFirstDelay;
							} 
							else 
							{
								dBreakFrom = dSecondDelay;
								dInterpolateFrom = dFirstDelay - dSecondDelay;
							}
							double[] daFreq = CMyLogSpecDef.GetFrequencyArray();
							double[] daFreqB = new double[daFreq.Length];
							daFreq.CopyTo(daFreqB, 0);
							// The ComplexSum aligns both phases to the smaller delay. Only the
							// spectrum with the larger delay gets a nonzero phase term
							// 2*pi*f*(delay difference). Example: delays of 1 ms and 3 ms give a 2
							// ms shift on the second spectrum, while the first keeps its phase.
							CWrapNSP.MultiplyInPlace(2*System.Math.PI*dInterpolateFrom, daFreq); // multiplying with delay
							CWrapNSP.SubInPlace(daFreq, daFirstPhase);
							CWrapNSP.MultiplyInPlace(2*System.Math.PI*dInterpolateDelay, daFreqB); // multiplying with delay
							CWrapNSP.SubInPlace(daFreqB, daSecondPhase);

							MathNsp.GetMagFromLvl(daFirstLevel);	// get magnitudes
							MathNsp.GetMagFromLvl(daSecondLevel);
							// Polar addition needs linear magnitudes, not dB levels. The result is
							// written into the first arrays and converted back to level
							// afterwards.
							CWrapNSP.AddPolarsInPlace(daSecondLevel, daSecondPhase, daFirstLevel, daFirstPhase);
							MathNsp.GetLvlFromMag(daFirstLevel);	// get levels
							// The sum keeps the smaller of the two delays, because the difference
							// has already been folded into the phase above.
							dFirstDelay = dBreakFrom;
							break;
						case CombineOperation.ComplexMultiplication:
							// For level/phase data, multiplication means adding dB levels and
							// adding phases, and the delays add as well.
							CWrapNSP.AddInPlace(daSecondLevel, daFirstLevel);
							CWrapNSP.AddInPlace(daSecondPhase, daFirstPhase);
							dFirstDelay += dSecondDelay;
							break;
						case CombineOperation.ComplexDivision:
							// For level/phase data, division means subtracting levels, phases and
							// delays.
							CWrapNSP.SubInPlace(daSecondLevel, daFirstLevel);
							CWrapNSP.SubInPlace(daSecondPhase, daFirstPhase);
							dFirstDelay -= dSecondDelay;
							break;
					}
					SetLevelPhase(CMyLogSpecDef, daFirstLevel, daFirstPhase, dFirstDelay);
					break;
				case ComplexSequence.NativeDataType.RealImaginary:
					//get both realimags
					this.GetRealImag(out cLogSpecDef, out daFirstReal, out daFirstImag, out dFirstDelay);
					cSpecOperate.GetRealImag(out cLogSpecDef, out daSecondReal, out daSecondImag, out dSecondDelay);
					switch (eCombine)
					{
						case CombineOperation.ComplexSum:
							double[] daFreq = CMyLogSpecDef.GetFrequencyArray();
							double[] daConvert = new double[daFreq.Length];
							double dSumDelay = 0;
							if (dFirstDelay < dSecondDelay) 
							{
								dSumDelay = dFirstDelay;
								double dDel = dSecondDelay - dFirstDelay;
								// In the real/imaginary path the spectrum with the larger delay is
								// rotated by exp(-j*2*pi*f*difference). A unit-magnitude complex
								// array is built from daConvert (all ones) and the phase array.
								// The result is then multiplied in.
								CWrapNSP.MultiplyInPlace(-2*System.Math.PI*dDel, daFreq); // multiply with delay
								// daConvert starts at zero, so adding 1 gives unit magnitudes for
								// the rotation factors.
								ArrayMath.Add(daConvert, 1);
								ArrayMath.GetRealImagFromMagPhsLookUp(daConvert, daFreq);
								daSecondReal.MultiplyComplex2(daSecondImag, daConvert, daFreq); // convert complex
							} 
							else 
							{
								dSumDelay = dSecondDelay;
								double dDel = dFirstDelay - dSecondDelay;
								CWrapNSP.MultiplyInPlace(-2*System.Math.PI*dDel, daFreq); // multiply with delay
								ArrayMath.Add(daConvert, 1);
								ArrayMath.GetRealImagFromMagPhsLookUp(daConvert, daFreq);
								daFirstReal.MultiplyComplex2(daFirstImag, daConvert, daFreq); // convert complex
							}
							ArrayMath.Add2(daFirstReal, daSecondReal); // add real
							ArrayMath.Add2(daFirstImag, daSecondImag); // add imag
							dFirstDelay = dSumDelay;
							break;
						case CombineOperation.ComplexMultiplication:
							daFirstReal.MultiplyComplex2(daFirstImag, daSecondReal, daSecondImag);
							dFirstDelay += dSecondDelay;
							break;
						case CombineOperation.ComplexDivision:
							ArrayMath.DivideComplex2(daFirstReal, daFirstImag, daSecondReal, daSecondImag);
							dFirstDelay -= dSecondDelay;
							break;
					}

					SetRealImag(CMyLogSpecDef, daFirstReal, daFirstImag, dFirstDelay);
					break;
				default:
					return;
			}
		}

		protected enum CombineOperation 
		{
			ComplexSum,
			ComplexMultiplication,
			ComplexDivision
		}

		public static void CombineSpectraAddMul(ComplexSpectrum[] caSpectraToSum, ComplexSpectrum[,] caMulBeforeAddSpectra, double[] daMulBeforeAddFactor, 
			ComplexSequence.NativeDataType eDataTypeOfCalculation, LogSpectrumDefinition cLogSpecDefTarget, ComplexSpectrum cDestSpectrum) 
		{
			CombineSpectra(caSpectraToSum, caMulBeforeAddSpectra, daMulBeforeAddFactor, CombineOperation.ComplexSum, eDataTypeOfCalculation, cLogSpecDefTarget, cDestSpectrum);
		}

		public static void CombineSpectraAddMul(ComplexSpectrum[] caSpectraToSum, ComplexSpectrum[] caMulBeforeAddSpectra, 
			ComplexSequence.NativeDataType eDataTypeOfCalculation, LogSpectrumDefinition cLogSpecDefTarget, ComplexSpectrum cDestSpectrum) 
		{
			ComplexSpectrum[,] caMulArray = null;
			if (caMulBeforeAddSpectra != null) 
			{
				// A one-dimensional array becomes an N x 1 matrix, so each spectrum gets exactly
				// one multiplier.
				caMulArray = new ComplexSpectrum[caMulBeforeAddSpectra.Length, 1];
				for (int i=0; i<caMulBeforeAddSpectra.Length; i++) 
				{
					caMulArray[i, 0] = caMulBeforeAddSpectra[i];
				}
			}
			CombineSpectra(caSpectraToSum, caMulArray, null, CombineOperation.ComplexSum, eDataTypeOfCalculation, cLogSpecDefTarget, cDestSpectrum);
		}

		/// <summary>
		/// Combines spectra with a provided algorithm into the destination spectrum.
		/// </summary>
		/// <param name="caSpectraToCombine">The spectra to combine.</param>
		/// <param name="eCombine">The combine operation.</param>
		protected static void CombineSpectra(ComplexSpectrum[] caSpectraToCombine, ComplexSpectrum[,] caMulBeforeAddSpectra, double[] daMulBeforeAddFactor, CombineOperation eCombine,
			ComplexSequence.NativeDataType eDataTypeOfCalculation, LogSpectrumDefinition cLogSpecDefTarget, ComplexSpectrum cDestSpectrum)
		{
			//if nothing to combine, return
			if (caSpectraToCombine.Length == 0) return;

			//if no real imag sum: convert first spectrum and combine the others one by one
			if (eDataTypeOfCalculation != ComplexSequence.NativeDataType.RealImaginary || eCombine != CombineOperation.ComplexSum)
			{
				//convert the first spectrum to the target log spec def
				if (caSpectraToCombine[0] != cDestSpectrum) 
				{
				// Data is copied through the native type of the source into the type of the
				// destination. The destination keeps its own sequence type.
				caSpectraToCombine[0].CopyDataDeepTo(cDestSpectrum);
				}
				// The first spectrum is brought onto the target grid before the others are
				// combined into it. CombineSpectrum itself resamples each operand to the
				// destination's definition.
				cDestSpectrum.Resample(cLogSpecDefTarget);
				for (int i=1; i< caSpectraToCombine.Length; i++)
				{
					cDestSpectrum.CombineSpectrum(caSpectraToCombine[i], eCombine);
				}
				return;
			}

			//rest of function: real imag operation!
			ComplexSpectrum[] caSpectra = new ComplexSpectrum[caSpectraToCombine.Length];
			ComplexSpectrum[,] caMultBeforeAddSpectra = null;
			double dSumDelay = 0;
			double[] daSpectraDelays = new double[caSpectraToCombine.Length];
			// Multiplier spectra are used only when their first dimension matches the number of
			// spectra. Otherwise they are ignored without any message.
			if (caMulBeforeAddSpectra != null && caMulBeforeAddSpectra.GetLength(0) == caSpectraToCombine.Length) 
			{
				caMultBeforeAddSpectra = new ComplexSpectrum[caMulBeforeAddSpectra.GetLength(0), caMulBeforeAddSpectra.GetLength(1)];
			}
			// A factor array of the wrong length is dropped, so no factor is applied.
			if (daMulBeforeAddFactor != null && daMulBeforeAddFactor.Length != caSpectraToCombine.Length) 
			{
				daMulBeforeAddFactor = null;
			}

			//resample all involved spectra and get the sum delay (this is too keep the real imag close to 1 for very high frequency numbers)
			for (int i=0; i< caSpectraToCombine.Length; i++)
			{
				caSpectra[i] = caSpectraToCombine[i];
				if (!cLogSpecDefTarget.Equals(caSpectraToCombine[i].Definition)) 
				{
					caSpectra[i] = caSpectraToCombine[i].CopyDeep();
					caSpectra[i].Resample(cLogSpecDefTarget);
				}
				daSpectraDelays[i] = caSpectra[i].Delay;

				if (caMultBeforeAddSpectra != null) 
				{
					for (int j=0; j<caMulBeforeAddSpectra.GetLength(1); j++) 
					{
						caMultBeforeAddSpectra[i, j] = caMulBeforeAddSpectra[i,j];
						if (!cLogSpecDefTarget.Equals(caMulBeforeAddSpectra[i, j].Definition)) 
						{
							caMultBeforeAddSpectra[i, j] = caMulBeforeAddSpectra[i, j].CopyDeep();
							// The copy held in caMultBeforeAddSpectra is resampled onto the target.
							// The caller's multiplier is not changed.
							caMultBeforeAddSpectra[i, j].Resample(cLogSpecDefTarget);
						}
						// The delay of a term is the delay of the spectrum plus the delays of all
						// the spectra it is multiplied with, because multiplying spectra adds
						// their delays.
						daSpectraDelays[i] += caMultBeforeAddSpectra[i, j].Delay;
					}
				}

				// dSumDelay ends as the smallest total delay over all terms. Each term then only
				// carries its positive excess delay as a phase rotation. This keeps the real and
				// imaginary values close to unity rotation at high frequencies.
				if (i == 0 || dSumDelay > daSpectraDelays[i]) 
				{
					dSumDelay = daSpectraDelays[i];
				}
			}

			//determine new delays
			for (int i=0; i<daSpectraDelays.Length; i++) 
			{
				// After this subtraction every entry is zero or positive, and the term with the
				// smallest delay needs no rotation.
				daSpectraDelays[i] -= dSumDelay;
			}

			double[] daFreq = cLogSpecDefTarget.GetFrequencyArray();
			//for each spectrum calculate the original re/im and integrate into sum
			double[] daSumRe = null;
			double[] daSumIm = null;
			
			double[] daSpectraRe = null;
			double[] daSpectraIm = null;
			double[] daUnitLevels = null;
			double[] daUnitPhases = null;
			LogSpectrumDefinition cLogDef = null;
			if (caSpectra.Length != 0) 
			{
				cLogDef = caSpectra[0].Definition.CopyDeep();
				daSpectraRe = new double[caSpectra[0].Definition.NumberOfBands];
				daSpectraIm = new double[caSpectra[0].Definition.NumberOfBands];
				daUnitLevels = new double[caSpectra[0].Definition.NumberOfBands];
				daUnitPhases = new double[caSpectra[0].Definition.NumberOfBands];
			}
			for (int i=0; i<caSpectra.Length; i++)
			{
				double dNotUsed = 0;
				// Only the values are used here. The returned delay is ignored because it was
				// already collected in daSpectraDelays.
				caSpectra[i].GetRealImagCopyTo(cLogDef, daSpectraRe, daSpectraIm, ref dNotUsed);
				if (caMultBeforeAddSpectra != null) 
				{
					for (int j=0; j<caMultBeforeAddSpectra.GetLength(1); j++)
					{
						// daUnitLevels and daUnitPhases hold real and imaginary values here,
						// despite their names. They are reused as scratch buffers for each
						// multiplier.
						caMultBeforeAddSpectra[i, j].GetRealImagCopyTo(cLogDef, daUnitLevels, daUnitPhases, ref dNotUsed);
						//multiplying with spectrum j
						daSpectraRe.MultiplyComplex2(daSpectraIm, daUnitLevels, daUnitPhases);
					}
				}

				if (daMulBeforeAddFactor != null) 
				{
					//multiply with a factor
					daSpectraRe.MultiplyComplex(daSpectraIm, daMulBeforeAddFactor[i]);
				}

				// A zero excess delay skips the rotation, which would only multiply by one.
				if (daSpectraDelays[i] != 0) 
				{
					//multiply with the delay 
					daSpectraRe.MulRealImagByTimePhase(daSpectraIm, daFreq, -daSpectraDelays[i]);
				}
				

				//add the spectrum
				if (i == 0) 
				{
					// The first term is copied because daSpectraRe and daSpectraIm are overwritten
					// for the next spectrum.
					daSumRe = daSpectraRe.Copy();
					daSumIm = daSpectraIm.Copy();
				}
				else 
				{
					daSumRe.AddComplex2(daSumIm, daSpectraRe, daSpectraIm);
				}
			}


			switch (eCombine)
			{
				case CombineOperation.ComplexSum:
					cDestSpectrum.SetRealImag(cLogSpecDefTarget, daSumRe, daSumIm, dSumDelay);
					break;
				default:
					break;
			}
		}




		protected void CombineWithSpectra(ComplexSpectrum[] caSpectraToAdd, CombineOperation eCombine) 
		{
			// This spectrum is element 0 and also the destination. CombineSpectra skips copying it
			// onto itself because of the reference check.
			ComplexSpectrum[] caSpecToCombine = new ComplexSpectrum[caSpectraToAdd.Length + 1];
			caSpecToCombine[0] = this;
			for (int i=0; i<caSpectraToAdd.Length; i++) 
			{
				caSpecToCombine[i+1] = caSpectraToAdd[i];
			}
			ComplexSpectrum.CombineSpectra(caSpecToCombine, null, null, eCombine, CMySequence.DataType, 
				CMyLogSpecDef.CopyDeep(), this);
		}
		#region ISaveable Members

		/// <summary>
		/// Saves the spectrum to a target object implementing ISaveTarget interface. 
		/// </summary>
		/// <param name="cTarget">the ISaveTarget</param>
		public void SaveToTarget(ISaveTarget cTarget)
		{
			ALSAZO.Base.MemoryStream.SaveSegment32 cSeg = new ALSAZO.Base.MemoryStream.SaveSegment32(cTarget);
			cSeg.Open();
			int iVersion = 0;
			// The layout is a segment header, a version (Int16 0), a sub-version, the definition,
			// the sequence and then the delay. LoadFromSource reads the same order.
			cTarget.PutInt16((short)iVersion);

			short sSubVersion = 0;
			cTarget.PutInt16(sSubVersion);

			// now write log and sequence
			CMyLogSpecDef.SaveToTarget(cTarget);
			CMySequence.SaveToTarget(cTarget);

			// write delay
			cTarget.PutDouble(DMyDelayIns);

			cSeg.Close();
		}

		/// <summary>
		/// Loads the object from an object implementing the ILoadSource interface.
		/// The object is restored to the state it had when it was saved.
		/// </summary>
		/// <param name="cSource">The ILoadSource source object.</param>
		/// <returns>0 on success, -1 on failure</returns>
		public int LoadFromSource(ILoadSource cSource)
		{
			long lOldPos = cSource.GetAddr();
			int iOffset = cSource.GetInt32();
			// The first Int32 is the segment length. Every exit seeks to start plus length, so the
			// stream stays aligned even after a failure.
			if (iOffset <= 0)
			{
				return -1;
			}
			
			// get version
			short sVersion = cSource.GetInt16();
			if (sVersion != 0) 
			{
				cSource.SetAddr(lOldPos + iOffset);
				return -1;
			}

			short sSubVersion = cSource.GetInt16();
			// Sub-versions up to the current one are read the same way. Any extra trailing data is
			// skipped by the final seek.
			if (sSubVersion >= 0)
			{
				// now read log and sequence
				if (CMyLogSpecDef.LoadFromSource(cSource) != 0) 
				{
					cSource.SetAddr(lOldPos + iOffset);
					return -1;
				}
				if (CMySequence.LoadFromSource(cSource) != 0) 
				{
					cSource.SetAddr(lOldPos + iOffset);
					return -1;
				}
				DMyDelayIns = cSource.GetDouble();
			}

			cSource.SetAddr(lOldPos + iOffset);

			return 0;
		}

		#endregion


		#region ICopyDeepProvider Members

		object ALSAZO.Base.Interfaces.ICopyDeepProvider.CopyDeep()
		{
			return this.CopyDeep();
		}

		#endregion

		protected enum ResampleMethod
		{
			PowerAveragePhaseConst, 
		}
	}
}
