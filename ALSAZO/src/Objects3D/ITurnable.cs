using System;
using ALSAZO.Math;

namespace ALSAZO.Objects3D
{
    /// <summary> And interface for all object that can be rotatet </summary>
    public interface ITurnable
    {
        /// <summary> turn an object by the given angle vector </summary>
        void Turn(ALSAZO.Math.Angles3D cangTurnBy);
    }
}
