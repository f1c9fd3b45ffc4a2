using System;
using ALSAZO.Math.Numerics.Integration.PointSets;

namespace ALSAZO.Math.Numerics.Integration
{
	/// <summary>
	/// Integriert und durchschnittet stueckweise stetige Funktionen passabel.
	/// </summary>
	public class GaussLegendrePiecewise
	{
		public GaussLegendrePiecewise()
		{
		}

		/// <summary>
		/// Berechnet des Integral eines Intervals durch na Stuetzstellen.
		/// </summary>
		/// <param name="cFunc">Klasse die die Funktion kapselt</param>
		/// <param name="dStart">Anfangswert</param>
		/// <param name="dStop">Endwert</param>
		/// <param name="nPoints">Anzahl Stuetzstellen</param>
		/// <returns></returns>
		private static double GetIntegral(IValueProvider cFunc, double dStart, double dStop, int nPoints)
		{
			return (GetAverage(cFunc, dStart, dStop, nPoints) * (dStop-dStart));
		}

		/// <summary>
		/// Berechnet der Mittelwert eines Intervals durch na Stuetzstellen.
		/// </summary>
		/// <param name="cFunc">Klasse die die Funktion kapselt</param>
		/// <param name="dStart">Anfangswert</param>
		/// <param name="dStop">Endwert</param>
		/// <param name="nPoints">Anzahl Stuetzstellen</param>
		/// <returns></returns>
		private static double GetAverage(IValueProvider cFunc, double dStart, double dStop, int nPoints)
		{
			// Supports only 3, 4, 5, 6 and 8 points; any other count leaves the sum at 0.
			double dB = dStop - dStart;		

			double dSum = 0.0f;
		
			switch (nPoints)
			{
				case 3:
					dSum	+= LegendreIntegrationConstants.Weight3[0]	* cFunc.GetValueAt(dStart + dB * LegendreIntegrationConstants.Abscissa3[0]);
					dSum	+= LegendreIntegrationConstants.Weight3[1]	* cFunc.GetValueAt(dStart + dB * LegendreIntegrationConstants.Abscissa3[1]);
					dSum	+= LegendreIntegrationConstants.Weight3[2]	* cFunc.GetValueAt(dStart + dB * LegendreIntegrationConstants.Abscissa3[2]);
					break;
				case 4:
					for (int i = 0; i < LegendreIntegrationConstants.Abscissa4.Length; i++)
					{
						dSum	+= LegendreIntegrationConstants.Weight4[i]	* cFunc.GetValueAt(dStart + dB * LegendreIntegrationConstants.Abscissa4[i]);
					}
					break;
				case 5:
					for (int i = 0; i < LegendreIntegrationConstants.Abscissa5.Length; i++)
					{
						dSum	+= LegendreIntegrationConstants.Weight5[i]	* cFunc.GetValueAt(dStart + dB * LegendreIntegrationConstants.Abscissa5[i]);
					}
					break;
				case 6:
					for (int i = 0; i < LegendreIntegrationConstants.Abscissa6.Length; i++)
					{
						dSum	+= LegendreIntegrationConstants.Weight6[i]	* cFunc.GetValueAt(dStart + dB * LegendreIntegrationConstants.Abscissa6[i]);
					}
					break;
				case 8:
					for (int i = 0; i < LegendreIntegrationConstants.Abscissa8.Length; i++)
					{
						dSum	+= LegendreIntegrationConstants.Weight8[i]	* cFunc.GetValueAt(dStart + dB * LegendreIntegrationConstants.Abscissa8[i]);
					}
					break;
			}

			

			return dSum;
		}

		public static void GetAverageSeriesOld(IValueProvider cFunc, double[] daPiecesX, double[] daX, double[] daDestAvgY)
		{
			for (int i = 0; i < daDestAvgY.Length; i++)
			{
				daDestAvgY[i] = GetAverage(cFunc, daPiecesX, daX[i], daX[i+1]);
			}
		}

