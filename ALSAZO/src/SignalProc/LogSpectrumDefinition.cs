using System;
using ALSAZO.Base.Interfaces;
using ALSAZO.Base.MemoryStream;

namespace ALSAZO.SignalProc
{
	/// <summary>
	/// Logarithmic bands: the centre frequency of the first band, the bands per octave and the
	/// number of bands. A log frequency is log2 of a frequency in Hz, so one octave is 1.0 and band
	/// i lies at log2(first) + i / BandsPerOctave.
	/// </summary>
	public class LogSpectrumDefinition : ISaveable, ILoadable, ICopyDeepProvider
	{
		private double _firstFrequency;
		private int _bandsPerOctave;
		private int _numberOfBands;

		public LogSpectrumDefinition(double dFirstFrequency, int nBandsPerOctave, int nNumberOfBands)
		{
			_firstFrequency = dFirstFrequency;
			_bandsPerOctave = nBandsPerOctave;
			_numberOfBands = nNumberOfBands;
		}

		public int NumberOfBands { get { return _numberOfBands; } }

		public int BandsPerOctave { get { return _bandsPerOctave; } }

		public double GetLogFreqFromBand(int iBand)
		{
			return System.Math.Log(_firstFrequency, 2) + (double)iBand / _bandsPerOctave;
		}

		/// <summary>The band position of a log frequency, not rounded.</summary>
		public double GetBandFromLogFreq(double dLogFreq)
		{
			return (dLogFreq - System.Math.Log(_firstFrequency, 2)) * _bandsPerOctave;
		}

		public int GetBandIndexFromLogFreq(double dLogFreq)
		{
			return (int)System.Math.Round(GetBandFromLogFreq(dLogFreq));
		}

		/// <summary>The band nearest to a frequency in Hz.</summary>
		public int GetBandIndex(double dFrequency)
		{
			return GetBandIndexFromLogFreq(System.Math.Log(dFrequency, 2));
		}

		/// <summary>The centre frequency in Hz of a band position.</summary>
		public double GetFrequency(double dBand)
		{
			return _firstFrequency * System.Math.Pow(2, dBand / _bandsPerOctave);
		}

		public double GetFrequencyLower(int iBand)
		{
			return GetFrequency(iBand - 0.5);
		}

		public double GetFrequencyUpper(int iBand)
		{
			return GetFrequency(iBand + 0.5);
		}

		public double[] GetFrequencyArray()
		{
			double[] daFreq = new double[_numberOfBands];
			for (int i = 0; i < _numberOfBands; i++) daFreq[i] = GetFrequency(i);
			return daFreq;
		}

		public void CopyDeepTo(LogSpectrumDefinition cTarget)
		{
			cTarget._firstFrequency = _firstFrequency;
			cTarget._bandsPerOctave = _bandsPerOctave;
			cTarget._numberOfBands = _numberOfBands;
		}

		public LogSpectrumDefinition CopyDeep()
		{
			return new LogSpectrumDefinition(_firstFrequency, _bandsPerOctave, _numberOfBands);
		}

		object ICopyDeepProvider.CopyDeep()
		{
			return CopyDeep();
		}

		public bool Equals(LogSpectrumDefinition cOther)
		{
			return cOther != null && System.Math.Abs(cOther._firstFrequency - _firstFrequency) < 1e-9 * _firstFrequency
				&& cOther._bandsPerOctave == _bandsPerOctave && cOther._numberOfBands == _numberOfBands;
		}

		public override bool Equals(object obj)
		{
			return Equals(obj as LogSpectrumDefinition);
		}

		public override int GetHashCode()
		{
			return _bandsPerOctave * 397 ^ _numberOfBands;
		}

		/// <summary>
		/// A segment with version 0 and build 0, then the first frequency, bands per octave and
		/// number of bands.
		/// </summary>
		public void SaveToTarget(ISaveTarget cTarget)
		{
			SaveSegment32 cSegment = new SaveSegment32(cTarget);
			cSegment.Open();
			cTarget.PutInt16(0);
			cTarget.PutInt16(0);
			cTarget.PutDouble(_firstFrequency);
			cTarget.PutInt32(_bandsPerOctave);
			cTarget.PutInt32(_numberOfBands);
			cSegment.Close();
		}

