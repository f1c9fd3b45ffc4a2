/*
 * Describes a rectangular ceiling grid that can be rotated and shifted, and snaps points to its
 * nearest node while enabled. The offsets and angle build a transformation matrix and its inverse;
 * both are created lazily and dropped whenever offset or angle change. The intervals are used only
 * in the snapping arithmetic. Setters raise GridChanged only when a value actually changes and,
 * except for Enabled, only while the grid is enabled. Reset, Restore and OffsetByPosition change
 * state without raising it.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace EASE.Address.Objects {
  public class CeilingGrid {
    private float mXInterval;
    private float mYInterval;
    private float mOffsetX;
    private float mOffsetY;
    private float mAngle;
    private bool mbEnabled;
    /// <summary>
    /// Grid-to-room transform. Null means it must be rebuilt from offset and angle on next use, and
    /// the same holds for mmInverter.
    /// </summary>
    private Matrix mmMatrix;
    private Matrix mmInverter;

    public CeilingGrid () {
      Reset ();
    }

    public void Reset () {
      mbEnabled  = false;
      mXInterval = EASEAddress.Settings.CeilingGridDefault_dX;
      mYInterval = EASEAddress.Settings.CeilingGridDefault_dY;
      mOffsetX   = EASEAddress.Settings.CeilingGridDefault_OffsetX;
      mOffsetY   = EASEAddress.Settings.CeilingGridDefault_OffsetY;
      mAngle     = EASEAddress.Settings.CeilingGridDefault_Angle;
      mmMatrix   = null;
      mmInverter = null;
    }

    public void  Checkpoint (ref SBProperties sbp, string filter_path) {
      sbp.Set  (filter_path+".Enabled",   mbEnabled);
      sbp.SetGeometryValue (filter_path+".XInterval", mXInterval);
      sbp.SetGeometryValue (filter_path+".YInterval", mYInterval);
      sbp.SetGeometryValue (filter_path+".XOffset",   mOffsetX);
      sbp.SetGeometryValue (filter_path+".YOffset",   mOffsetY);
      sbp.SetGeometryValue (filter_path+".Angle",     mAngle);
    }

    public void Restore (SBProperties sbp, string filter_path) {
      // Each missing key falls back to the current value, so a partial record only overwrites what
      // it contains. The cached matrices are dropped because offset or angle may have changed.
      mXInterval = sbp.GetGeometryValueDouble (filter_path+".XInterval", mXInterval);
      mYInterval = sbp.GetGeometryValueDouble (filter_path+".YInterval", mYInterval);
      mOffsetX   = sbp.GetGeometryValueDouble (filter_path+".XOffset", mOffsetX);
      mOffsetY   = sbp.GetGeometryValueDouble (filter_path+".YOffset", mOffsetY);
      mAngle     = sbp.GetGeometryValueDouble (filter_path+".Angle",   mAngle);
      mmMatrix   = null;
      mmInverter = null;
      mbEnabled  = sbp.Is       (filter_path+".Enabled", mbEnabled);
    }

    [System.ComponentModel.Browsable (false)]
    public Matrix TransformationMatrix {
      get {
        if (null == mmMatrix) {
          lock (this) {
            // Translate followed by Rotate, with the default prepend order, rotates a grid point
            // about the grid origin first and then shifts it by the offsets.
            mmMatrix = new Matrix ();
            mmMatrix.Translate (mOffsetX, mOffsetY);
            mmMatrix.Rotate    (mAngle);
          }
        }
        return mmMatrix;
      }
    }

    [System.ComponentModel.Browsable (false)]
    public Matrix InverseTransformationMatrix {
      get {
        if (null == mmInverter) {
          lock (this) {
            // Cloned so that inverting leaves the forward matrix intact.
            mmInverter = TransformationMatrix.Clone ();
            mmInverter.Invert ();
          }
        }
        return mmInverter;
      }
    }

    public PointF GridCenterPosition (PointF p) {
      if (mbEnabled) {
        // A disabled grid returns the point unchanged. So does a grid where either interval is not
        // positive, which also avoids division by zero.
        if ((0 < mXInterval) && (0 < mYInterval)) {
          PointF[] po = new PointF[1] {p};
          // The point is taken into grid coordinates, rounded to the nearest multiple of each
          // interval, and mapped back. With angle 0, offset (0.5, 0) and intervals 1, x 2.2
          // becomes 1.7 in the grid, rounds to 2 and returns as 2.5. Math.Round rounds halves to
          // even, so a grid coordinate of 2.5 snaps to 2 and 3.5 snaps to 4.
          InverseTransformationMatrix.TransformPoints (po);
          float px = (float) (System.Math.Round (po[0].X / mXInterval) * mXInterval);
          float py = (float) (System.Math.Round (po[0].Y / mYInterval) * mYInterval);
          po[0] = new PointF (px, py);
          TransformationMatrix.TransformPoints (po);
          return po[0];
        }
      }
      return p;
    }

    public bool Enabled {
      get { return mbEnabled; }
      set {
        bool t_old = mbEnabled;
        bool t_new = value;
        if (t_old != t_new) {
          mbEnabled = value;
          // A toggle is reported even when it turns the grid off, unlike the other setters, which
          // stay silent while the grid is disabled.
          Changed ();
        }
      }
    }

    public float XInterval {
      get { return mXInterval; }
      set {
        float t_old = mXInterval;
        float t_new = value;
        if (t_old != t_new) {
          // The intervals are not part of the matrices, so the cache stays valid.
          mXInterval = value;
          if (mbEnabled) {
            Changed ();
          }
        }
      }
    }

    public float YInterval {
      get { return mYInterval; }
      set {
        float t_old = mYInterval;
        float t_new = value;
        if (t_old != t_new) {
          mYInterval = value;
          if (mbEnabled) {
            Changed ();
          }
        }
      }
    }

    public void OffsetByPosition (float x, float y) {
      if (0 < mXInterval) {
        // C# float % keeps the sign of the left operand: offset 0, x 1.3 and interval 1 give -0.3
        // rather than 0.7. A non-positive interval leaves that offset untouched, and no
        // GridChanged is raised here.
        mOffsetX = (mOffsetX - x) % mXInterval;
      }
      if (0 < mYInterval) {
        mOffsetY = (mOffsetY - y) % mYInterval;
      }
      mmMatrix    = null;
      mmInverter   = null;
    }

    public float OffsetX {
      get { return mOffsetX; }
      set {
        float t_old = mOffsetX;
        float t_new = value;
        if (t_old != t_new) {
          mOffsetX    = value;
          // Dropping both caches makes the next use of either matrix rebuild it from the new
          // offset.
          mmMatrix    = null;
          mmInverter   = null;
          if (mbEnabled) {
            Changed ();
          }
        }
      }
    }

    public float OffsetY {
      get { return mOffsetY; }
      set {
        float t_old = mOffsetY;
        float t_new = value;
        if (t_old != t_new) {
          mOffsetY    = value;
          mmMatrix    = null;
          mmInverter   = null;
          if (mbEnabled) {
            Changed ();
          }
        }
      }
    }

    public float Angle {
      get { return mAngle; }
      set {
        float t_old = mAngle;
        float t_new = value;
        if (t_old != t_new) {
          mAngle     = value;
          mmMatrix    = null;
          mmInverter   = null;
          if (mbEnabled) {
            Changed ();
          }
        }
      }
    }

    private void Changed () {
      if (!System.Object.ReferenceEquals (null, GridChanged)) {
        GridChanged (this, new System.EventArgs ());
      }
    }

    public event System.EventHandler GridChanged;
  }
}
