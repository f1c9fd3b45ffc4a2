/*
 * Builds the main window in code and wires the Project to the room view, the docked panes, the
 * background workers and the settings. The constructor creates the menus and panes, subscribes to
 * the project, room view, coverage worker and settings events, and calls Project.Clear last. Load
 * and clear notifications make WatchRoom follow the project's Mapping room. Each change of that
 * room marks the project dirty, re-checks the reference cursors, starts a coverage calculation and
 * rebuilds the frequency traces. New, Open and closing the window first go through ConfirmDiscard,
 * which can save or cancel.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using EASE.Address.Controls;
using EASE.Address.Objects;
using S3.GUI;
using WeifenLuo.WinFormsUI.Docking;

namespace EASE.Address
{
    /// <summary>
    /// The main window: a menu strip, a dock panel holding the room view and the side panels, and
    /// a status strip whose label shows progress and results. It owns the open project.
    /// </summary>
    public class MainForm : Form
    {
        /// <summary>
        /// Shared by Open and Save As.
        /// </summary>
        private const string FileFilter = "Address projects (*.adp)|*.adp|All files (*.*)|*.*";

        public readonly DockPanel DockPanel = new DockPanel();
        public readonly MenuStrip MenuStrip = new MenuStrip();
        public readonly StatusStrip StatusStrip = new StatusStrip();
        /// <summary>
        /// Its SpecialPaint handler draws the mapping progress fill behind the label text.
        /// </summary>
        public readonly BackcolorToolStripStatusLabel StatusLabel = new BackcolorToolStripStatusLabel();
        public readonly Project Project = new Project();
        public readonly DockPanelProjectProperties ProjectProperties = new DockPanelProjectProperties();
        public readonly DockPanelMainWindow RoomWindow = new DockPanelMainWindow();
        public readonly FrequencyView FrequencyView = new FrequencyView { Dock = DockStyle.Fill };
        /// <summary>
        /// HideOnClose keeps the pane and its view alive after closing, so the View menu can show
        /// it again; the distribution pane works the same way.
        /// </summary>
        private readonly DockContent frequencyWindow = new DockContent { Text = "Frequency response", HideOnClose = true };
        public readonly Chart2D_DistributionGraph DistributionGraph = new Chart2D_DistributionGraph { Dock = DockStyle.Fill };
        private readonly DockContent distributionWindow = new DockContent { Text = "Level distribution", HideOnClose = true };
        /// <summary>
        /// Room whose Changed event is hooked. WatchRoom replaces it when the project loads or
        /// clears.
        /// </summary>
        private Room watchedRoom;
        /// <summary>
        /// Built for each watched room; the previous one is aborted first.
        /// </summary>
        private BackgroundWorkerReferenceCursor cursorWorker;
        /// <summary>
        /// One coverage worker for the form's lifetime. Each room change starts a new calculation
        /// on it.
        /// </summary>
        private readonly BackgroundWorkerCoverage coverageWorker = new BackgroundWorkerCoverage();
        /// <summary>
        /// Fraction of the current mapping pass that is done, from 0 to 1, drawn as the status bar
        /// fill.
        /// </summary>
        private float mappingProgress;

        /// <summary>
        /// Clicks only change the setting. The check marks of both items are set by
        /// UpdateUnitItems.
        /// </summary>
        private readonly ToolStripMenuItem metricItem = new ToolStripMenuItem("&Metric units");
        private readonly ToolStripMenuItem imperialItem = new ToolStripMenuItem("&Imperial units");

        public MainForm()
        {
            ClientSize = new System.Drawing.Size(1024, 720);
            Icon = EASEAddress.ApplicationIcon;

            DockPanel.Dock = DockStyle.Fill;
            DockPanel.Theme = new PlainTheme();
            DockPanel.DocumentStyle = DocumentStyle.DockingWindow;
            DockPanel.DockRightPortion = 280;

            StatusLabel.Spring = true;
            StatusLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            StatusStrip.Items.Add(StatusLabel);

            var file = new ToolStripMenuItem("&File");
            file.DropDownItems.Add("&New", null, (s, e) => NewProject());
            file.DropDownItems.Add("&Open...", null, (s, e) => OpenProject());
            // Passes the current FileName. SaveProject asks for a file when that is null, as for a
            // project never saved.
            file.DropDownItems.Add("&Save", null, (s, e) => SaveProject(Project.FileName));
            // Passing null always shows the save dialog.
            file.DropDownItems.Add("Save &As...", null, (s, e) => SaveProject(null));
            file.DropDownItems.Add(new ToolStripSeparator());
            file.DropDownItems.Add("&Export report...", null, (s, e) => ExportReport());
            file.DropDownItems.Add(new ToolStripSeparator());
            // Close goes through OnFormClosing, so unsaved changes are asked about.
            file.DropDownItems.Add("E&xit", null, (s, e) => Close());
            var edit = new ToolStripMenuItem("&Edit");
            edit.DropDownItems.Add("&Reference cursor position...", null, (s, e) => EditReferenceCursor());
            edit.DropDownItems.Add("&Loudspeakers...", null, (s, e) => EditLoudspeakers());
            edit.DropDownItems.Add("Loudspeaker &layout...", null, (s, e) => EditLayout());
            var view = new ToolStripMenuItem("&View");
            // Show brings back panes hidden by closing them.
            view.DropDownItems.Add("&Project properties", null, (s, e) => ProjectProperties.Show(DockPanel, DockState.DockRight));
            view.DropDownItems.Add("&Frequency response", null, (s, e) => frequencyWindow.Show(DockPanel, DockState.DockBottom));
            view.DropDownItems.Add("&Level distribution", null, (s, e) => distributionWindow.Show(DockPanel, DockState.DockBottom));
            var options = new ToolStripMenuItem("&Options");
            metricItem.Click += (s, e) => SetUnits(true);
            imperialItem.Click += (s, e) => SetUnits(false);
            options.DropDownItems.AddRange(new ToolStripItem[] { metricItem, imperialItem });
            MenuStrip.Items.AddRange(new ToolStripItem[] { file, edit, view, options });

            Controls.Add(DockPanel);
            Controls.Add(StatusStrip);
            Controls.Add(MenuStrip);
            MainMenuStrip = MenuStrip;

            RoomWindow.Project = Project;
            RoomWindow.Show(DockPanel, DockState.Document);
            frequencyWindow.Controls.Add(FrequencyView);
            frequencyWindow.Show(DockPanel, DockState.DockBottom);
            distributionWindow.Controls.Add(DistributionGraph);
            // Docks into the frequency pane's own pane, taking its right half, so it has to come
            // after frequencyWindow.Show.
            distributionWindow.Show(frequencyWindow.Pane, DockAlignment.Right, 0.5);
            RoomWindow.m_RoomView.MappingProgressChanged += RoomView_MappingProgressChanged;
            // The fill width is the progress fraction times the label width; e.g. 0.25 of a
            // 600-pixel label gives 150 pixels.
            StatusLabel.SpecialPaint += (s, e) => e.Graphics.FillRectangle(System.Drawing.Brushes.LightSkyBlue, 0, 0, mappingProgress * StatusLabel.Width, StatusLabel.Height);
            // Each completed mapping goes to the distribution graph with the project's current
            // colour spectrum.
            RoomWindow.m_RoomView.MappingCalculationCompleted += (s, e) => DistributionGraph.ShowMapping(e, Project.GetColorSpectrum());
            ProjectProperties.Project = Project;
            ProjectProperties.Show(DockPanel, DockState.DockRight);

            // The title is rebuilt on any project property change, so the dirty mark stays
            // current.
            Project.PropertyChanged += (s, e) => UpdateTitle();
            // Coverage results replace the status text, shown as a whole percentage.
            coverageWorker.CoverageCalculated += (s, e) => StatusLabel.Text = string.Format("Coverage: {0:P0}", e.CoveredShare);
            // Subscribed before the Project.Clear call below, so the cleared project's room gets
            // watched.
            Project.PropertyChanged += (s, e) => { if (e.PropertyName == "ProjectLoaded" || e.PropertyName == "ProjectCleared") WatchRoom(); };
            // Removed again in OnFormClosed.
            EASEAddress.Instance.PropertyChanged += Settings_PropertyChanged;
            UpdateUnitItems();
            // Runs last, once every handler is in place, so the empty project reaches the title,
            // the room view and WatchRoom.
            Project.Clear();
        }

        private void Settings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "MetricUnits") UpdateUnitItems();
            // An empty property name stands for all settings changing at once.
            if (e.PropertyName == "")
            {
                // The options changed: the room is mapped and its cursors' responses shown again.
                UpdateUnitItems();
                RoomWindow.m_RoomView.InvalidateCalculations();
                // Null args refresh cursors, coverage and traces without marking the project
                // dirty.
                WatchedRoom_Changed(watchedRoom, null);
            }
        }

        /// <summary>Switches the unit system and writes the settings file, as the options dialog does.</summary>
        private void SetUnits(bool metric)
        {
            EASEAddress.Settings.MetricUnits = metric;
            // The check marks are not set here; they follow through Settings_PropertyChanged when
            // the setting reports its change.
            EASEAddress.Settings.Save(Properties.Settings.DefaultPath);
        }

        private void UpdateUnitItems()
        {
            metricItem.Checked = EASEAddress.Settings.MetricUnits;
            imperialItem.Checked = !EASEAddress.Settings.MetricUnits;
        }

        /// <summary>
        /// Follows the mapped room: when it changes, its cursors follow their loudspeakers, their
        /// responses are shown again and the share of the floor the loudspeakers cover is worked
        /// out for the status bar.
        /// </summary>
        private void WatchRoom()
        {
            // The old room is unhooked and its cursor worker aborted before the new room is taken.
            if (watchedRoom != null) watchedRoom.Changed -= WatchedRoom_Changed;
            if (cursorWorker != null) cursorWorker.Abort();
            watchedRoom = Project.Mapping;
            // Project.Mapping is dereferenced here, so it has to be set whenever the project loads
            // or clears.
            watchedRoom.Changed += WatchedRoom_Changed;
            cursorWorker = new BackgroundWorkerReferenceCursor(watchedRoom);
            // When a cursor check finishes, the room view repaints, and any error in the
            // completion args is shown in a message box.
            cursorWorker.CheckCompleted += (s, e) =>
            {
                RoomWindow.m_RoomView.Invalidate();
                Exception error = ((AsyncCompletedEventArgs)e).Error;
                if (error != null) MessageBox.Show(this, error.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            };
            // An initial pass with null args processes the new room without marking the project
            // dirty.
            WatchedRoom_Changed(watchedRoom, null);
        }

        private void WatchedRoom_Changed(object sender, PropertyChangedEventArgs e)
        {
            // Only real room changes, with non-null args, mark the project dirty.
            if (e != null) Project.SetDirtyStatus();
            // Cursors that follow a loudspeaker move onto it before their responses are taken.
            cursorWorker.Check();
            // Coverage takes only unmuted loudspeakers, and the room's Height2 minus Height1. The
            // traces rebuilt after it come one per reference cursor, in cursor order.
            coverageWorker.Calculate(new CoverageCalculationArgs(watchedRoom.GetBoundaryPolygon(),
                watchedRoom.Loudspeakers.Where(l => !l.Muted).ToList(), watchedRoom.Height2 - watchedRoom.Height1));
            // A cursor that no loudspeaker reaches has no response to draw.
            FrequencyView.Traces = watchedRoom.ReferenceCursors
                .Select(c => c.FrequencyResponse = watchedRoom.GetFrequencyResponse(c.X, c.Y, Balloon.MaxRayCount))
                .Select(r => r.All(double.IsNegativeInfinity) ? null : r).ToList();
        }

        /// <summary>The status bar fills behind its text as the columns of a mapping pass are done.</summary>
        private void RoomView_MappingProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            var progress = (MappingProgressData)e.UserState;
            // A negative Pass resets the fill. Otherwise, for example, column 9 of 40 gives (9 +
            // 1) / 40 = 0.25.
            mappingProgress = progress.Pass < 0 ? 0 : (progress.Column + 1f) / progress.Columns;
            // Repaints the label, so SpecialPaint draws the new fill.
            StatusLabel.Invalidate();
        }

        /// <summary>Writes the project's report as an RTF file.</summary>
        private void ExportReport()
        {
            using (var dialog = new SaveFileDialog { Filter = "Rich text (*.rtf)|*.rtf", DefaultExt = "rtf" })
            {
                if (dialog.ShowDialog(this) != DialogResult.OK) return;
                // Export failures are shown in a message box instead of propagating out of the
                // menu handler.
                try
                {
                    IExporter exporter = new RTF.RTFExporter { Filename = dialog.FileName, Project = Project };
                    exporter.CreatePrintVersion();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>Edits the position of the selected reference cursor, or of the first.</summary>
        private void EditReferenceCursor()
        {
            using (var form = new FormEditRefcursorPosition { Project = Project })
            {
                // FindIndex gives -1 when no cursor is marked as default, and Max turns that into
                // 0.
                form.Index = Math.Max(0, Project.Mapping.ReferenceCursors.FindIndex(c => c.DragHelper.IsDefaultObject));
                form.ShowDialog(this);
            }
        }

        /// <summary>Edits how the loudspeakers of the mapped room are laid out, and the ceiling grid they snap to.</summary>
        private void EditLayout()
        {
            // Built on the spot: the ceiling grid fills the form, the arrangement grid sits on the
            // left, and Close is at the bottom.
            using (var form = new Form { Text = "Loudspeaker layout", ClientSize = new System.Drawing.Size(640, 320), StartPosition = FormStartPosition.CenterParent })
            {
                var close = new Button { Text = "Close", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
                // The fill grid is added first because WinForms docks the last-added control
                // first. That way Close and the left grid take their space before this grid fills
                // the rest.
                form.Controls.Add(new PropertyGrid { Dock = DockStyle.Fill, SelectedObject = Project.Mapping.CeilingGrid });
                form.Controls.Add(new PropertyGrid { Dock = DockStyle.Left, Width = 340, SelectedObject = Project.Mapping.SpeakerArrangement });
                form.Controls.Add(close);
                // Close answers both Enter and Esc.
                form.AcceptButton = form.CancelButton = close;
                form.ShowDialog(this);
            }
            // The property grids edit the room's objects directly, so the loudspeakers are
            // rearranged however the dialog closed; then the room is told the arrangement changed.
            Project.Mapping.ArrangeLoudspeakers();
            Project.Mapping.CoverageChanged("SpeakerArrangement");
        }

        /// <summary>Edits the loudspeaker selected in the room window, or all of the mapped room's.</summary>
        private void EditLoudspeakers()
        {
            Room room = Project.Mapping;
            // With no loudspeakers there is nothing to edit.
            if (room.Loudspeakers.Count == 0) return;
            using (var form = new FormSpeakerProperties { Voltage = room.NetworkVoltage })
            {
                Loudspeaker selected = RoomWindow.m_RoomView.SelectedLoudspeaker;
                // Contains rules out a null selection or one from another room. Only then does the
                // dialog get the single loudspeaker; otherwise it gets a list of all of them.
                if (room.Loudspeakers.Contains(selected))
                    form.SelectedLoudspeaker = selected;
                else
                    form.Loudspeakers = room.Loudspeakers.ToList();
                // The room is notified only after OK with changes, with the change names joined by
                // commas.
                if (form.ShowDialog(this) == DialogResult.OK && form.Changes.Count > 0)
                    room.CoverageChanged(string.Join(",", form.Changes));
            }
        }

        /// <summary>The title bar shows the project title (or file name) and a * while unsaved.</summary>
        private void UpdateTitle()
        {
            // A non-empty Title wins. Otherwise the file name without its extension is used, e.g.
            // Hall.adp gives Hall. A project with no file shows Untitled.
            string name = Project.Title.Length > 0 ? Project.Title
                : Project.FileName != null ? System.IO.Path.GetFileNameWithoutExtension(Project.FileName) : "Untitled";
            Text = EASEAddress.ApplicationName + " - " + name + (Project.IsDirty ? " *" : "");
        }

        /// <summary>Asks to save unsaved changes; false when the user cancels.</summary>
        private bool ConfirmDiscard()
        {
            if (!Project.IsDirty) return true;
            DialogResult answer = MessageBox.Show(this, "Save the changes to the project?", Text, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
            // No discards the changes. Yes counts only if the save succeeds, so a cancelled Save
            // As or a failed save keeps the work open. Cancel returns false.
            return answer == DialogResult.No || (answer == DialogResult.Yes && SaveProject(Project.FileName));
        }

        private void NewProject()
        {
            // Clearing happens only when the unsaved changes are saved or discarded.
            if (ConfirmDiscard()) Project.Clear();
        }

        private void OpenProject()
        {
            // Stops before the file dialog if the user keeps the unsaved project.
            if (!ConfirmDiscard()) return;
            using (var dialog = new OpenFileDialog { Filter = FileFilter })
            {
                if (dialog.ShowDialog(this) != DialogResult.OK) return;
                try
                {
                    // Load errors are shown rather than thrown, and the project is left to
                    // whatever state Load leaves it in.
                    Project.Load(dialog.FileName);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>Saves to fileName, or asks for a file when it is null; false when not saved.</summary>
        private bool SaveProject(string fileName)
        {
            // Null comes from Save As, or from Save on a project without a file name.
            if (fileName == null)
            {
                using (var dialog = new SaveFileDialog { Filter = FileFilter, DefaultExt = "adp" })
                {
                    if (dialog.ShowDialog(this) != DialogResult.OK) return false;
                    fileName = dialog.FileName;
                }
            }
            try
            {
                // A failed save shows its message and returns false, which ConfirmDiscard treats
                // as not discarding.
                Project.Save(fileName);
                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Cancelling the save prompt or a failed save keeps the window open.
            if (!ConfirmDiscard()) e.Cancel = true;
            base.OnFormClosing(e);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // Unhooked so the closed form no longer reacts to settings changes.
            EASEAddress.Instance.PropertyChanged -= Settings_PropertyChanged;
            base.OnFormClosed(e);
        }
    }
}
