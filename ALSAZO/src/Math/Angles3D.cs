/*
 * Stores three angles in a private three-element array and lets callers read, write, copy and
 * serialize them. SaveToTarget and LoadFromSource move the values in the same index order, so a
 * saved object loads back to the same values.
 */
using ALSAZO.Base.Interfaces;

namespace ALSAZO.Math
{
	public class Angles3D : ILoadable, ISaveable
	{
		#region private
		/// <summary>
		/// Allocated with length 3 by every constructor and never replaced; indices 0, 1 and 2 hold
		/// dH, dV and dR.
		/// </summary>
		private readonly double[] _angles;
        #endregion private
        #region public
		public Angles3D() {
			_angles = new double[3];
		}
		/// <summary>
		/// Copies only dX[0] to dX[2], so dX needs at least three elements, extra ones are ignored
		/// and later changes to dX do not reach this object.
		/// </summary>
		public Angles3D(double[] dX) {
			_angles = new double[3];
			_angles[0] = dX[0];
			_angles[1] = dX[1];
			_angles[2] = dX[2];
		}
		public Angles3D(double dH, double dV, double dR) {
			_angles = new double[3];
			_angles[0] = dH;
			_angles[1] = dV;
			_angles[2] = dR;			
		}

        public Angles3D CopyDeep ()
        {
            // Create and return a copy of this object by reusing the constructor 
            // member function  that creates an object initialized by an existing
            // object of its type

            return new Angles3D(_angles);
        }
       
		public double this[int iIndex] {
			get { return _angles[iIndex]; }
			set { _angles[iIndex] = value; }
		}
		public void Set(double dH, double dV, double dR) {
			_angles[0] = dH;
			_angles[1] = dV;
			_angles[2] = dR;
		}
        public double[] GetArray()
        {
            return new double[] { _angles[0], _angles[1], _angles[2] };
        }
        /// <summary>
        /// Returns the internal array itself, so writes through it change this object, unlike the
        /// copy from GetArray.
        /// </summary>
        public double[] GetArrayRef()
        {
            return _angles;
        }
        #endregion
        #region ILoadable Members

        /// <summary>
        /// Must read in the order SaveToTarget writes; always returns 0.
        /// </summary>
        public int LoadFromSource(ALSAZO.Base.MemoryStream.ILoadSource cSource)
        {
            _angles[0] = cSource.GetDouble();
            _angles[1] = cSource.GetDouble();
            _angles[2] = cSource.GetDouble();
            return 0;
        }

        #endregion
        #region ISaveable Members

        public void SaveToTarget(ALSAZO.Base.MemoryStream.ISaveTarget cTarget)
        {
            cTarget.PutDouble(_angles[0]);
            cTarget.PutDouble(_angles[1]);
            cTarget.PutDouble(_angles[2]);
        }

        #endregion
    }
}
