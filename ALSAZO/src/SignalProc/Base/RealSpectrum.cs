using System;
using ALSAZO.Base;
using ALSAZO.Math;
using ALSAZO.Base.MemoryStream;
using ALSAZO.Base.Interfaces;
using ArrayMath = ALSAZO.Math.ArrayMath;

namespace ALSAZO.SignalProc.Base
{
	/// <summary>
	/// Klasse für eindimensionale Spektren
	/// </summary>
	public class RealSpectrum : ISaveable, ILoadable, ICopyDeepProvider
	{
		/// <summary>
		/// member - Sequenz, die das Spektrum darstellt
		/// </summary>
		RealSequence CMySequence;
		/// <summary>
		/// mitgeliefertes LogSpecDef
		/// </summary>
		LogSpectrumDefinition CMyLogSpecDef;

		/// <summary>
		/// Konstruktor
		/// </summary>
		protected RealSpectrum()
		{
		}

		/// <summary>
		/// Konstruktor
		/// </summary>
		/// <param name="eDataType">NativeDataType</param>
		/// <param name="cPrec">Precision Descriptor</param>
		/// <param name="cLogSpectrumDef">Feste Logarithmische Bandenteilung</param>
		protected RealSpectrum(RealSequence.NativeDataType eDataType, Record.PrecisionDescriptor cPrec, LogSpectrumDefinition cLogSpectrumDef)
		{
			Init(eDataType, cPrec, cLogSpectrumDef);
		}

		/// <summary>
		/// Initialisiert die Instanz
		/// </summary>
		/// <param name="eDataType">NativeDataType</param>
		/// <param name="cPrec">Precision Descriptor</param>
		/// <param name="cLogSpectrumDef">Feste Logarithmische Bandenteilung</param>
		private void Init(RealSequence.NativeDataType eDataType, Record.PrecisionDescriptor cPrec, LogSpectrumDefinition cLogSpectrumDef)
		{
			CMyLogSpecDef = cLogSpectrumDef;
			// The sequence always has exactly one value per band.
			CMySequence = new RealSequence(eDataType, cPrec, CMyLogSpecDef.NumberOfBands);
		}

		/// <summary>
		/// This replaces the destination's sequence and definition with new copies, so nothing is
		/// shared between the two spectra afterwards.
		/// </summary>
		public void CopyDeepTo(RealSpectrum cSpectrumTo)
		{
			cSpectrumTo.Sequence = this.CMySequence.CopyDeep();
			cSpectrumTo.CMyLogSpecDef = this.CMyLogSpecDef.CopyDeep();
		}

		/// <summary>
		/// Tiefe Kopie
		/// </summary>
		/// <returns>Kopie der Instanz</returns>
		public RealSpectrum CopyDeep()
		{
			// The parameterless constructor leaves both fields null; CopyDeepTo fills them.
			RealSpectrum cRet = new RealSpectrum();
			this.CopyDeepTo(cRet);
			return cRet;
		}

		/// <summary>
		/// Sequenz
		/// </summary>
		protected RealSequence Sequence
		{
			get
			{
				return CMySequence;
			}
			set
			{
				CMySequence = value;
			}
		}

		/// <summary>
		/// LogSpecDef
		/// </summary>
		public LogSpectrumDefinition Definition
		{
			get
			{
				return CMyLogSpecDef;
			}
		}

		/// <summary>
		/// Spektrumsinhalt als Array mit double Daten zurückgeben
		/// </summary>
		/// <param name="cLogSpecDef">LogarithmischeBandendefinition</param>
		/// <param name="daData">Daten als Array</param>
		protected void GetDataDouble(out LogSpectrumDefinition cLogSpecDef, out double[] daData)
		{
			// The definition is handed out as a copy, so callers cannot change this spectrum's
			// band layout through it.
			cLogSpecDef = CMyLogSpecDef.CopyDeep();
			CMySequence.Record.GetDataDouble(out daData);
		}

