using System;
using ALSAZO.Math;

namespace ALSAZO.Objects3D
{
    /// <summary> interface for all object that can get moved in 3d space. </summary>
    public interface IMovable
    {
        /// <summary> move an object by a relative coordinate vector. </summary>
        void Move(ALSAZO.Math.Vector3D cvecShiftBy);
    }
}
