/*
 * A fixed dialog that edits one reference cursor of a project: its X and Y coordinates and its
 * red-line checkbox. Callers set Project first and then Index. The Index setter looks the cursor
 * up in the project's mapping and passes it to the ReferenceCursor setter, which fills the labels,
 * spin boxes, checkbox and title. OK converts the entered values back and moves the cursor through
 * its drag helper. It then repaints the project, reports the change to the mapping and closes with
 * DialogResult.OK. Cancel closes through the designer-set DialogResult.Cancel without touching the
 * cursor.
 */
using System;
using System.Windows.Forms;
using EASE.Address.Objects;
using EASE.Address.SB;
using System.Drawing;
using EASE.Address.Properties;

namespace EASE.Address.Controls
{
    /// <summary>
    /// Zusammenfassung für FormEditRefcursorPosition.
    /// </summary>
    public class FormEditRefcursorPosition : System.Windows.Forms.Form
    {
        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        private ReferenceCursor _refCursor = null;

        private Project _project = null;

        private NumericUpDown numericUpDownX;

        private NumericUpDown numericUpDownY;

        private int _index = -1;

        private Button buttonOK;
        private Button buttonCancel;
        private Label labelX;
        private Label labelY;
        private CheckBox checkBoxSnap;

        public FormEditRefcursorPosition()
        {
            InitializeComponent();

            Icon = EASEAddress.ApplicationIcon;
        }

        public Project Project
        {
            set { _project = value; }
        }

		public int Index
        {
            get { return _index; }
            // Project must already be set, because the index is resolved against
            // _project.Mapping.ReferenceCursors at once and the controls are refilled from the
            // cursor found there.
            set { _index = value; ReferenceCursor = _project.Mapping.ReferenceCursors[_index]; }
        }

		public ReferenceCursor ReferenceCursor
        {
            set
            {
                _refCursor = value;
                this.labelX.Text = string.Format("X [{0}]:", UnitHelper.LengthTag);
                this.labelY.Text = string.Format("Y [{0}]:", UnitHelper.LengthTag);
				// Coordinates are converted from the cursor's stored unit into the length unit
				// named in the labels. NumericUpDown.Value throws if the result lies outside the
				// ±1000 range with two decimals set in InitializeComponent.
				numericUpDownX.Value = (decimal)UnitHelper.ConvertM2X(_refCursor.X);
				numericUpDownY.Value = (decimal)UnitHelper.ConvertM2X(_refCursor.Y);
                checkBoxSnap.Checked = _refCursor.DrawRedLine;
                Text = string.Format(Strings.EditReferenceCursorPositionTitle, _refCursor.text);
			}
        }

		private void ButtonOKClick(object sender, EventArgs e)
        {
			// This reverses the conversion made in the ReferenceCursor setter, so the cursor gets
			// values in its own stored unit again.
			float x = UnitHelper.ConvertX2M((float)numericUpDownX.Value);
			float y = UnitHelper.ConvertX2M((float)numericUpDownY.Value);

			_refCursor.DrawRedLine = this.checkBoxSnap.Checked;
			// The move goes through the cursor's drag helper, not by writing X and Y directly. The
			// repaint and the "ReferenceCursorPosition" coverage notice follow, so the view and
			// the mapping see the new position.
			_refCursor.DragHelper.MoveTo(new PointF(x,y));
            _project.Repaint();
            _project.Mapping.CoverageChanged("ReferenceCursorPosition");
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Die verwendeten Ressourcen bereinigen.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Vom Windows Form-Designer generierter Code
        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormEditRefcursorPosition));
			this.numericUpDownX = new System.Windows.Forms.NumericUpDown();
			this.numericUpDownY = new System.Windows.Forms.NumericUpDown();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.labelX = new System.Windows.Forms.Label();
			this.labelY = new System.Windows.Forms.Label();
			this.checkBoxSnap = new System.Windows.Forms.CheckBox();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownX)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownY)).BeginInit();
			this.SuspendLayout();
			// 
			// numericUpDownX
			// 
			this.numericUpDownX.DecimalPlaces = 2;
			resources.ApplyResources(this.numericUpDownX, "numericUpDownX");
			this.numericUpDownX.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
			this.numericUpDownX.Minimum = new decimal(new int[] {
            1000,
            0,
            0,
            -2147483648});
			this.numericUpDownX.Name = "numericUpDownX";
			// 
			// numericUpDownY
			// 
			this.numericUpDownY.DecimalPlaces = 2;
			resources.ApplyResources(this.numericUpDownY, "numericUpDownY");
			this.numericUpDownY.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
			this.numericUpDownY.Minimum = new decimal(new int[] {
            1000,
            0,
            0,
            -2147483648});
			this.numericUpDownY.Name = "numericUpDownY";
			// 
			// buttonOK
			// 
			resources.ApplyResources(this.buttonOK, "buttonOK");
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.UseVisualStyleBackColor = true;
			this.buttonOK.Click += new System.EventHandler(this.ButtonOKClick);
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			resources.ApplyResources(this.buttonCancel, "buttonCancel");
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			// 
			// labelX
			// 
			resources.ApplyResources(this.labelX, "labelX");
			this.labelX.Name = "labelX";
			// 
			// labelY
			// 
			resources.ApplyResources(this.labelY, "labelY");
			this.labelY.Name = "labelY";
			// 
			// checkBoxSnap
			// 
			resources.ApplyResources(this.checkBoxSnap, "checkBoxSnap");
			this.checkBoxSnap.Name = "checkBoxSnap";
			this.checkBoxSnap.UseVisualStyleBackColor = true;
			// 
			// FormEditRefcursorPosition
			// 
			this.AcceptButton = this.buttonOK;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.buttonCancel;
			this.Controls.Add(this.checkBoxSnap);
			this.Controls.Add(this.labelY);
			this.Controls.Add(this.labelX);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.numericUpDownY);
			this.Controls.Add(this.numericUpDownX);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormEditRefcursorPosition";
			this.ShowIcon = false;
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownX)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownY)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion



	}



}
