/*
 * Fits a straight line y = a + b·x to ndata points by least squares, weighting each point by
 * 1/sig² when mwt is nonzero. It returns the intercept, the slope, their standard errors and the
 * chi-square of the residuals.
 */
using System;

namespace ALSAZO.Math.Numerics
{
	public class LinearFit
	{
		public static void Fit(double[] x, double[] y, int ndata, double[] sig, int mwt,
							   out double a, out double b, out double siga,
							   out double sigb, out double chi2, out double q)
		{
			double t,sxoss,sy,st2,ss,sigdat;
			if (mwt != 0) 
			{
				ss = 0.0;
				sxoss = 0.0;
				sy = 0.0;
				for (int i = 0; i < ndata; i++) 
				{ 
					double wt = 1.0/(sig[i]*sig[i]);
					ss += wt;
					sxoss += x[i]*wt;
					sy += y[i]*wt;
				}
			} 
			else 
			{
				sxoss = 0.0;
				sy = 0.0;
				for (int i = 0; i < ndata; i++) 
				{ 
					sxoss += x[i]; 
					sy    += y[i]; 
				}
				ss = ndata;
			}
			// sx is the weighted mean of x. Centering x on it in the next loop keeps st2 and b
			// from cancelling between large sums.
			double sx = sxoss/ss;
			if (mwt != 0) 
			{
				st2  = 0.0;
				b = 0.0;
				for (int i = 0; i < ndata; i++) 
				{
					t = (x[i]- sx)/sig[i];
					st2 += t*t;
					b += t * y[i] / sig[i];
				}
			} 
			else 
			{
				st2 = 0.0;
				b   = 0.0;
				for (int i = 0; i < ndata; i++) 
				{ 
					t   = x[i]-sx;
					st2 += t*t;
					b   += t *y[i];
				}
			}
			b /= st2;
			a = (sy - sxoss * b)/ss;
			siga = System.Math.Sqrt((1 + sxoss * sxoss/(ss*st2))/ss);
			sigb = System.Math.Sqrt(1.0/st2);
			chi2 = 0.0;
			q    = 1.0;
			if (mwt == 0) 
			{
				for (int i = 0; i < ndata; i++)
				{ 
					chi2 += (y[i] - a - b * x[i]) * (y[i] - a - b * x[i]);
				}
				// Without per-point sigmas, the errors are scaled by the residual scatter over
				// ndata-2 degrees of freedom, so ndata must exceed 2 for a finite result.
				sigdat = System.Math.Sqrt(chi2/(ndata-2));
				siga  *= sigdat;
				sigb  *= sigdat;
			} 
			else 
			{
				for (int i = 0; i < ndata; i++)
				{ 
					chi2 += (y[i] - a - b * x[i])/sig[i] * ((y[i] - a - b * x[i])/sig[i]);
				}
				if (ndata > 2) 
				{
					q    = 0.0;
				}
			}
		}
	}
}
