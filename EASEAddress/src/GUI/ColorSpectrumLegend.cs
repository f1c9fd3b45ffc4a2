using System.Drawing;
using System.Windows.Forms;

namespace S3.GUI
{
    /// <summary>
    /// The key to a ColorSpectrum: a vertical bar from its Low value at the bottom to its High
    /// value at the top, labelled in Unit every fifth of the range.
    /// </summary>
    public class ColorSpectrumLegend : UserControl
    {
        public ColorSpectrum ColorSpectrum { get; set; }

        public Font LabelFont { get; set; } = SystemFonts.DefaultFont;

        public string Unit { get; set; } = "";

        /// <summary>
        /// Draws the legend at its Bounds, within the area of the given width and height whose
        /// origin the graphics is set to.
        /// </summary>
        public void Draw(Graphics graphics, int width, int height)
        {
            if (ColorSpectrum == null) return;
            Rectangle box = Rectangle.Intersect(Bounds, new Rectangle(0, 0, width, height));
            if (graphics == null || box.Width <= 0 || box.Height <= 0) return;
            graphics.FillRectangle(Brushes.White, box);
            graphics.DrawRectangle(Pens.Black, box);
            var bar = new Rectangle(box.X + 4, box.Y + 8, 12, box.Height - 16);
            using (var pen = new Pen(Color.Empty))
                for (int y = 0; y < bar.Height; y++)
                {
                    pen.Color = ColorSpectrum.GetColor(ColorSpectrum.High - (ColorSpectrum.High - ColorSpectrum.Low) * y / bar.Height);
                    graphics.DrawLine(pen, bar.Left, bar.Top + y, bar.Right, bar.Top + y);
                }
            graphics.DrawRectangle(Pens.Black, bar);
            for (int i = 0; i <= 5; i++)
            {
                float value = ColorSpectrum.Low + (ColorSpectrum.High - ColorSpectrum.Low) * i / 5;
                float y = bar.Bottom - bar.Height * i / 5f;
                graphics.DrawString(string.Format("{0:F0} {1}", value, Unit), LabelFont, Brushes.Black, bar.Right + 3, y - LabelFont.Height / 2f);
            }
        }
    }
}
