namespace ALSAZO.SignalProc
{
	/// <summary> responses come as time, linear frequency, logarithmic frequency data </summary>
	public enum ResponseDataType
	{
		LinearTime,
		LinearFrequency,
		LogarithmicFrequency
	}

	/// <summary> Negotiation instrument for different data formats </summary>
	public interface GenericBaseResponse
	{
		/// <summary> Flag that tells data dimension </summary>
		ResponseDataType DataType
		{
			// Tells consumers how to read the data axis, whether time, linear frequency or
			// logarithmic frequency, before they cast to a concrete response.
			get;
		}
	}
}
