using System.Runtime.Serialization.Formatters.Soap;
using System.Windows.Forms;
using CodeProject;
using EASE.Address.Controls;
using EASE.Address.Objects;
using EASE.Address.Properties;
using EASE.Address.SB;
using S3;
using S3.GUI;
using ALSAZO.SignalProc;

namespace EASE.Address
{
    /// <summary>
    /// The values are explicit, so adding a member does not renumber the existing ones.
    /// </summary>
    public enum MappingAveraging
    {
        Binaural = 0,
        LeftEar = 1,
        Minimum = 2,
        RightEar = 3,
        SideColored = 4,
        // Averaging of mapped levels over bands: the band alone, +-1 band, +-4 bands, all bands.
        Unweighted = 0,
        OneThird = 1,
        OneSixth = 2,
        Broadband = 3
    }

    public delegate void SetStatusTextDelegate(object sender, string text);

    /// <summary>
    /// Categories for options dialog
    /// </summary>
    public enum FormOptionCategories
    {
        /// <summary>
        /// Numbering starts at 2, so the default value 0 is not a named category.
        /// </summary>
        Appearance = 2,
        Pop3D = 3,
        Performance = 4,
        Grid = 5,
        ResultDisplay = 6,
        ResultFilters = 7,
        Others = 8,
        Graphics2D = 9
    }

}
