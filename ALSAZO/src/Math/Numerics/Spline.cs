/*
 * Builds a cubic spline through a set of knots and evaluates it as single values, as sampled
 * series, as running integrals and as interval averages. Init solves once for the second
 * derivative at every knot, and every evaluator afterwards reads those together with the knot
 * arrays. Left of the first knot and right of the last, the curve continues as a straight line
 * using the end slopes. Values and averages are clamped to the min/max bounds, but integrals are
 * not. GetIntegralOffset fills an integral cache lazily and keeps it across calls, and
 * GetAverageSeries is built on GetIntegralSeries.
 */
using System;

namespace ALSAZO.Math.Numerics
{
	/// <summary>
	/// Summary description for Spline.
	/// </summary>
	public class Spline
	{
		/// <summary>
		/// Second derivative of the spline at each knot, filled by Init and read by every
		/// evaluator.
		/// </summary>
		private double[]	_pdY2;
		/// <summary>
		/// A value above 9.9e29 selects a natural end, where the second derivative is zero; Init
		/// then replaces it with the spline's own slope.
		/// </summary>
		private double		_dYp1;			// Erste Ableitung am ersten Punkt (bei natuerlichem Ende die des Splines)
		private double		_dYpn;			// Erste Ableitung am letzten Punkt (bei natuerlichem Ende die des Splines)
		/// <summary>
		/// Clamp bounds applied to every returned value and average.
		/// </summary>
		private double		_dMin,			// GV fuer Outputwerte
							_dMax;

		private double[]	_pdXValues;
		private double[]	_pdYValues;
		/// <summary>
		/// Number of knots actually used; the stored arrays may be longer.
		/// </summary>
		private int			_nMyKnownPoints;

		/// <summary>
		/// Per-knot offsets that join neighbouring antiderivative pieces, computed in knot order
		/// and reused by later calls.
		/// </summary>
		private double[]	_daMyIntegralY;
		private int			_nMyCachedIntegralY;

		public Spline(
			int lAAnzahlStuetzwerte,
			ref double[] pdAXValues,
			ref double[] pdAYValues,
			double dAYp1,
			double dAYpn,
			double dAMin,
			double dAMax)
		{
			// The X and Y arrays are stored by reference, so later changes to them by the caller
			// affect the spline.
			Init(lAAnzahlStuetzwerte,ref pdAXValues, ref pdAYValues, dAYp1,dAYpn, dAMin,dAMax);
		}

