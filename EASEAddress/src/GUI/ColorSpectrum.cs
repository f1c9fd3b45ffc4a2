using System;
using System.Drawing;

namespace S3.GUI
{
    /// <summary>
    /// Colours for values between Low and High: blue at Low through cyan, green and yellow to red
    /// at High; values outside are held at the ends.
    /// </summary>
    public class ColorSpectrum
    {
        public float Low { get; set; }
        public float High { get; set; }

        public ColorSpectrum(float low, float high)
        {
            Low = low;
            High = high;
        }

        /// <summary>The colour of a value.</summary>
        public Color GetColor(float value)
        {
            float t = High > Low ? Math.Max(0, Math.Min(1, (value - Low) / (High - Low))) : 0;
            // Hue runs from 240 degrees (blue) down to 0 (red).
            float hue = 4 * (1 - t);
            int sector = Math.Min((int)hue, 3);
            int ramp = (int)Math.Round(255 * (hue - sector));
            switch (sector)
            {
                case 3: return Color.FromArgb(0, 255 - ramp, 255);
                case 2: return Color.FromArgb(0, 255, ramp);
                case 1: return Color.FromArgb(255 - ramp, 255, 0);
                default: return Color.FromArgb(255, ramp, 0);
            }
        }
    }
}
