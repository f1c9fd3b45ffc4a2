/*
 * Describes a grid of meridian and parallel angles, numbers its points, and maps any direction to
 * the four surrounding grid points with bilinear weights. ResolutionDescriptor holds four
 * settings: symmetry, the front-half flag and the two step sizes. Any setter marks a cached index
 * table stale, and RefreshList rebuilds it before GetAngleList, GetPointFromMerPar or
 * GetInterpolatedPoint read it. Symmetry limits the meridian range that is stored, and
 * GetInterpolatedPoint folds incoming meridian angles into that range first. The settings
 * round-trip through SaveToTarget and LoadFromSource in a versioned segment, while the static
 * helpers turn a vector into theta and phi and those angles into fixed-step indices and fractions.
 */
using System;
using ALSAZO.Base;

namespace ALSAZO.Math
{
	public class Balloon
  {
    /// <summary>
    /// Persisted files do not use these numbers; SaveToTarget and LoadFromSource map each member to
    /// their own code, so both switches must change together with this list.
    /// </summary>
    public enum Symmetry : int
    {    
      None = 0,
      Vertical = 1,     
      Horizontal = 2,
      Quarter = 3,
      Axial = 4
    };

    /// <summary>
    /// Private, so Balloon cannot be created from outside; it is used through its nested type and
    /// static methods.
    /// </summary>
    private Balloon()
    {
    }
    
