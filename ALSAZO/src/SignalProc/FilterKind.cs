/*
 * Lists the kinds of filter, each tagged with a text key and a GUI label.
 */
using ALSAZO.Base.Attributes;

namespace ALSAZO.SignalProc
{
    [TextKey("Kind of Filter")]
    public enum FilterKind
    {
        [TextKey("IIR Filter"), LabelGUI("IIR Filter")]
        FilterIIR,
        /// <summary>
        /// Declared second, so FilterFIR is 2.
        /// </summary>
        [TextKey("1/3rd Spectrum"), LabelGUI("1/3rd Spectrum")]
        LogSpectrum,
        [TextKey("FIR Filter"), LabelGUI("FIR Filter")]
        FilterFIR
    };
}