		/// <summary>
		/// Splits [dStart, dStop] at each break point inside it so that each piece is integrated
		/// over a smooth part; daPiecesX must be ascending and non-empty, and dStart == dStop
		/// divides by zero.
		/// </summary>
		public static double GetAverage(IValueProvider cFunc, double[] daPiecesX, double dStart, double dStop)
		{
			int lAnzStuetz = 3;

			double	dSum		= 0.0;

			if (dStart >= daPiecesX[daPiecesX.Length - 1] || dStop <= daPiecesX[0])
			{
				// weit rechts oder links ausserhalb des Intervals -> einfach Integrieren
				dSum = GetIntegral(cFunc, dStart, dStop, lAnzStuetz);
			}
			else
			{
				// Es müssen Stücke ausgespart werden
				int lMinIndex = -1;
				int lMaxIndex = -1;

				for (int i = 0; i < daPiecesX.Length; i++)
				{
					if (daPiecesX[i] > dStart)
					{
						lMinIndex = i;
						break;
					}
				}

				for (int i = daPiecesX.Length - 1; i >= 0; i--)
				{
					if (daPiecesX[i] < dStop)
					{
						lMaxIndex = i;
						break;
					}
				}

				if (lMaxIndex < lMinIndex)
				{
					// Das Interval [dStart, dStop] liegt vollständig zwischen zwei aufeinander folgenden Stützstellen -> einfach Integrieren
					dSum = GetIntegral(cFunc, dStart, dStop, lAnzStuetz);
				}
				else
				{
					// The piece from dStart to the first inner break and the piece from the last
					// inner break to dStop, then every full break-to-break piece between them.
					dSum += GetIntegral(cFunc, dStart, daPiecesX[lMinIndex], lAnzStuetz);
					dSum += GetIntegral(cFunc, daPiecesX[lMaxIndex], dStop, lAnzStuetz);

					for (int i = lMinIndex; i < lMaxIndex; i++)
					{
						dSum += GetIntegral(cFunc, daPiecesX[i], daPiecesX[i+1], lAnzStuetz);
					}
				}
			}

			return dSum / (dStop - dStart);
		}