		private void Init(
			int _lAAnzahlStuetzwerte,
			ref double[] _pdAXValues,
			ref double[] _pdAYValues,
			double _dAYp1,
			double _dAYpn,
			double _dAMin,
			double _dAMax)
		{
			_nMyKnownPoints = _lAAnzahlStuetzwerte;
			_pdXValues		= _pdAXValues;
			_pdYValues		= _pdAYValues;

			_dMin		= _dAMin;
			_dMax		= _dAMax;
			_dYp1		= _dAYp1;
			_dYpn		= _dAYpn;

			_pdY2 = new double[_nMyKnownPoints];

			// This routine calculates the 2. derivative of the function in the current points during the first run
			double d, e, f, g;
			double[] pdU = new double[_nMyKnownPoints];

			if ( _dYp1 > 9.9e29 )
			{	// 2. Horizontale Tangente
				_pdY2[0] = 0.0;
				pdU[0] = 0.0;
			}
			else
			{
				// Vereinfachung: (h3-h1)=1
				_pdY2[0] = -0.5;
				// Clamped start: the slope condition enters the right-hand side. For example,
				// knots x = 0, 1 with y = 0, 2 and slope 0 give 3/1 * (2/1 - 0) = 6.
				pdU[0]=3/(_pdXValues[1]-_pdXValues[0])*((_pdYValues[1]-_pdYValues[0])/(_pdXValues[1]-_pdXValues[0])-_dYp1);
			}

			// Forward sweep of the tridiagonal system: _pdY2 temporarily holds elimination factors
			// and pdU holds the reduced right-hand side. d is the left gap's share of the two-gap
			// width.
			for( int i = 1; i< _nMyKnownPoints -1; i++)
			{
				// Vereinfachung: (h3-h1)=1
				d = (_pdXValues[i]-_pdXValues[i - 1])/(_pdXValues[i+1] - _pdXValues[i-1]);
				e = d*_pdY2[i - 1] + 2.0;
				_pdY2[i] = (d - 1.0)/e;
				pdU[i] = (_pdYValues[i + 1] - _pdYValues[i])/(_pdXValues[i+1]-_pdXValues[i]) - (_pdYValues[i] - _pdYValues[i-1])/(_pdXValues[i] - _pdXValues[i-1]);
				pdU[i] = (6.0*pdU[i]/(_pdXValues[i+1]-_pdXValues[i-1])-d*pdU[i-1])/e;
			}

			if ( _dYpn > 9.9e29 )
			{	// 2. Derivative = 0
				f			= 0.0;
				g			= 0.0;
			}
			else
			{
				f			= 0.5;
				g			= 3/(_pdXValues[_nMyKnownPoints-1]-_pdXValues[_nMyKnownPoints-2])*(_dYpn-(_pdYValues[_nMyKnownPoints-1]-_pdYValues[_nMyKnownPoints-2])/(_pdXValues[_nMyKnownPoints-1]-_pdXValues[_nMyKnownPoints-2]));
			}

			// For a natural end f = g = 0, so the last second derivative becomes 0.
			_pdY2[_nMyKnownPoints-1]=(g-f*pdU[_nMyKnownPoints-2])/(f*_pdY2[_nMyKnownPoints-2]+1.0);

			// Back substitution turns the stored factors into the final second derivatives, going
			// from the last knot down to the first.
			for(int k=_nMyKnownPoints-2; k>=0; k--)
			{
				_pdY2[k] = _pdY2[k]*_pdY2[k+1]+pdU[k];
			}

			// A natural end extends the curve beyond its knots with the spline's own end slope.
			int n = _nMyKnownPoints-1;
			// Slope of the first spline segment at its left knot. For straight-line data y = x all
			// second derivatives are 0 and this gives 1.
			if ( _dYp1 > 9.9e29 )
				_dYp1 = (_pdYValues[1]-_pdYValues[0])/(_pdXValues[1]-_pdXValues[0]) - (_pdXValues[1]-_pdXValues[0])*(2.0*_pdY2[0]+_pdY2[1])/6.0;
			if ( _dYpn > 9.9e29 )
				_dYpn = (_pdYValues[n]-_pdYValues[n-1])/(_pdXValues[n]-_pdXValues[n-1]) + (_pdXValues[n]-_pdXValues[n-1])*(_pdY2[n-1]+2.0*_pdY2[n])/6.0;
		}


		/// <summary>
		/// Writes lDestinationCount samples at dXStart, dXStart + dXStep and so on, in three
		/// phases: left extension, spline, right extension. The knot index only moves forward, so a
		/// positive step is assumed.
		/// </summary>
		public void GetSeries(ref double[] pdaDestination, double dXStart, double dXStep, int lDestinationCount)
		{
			if (_nMyKnownPoints == 0)
				return;

			int i = 0;

			double dX = dXStart;
			double dY;

            // Get some points before the interval to the left
			while (dX < _pdXValues[0] && i < lDestinationCount)
			{
				dY = _pdYValues[0]-(_pdXValues[0]-dX)*_dYp1;

				if (dY < _dMin)
					pdaDestination[i]	= _dMin;
				else if (dY > _dMax)
					pdaDestination[i]	= _dMax;
				else
					pdaDestination[i]	= dY;

				dX +=dXStep;
				i++;
			}
			if (i >= lDestinationCount)
				return;

			int j = 0;
			// Advance to the first interval whose right knot is at or beyond dX.
			while ((j+1 < _nMyKnownPoints) && (_pdXValues[j+1] < dX))
				j++;

			double h, k;

			// Once dX passes the last knot, j reaches the last index and the loop ends, so the
			// right extension takes over.
			while ((j+1 < _nMyKnownPoints) && (i < lDestinationCount))
			{
				h = _pdXValues[j+1] - _pdXValues[j];

				// k and a are linear weights that add up to 1. At dX equal to the left knot, k = 1
				// and a = 0, which returns that knot's Y exactly.
				k			= (_pdXValues[j+1] - dX)/h;
				double a	= (dX-_pdXValues[j])/h;
			
			
				dY = k*_pdYValues[j]+a*_pdYValues[j+1]+((k*k*k-k)*_pdY2[j]+(a*a*a-a)*_pdY2[j+1])*(h*h)/6.0;


				if (dY < _dMin)
					pdaDestination[i]	= _dMin;
				else if (dY > _dMax)
					pdaDestination[i]	= _dMax;
				else
					pdaDestination[i]	= dY;

				dX +=dXStep;
				while ((j+1 < _nMyKnownPoints) && (_pdXValues[j+1] < dX))
					j++;
				i++;
			}
			// Get further points to the rigth of the interval
			while (i < lDestinationCount)
			{
				dY = _pdYValues[_nMyKnownPoints - 1]+(dX-_pdXValues[_nMyKnownPoints - 1])*_dYpn;
				if (dY < _dMin)
					pdaDestination[i]	= _dMin;
				else if (dY > _dMax)
					pdaDestination[i]	= _dMax;
				else
					pdaDestination[i]	= dY;

				dX +=dXStep;
				i++;
			}
		}

