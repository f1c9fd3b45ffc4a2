/*
 * Smoke-tests the desktop interface with real Windows Forms windows. The first test opens the main
 * window and checks its docked layout, theme and status bar, and that clearing the project empties
 * the room view. The second shows the splash screen and waits for it to close and dispose itself.
 */
using System.Linq;
using EASE.Address.Controls;
using Xunit;

namespace EASE.Address.Tests
{
    public class StartTests
    {
        [Fact]
        public void MainWindowHoldsItsThemedDockPanelAndStatusLabel()
        {
            using (var form = new MainForm())
            {
                form.Show();
                Assert.Contains(form.DockPanel, form.Controls.Cast<System.Windows.Forms.Control>());
                Assert.IsType<PlainTheme>(form.DockPanel.Theme);
                Assert.IsType<BackcolorToolStripStatusLabel>(form.StatusStrip.Items[0]);
                // Without a project the room window shows no room and no legend.
                form.RoomWindow.Project = null;
                Assert.Null(form.RoomWindow.m_RoomView.Project);
                Assert.Null(form.RoomWindow.ColorSpectrum);
            }
        }

        [Fact]
        public void SplashFadesOutAndDisposesItself()
        {
            var splash = new FormSplash();
            splash.Show();
            splash.ShowSplash();
            // Pumps the message loop for up to 10 seconds so the splash's own events can run; the
            // assertion then requires that it disposed itself within that time.
            var until = System.DateTime.Now.AddSeconds(10);
            while (!splash.IsDisposed && System.DateTime.Now < until)
            {
                System.Windows.Forms.Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
            Assert.True(splash.IsDisposed);
        }
    }
}
