/*
 * Evaluates base^(spline(x')·powerFactor), where x' is x times a factor. When a nonzero log base
 * is given, x' is also taken as a logarithm in that base. GetValueAt does this for one point.
 * GetValueArray does it for an array through in-place CWrapNSP operations, computing the power as
 * exp(spline·powerFactor·ln base). The test methods average such a curve over intervals, by fine
 * sampling and through GaussLegendrePiecewise.
 */
using System;
using ALSAZO.Math.Numerics;
using ALSAZO.Math;
using ALSAZO.SignalProc;

namespace ALSAZO.Math.Numerics
{
	public class PowerOfSpline : ALSAZO.Math.Numerics.Integration.IValueProvider, ALSAZO.Math.Numerics.Integration.IValueArrayProvider
	{
		readonly Spline		_spline;
		readonly double _baseY;
		readonly double _powerFactorY;
		readonly double _factorX, _logBaseX;

		PowerOfSpline() {}
		
		public PowerOfSpline(Spline cSpline, double dBaseY, double dPowerFactorY, double dFactorX, double dLogBaseX)
		{
			_baseY = dBaseY;
			_spline = cSpline;
			_powerFactorY = dPowerFactorY;
			_factorX = dFactorX;
			_logBaseX = dLogBaseX;
		}

		public double GetValueAt(double x)
		{
			x *= _factorX;

			// A log base of 0 switches the logarithm off. Otherwise x must be positive after
			// scaling, or the result is not finite.
			if (_logBaseX != 0.0)
				x = System.Math.Log(x, _logBaseX);


			// With base 10 and powerFactor 0.1, as in TestAvg, a spline value of 20 gives 10^2 =
			// 100.
			return System.Math.Pow(_baseY, _spline.GetSplineValue(x) * _powerFactorY);
		}


		public double[] GetValueArray(double[] dX)
		{
			double [] x = new double[dX.Length];
			// The copy lets the in-place operations below leave the caller's array untouched.
			dX.CopyTo(x, 0);

			// Prefactor
			CWrapNSP.MultiplyInPlace(_factorX, x);

			if (_logBaseX != 0.0)
			{
				CWrapNSP.LnInPlace(x);
				// ln(x)/ln(base) gives the same base-_logBaseX logarithm that GetValueAt uses.
				CWrapNSP.MultiplyInPlace(1.0 / (System.Math.Log(_logBaseX)), x);
			}

			double [] result = new double[dX.Length];

			_spline.GetSeriesArray(x, ref result);

			// base^(s·p) equals exp(s·p·ln base), which needs _baseY > 0.
			CWrapNSP.MultiplyInPlace((_powerFactorY) * (System.Math.Log(_baseY)), result);

			CWrapNSP.ExpInPlace(result);

			return result;
		}


		public static void TestAvg()
		{
			double[] dx = new double[]{0.9, 1.6, 2.3, 2.9, 3.9, 4.2};
			double[] dy = new double[]{2.1, 3.6, 6.3, 4.4, 7.7, 8.9};

			Spline cSpline = new Spline(dx.Length, ref dx, ref dy, 1.0, -1.0, -1E9, 1E9);
		
			double dStepX = 0.00001;
			double dStart = 0.6;

			double dEnd = 4.6;
			int iNum = (int)((dEnd - dStart)/dStepX) + 1;

			double [] ddp  = new double[iNum];

			cSpline.GetSeries(ref ddp, dStart, dStepX, iNum);

			PowerOfSpline cPW = new PowerOfSpline(cSpline, 10.0, 0.1, 1.0, 0.0);

			int iDrawPoints = 12;
			double dAvgStepX = (dEnd - dStart)/iDrawPoints;

			double [] ddp_avg1 = new double[iDrawPoints];
			

			for (int i = 0; i < iNum; i++)
			{
				// Each fine sample goes to the interval it falls in. The final sample at dEnd
				// would index iDrawPoints, so it is clamped. Weighting by dStepX/dAvgStepX, about
				// 0.00001/0.333, turns each sum into an interval average.
				int i_x = (int) System.Math.Floor((i * dStepX)/dAvgStepX);
				if (i_x >= iDrawPoints)
					i_x = iDrawPoints - 1;
				
				ddp_avg1[i_x] += cPW.GetValueAt(dStart + i * dStepX) * dStepX/dAvgStepX;
			}

			// new variant
			double[] dXAverage = new double[iDrawPoints + 1];
			for (int i = 0; i <= iDrawPoints; i++)
				dXAverage[i] = dStart + i * dAvgStepX;

			double[] dMy = new double[iDrawPoints];

			ALSAZO.Math.Numerics.Integration.GaussLegendrePiecewise.GetAverageSeries(cPW, dx, dXAverage, dMy);

			for (int i = 0; i < iDrawPoints; i++)
				ddp_avg1[i] = 10.0 * System.Math.Log10(ddp_avg1[i]);

			for (int i = 0; i < iDrawPoints; i++)
				dMy[i] = 10.0 * System.Math.Log10(dMy[i]);

		}


		public static void TestAvg2()
		{
			double[] dx = new double[]{0.9, 1.6, 2.3, 2.9, 3.9, 4.2};
			double[] dy = new double[]{2.1, 3.6, 6.3, 4.4, 7.7, 8.9};

			Spline cSpline = new Spline(dx.Length, ref dx, ref dy, 1.0, -1.0, -1E9, 1E9);

			double dStart = 0.6;
			double dEnd = 4.6;
			PowerOfSpline cPW = new PowerOfSpline(cSpline, 10.0, 0.1, 0.001,2.0);

			int iDrawPoints = 12;
			double dAvgStepLog = (dEnd - dStart)/iDrawPoints;
			
			// new variant
			double[] dXAverage = new double[iDrawPoints + 1];
			for (int i = 0; i <= iDrawPoints; i++)
				dXAverage[i] = 1000.0*System.Math.Pow(2,(dStart + i * dAvgStepLog));

			double[] dMy = new double[iDrawPoints];

			ALSAZO.Math.Numerics.Integration.GaussLegendrePiecewise.GetAverageSeriesOld(cPW, dx, dXAverage, dMy);

			double[] dMy2 = new double[iDrawPoints];
			ALSAZO.Math.Numerics.Integration.GaussLegendrePiecewise.GetAverageSeries(cPW, dx, dXAverage, dMy2);
			
			for (int i = 0; i < iDrawPoints; i++)
				dMy[i] = 10.0 * System.Math.Log10(dMy[i]);

			for (int i = 0; i < iDrawPoints; i++)
				dMy2[i] = 10.0 * System.Math.Log10(dMy2[i]);
		}
	}
}
