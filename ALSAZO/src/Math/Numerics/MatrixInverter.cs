using System;

namespace ALSAZO.Math.Numerics
{
	/// <summary>
	/// Matrixinverter
	/// </summary>
	/// <remarks>
	/// Achtung, die Matrix darf am Anfang keine Nullen auf der Hauptachse enthalten!
	/// </remarks>
	public class MatrixInverter
	{
		/// <summary>
		/// Invertieren
		/// </summary>
		/// <param name="daMatrix">Die Matrix wird als Parameter übergeben und in-place invertiert</param>
		/// <returns>erfolgreich?</returns>
		public static bool Invert(ref double[,] daMatrix)
		{
			double dummy;
			int 	i,j,k,n = daMatrix.GetLength(0);
		
			// Gauss-Jordan elimination without pivot search: each diagonal element is used as
			// pivot when its column is reached, so a zero there aborts even if the matrix is
			// invertible.
			for (j = 0; j < n; j++)
			{
				dummy = daMatrix[j,j];
				// On false the matrix is left partly transformed, not restored.
				if ((dummy) == 0)
					return false;

				// The pivot slot now holds its reciprocal, which the row and column updates below
				// multiply by.
				daMatrix[j,j] = 1/daMatrix[j,j];
				
				for (k = 0; k < n; k++)
				{
					if (k != j)
					{
						daMatrix[k,j] = -daMatrix[k,j] * daMatrix[j,j];
						for (i = 0; i < n; i++)
						{
							if (i != j)
								daMatrix[k,i] = daMatrix[k,i] + daMatrix[k,j] * daMatrix[j,i];
						}
					}
				}
				for (i = 0; i < n; i++)
				{
					if (i != j)
						daMatrix[j,i] = daMatrix[j,j] * daMatrix[j,i];
				}
			}

			return true;
		}

		internal static void TestInverter()
		{
			double[,] dM = {{1.0, 2.0}, {3.0, 4.0}};
			Invert(ref dM);
		}
	}
}