		/// <summary>
		/// Array mit double Daten in das Spektrum schreiben.
		/// </summary>
		/// <param name="cLogSpecDef">LogarithmischeBandendefinition</param>
		/// <param name="daData">Daten als Array</param>
		protected void SetDataDouble(LogSpectrumDefinition cLogSpecDef, double[] daData)
		{
			// Here the definition is stored by reference and not copied. The array must have one
			// value per band of this definition.
			CMyLogSpecDef = cLogSpecDef;
			CMySequence.Record.SetDataDouble(daData);
		}

		/// <summary>
		/// PowerSpektrums aus Frequenzbereich generieren
		/// Power == Quadrerte Magnitude
		/// </summary>
		/// <param name="daMag">Magnitude im Frequenzber.</param>
		/// <param name="dFreqRes">Frequenzauflösung im Magnitude-Array</param>
		/// <param name="cLogSpectrumDef">Log-Bandendefinition</param>
		public void SetFRData(double[] daMag, double dFreqRes, LogSpectrumDefinition cLogSpectrumDef)
		{
			// Magnitude quadrieren (in einer Kopie, das Array des Aufrufers bleibt unveraendert)
			double[] daVals = (double[])daMag.Clone();
			int nStart = 0;
			int nCount = daMag.Length;
			ArrayMath.Square(daVals, nStart, nCount);

			// Log-Bandwerte erzeugen
			double dMin, dMax;
			double dValue=0;
			int i=0;
			// Once a band reports out of range, no further bands are calculated. The remaining
			// bands repeat the last computed value.
			bool bOutofRange = false;
			double[] daValues = new double[cLogSpectrumDef.NumberOfBands];
			for (i=0; i<cLogSpectrumDef.NumberOfBands; i++)
			{
				if (!bOutofRange)
				{
					dMin = cLogSpectrumDef.GetFrequencyLower(i);
					dMax = cLogSpectrumDef.GetFrequencyUpper(i);
					dValue = ArrayMath.CalculateLogBandEnergy(daVals, dFreqRes, dMin, dMax, ArrayMath.BandCalculationMethod.Mean, out bOutofRange);
				}

				// Summe zu Levelwert wandeln
				switch(this.CMySequence.DataType)
				{
					case RealSequence.NativeDataType.Magnitude:
						daValues[i] = ALSAZO.Math.Math.GetMagFromPow(dValue);
						break;

					case RealSequence.NativeDataType.Level:
						// The power is clamped to the range 1e-20 to 1e20, so the stored levels
						// never leave -200 to 200 dB, and a power of zero gives no infinite level.
						if (dValue < 0.00000000000000000001)
							daValues[i] = -200;
						else
							if (dValue > 100000000000000000000.0)
						{
							daValues[i] = 200;
						}
						else
						{
							daValues[i] = ALSAZO.Math.Math.GetLvlFromPow(dValue);
						}
						break;
				}// switch
			}// for
			
			SetDataDouble(cLogSpectrumDef, daValues);
		}

		/// <summary>
		/// Wert aus dem Spektrum zur gegebenen logarithmischen Frequenz holen.
		/// </summary>
		/// <param name="dLogFreq">Logarithmische Frequenz</param>
		/// <returns>zugehöriger Wert</returns>
		protected double GetValueAtLogFreq(double dLogFreq)
		{
			int nBand;
			// The log frequency is mapped to a single band, and that band's stored value is
			// returned without interpolation.
			nBand = CMyLogSpecDef.GetBandIndexFromLogFreq(dLogFreq);
			return CMySequence.Record.GetValueDouble(nBand);
		}

		/// <summary>
		/// Maximum in der Datenbasis finden
		/// </summary>
		/// <returns>Maximalwert</returns>
		protected double GetValueMax()
		{
			return CMySequence.Record.GetDataMax();
		}

		/// <summary>
		/// Minimum in der Datenbasis finden
		/// </summary>
		/// <returns>Minimalwert</returns>
		protected double GetValueMin()
		{
		  return CMySequence.Record.GetDataMin();
		}


