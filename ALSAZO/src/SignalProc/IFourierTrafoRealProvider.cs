namespace ALSAZO.SignalProc
{
	/// <summary>
	/// Container interface for exclusive forward and inverse real-valued Fourier transform method.
	/// The interface is separated from the general-propose 1-D Fourier-transform interface because
	/// most Fourier transform providers natively support only real-valued forward and inverse transform
	/// which might be extended to work with complex valued data. 
	/// </summary>
	public interface IFourierTrafoRealProvider
	{
		/// <summary>
		/// Perform real-valued Fourier-transform. Real part and imaginary contiguous array are only
		/// of interest if class has setting applied for not producing double-sized spectral data.
		/// This is to support real-world DSP because the number of representable result values are restricted
		/// to half of the time domain input data (plus 1 when odd).
		/// </summary>
		/// <param name="daTimeData">Time-domain input data</param>
		/// <param name="daRealData">Real part of result data</param>
		/// <param name="daImagData">Imaginary part of result data</param>
		void RunFourierTrafoReal(double[] daTimeData, out double[] daRealData, out double[] daImagData);
		
		/// <summary>
		/// Perform inverse real-valuedFourier-transform. Only available if forward transform is capable to.
		/// Real part and imaginary contiguous array are only of interest if class has setting applied for not producing 
		/// double-sized spectral data.
		/// </summary>
		void RunFourierTrafoInverseReal(double[] daRealData, double[] daImagData, bool bIsEven, out double[] daTimeData);
	}
}