		/// <summary>
		/// Integrate the function values over an vector either of 
		/// x-values to get an mean y-vector or from the y values for the integral of the y over the x-vector
		/// The output vector must have one less value than the x-vector
		/// </summary>
		/// <param name="cFunc"> Provider for the Function values over the x-vector</param>
		/// <param name="daPiecesX"> x values fixed for the input function. the integration cannot cover intervals containing one of those</param>
		/// <param name="daX"> x vector the return value is given for </param>
		/// <param name="bIntegralOnly"> if true the integral over x-vector is returned, otherwise the mean y-vector (full value / each subinterval length)</param>
		/// <param name="daDestIntY"> desired integral over daX or mean function vector</param>
		private static void CalculateAvgSeries(IValueArrayProvider cFunc, double[] daPiecesX, double[] daX, bool bIntegralOnly, double[] daDestIntY)
		{
			// Create the x - vector for the function values
			int lAnzStuetz = 3;
			// daX must be ascending with at least two values, and daDestIntY is added to, so it
			// must start zeroed.
			double dStart = daX[0];
			double dStop = daX[daX.Length - 1];
			double[] daXCalc;
			int[] calcInterval = new int[daX.Length - 1];
			double[] daMyX;
			int lAnzXValues = 0;
			int lMinIndex = -1;
			int lMaxIndex = -1;
			if (dStart >= daPiecesX[daPiecesX.Length - 1] || dStop <= daPiecesX[0])
			{
				// weit rechts oder links ausserhalb des Intervals -> einfach Integrieren
				lAnzXValues = (daX.Length - 1);
			}
			else
			{
				// Es müssen Stücke ausgespart werden
				for (int i = 0; i < daPiecesX.Length; i++)
				{
					if (daPiecesX[i] > dStart)
					{
						lMinIndex = i;
						break;
					}
				}

				for (int i = daPiecesX.Length - 1; i >= 0; i--)
				{
					if (daPiecesX[i] < dStop)
					{
						lMaxIndex = i;
						break;
					}
				}

				if (lMaxIndex < lMinIndex)
				{
					//Das Interval [dStart, dStop] liegt vollständig zwischen zwei aufeinander folgenden Stützstellen -> einfach Integrieren
					lAnzXValues = 1;
				}
				else
				{
					// kompletter Abstand minus: Die Intervalle, in denen Nullstellen der 2. Abl. liegen, werden in 2 Intervalle geteilt und damit zusätzliche Werte für die Berechnung benötigt
					lAnzXValues = 2 + lMaxIndex - lMinIndex;
				}
				// die 2 Punkttypen in Filtereinteilung und Mittelwertintervalle sind im [lMinIndex].. mehrfach berücksichtigt -> die doppelten Punkte entfernen
				lAnzXValues = lAnzXValues - 1 + daX.Length - 1;
			}
			// Three quadrature abscissas per sub-interval; daMyX holds the sub-interval
			// boundaries, so that sub-interval n spans daMyX[n]..daMyX[n+1].
			daXCalc = new double[lAnzXValues*lAnzStuetz];
			daMyX = new double[lAnzXValues + 1];

			// Definiton of interval
			// We want to calculate LineIntegralvalues for Each interval of the input Curve
			lAnzXValues = 0;
			daMyX[0] = daX[0]; 
			for(int k = 0; k < daX.Length -1; k++)
			{
				// Breaks are consumed in ascending order through lMinIndex, which only grows; an
				// interval with no remaining break inside it is integrated in one piece.
				if (lMinIndex == -1 || lMinIndex >= daPiecesX.Length || daX[k+1] <= daPiecesX[lMinIndex])
				{
					// Intervallstart ist größer ist als höchster StützPunkt des Filters

					// in der Funktion kann der Integrand für den ganzen Schritt berechnet werden
					for(int l = 0; l < lAnzStuetz; l++)
					{
						daXCalc[lAnzXValues] = daX[k] + LegendreIntegrationConstants.Abscissa3[l] * (daX[k+1]-daX[k]);
						 lAnzXValues++;
					}
					// Once three abscissas have been written, lAnzXValues/3 is the count of
					// finished sub-intervals, which also indexes the end boundary.
					daMyX[lAnzXValues / lAnzStuetz] = daX[k+1]; // fix Intervall Ende
					calcInterval[k] += 1;
				}
				else
				{
					// Der Intervallanfang liegt unterfalb eines Filterstuetzpunktes, der in den Weg des Lesers liegt
					// die 1. Schrittweite endet am Filterstuetzpunkt
					for(int l = 0; l < lAnzStuetz; l++)
					{
						daXCalc[lAnzXValues] = daX[k] + LegendreIntegrationConstants.Abscissa3[l] * (daPiecesX[lMinIndex]-daX[k]);
						lAnzXValues++;
					}
					daMyX[lAnzXValues / lAnzStuetz] = daPiecesX[lMinIndex]; // fix Filterstuetzpunkt
					calcInterval[k] += 1;

					// in der Funktion kann der Integrand für den ganzen Schritt berechnet werden
					// alle Schritte ab "einem" Filterstuetzpunkt zum nächsten
					while (lMinIndex + 1 < daPiecesX.Length && daPiecesX[lMinIndex + 1] < daX[k + 1])
					{
						for(int l = 0; l < lAnzStuetz; l++)
						{
							daXCalc[lAnzXValues] = daPiecesX[lMinIndex] + LegendreIntegrationConstants.Abscissa3[l] * (daPiecesX[lMinIndex+1]-daPiecesX[lMinIndex]);
							lAnzXValues++;
						}
					daMyX[lAnzXValues / lAnzStuetz] = daPiecesX[lMinIndex + 1]; // fix nächster Filterstuetzpunkt
						calcInterval[k] += 1;
						lMinIndex++;
					}

					// die letzte Schrittweite ist eventuell kürzer, als die im Integral
					for(int l = 0; l < lAnzStuetz; l++)
					{
						daXCalc[lAnzXValues] = daPiecesX[lMinIndex] + LegendreIntegrationConstants.Abscissa3[l] * (daX[k+1]-daPiecesX[lMinIndex]);
						lAnzXValues++;
					}
					daMyX[lAnzXValues / lAnzStuetz] = daX[k+1]; // fix Intervall Ende
					calcInterval[k]++;
					
					lMinIndex++;
					// End of the calculations for the current intervall
				}
				// loop to the next intervall
			}

			// Get the Function Values
			double[] daYCalc = cFunc.GetValueArray(daXCalc);

			// Integrate them
			lAnzXValues = 0;
			int currInterval = 0;

			while(currInterval < daX.Length - 1)
			{
				for(int i = 0; i < calcInterval[currInterval]; i++)
				{

					// Iterate Interval
					double dSum = 0;
					for(int k = 0; k < lAnzStuetz; k++)
					{
						// interate or step for the subintervals
						dSum += LegendreIntegrationConstants.Weight3[k] * daYCalc[lAnzXValues];
						lAnzXValues++;
					}

					// Weights times width: the width comes from the two boundaries of the
					// sub-interval just summed, read at lAnzXValues/3 and one before it.
					daDestIntY[currInterval] = daDestIntY[currInterval] + dSum * (daMyX[lAnzXValues / lAnzStuetz] -daMyX[(lAnzXValues - lAnzStuetz) / lAnzStuetz]);
				}

				// in case of mean value divide by length
				if (!bIntegralOnly)
					daDestIntY[currInterval] = daDestIntY[currInterval] / (daX[currInterval + 1]-daX[currInterval]);

				currInterval++;

			}

		}

		/// <summary>
		/// Calculate the average vector to a given values
		/// </summary>
		/// <param name="cFunc"></param>
		/// <param name="daPiecesX"></param>
		/// <param name="daX"></param>
		/// <param name="daDestAvgY"></param>
		public static void GetAverageSeries(IValueArrayProvider cFunc, double[] daPiecesX, double[] daX, double[] daDestAvgY)
		{
			CalculateAvgSeries(cFunc, daPiecesX, daX, false, daDestAvgY);
		}

		/// <summary>
		/// Calculate the integral over daX given values
		/// </summary>
		/// <param name="cFunc"></param>
		/// <param name="daPiecesX"></param>
		/// <param name="daX"></param>
		/// <param name="daDestIntY"></param> 
		public static void GetIntegralSeries(IValueArrayProvider cFunc, double[] daPiecesX, double[] daX, double[] daDestIntY)
		{
			CalculateAvgSeries(cFunc, daPiecesX, daX, true, daDestIntY);
		}

	}
}
