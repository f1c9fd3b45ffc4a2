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
    /// Change categories recorded by the OK handler; each category appears at most once, however
    /// many speakers changed.
    /// </summary>
    private List<string> changes = new List<string>();

    private List<Loudspeaker> loudspeakers;
    /// <summary>
    /// True while code fills the controls, so selection events raised by that filling do not
    /// rebuild the tap list.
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

      networkVoltage = NetworkVoltage.Standard;

      UpdateTypeList();
    }

    private void UpdateTypeList()
    {
      // With a positive network voltage only the types offered for that voltage are listed;
      // otherwise the full list is used.
      List<GLLMetadata> types = networkVoltage.c > 0.0 ? EASEAddress.rr.d(Voltage) : EASEAddress.rr.av_;
      // The list is only rebuilt when it differs, so the same list keeps its selection.
      if (comboBoxType.Items.Cast<GLLMetadata>().SequenceEqual(types))
        return;

      comboBoxType.Items.Clear();
      comboBoxType.Items.AddRange(types.ToArray());
    }

    private void UpdateTapSettings()
    {
      // The tap list is only rebuilt while it is shown, which UpdateControls allows only when the
      // network voltage is positive.
      if (!comboBoxTapSettings.Visible)
        return;

      updating = true;
      comboBoxTapSettings.Items.Clear();

      // With no type selected the tap list stays empty.
      if (comboBoxType.SelectedItem is GLLMetadata gll)
      {
        string[] current = gll.i(Voltage);
        for (int transformerIndex = 0; transformerIndex < gll.n.__nff8c0dca41cfb35f2bafe21d.__n71394a12a41de5bfdcc1a7e6.Count; transformerIndex++)
        {
          // Transformers whose rated voltage is within 1% of the network voltage get no marker;
          // others are prefixed "* ". For example, 100 against 100 gives a ratio of 1.0 and no
          // marker, while 70 against 100 gives 0.7 and a marker.
          string prefix = Math.Abs(gll.n.__nff8c0dca41cfb35f2bafe21d.__n71394a12a41de5bfdcc1a7e6[transformerIndex].__n54f6c2c8befae0d0c8ac7725 / networkVoltage.c - 1.0) < 0.01 ? "" : "* ";
          string transformerKey = gll.n.__nff8c0dca41cfb35f2bafe21d.__n71394a12a41de5bfdcc1a7e6[transformerIndex].Key;
          TapSettingBuffer tapSettings = gll.n.__nff8c0dca41cfb35f2bafe21d.__n71394a12a41de5bfdcc1a7e6[transformerIndex].__n42dc869db5c3559c5d8cc69d(networkVoltage.c, gll.n.__nff8c0dca41cfb35f2bafe21d.__n3750e03a0135a49769112a84[0].__nd22ac7780c3e6822dc147a2d[0].__n216a6bbd2653609466e44d1a[0].__n216a6bbd2653609466e44d1a, GLLManager.aea);
          for (int tapIndex = 0; tapIndex < tapSettings.Count; tapIndex++)
          {
            string tapKey = tapSettings[tapIndex].Key;
            // Each entry stores the transformer key and the tap key as a pair, which the OK
            // handler reads back as a two-element string array.
            LabeledObject item = new LabeledObject(string.Format(prefix + "{0} ({1})", tapSettings[tapIndex].__n42dc869db5c3559c5d8cc69d, gll.n.__nff8c0dca41cfb35f2bafe21d.__n71394a12a41de5bfdcc1a7e6[transformerIndex].__n02b12c6625d8eb937a299901), new string[] { transformerKey, tapKey });
            comboBoxTapSettings.Items.Add(item);
            // The entry matching the current setting is preselected; if none matches, nothing is
            // selected.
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
        // The tap list is not rebuilt here; it is filled when Loudspeakers or SelectedLoudspeaker
        // is set afterwards.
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
      get
      {
        // An empty or missing list returns null instead of throwing.
        try
        {
          return loudspeakers[0];
        }
        catch
        {
          return null;
        }
      }
      set
      {
        if (loudspeakers == null)
          loudspeakers = new List<Loudspeaker>();
        loudspeakers.Clear();

        // Setting null leaves an empty list and does not refresh the controls.
        if (value == null)
          return;
        loudspeakers.Add(value);
        UpdateControls();
      }
    }

    private void UpdateControls()
    {
      // Suppresses the type selection handler while the controls are set from the speakers.
      this.updating = true;

      if (loudspeakers != null)
      {
        int count = loudspeakers.Count;
        if (count > 0)
        {
          // Every field starts out as shared; the loop below unchecks each field whose values
          // differ between speakers.
          checkBoxType.Checked = true;
          checkBoxX.Checked = true;
          checkBoxY.Checked = true;
          checkBoxGain.Checked = true;
          checkBoxTapSettings.Checked = true;

          // The controls show the first speaker's values. Assigning a value outside a control's
          // range (±1000 for X and Y, ±90 for gain) throws.
          numericUpDownGain.Value = (decimal)loudspeakers[0].y;
          numericUpDownX.Value = (decimal)UnitHelper.ConvertM2X(loudspeakers[0].z);
          numericUpDownY.Value = (decimal)UnitHelper.ConvertM2X(loudspeakers[0].aa);
          comboBoxType.SelectedItem = loudspeakers[0].w;
          if (networkVoltage.c > 0.0)
          {
            double inputValue = loudspeakers[0].w.n.__nff8c0dca41cfb35f2bafe21d.__n3750e03a0135a49769112a84[0].__nd22ac7780c3e6822dc147a2d[0].__n216a6bbd2653609466e44d1a[0].__n216a6bbd2653609466e44d1a;
            comboBoxTapSettings.Items.Clear();
            for (int transformerIndex = 0; transformerIndex < loudspeakers[0].w.n.__nff8c0dca41cfb35f2bafe21d.__n71394a12a41de5bfdcc1a7e6.Count; transformerIndex++)
            {
              string prefix = Math.Abs(loudspeakers[0].w.n.__nff8c0dca41cfb35f2bafe21d.__n71394a12a41de5bfdcc1a7e6[transformerIndex].__n54f6c2c8befae0d0c8ac7725 / networkVoltage.c - 1.0) < 0.01 ? "" : "* ";
              string transformerKey = loudspeakers[0].w.n.__nff8c0dca41cfb35f2bafe21d.__n71394a12a41de5bfdcc1a7e6[transformerIndex].Key;
              TapSettingBuffer tapSettings = loudspeakers[0].w.n.__nff8c0dca41cfb35f2bafe21d.__n71394a12a41de5bfdcc1a7e6[transformerIndex].__n42dc869db5c3559c5d8cc69d(networkVoltage.c, inputValue, GLLManager.aea);
              for (int tapIndex = 0; tapIndex < tapSettings.Count; tapIndex++)
              {
                string tapKey = tapSettings[tapIndex].Key;
                LabeledObject item = new LabeledObject(string.Format(prefix + "{0} ({1})", tapSettings[tapIndex].__n42dc869db5c3559c5d8cc69d, loudspeakers[0].w.n.__nff8c0dca41cfb35f2bafe21d.__n71394a12a41de5bfdcc1a7e6[transformerIndex].__n02b12c6625d8eb937a299901), new string[] { transformerKey, tapKey });
                comboBoxTapSettings.Items.Add(item);
                if (loudspeakers[0].t == transformerKey && loudspeakers[0].u == tapKey)
                  comboBoxTapSettings.SelectedItem = item;
              }
            }
          }

          bool hasVoltage, single;
          int mutedCount;
          if (networkVoltage.c > 0.0)
          {
            hasVoltage = true;
          }
          else
          {
            hasVoltage = false;
          }

          // Tap settings and gain exclude each other: a positive network voltage shows taps,
          // otherwise gain.
          comboBoxTapSettings.Visible = hasVoltage;
          labelTapSettings.Visible = hasVoltage;
          checkBoxTapSettings.Visible = hasVoltage;
          checkBoxGain.Visible = !hasVoltage;
          labelGain.Visible = !hasVoltage;
          numericUpDownGain.Visible = !hasVoltage;
          single = true;
          mutedCount = loudspeakers[0].az_ ? 1 : 0;
          if (loudspeakers.Count > 1)
          {
            labelHeader.Text = string.Format(Strings.ae, loudspeakers.Count);
            for (int index = 1; index < loudspeakers.Count; index++)
            {
              // Neighbouring speakers are compared after rounding to the controls' precision (2
              // decimals for position, 1 for gain), so differences too small to display still
              // count as equal.
              if (Math.Round(loudspeakers[index - 1].z, 2) != Math.Round(loudspeakers[index].z, 2))
                checkBoxX.Checked = false;
              if (Math.Round(loudspeakers[index - 1].aa, 2) != Math.Round(loudspeakers[index].aa, 2))
                checkBoxY.Checked = false;
              if (Math.Round(loudspeakers[index - 1].y, 1) != Math.Round(loudspeakers[index].y, 1))
                checkBoxGain.Checked = false;
              // A different type also disables the tap choice, because tap keys depend on the
              // type.
              if (loudspeakers[index].w != loudspeakers[0].w)
              {
                checkBoxType.Checked = false;
                checkBoxTapSettings.Checked = false;
                checkBoxTapSettings.Enabled = false;
              }

              if (loudspeakers[index].u != loudspeakers[0].u || loudspeakers[index].t != loudspeakers[0].t)
                checkBoxTapSettings.Checked = false;
              if (loudspeakers[index].az_)
                mutedCount += 1;
            }

            single = false;
          }
          else
          {
            labelHeader.Text = string.Format(Strings.af, loudspeakers.Count);
          }

          // A single speaker gets plain labels; a multiple selection gets check boxes that choose
          // which fields are applied.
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

          // The mute box becomes three-state: checked if all speakers are muted, unchecked if
          // none, indeterminate for a mix.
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

    private void buttonOK_Click(object sender, EventArgs e)
    {
      // Changes are applied speaker by speaker. A rejected type stops the loop, so speakers
      // already handled keep their changes and the dialog stays open.
      for (int index = 0; index < loudspeakers.Count; index++)
      {
        Loudspeaker speaker = loudspeakers[index];
        if (checkBoxType.Checked)
        {
          if (!speaker.w.Equals(comboBoxType.SelectedItem))
          {
            if (!changes.Contains("SpeakerGLL"))
            {
              changes.Add("SpeakerGLL");
            }

            GLLMetadata previousType = speaker.w;
            speaker.w = (GLLMetadata)comboBoxType.SelectedItem;
            // The new type is undone if the speaker rejects it for the current voltage.
            if (!speaker.i(Voltage))
            {
              speaker.w = previousType;
              MessageBox.Show(this, Strings.bf, EASEAddress.sc, MessageBoxButtons.OK, MessageBoxIcon.Hand);
              comboBoxType.SelectedItem = previousType;
              return;
            }
          }
        }

        // An indeterminate mute box leaves each speaker's mute state unchanged. A mute change is
        // recorded under the gain category.
        if (checkBoxMute.CheckState != CheckState.Indeterminate)
        {
          bool muted = checkBoxMute.CheckState == CheckState.Checked;
          if (muted != loudspeakers[index].az_)
          {
            loudspeakers[index].az_ = muted;
            if (!changes.Contains("SpeakerGain"))
            {
              changes.Add("SpeakerGain");
            }
          }
        }

        // Gain is only applied while its control is shown, meaning no network voltage.
        if (numericUpDownGain.Visible && checkBoxGain.Checked)
        {
          float gain = (float)numericUpDownGain.Value;
          if (speaker.y != gain)
          {
            if (!changes.Contains("SpeakerGain"))
            {
              changes.Add("SpeakerGain");
            }

            speaker.y = gain;
          }
        }

        if (comboBoxTapSettings.Visible && checkBoxTapSettings.Checked && comboBoxTapSettings.SelectedItem != null)
        {
          string[] tapSetting = (string[])((LabeledObject)comboBoxTapSettings.SelectedItem).d;
          if (speaker.t != tapSetting[0] || speaker.u != tapSetting[1])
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
          if (speaker.z != x)
          {
            if (!changes.Contains("SpeakerPosition"))
            {
              changes.Add("SpeakerPosition");
            }

            speaker.z = x;
          }
        }

        if (checkBoxY.Checked)
        {
          float y = UnitHelper.ConvertX2M((float)numericUpDownY.Value);
          if (speaker.aa != y)
          {
            if (!changes.Contains("SpeakerPosition"))
            {
              changes.Add("SpeakerPosition");
            }

            speaker.aa = y;
          }
        }
      }

      // The chosen type is also stored globally in EASEAddress.rr.aw_.
      if (checkBoxType.Checked)
        EASEAddress.rr.aw_ = (GLLMetadata)comboBoxType.SelectedItem;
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
    /// Reacts only to user changes, not to selections made while filling the controls.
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
