/*
 * Three noise level bandwidth choices with implicit values 0, 1 and 2, so reordering members
 * changes their numbers.
 */
using EASE.Address.Properties;
using EASE.Address.SB;
using ALSAZO.SignalProc;

#pragma warning disable 660,661

namespace EASE.Address.Objects
{
    public enum NoiseLevelBandwidth
    {
        _1_0_Octave,
        _1_3_Octave,
        _1_12_Octave
    }
}
