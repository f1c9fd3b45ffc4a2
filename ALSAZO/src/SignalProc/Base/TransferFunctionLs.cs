/*
 * Holds a real-valued transfer function as levels on a logarithmic frequency grid, with one
 * storage precision shared by all instances. It can be built empty from a definition or converted
 * from a CLogSpectrumLP. Copying and resampling go through base-class methods that fill a newly
 * created target.
 */
namespace ALSAZO.SignalProc.Base
{
	public class TransferFunctionLs : DensitySpectrum, GenericBaseResponse
	{
		private static RealSequence.NativeDataType EMyNativeDataType	= RealSequence.NativeDataType.Level;
		/// <summary>
		/// Levels are stored as short integers with a factor of 0.01 and limits of -200 and 200.
		/// </summary>
		private static Record.PrecisionDescriptor CMyLevelPrec			= new Record.PrecisionDescriptor ( Record.Precision.Short, 0.01, -200, 200 );
		
		private TransferFunctionLs()
		{}
		
		public TransferFunctionLs ( LogSpectrumDefinition cLogSpectrumDef ) : base ( EMyNativeDataType, CMyLevelPrec, cLogSpectrumDef )
		{}
		
		public TransferFunctionLs ( CLogSpectrumLP cLogSpecOld ) : base ( EMyNativeDataType, CMyLevelPrec, cLogSpecOld.Definition )
		{
			LogSpectrumDefinition	cLogSpecDef;
			double[]				dMag;
			double[]				dPhase;
			double					dStart;

			// Only the first data array from the old spectrum is written, together with the
			// definition it reports. The phase array and the start value are not stored.
			cLogSpecOld.GetDataDouble ( out cLogSpecDef, out dMag, out dPhase, out dStart );
			SetDataDouble ( cLogSpecDef, dMag );
		}
		
		public void CopyDeepTo ( TransferFunctionLs cSpectrumTo )
		{
			base.CopyDeepTo ( cSpectrumTo );
		}
		
		public new TransferFunctionLs CopyDeep ()
		{
			TransferFunctionLs cSpectrumTarget = new TransferFunctionLs ();
			CopyDeepTo ( cSpectrumTarget );
			return cSpectrumTarget;
		}

		public new ResponseDataType DataType
		{
			get { return ResponseDataType.LogarithmicFrequency; }
		}

		/// <summary>
		/// Creates an object with a new transfer function resampled to new target frequencies.
		/// </summary>
		/// <param name="cLogSpecDefTarget">New definition of target frequencies.</param>
		/// <returns>A new resampled instance.</returns>
		public TransferFunctionLs Resample ( LogSpectrumDefinition cLogSpecDefTarget )
		{
			// The caller's target definition goes directly to the new object, which the base fills
			// from this spectrum using the PowerAverage method.
			TransferFunctionLs cTransferFunction = new TransferFunctionLs ( cLogSpecDefTarget );
			GetResampledResponse ( RealSpectrum.ResampleMethod.PowerAverage, cTransferFunction );
			return cTransferFunction;
		}
	}
}
