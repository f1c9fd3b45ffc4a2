/*
 * Checks the library's numeric routines against results worked out by hand. It covers cubic spline
 * interpolation, integration and averaging, Gauss-Legendre quadrature in pieces, matrix inversion,
 * straight-line fitting and a base raised to a spline. Each test builds its own input, so no state
 * is shared between tests. Two small helper classes supply a known cubic and a three-point
 * Legendre rule, and Tolerance compares arrays with a bound that grows with the value.
 */
using ALSAZO.Math.Numerics;
using ALSAZO.Math.Numerics.Integration;
using ALSAZO.Math.Numerics.Integration.PointSets;
using Xunit;

namespace EASE.Address.Tests.Library
{
    public class NumericsTests
    {
        private class Cubic : IValueProvider, IValueArrayProvider
        {
            /// <summary>
            /// A polynomial of degree 3, so a three-point Gauss-Legendre rule, exact up to degree
            /// 5, integrates it without error on every piece.
            /// </summary>
            public double GetValueAt(double x) { return x * x * x - 2 * x + 1; }
            public double[] GetValueArray(double[] x) { var y = new double[x.Length]; for (int i = 0; i < x.Length; i++) y[i] = GetValueAt(x[i]); return y; }
        }

        /// <summary>
        /// Hands the integrator the tabulated three-point Legendre abscissas and weights, in place
        /// of a built-in set.
        /// </summary>
        private class ThreePoints : IIntegrationPointSet
        {
            public int Count { get { return 3; } }
            public double[] Abscissa { get { return LegendreIntegrationConstants.Abscissa3; } }
            public double[] Weight { get { return LegendreIntegrationConstants.Weight3; } }
        }

        [Fact]
        public void SplineRunsThroughItsPoints()
        {
            double[] x = { 0, 1, 2, 3, 4 }, y = { 0, 1, 4, 9, 16 };
            var spline = new Spline(5, ref x, ref y, 1e30, 1e30, -1e9, 1e9);
            // At a knot the spline must return the data value itself; between knots 2 and 3 it
            // stays close to the parabola the points come from, 2.5² = 6.25.
            Assert.Equal(4.0, spline.GetSplineValue(2.0), 9);
            Assert.InRange(spline.GetSplineValue(2.5), 6.0, 6.5);
        }

        [Fact]
        public void NaturalSplineIntegratesAndAveragesItsOwnCurve()
        {
            // The natural cubic spline through these points has second derivatives 0, 2.4, 2.4, 0,
            // so its integral over [0, 3] is 9.5 - (2.4 + 4.8 + 2.4) / 24 = 9.1 and its end slopes 0.6 and 5.4.
            double[] x = { 0, 1, 2, 3 }, y = { 0, 1, 4, 9 };
            var spline = new Spline(4, ref x, ref y, 1e30, 1e30, -1e9, 1e9);
            double[] integral = new double[2];
            // The test compares only the difference of the two returned entries, so what it checks
            // is the integral between x = 0 and x = 3.
            spline.GetIntegralSeries(new double[] { 0, 3 }, ref integral);
            Assert.Equal(9.1, integral[1] - integral[0], 9);
            double[] average = new double[2];
            spline.GetAverageSeries(new double[] { -1, 0, 3 }, ref average);
            Assert.Equal(-0.3, average[0], 9);
            Assert.Equal(9.1 / 3, average[1], 9);
            // x = 4 lies one step past the last knot, where the spline continues linearly: 9 + 5.4
            // × 1.
            Assert.Equal(9 + 5.4, spline.GetSplineValue(4), 9);
        }

