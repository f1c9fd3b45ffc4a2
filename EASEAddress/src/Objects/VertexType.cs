/*
 * Two vertex kinds, Regular being 0 and the default.
 */
using EASE.Address.Properties;
using EASE.Address.SB;

#pragma warning disable 660,661

namespace EASE.Address.Objects
{
    public enum VertexType
    {
        Regular,
        Rubberband
    }
}
