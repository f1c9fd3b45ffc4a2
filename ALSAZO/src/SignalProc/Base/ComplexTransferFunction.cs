/*
 * Holds a frequency response of complex values on a logarithmic frequency grid, stored as real and
 * imaginary parts in double precision. Construction passes the shared static format and precisions
 * to the ComplexDensitySpectrum base. Copying, smoothing and resampling each create a fresh target
 * object and let a base method fill it.
 */
using System;

namespace ALSAZO.SignalProc.Base
{
	public class ComplexTransferFunction : ComplexDensitySpectrum, GenericBaseResponse
	{
		private static ComplexSequence.NativeDataType EMyNativeDataType = ComplexSequence.NativeDataType.RealImaginary;
		private static Record.PrecisionDescriptor CMyRealPrec		= new Record.PrecisionDescriptor ( Record.Precision.Double, 1, Double.MinValue, Double.MaxValue );
		private static Record.PrecisionDescriptor CMyImaginaryPrec	= new Record.PrecisionDescriptor ( Record.Precision.Double, 1, Double.MinValue, Double.MaxValue );
		
		private ComplexTransferFunction()
		{}
		
		public ComplexTransferFunction ( LogSpectrumDefinition cLogSpectrumDef ) : base ( EMyNativeDataType, CMyRealPrec, CMyImaginaryPrec, cLogSpectrumDef )
		{}
		
		public void CopyDeepTo ( ComplexTransferFunction cSpectrumTo )
		{
			base.CopyDeepTo ( cSpectrumTo );
		}
		
		/// <summary>
		/// The private constructor gives an empty target, which the base copy then fills.
		/// </summary>
		public new ComplexTransferFunction CopyDeep ()
		{
			ComplexTransferFunction cSpectrumTarget = new ComplexTransferFunction ();
			CopyDeepTo ( cSpectrumTarget );
			return cSpectrumTarget;
		}

		/// <summary>
		/// Hides the base DataType and always reports a logarithmic frequency response, whatever
		/// native format is stored.
		/// </summary>
		public new ResponseDataType DataType
		{
			get { return ResponseDataType.LogarithmicFrequency; }
		}
		
		public ComplexTransferFunction GetSmoothed ( double dLogBandwidth )
		{
			// The definition is deep-copied, so the smoothed result has the same frequency points
			// without sharing the definition object with this one.
			ComplexTransferFunction	cSmoothed = new ComplexTransferFunction ( Definition.CopyDeep () );
			GetSmoothedResponse ( ResampleMethod.PowerAveragePhaseConst, dLogBandwidth, cSmoothed );
			return cSmoothed;
		}

		/// <summary>
		/// Creates an object with a new transfer function resampled to new target frequencies.
		/// </summary>
		/// <param name="cLogSpecDefTarget">New definition of target frequencies.</param>
		/// <returns>A new resampled instance.</returns>
		public ComplexTransferFunction Resample ( LogSpectrumDefinition cLogSpecDefTarget )
		{
			ComplexTransferFunction cTransferFunction = new ComplexTransferFunction ( cLogSpecDefTarget );
			GetResampledResponse ( ResampleMethod.PowerAveragePhaseConst, cTransferFunction );
			return cTransferFunction;
		}
	}
}