    /// <summary>
    /// Grid settings plus a lazily built table that numbers each distinct grid point; the table is
    /// valid only while _recalcList is false.
    /// </summary>
    public class ResolutionDescriptor : 
      ALSAZO.Base.Interfaces.ISaveable,
      ALSAZO.Base.Interfaces.ILoadable,
      ALSAZO.Base.Interfaces.ICopyDeepProvider
    {      
      /// <summary>
      /// Step sizes in degrees; both default to 5.
      /// </summary>
      double _parallelsResolutionDeg = 5;
      double _meridiansResolutionDeg = 5;
      bool _isFrontHalfOnly;
      Symmetry _symmetry;
      /// <summary>
      /// Dirty flag: true at construction and after any setter or load, so the first table read
      /// builds the caches.
      /// </summary>
      bool _recalcList = true;
      /// <summary>
      /// _parallelsCache[k] and _meridiansCache[k] give the parallel and meridian step numbers of
      /// point k; _points[m, p] maps back to k, or to -1 for pole entries merged into meridian 0.
      /// </summary>
      short[] _parallelsCache;
      short[] _meridiansCache;
      int[,] _points;

      public ResolutionDescriptor()
      {
      }

      /// <summary>
      /// Assigns fields directly; _recalcList is already true from its initializer, so the table is
      /// still built on first use.
      /// </summary>
      public ResolutionDescriptor(Balloon.Symmetry eSymmetry, bool bFrontHalfOnly, double dMerResDeg, double dParResDeg)
      {
        _symmetry = eSymmetry;
        _isFrontHalfOnly = bFrontHalfOnly;
        _meridiansResolutionDeg = dMerResDeg;
        _parallelsResolutionDeg = dParResDeg;
      }

      /// <summary>
      /// Returns the string fetched by aa.cv for each defined symmetry; any value outside the enum
      /// falls to the default entry.
      /// </summary>
      public static string GetSymmetryLabel(Balloon.Symmetry eSymmetry)
      {
        switch(eSymmetry)
        {
        case Symmetry.Axial:
          return aa.cv(35075);
        case Symmetry.Quarter:
          return aa.cv(35081);
        case Symmetry.Horizontal:
          return aa.cv(35089);
        case Symmetry.Vertical:
          return aa.cv(35098);
        case Symmetry.None:
          return aa.cv(35173);
        default:
          return aa.cv(35176);
        }
      }

      /// <summary>
      /// Writes through the target's property setters, so the target's cache is marked stale and
      /// rebuilt from the copied settings rather than shared.
      /// </summary>
      public void CopyDeepTo(ResolutionDescriptor cNew)
      {
        cNew.MerRes = _meridiansResolutionDeg;
        cNew.ParRes = _parallelsResolutionDeg;
        cNew.FrontHalfOnly = _isFrontHalfOnly;
        cNew.Symmetry = _symmetry;
      }

      /// <summary>
      /// New instance with the same settings; its table is built on its own first use.
      /// </summary>
      public ResolutionDescriptor CopyDeep()
      {
        ResolutionDescriptor cNew = new ResolutionDescriptor();
        CopyDeepTo(cNew);
        return cNew;
      }

      public double ParRes
      {
        get
        {
          return _parallelsResolutionDeg;
        }

        set
        {
          _recalcList = true;
          _parallelsResolutionDeg = value;
        }
      }

      public double MerRes
      {
        get
        {
          return _meridiansResolutionDeg;
        }

        set
        {
          _recalcList = true;
          _meridiansResolutionDeg = value;
        }
      }

      public bool FrontHalfOnly
      {
        get
        {
          return _isFrontHalfOnly;
        }

        set
        {
          _recalcList = true;
          _isFrontHalfOnly = value;
        }
      }

      public Symmetry Symmetry
      {
        get
        {
          return _symmetry;
        }

        set
        {
          _recalcList = true;
          _symmetry = value;
        }
      }

      /// <summary>
      /// Counts stored meridians for the current symmetry. None covers 360 degrees with no closing
      /// point, because 360 wraps onto 0; the mirrored cases keep both ends of their range. With
      /// 5-degree steps: None 72, Vertical or Horizontal 37, Quarter 19, Axial 1. The division
      /// truncates, so a step that does not divide the range drops the partial step (7 degrees with
      /// None gives 51). A value outside the enum gives 0.
      /// </summary>
      public int GetMerPoints()
      {
        int num;
        double meridiansResolutionDeg = _meridiansResolutionDeg;
        double value = meridiansResolutionDeg;
        switch(Symmetry)
        {
        case Symmetry.None:
          num = (int) (360.0 / value);
          break;
        case Symmetry.Vertical:
        case Symmetry.Horizontal:
            num = (int) (180.0 / value) + 1;
          break;
        case Symmetry.Quarter:
            num = (int) (90.0 / value) + 1;
          break;
        case Symmetry.Axial:
          num = 1;
          break;
        default:
          num = 0;
          break;
        }
        return num;
      }

      /// <summary>
      /// Parallels run from 0 to 180 degrees inclusive, or only to 90 with FrontHalfOnly; with
      /// 5-degree steps that is 37 or 19.
      /// </summary>
      public int GetParPoints()
      {
        double parallelsResolutionDeg = _parallelsResolutionDeg;
        double value = parallelsResolutionDeg;
        int num = (int) (180.0 / value) + 1;
        if (_isFrontHalfOnly)
        {
          num = (int) (90.0 / value) + 1;
        }
        return num;
      }

      /// <summary>
      /// Grid size minus pole duplicates. Every meridian shares the point at parallel 0 and, for
      /// the full range, the one at the last parallel, and each pole keeps one copy. With None and
      /// 10-degree steps: 36 times 19 is 684, minus 2 times 35 gives 614. Front half gives 36 times
      /// 10 minus 35, which is 325. This count must match what RefreshList numbers.
      /// </summary>
      public int GetPoints()
      {
        int parPoints = GetParPoints();
        int merPoints = GetMerPoints();
        int num = parPoints * merPoints;

        if (!_isFrontHalfOnly)
          return num - 2 * (merPoints - 1);
        else
          return num - (merPoints - 1);
      }

      /// <summary>
      /// Rebuilds only when stale. Points are numbered meridian by meridian with parallels inner,
      /// so meridian 0 owns both poles and later meridians start at their second parallel; the
      /// final index equals GetPoints(). Step numbers are stored as short.
      /// </summary>
      void RefreshList()
      {
        if (!_recalcList)
        {
          return ;
        }

        int index = 0;
        int points = GetPoints();
        int merPoints = GetMerPoints();
        int parPoints = GetParPoints();
        _parallelsCache = new short[points];
        _meridiansCache = new short[points];
        _points = new int[merPoints, parPoints];

        for (int m = 0; m < merPoints; ++m)
        {
          for (int p = 0; p < parPoints; ++p)
          {
            bool duplicate = false;

            // this checks for duplicated points because of symmetry
            if (p == 0 && m > 0)
              duplicate = true;

            // The far pole exists only for the full parallel range; with FrontHalfOnly the last
            // parallel is an ordinary ring.
            if (p == parPoints - 1 && m > 0 && !_isFrontHalfOnly)
              duplicate = true;

            if (!duplicate)
            {
              _parallelsCache[index] = (short) p;
              _meridiansCache[index] = (short) m;
              _points[m, p] = index;
              ++index;
            }
            else
            {
              _points[m, p] = -1;
            }
          }
        }

        _recalcList = false;
      }

      /// <summary>
      /// Returns fresh copies of step numbers, not angles, so callers cannot alter the cache.
      /// </summary>
      public void GetAngleList(out short[] laAnglePar, out short[] laAngleMer)
      {
        RefreshList();
        int count = _meridiansCache.Length;
        laAnglePar = new short[count];
        laAngleMer = new short[count];

        for (int i = 0; i < count; ++i)
        {
          laAnglePar[i] = _parallelsCache[i];
          laAngleMer[i] = _meridiansCache[i];
        }
      }

      public void GetAngleList(out double[] daAngleParRad, out double[] daAngleMerRad)
      {
        RefreshList();
        int count = _meridiansCache.Length;
        daAngleParRad = new double[count];
        daAngleMerRad = new double[count];

        for (int i = 0; i < count; ++i)
        {
          // Angle is step number times step size, converted to radians.
          daAngleParRad[i] = System.Math.PI / 180 * _parallelsCache[i] * _parallelsResolutionDeg;

          // Horizontal meridians start at π/2, matching the shift GetInterpolatedPoint subtracts;
          // with 10-degree steps meridian 3 is 120 degrees.
          if (_symmetry == Symmetry.Horizontal)
          {
            daAngleMerRad[i] = System.Math.PI / 2 + System.Math.PI / 180 * _meridiansCache[i] * _meridiansResolutionDeg;
          }
          else
          {
            daAngleMerRad[i] = System.Math.PI / 180 * _meridiansCache[i] * _meridiansResolutionDeg;
          }
        }
      }

      /// <summary>
      /// Poles are stored only under meridian 0 (other meridians hold -1 there), so pole lookups
      /// are redirected to it. Indices outside the grid make the array access throw
      /// IndexOutOfRangeException.
      /// </summary>
      public int GetPointFromMerPar(int iMer, int iPar)
      {
        RefreshList();

        if (iPar == 0 || (iPar == GetParPoints() - 1 && !_isFrontHalfOnly))
        {
          iMer = 0;
        }

        return _points[iMer, iPar];
      }

      /// <summary>
      /// Returns -1 with zero-filled arrays when the parallel lies beyond the stored front half.
      /// Otherwise it returns 0 with four point indices and bilinear weights that sum to 1.
      /// </summary>
      public int GetInterpolatedPoint(double dMerRad, double dParRad, out int[] laPoints, out double[] daWeights)
      {
        double merPos;
        double dd;
        double x;
        double dx;
        int i, j, i2, j2;

        laPoints = new int[4];
        daWeights = new double[4];

        if (_isFrontHalfOnly && dParRad > System.Math.PI / 2)
        {
          return -1;
        }
            
        // Folds the meridian angle into the range stored for the symmetry.
        switch (_symmetry)
        {
        case Symmetry.Axial:
          dMerRad = 0.0;
          break;

        case Symmetry.Quarter:
          // Quarter mirrors each quadrant onto the first: 100 degrees becomes 80, and 200 becomes
          // 20.
          if (dMerRad >= 4.71238898038469)
            dMerRad = (2 * System.Math.PI - dMerRad);
          else if (dMerRad >= System.Math.PI)
            dMerRad -= System.Math.PI;
          else if (dMerRad >= System.Math.PI / 2)
            dMerRad = (System.Math.PI - dMerRad);
          break;

        // Vertical mirrors the upper half: 270 degrees becomes 90.
        case Symmetry.Vertical:
          if (dMerRad >= System.Math.PI)
            dMerRad = (2 * System.Math.PI - dMerRad);
          break;

        case Symmetry.Horizontal:
          // A parallel at 0, or within 0.0001 rad of 2π, is treated as the pole, and its lookups
          // go to meridian 0 anyway.
          if (System.Math.Abs(dParRad) < 0.0001 ||
            System.Math.Abs(dParRad - 2 * System.Math.PI) < 0.0001)
          {
            dMerRad = 0.0;          
          }
          else
          {
            // Otherwise the angle is measured from π/2 and folded into [0, π]: 60 degrees becomes
            // 30, and 300 degrees gives 210 and then 150.
            dMerRad = dMerRad - System.Math.PI / 2;
            if (dMerRad < 0.0)
              dMerRad = -dMerRad;
            else if (dMerRad >= System.Math.PI)
              dMerRad = (2 * System.Math.PI - dMerRad);
          }
          break;

        case Symmetry.None:
          break;
        }

        // Converts to fractional step units; the modulo wraps a value at or past the meridian
        // count back to the start.
        merPos = (dMerRad/(System.Math.PI / 180 * _meridiansResolutionDeg))%GetMerPoints();
        i = (int) System.Math.Floor(merPos);
        // The ceiling is also taken modulo the count, so with None the cell past the last meridian
        // closes onto meridian 0; a whole-number merPos makes i and i2 equal.
        i2 = (int) System.Math.Ceiling(merPos) % GetMerPoints();

        dd = (dParRad/(System.Math.PI / 180 * _parallelsResolutionDeg));
        j = (int) System.Math.Floor(dd);
        // Parallels do not wrap; a whole-number position gives j equal to j2.
        j2 = (int) System.Math.Ceiling(dd);

        laPoints[0] = GetPointFromMerPar(i, j);
        laPoints[1] = GetPointFromMerPar(i, j2);
        laPoints[2] = GetPointFromMerPar(i2, j);
        laPoints[3] = GetPointFromMerPar(i2, j2);

        // Worked case with 10-degree steps and no symmetry: meridian 15 degrees gives merPos 1.5,
        // i 1, i2 2 and x 0.5. Parallel 12.5 degrees gives dd 1.25, j 1, j2 2 and dx 0.25. The
        // weights are 0.375, 0.125, 0.375 and 0.125.
        dx = dd - j;
        x = merPos - i;

        daWeights[0] = (1.0 - x)*(1.0 - dx);
        daWeights[1] = (1.0 - x)*dx;
        daWeights[2] = x*(1.0 - dx);
        daWeights[3] = x*dx;

        return 0;
      }

      /// <summary>
      /// Compares the four settings with exact double equality; cached tables are not compared. A
      /// null argument throws NullReferenceException.
      /// </summary>
      public bool EqualTo(ResolutionDescriptor cBallRes)
      {
        if (cBallRes.MerRes != _meridiansResolutionDeg)
        {
          return false;
        }

        if (cBallRes.ParRes != _parallelsResolutionDeg)
        {
          return false;
        }

        if (cBallRes.FrontHalfOnly != _isFrontHalfOnly)
        {
          return false;
        }

        if (cBallRes.Symmetry != _symmetry)
        {
          return false;
        }

        return true;
      }

      /// <summary>
      /// Payload inside the segment opened and closed by cSegHead: two zero Int16 version fields,
      /// the symmetry code, a flags word with bit 0 for FrontHalfOnly, then the meridian and
      /// parallel step sizes as doubles.
      /// </summary>
      public void SaveToTarget(ALSAZO.Base.MemoryStream.ISaveTarget cTarget)
      {
        ALSAZO.Base.MemoryStream.SaveSegment32 cSegHead = new ALSAZO.Base.MemoryStream.SaveSegment32(cTarget);
        cSegHead.Open();
        cTarget.PutInt16(0);
        cTarget.PutInt16(0);

        int nVal = -1;

        // A symmetry outside the enum is written as -1, which LoadFromSource does not map, so the
        // reader's symmetry stays unchanged.
        switch(_symmetry)
        {
        case Symmetry.Axial:
          nVal = 0;
          break;

        case Symmetry.Quarter:
          nVal = 1;
          break;

        case Symmetry.Vertical:
          nVal = 2;
          break;

        case Symmetry.Horizontal:
          nVal = 3;
          break;

        case Symmetry.None:
          nVal = 4;
          break;
        }

        cTarget.PutInt32(nVal);

        int flags = 0;
        flags = flags | (_isFrontHalfOnly?1:0);
        cTarget.PutInt32(flags);

        cTarget.PutDouble(_meridiansResolutionDeg);
        cTarget.PutDouble(_parallelsResolutionDeg);

        cSegHead.Close();
      }

      /// <summary>
      /// Reads a 32-bit length, then minimum and maximum version shorts. Once the length is
      /// positive, every exit moves to the start address plus that length, so unread trailing data
      /// is skipped.
      /// </summary>
      public int LoadFromSource(ALSAZO.Base.MemoryStream.ILoadSource cSource)
      {
        long lAddr = cSource.GetAddr();
        int nTotalLength = cSource.GetInt32();

        // A non-positive length returns -1 and leaves the position just after the length field.
        if (nTotalLength <= 0)
        {
          return -1;
        }

        short nMinVer = cSource.GetInt16();

        // Only minimum version 0 is readable; any other value skips the whole segment and returns
        // -1.
        if (nMinVer < 0 || nMinVer > 0)
        {
          cSource.SetAddr(lAddr + nTotalLength);
          return -1;
        }

        short nMaxVer = cSource.GetInt16();

        // A negative maximum version skips the body but still returns 0 with the settings
        // unchanged.
        if (nMaxVer >= 0)
        {
          int nVal = cSource.GetInt32();

          // An unknown code leaves _symmetry as it was.
          switch (nVal)
          {
          case 0:
            _symmetry = Symmetry.Axial;
            break;
                
          case 1:
            _symmetry = Symmetry.Quarter;
            break;
                
          case 2:
            _symmetry = Symmetry.Vertical;
            break;
                
          case 3:
            _symmetry = Symmetry.Horizontal;
            break;
                
          case 4:
            _symmetry = Symmetry.None;
            break;
          }

          int flags = cSource.GetInt32();
          _isFrontHalfOnly = (flags & 1) != 0;
              
          _meridiansResolutionDeg = cSource.GetDouble();
          _parallelsResolutionDeg = cSource.GetDouble();

          // The fields were set directly, bypassing the setters, so the cache is marked stale
          // here.
          _recalcList = true;
        }

        cSource.SetAddr(lAddr + nTotalLength);

        return 0;
      }

      /// <summary>
      /// Explicit interface form returning object; it delegates to the typed CopyDeep.
      /// </summary>
      object ALSAZO.Base.Interfaces.ICopyDeepProvider.CopyDeep()
      {
        return CopyDeep();
      }

      /// <summary>
      /// Builds a Horizontal grid with 10-degree steps, then calls the angle list and interpolation
      /// for one parallel at several meridians.
      /// </summary>
      public static void Test()
      {
        ResolutionDescriptor cList = new ResolutionDescriptor(Symmetry.Horizontal, false, 10, 10);
        double[] alPhi;
        double[] ldTheta;

        cList.GetAngleList(out alPhi, out ldTheta);

        double dPar = 0.17453292519943295;
        double dMer = 0.17453292519943295;
        int[] la;
        double[] da;

        cList.GetInterpolatedPoint(dMer, dPar, out la, out da);
        cList.GetInterpolatedPoint(2.9670597283903604, dPar, out la, out da);
        cList.GetInterpolatedPoint(System.Math.PI / 2, dPar, out la, out da);
        cList.GetInterpolatedPoint(3.3161255787892263, dPar, out la, out da);
        cList.GetInterpolatedPoint(6.1086523819801535, dPar, out la, out da);
      }
    }

