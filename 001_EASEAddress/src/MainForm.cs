using System.Windows.Forms;
using EASE.Address.Controls;
using WeifenLuo.WinFormsUI.Docking;

namespace EASE.Address
{
    /// <summary>
    /// The main window: a menu strip, a dock panel holding the room view and the side panels, and
    /// a status strip whose label shows progress and results.
    /// </summary>
    public class MainForm : Form
    {
        public readonly DockPanel DockPanel = new DockPanel();
        public readonly MenuStrip MenuStrip = new MenuStrip();
        public readonly StatusStrip StatusStrip = new StatusStrip();
        public readonly BackcolorToolStripStatusLabel StatusLabel = new BackcolorToolStripStatusLabel();

        public MainForm()
        {
            Text = "Address";
            ClientSize = new System.Drawing.Size(1024, 720);
            IsMdiContainer = true;

            DockPanel.Dock = DockStyle.Fill;
            DockPanel.Theme = new PlainTheme();
            DockPanel.DocumentStyle = DocumentStyle.DockingWindow;

            StatusLabel.Spring = true;
            StatusLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            StatusStrip.Items.Add(StatusLabel);

            Controls.Add(DockPanel);
            Controls.Add(StatusStrip);
            Controls.Add(MenuStrip);
            MainMenuStrip = MenuStrip;
        }
    }
}
