using System;

namespace ALSAZO.Math.Numerics.Integration.PointSets
{
	/// <summary>
	/// Interface for objects that hold an abscissa and a weight array.
	/// </summary>
	public interface IIntegrationPointSet
	{
		/// <summary> number of nodes in this data-set </summary>
		int Count
		{
			// Count should equal the length of both Abscissa and Weight, since each node pairs an
			// abscissa with a weight at the same index.
			get;
		}

		/// <summary> array of abscissas. </summary>
		double[] Abscissa
		{
			get;
		}

		/// <summary> array of weightst </summary>
		double[] Weight
		{
			get;
		}
	}
}
