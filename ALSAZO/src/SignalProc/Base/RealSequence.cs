using System;
using ALSAZO.Base.MemoryStream;
using ALSAZO.Base.Interfaces;

namespace ALSAZO.SignalProc.Base
{
	/// <summary>
	/// One record of real values, stored as magnitudes or as levels.
	/// </summary>
	public class RealSequence : ISaveable, ILoadable, ICopyDeepProvider
	{
		public enum NativeDataType
		{
			Magnitude,
			Level
		}

		private NativeDataType EMyNativeDataType;
		private Record CMyRecord;

		private RealSequence() {}

		public RealSequence ( NativeDataType eDataType, Record.PrecisionDescriptor cPrec, int nElements )
		{
			EMyNativeDataType = eDataType;
			CMyRecord = new Record ( cPrec, nElements );
		}

		public RealSequence CopyDeep ()
		{
			RealSequence cSequenceTarget = new RealSequence ();
			cSequenceTarget.DataType = EMyNativeDataType;
			cSequenceTarget.Record = CMyRecord.CopyDeep ();
			return cSequenceTarget;
		}

		public NativeDataType DataType { get { return EMyNativeDataType; } set { EMyNativeDataType = value; } }

		public Record Record { get { return CMyRecord; } set { CMyRecord = value; } }

		/// <summary>
		/// Layout as ComplexSequence: a segment with version 0 and build 0, then the record.
		/// </summary>
		public void SaveToTarget ( ISaveTarget cTarget )
		{
			SaveSegment32 cSegment = new SaveSegment32 ( cTarget );
			cSegment.Open ();
			cTarget.PutInt16 ( (short) 0 );
			cTarget.PutInt16 ( (short) 0 );
			CMyRecord.SaveToTarget ( cTarget );
			cSegment.Close ();
		}

		public int LoadFromSource ( ILoadSource cSource )
		{
			long iEnd = cSource.GetAddr ();
			int nSize = cSource.GetInt32 ();
			if ( nSize <= 0 ) return -1;
			iEnd += (long) nSize;

			int nResult = 0;
			if ( cSource.GetInt16 () != 0 )
				nResult = -1;
			else if ( cSource.GetInt16 () >= 0 && CMyRecord.LoadFromSource ( cSource ) != 0 )
				nResult = -1;

			cSource.SetAddr ( iEnd );
			return nResult;
		}

		object ICopyDeepProvider.CopyDeep()
		{
			return CopyDeep();
		}
	}

	/// <summary>
	/// A real spectrum that holds the summed bands of a density spectrum.
	/// </summary>
	public class SumSpectrum : RealSpectrum
	{
		public SumSpectrum ( RealSequence.NativeDataType eDataType, Record.PrecisionDescriptor cPrec, LogSpectrumDefinition cLogSpectrumDef ) : base ( eDataType, cPrec, cLogSpectrumDef ) {}
	}
}