		/// <summary>
		/// Same as GetSeries but samples at the given daX values, which must be ascending. daX[0]
		/// is read before any check, so daX needs at least one element.
		/// </summary>
		public void GetSeriesArray(double[] daX, ref double[] pdaDestination)
		{
			if (_nMyKnownPoints == 0)
				return;

			int i = 0;
			double dX = daX[0];
			double dY;

			// Get some points before the interval to the left
			while ((dX < _pdXValues[0]) && (i < daX.Length))
			{
				dY = _pdYValues[0]-(_pdXValues[0]-dX)*_dYp1;

				if (dY < _dMin)
					pdaDestination[i]	= _dMin;
				else if (dY > _dMax)
					pdaDestination[i]	= _dMax;
				else
					pdaDestination[i]	= dY;

				i++;
				if (i < daX.Length)
					dX = daX[i];
			}
			if (i >= daX.Length)
				return;

			int j = 0;
			while ((j+1 < _nMyKnownPoints) && (_pdXValues[j+1] < dX))
				j++;

			double h, k;

			while ((j+1 < _nMyKnownPoints) && (i < daX.Length))
			{
				h = _pdXValues[j+1] - _pdXValues[j];

				k			= (_pdXValues[j+1] - dX)/h;
				double a	= (dX-_pdXValues[j])/h;
			
			
				dY = k*_pdYValues[j]+a*_pdYValues[j+1]+((k*k*k-k)*_pdY2[j]+(a*a*a-a)*_pdY2[j+1])*(h*h)/6.0;


				if (dY < _dMin)
					pdaDestination[i]	= _dMin;
				else if (dY > _dMax)
					pdaDestination[i]	= _dMax;
				else
					pdaDestination[i]	= dY;
				i++;
				if (i >= daX.Length)
					break;

				dX = daX[i];
				while ((j+1 < _nMyKnownPoints) && (_pdXValues[j+1] < dX))
					j++;
			}
			// Get further points to the rigth of the interval
			while ((i < daX.Length))
			{
				dY = _pdYValues[_nMyKnownPoints - 1]+(dX-_pdXValues[_nMyKnownPoints - 1])*_dYpn;
				if (dY < _dMin)
					pdaDestination[i]	= _dMin;
				else if (dY > _dMax)
					pdaDestination[i]	= _dMax;
				else
					pdaDestination[i]	= dY;

				i++;
				if (i >= daX.Length)
					break;

				dX = daX[i];
			}
		}

		/// <summary>
		/// Finds the interval by bisection and evaluates the cubic there. Points outside the knot
		/// range use the linear extensions.
		/// </summary>
		public double GetSplineValue(double dXStart)
		{
			// Do not Calculate Spline on empty series
			if (_nMyKnownPoints == 0)
				return 0;

			double dX = dXStart;
			double dY;

			// Get Value before first point
			if (dX < _pdXValues[0])
			{
				dY = _pdYValues[0]-(_pdXValues[0]-dX)*_dYp1;
				if (dY < _dMin)
					return _dMin;
				if (dY > _dMax)
					return _dMax;
				return dY;
			}

			// Get Value behind last point
			if (dXStart > _pdXValues[_nMyKnownPoints - 1])
			{
				dY = _pdYValues[_nMyKnownPoints - 1]+(dXStart-_pdXValues[_nMyKnownPoints - 1])*_dYpn;
				if (dY < _dMin)
					return _dMin;
				if (dY > _dMax)
					return _dMax;
				return dY;
			}

			// Now found the Cell
			int n1	= 1;
			int n2	= _nMyKnownPoints;
			// n1 and n2 are 1-based bounds, and the midpoint rounds up. With knots 0..4 and x =
			// 2.5: n3 = 3 gives n1 = 3, then n3 = 4 gives n2 = 4, which selects the interval from
			// 2 to 3.
			while (n2 - n1 > 1)
			{
				int n3 = n2 + n1;
				if ((n3 % 2) == 1)
					n3 = (n3+1) / 2;
				else
					n3 = n3 / 2;
				if(_pdXValues[n3-1] > dXStart)
					n2 = n3;
				else
					n1 = n3;
			}

			// Do the spline Reference: Numerical Recipes C
			double h, k, dLength;
			dLength = (_pdXValues[n2-1]-_pdXValues[n1-1]);
			h	= (_pdXValues[n2-1]-dXStart)/dLength;
			k	= (dXStart-_pdXValues[n1-1])/dLength;

			dY	= h*_pdYValues[n1-1]
				+ k*_pdYValues[n2-1]
				+ ((h*h*h-h)*_pdY2[n1-1]+(k*k*k-k)*_pdY2[n2-1])*(dLength*dLength)/6.0;

			
			if (dY < _dMin)
				return _dMin;
			if (dY > _dMax)
				return _dMax;
			return dY;
		}

