/*
 * Holds a complex transfer function on a logarithmic frequency grid as real and imaginary doubles,
 * built the same way as ComplexTransferFunction. Copying, smoothing and resampling all create a
 * new instance and hand it to a base method to fill. TestMul builds two single-bin responses with
 * a given level and phase, multiplies one by the other in place, and reads the result back as
 * level and phase.
 */
using System;

namespace ALSAZO.SignalProc.Base
{
	using Math = System.Math;
	public class TransferFunctionRdId : ComplexDensitySpectrum, GenericBaseResponse
	{
		private static ComplexSequence.NativeDataType EMyNativeDataType		= ComplexSequence.NativeDataType.RealImaginary;
		private static Record.PrecisionDescriptor CMyRealPrec				= new Record.PrecisionDescriptor ( Record.Precision.Double, 1, Double.MinValue, Double.MaxValue );
		private static Record.PrecisionDescriptor CMyImaginaryPrec			= new Record.PrecisionDescriptor ( Record.Precision.Double, 1, Double.MinValue, Double.MaxValue );
		
		private TransferFunctionRdId()
		{}
		
		public TransferFunctionRdId ( LogSpectrumDefinition cLogSpectrumDef ) : base ( EMyNativeDataType, CMyRealPrec, CMyImaginaryPrec, cLogSpectrumDef )
		{}

		public void CopyDeepTo ( TransferFunctionRdId cSpectrumTo )
		{
			base.CopyDeepTo ( cSpectrumTo );
		}
		
		public new TransferFunctionRdId CopyDeep ()
		{
			TransferFunctionRdId cSpectrumTarget = new TransferFunctionRdId ();
			CopyDeepTo ( cSpectrumTarget );
			return cSpectrumTarget;
		}

		public new ResponseDataType DataType
		{
			get { return ResponseDataType.LogarithmicFrequency; }
		}
		
		public TransferFunctionRdId GetSmoothed ( double dLogBandwidth )
		{
			// The smoothed copy keeps this grid through a copied definition and is filled using
			// the PowerAveragePhaseConst method at the given log bandwidth.
			TransferFunctionRdId	cSmoothed = new TransferFunctionRdId ( Definition.CopyDeep () );
			GetSmoothedResponse ( ResampleMethod.PowerAveragePhaseConst, dLogBandwidth, cSmoothed );
			return cSmoothed;
		}

		/// <summary>
		/// Creates an object with a new transfer function resampled to new target frequencies.
		/// </summary>
		/// <param name="cLogSpecDefTarget">New definition of target frequencies.</param>
		/// <returns>A new resampled instance.</returns>
		public TransferFunctionRdId Resample ( LogSpectrumDefinition cLogSpecDefTarget )
		{
			TransferFunctionRdId cTransferFunction = new TransferFunctionRdId ( cLogSpecDefTarget );
			GetResampledResponse ( ResampleMethod.PowerAveragePhaseConst, cTransferFunction );
			return cTransferFunction;
		}
		
		public static void TestMul ()
		{
			// Both test objects receive this definition at construction, while each SetLevelPhase
			// call receives its own deep copy.
			LogSpectrumDefinition	cLogSpecDef = new LogSpectrumDefinition ( 1000, 1, 1 );
			
			double			dPhase = 0;
			double[]		dPhase1 = new double[1];
			double[]		dLevel = new double[1];
			
			TransferFunctionRdId	cTf1;
			TransferFunctionRdId	cTf2;
	
			double			dPhase3 = 0;
			double[]		dPhase4 = new double[1];
			double[]		dLevel2 = new double[1];
			
			dPhase4[0] = 0;
			dPhase1[0] = 0;
	
			cTf1 = new TransferFunctionRdId ( cLogSpecDef );
			cTf1.SetLevelPhase ( cLogSpecDef.CopyDeep (), dLevel, dPhase1, dPhase );
			
			dPhase3 = 0;
			dLevel2[0] = 0;
			// cTf1 has level 0 and phase 0, and cTf2 has level 0 and phase π. In a complex product
			// the phases add (0 + π = π) and log levels add (0 + 0 = 0).
			dPhase4[0] = Math.PI;
	
			cTf2 = new TransferFunctionRdId ( cLogSpecDef );
			cTf2.SetLevelPhase ( cLogSpecDef.CopyDeep (), dLevel2, dPhase4, dPhase3 );
	
			cTf1.Multiply ( cTf2 );
			// GetLevelPhase replaces cLogSpecDef and the arrays with the values read from the
			// product.
			cTf1.GetLevelPhase ( out cLogSpecDef, out dLevel, out dPhase1, out dPhase );
		}
	}
}