		/// <summary>
		/// daAng builds a Matrix3D whose Turn3dv is applied to a copy of daVec, and the result is
		/// divided by the original length. Phi is then the angle of (x, z) in [0, 2π), and theta is
		/// π minus Base.AcosSafe of the normalized y.
		/// </summary>
		public static void GetThetaPhi(double[] daVec, double[] daAng, out double dpTheta, out double dpPhi)
		{
			double[] iVec;

			// daVec is copied into this buffer, so the caller's array is not what Turn3dv
			// receives.
			double[] daVec2 = {0, 0, 0};
			iVec = daVec2;

			dpTheta = 0;
			dpPhi = 0;

			Matrix3D r3;
			double dMag;

			int n;

			r3 = new Matrix3D(daAng[0], daAng[1], daAng[2]);
			dMag = System.Math.Sqrt(daVec[0] * daVec[0] + daVec[1] * daVec[1] + daVec[2] * daVec[2]);

			// A vector shorter than 1E-06 returns theta and phi both 0.
			if (dMag < 1E-06)
			{
				return ;
			}

			for (n = 0; n <= 2; n++)
			{
				iVec[n] = daVec[n];
			}
			
			r3.Turn3dv(iVec, true);
			for (n = 0; n <= 2; n++)
			{
				iVec[n] = iVec[n] / dMag;
			}
			// Quadrant correction of the arctangent: x -1, z 1 gives -π/4, then minus π, then plus
			// 2π below, which is 3π/4; x -1, z -1 gives π/4 plus π, which is 5π/4.
			if (iVec[0] != 0 && iVec[2] != 0)
			{
				dpPhi = System.Math.Atan(iVec[2] / iVec[0]);
				if (iVec[0] < 0 && iVec[2] > 0)
					dpPhi = dpPhi - System.Math.PI;
				if (iVec[0] < 0 && iVec[2] < 0)
					dpPhi = dpPhi + System.Math.PI;
			}
			else
			{
				// With x 0, the sign of z picks phi and both zero gives 0; the block below covers
				// z 0 from the sign of x.
				if (iVec[0] == 0)
				{
					if (iVec[2] < 0)
						dpPhi = 4.71238898038469;
					if (iVec[2] > 0)
						dpPhi = System.Math.PI / 2;
					if (iVec[2] == 0)
						dpPhi = 0;
				}
			}

			if (iVec[2] == 0)
			{
				if (iVec[0] < 0)
					dpPhi = System.Math.PI;
				if (iVec[0] > 0)
					dpPhi = 0;
			}

			// Brings negative results into [0, 2π).
			if (dpPhi < 0)
			{   
				dpPhi = dpPhi + 2 * System.Math.PI;
			}

			dpTheta = System.Math.PI - Base.AcosSafe(iVec[1]);
		}

