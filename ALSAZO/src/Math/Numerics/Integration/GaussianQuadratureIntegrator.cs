using System;
using ALSAZO.Math.Numerics.Integration.PointSets;

namespace ALSAZO.Math.Numerics.Integration
{
	/// <summary>
	/// If a target function is smooth, a definite integral through this function can usually be computed with greater accuracy using gaussian quadrature than with the trapezoidal rule. 
	/// The drawback is that function values cannot be reused if a higher-order integration is desired, which is possible with the trapezoidal 
	/// rule. Thus, in practice, gaussian quadratures are often evaluated with their lowest allowable value of N (which is usually N = 3), and
	/// then with successively higher values of N until some desired precision is achieved.
	/// </summary>
	public class GaussianQuadratureIntegrator
	{
		private readonly IValueProvider _function;
		private readonly PointSets.IIntegrationPointSet _points;
		
		/// <summary>
		/// Intializes a new quadrature integrator with the given function and 
		/// abscissa / weight set.
		/// </summary>
		/// <param name="function">Target function to be integrated.</param>
		/// <param name="points">abscissa / weight set.</param>
		public GaussianQuadratureIntegrator(IValueProvider function, IIntegrationPointSet points)
		{
			if (function==null || points==null)
			{
				throw new ArgumentNullException();
			}
			_function = function;
			_points = points;
		}

		/// <summary>
		/// Get the integral through target function from start to stop.
		/// </summary>
		/// <param name="start">Start of the interval.</param>
		/// <param name="stop">End of the interval.</param>
		/// <returns>Integal.</returns>
		public double IntegrateOver(double start, double stop)
		{
			// Equal bounds are allowed and give 0; a reversed interval throws.
			if (start> stop)
			{
				throw new ArgumentException();
			}
			// The weighted sum is already the mean, because the abscissas are mapped onto [start,
			// stop] and the weights are applied as if they sum to 1, so the width turns it into
			// the integral.
			return CalculateWeightedSum(start, stop)
				*(stop-start);
		}

		/// <summary>
		/// Get the arithmetic mean of the target function in the interval.
		/// </summary>
		/// <param name="start">Start of the interval.</param>
		/// <param name="stop">End of the interval.</param>
		/// <returns>Mean.</returns>
		public double AverageOver(double start, double stop)
		{
			if (start > stop)
			{
				throw new ArgumentException();
			}
			return CalculateWeightedSum(start, stop);
		}

		private double CalculateWeightedSum(double start, double stop)
		{
			// The abscissas are treated as lying in [0,1]; a point set on [-1,1] would need a
			// different transform.
			double abscissaTransform = stop-start;
			double sum = 0.0;

			for(int i=0; i<_points.Count; i++)
			{
				sum+=_points.Weight[i] 
					*_function.GetValueAt(start+abscissaTransform*_points.Abscissa[i]);
			}
			return sum;
		}
	}
}
