/*
 * Edits the application settings in a property grid bound to a separate Settings instance, so the
 * live settings stay untouched while the dialog is open. OK and Cancel only set the DialogResult.
 * The form never calls SaveSettings itself. SaveSettings copies the edited values back, saves them
 * to Settings.DefaultPath and raises the all-changed notification.
 */
using System.Reflection;
using System.Windows.Forms;
using EASE.Address;
using EASE.Address.Properties;

namespace S3.GUI
{
    /// <summary>
    /// The options dialog: every setting in a property grid. It edits a copy, which SaveSettings
    /// puts into the settings and writes to the settings file.
    /// </summary>
    public class FormOptions : Form
    {
        private readonly Settings settings;
        /// <summary>
        /// Working copy shown in the grid. After Cancel it is simply dropped, because nothing has
        /// been written into the live settings.
        /// </summary>
        private readonly Settings edited = new Settings();

        public FormOptions(Settings settings)
        {
            this.settings = settings;
            // Copied before the grid is bound, so the grid opens showing the current values.
            Copy(settings, edited);
            ClientSize = new System.Drawing.Size(420, 520);
            StartPosition = FormStartPosition.CenterParent;
            var grid = new PropertyGrid { Dock = DockStyle.Fill, SelectedObject = edited };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            // With right-to-left flow, Cancel, which is added first, sits at the right edge and OK
            // sits to its left.
            buttons.Controls.AddRange(new Control[] { cancel, ok });
            Controls.Add(grid);
            Controls.Add(buttons);
            AcceptButton = ok;
            CancelButton = cancel;
        }

        /// <summary>Shows the dialog with the category in its title.</summary>
        public DialogResult ShowDialog(IWin32Window owner, FormOptionCategories category)
        {
            Text = "Options - " + category;
            return ShowDialog(owner);
        }

        public void SaveSettings()
        {
            // The copy comes first, so both the saved file and the change notification carry the
            // edited values.
            Copy(edited, settings);
            settings.Save(Settings.DefaultPath);
            settings.NotifyAllChanged();
        }

        private static void Copy(Settings from, Settings to)
        {
            // Read-only properties are skipped. Every other public property is set on the target
            // from the source's getter.
            foreach (PropertyInfo p in typeof(Settings).GetProperties())
                if (p.CanWrite) p.SetValue(to, p.GetValue(from, null), null);
        }
    }
}