		/// <summary>
		/// Scales each angle to 0.2 per degree (one step per 5 degrees), adds 10E-06 and splits the
		/// result into a truncated index and a fraction. Theta indices stop at 36, where both
		/// bounds are 36; 90 degrees gives 18 and 19. Phi wraps modulo 72, so 357.5 degrees gives
		/// indices 71 and 0 with a fraction of about 0.5. Truncation and % keep the sign, so
		/// negative angles give negative indices.
		/// </summary>
		public static void GetIndexAndWeightFromThetaPhi(double dTheta, double dPhi, out int ipTheta0, out int ipTheta1, out double dpDeltaTheta, out int ipPhi0, out int ipPhi1, out double dpDeltaPhi)
		{
			double dNormDTheta = dTheta * 0.2 * (180 / System.Math.PI) + 10E-06;
			double dFakDTheta;

			int nIndTheta0;
			int nIndTheta1;

			double dNormDPhi;
			int nIndPhi0;
			int nIndPhi1;
			double dFakDPhi;

			dFakDTheta = dNormDTheta - (int) dNormDTheta;
			nIndTheta0 = (int) dNormDTheta;

			if (nIndTheta0 < 36)
			{
				nIndTheta1 = nIndTheta0 + 1;
			}
			else
			{
				nIndTheta1 = nIndTheta0;
			}
	
			// Lateral;     
			dNormDPhi = dPhi * 0.2 * (180 / System.Math.PI) + 10E-06;
			nIndPhi0 = ((int) dNormDPhi) % 72;
			dFakDPhi = dNormDPhi - (int) dNormDPhi;
			nIndPhi1 = (nIndPhi0 + 1) % 72;

			ipTheta0 = nIndTheta0;
			ipTheta1 = nIndTheta1;
			dpDeltaTheta = dFakDTheta;
			ipPhi0 = nIndPhi0;
			ipPhi1 = nIndPhi1;
			dpDeltaPhi = dFakDPhi;
		}
	}
}