		/// <summary>
		/// Level des Spektrums zurückliefern
		/// </summary>
		/// <param name="cLogSpecDef">LogarithmischeBandendefinition</param>
		/// <param name="daLevel">Level des Spektrums</param>
		public void GetLevel(out LogSpectrumDefinition cLogSpecDef, out double[] daLevel)
		{
			GetDataDouble(out cLogSpecDef, out daLevel);
			switch(CMySequence.DataType)
			{
				case RealSequence.NativeDataType.Level:
					// Das Array brauch nicht gewandelt zu werden, da
					// diese Sequenz ja schon Level-Werte enthält.
					break;

				case RealSequence.NativeDataType.Magnitude:
					ALSAZO.Math.Math.GetLvlFromMag(daLevel);
					break;
			}
		}

		/// <summary>
		/// Level des Spektrums einstellen
		/// </summary>
		/// <param name="cLogSpecDef">LogarithmischeBandendefinition</param>
		/// <param name="daLevel">Level des Spektrums</param>
		public void SetLevel(LogSpectrumDefinition cLogSpecDef, double[] daLevel)
		{
			// The conversion works on the caller's array in place before it is stored, so the
			// caller's array holds the native data type afterwards.
			switch(CMySequence.DataType)
			{
				case RealSequence.NativeDataType.Magnitude:
					ALSAZO.Math.Math.GetMagFromLvl(daLevel);
					break;

				case RealSequence.NativeDataType.Level:
					break;
			}
			SetDataDouble(cLogSpecDef, daLevel);
		}

		/// <summary>
		/// Magnitude des Spektrums zurückliefern
		/// </summary>
		/// <param name="cLogSpecDef">LogarithmischeBandendefinition</param>
		/// <param name="daMag">Magnitude des Spektrums</param>
		public void GetMag(out LogSpectrumDefinition cLogSpecDef, out double[] daMag)
		{
			GetDataDouble(out cLogSpecDef, out daMag);
			switch(CMySequence.DataType)
			{			
				case RealSequence.NativeDataType.Level:
					ALSAZO.Math.Math.GetMagFromLvl(daMag);
					break;

				case RealSequence.NativeDataType.Magnitude:
					break;
			}
		}

		/// <summary>
		/// Magnitude des Spektrums einstellen
		/// </summary>
		/// <param name="cLogSpecDef">LogarithmischeBandendefinition</param>
		/// <param name="daMag">Magnitude des Spektrums</param>
		public void SetMag(LogSpectrumDefinition cLogSpecDef, double[] daMag)
		{
			// As in SetLevel, the caller's array is converted in place.
			switch(CMySequence.DataType)
			{
				case RealSequence.NativeDataType.Magnitude:
					break;

				case RealSequence.NativeDataType.Level:
					ALSAZO.Math.Math.GetLvlFromMag(daMag);
					break;
			}
			SetDataDouble(cLogSpecDef, daMag);
		}

		/// <summary>
		/// Leistung des Spektrums zurückliefern
		/// </summary>
		/// <param name="cLogSpecDef">LogarithmischeBandendefinition</param>
		/// <param name="daPower">Leistung des Spektrums</param>
		public void GetPower(out LogSpectrumDefinition cLogSpecDef, out double[] daPower)
		{
			GetDataDouble(out cLogSpecDef, out daPower);
			switch(CMySequence.DataType)
			{
				case RealSequence.NativeDataType.Magnitude:
					ALSAZO.Math.Math.GetPowFromMag(daPower);
					break;

				case RealSequence.NativeDataType.Level:
					ALSAZO.Math.Math.GetPowFromLvl(daPower);
					break;
			}
		}

