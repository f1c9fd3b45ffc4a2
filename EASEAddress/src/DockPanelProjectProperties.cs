/*
 * A dockable panel that shows and edits a project's author, company, title, notes and temperature,
 * and its air-pressure and humidity units. Data moves both ways: UpdateFields copies project
 * values into the controls when a project is assigned, when the project reports a change to one of
 * a listed set of properties, or when the app-wide MetricUnits setting changes. Going the other
 * way, the text boxes' TextChanged and Leave handlers and the combos' SelectedIndexChanged
 * handlers write control values back into the project. The two flags bTextChangeCausedByProject
 * and bFieldsUpdating keep these two directions from feeding each other.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;
using EASE.Address.Objects;
using EASE.Address.SB;

namespace EASE.Address
{
	/// <summary>
	/// Summary description for DockPanelProjectProperties.
	/// </summary>
	public class DockPanelProjectProperties : DockContent
	{
		#region Instance data

		/// <summary>
		/// The project being shown; the Project setter moves the PropertyChanged subscription from
		/// the old project to the new one.
		/// </summary>
		Project project;
		/// <summary>
		/// True while this panel is writing into the project, so project_PropertyChanged skips
		/// UpdateFields and does not overwrite what the user is typing.
		/// </summary>
		bool bTextChangeCausedByProject;
		/// <summary>
		/// Set while UpdateFields shows the project, so the combos' handlers do not write the shown
		/// selection back into the project.
		/// </summary>
		bool bFieldsUpdating;
		
		#endregion
		/// <summary>
		/// Turns on double-buffered, resize-redrawing painting, builds the controls, fills the unit
		/// combos and listens for app-wide setting changes.
		/// </summary>
		public DockPanelProjectProperties()
		{
			this.SetStyle(ControlStyles.ResizeRedraw| 
				ControlStyles.OptimizedDoubleBuffer|
				ControlStyles.AllPaintingInWmPaint|
				ControlStyles.ContainerControl|
				ControlStyles.Selectable,true);
			this.UpdateStyles();
			InitializeComponent();

            // Must follow InitializeComponent, because the combo boxes are created there.
            SyncUnitsComboItems();

			// Closing the panel hides it instead of disposing it, so the same instance can be
			// shown again.
			HideOnClose = true;
            EASEAddress.Instance.PropertyChanged += new PropertyChangedEventHandler(Instance_PropertyChanged);
		}
		/// <summary>
		/// Loads the current unit names into both combos. When the item count already matches the
		/// unit array, each entry is overwritten in place. Otherwise the list is cleared and
		/// refilled, which also clears the selection until UpdateFields sets it again.
		/// </summary>
		private void SyncUnitsComboItems()
        {
            if (this.comboBoxAirPressure.Items.Count != UnitHelper.AirPressureUnits.Length)
            {
                this.comboBoxAirPressure.Items.Clear();
                this.comboBoxAirPressure.Items.AddRange(UnitHelper.AirPressureUnits);
            }
            else
            {
                //Efficient copy
                string[] units = UnitHelper.AirPressureUnits;
                for (int i = 0; i < units.Length; i++)
                {
                    this.comboBoxAirPressure.Items[i] = units[i];
                }
            }
            if (this.comboBoxHumidity.Items.Count != UnitHelper.HumidityUnits.Length)
            {
                this.comboBoxHumidity.Items.Clear();
                this.comboBoxHumidity.Items.AddRange(UnitHelper.HumidityUnits);
            }
            else
            {
                //Efficient copy
                string[] units = UnitHelper.HumidityUnits;
                for (int i = 0; i < units.Length; i++)
                {
                    this.comboBoxHumidity.Items[i] = units[i];
                }
            }
        }
        /// <summary>
        /// Reacts only to MetricUnits: it relabels the combo items, then re-shows the fields so the
        /// temperature and its unit label follow the new unit system.
        /// </summary>
        void Instance_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if ((e.PropertyName == "MetricUnits"))
            {
                this.SyncUnitsComboItems();                
                UpdateFields();
            }
        }
		/// <summary>
		/// Fixed key that the docking library stores with the saved layout to recognise this panel
		/// when restoring it.
		/// </summary>
		protected override string GetPersistString()
		{
			return "EASE.Address.DockPanelProjectProperties";
		}

		public Project Project
		{
			get{return this.project;}
			set
			{
				// Assigning the same project again does nothing; a new project triggers a full
				// refresh of the fields.
				if( project != value )
				{
					// A freshly created delegate unsubscribes correctly, because delegate equality
					// compares target and method.
					if (project != null) project.PropertyChanged -= new PropertyChangedEventHandler(project_PropertyChanged);
					project = value;  
					project.PropertyChanged+=new PropertyChangedEventHandler(project_PropertyChanged);  
					UpdateFields();
				}
			}
		}

		/// <summary>
		/// Refreshes the controls only for the listed property names, including ProjectCleared and
		/// ProjectLoaded, and only when the change did not start in this panel.
		/// </summary>
		private void project_PropertyChanged( object sender,  PropertyChangedEventArgs e)
		{
			// check if the updated property is not synchronized with the dialog (i.e. the project is already the new one and the dialog needs to synchronize)
			if(!this.bTextChangeCausedByProject && ( System.Array.IndexOf(new string[]{"Author","AuthorsCompany","Title","Notes", "Humidity", "AirPressure", "Temperature", "ProjectCleared", "ProjectLoaded"},e.PropertyName)>=0) )
				UpdateFields();
		}

		/// <summary>
		/// Shows the temperature converted from the internal unit with one decimal, for example
		/// 21.34 shows as "21.3". The label is built as "&lt;TemperatureLabel&gt; [&lt;unit&gt;]:".
		/// </summary>
		private void UpdateFields()
		{
            this.textBoxAuthor.Text = project.Author;
            this.textBoxCompany.Text = project.AuthorsCompany;
            this.textBoxTitle.Text = project.Title;
            this.textBoxNotes.Text = project.Notes;
            this.labelTemperature.Text = string.Format("{0} [{1}]:", Strings.TemperatureLabel, UnitHelper.TemperatureUnit);
            this.textBoxTemperature.Text = string.Format("{0:F1}", UnitHelper.TemperatureFromInternal(project.Temperature));

            // A factor missing from the table gives IndexOf -1, and Math.Max turns that into 0, so
            // the first unit is shown instead of throwing on SelectedIndex = -1; the project keeps
            // its factor until the user picks another.
            this.bFieldsUpdating = true;
            this.comboBoxAirPressure.SelectedIndex = Math.Max(0,Array.IndexOf<float>(UnitHelper.AirPressureFactors, project.AirPressureFactor));
            this.comboBoxHumidity.SelectedIndex = Math.Max(0, Array.IndexOf<float>(UnitHelper.HumidityFactors, project.HumidityFactor));
            this.bFieldsUpdating = false;
		}
		/// <summary>
		/// Pushes every text field into the project in one go without marking it dirty. The
		/// temperature is assigned only if it parses and converts; otherwise the stored value
		/// stays.
		/// </summary>
		public void UpdateProjectFromFields()
		{
			// let's save typing... ;-)
            Project p = this.project;

            p.Author = this.textBoxAuthor.Text;
            p.AuthorsCompany = this.textBoxCompany.Text;
            p.Title = this.textBoxTitle.Text;
            p.Notes = this.textBoxNotes.Text;
            try
            {
                // float.Parse uses the current culture; text such as "abc" throws, and the empty
                // catch leaves the old temperature in place.
                float fTemp = UnitHelper.TemperatureToInternal(float.Parse(this.textBoxTemperature.Text));
                p.Temperature = fTemp;
            }
            catch
            {
            }
		}
		/// <summary>
		/// Enter commits the field as leaving it would. The multi-line notes box (AcceptsReturn) is
		/// not marked Handled, so it still receives the new line.
		/// </summary>
		private void textbox_keypress(object sender,System.Windows.Forms.KeyPressEventArgs e)
		{
			// if user presses Enter key in single-line text box: simulate Leave event...
			if(e.KeyChar==(char)Keys.Enter)
			{
				// Null is passed for the EventArgs, which textbox_common_leave never reads.
				textbox_common_leave(sender,null);
				// in single-line text boxes we handle the Enter ourselves
				// or else we get a ding sound :-(
				if(!sender.Equals(this.textBoxNotes))
					e.Handled = true;
			}
		}

		/// <summary>
		/// Called when the TextBox lose the input focus
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void textbox_common_leave(object sender, System.EventArgs e)
		{
			// With no project there is nothing to write back.
			if(this.project == null)
				return;

			// before we update the project we have to avoid
			// that it syncs back (and changes what user has just typed)
			// messy feedback... ;-)
            bTextChangeCausedByProject = true;

            // update notes in project
            if (sender.Equals(this.textBoxNotes))
            {
                // Notes and title always mark the project dirty on leave; author and company do so
                // only when the text differs from the stored value.
                project.Notes = this.textBoxNotes.Text;
                project.SetDirtyStatus();
            }
            else
            {
                // update title in project
                if (sender.Equals(this.textBoxTitle))
                {
                    project.Title = this.textBoxTitle.Text;
                    project.SetDirtyStatus();
                }
                else
                {
                    //check if Author has changed and update in project
                    if (sender.Equals(this.textBoxAuthor))
                    {
                        if (project.Author != this.textBoxAuthor.Text)
                        {
                            project.Author = this.textBoxAuthor.Text;
                            project.SetDirtyStatus();
                        }
                    }
                    else
                    {
                        //check if Company has changed and update in project
                        if (sender.Equals(this.textBoxCompany))
                        {
                            if (project.AuthorsCompany != this.textBoxCompany.Text)
                            {
                                project.AuthorsCompany = this.textBoxCompany.Text;
                                project.SetDirtyStatus();
                            }
                        }
                        else
                        {
                            // Temperature is parsed, converted to the internal unit and stored,
                            // and only then is the project marked dirty.
                            if (sender.Equals(this.textBoxTemperature))
                            {
                                try
                                {
                                    // A parse or conversion failure jumps to the catch, where
                                    // UpdateFields replaces the bad text with the stored
                                    // temperature.
                                    float fTemp = UnitHelper.TemperatureToInternal(float.Parse(this.textBoxTemperature.Text));
                                    this.project.Temperature = fTemp;
                                    this.project.SetDirtyStatus();
                                }
                                catch
                                {
                                    //Reset...
                                    UpdateFields();
                                }
                            }
                        }
                    }
                }
            }

			// let the project sync the dialog again
			bTextChangeCausedByProject = false;
		}

        /// <summary>
        /// Skipped while UpdateFields sets the index. The selected index picks from
        /// AirPressureFactors by position, so selecting item 1 stores AirPressureFactors[1]; the
        /// items and the factor array must have the same order and length.
        /// </summary>
        private void comboBoxAirPressure_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.bFieldsUpdating) return;
            // Raised around the write so that a change event the project may raise does not
            // refresh the fields back.
            this.bTextChangeCausedByProject = true;
            this.project.AirPressureFactor = UnitHelper.AirPressureFactors[this.comboBoxAirPressure.SelectedIndex];
            this.project.SetDirtyStatus();
            this.bTextChangeCausedByProject = false;
        }

        /// <summary>
        /// Same as the air-pressure handler, but for HumidityFactors; the item order must match the
        /// factor order.
        /// </summary>
        private void comboBoxHumidity_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.bFieldsUpdating) return;
            this.bTextChangeCausedByProject = true;
            this.project.HumidityFactor = UnitHelper.HumidityFactors[this.comboBoxHumidity.SelectedIndex];
            this.project.SetDirtyStatus();
            this.bTextChangeCausedByProject = false;
        }

        /// <summary>
        /// Every keystroke is copied straight into the project; marking it dirty is left to the
        /// Leave handler.
        /// </summary>
        private void textboxTitle_TextChanged(object sender, System.EventArgs e)
        {
            this.project.Title = this.textBoxTitle.Text;
        }

        /// <summary>
        /// Copies the notes into the project on each change, like the other TextChanged handlers.
        /// </summary>
        private void textBoxNotes_TextChanged(object sender, System.EventArgs e)
        {
            this.project.Notes = this.textBoxNotes.Text;
        }

        private void textboxAuthor_TextChanged(object sender, System.EventArgs e)
        {
            this.project.Author = this.textBoxAuthor.Text;
        }

        private void textboxCompany_TextChanged(object sender, System.EventArgs e)
        {
            this.project.AuthorsCompany = this.textBoxCompany.Text;
        }

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only the designer's component container is disposed here, before the base class
			// cleans up.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// The comboBoxAirPressure.
		/// </summary>
		private ComboBox comboBoxAirPressure;

		/// <summary>
		/// The comboBoxHumidity.
		/// </summary>
		private ComboBox comboBoxHumidity;

		/// <summary>
		/// The labelHumidity.
		/// </summary>
		private Label labelHumidity;

		/// <summary>
		/// The labelAirPressure.
		/// </summary>
		private Label labelAirPressure;

		/// <summary>
		/// The textBoxTemperature.
		/// </summary>
		private TextBox textBoxTemperature;

		/// <summary>
		/// The labelTemperature.
		/// </summary>
		private Label labelTemperature;

		/// <summary>
		/// The textBoxAuthor.
		/// </summary>
		private TextBox textBoxAuthor;

		/// <summary>
		/// The label2.
		/// </summary>
		private Label label2;

		/// <summary>
		/// The textBoxNotes.
		/// </summary>
		private TextBox textBoxNotes;

		/// <summary>
		/// The textBoxTitle.
		/// </summary>
		private TextBox textBoxTitle;

		/// <summary>
		/// The label3.
		/// </summary>
		private Label label3;

		/// <summary>
		/// The label1.
		/// </summary>
		private Label label1;

		/// <summary>
		/// The textBoxCompany.
		/// </summary>
		private TextBox textBoxCompany;

		/// <summary>
		/// The label4.
		/// </summary>
		private Label label4;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DockPanelProjectProperties));
            this.comboBoxAirPressure = new System.Windows.Forms.ComboBox();
            this.comboBoxHumidity = new System.Windows.Forms.ComboBox();
            this.labelHumidity = new System.Windows.Forms.Label();
            this.labelAirPressure = new System.Windows.Forms.Label();
            this.textBoxTemperature = new System.Windows.Forms.TextBox();
            this.labelTemperature = new System.Windows.Forms.Label();
            this.textBoxAuthor = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.textBoxNotes = new System.Windows.Forms.TextBox();
            this.textBoxTitle = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.textBoxCompany = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // comboBoxAirPressure
            // 
            resources.ApplyResources(this.comboBoxAirPressure, "comboBoxAirPressure");
            this.comboBoxAirPressure.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxAirPressure.Name = "comboBoxAirPressure";
            this.comboBoxAirPressure.SelectedIndexChanged += new System.EventHandler(this.comboBoxAirPressure_SelectedIndexChanged);
            // 
            // comboBoxHumidity
            // 
            resources.ApplyResources(this.comboBoxHumidity, "comboBoxHumidity");
            this.comboBoxHumidity.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxHumidity.Name = "comboBoxHumidity";
            this.comboBoxHumidity.SelectedIndexChanged += new System.EventHandler(this.comboBoxHumidity_SelectedIndexChanged);
            // 
            // labelHumidity
            // 
            resources.ApplyResources(this.labelHumidity, "labelHumidity");
            this.labelHumidity.Name = "labelHumidity";
            // 
            // labelAirPressure
            // 
            resources.ApplyResources(this.labelAirPressure, "labelAirPressure");
            this.labelAirPressure.Name = "labelAirPressure";
            // 
            // textBoxTemperature
            // 
            resources.ApplyResources(this.textBoxTemperature, "textBoxTemperature");
            this.textBoxTemperature.Name = "textBoxTemperature";
            this.textBoxTemperature.Leave += new System.EventHandler(this.textbox_common_leave);
            this.textBoxTemperature.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textbox_keypress);
            // 
            // labelTemperature
            // 
            resources.ApplyResources(this.labelTemperature, "labelTemperature");
            this.labelTemperature.Name = "labelTemperature";
            // 
            // textBoxAuthor
            // 
            resources.ApplyResources(this.textBoxAuthor, "textBoxAuthor");
            this.textBoxAuthor.Name = "textBoxAuthor";
            this.textBoxAuthor.TextChanged += new System.EventHandler(this.textboxAuthor_TextChanged);
            this.textBoxAuthor.Leave += new System.EventHandler(this.textbox_common_leave);
            this.textBoxAuthor.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textbox_keypress);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // textBoxNotes
            // 
            this.textBoxNotes.AcceptsReturn = true;
            resources.ApplyResources(this.textBoxNotes, "textBoxNotes");
            this.textBoxNotes.Name = "textBoxNotes";
            this.textBoxNotes.TextChanged += new System.EventHandler(this.textBoxNotes_TextChanged);
            this.textBoxNotes.Leave += new System.EventHandler(this.textbox_common_leave);
            // 
            // textBoxTitle
            // 
            resources.ApplyResources(this.textBoxTitle, "textBoxTitle");
            this.textBoxTitle.Name = "textBoxTitle";
            this.textBoxTitle.TextChanged += new System.EventHandler(this.textboxTitle_TextChanged);
            this.textBoxTitle.Leave += new System.EventHandler(this.textbox_common_leave);
            this.textBoxTitle.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textbox_keypress);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // textBoxCompany
            // 
            resources.ApplyResources(this.textBoxCompany, "textBoxCompany");
            this.textBoxCompany.Name = "textBoxCompany";
            this.textBoxCompany.TextChanged += new System.EventHandler(this.textboxCompany_TextChanged);
            this.textBoxCompany.Leave += new System.EventHandler(this.textbox_common_leave);
            this.textBoxCompany.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textbox_keypress);
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // DockPanelProjectProperties
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.textBoxCompany);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.comboBoxAirPressure);
            this.Controls.Add(this.comboBoxHumidity);
            this.Controls.Add(this.labelHumidity);
            this.Controls.Add(this.labelAirPressure);
            this.Controls.Add(this.textBoxTemperature);
            this.Controls.Add(this.labelTemperature);
            this.Controls.Add(this.textBoxAuthor);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.textBoxNotes);
            this.Controls.Add(this.textBoxTitle);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label1);
            this.DockAreas = ((WeifenLuo.WinFormsUI.Docking.DockAreas)(((((WeifenLuo.WinFormsUI.Docking.DockAreas.Float | WeifenLuo.WinFormsUI.Docking.DockAreas.DockLeft)
                        | WeifenLuo.WinFormsUI.Docking.DockAreas.DockRight)
                        | WeifenLuo.WinFormsUI.Docking.DockAreas.DockTop)
                        | WeifenLuo.WinFormsUI.Docking.DockAreas.DockBottom)));
            this.Name = "DockPanelProjectProperties";
            this.ResumeLayout(false);
            this.PerformLayout();
		}
		#endregion
	}
}
