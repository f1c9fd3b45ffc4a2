// Stand-in for a DockPanelSuite theme package (ThemeVS2005 and its kin are not served, and the
// package's own default theme is refused). A DockPanel needs a theme whose Extender has every
// factory set; this one sets each to the plainest working control: captions with a close box,
// strips without tabs, bare splitters and indicators, and no drag outline.
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

namespace EASE.Address
{
    /// <summary>
    /// Unlike the library's own themes, whose strips draw a tab for each content and hit-test it,
    /// the strip here takes no height, reports no tab under any point and gives empty outlines and
    /// bounds, so no tabs are drawn or clicked.
    /// </summary>
    public class PlainTheme : ThemeBase
    {
        public PlainTheme()
        {
            var f = new Factories();
            Extender.DockPaneSplitterControlFactory = f;
            Extender.WindowSplitterControlFactory = f;
            Extender.DockWindowFactory = f;
            Extender.DockPaneCaptionFactory = f;
            Extender.DockPaneStripFactory = f;
            Extender.AutoHideStripFactory = f;
            Extender.AutoHideWindowFactory = f;
            Extender.PaneIndicatorFactory = f;
            Extender.PanelIndicatorFactory = f;
            Extender.DockOutlineFactory = f;
            Extender.DockIndicatorFactory = f;
        }

        private class Factories :
            DockPanelExtender.IDockPaneSplitterControlFactory, DockPanelExtender.IWindowSplitterControlFactory,
            DockPanelExtender.IDockWindowFactory, DockPanelExtender.IDockPaneCaptionFactory,
            DockPanelExtender.IDockPaneStripFactory, DockPanelExtender.IAutoHideStripFactory,
            DockPanelExtender.IAutoHideWindowFactory, DockPanelExtender.IPaneIndicatorFactory,
            DockPanelExtender.IPanelIndicatorFactory, DockPanelExtender.IDockOutlineFactory,
            DockPanelExtender.IDockIndicatorFactory
        {
            public DockPane.SplitterControlBase CreateSplitterControl(DockPane pane) { return new DockPane.SplitterControlBase(pane); }
            public SplitterBase CreateSplitterControl(ISplitterHost host) { return new Splitter(); }
            public DockWindow CreateDockWindow(DockPanel dockPanel, DockState dockState) { return new Window(dockPanel, dockState); }
            public DockPaneCaptionBase CreateDockPaneCaption(DockPane pane) { return new Caption(pane); }
            public DockPaneStripBase CreateDockPaneStrip(DockPane pane) { return new Strip(pane); }
            public AutoHideStripBase CreateAutoHideStrip(DockPanel panel) { return new AutoHideStrip(panel); }
            public DockPanel.AutoHideWindowControl CreateAutoHideWindow(DockPanel panel) { return new DockPanel.AutoHideWindowControl(panel); }
            public DockPanel.IPaneIndicator CreatePaneIndicator(ThemeBase theme) { return new Indicator(); }
            public DockPanel.IPanelIndicator CreatePanelIndicator(DockStyle style, ThemeBase theme) { return new Indicator(); }
            public DockOutlineBase CreateDockOutline() { return new Outline(); }
            public DockPanel.DockDragHandler.DockIndicator CreateDockIndicator(DockPanel.DockDragHandler handler) { return new DockPanel.DockDragHandler.DockIndicator(handler); }
        }

        private class Splitter : SplitterBase
        {
            protected override int SplitterSize { get { return 4; } }
        }

        private class Window : DockWindow
        {
            public Window(DockPanel dockPanel, DockState dockState) : base(dockPanel, dockState) { }
        }

        /// <summary>The pane's caption text with a close box at its right end.</summary>
        private class Caption : DockPaneCaptionBase
        {
            public Caption(DockPane pane) : base(pane) { }
            protected override int MeasureHeight() { return 20; }

            protected override void OnPaint(PaintEventArgs e)
            {
                e.Graphics.Clear(SystemColors.ActiveCaption);
                TextRenderer.DrawText(e.Graphics, DockPane.CaptionText, Font, new Rectangle(2, 0, Width - 22, Height), SystemColors.ActiveCaptionText, TextFormatFlags.VerticalCenter);
                TextRenderer.DrawText(e.Graphics, "x", Font, new Rectangle(Width - 20, 0, 20, Height), SystemColors.ActiveCaptionText, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            }

            protected override void OnMouseUp(MouseEventArgs e)
            {
                if (e.X >= Width - 20) DockPane.CloseActiveContent();
                else base.OnMouseUp(e);
            }
        }

        private class Strip : DockPaneStripBase
        {
            public Strip(DockPane pane) : base(pane) { }
            protected override int MeasureHeight() { return 0; }
            protected override void EnsureTabVisible(IDockContent content) { }
            protected override int HitTest(Point point) { return -1; }
            public override GraphicsPath GetOutline(int index) { return new GraphicsPath(); }
            protected override Rectangle GetTabBounds(Tab tab) { return Rectangle.Empty; }
        }

        private class AutoHideStrip : AutoHideStripBase
        {
            public AutoHideStrip(DockPanel panel) : base(panel) { }
            // The strip spans the whole dock panel and relies on a clipping region that Mono
            // does not apply to child windows; with no tabs to show it keeps no area.
            protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified) { base.SetBoundsCore(x, y, 0, 0, specified); }
            protected override int MeasureHeight() { return 0; }
            protected override IDockContent HitTest(Point point) { return null; }
            protected override Rectangle GetTabBounds(Tab tab) { return Rectangle.Empty; }
        }

        /// <summary>
        /// The indicators report DockStyle.None for every point and an empty path, where the
        /// library's indicators return the side under the cursor, so dropping a dragged pane on
        /// them selects no dock target.
        /// </summary>
        private class Indicator : PictureBox, DockPanel.IPaneIndicator, DockPanel.IPanelIndicator
        {
            public DockStyle Status { get; set; }
            public GraphicsPath DisplayingGraphicsPath { get { return new GraphicsPath(); } }
            public DockStyle HitTest(Point pt) { return DockStyle.None; }
        }

        /// <summary>
        /// OnShow and OnClose are empty here, while the library's outline draws the preview of
        /// where a dragged pane would land; dragging shows no outline.
        /// </summary>
        private class Outline : DockOutlineBase
        {
            protected override void OnShow() { }
            protected override void OnClose() { }
        }
    }
}