		/// <summary>
		/// Leistung des Spektrums einstellen
		/// </summary>
		/// <param name="cLogSpecDef">LogarithmischeBandendefinition</param>
		/// <param name="daPower">Leistung des Spektrums</param>
		public void SetPower(LogSpectrumDefinition cLogSpecDef, double[] daPower)
		{
			// As in SetLevel, the caller's array is converted in place.
			switch(CMySequence.DataType)
			{
				case RealSequence.NativeDataType.Magnitude:
					ALSAZO.Math.Math.GetMagFromPow(daPower);
					break;

				case RealSequence.NativeDataType.Level:
					ALSAZO.Math.Math.GetLvlFromPow(daPower);
					break;

				default:
					break;
			}
			SetDataDouble(cLogSpecDef, daPower);
		}

		/// <summary>
		/// Level zur gegebenen logarithmischen Frequenz holen.
		/// </summary>
		/// <param name="dLogFreq">Logarithmische Frequenz</param>
		/// <returns>Level bei dLogFreq</returns>
		public double GetLevelAtLogFreq(double dLogFreq)
		{
			double dVal;
			switch(CMySequence.DataType)
			{
				case RealSequence.NativeDataType.Magnitude:
					dVal = GetValueAtLogFreq(dLogFreq);
					return ALSAZO.Math.Math.GetLvlFromMag(dVal);

				case RealSequence.NativeDataType.Level:
					return GetValueAtLogFreq(dLogFreq);
				
				default:
					return GetValueAtLogFreq(dLogFreq);
			}
		}

		/// <summary>
		/// Max-Level im Spektrum holen.
		/// </summary>
		/// <returns>Maximal-Level im Spektrum</returns>
		public double GetLevelMax()
		{
			double dVal;
			switch(CMySequence.DataType)
			{
				case RealSequence.NativeDataType.Magnitude:
					dVal = GetValueMax();
					return ALSAZO.Math.Math.GetLvlFromMag(dVal);

				case RealSequence.NativeDataType.Level:
					return GetValueMax();
				
				default:
					return GetValueMax();
			}
		}

		/// <summary>
		/// Min-Level im Spektrum holen.
		/// </summary>
		/// <returns>Minimal-Level im Spektrum</returns>
		public double GetLevelMin()
		{
			double dVal;
			switch(CMySequence.DataType)
			{
				case RealSequence.NativeDataType.Magnitude:
					dVal = GetValueMin();
					return ALSAZO.Math.Math.GetLvlFromMag(dVal);

				case RealSequence.NativeDataType.Level:
					return GetValueMin();
				
				default:
					return GetValueMin();
			}
		}

		/// <summary>
		///Liefert von einem Arrayelement die Power zurück.
		/// </summary>
		/// <param name="dLogFreq">Logarithmische Frequenz</param>
		/// <returns>Power bei LogFreq</returns>
		public double GetPowerAtLogFreq(double dLogFreq)
		{
			double dVal;
			switch(CMySequence.DataType)
			{
				case RealSequence.NativeDataType.Magnitude:
					dVal = GetValueAtLogFreq(dLogFreq);
					return ALSAZO.Math.Math.GetPowFromMag(dVal);
				
				case RealSequence.NativeDataType.Level:
					dVal = GetValueAtLogFreq(dLogFreq);
					return ALSAZO.Math.Math.GetPowFromLvl(dVal);

				default:
					return GetValueAtLogFreq(dLogFreq);
			}
		}

		/// <summary>
		///Liefert von einem Arrayelement die Magnitude zurück.
		/// </summary>
		/// <param name="dLogFreq">Logarithmische Frequenz</param>
		/// <returns>Magnitude bei LogFreq</returns>
		public double GetMagAtLogFreq(double dLogFreq)
		{
			double dVal;
			switch(CMySequence.DataType)
			{
				case RealSequence.NativeDataType.Magnitude:
					return GetValueAtLogFreq(dLogFreq);
				
				case RealSequence.NativeDataType.Level:
					dVal = GetValueAtLogFreq(dLogFreq);
					return ALSAZO.Math.Math.GetMagFromLvl(dVal);

				default:
					return GetValueAtLogFreq(dLogFreq);
			}
		}

