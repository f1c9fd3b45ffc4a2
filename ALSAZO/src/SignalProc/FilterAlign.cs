/*
 * Lists filter alignment options, each tagged with a text key and a GUI label.
 */
using ALSAZO.Base.Attributes;


namespace ALSAZO.SignalProc
{
    [TextKey("Alignment")]
    public enum FilterAlign
    {
        [TextKey("None"), LabelGUI("None")]
        None,
        [TextKey("-3dB"), LabelGUI("-3dB")]
        Level3dB,
        [TextKey("-6dB"), LabelGUI("-6dB")]
        Level6dB,
        /// <summary>
        /// Only member whose label differs from its text key.
        /// </summary>
        [TextKey("Phase-Matched"), LabelGUI("Phase")]
        PhaseMatched
    };
}
