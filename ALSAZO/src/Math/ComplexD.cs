/*
 * A mutable complex number made of two doubles. The arithmetic operators read both parts through
 * the indexer and return new instances, while Set, SetZero, Conjugate and the polar setters change
 * this instance in place. Polar form is read through Magnitude, Phase and Level and written
 * through SetMagPhs and SetLvlPhs, where Level is in decibels.
 */
using System;
using ALSAZO.Math;

namespace ALSAZO.Math
{
	public class ComplexD
	{
		private double _realPart, _imagPart;

		//*** constructors ***
		public ComplexD() { }

		public ComplexD(double dReal, double dImag)
		{
			_realPart = dReal;
			_imagPart = dImag;
		}

		public ComplexD Copy()
		{
			return new ComplexD(_realPart, _imagPart);
		}

		public double Real 
		{
			get {return _realPart;} 
			set {_realPart = value;}
		}
		public double Imag
		{
			get {return _imagPart;} 
			set {_imagPart = value;}
		}		
		
		public void Set(double dReal, double dImag)
		{
			_realPart = dReal;
			_imagPart = dImag;
		}

		public void SetZero()
		{
			_realPart = 0;
			_imagPart = 0;
		}		
		
		/// <summary>
		/// Index 0 selects the real part; every other index, negative ones included, selects the
		/// imaginary part.
		/// </summary>
		public double this[int iIndex]
		{
			get 
			{
				if(iIndex == 0) return _realPart;
				else return _imagPart;
			}
			set 
			{
				if(iIndex == 0) _realPart = value;
				else _imagPart = value;
			}
		}

		//*** operators ***
		public static ComplexD operator+(ComplexD cA, ComplexD cB)
		{
			return new ComplexD(cA[0] + cB[0], cA[1] + cB[1]);
		}

		public static ComplexD operator-(ComplexD cA, ComplexD cB)
		{
			return new ComplexD(cA[0] - cB[0], cA[1] - cB[1]);
		}

		public static ComplexD operator*(ComplexD cA, ComplexD cB)
		{
			return new ComplexD( cA[0]*cB[0] - cA[1]*cB[1], cA[1]*cB[0] + cA[0]*cB[1]);
		}

		public static ComplexD operator*(double dFactor, ComplexD cCplx)
		{
			return new ComplexD(dFactor*cCplx[0], dFactor*cCplx[1]);
		}

		public static ComplexD operator*(ComplexD cCplx, double dFactor)
		{
			return new ComplexD(dFactor*cCplx[0], dFactor*cCplx[1]);
		}

		public static ComplexD operator/(ComplexD cA, ComplexD cB)
		{
			// Multiplies cA by the conjugate of cB and scales by 1/|cB|². For example,
			// (1+2i)/(1+1i) gives |cB|²=2 and product (3,1), so the result is (1.5,0.5). A zero
			// divisor throws nothing and yields infinities or NaN.
			return (1/(cB[0]*cB[0]+cB[1]*cB[1])) * new ComplexD(cA[0]*cB[0]+cA[1]*cB[1], cA[1]*cB[0]-cA[0]*cB[1]);
		}
		
		public static ComplexD operator/(double dNumerator, ComplexD cCplx)
		{
			// Computes d·conj(c)/|c|². For example, 2/(0+1i) gives 2·(0,-1)/1 = (0,-2).
			return (dNumerator /(cCplx[0]*cCplx[0]+cCplx[1]*cCplx[1])) * new ComplexD(cCplx[0], -cCplx[1]);
		}		

		public static ComplexD operator/(ComplexD cCplx, double dDenominator)		
		{
			return (1/dDenominator) * new ComplexD(cCplx[0], cCplx[1]);
		}	
		
		public static bool operator==(ComplexD cA, ComplexD cB)
		{
			// Exact floating-point comparison of both parts with no tolerance.
			return (cA[0] == cB[0]) && (cA[1] == cB[1]);
		}

		public static bool operator!=(ComplexD cA, ComplexD cB)
		{
			return !(cA == cB);
		}

		//*** InlineProperties ***  
		public void Conjugate()
		{
			_imagPart = -_imagPart;
		}

		public ComplexD GetConjugate()
		{
			return new ComplexD(_realPart, -_imagPart);
		}		

		public double Magnitude
		{
			get {return System.Math.Sqrt(_realPart * _realPart + _imagPart * _imagPart);}
		}
		
		/// <summary>
		/// Returns an angle in (-π, π]. The axes are handled first so Atan never divides by a zero
		/// real part, and zero itself returns π/2. In the left half-plane, π is added or
		/// subtracted, so (-1,1) gives -π/4+π = 3π/4.
		/// </summary>
		private double CalculatePhase()
		{
			if(_realPart == 0.0) 
			{
				if(_imagPart < 0.0) return -System.Math.PI/2;
				else return  System.Math.PI/2;
			}
			else if(_imagPart == 0.0)
			{
				if(_realPart < 0.0) return System.Math.PI;
				else return 0.0;
			}
			else if (_realPart > 0.0) return System.Math.Atan(_imagPart / _realPart);
			else 
			{
				if(_imagPart > 0.0) return (System.Math.PI + System.Math.Atan(_imagPart / _realPart));
				else return (-System.Math.PI + System.Math.Atan(_imagPart / _realPart));
			}
		
		}
		
		public double Phase
		{
			get {return CalculatePhase();}
		}
			
		public void SetMagPhs(double dMag, double dPhs)
		{
			_realPart = dMag * System.Math.Cos(dPhs);
			_imagPart = dMag * System.Math.Sin(dPhs);
		}
		
		public double Level
		{
			// Equals 20·log10(Magnitude); zero gives negative infinity.
			get {return (10 * System.Math.Log10(_realPart*_realPart + _imagPart*_imagPart));}
		}
		
		public void SetLvlPhs(double dLvl, double dPhs)
		{
			// Inverts Level: 20 dB becomes magnitude 10^(20/20) = 10.
			SetMagPhs(System.Math.Pow(10, dLvl/20), dPhs);
		}

	}
}
