using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace S3.GUI
{
    [Flags]
    public enum TickPriorities
    {
        None = 0,
        High = 1,
        MediumHigh = 2,
        Low = 4,
        Lvl1 = 8,
        Lvl2 = 16,
        Lvl3 = 32,
        Lvl4 = 64
    }

    /// <summary>A tick at a value of an axis; its label is shown when LabelPriority allows.</summary>
    public class ChartTick
    {
        public ChartTick(double value, string label, TickPriorities priority)
        {
            Value = value;
            Label = label;
            Priority = priority;
            LabelPriority = priority;
        }

        public double Value { get; }

        public string Label { get; }

        public TickPriorities Priority { get; set; }

        public TickPriorities LabelPriority { get; set; }
    }

    public class AxisPrototype
    {
        /// <summary>Whether the axis draws tick marks only, without grid lines across the plot.</summary>
        public bool TicksOnly { get; set; }
    }

    public class AxisProperties : AxisPrototype
    {
        public string Caption { get; set; } = "";

        public Color Color { get; set; } = Color.Black;

        public float Low { get; set; }

        public float High { get; set; } = 1;
    }

    public enum LayerType
    {
        Static,
        FrontLayer
    }

    public delegate void LayerPaintEventHandler(object sender, LayerPaintEventArgs e);

    /// <summary>
    /// What a layer paints with: the graphics, set to the axes' values (x right, y up) on a front
    /// layer and to pixels otherwise, the chart's bounds in pixels, and the conversion from the
    /// axes' values to pixels.
    /// </summary>
    public class LayerPaintEventArgs : EventArgs
    {
        public LayerPaintEventArgs(Graphics graphics, Rectangle translatedClipBounds, Matrix valueToPixel)
        {
            Graphics = graphics;
            TranslatedClipBounds = translatedClipBounds;
            ValueToPixel = new ValueToPixel(valueToPixel);
        }

        public Graphics Graphics { get; }

        public Rectangle TranslatedClipBounds { get; }

        public readonly ValueToPixel ValueToPixel;
    }

    public class ValueToPixel
    {
        private readonly Matrix matrix;

        public ValueToPixel(Matrix matrix)
        {
            this.matrix = matrix;
        }

        /// <summary>The pixel of a point given in the axes' values.</summary>
        public Point Convert(PointF value)
        {
            PointF[] points = { value };
            matrix.TransformPoints(points);
            return Point.Round(points[0]);
        }
    }

    /// <summary>One layer of a chart's plot area; its owner paints it by raising Paint.</summary>
    public class LayerForChart : Component
    {
        public LayerForChart(IContainer container)
        {
            if (container != null) container.Add(this);
        }

        public LayerType LayerType { get; set; }

        public event LayerPaintEventHandler Paint;

        internal void OnPaint(object chart, LayerPaintEventArgs e)
        {
            if (Paint != null) Paint(chart, e);
        }
    }

    /// <summary>String formats and text measures shared by the charts.</summary>
    public static class Static
    {
        public static readonly StringFormat CenteredStringFormat = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };

        /// <summary>Centred below the point.</summary>
        public static readonly StringFormat TopCenterStringFormat = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Near };

        /// <summary>Ending at the point, centred across it.</summary>
        public static readonly StringFormat MiddleRightStringFormat = new StringFormat { Alignment = StringAlignment.Far, LineAlignment = StringAlignment.Center };

        /// <summary>Centred above the point.</summary>
        public static readonly StringFormat BottomCenterStringFormat = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Far };

        /// <summary>The size of a text in pixels.</summary>
        public static SizeF MeasureText(string text, Font font)
        {
            using (var bitmap = new Bitmap(1, 1))
            using (Graphics graphics = Graphics.FromImage(bitmap))
                return graphics.MeasureString(text, font);
        }

        /// <summary>The width of a text in whole pixels.</summary>
        public static int TextWidth(string text, Font font)
        {
            return (int)Math.Ceiling(MeasureText(text, font).Width);
        }

        /// <summary>The height of a text in whole pixels.</summary>
        public static int TextHeight(string text, Font font)
        {
            return (int)Math.Ceiling(MeasureText(text, font).Height);
        }
    }

    /// <summary>
    /// A chart of levels over bands: a plot area inside the padding and the axes' labels, ticks
    /// on both axes, and layers painted in the order of CoordinateSystemsLayers.
    /// </summary>
    public class Chart2D : UserControl
    {
        private List<ChartTick> frequencyTicks = new List<ChartTick>();

        public Chart2D()
        {
            DoubleBuffered = true;
            ResizeRedraw = true;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public AxisProperties FrequencyAxis { get; set; } = new AxisProperties();

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public AxisProperties LevelAxis { get; set; } = new AxisProperties();

        public Color PlotAreaColor { get; set; } = Color.White;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public LayerForChart TopLayer { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<LayerForChart> CoordinateSystemsLayers { get; } = new List<LayerForChart>();

        public void SetFrequencyAxisTicks(List<ChartTick> ticks)
        {
            frequencyTicks = ticks;
            Invalidate();
        }

        /// <summary>Removes the frequency axis ticks.</summary>
        public void ClearFrequencyAxisTicks()
        {
            SetFrequencyAxisTicks(new List<ChartTick>());
        }

        /// <summary>Paints the chart again after its axes changed.</summary>
        public void RefreshAxes()
        {
            Invalidate();
        }

        /// <summary>The plot area in pixels: inside the padding, the level labels and the axis captions.</summary>
        protected Rectangle PlotArea
        {
            get
            {
                int line = Font.Height;
                var area = new Rectangle(Padding.Left + 2 * line + 40, Padding.Top + line, 0, 0);
                area.Width = ClientSize.Width - Padding.Right - area.Left;
                area.Height = ClientSize.Height - Padding.Bottom - 2 * line - 6 - area.Top;
                return area;
            }
        }

        /// <summary>From the axes' values to pixels.</summary>
        protected Matrix ValueToPixel(Rectangle area)
        {
            float sx = area.Width / Math.Max(FrequencyAxis.High - FrequencyAxis.Low, 1e-6f);
            float sy = area.Height / Math.Max(LevelAxis.High - LevelAxis.Low, 1e-6f);
            return new Matrix(sx, 0, 0, -sy, area.Left - sx * FrequencyAxis.Low, area.Bottom + sy * LevelAxis.Low);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            Rectangle area = PlotArea;
            if (area.Width <= 0 || area.Height <= 0) return;
            Matrix toPixel = ValueToPixel(area);
            using (var brush = new SolidBrush(PlotAreaColor))
                g.FillRectangle(brush, area);
            PaintFrequencyAxis(g, area, toPixel);
            PaintLevelAxis(g, area, toPixel);
            g.DrawRectangle(Pens.Black, area);

            foreach (LayerForChart layer in CoordinateSystemsLayers)
            {
                GraphicsState state = g.Save();
                g.SetClip(area);
                if (layer.LayerType == LayerType.FrontLayer) g.Transform = toPixel;
                layer.OnPaint(this, new LayerPaintEventArgs(g, ClientRectangle, toPixel));
                g.Restore(state);
            }
        }

        private void PaintFrequencyAxis(Graphics g, Rectangle area, Matrix toPixel)
        {
            // Labels of the first priority level, from the densest, whose labels do not overlap.
            float widest = 0;
            foreach (ChartTick tick in frequencyTicks)
                widest = Math.Max(widest, g.MeasureString(tick.Label, Font).Width);
            TickPriorities labelled = TickPriorities.None;
            foreach (TickPriorities level in new[] { TickPriorities.High, TickPriorities.MediumHigh, TickPriorities.Low,
                TickPriorities.Lvl1, TickPriorities.Lvl2, TickPriorities.Lvl3, TickPriorities.Lvl4 })
            {
                int count = frequencyTicks.FindAll(t => (t.LabelPriority & level) != 0).Count;
                if (count == 0) continue;
                labelled = level;
                if (count * (widest + 4) <= area.Width) break;
            }
            using (var pen = new Pen(FrequencyAxis.Color))
            using (var brush = new SolidBrush(FrequencyAxis.Color))
            {
                foreach (ChartTick tick in frequencyTicks)
                {
                    PointF[] p = { new PointF((float)tick.Value, LevelAxis.Low) };
                    toPixel.TransformPoints(p);
                    if (p[0].X < area.Left - 1 || p[0].X > area.Right + 1) continue;
                    int length = (tick.Priority & TickPriorities.MediumHigh) != 0 ? 6 : 3;
                    if (!FrequencyAxis.TicksOnly) g.DrawLine(Pens.LightGray, p[0].X, area.Top, p[0].X, area.Bottom);
                    g.DrawLine(pen, p[0].X, area.Bottom, p[0].X, area.Bottom + length);
                    if ((tick.LabelPriority & labelled) != 0)
                        g.DrawString(tick.Label, Font, brush, p[0].X - g.MeasureString(tick.Label, Font).Width / 2, area.Bottom + 6);
                }
                SizeF caption = g.MeasureString(FrequencyAxis.Caption, Font);
                g.DrawString(FrequencyAxis.Caption, Font, brush, area.Left + (area.Width - caption.Width) / 2, area.Bottom + 6 + Font.Height);
            }
        }

        private void PaintLevelAxis(Graphics g, Rectangle area, Matrix toPixel)
        {
            double span = LevelAxis.High - LevelAxis.Low;
            if (!(span > 0)) return;
            // A step of 1, 2 or 5 times a power of ten giving at most one label per 30 pixels.
            double step = Math.Pow(10, Math.Floor(Math.Log10(span)));
            foreach (double factor in new[] { 0.1, 0.2, 0.5, 1, 2, 5 })
                if (span / (step * factor) * 30 <= area.Height) { step *= factor; break; }
            using (var pen = new Pen(LevelAxis.Color))
            using (var brush = new SolidBrush(LevelAxis.Color))
            {
                for (double value = Math.Ceiling(LevelAxis.Low / step) * step; value <= LevelAxis.High + 1e-9; value += step)
                {
                    PointF[] p = { new PointF(FrequencyAxis.Low, (float)value) };
                    toPixel.TransformPoints(p);
                    if (!LevelAxis.TicksOnly) g.DrawLine(Pens.LightGray, area.Left, p[0].Y, area.Right, p[0].Y);
                    g.DrawLine(pen, area.Left - 4, p[0].Y, area.Left, p[0].Y);
                    string label = value.ToString(step < 1 ? "0.#" : "0");
                    SizeF size = g.MeasureString(label, Font);
                    g.DrawString(label, Font, brush, area.Left - 6 - size.Width, p[0].Y - size.Height / 2);
                }
                GraphicsState state = g.Save();
                g.TranslateTransform(Padding.Left, area.Top + area.Height / 2f);
                g.RotateTransform(270);
                SizeF caption = g.MeasureString(LevelAxis.Caption, Font);
                g.DrawString(LevelAxis.Caption, Font, brush, -caption.Width / 2, 0);
                g.Restore(state);
            }
        }
    }
}
