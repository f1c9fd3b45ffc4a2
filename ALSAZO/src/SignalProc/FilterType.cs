/*
 * Lists seven filter response types, each tagged with identical text-key and GUI-label strings.
 */
using System;
using ALSAZO.Base.Attributes;


namespace ALSAZO.SignalProc
{
    [TextKey("Type")]
    public enum FilterType
    {
        [TextKey("Low-Pass"), LabelGUI("Low-Pass")]
        LowPass,
        [TextKey("High-Pass"), LabelGUI("High-Pass")]
        HighPass,
        [TextKey("All-Pass"), LabelGUI("All-Pass")]
        AllPass,
        /// <summary>
        /// Values follow declaration order from LowPass 0, so Peak is 3 and PeakSym 4.
        /// </summary>
        [TextKey("Peak"), LabelGUI("Peak")]
        Peak,
        [TextKey("Peak Sym"), LabelGUI("Peak Sym")]
        PeakSym,
        [TextKey("Low-Shelf"), LabelGUI("Low-Shelf")]
        LowShelf,
        [TextKey("High-Shelf"), LabelGUI("High-Shelf")]
        HighShelf
    };
}
