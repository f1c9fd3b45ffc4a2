namespace ALSAZO.Drawing
{
	/// <summary>
	/// A colour with double components, as the renderers take it.
	/// </summary>
	public class ColorD
	{
	}

	/// <summary>
	/// A rectangle in math coordinates.
	/// </summary>
	public class MathRectangleD
	{
	}

	/// <summary>
	/// The parameters of a 2D scene handed to IRenderable2D.Render2D.
	/// </summary>
	public interface IScene2D
	{
	}
}
