#region Using

using System;

#endregion

namespace ALSAZO.Math
{
	/// <summary>
	/// Konvertiert 1D-Koordinaten zwischen realem und virtuellem Maßstab, d.h. vorzugsweise 
	/// zwischen physikalischen Größen wie Frequenzen, Pegeln u.ä. und Bildschirmkoordinaten.
	/// </summary>
    public class Scale1D
    {
		/// <summary>
		/// Until SetScaling runs (parameterless ctor), all fields stay zero, so every coordinate
		/// conversion returns the real or virtual start, i.e. 0.
		/// </summary>
		private double _sizeReal, _startReal, _sizeVirtual, _startVirtual;
		private double _factorRFromV, _factorVFromR;

		/// <summary>
		/// Ctor, anschließend muß mit SetScaling die Konvertierung eingestellt werden!
		/// </summary>
		public Scale1D()
		{
		}

		/// <summary>
		/// Ctor
		/// </summary>
		/// <param name="dStartVirtual">Wert auf virtueller Skala am Anfang des Intervalls</param>
		/// <param name="dSizeVirtual">Größe der virtuellen Skala</param>
		/// <param name="dStartReal">Wert auf Realskala am Anfang des Intervalls</param>
		/// <param name="dSizeReal">Größe der Realskala</param>
		public Scale1D(double dStartVirtual, double dSizeVirtual, double dStartReal, double dSizeReal)
		{
			SetScaling(dStartVirtual, dSizeVirtual, dStartReal, dSizeReal);
		}

		/// <summary>
		/// Realskalierung einstellen
		/// </summary>
		/// <param name="dStartVirtual">Wert auf virtueller Skala am Anfang des Intervalls</param>
		/// <param name="dSizeVirtual">Größe der virtuellen Skala</param>
		/// <param name="dStartReal">Wert auf Realskala am Anfang des Intervalls</param>
		/// <param name="dSizeReal">Größe der Realskala</param>
		public void SetScaling(double dStartVirtual, double dSizeVirtual, double dStartReal, double dSizeReal)
		{
			_sizeReal = dSizeReal;
			_startReal = dStartReal;
			_sizeVirtual = dSizeVirtual;
			_startVirtual = dStartVirtual;

			// Both factors are computed once here so the conversions need no division; a zero size
			// on either scale yields an infinite or NaN factor in double arithmetic instead of an
			// exception.
			_factorRFromV = _sizeReal / _sizeVirtual;
			_factorVFromR = _sizeVirtual / _sizeReal;
		}

		/// <summary>
		/// Virtuelle in reale Koordinate umrechnen
		/// </summary>
		/// <param name="dVirtualCoord">virtuelle Koordinate</param>
		/// <returns>reale Koordinate</returns>
		public double RealCoordFromVirtual(double dVirtualCoord)
		{
			// Example: virtual 0..800 mapped to real 20..20020 gives factor 25, so virtual 400
			// becomes 20 + 25*400 = 10020.
			return _startReal + _factorRFromV * (dVirtualCoord - _startVirtual);
		}

		/// <summary>
		/// Virtuelle in reale Länge umrechnen
		/// </summary>
		/// <param name="dVirtualLength">virtuelle Länge</param>
		/// <returns>reale Länge</returns>
		public double RealLengthFromVirtual(double dVirtualLength)
		{
			// Lengths carry no offset, only the factor, so a length converts the same anywhere on
			// the scale.
			return _factorRFromV * dVirtualLength;
		}

		/// <summary>
		/// Reale in virtuelle Koordinate umrechnen
		/// </summary>
		/// <param name="dRealCoord">reale Koordinate</param>
		/// <returns>virtuelle Koordinate</returns>
		public double VirtualCoordFromReal(double dRealCoord)
		{
			// Exact inverse of RealCoordFromVirtual: real 10020 on the scale above maps back to 0
			// + 0.04*10000 = 400.
			return _startVirtual + _factorVFromR * (dRealCoord - _startReal);
		}

		/// <summary>
		/// Reale in virtuelle Länge umrechnen
		/// </summary>
		/// <param name="dRealLength">reale Länge</param>
		/// <returns>virtuelle Länge</returns>
		public double VirtualLengthFromReal(double dRealLength)
		{
			return _factorVFromR * dRealLength;
		}
    }
}
