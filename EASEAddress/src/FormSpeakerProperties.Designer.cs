using EASE.Address.SB;

namespace EASE.Address
{
  partial class FormSpeakerProperties
  {
    private System.ComponentModel.IContainer components = null;
    private System.Windows.Forms.ComboBox comboBoxType;
    private System.Windows.Forms.NumericUpDown numericUpDownX;
    private System.Windows.Forms.NumericUpDown numericUpDownY;
    private System.Windows.Forms.NumericUpDown numericUpDownGain;
    private System.Windows.Forms.CheckBox checkBoxType;
    private System.Windows.Forms.CheckBox checkBoxX;
    private System.Windows.Forms.CheckBox checkBoxY;
    private System.Windows.Forms.CheckBox checkBoxGain;
    private System.Windows.Forms.Label labelHeader;
    private System.Windows.Forms.Button buttonOK;
    private System.Windows.Forms.Button buttonCancel;
    private System.Windows.Forms.Label labelType;
    private System.Windows.Forms.Label labelX;
    private System.Windows.Forms.Label labelY;
    private System.Windows.Forms.Label labelGain;
    private System.Windows.Forms.CheckBox checkBoxMute;
    private System.Windows.Forms.ComboBox comboBoxTapSettings;
    private System.Windows.Forms.Label labelTapSettings;
    private System.Windows.Forms.CheckBox checkBoxTapSettings;

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormSpeakerProperties));
      this.comboBoxType = new System.Windows.Forms.ComboBox();
      this.numericUpDownX = new System.Windows.Forms.NumericUpDown();
      this.numericUpDownY = new System.Windows.Forms.NumericUpDown();
      this.numericUpDownGain = new System.Windows.Forms.NumericUpDown();
      this.checkBoxType = new System.Windows.Forms.CheckBox();
      this.checkBoxX = new System.Windows.Forms.CheckBox();
      this.checkBoxY = new System.Windows.Forms.CheckBox();
      this.checkBoxGain = new System.Windows.Forms.CheckBox();
      this.labelHeader = new System.Windows.Forms.Label();
      this.buttonOK = new System.Windows.Forms.Button();
      this.buttonCancel = new System.Windows.Forms.Button();
      this.labelType = new System.Windows.Forms.Label();
      this.labelX = new System.Windows.Forms.Label();
      this.labelY = new System.Windows.Forms.Label();
      this.labelGain = new System.Windows.Forms.Label();
      this.checkBoxMute = new System.Windows.Forms.CheckBox();
      this.comboBoxTapSettings = new System.Windows.Forms.ComboBox();
      this.labelTapSettings = new System.Windows.Forms.Label();
      this.checkBoxTapSettings = new System.Windows.Forms.CheckBox();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownX)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownY)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownGain)).BeginInit();
      this.SuspendLayout();
      // 
      // comboBoxType
      // 
      this.comboBoxType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.comboBoxType.FormattingEnabled = true;
      resources.ApplyResources(this.comboBoxType, "comboBoxType");
      this.comboBoxType.Name = "comboBoxType";
      this.comboBoxType.SelectedIndexChanged += new System.EventHandler(this.comboBoxType_SelectedIndexChanged);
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
      // numericUpDownGain
      // 
      this.numericUpDownGain.DecimalPlaces = 1;
      resources.ApplyResources(this.numericUpDownGain, "numericUpDownGain");
      this.numericUpDownGain.Maximum = new decimal(new int[] {
            90,
            0,
            0,
            0});
      this.numericUpDownGain.Minimum = new decimal(new int[] {
            90,
            0,
            0,
            -2147483648});
      this.numericUpDownGain.Name = "numericUpDownGain";
      // 
      // checkBoxType
      // 
      resources.ApplyResources(this.checkBoxType, "checkBoxType");
      this.checkBoxType.Name = "checkBoxType";
      this.checkBoxType.UseVisualStyleBackColor = true;
      this.checkBoxType.CheckedChanged += new System.EventHandler(this.checkBox_CheckedChanged);
      // 
      // checkBoxX
      // 
      resources.ApplyResources(this.checkBoxX, "checkBoxX");
      this.checkBoxX.Name = "checkBoxX";
      this.checkBoxX.UseVisualStyleBackColor = true;
      this.checkBoxX.CheckedChanged += new System.EventHandler(this.checkBox_CheckedChanged);
      // 
      // checkBoxY
      // 
      resources.ApplyResources(this.checkBoxY, "checkBoxY");
      this.checkBoxY.Name = "checkBoxY";
      this.checkBoxY.UseVisualStyleBackColor = true;
      this.checkBoxY.CheckedChanged += new System.EventHandler(this.checkBox_CheckedChanged);
      // 
      // checkBoxGain
      // 
      resources.ApplyResources(this.checkBoxGain, "checkBoxGain");
      this.checkBoxGain.Name = "checkBoxGain";
      this.checkBoxGain.UseVisualStyleBackColor = true;
      this.checkBoxGain.CheckedChanged += new System.EventHandler(this.checkBox_CheckedChanged);
      // 
      // labelHeader
      // 
      resources.ApplyResources(this.labelHeader, "labelHeader");
      this.labelHeader.Name = "labelHeader";
      // 
      // buttonOK
      // 
      resources.ApplyResources(this.buttonOK, "buttonOK");
      this.buttonOK.Name = "buttonOK";
      this.buttonOK.UseVisualStyleBackColor = true;
      this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
      // 
      // buttonCancel
      // 
      this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      resources.ApplyResources(this.buttonCancel, "buttonCancel");
      this.buttonCancel.Name = "buttonCancel";
      this.buttonCancel.UseVisualStyleBackColor = true;
      // 
      // labelType
      // 
      resources.ApplyResources(this.labelType, "labelSpeakertype");
      this.labelType.Name = "labelSpeakertype";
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
      // labelGain
      // 
      resources.ApplyResources(this.labelGain, "labelGain");
      this.labelGain.Name = "labelGain";
      // 
      // checkBoxMute
      // 
      resources.ApplyResources(this.checkBoxMute, "checkBoxMute");
      this.checkBoxMute.Name = "checkBoxMute";
      this.checkBoxMute.UseVisualStyleBackColor = true;
      // 
      // comboBoxTapSettings
      // 
      this.comboBoxTapSettings.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.comboBoxTapSettings.FormattingEnabled = true;
      resources.ApplyResources(this.comboBoxTapSettings, "comboBoxTapSettings");
      this.comboBoxTapSettings.Name = "comboBoxTapSettings";
      this.comboBoxTapSettings.SelectedIndexChanged += new System.EventHandler(this.comboBoxTapSettings_SelectedIndexChanged);
      // 
      // labelTapSettings
      // 
      resources.ApplyResources(this.labelTapSettings, "labelTapSettings");
      this.labelTapSettings.Name = "labelTapSettings";
      // 
      // checkBoxTapSettings
      // 
      resources.ApplyResources(this.checkBoxTapSettings, "checkBoxTapSettings");
      this.checkBoxTapSettings.Name = "checkBoxTapSettings";
      this.checkBoxTapSettings.UseVisualStyleBackColor = true;
      this.checkBoxTapSettings.CheckedChanged += new System.EventHandler(this.checkBox_CheckedChanged);
      // 
      // FormSpeakerProperties
      // 
      this.AcceptButton = this.buttonOK;
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this.buttonCancel;
      this.Controls.Add(this.labelTapSettings);
      this.Controls.Add(this.checkBoxMute);
      this.Controls.Add(this.labelX);
      this.Controls.Add(this.labelGain);
      this.Controls.Add(this.labelY);
      this.Controls.Add(this.buttonCancel);
      this.Controls.Add(this.buttonOK);
      this.Controls.Add(this.labelHeader);
      this.Controls.Add(this.checkBoxGain);
      this.Controls.Add(this.checkBoxY);
      this.Controls.Add(this.checkBoxX);
      this.Controls.Add(this.numericUpDownGain);
      this.Controls.Add(this.numericUpDownY);
      this.Controls.Add(this.numericUpDownX);
      this.Controls.Add(this.comboBoxType);
      this.Controls.Add(this.labelType);
      this.Controls.Add(this.checkBoxType);
      this.Controls.Add(this.comboBoxTapSettings);
      this.Controls.Add(this.checkBoxTapSettings);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "FormSpeakerProperties";
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownX)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownY)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownGain)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();

    }
  }
}