		public int LoadFromSource(ILoadSource cSource)
		{
			long lEnd = cSource.GetAddr();
			int nSize = cSource.GetInt32();
			if (nSize <= 0) return -1;
			lEnd += nSize;

			int nResult = -1;
			if (cSource.GetInt16() == 0 && cSource.GetInt16() >= 0)
			{
				_firstFrequency = cSource.GetDouble();
				_bandsPerOctave = cSource.GetInt32();
				_numberOfBands = cSource.GetInt32();
				nResult = 0;
			}
			cSource.SetAddr(lEnd);
			return nResult;
		}
	}

	/// <summary>
	/// The labels of the bands of a definition, after the nominal frequencies of ISO 266.
	/// </summary>
	public class LogSpectrumResolution
	{
		private static readonly string[] Nominal = { "1", "1.25", "1.6", "2", "2.5", "3.15", "4", "5", "6.3", "8" };
		private readonly LogSpectrumDefinition _definition;

		private LogSpectrumResolution(LogSpectrumDefinition cDefinition)
		{
			_definition = cDefinition;
		}

		public static explicit operator LogSpectrumResolution(LogSpectrumDefinition cDefinition)
		{
			return new LogSpectrumResolution(cDefinition);
		}

		public string GetFrequencyISOLabel(int iBand, bool bWithUnit)
		{
			return GetFrequencyISOLabel(iBand, bWithUnit, false);
		}

		/// <summary>
		/// The nominal centre frequency of a band, e.g. "315" or "1.25k" with bKilo (else "1250"),
		/// followed by " Hz" with bWithUnit.
		/// </summary>
		public string GetFrequencyISOLabel(int iBand, bool bWithUnit, bool bKilo)
		{
			int n = (int)System.Math.Round(10 * System.Math.Log10(_definition.GetFrequency(iBand)));
			int nDecade = (int)System.Math.Floor(n / 10.0);
			decimal dValue = decimal.Parse(Nominal[n - 10 * nDecade], System.Globalization.CultureInfo.InvariantCulture);
			for (int i = 0; i < nDecade; i++) dValue *= 10;
			for (int i = 0; i > nDecade; i--) dValue /= 10;
			string sUnit = bWithUnit ? " Hz" : "";
			if (bKilo && dValue >= 1000)
				return (dValue / 1000).ToString("0.##", System.Globalization.CultureInfo.InvariantCulture) + "k" + sUnit;
			return dValue.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture) + sUnit;
		}
	}

	/// <summary>
	/// The band sets in use.
	/// </summary>
	public static class CLogSpectrum
	{
		public enum ELogResolution
		{
			EThirds
		}

		/// <summary>21 third-octave bands from 100 Hz to 10 kHz, used for all level calculations.</summary>
		public static LogSpectrumDefinition GetEASE4ThirdOctaveDefinition()
		{
			return new LogSpectrumDefinition(1000 * System.Math.Pow(2, -10 / 3.0), 3, 21);
		}

		/// <summary>The standard set: 31 third-octave bands from 20 Hz to 20 kHz.</summary>
		public static LogSpectrumDefinition GetStandardDefinition(ELogResolution eResolution)
		{
			return new LogSpectrumDefinition(1000 * System.Math.Pow(2, -17 / 3.0), 3, 31);
		}
	}

	/// <summary>
	/// A spectrum in the older level and phase form: one level and one phase per band and a start
	/// value.
	/// </summary>
	public class CLogSpectrumLP
	{
		private readonly LogSpectrumDefinition _definition;
		private readonly double[] _level, _phase;
		private readonly double _start;

		public CLogSpectrumLP(LogSpectrumDefinition cDefinition, double[] daLevel, double[] daPhase, double dStart)
		{
			_definition = cDefinition;
			_level = daLevel;
			_phase = daPhase;
			_start = dStart;
		}

		public LogSpectrumDefinition Definition { get { return _definition; } }

		public void GetDataDouble(out LogSpectrumDefinition cDefinition, out double[] daLevel, out double[] daPhase, out double dStart)
		{
			cDefinition = _definition.CopyDeep();
			daLevel = (double[])_level.Clone();
			daPhase = (double[])_phase.Clone();
			dStart = _start;
		}
	}

	/// <summary>
	/// A spectrum in the older magnitude and phase form.
	/// </summary>
	public class CLogSpectrumMP : CLogSpectrumLP
	{
		public CLogSpectrumMP(LogSpectrumDefinition cDefinition, double[] daMagnitude, double[] daPhase, double dStart)
			: base(cDefinition, daMagnitude, daPhase, dStart)
		{
		}
	}
}
