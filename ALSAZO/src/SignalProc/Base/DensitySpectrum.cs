/*
 * Adds copying and in-place arithmetic to a real-valued spectrum. Each operation passes the other
 * spectrum and a combine mode to the base CombineSpectrum, which changes this object.
 */
namespace ALSAZO.SignalProc.Base
{
	public class DensitySpectrum : RealSpectrum
	{
		#region Construction and destruction.
		
		/// <summary>
		/// Protected so that CopyDeep and the derived transfer functions' private constructors can
		/// create an empty object that a copy then fills.
		/// </summary>
		protected DensitySpectrum () : base () {}
		
		public DensitySpectrum ( RealSequence.NativeDataType eDataType, Record.PrecisionDescriptor cPrec, LogSpectrumDefinition cLogSpectrumDef ) : base ( eDataType, cPrec, cLogSpectrumDef ) {}

		public void CopyDeepTo ( DensitySpectrum cSpectrumTo )
		{
			base.CopyDeepTo ( cSpectrumTo );
		}
		
		public new DensitySpectrum CopyDeep ()
		{
			DensitySpectrum cSpectrumTarget = new DensitySpectrum ();
			CopyDeepTo ( cSpectrumTarget );
			return cSpectrumTarget;
		}
		
		#endregion
		
		#region Operations
		
		public void GetSumSpectrum ( SumSpectrum cDestSumSpectrum )
		{
			GetSummedSpectrum ( cDestSumSpectrum );
		}
		
		public void Add ( DensitySpectrum cFilterToAdd )
		{
			CombineSpectrum ( cFilterToAdd, CombineOperation.MagnitudeSum );
		}
		
		public void Multiply ( DensitySpectrum cFilterToMultiplyBy )
		{
			CombineSpectrum ( cFilterToMultiplyBy, CombineOperation.Multiplication );
		}

		public void DivideBy ( DensitySpectrum cFilterToDivideBy )
		{
			CombineSpectrum ( cFilterToDivideBy, CombineOperation.Division );
		}
		
		#endregion
	}
}