		/// <summary>
		/// Max-Magnitude im Spektrum holen.
		/// </summary>
		/// <returns>Maximal-Magnitude im Spektrum</returns>
		public double GetMagMax()
		{
			double dVal;
			switch(CMySequence.DataType)
			{
				case RealSequence.NativeDataType.Magnitude:
					return GetValueMax();
				
				case RealSequence.NativeDataType.Level:
					dVal = GetValueMax();
					return ALSAZO.Math.Math.GetMagFromLvl(dVal);

				default:
					return GetValueMax();
			}
		}

		/// <summary>
		/// Min-Magnitude im Spektrum holen.
		/// </summary>
		/// <returns>Minimal-Magnitude im Spektrum</returns>
		public double GetMagMin()
		{
			double dVal;
			switch(CMySequence.DataType)
			{
				case RealSequence.NativeDataType.Magnitude:
					return GetValueMin();
				
				case RealSequence.NativeDataType.Level:
					dVal = GetValueMin();
					return ALSAZO.Math.Math.GetMagFromLvl(dVal);

				default:
					return GetValueMin();
			}
		}

		/// <summary>
		/// The gain is given in dB. A magnitude spectrum is multiplied by the matching linear
		/// factor, while a level spectrum simply gets the dB value added.
		/// </summary>
		public void AddGain(double dFilterLevelIndB)
		{
			switch(CMySequence.DataType)
			{
				case RealSequence.NativeDataType.Magnitude:
					CMySequence.Record.MultiplyValue(ALSAZO.Math.Math.GetMagFromLvl(dFilterLevelIndB));
					break;
				
				case RealSequence.NativeDataType.Level:
				default:
					CMySequence.Record.AddValue(dFilterLevelIndB);
					break;
			}
		}

		/// <summary>
		/// The result is the power of each band covered by the window, weighted by the fraction of
		/// the window's linear frequency span that the band occupies. The first and last bands are
		/// clipped to the window edges. Band indices outside the definition are skipped, so a
		/// window partly off the axis adds less than its full weight.
		/// </summary>
		protected void GetAvgValueAtLogFreq(double dLogFreq, double dLogBandwidth, RealSequence.NativeDataType eDataTypeOut, out double dDataOut)
		{
			LogSpectrumDefinition cSpecDefCopy = this.CMyLogSpecDef.CopyDeep();

			double dLogFreqLow = cSpecDefCopy.GetBandFromLogFreq(dLogFreq - 0.5 * dLogBandwidth);
			double dLogFreqHigh = cSpecDefCopy.GetBandFromLogFreq(dLogFreq + 0.5 * dLogBandwidth);

			int nLogFreqLow = (int)System.Math.Round(dLogFreqLow);
			int nLogFreqHigh = (int)System.Math.Round(dLogFreqHigh);

			// The weights are shares of this real span. With a span of 200 Hz, a band that covers
			// 50 Hz of it counts 0.25 of its power.
			double dFreqBwReal = cSpecDefCopy.GetFrequency(dLogFreqHigh) - cSpecDefCopy.GetFrequency(dLogFreqLow);

			double dVal = 0;
			double dTemp = 0;
			double dTempBandwidth = 0;
			for (int i = nLogFreqLow; i <= nLogFreqHigh; i ++)
			{
				if (i >= 0 && i < cSpecDefCopy.NumberOfBands)
				{
					double dBandLowFreq = cSpecDefCopy.GetFrequencyLower(i);
					double dBandUpFreq = cSpecDefCopy.GetFrequencyUpper(i);
					if (i == nLogFreqLow)
					{
						dBandLowFreq = cSpecDefCopy.GetFrequency(dLogFreqLow);
					}
					if (i == nLogFreqHigh)
					{
						dBandUpFreq = cSpecDefCopy.GetFrequency(dLogFreqHigh);
					}
					double dPart = (dBandUpFreq - dBandLowFreq) / dFreqBwReal;
					double dCenterFreq = cSpecDefCopy.GetLogFreqFromBand(i);
					dTempBandwidth = this.GetPowerAtLogFreq(dCenterFreq);
					dTemp = dPart * dTempBandwidth;
					dVal += dTemp;
				}
			}
			// The summation is always done in power; only the result is converted to the requested
			// type.
			switch (eDataTypeOut)
			{
				case RealSequence.NativeDataType.Level:
					dDataOut = ALSAZO.Math.Math.GetLvlFromPow(dVal);
					break;
				
				case RealSequence.NativeDataType.Magnitude:
				default:
					dDataOut = ALSAZO.Math.Math.GetMagFromPow(dVal);
					break;
			}
		}

