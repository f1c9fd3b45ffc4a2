namespace ALSAZO.Math
{
	/// <summary>
	/// A 3D rotation built from three angles in radians: a turn about the vertical y axis, a tilt
	/// about the x axis and a roll about the z axis, applied in that order (R = Ry * Rx * Rz).
	/// </summary>
	public class Matrix3D
	{
		private readonly double[,] _m = new double[3, 3];

		public Matrix3D(double dH, double dV, double dR)
		{
			double ch = System.Math.Cos(dH), sh = System.Math.Sin(dH);
			double cv = System.Math.Cos(dV), sv = System.Math.Sin(dV);
			double cr = System.Math.Cos(dR), sr = System.Math.Sin(dR);
			double[,] ry = { { ch, 0, sh }, { 0, 1, 0 }, { -sh, 0, ch } };
			double[,] rx = { { 1, 0, 0 }, { 0, cv, -sv }, { 0, sv, cv } };
			double[,] rz = { { cr, -sr, 0 }, { sr, cr, 0 }, { 0, 0, 1 } };
			double[,] ryx = Multiply(ry, rx);
			double[,] m = Multiply(ryx, rz);
			System.Array.Copy(m, _m, 9);
		}

		private static double[,] Multiply(double[,] a, double[,] b)
		{
			double[,] c = new double[3, 3];
			for (int i = 0; i < 3; i++)
				for (int j = 0; j < 3; j++)
					for (int k = 0; k < 3; k++)
						c[i, j] += a[i, k] * b[k, j];
			return c;
		}

		/// <summary>
		/// Turns the vector in place by the rotation, or by its inverse when bInverse is set (world
		/// into the turned frame).
		/// </summary>
		public void Turn3dv(double[] daVec, bool bInverse)
		{
			double[] v = { daVec[0], daVec[1], daVec[2] };
			for (int i = 0; i < 3; i++)
				daVec[i] = bInverse
					? _m[0, i] * v[0] + _m[1, i] * v[1] + _m[2, i] * v[2]
					: _m[i, 0] * v[0] + _m[i, 1] * v[1] + _m[i, 2] * v[2];
		}
	}
}
