/*
 * Holds a three-component double vector in a fixed array and provides arithmetic, length and
 * binary load and save. Operators build new vectors, while the indexer, Set, GetArrayRef and
 * LoadFromSource change or expose the stored components in place. Load and save use the same x, y,
 * z order, so a saved vector reads back unchanged.
 */
namespace ALSAZO.Math
{
	public class Vector3D : ALSAZO.Base.Interfaces.ILoadable, ALSAZO.Base.Interfaces.ISaveable
	{
		private double[] _coordinates = new double[3];

		public Vector3D()
		{
		}

		/// <summary>
		/// Copies only the first three entries, so the argument needs at least three; later entries
		/// are ignored and the caller's array is not kept.
		/// </summary>
		public Vector3D(double[] dX)
		{
			_coordinates[0] = dX[0];
			_coordinates[1] = dX[1];
			_coordinates[2] = dX[2];
		}

		public Vector3D(double dX, double dY, double dZ)
		{
			_coordinates[0] = dX;
			_coordinates[1] = dY;
			_coordinates[2] = dZ;
		}

		/// <summary>
		/// Goes through the array constructor, so the copy gets its own array.
		/// </summary>
		public Vector3D CopyDeep()
		{
			return new Vector3D(_coordinates);
		}

		public double this[int iIndex]
		{
			get { return _coordinates[iIndex]; }
			set { _coordinates[iIndex] = value; }
		}

		#region operators
		public static Vector3D operator +(Vector3D cVec1, Vector3D cVec2)
		{
			return new Vector3D(cVec1[0] + cVec2[0], cVec1[1] + cVec2[1], cVec1[2] + cVec2[2]);
		}

		public static Vector3D operator -(Vector3D cVec1, Vector3D cVec2)
		{
			return new Vector3D(cVec1[0] - cVec2[0], cVec1[1] - cVec2[1], cVec1[2] - cVec2[2]);
		}

		/// <summary>
		/// Compares each component with exact double equality, so values differing only by rounding
		/// count as unequal.
		/// </summary>
		public static bool operator ==(Vector3D cVec1, Vector3D cVec2)
		{
			return cVec1[0] == cVec2[0] && cVec1[1] == cVec2[1] && cVec1[2] == cVec2[2];
		}

		public static bool operator !=(Vector3D cVec1, Vector3D cVec2)
		{
			return !(cVec1 == cVec2);
		}

		public static Vector3D operator *(Vector3D cVec1, double dFactor)
		{
			return new Vector3D(cVec1[0] * dFactor, cVec1[1] * dFactor, cVec1[2] * dFactor);
		}
		#endregion

		/// <summary>
		/// Euclidean norm, e.g. (3, 4, 0) gives sqrt(9 + 16 + 0) = 5.
		/// </summary>
		public double Length
		{
			get { return System.Math.Sqrt(_coordinates[0] * _coordinates[0] + _coordinates[1] * _coordinates[1] + _coordinates[2] * _coordinates[2]); }
		}

		public void Set(double dX, double dY, double dZ)
		{
			_coordinates[0] = dX;
			_coordinates[1] = dY;
			_coordinates[2] = dZ;
		}
		
		public double[] GetArray()
		{
			return new double[] { _coordinates[0], _coordinates[1], _coordinates[2] };
		}
		
		/// <summary>
		/// Returns the stored array itself, so writes through it change this vector.
		/// </summary>
		public double[] GetArrayRef()
		{
			return _coordinates;
		}

		#region ILoadable Members

		/// <summary>
		/// Reads x, y, z in the order SaveToTarget writes them, and always returns 0.
		/// </summary>
		public int LoadFromSource(ALSAZO.Base.MemoryStream.ILoadSource cSource)
		{
			_coordinates[0] = cSource.GetDouble();
			_coordinates[1] = cSource.GetDouble();
			_coordinates[2] = cSource.GetDouble();
			return 0;
		}

		public void SaveToTarget(ALSAZO.Base.MemoryStream.ISaveTarget cTarget)
		{
			cTarget.PutDouble(_coordinates[0]);
			cTarget.PutDouble(_coordinates[1]);
			cTarget.PutDouble(_coordinates[2]);
		}

		#endregion
	}
}
