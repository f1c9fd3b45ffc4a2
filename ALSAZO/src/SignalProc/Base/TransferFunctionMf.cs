/*
 * Holds a real-valued transfer function as single-precision magnitudes over the full float range,
 * on a logarithmic frequency grid. Unlike TransferFunctionLs, it does not implement
 * GenericBaseResponse and does not override DataType.
 */
using System;

namespace ALSAZO.SignalProc.Base
{
	public class TransferFunctionMf : DensitySpectrum
	{
		private static RealSequence.NativeDataType EMyNativeDataType	= RealSequence.NativeDataType.Magnitude;
		private static Record.PrecisionDescriptor CMyMagPrec			= new Record.PrecisionDescriptor ( Record.Precision.Float, 1, Single.MinValue, Single.MaxValue );
		
		private TransferFunctionMf()
		{}
		
		public TransferFunctionMf ( LogSpectrumDefinition cLogSpectrumDef ) : base ( EMyNativeDataType, CMyMagPrec, cLogSpectrumDef )
		{}
		
		/// <summary>
		/// Converts a CLogSpectrumMP by passing its magnitude array and definition to
		/// SetDataDouble. The phase values and start value that are read out are not kept.
		/// </summary>
		public TransferFunctionMf ( CLogSpectrumMP cLogSpecOld ) : base ( EMyNativeDataType, CMyMagPrec, cLogSpecOld.Definition )
		{
			LogSpectrumDefinition	cLogSpecDef;
			double[]				dMag;
			double[]				dPhase;
			double					dStart;

			cLogSpecOld.GetDataDouble ( out cLogSpecDef, out dMag, out dPhase, out dStart );
			SetDataDouble ( cLogSpecDef, dMag );
		}
		
		public void CopyDeepTo ( TransferFunctionMf cSpectrumTo )
		{
			base.CopyDeepTo ( cSpectrumTo );
		}
		
		public new TransferFunctionMf CopyDeep ()
		{
			TransferFunctionMf cSpectrumTarget = new TransferFunctionMf ();
			CopyDeepTo ( cSpectrumTarget );
			return cSpectrumTarget;
		}

		/// <summary>
		/// Creates an object with a new transfer function resampled to new target frequencies.
		/// </summary>
		/// <param name="cLogSpecDefTarget">New definition of target frequencies.</param>
		/// <returns>A new resampled instance.</returns>
		public TransferFunctionMf Resample ( LogSpectrumDefinition cLogSpecDefTarget )
		{
			// The caller's target definition goes directly to the new object, which the base then
			// fills from this spectrum using the PowerAverage method.
			TransferFunctionMf cTransferFunction = new TransferFunctionMf ( cLogSpecDefTarget );
			GetResampledResponse ( RealSpectrum.ResampleMethod.PowerAverage, cTransferFunction );
			return cTransferFunction;
		}
	}
}