		public void GetAvgLevelAtLogFreq(double dLogFreq, double dLogBandwidth, out double dLevel)
		{
			GetAvgValueAtLogFreq(dLogFreq, dLogBandwidth, RealSequence.NativeDataType.Level, out dLevel);
		}

		public void GetAvgMagAtLogFreq(double dLogFreq, double dLogBandwidth, out double dMagnitude)
		{
			GetAvgValueAtLogFreq(dLogFreq, dLogBandwidth, RealSequence.NativeDataType.Magnitude, out dMagnitude);
		}

		protected enum ResampleMethod
		{
			/// <summary>
			/// PowerAverage
			/// </summary>
			PowerAverage
		}

		/// <summary>
		/// For an equal definition the data are copied as they are; otherwise the data are
		/// interpolated in the level domain onto the destination's bands.
		/// </summary>
		protected void GetResampledResponse(ResampleMethod eResampleMethod, RealSpectrum cResampleDestination)
		{
			if(cResampleDestination.Definition.Equals(this.Definition))
			{
				this.CopyDeepTo(cResampleDestination);
				return;
			}

			LogSpectrumDefinition cOldDef;
			double[] daOldData;
			this.GetLevel(out cOldDef, out daOldData);

			LogSpectrumDefinition cNewDef = cResampleDestination.Definition;
			double[] daNewData;
			ALSAZO.Math.Math.InterpolateLevel(cOldDef, daOldData, cNewDef, out daNewData);
			cResampleDestination.SetLevel(cNewDef, daNewData);
		}

		/// <summary>
		/// Resampling works band by band. To keep the total energy, the level is first turned into
		/// a density by subtracting 10*log10(bandwidth), then resampled, then scaled back with the
		/// new bands' widths. For example, a band 100 Hz wide loses 20 dB first, and a target band
		/// 10 Hz wide gets 10 dB back.
		/// </summary>
		protected void GetResampledSumResponse(RealSpectrum cSumDestination)
		{
			// The work is done on a copy, so this spectrum stays unchanged.
			RealSpectrum cTempThis = this.CopyDeep();

			LogSpectrumDefinition cOldDef;
			double[] daOldSpecData;

			cTempThis.GetLevel(out cOldDef, out daOldSpecData);
			for(int i = 0; i < cOldDef.NumberOfBands; i++)
			{
				daOldSpecData[i] = daOldSpecData[i] - 10 * System.Math.Log10(cOldDef.GetFrequencyUpper(i) - cOldDef.GetFrequencyLower(i));
			}
			cTempThis.SetLevel(cOldDef, daOldSpecData);

			cTempThis.GetResampledResponse(ResampleMethod.PowerAverage, cSumDestination);

			LogSpectrumDefinition cTempDef;
			double[] daNewSpecData;
			cSumDestination.GetLevel(out cTempDef, out daNewSpecData);
			for(int i = 0; i < cTempDef.NumberOfBands; i++)
			{
				daNewSpecData[i] = daNewSpecData[i] + 10 * System.Math.Log10(cTempDef.GetFrequencyUpper(i) - cTempDef.GetFrequencyLower(i));
			}
			cSumDestination.SetLevel(cTempDef, daNewSpecData);
		}

