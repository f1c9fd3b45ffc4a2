/*
 * Provides table-based sine and cosine and a numeric J1 routine. Each table class builds a float
 * array sampled at a given spacing over slightly more than [-π, π]. Sin or Cos then rounds the
 * angle to the nearest sample, first reducing angles outside [-π, π] by a whole number of turns.
 * Functions.BesselJ1 uses a rational form for |x| below 8 and a cosine and sine form in 8/|x|
 * above that.
 */
using System;
using ALSAZO.Base;

namespace ALSAZO.Math
{  
  public class SinLookUpTableFloat
  {
    /// <summary>
    /// Entry i holds sin((i - offset) times precision). With precision 0.00005: offset 62833, 20000
    /// points per radian and 125666 entries; π maps to index 125665, the last one, and -π maps to
    /// 1.
    /// </summary>
    public static void CreateSinLookUpTableFloat(double dPrecisionInRad, out float[] faTable, out int lArrayOffset, out int lPointsPerRad, out double dAbsLimit)
    {
      dAbsLimit = System.Math.PI;
      lArrayOffset = (int)System.Math.Ceiling(System.Math.PI/dPrecisionInRad) + 1;
      lPointsPerRad = (int)System.Math.Round(1.0 / dPrecisionInRad);
      int lArrayLength = 2 * lArrayOffset;
      faTable = new float[lArrayLength];
      for (int i = 0; i < lArrayLength; i++)
      {
        faTable[i] = (float)System.Math.Sin((i - lArrayOffset) * dPrecisionInRad);
      }
    }

    private SinLookUpTableFloat()
    {
    }
    
    public SinLookUpTableFloat(double dPrecisionInRad)
    {
      CreateSinLookUpTableFloat(dPrecisionInRad, out _lookUpData, out _arrayBias, out _pointsPerRad, out _absLimit);
    }

    public float Sin(double dAngleInRad)
    {
      int dIndex;
      // Beyond ±π, subtracting the nearest multiple of 2π brings the angle into [-π, π]; 4 rad
      // becomes about -2.283, which is index offset minus 45664.
      if ((dAngleInRad > _absLimit) || (dAngleInRad < -_absLimit)) 
      {
        // fix for remainder calculations
        dIndex = _arrayBias + (int)System.Math.Round(_pointsPerRad*(dAngleInRad - d2PI*System.Math.Round(dAngleInRad*dInv2PI)));
      }
      else 
      {
        // no range check is done to increase performance
        dIndex = _arrayBias + (int)System.Math.Round(dAngleInRad*_pointsPerRad);
      }

      return _lookUpData[dIndex];
    }

    private const double d2PI = System.Math.PI*2;
    private const double dInv2PI = 1.0/d2PI;
    private int _arrayBias;
    private int _pointsPerRad;
    private double _absLimit;
    private float[] _lookUpData;
    
    /// <summary>
    /// Compares against System.Math.Sin on 10 million random angles in [-10, 10) and keeps the
    /// largest absolute difference in l_Error.
    /// </summary>
    private static void Test()
    {
      SinLookUpTableFloat x = new SinLookUpTableFloat(0.00005);
      double l_Error = 0;
      Random random = new Random();
      int ctr = 0;

      while (ctr < 10000000)
      {
        double dAngle = 20 * random.NextDouble() - 10;
        
        l_Error = System.Math.Max(System.Math.Abs(System.Math.Sin(dAngle) - x.Sin(dAngle)), l_Error);
        
        ctr++;
      }
    }
  }

  /// <summary>
  /// Same layout and lookup as SinLookUpTableFloat, holding cosine samples instead.
  /// </summary>
  public class CosLookUpTableFloat
  {
    public static void CreateCosLookUpTableFloat(double dPrecisionInRad, out float[] faTable, out int lArrayOffset, out int lPointsPerRad, out double dAbsLimit)
    {
      dAbsLimit = System.Math.PI;
      lArrayOffset = (int)System.Math.Ceiling(System.Math.PI/dPrecisionInRad) + 1;
      lPointsPerRad = (int)System.Math.Round(1.0 / dPrecisionInRad);
      int lArrayLength = 2 * lArrayOffset;
      faTable = new float[lArrayLength];
      for (int i = 0; i < lArrayLength; i++)
      {
        faTable[i] = (float)System.Math.Cos((i - lArrayOffset) * dPrecisionInRad);
      }
    }

    private CosLookUpTableFloat()
    {
    }
    
    public CosLookUpTableFloat(double dPrecisionInRad)
    {
      CreateCosLookUpTableFloat(dPrecisionInRad, out _lookUpData, out _arrayBias, out _pointsPerRad, out _absLimit);
    }

    public float Cos(double dAngleInRad)
    {
      int dIndex;
      if ((dAngleInRad > _absLimit) || (dAngleInRad < -_absLimit)) 
      {
        // fix for remainder calculations
        dIndex = _arrayBias + (int)System.Math.Round(_pointsPerRad*(dAngleInRad - d2PI*System.Math.Round(dAngleInRad*dInv2PI)));
      }
      else 
      {
        // no range check is done to increase performance
        dIndex = _arrayBias + (int)System.Math.Round(dAngleInRad*_pointsPerRad);
      }

      return _lookUpData[dIndex];
    }

    private const double d2PI = System.Math.PI*2;
    private const double dInv2PI = 1.0/d2PI;
    private int _arrayBias;
    private int _pointsPerRad;
    private double _absLimit;
    private float[] _lookUpData;
    
    private static void Test()
    {
      CosLookUpTableFloat x = new CosLookUpTableFloat(0.00005);
      double l_Error = 0;
      Random random = new Random();
      int ctr = 0;

      while (ctr < 10000000)
      {
        double dAngle = 20 * random.NextDouble() - 10;
        
        l_Error = System.Math.Max(System.Math.Abs(System.Math.Cos(dAngle) - x.Cos(dAngle)), l_Error);
        
        ctr++;
      }
    }
  }

	public class Functions
	{
    public static double BesselJ1(double x)
    {
      double pJ1;
      float fAbsX = (float)System.Math.Abs(x);
      // Below 8 the leading factor x carries the sign, so only the other branch needs the explicit
      // flip. |x| is held as float, so the branch choice and the large-argument terms use its
      // single-precision value.
      if (fAbsX < 8)
      {
        double y = x*x;
        pJ1=x*(7.2362614232e10+y*
          (-7.895059235e9+y*(2.423968531e8+y*(-2.972611439e6+y*(15704.4826+y*-30.16036606)))))/
          (1.44725228442e11+y*(2.300535178e9+y*(1.858330474e7+y*(99447.43394+y*(376.9991397+y*1)))));
      }
      else
      {
        // Here z = 8/|x| and its square feed two polynomials that scale a cosine and a sine of |x|
        // shifted by a fixed phase.
        float z = 8.0f/fAbsX;
        double y2 = z*z;
        double xx=fAbsX-2.356194491;
        pJ1=System.Math.Sqrt(0.636619772/fAbsX)*(System.Math.Cos(xx)*
          (1+y2*(0.00183105+y2*(-3.516396496e-05+y2*(2.457520174e-06+y2*-2.40337019e-07))))-z*System.Math.Sin(xx)*
          (0.04687499995+y2*(-0.0002002690873+y2*(8.449199096e-06+y2*(-8.8228987e-07+y2*1.05787412e-07)))));
        // J1 is odd; this form used |x|, so the sign of x is put back here.
        if (x<0.0) pJ1 = -pJ1;
      }
      return pJ1;
    }	
	}
}
