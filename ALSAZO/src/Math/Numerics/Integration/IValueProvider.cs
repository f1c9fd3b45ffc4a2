using System;

namespace ALSAZO.Math.Numerics.Integration
{
    /// <summary> interface for objects that specify a value for each given x </summary>
    public interface IValueProvider
    {
        /// <summary> get the value at given point.
        /// <param name="x"> abscissa </param>
        /// <returns> function value </returns>
        /// </summary>
        double GetValueAt(double x);
    }

    /// <summary> interface for objects that specify a value for each given x </summary>
    public interface IValueArrayProvider
    {
        /// <summary> get the values at given point (the point is a vector).
        /// <param name="dX"> abscissas values </param>
        /// <returns> function value </returns>
        /// </summary>
        double[] GetValueArray(double [] dX);
    }

}