		/// <summary>
		/// Only the target bandwidths are added, so this spectrum is treated as already holding a
		/// per-Hz density.
		/// </summary>
		protected void GetSummedSpectrum(RealSpectrum cSumDestination)
		{
			this.GetResampledResponse(ResampleMethod.PowerAverage, cSumDestination);

			LogSpectrumDefinition cTempDef;
			double[] daSpecData;
			cSumDestination.GetLevel(out cTempDef, out daSpecData);
			for(int i = 0; i < cTempDef.NumberOfBands; i++)
			{
				daSpecData[i] = daSpecData[i] + 10 * System.Math.Log10(cTempDef.GetFrequencyUpper(i) - cTempDef.GetFrequencyLower(i));
			}
			cSumDestination.SetLevel(cTempDef, daSpecData);
		}

		/// <summary>
		/// The division by bandwidth happens before resampling, so the destination ends up with a
		/// per-Hz level in its own layout.
		/// </summary>
		protected void GetDensitySpectrum(RealSpectrum cDensityDestination)
		{
			RealSpectrum cTempSpec = this.CopyDeep();
			LogSpectrumDefinition cTempDef;
			double[] daTempSpecData;
			cTempSpec.GetLevel(out cTempDef, out daTempSpecData);
			for(int i = 0; i < cTempDef.NumberOfBands; i++)
			{
				daTempSpecData[i] = daTempSpecData[i] - 10 * System.Math.Log10(cTempDef.GetFrequencyUpper(i) - cTempDef.GetFrequencyLower(i));
			}

			cTempSpec.SetLevel(cTempDef, daTempSpecData);
			cTempSpec.GetResampledResponse(ResampleMethod.PowerAverage, cDensityDestination);
		}

		public void ConvertToComplexSpectrum(ComplexSpectrum cDestination)
		{
			LogSpectrumDefinition cDef;
			double[] daLevel;
			this.GetLevel(out cDef, out daLevel);
			double[] daPhase = new double[daLevel.Length];
			double dPaddingPhase = 0;
			// Only levels are passed on; the phase is zero in every band.
			cDestination.SetLevelPhase(cDef, daLevel, daPhase, dPaddingPhase);
		}

		protected enum CombineOperation
		{
			MagnitudeSum,
			Multiplication,
			Division,
		}

		protected void CombineSpectrum(RealSpectrum cSpectrumToAdd, CombineOperation eCombine)
		{
			LogSpectrumDefinition cTempDef;
			double[] daSpecData1;
			this.GetLevel(out cTempDef, out daSpecData1);

			double[] daSpecData2;
			if(CMyLogSpecDef.Equals(cSpectrumToAdd.Definition) == false)
			{
				RealSpectrum cTempSpec = this.CopyDeep();

				LogSpectrumDefinition cTempDef2;
				cSpectrumToAdd.GetResampledResponse(ResampleMethod.PowerAverage, cTempSpec);

				cTempSpec.GetLevel(out cTempDef2, out daSpecData2);

			}
			else
			{
				LogSpectrumDefinition cTempDef2;
				cSpectrumToAdd.GetLevel(out cTempDef2, out daSpecData2);
			}

			// All data here are levels in dB. Multiplication of the underlying values is therefore
			// an addition of levels and division is a subtraction; only the magnitude sum has to
			// leave the dB domain and convert back afterwards.
			switch(eCombine)
			{
				case CombineOperation.MagnitudeSum:

					ALSAZO.Math.Math.GetMagFromLvl(daSpecData1);
					ALSAZO.Math.Math.GetMagFromLvl(daSpecData2);
						
					CWrapNSP.AddInPlace(daSpecData2, daSpecData1);
					ALSAZO.Math.Math.GetLvlFromMag(daSpecData1);
					break;
				case CombineOperation.Multiplication:
					CWrapNSP.AddInPlace(daSpecData2, daSpecData1);

					break;
				case CombineOperation.Division:
					CWrapNSP.SubInPlace(daSpecData2, daSpecData1);
					break;

			}

			// The result is in daSpecData1, and this spectrum keeps its own band definition.
			this.SetLevel(CMyLogSpecDef, daSpecData1);
		}

