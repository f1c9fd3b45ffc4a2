/*
 * Edits the type, position, gain or tap setting, and mute state of one or more loudspeakers in a
 * single dialog. Assigning Loudspeakers or SelectedLoudspeaker runs UpdateControls, which fills
 * the controls from the first speaker and unchecks the check box of any field where the other
 * speakers differ. Voltage must be set before the speakers: UpdateControls reads it to choose
 * between gain and tap controls, and the Voltage setter only refreshes the type list. On OK,
 * buttonOK_Click writes each checked field to every speaker and records category names in Changes.
 * The updating flag keeps the type handler from rebuilding taps while controls are filled by code.
 */
using EASE.Address.Objects;
using EASE.Address.SB;
using EASE.Base.GLL;
using ALSAZO.Base;
using S3.GUI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace EASE.Address
{
  /// <summary>
  /// Declares an Address-specific speaker configuration dialog.
  /// </summary>
  public partial class FormSpeakerProperties : Form
  {
    /// <summary>
    /// Holds each category name at most once across OK clicks; nothing here clears it, so a reused
    /// dialog keeps earlier entries.
    /// </summary>
    private List<string> changes = new List<string>();

    private List<Loudspeaker> loudspeakers;
    /// <summary>
    /// True while controls are filled by code, so comboBoxType_SelectedIndexChanged returns without
    /// rebuilding the tap list.
    /// </summary>
    private bool updating;
    private NetworkVoltage networkVoltage;

    /// <summary>
    /// Initializes a new speaker configuration dialog.
    /// </summary>
    public FormSpeakerProperties()
    {
      InitializeComponent();
      Icon = EASEAddress.ApplicationIcon;

      // A positive Volts means voltage mode, with a filtered type list and tap settings instead of
      // gain; zero or less lists all types and shows gain.
      networkVoltage = NetworkVoltage.Standard;

      UpdateTypeList();
    }

    private void UpdateTypeList()
    {
      // Only types that ForVoltage returns for the current voltage are offered in voltage mode,
      // which limits what the user can pick before CanBeDriven is checked on OK.
      List<GLLMetadata> types = networkVoltage.Volts > 0.0 ? EASEAddress.LoudspeakerTypes.ForVoltage(Voltage) : EASEAddress.LoudspeakerTypes.All;
      // The list is only rebuilt when it differs, so the same list keeps its selection.
      if (comboBoxType.Items.Cast<GLLMetadata>().SequenceEqual(types))
        return;

      comboBoxType.Items.Clear();
      comboBoxType.Items.AddRange(types.ToArray());
    }

    private void UpdateTapSettings()
    {
      // The tap combo box is shown only in voltage mode, so this guard also keeps the division by
      // Volts below from running with zero volts.
      if (!comboBoxTapSettings.Visible)
        return;

      updating = true;
      comboBoxTapSettings.Items.Clear();

      if (comboBoxType.SelectedItem is GLLMetadata gll)
      {
        // Gets the type's own current transformer and tap keys at this voltage, so the matching
        // item can be preselected after a type change.
        string[] current = gll.GetTrafoAndTapKeys(Voltage);
        for (int transformerIndex = 0; transformerIndex < gll.Data.SystemData.Transformers.Count; transformerIndex++)
        {
          // Marks transformers whose rated voltage differs from the network voltage by 1% or more,
          // e.g. rated 100 V on a 70 V network gives 100/70 - 1 ≈ 0.43, so the label gets "* ";
          // rated 70 V gives 0 and no mark.
          string prefix = Math.Abs(gll.Data.SystemData.Transformers[transformerIndex].RatedVoltage / networkVoltage.Volts - 1.0) < 0.01 ? "" : "* ";
          string transformerKey = gll.Data.SystemData.Transformers[transformerIndex].Key;
          // Taps are computed from the network volts and the first value of the first
          // configuration of the first input, so the type must have at least one of each.
          TapSettingBuffer tapSettings = gll.Data.SystemData.Transformers[transformerIndex].GetTaps(networkVoltage.Volts, gll.Data.SystemData.Inputs[0].Configurations[0].Values[0].Value, GLLManager.DefaultTapMode);
          for (int tapIndex = 0; tapIndex < tapSettings.Count; tapIndex++)
          {
            string tapKey = tapSettings[tapIndex].Key;
            // The item's value is the pair [transformerKey, tapKey] that buttonOK_Click unpacks
            // into SetTapAndTrafoKey.
            LabeledObject item = new LabeledObject(string.Format(prefix + "{0} ({1})", tapSettings[tapIndex].Label, gll.Data.SystemData.Transformers[transformerIndex].Label), new string[] { transformerKey, tapKey });
            comboBoxTapSettings.Items.Add(item);
            if (current[0] == transformerKey && current[1] == tapKey)
              comboBoxTapSettings.SelectedItem = item;
          }
        }
      }

      updating = false;
    }

    /// <summary>
    /// Gets or sets the nominal network voltage the speaker summary uses to estimate voltage drop-off internally in each speaker.
    /// </summary>
    public NetworkVoltage Voltage
    {
      get => networkVoltage;
      set
      {
        networkVoltage = value;
        UpdateTypeList();
      }
    }

    /// <summary>
    /// Gets or sets the Loudspeaker to be managed in this dialog.
    /// </summary>
    public List<Loudspeaker> Loudspeakers
    {
      get => loudspeakers;
      set
      {
        loudspeakers = value;
        UpdateControls();
      }
    }

    /// <summary>
    /// Gets or sets the first of the Loudspeaker selection in this dialog.
    /// </summary>
    public Loudspeaker SelectedLoudspeaker
    {
      // Returns null when the list is null or empty, because the failed index is caught.
      get
      {
        try
        {
          return loudspeakers[0];
        }
        catch
        {
          return null;
        }
      }
      // Clears the existing list in place, so a list passed in through Loudspeakers is emptied
      // too; with null the list stays empty and the controls are not refreshed.
      set
      {
        if (loudspeakers == null)
          loudspeakers = new List<Loudspeaker>();
        loudspeakers.Clear();

        if (value == null)
          return;
        loudspeakers.Add(value);
        UpdateControls();
      }
    }

    /// <summary>
    /// Does nothing when the list is null or empty; otherwise the first speaker supplies every
    /// shown value.
    /// </summary>
    private void UpdateControls()
    {
      this.updating = true;

      if (loudspeakers != null)
      {
        int count = loudspeakers.Count;
        if (count > 0)
        {
          // All field check boxes start checked; the comparison loop below unchecks those whose
          // values differ between speakers.
          checkBoxType.Checked = true;
          checkBoxX.Checked = true;
          checkBoxY.Checked = true;
          checkBoxGain.Checked = true;
          checkBoxTapSettings.Checked = true;

          numericUpDownGain.Value = (decimal)loudspeakers[0].Gain;
          // Positions are stored in meters and shown in the display length unit, converted back on
          // OK.
          numericUpDownX.Value = (decimal)UnitHelper.ConvertM2X(loudspeakers[0].X);
          numericUpDownY.Value = (decimal)UnitHelper.ConvertM2X(loudspeakers[0].Y);
          // With updating set, the type handler returns early, so the tap list is built here
          // instead, preselected from this speaker's own keys rather than the type's.
          comboBoxType.SelectedItem = loudspeakers[0].Type;
          if (networkVoltage.Volts > 0.0)
          {
            double inputValue = loudspeakers[0].Type.Data.SystemData.Inputs[0].Configurations[0].Values[0].Value;
            comboBoxTapSettings.Items.Clear();
            for (int transformerIndex = 0; transformerIndex < loudspeakers[0].Type.Data.SystemData.Transformers.Count; transformerIndex++)
            {
              string prefix = Math.Abs(loudspeakers[0].Type.Data.SystemData.Transformers[transformerIndex].RatedVoltage / networkVoltage.Volts - 1.0) < 0.01 ? "" : "* ";
              string transformerKey = loudspeakers[0].Type.Data.SystemData.Transformers[transformerIndex].Key;
              TapSettingBuffer tapSettings = loudspeakers[0].Type.Data.SystemData.Transformers[transformerIndex].GetTaps(networkVoltage.Volts, inputValue, GLLManager.DefaultTapMode);
              for (int tapIndex = 0; tapIndex < tapSettings.Count; tapIndex++)
              {
                string tapKey = tapSettings[tapIndex].Key;
                LabeledObject item = new LabeledObject(string.Format(prefix + "{0} ({1})", tapSettings[tapIndex].Label, loudspeakers[0].Type.Data.SystemData.Transformers[transformerIndex].Label), new string[] { transformerKey, tapKey });
                comboBoxTapSettings.Items.Add(item);
                if (loudspeakers[0].TrafoKey == transformerKey && loudspeakers[0].TapKey == tapKey)
                  comboBoxTapSettings.SelectedItem = item;
              }
            }
          }

          bool hasVoltage, single;
          int mutedCount;
          if (networkVoltage.Volts > 0.0)
          {
            hasVoltage = true;
          }
          else
          {
            hasVoltage = false;
          }

          // In voltage mode tap controls replace gain controls; these flags are set again below
          // once it is known whether one or several speakers are edited.
          comboBoxTapSettings.Visible = hasVoltage;
          labelTapSettings.Visible = hasVoltage;
          checkBoxTapSettings.Visible = hasVoltage;
          checkBoxGain.Visible = !hasVoltage;
          labelGain.Visible = !hasVoltage;
          numericUpDownGain.Visible = !hasVoltage;
          single = true;
          mutedCount = loudspeakers[0].Muted ? 1 : 0;
          // Neighbours are compared after rounding to the displayed decimals, so X values of 1.234
          // and 1.231 m both round to 1.23 and X stays checked; type and keys are compared to the
          // first speaker.
          if (loudspeakers.Count > 1)
          {
            labelHeader.Text = string.Format(Strings.ae, loudspeakers.Count);
            for (int index = 1; index < loudspeakers.Count; index++)
            {
              if (Math.Round(loudspeakers[index - 1].X, 2) != Math.Round(loudspeakers[index].X, 2))
                checkBoxX.Checked = false;
              if (Math.Round(loudspeakers[index - 1].Y, 2) != Math.Round(loudspeakers[index].Y, 2))
                checkBoxY.Checked = false;
              if (Math.Round(loudspeakers[index - 1].Gain, 1) != Math.Round(loudspeakers[index].Gain, 1))
                checkBoxGain.Checked = false;
              if (loudspeakers[index].Type != loudspeakers[0].Type)
              {
                checkBoxType.Checked = false;
                checkBoxTapSettings.Checked = false;
                // Taps belong to a type, so with mixed types the tap field cannot be applied to
                // all speakers and its check box is disabled.
                checkBoxTapSettings.Enabled = false;
              }

              if (loudspeakers[index].TapKey != loudspeakers[0].TapKey || loudspeakers[index].TrafoKey != loudspeakers[0].TrafoKey)
                checkBoxTapSettings.Checked = false;
              if (loudspeakers[index].Muted)
                mutedCount += 1;
            }

            single = false;
          }
          else
          {
            labelHeader.Text = string.Format(Strings.af, loudspeakers.Count);
          }

          // A single speaker shows plain labels and no field check boxes; several speakers show
          // the check boxes in the labels' place so fields can be left out.
          checkBoxGain.Visible = !hasVoltage && !single;
          checkBoxTapSettings.Visible = hasVoltage && !single;
          checkBoxType.Visible = !single;
          checkBoxX.Visible = !single;
          checkBoxY.Visible = !single;
          labelGain.Visible = !hasVoltage & single;
          labelTapSettings.Visible = hasVoltage & single;
          labelType.Visible = single;
          labelX.Visible = single;
          labelY.Visible = single;
          labelX.Text = string.Format("X [{0}]:", UnitHelper.LengthTag);
          labelY.Text = string.Format("Y [{0}]:", UnitHelper.LengthTag);

          // Tri-state mute: all muted gives Checked, none gives Unchecked, and a mix such as 2 of
          // 3 gives Indeterminate, which leaves every speaker's Muted flag untouched on OK.
          if (mutedCount == loudspeakers.Count)
          {
            checkBoxMute.CheckState = CheckState.Checked;
          }
          else
          {
            if (mutedCount == 0)
            {
              checkBoxMute.CheckState = CheckState.Unchecked;
            }
            else
            {
              checkBoxMute.CheckState = CheckState.Indeterminate;
            }
          }
        }
      }

      this.updating = false;
    }

    /// <summary>
    /// Each field check box enables its input; buttonOK_Click skips fields whose box is unchecked.
    /// </summary>
    private void checkBox_CheckedChanged(object sender, EventArgs e)
    {
      if (checkBoxType.Equals(sender))
      {
        comboBoxType.Enabled = checkBoxType.Checked;
        return;
      }

      if (checkBoxGain.Equals(sender))
      {
        numericUpDownGain.Enabled = checkBoxGain.Checked;
        return;
      }

      if (checkBoxX.Equals(sender))
      {
        numericUpDownX.Enabled = checkBoxX.Checked;
        return;
      }

      if (checkBoxY.Equals(sender))
      {
        numericUpDownY.Enabled = checkBoxY.Checked;
        return;
      }

      if (checkBoxTapSettings.Equals(sender))
      {
        comboBoxTapSettings.Enabled = checkBoxTapSettings.Checked;
      }
    }

    /// <summary>
    /// Applies the checked fields to each speaker in list order and adds a category name only when
    /// a value really changes.
    /// </summary>
    private void buttonOK_Click(object sender, EventArgs e)
    {
      for (int index = 0; index < loudspeakers.Count; index++)
      {
        Loudspeaker speaker = loudspeakers[index];
        if (checkBoxType.Checked)
        {
          if (!speaker.Type.Equals(comboBoxType.SelectedItem))
          {
            if (!changes.Contains("SpeakerGLL"))
            {
              changes.Add("SpeakerGLL");
            }

            GLLMetadata previousType = speaker.Type;
            speaker.Type = (GLLMetadata)comboBoxType.SelectedItem;
            // If the new type cannot be driven at Voltage, this speaker's type is restored and the
            // method returns without setting DialogResult, so the dialog stays open; speakers
            // earlier in the list keep the values already written to them.
            if (!speaker.CanBeDriven(Voltage))
            {
              speaker.Type = previousType;
              MessageBox.Show(this, Strings.bf, EASEAddress.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
              comboBoxType.SelectedItem = previousType;
              return;
            }
          }
        }

        // A mute change is recorded under the same "SpeakerGain" category as a gain change.
        if (checkBoxMute.CheckState != CheckState.Indeterminate)
        {
          bool muted = checkBoxMute.CheckState == CheckState.Checked;
          if (muted != loudspeakers[index].Muted)
          {
            loudspeakers[index].Muted = muted;
            if (!changes.Contains("SpeakerGain"))
            {
              changes.Add("SpeakerGain");
            }
          }
        }

        // Gain is applied only outside voltage mode, where its control is visible.
        if (numericUpDownGain.Visible && checkBoxGain.Checked)
        {
          float gain = (float)numericUpDownGain.Value;
          if (speaker.Gain != gain)
          {
            if (!changes.Contains("SpeakerGain"))
            {
              changes.Add("SpeakerGain");
            }

            speaker.Gain = gain;
          }
        }

        // The null check covers types that offer no taps, where nothing is selected.
        if (comboBoxTapSettings.Visible && checkBoxTapSettings.Checked && comboBoxTapSettings.SelectedItem != null)
        {
          string[] tapSetting = (string[])((LabeledObject)comboBoxTapSettings.SelectedItem).Value;
          if (speaker.TrafoKey != tapSetting[0] || speaker.TapKey != tapSetting[1])
          {
            if (!changes.Contains("TapSettings"))
            {
              changes.Add("TapSettings");
            }

            speaker.SetTapAndTrafoKey(tapSetting[0], tapSetting[1]);
          }
        }

        if (checkBoxX.Checked)
        {
          // The entered value is converted back with UnitHelper.ConvertX2M before comparing, so speakers
          // whose values are already equal count as unchanged.
          float x = UnitHelper.ConvertX2M((float)numericUpDownX.Value);
          if (speaker.X != x)
          {
            if (!changes.Contains("SpeakerPosition"))
            {
              changes.Add("SpeakerPosition");
            }

            speaker.X = x;
          }
        }

        if (checkBoxY.Checked)
        {
          float y = UnitHelper.ConvertX2M((float)numericUpDownY.Value);
          if (speaker.Y != y)
          {
            if (!changes.Contains("SpeakerPosition"))
            {
              changes.Add("SpeakerPosition");
            }

            speaker.Y = y;
          }
        }
      }

      // The chosen type is also stored globally in EASEAddress.LoudspeakerTypes.LastChosen.
      if (checkBoxType.Checked)
        EASEAddress.LoudspeakerTypes.LastChosen = (GLLMetadata)comboBoxType.SelectedItem;
      // Setting DialogResult closes the modal dialog; Cancel closes it without writing anything.
      DialogResult = DialogResult.OK;
    }

    /// <summary>
    /// Gets a list of the changes made to the speaker selection when this dialog is closed.
    /// </summary>
    public List<string> Changes => changes;

    private void comboBoxTapSettings_SelectedIndexChanged(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// Rebuilds the tap list only for a type change made by the user, not while UpdateControls
    /// fills the controls.
    /// </summary>
    private void comboBoxType_SelectedIndexChanged(object sender, EventArgs e)
    {
      if (updating)
        return;
      UpdateTapSettings();
    }

    /// <summary>
    /// See <see cref="Form.Dispose(bool)"/>.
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
  }
}
