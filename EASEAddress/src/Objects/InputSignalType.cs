/*
 * Three input signal kinds with explicit values 0, 1 and 2; Free is the default value.
 */
using EASE.Address.SB;
using EASE.Address.Properties;
using ALSAZO.SignalProc;

#pragma warning disable 660,661 

namespace EASE.Address.Objects
{
    public enum InputSignalType
    {
        Free = 0,
        Speech=1,
        Music = 2
    }
}
