using System;

namespace ALSAZO.Math
{
    /// <summary>
    /// Interface for classes that provide cavnases. Not made explicitly for 3d-canvases,
    /// in principle this interface might be used for any kind of canvas.
    /// </summary>
    public interface ICanvasProvider
    {
        /// <summary> get the canvas </summary>
        Canvas3D GetCanvas();
    }
}