        [Fact]
        public void GaussLegendreIntegratesACubicExactly()
        {
            // Integral of x^3 - 2x + 1 over [0, 2] is 4 - 4 + 2 = 2; its average is 1.
            Assert.Equal(1.0, GaussLegendrePiecewise.GetAverage(new Cubic(), new double[] { 5 }, 0, 2), 12);
            // A break inside the interval splits it into pieces, with the same result.
            Assert.Equal(1.0, GaussLegendrePiecewise.GetAverage(new Cubic(), new double[] { 0.7 }, 0, 2), 12);
            // One integral per interval of x, split at the break 0.5.
            double[] integral = new double[2];
            // The break 0.5 splits the first interval into two pieces. The integral over [0, 1] is
            // 1/4 - 1 + 1 = 0.25, and over [1, 2] it is 15/4 - 3 + 1 = 1.75.
            GaussLegendrePiecewise.GetIntegralSeries(new Cubic(), new double[] { 0.5 }, new double[] { 0, 1, 2 }, integral);
            Assert.Equal(0.25, integral[0], 12);
            Assert.Equal(1.75, integral[1], 12);
        }

        [Fact]
        public void QuadratureWithAHandedInPointSet()
        {
            var q = new GaussianQuadratureIntegrator(new Cubic(), new ThreePoints());
            // The average over [0, 2] is the exact integral 2 divided by the width 2.
            Assert.Equal(1.0, q.AverageOver(0, 2), 12);
        }

        [Fact]
        public void MatrixTimesItsInverseIsTheIdentity()
        {
            double[,] a = { { 4, 7, 2 }, { 3, 6, 1 }, { 2, 5, 3 } };
            // Invert works on the array passed by reference, so the clone keeps a intact for the
            // product check below.
            double[,] inv = (double[,])a.Clone();
            Assert.True(MatrixInverter.Invert(ref inv));
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 3; j++)
                {
                    double s = 0;
                    for (int k = 0; k < 3; k++) s += a[i, k] * inv[k, j];
                    // Each entry of a times its inverse must match the identity to 9 decimal
                    // places.
                    Assert.Equal(i == j ? 1.0 : 0.0, s, 9);
                }
            double[,] singular = { { 1, 2 }, { 2, 4 } };
            // The second row is twice the first, so the determinant is 1·4 - 2·2 = 0, and Invert
            // has to report failure.
            Assert.False(MatrixInverter.Invert(ref singular));
        }

        [Fact]
        public void LinearFitFindsLineThroughPoints()
        {
            double[] x = { 0, 1, 2, 3 }, y = { 1, 3, 5, 7 };
            // The points lie exactly on y = 1 + 2x, so a comes back as the intercept 1, b as the
            // slope 2, and chi-square as 0.
            LinearFit.Fit(x, y, 4, null, 0, out double a, out double b, out _, out _, out double chi2, out _);
            Assert.Equal(1.0, a, 9);
            Assert.Equal(2.0, b, 9);
            Assert.Equal(0.0, chi2, 9);
        }

        [Fact]
        public void PowerOfSplineRaisesTheBaseToTheSpline()
        {
            double[] x = { 0, 1, 2 }, y = { 0, 1, 2 };
            // The spline through (0, 0), (1, 1) and (2, 2) is the line y = x, so with base 10 the
            // values are 10^x: 10 at 1, and 1 and 100 at 0 and 2.
            var p = new PowerOfSpline(new Spline(3, ref x, ref y, 1e30, 1e30, -1e9, 1e9), 10, 1, 1, 0);
            Assert.Equal(10.0, p.GetValueAt(1.0), 9);
            Assert.Equal(new[] { 1.0, 100.0 }, p.GetValueArray(new[] { 0.0, 2.0 }), new Tolerance(1e-9));
        }

        private class Tolerance : System.Collections.Generic.IEqualityComparer<double>
        {
            private readonly double _eps;
            public Tolerance(double eps) { _eps = eps; }
            /// <summary>
            /// Relative bound above magnitude 1 and absolute below it: with eps 1e-9, a value near
            /// 100 may be off by up to 1e-7.
            /// </summary>
            public bool Equals(double a, double b) { return System.Math.Abs(a - b) <= _eps * System.Math.Max(1, System.Math.Abs(a)); }
            /// <summary>
            /// A constant hash keeps values that are equal within the tolerance from landing in
            /// different buckets, so only Equals decides.
            /// </summary>
            public int GetHashCode(double d) { return 0; }
        }
    }
}
