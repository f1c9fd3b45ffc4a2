namespace ALSAZO.Base.Interfaces
{
	/// <summary>
	/// An object that can be loaded, saved and deep-copied.
	/// </summary>
	public interface IObjectLSC : ILoadable, ISaveable, ICopyDeepProvider
	{
	}

	/// <summary>
	/// An IObjectLSC with a key.
	/// </summary>
	public interface IObjectKLSC : IObjectLSC, IKeyProvider
	{
	}
}
