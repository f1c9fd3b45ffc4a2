using System;
using ALSAZO.Base.MemoryStream;
using ALSAZO.Base.Interfaces;

namespace ALSAZO.SignalProc.Base
{
	/// <summary>
	/// ComplexSequence provides objects to work with complex data sequences as the basic time and frequency
	/// domain variables.
	/// A ComplexSequence object holds an array of two numerical values (real and imaginary
	/// part respectively level and phase). Depending on the datatype in the constructor or later
	/// the Init() method the data container is allocated and the object is ready for use.
	/// </summary>
	public class ComplexSequence : ISaveable, ILoadable, ICopyDeepProvider
	{
		/// <summary>
		/// Specifies the format in which the complex sequence is stored.
		/// </summary>
		public enum NativeDataType
		{
			MagnitudePhase,
			LevelPhase,
			RealImaginary
		}
		private NativeDataType	EMyNativeDataType;
		private Record			CMyRecordFirst;
		private Record			CMyRecordSecond;

		/// <summary>
		/// Parameterless so that CopyDeep can create an empty target and let CopyDeepTo fill every
		/// field.
		/// </summary>
		private ComplexSequence() {}
		
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="eDataType">This parameter determines the native format.</param>
		/// <param name="cPrecFirst"></param>
		/// <param name="cPrecSecond"></param>
		/// <param name="nElements">The number of values in the sequence.</param>
		public ComplexSequence ( NativeDataType eDataType, Record.PrecisionDescriptor cPrecFirst, Record.PrecisionDescriptor cPrecSecond, int nElements )
		{
			// Each Record is allocated with nElements values under its own precision descriptor,
			// so the two parts can be stored at different precisions.
			Init ( eDataType, cPrecFirst, cPrecSecond, nElements );
		}
		
		/// <summary>
		/// Initialization of a sequence. Does the same as the constructor.
		/// </summary>
		/// <param name="eDataType">This parameter determines the native format.</param>
		/// <param name="cPrecFirst"></param>
		/// <param name="cPrecSecond"></param>
		/// <param name="nElements">The number of values in the sequence.</param>
		public void Init ( NativeDataType eDataType, Record.PrecisionDescriptor cPrecFirst, Record.PrecisionDescriptor cPrecSecond, int nElements )
		{
			EMyNativeDataType = eDataType;
			CMyRecordFirst = new Record ( cPrecFirst, nElements );
			CMyRecordSecond = new Record ( cPrecSecond, nElements );
		}
		
		/// <summary>
		/// Replaces the target's type and both records with fresh copies. Nothing of the target's
		/// previous records is kept or shared.
		/// </summary>
		public void CopyDeepTo (ComplexSequence cSequenceTo)
		{
			cSequenceTo.DataType = EMyNativeDataType;
			cSequenceTo.RecordFirst = CMyRecordFirst.CopyDeep ();
			cSequenceTo.RecordSecond = CMyRecordSecond.CopyDeep ();
		}
		
		/// <summary>
		/// Makes a deep copy of the object and returns the new instance.
		/// </summary>
		/// <returns>A new instance of a ComplexSequence object.</returns>
		public ComplexSequence CopyDeep ()
		{
			ComplexSequence cSequenceTarget = new ComplexSequence ();
			CopyDeepTo ( cSequenceTarget );
			return cSequenceTarget;
		}
		
		/// <summary>
		/// Returns the current native storage data type of the sequence.
		/// </summary>
		public NativeDataType DataType { get { return EMyNativeDataType; } set { EMyNativeDataType = value; } }
		
		/// <summary>
		/// Returns the sequence according to the current native data type.
		/// </summary>
		public Record RecordFirst { get { return CMyRecordFirst; } set { CMyRecordFirst = value; } }
		
		/// <summary>
		/// Returns the second element in the sequence according to the current native data type.
		/// </summary>
		public Record RecordSecond { get { return CMyRecordSecond; } set { CMyRecordSecond = value; } }
		
		/// <summary>
		/// Performs complex conjugation on the current sequence.
		/// </summary>
		public void ComplexConjugate ()
		{
			// Only the second record is changed. In every native format, negating it flips the
			// sign of the imaginary part or of the phase, while the real part, magnitude or level
			// stays as it is.
			double[] dData;
			CMyRecordSecond.GetDataDouble ( out dData );

			switch ( EMyNativeDataType )
			{
				case NativeDataType.RealImaginary:

					{
						for ( int i=0; i<dData.Length; i++ ) dData[i] = -dData[i];
						break;
					}
				case NativeDataType.MagnitudePhase:
				case NativeDataType.LevelPhase:

					{
						for ( int i=0; i<dData.Length; i++ ) dData[i] = -dData[i];
						break;
					}
			}
			
			// Writes the negated values back, in case GetDataDouble returned a copy and not the
			// stored data.
			CMyRecordSecond.SetDataDouble ( dData );
		}
		
		public void SaveToTarget ( ISaveTarget cTarget )
		{
			// The segment wraps the whole payload so that a reader can find its end from the size
			// stored at the start.
			SaveSegment32 cSegment = new SaveSegment32 ( cTarget );
			cSegment.Open ();

			// Version.
			short nVersion = 0;
			// Writes version 0 and then build 0. LoadFromSource rejects any version other than 0
			// and reads the records only when the build number is not negative.
			cTarget.PutInt16 ( nVersion );
			cTarget.PutInt16 ( (short) 0 );

			CMyRecordFirst.SaveToTarget ( cTarget );
			CMyRecordSecond.SaveToTarget ( cTarget );

			cSegment.Close ();
		}

		public int LoadFromSource ( ILoadSource cSource )
		{
			// Segment size.
			long iEnd = cSource.GetAddr ();
			int nSize = cSource.GetInt32 ();
			if ( nSize <= 0 ) return -1;
			iEnd += (long) nSize;

			// Version.
			if ( cSource.GetInt16 () != 0 )
			{
				// Every exit after a valid size seeks to the segment end, so the caller stays
				// aligned even on failure.
				cSource.SetAddr ( iEnd );
				return -1;
			}
			
			// Build Number.
			if ( cSource.GetInt16 () >= 0 )
			{
				// Data Description.
				int nResult = CMyRecordFirst.LoadFromSource ( cSource );
				// The second record is read only if the first one loaded; any nonzero result turns
				// into -1.
				if ( nResult == 0 ) nResult = CMyRecordSecond.LoadFromSource ( cSource );
				if ( nResult != 0 )
				{
					cSource.SetAddr ( iEnd );
					return -1;
				}
			}

			// A negative build number skips the records but still returns 0, leaving both records
			// unchanged.
			cSource.SetAddr ( iEnd );
			return 0;
		}

		#region ICopyDeepProvider Members

		object ICopyDeepProvider.CopyDeep()
		{
			return CopyDeep();
		}

		#endregion
	}
}
