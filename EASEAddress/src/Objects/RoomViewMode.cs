/*
 * Three room view modes with implicit values 0 to 2; Planning is the default value.
 */
using System.Windows.Forms;
using EASE.Address.Properties;
using EASE.Address.SB;
using S3;
using ALSAZO.SignalProc;

#pragma warning disable 660,661 

namespace EASE.Address.Objects
{
    public enum RoomViewMode
    {
        Planning,
        Preview,
        Presentation
    }
}