		/// <summary>
		/// Antiderivative of the left linear extension, chosen so that it is zero at x = 0. Its
		/// derivative is y0 - (x0 - x) * slope.
		/// </summary>
		private double GetIntegralValueFirst(double dCurrentX)
		{
			return dCurrentX*(_pdYValues[0]-(_pdXValues[0]- 0.5 * dCurrentX)*_dYp1); // Integr.'(x))=x*y[1]-(x[1]-x^2/2)*Y'[1]
		}

		/// <summary>
		/// Antiderivative of the cubic on interval lCurrentIndex, written as a polynomial times x,
		/// so it is also zero at x = 0.
		/// </summary>
		private double GetIntegralValueCenter(int lCurrentIndex, double dCurrentX)
		{
			double dLength	= _pdXValues[lCurrentIndex + 1]- _pdXValues[lCurrentIndex];
			double dInt2;

			double dInt1	= (_pdYValues[lCurrentIndex]-dLength*dLength*_pdY2[lCurrentIndex] /6.0)*(_pdXValues[lCurrentIndex + 1]-0.5*dCurrentX) /dLength;
			dInt2 			=			_pdY2[lCurrentIndex] / (6.0*dLength)*(_pdXValues[lCurrentIndex + 1]*_pdXValues[lCurrentIndex + 1]*_pdXValues[lCurrentIndex + 1] - 1.5*_pdXValues[lCurrentIndex + 1]*_pdXValues[lCurrentIndex + 1]* dCurrentX+ _pdXValues[lCurrentIndex + 1]* dCurrentX * dCurrentX - 0.25* dCurrentX * dCurrentX * dCurrentX);
			dInt1			+= -(_pdYValues[lCurrentIndex + 1]-dLength*dLength*_pdY2[lCurrentIndex + 1]/6.0)*(_pdXValues[lCurrentIndex]-0.5*dCurrentX) /dLength;
			dInt2			+= -_pdY2[lCurrentIndex + 1] / (6.0*dLength)*(_pdXValues[lCurrentIndex]*_pdXValues[lCurrentIndex]*_pdXValues[lCurrentIndex] - 1.5*_pdXValues[lCurrentIndex]*_pdXValues[lCurrentIndex]* dCurrentX+ _pdXValues[lCurrentIndex]* dCurrentX * dCurrentX - 0.25* dCurrentX * dCurrentX * dCurrentX);

			return (dInt1 + dInt2) * dCurrentX;
		}

		/// <summary>
		/// Antiderivative of the right linear extension, zero at x = 0. Its derivative is y_last +
		/// (x - x_last) * slope.
		/// </summary>
		private double GetIntegralValueLast(double dCurrentX)
		{
			return dCurrentX*(_pdYValues[_nMyKnownPoints - 1]+(0.5*dCurrentX-_pdXValues[_nMyKnownPoints - 1])*_dYpn);
		}

