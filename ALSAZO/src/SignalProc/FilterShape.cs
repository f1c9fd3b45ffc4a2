/*
 * Lists six filter response shapes, each tagged with identical text-key and GUI-label strings.
 */
using ALSAZO.Base.Attributes;


namespace ALSAZO.SignalProc
{
    [TextKey("Shape")]
    public enum FilterShape
    {
        /// <summary>
        /// Values follow declaration order from Butterworth 0 to SallenKey 5, so inserting a member
        /// shifts later numbers.
        /// </summary>
        [TextKey("Butterworth"), LabelGUI("Butterworth")]
        Butterworth,
        [TextKey("Chebyshev I"), LabelGUI("Chebyshev I")]
        ChebyshevI,
        [TextKey("Chebyshev II"), LabelGUI("Chebyshev II")]
        ChebyshevII,
        [TextKey("Bessel"), LabelGUI("Bessel")]
        Bessel,
        [TextKey("Linkwitz-Riley"), LabelGUI("Linkwitz-Riley")]
        LinkwitzRiley,
        [TextKey("Sallen-Key"), LabelGUI("Sallen-Key")]
        SallenKey
    };
}
