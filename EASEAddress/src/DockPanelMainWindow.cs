/*
 * Hosts a room view in a dockable window and draws a colour spectrum legend over it. The
 * constructor builds the designer controls, brings the room view's panel to the front, applies the
 * animation preference and adds the room view to a binding source. Setting Project sends the
 * project's colour spectrum to the legend and the project itself to the room view. The room view's
 * paint handler draws the legend, and a double click on the view opens the options dialog.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using EASE.Address.Objects;
using S3.GUI;
using WeifenLuo.WinFormsUI.Docking;

namespace EASE.Address
{
    public class DockPanelMainWindow : DockContent
    {
        #region Constructor
        public DockPanelMainWindow()
        {
            InitializeComponent();

            // add the room view
            Controls.Add(m_RoomView.Panel);
            // Index 0 is the front of the z-order, so the panel sits above the legend and room
            // view added in InitializeComponent.
            Controls.SetChildIndex(m_RoomView.Panel, 0);
            m_RoomView.Panel.Visible = true;

            // setup the model view
            m_RoomView.AnimationEnabled = EASEAddress.UserPreferences.UseAnimation;

            m_Bindings.Add(m_RoomView);
        }  
        #endregion

        /// <summary>
        /// DockPanel saves layouts under this string and uses it on restore to decide which content
        /// to recreate, so renaming the type breaks saved layouts.
        /// </summary>
        protected override string GetPersistString()
        {
            return typeof(DockPanelMainWindow).FullName;
        }

        public ColorSpectrum ColorSpectrum
        {
            get { return colorSpectrumLegend1.ColorSpectrum; }
            set
            {
                colorSpectrumLegend1.ColorSpectrum = value;
                // The legend does not repaint on its own when its spectrum changes, so it is
                // invalidated here.
                colorSpectrumLegend1.Invalidate();
            }
        }


        #region Data Members
        private Project m_Project;
        #endregion


        #region Properties
        public Project Project
        {
            get { return m_Project; }
            set
            {
                // Assigning the same project again returns early, so the spectrum and room view
                // are not reset.
                if (m_Project == value) return;
                m_Project = value;
                // A null project clears the legend and the room view.
                ColorSpectrum = m_Project?.GetColorSpectrum();
                m_RoomView.Project = value;
            }
        }
        #endregion


        #region Event Handlers
        private void _RoomView_GraphicsChanged(object sender, EventArgs e)
        {
            // Each graphics change reported by the room view is sent back to it as a request to
            // invalidate its calculations.
            m_RoomView.InvalidateCalculations();
        }

        private void RoomView_Paint(object sender, PaintEventArgs e)
        {
            // The legend is drawn inside the room view's own paint, so it sits on top of the room
            // drawing. The transform shifts the origin by (width - 100, height - 100), so the
            // legend keeps its place at the bottom right of the designer size of 100x100.
            e.Graphics.TranslateTransform(m_RoomView.Size.Width - 100, m_RoomView.Size.Height - 100);
            colorSpectrumLegend1.Draw(e.Graphics, m_RoomView.Size.Width - 16, m_RoomView.Size.Height);
        }

        private void RoomView_GoogleUserControlMouseEvent(object sender, GoogleUserControlMouseEventArgs e)
        {
            // Only double clicks are handled, and every other mouse event type is ignored.
            switch (e.MouseEventType)
            {
                case MouseEventType.DoubleClick:
                    using (var formOptionsForm = new FormOptions(EASEAddress.Settings))
                    {
                        // Settings are saved only when the dialog returns OK, so Cancel discards
                        // the edits; the using block disposes the form either way.
                        if (formOptionsForm.ShowDialog(this, FormOptionCategories.Graphics2D) == DialogResult.OK) formOptionsForm.SaveSettings();
                    }
                    break;
            }
        }
        #endregion

        #region Dispose
        /// <summary>
        /// The components container, which owns the binding source, is disposed only on the
        /// explicit path, not from a finalizer.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        } 
        #endregion

        #region Windows Forms Designer generated code
        /// <summary>
        /// The room view's designer size of 100x100 set here is the base that RoomView_Paint
        /// offsets from.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            var componentResourceManager = new ComponentResourceManager(typeof(DockPanelMainWindow));
            toolStripButtonModeShow = new ToolStripButton();
            toolStripButtonModeEdit = new ToolStripButton();
            toolStripButtonModeMapping = new ToolStripButton();
            toolStripSeparator1 = new ToolStripSeparator();
            colorSpectrumLegend1 = new ColorSpectrumLegend();
            m_Bindings = new BindingSource(components);
            m_RoomView = new RoomView();
            toolStripButtonPanMode = new ToolStripButton();
            toolStripButtonSelectMode = new ToolStripButton();
            toolStripSeparator5 = new ToolStripSeparator();
            toolStripButtonZoomIn = new ToolStripButton();
            toolStripButtonScaleToFit = new ToolStripButton();
            toolStripButtonZoomOut = new ToolStripButton();
            ((ISupportInitialize) (m_Bindings)).BeginInit();
            SuspendLayout();
            // 
            // toolStripButtonModeShow
            // 
            componentResourceManager.ApplyResources(toolStripButtonModeShow, "toolStripButtonModeShow");
            toolStripButtonModeShow.Name = "toolStripButtonModeShow";
            // 
            // toolStripButtonModeEdit
            // 
            componentResourceManager.ApplyResources(toolStripButtonModeEdit, "toolStripButtonModeEdit");
            toolStripButtonModeEdit.Name = "toolStripButtonModeEdit";
            // 
            // toolStripButtonModeMapping
            // 
            componentResourceManager.ApplyResources(toolStripButtonModeMapping, "toolStripButtonModeMapping");
            toolStripButtonModeMapping.Name = "toolStripButtonModeMapping";
            // 
            // toolStripSeparator1
            // 
            toolStripSeparator1.Name = "toolStripSeparator1";
            componentResourceManager.ApplyResources(toolStripSeparator1, "toolStripSeparator1");
            // 
            // colorSpectrumLegend1
            // 
            componentResourceManager.ApplyResources(colorSpectrumLegend1, "colorSpectrumLegend1");
            colorSpectrumLegend1.BackColor = Color.White;
            colorSpectrumLegend1.BorderStyle = BorderStyle.FixedSingle;
            colorSpectrumLegend1.LabelFont = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            colorSpectrumLegend1.Name = "colorSpectrumLegend1";
            colorSpectrumLegend1.Unit = "dB";
            // 
            // m_RoomView
            // 
            componentResourceManager.ApplyResources(m_RoomView, "RoomView");
            m_RoomView.BackColor = Color.WhiteSmoke;
            m_RoomView.Center = ((PointF) (componentResourceManager.GetObject("RoomView.Center")));
            m_RoomView.Cursor = Cursors.Hand;
            m_RoomView.DefaultHeight = 1200F;
            m_RoomView.Name = "RoomView";
            m_RoomView.Project = null;
            m_RoomView.ScaleUnit = "m";
            m_RoomView.ScaleWidth = 10F;
            m_RoomView.Size = new Size(100, 100);
            m_RoomView.UseAnimation = false;
            m_RoomView.GoogleUserControlMouseEvent += RoomView_GoogleUserControlMouseEvent;
            m_RoomView.Paint += RoomView_Paint;
            m_RoomView.GraphicsChanged += _RoomView_GraphicsChanged;
            // 
            // toolStripButtonPanMode
            // 
            componentResourceManager.ApplyResources(toolStripButtonPanMode, "toolStripButtonPanMode");
            toolStripButtonPanMode.Name = "toolStripButtonPanMode";
            // 
            // toolStripButtonSelectMode
            // 
            componentResourceManager.ApplyResources(toolStripButtonSelectMode, "toolStripButtonSelectMode");
            toolStripButtonSelectMode.Name = "toolStripButtonSelectMode";
            // 
            // toolStripSeparator5
            // 
            toolStripSeparator5.Name = "toolStripSeparator5";
            componentResourceManager.ApplyResources(toolStripSeparator5, "toolStripSeparator5");
            // 
            // toolStripButtonZoomIn
            // 
            componentResourceManager.ApplyResources(toolStripButtonZoomIn, "toolStripButtonZoomIn");
            toolStripButtonZoomIn.Name = "toolStripButtonZoomIn";
            // 
            // toolStripButtonScaleToFit
            // 
            componentResourceManager.ApplyResources(toolStripButtonScaleToFit, "toolStripButtonScaleToFit");
            toolStripButtonScaleToFit.Name = "toolStripButtonScaleToFit";
            // 
            // toolStripButtonZoomOut
            // 
            componentResourceManager.ApplyResources(toolStripButtonZoomOut, "toolStripButtonZoomOut");
            toolStripButtonZoomOut.Name = "toolStripButtonZoomOut";
            // 
            // $this
            // 
            componentResourceManager.ApplyResources(this, "$this");
            Controls.Add(colorSpectrumLegend1);
            Controls.Add(m_RoomView);
            Name = "DockPanelMainWindow";
            ((ISupportInitialize) (m_Bindings)).EndInit();
            ResumeLayout(false);
        }

        private IContainer components;
        private BindingSource m_Bindings;
        private ToolStripButton toolStripButtonModeShow;
        private ToolStripButton toolStripButtonModeEdit;
        private ToolStripButton toolStripButtonModeMapping;
        private ToolStripSeparator toolStripSeparator1;
        /// <summary>
        /// The room view field is public, so code outside this window can reach the view directly.
        /// </summary>
        public RoomView m_RoomView;
        private ColorSpectrumLegend colorSpectrumLegend1;
        private ToolStripButton toolStripButtonPanMode;
        private ToolStripButton toolStripButtonSelectMode;
        private ToolStripSeparator toolStripSeparator5;
        private ToolStripButton toolStripButtonZoomIn;
        private ToolStripButton toolStripButtonScaleToFit;
        private ToolStripButton toolStripButtonZoomOut;
        #endregion
    }
}
