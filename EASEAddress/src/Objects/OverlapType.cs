/*
 * Nine overlap choices with implicit values 0 to 8 in declaration order. Disabled is 0, the value
 * of any unset field of this type.
 */
using System.Windows.Forms;
using EASE.Address.Properties;
using EASE.Address.SB;

#pragma warning disable 660,661

namespace EASE.Address.Objects
{
    public enum OverlapType
    {
        Disabled,
        EarlyFirst,
        ReflectionFirst,
        LateFirst,
        AutomaticCalculation,
        Regular,
        MinCostWithoutBlanks,
        NoBlanks,
        BestChoice
    }
}
