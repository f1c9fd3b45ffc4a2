using System;
using System.Windows.Forms;

namespace EASE.Address
{
  /// <summary>
  /// Represents an Address splash screen on application startup.
  /// </summary>
  public partial class FormSplash : Form
  {
    /// <summary>
    /// The number of ticks the fade takes. With 20 steps and a 50 ms timer interval, the fade from
    /// full opacity lasts about one second.
    /// </summary>
    private int FadingSpeed = 20;

    /// <summary>
    /// Initializes a new Address splash screen instance.
    /// </summary>
    public FormSplash()
    {
      InitializeComponent();
    }

    private void timer1_Tick(Object sender, EventArgs e)
    {
      if (Opacity > 0.0)
      {
        double Dec = 1.0 / FadingSpeed;
        // Clamped at zero so opacity never goes negative and the next tick reaches the stop
        // branch.
        Opacity = Math.Max(0, Opacity - Dec);
        return;
      }

      timer1.Stop();

      // The form disposes itself once it is fully transparent.
      base.Dispose();
    }

    /// <summary>
    /// Forces the splash screen to show.
    /// </summary>
    public void ShowSplash()
    {
      timer1.Start();
    }

    /// <summary>
    /// See <see cref="Form.Dispose(bool)"/>.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }

      base.Dispose(disposing);
    }
  }
}
