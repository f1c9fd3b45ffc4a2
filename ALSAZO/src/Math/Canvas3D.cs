namespace ALSAZO.Math
{
	/// <summary>
	/// A 3D canvas, as handed out by an ICanvasProvider.
	/// </summary>
	public class Canvas3D
	{
	}
}