		/// <summary>
		/// Schreibt die Instanzdaten nach cTarget raus
		/// Hierdurch entsteht eine platformunabhaengige Darstellung der Daten,
		/// die aus der Instanz platformabhaengig generiert wurden
		/// </summary>
		/// <param name="cTarget">Datenziel</param>
		public void SaveToTarget(ISaveTarget cTarget)
		{
			// Abschnitt merken
			SaveSegment32 cContent = new SaveSegment32(cTarget);
			// The segment wrapper frames the content with a length, which the reader uses to skip
			// the segment as a whole.
			cContent.Open();
				//Hier beginnt der Abschnitt

				// Versionsnummer, immer als erstes
				const short nActVersion = 0;
				// The write order must match LoadFromSource: the version comes first, then the
				// content flag, the definition and the sequence.
				cTarget.PutInt16(nActVersion);

				// Kennung des Inhalts
				const short nContentFlag = 0;
				cTarget.PutInt16(nContentFlag);

				// Logarithmische Teilung der Frequenzachse
				this.CMyLogSpecDef.SaveToTarget(cTarget);

				// Sequence
				CMySequence.SaveToTarget(cTarget);

			// Abschnitt beenden
			cContent.Close();
			//Hier endet der Abschnitt
		}

		/// <summary>
		/// Holt Daten aus cSource und erzeugt daraus das Objekt neu
		/// Die im Stream gespeicherten Daten werden von einer
		/// möglicherweise anderen Platform gelesen als der,
		/// die die Daten in den Stream geschrieben hat, die
		/// jetzt wiedergelesen werden.
		/// </summary>
		/// <param name="cSource">Datenquelle</param>
		/// <returns>
		///		 0	=> Ok
		///		-1	=> Fehler
		/// </returns>
		public int LoadFromSource(ILoadSource cSource)
		{
			// Abschnitt holen
			long lstart, lLength;
			// The start address is taken before the length is read, so start plus length gives the
			// end of the segment.
			lstart = cSource.GetAddr();
			lLength = cSource.GetInt32();
			if (lLength <= 0)
			{
				return -1;
			}

			// Versionsnummer, immer als erstes holen
			short nLoadVersion;
			const short nActVersion = 0;
			nLoadVersion = cSource.GetInt16();
			// Versions newer than this code understands are rejected, and the rest of the segment
			// is skipped.
			if(nLoadVersion < (short)0 || nLoadVersion > nActVersion)
			{
				// set Pointer to end of segment
				cSource.SetAddr(lstart+lLength);
				return -1;
			}

			// Kennung des Inhalts
			short nContentFlag = cSource.GetInt16();
			// A negative content flag counts as success with no content loaded. The definition and
			// sequence keep their current values.
			if (nContentFlag < 0)
			{
				// set Pointer to end of segment
				cSource.SetAddr(lstart+lLength);
				return 0;
			}

			// Logarithmische Teilung der Frequenzachse
			if (this.CMyLogSpecDef.LoadFromSource(cSource) != 0) 
			{
				// set Pointer to end of segment
				cSource.SetAddr(lstart+lLength);
				// On every exit after the length was read, the read position is set to the segment
				// end, so the data that follows stays aligned even after a failure.
				return -1;
			}
				
			// Sequence
			if (CMySequence.LoadFromSource(cSource) != 0)
			{
				// set Pointer to end of segment
				cSource.SetAddr(lstart+lLength);
				return -1;
			}

			// set Pointer to end of segment
			cSource.SetAddr(lstart+lLength);

			// geholt ...
			return 0;
		}

		object ICopyDeepProvider.CopyDeep()
		{
			return CopyDeep();
		}
	}
}