		/// <summary>
		/// Sums the jumps between neighbouring antiderivative pieces at knots 0..lCurrentIndex.
		/// Adding this sum to a piece's antiderivative makes the integral continuous and measured
		/// from x = 0. Missing entries are computed and cached in order.
		/// </summary>
		private double GetIntegralOffset(int lCurrentIndex)
		{
			double dOffset = 0;
			for(int i = 0; i <= lCurrentIndex; i++)
			{
				if (i >= _nMyCachedIntegralY)
				{
					// The jump at knot i is the previous piece's antiderivative minus the next
					// piece's. Knot 0 joins the left extension to the first segment, and the last
					// knot joins the last segment to the right extension.
					if (i == 0)
						_daMyIntegralY[i] = GetIntegralValueFirst(_pdXValues[i]) - GetIntegralValueCenter(i, _pdXValues[i]);
					else
					{
						if (i < _nMyKnownPoints - 1)
							_daMyIntegralY[i] = GetIntegralValueCenter(i-1, _pdXValues[i]) - GetIntegralValueCenter(i, _pdXValues[i]);
						else
							_daMyIntegralY[i] = GetIntegralValueCenter(i-1, _pdXValues[i]) - GetIntegralValueLast(_pdXValues[i]);
					}
					_nMyCachedIntegralY = i + 1;
				}
				dOffset = dOffset + _daMyIntegralY[i];
			}
			return dOffset;
		}


		public void GetIntegralSeries(double[] daX, ref double[] pdaDestination)
		{
			if (_nMyKnownPoints == 0)
				return;

			if (_nMyCachedIntegralY == 0)
			{
				// The cache is allocated only while nothing is cached; it has one slot more than
				// there are knots.
				_daMyIntegralY = new double[_nMyKnownPoints + 1];
			}

			int i = 0;
			double dX = daX[0];

			// Get some points before the interval to the left
			while ((dX < _pdXValues[0]) && (i < daX.Length))
			{
				pdaDestination[i] =  GetIntegralValueFirst(dX);
				i++;
				if (i < daX.Length)
					dX = daX[i];
			}
			if (i >= daX.Length)
				return;

			int j = 0;
			while ((j+1 < _nMyKnownPoints) && (_pdXValues[j+1] < dX))
				j++;

			while ((j+1 < _nMyKnownPoints) && (i < daX.Length))
			{
				// Result is the integral of the extended spline from 0 to dX. pdaDestination must
				// be at least as long as daX.
				pdaDestination[i] = GetIntegralValueCenter(j, dX) + GetIntegralOffset(j);
				i++;
				if (i >= daX.Length)
					break;

				dX = daX[i];
				while ((j+1 < _nMyKnownPoints) && (_pdXValues[j+1] < dX))
					j++;
			}
			// Get further points to the rigth of the interval
			while ((i < daX.Length))
			{
				// The right extension needs the offsets for all knots.
				pdaDestination[i] = GetIntegralValueLast(dX) + GetIntegralOffset(_nMyKnownPoints - 1);
				i++;
				if (i >= daX.Length)
					break;

				dX = daX[i];
			}
		}
		/// <summary>
		/// Each average is the difference of two running integrals divided by the interval width.
		/// The method does nothing unless there is exactly one fewer destination slot than X
		/// values.
		/// </summary>
		public void GetAverageSeries(double[] daX, ref double[] pdaDestination)
		{
			if (daX.Length != pdaDestination.Length + 1)
				return;

			// Get integral Vector, same Valuecount as daX
			double[] daHelp = new double[daX.Length];

			GetIntegralSeries(daX, ref daHelp);

			for (int i = 0; i < pdaDestination.Length; i++)
			{
				// Set AvgValues
				double dAvg = (daHelp[i+1] - daHelp[i])/(daX[i+1] - daX[i]);
				if (dAvg < _dMin)
					pdaDestination[i]	= _dMin;
				else if (dAvg > _dMax)
					pdaDestination[i]	= _dMax;
				else
					pdaDestination[i]	= dAvg;
			}
		}

		/// <summary>
		/// Builds 23 knots at x = 0..22 with random Y, zero end slopes and bounds 0 to 1e30. It
		/// samples 100 points at step 0.3 both by single values and by series, but the results are
		/// not inspected.
		/// </summary>
		public static void Test()
		{
			double[]	pd1	= new double [23];
			double[]	pd2	= new double [23];

			System.Random	rand	= new System.Random();
			for (int i = 0; i < 23; i++)
			{
				pd1[i] = i;
				pd2[i] = (double)i * rand.Next();
			}

			double[]			daSpline	= new double[100];
			double[]			daSeries	= new double[100];
			Spline				spline		= new Spline(23, ref pd1, ref pd2, 0.0, 0.0, 0.0, 1E30);

			for (int i = 0; i < 100; i++)
				daSpline[i]	= spline.GetSplineValue(i * 0.3);

			Spline				seriesline	= new Spline(23, ref pd1, ref pd2, 0.0, 0.0, 0.0, 1E30);

			seriesline.GetSeries(ref daSeries, 0.0, 0.3, 100);

		}
	}
}
