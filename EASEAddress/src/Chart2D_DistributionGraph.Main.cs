/*
 * Draws a distribution as a bar histogram: the X axis carries bin values (bin index times dBin)
 * and the Y axis a percentage. Setting Distribution rebuilds the X ticks and both axis ranges from
 * bins iLower to iUpper, and the three paint handlers wired in the designer read that same state.
 * They draw the coloured bars with an outlined marker bar, value labels for marked bins in a
 * widened top margin, and a double arrow spanning ±MappingRelativeTarget labelled with the total
 * share. Bars appear only once both Distribution and MarksColorSpectrum are set.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using S3.GUI;
using ALSAZO.SignalProc;

using EASE.Address.Objects;

namespace EASE.Address
{
	/// <summary>Chart for distribution graph visualization</summary>
	public partial class Chart2D_DistributionGraph : Chart2D
	{
		/// <summary>Distribution</summary>
		private DistributionData _distribution;

		/// <summary>Marked frequencies</summary>
		private List<float> _markedFrequencies = new List<float>();

		/// <summary>Color spectrum for marking bars</summary>
		private ColorSpectrum _marksColorSpectrum;

		/// <summary>Initializes a new instance of the <see cref="Chart2D_DistributionGraph" /> class.</summary>
		public Chart2D_DistributionGraph()
		{
			// Int32.MinValue lies outside every bin range, so no bar is outlined until a caller
			// sets a real index.
			markerIndex = Int32.MinValue;
			_markedFrequencies = new List<float>();
			_distribution = null;
			InitializeComponent();
			// These captions replace the literal captions the designer assigned in
			// InitializeComponent.
			this.FrequencyAxis.Caption = Strings._275;
			this.LevelAxis.Caption = Strings._266;
		}

		#region Properties

		/// <summary>Marked frequencies</summary>
		public List<float> MarkedFrequencies
		{
			get { return _markedFrequencies; }
			// The list is stored by reference, and no repaint is requested, so changes show on the
			// next paint. Null is allowed; the label painter treats it as an empty list.
			set { _markedFrequencies = value; }
		}

		#endregion

		/// <summary>Makes a chart title from current settings</summary>
		public void MakeTitle()
		{
			string title;
			// Averaging mode 3 uses a caption format with one argument, the weighting, and returns
			// early. Every other mode fills a three-argument format: the ISO label of the mapping
			// frequency's band, the averaging name and the weighting.
			switch (EASE.EASEAddress.Settings.MappingAveraging)
			{
				case 3:
					title = EASE.EASEAddress.Settings.MappingSNRatio
					        	? Strings.v
					        	: Strings.z;
					this.FrequencyAxis.Caption = String.Format(title, EASE.EASEAddress.Settings.MappingAWeighted ? Strings._256 : Strings._165);
					return;
				default:
					title = EASE.EASEAddress.Settings.MappingSNRatio
					        	? Strings._274
					        	: Strings._267;
					break;
			}

			this.FrequencyAxis.Caption = String.Format(title, ((LogSpectrumResolution) EASE.EASEAddress.FrequencyViewScale).GetFrequencyISOLabel(
			                                                                  	EASE.EASEAddress.FrequencyViewScale.GetBandIndex(
			                                                                  		EASE.EASEAddress.Settings.MappingFrequency),
			                                                                  	true), EASE.EASEAddress.MappingAveragingName(), EASE.EASEAddress.Settings.MappingAWeighted ? Strings._256 : Strings._165);
		}

		/// <summary>Gets or sets the distribution data</summary>
		public DistributionData Distribution
		{
			get { return _distribution; }
			set
			{
				_distribution = value;
				if (_distribution != null)
				{
					var maximum = Single.MinValue;
					// Scans only the bins from iLower to iUpper; the maximum found sets
					// the top of the Y axis below.
					for (var octave = _distribution.iLower; octave <= _distribution.iUpper; octave++)
						maximum = Math.Max(maximum, _distribution.Histogram[octave]);
					// Old ticks are cleared so marks from a previous distribution do not remain.
					this.ClearFrequencyAxisTicks();
					var markers = new List<ChartTick>();
					for (var octave = _distribution.iLower; octave <= _distribution.iUpper; octave++)
					{
						// Every bin gets Lvl1, even bins add Lvl2, multiples of 4 add Lvl3 and
						// multiples of 10 add Lvl4. For example, bin 20 carries all four levels
						// and bin 6 only Lvl1 and Lvl2.
						var priority = TickPriorities.Lvl1;
						if (octave % 2 == 0) priority |= TickPriorities.Lvl2;
						if (octave % 4 == 0) priority |= TickPriorities.Lvl3;
						if (octave % 10 == 0) priority |= TickPriorities.Lvl4;
						// Bin indices are multiplied by dBin to give the axis value; with
						// dBin 2, bin 5 sits at 10.
						var currentTick = new ChartTick(octave * _distribution.dBin, string.Format("{0}", octave * _distribution.dBin), priority);
						markers.Add(currentTick);
					}
					this.SetFrequencyAxisTicks(markers);
					// The X range reaches half a step beyond the outer bins so the first and last
					// bars are shown at full width; with dBin 2 and bins 3 to 7 the range is 5
					// to 15.
					this.FrequencyAxis.Low = _distribution.dBin * (_distribution.iLower - 0.5f);
					this.FrequencyAxis.High = _distribution.dBin * (_distribution.iUpper + 0.5f);
					this.LevelAxis.Low = 0;
					// The top is the largest bin scaled by 1.03 and rounded up to a multiple of
					// 10: a maximum of 47 gives ceil(4.841)=5, so 50; a maximum of 50 gives
					// ceil(5.15)=6, so 60.
					this.LevelAxis.High = (float) (10.0 * Math.Ceiling(0.103f * maximum));
					this.RefreshAxes();
				}
			}
		}

		/// <summary>Gets or sets the index of the marker.</summary>
		/// <value>The index of the marker.</value>
		public int markerIndex { get; set; }

		/// <summary>Color spectrum for showing the marked bars</summary>
		public ColorSpectrum MarksColorSpectrum
		{
			get { return _marksColorSpectrum; }
			set
			{
				_marksColorSpectrum = value;
				// Bar fill colours come from this spectrum, so the chart is repainted.
				Invalidate();
			}
		}

		/// <summary>Paints the bars of the graph</summary>
		private void LayerBar_OnLayerPaint(object sender, LayerPaintEventArgs e)
		{
			try
			{
				// Without data, a non-empty histogram and a spectrum, nothing is drawn.
				if (_distribution == null || _distribution.Histogram.Count <= 0 || _marksColorSpectrum == null) return;
				using (var barPen = new Pen(Color.Black))
				{
					using (var fillBrush = new SolidBrush(Color.White))
					{
						for (var octave = _distribution.iLower; octave <= _distribution.iUpper; octave++)
						{
							// Each bar spans half a bin either side of octave*dBin, from 0 up to
							// its histogram value. Min and Abs normalise the rectangle because
							// pixel Y grows downward, so the value's top maps to the smaller Y.
							// The fill colour is the spectrum's colour at the bar's axis value.
							var bottomLeft = e.ValueToPixel.Convert(new PointF((octave - 0.5f) * _distribution.dBin, 0));
							var topRight = e.ValueToPixel.Convert(new PointF((octave + 0.5f) * _distribution.dBin, _distribution.Histogram[octave]));
							fillBrush.Color = _marksColorSpectrum.GetColor(octave * _distribution.dBin);
							e.Graphics.FillRectangle(fillBrush, Math.Min(bottomLeft.X, topRight.X), Math.Min(bottomLeft.Y, topRight.Y), Math.Abs(bottomLeft.X - topRight.X), Math.Abs(bottomLeft.Y - topRight.Y));
							e.Graphics.DrawRectangle(barPen, Math.Min(bottomLeft.X, topRight.X), Math.Min(bottomLeft.Y, topRight.Y), Math.Abs(bottomLeft.X - topRight.X), Math.Abs(bottomLeft.Y - topRight.Y));
						}
						// The marker bar gets two nested outlines on its left, top and right
						// sides, white one pixel outside the bar and black one pixel further out;
						// the bottom stays open on the axis.
						if (markerIndex >= _distribution.iLower && markerIndex <= _distribution.iUpper)
						{
							var bottomLeft = e.ValueToPixel.Convert(new PointF((markerIndex - 0.5f) * _distribution.dBin, 0));
							var topRight = e.ValueToPixel.Convert(new PointF((markerIndex + 0.5f) * _distribution.dBin, _distribution.Histogram[markerIndex]));
							bottomLeft.X--;
							topRight.X++;
							topRight.Y--;
							barPen.Color = Color.White;
							e.Graphics.DrawLine(barPen, bottomLeft.X, bottomLeft.Y, bottomLeft.X, topRight.Y);
							e.Graphics.DrawLine(barPen, bottomLeft.X, topRight.Y, topRight.X, topRight.Y);
							e.Graphics.DrawLine(barPen, topRight.X, topRight.Y, topRight.X, bottomLeft.Y);
							bottomLeft.X--;
							topRight.X++;
							topRight.Y--;
							barPen.Color = Color.Black;
							e.Graphics.DrawLine(barPen, bottomLeft.X, bottomLeft.Y, bottomLeft.X, topRight.Y);
							e.Graphics.DrawLine(barPen, bottomLeft.X, topRight.Y, topRight.X, topRight.Y);
							e.Graphics.DrawLine(barPen, topRight.X, topRight.Y, topRight.X, bottomLeft.Y);
						}
					}
				}
			}
			catch
			{
				// Any exception while painting is swallowed, and a repaint is requested instead.
				Invalidate();
			}
		}

		/// <summary>Adjust padding, paints the labels of the markers of the octaves</summary>
		private void LayerBarTicks_OnLayerPaint(object sender, LayerPaintEventArgs e)
		{
			// This entry padding is used only by the reset at the end, when no labels are drawn.
			var padding = this.Padding;
			var count = _markedFrequencies == null ? 0 : _markedFrequencies.Count;
			// Figure out if the labels even fit
			if (count > 0 && _distribution != null)
			{
				// This collects the widest pixel width among the marked bins' labels; it stays
				// int.MinValue when no bin matches.
				var maximum = int.MinValue;
				Point p0;
				Point p1;
				int size;
				bool fits;
				for (var octave = _distribution.iLower; octave <= _distribution.iUpper; octave++)
				{
					// Matching against MarkedFrequencies uses exact float equality with octave *
					// dBin, so marked values must be produced by the same product.
					var aaa = octave * _distribution.dBin;
					if (!_markedFrequencies.Contains(aaa)) continue;
					var info = string.Format(@"{0:F1}", _distribution.Histogram[octave]);
					maximum = Math.Max(maximum, Static.TextWidth(info, this.Font));
				}
				// The size is the pixel width of one bin. When it exceeds the widest label plus 2
				// px, labels are drawn horizontally; otherwise they are rotated.
				p0 = e.ValueToPixel.Convert(new PointF(0, 0));
				p1 = e.ValueToPixel.Convert(new PointF(_distribution.dBin, 0));
				size = p1.X - p0.X;
				fits = size > maximum + 2;
				// Adjust padding of component if needed
				var bottom = this.Padding.Right - this.Padding.Bottom;
				if (maximum > 0)
				{
					if (fits)
					{
						bottom = Static.TextHeight("X", this.Font) + 2;
					}
					else
					{
						// Rotated labels need maximum+2 px of margin, but only when one text line
						// fits inside a bin. Otherwise the baseline is kept and no labels are
						// drawn.
						if (Static.TextHeight("X", this.Font) < size - 2)
						{
							bottom = maximum + 2;
						}
					}
				}
				// The extra space goes into the top padding: Top becomes Bottom plus the extra.
				// With no labels in the designer padding, that is 5+5=10, the designer's own top.
				this.Padding = new Padding(this.Padding.Left, this.Padding.Bottom + bottom, this.Padding.Right, this.Padding.Bottom);
				// Draw the labels of the marked frequencies
				if (bottom <= this.Padding.Right - this.Padding.Bottom) return;
				for (var octave = _distribution.iLower; octave <= _distribution.iUpper; octave++)
				{
					var midsample = octave * _distribution.dBin;
					if (!_markedFrequencies.Contains(midsample)) continue;
					// Marked frequency that will be drawn
					var info = string.Format(@"{0:F1}", _distribution.Histogram[octave]);
					var strSize = e.Graphics.MeasureString(info, this.Font);
					var pF0 = e.ValueToPixel.Convert(new PointF(midsample - 0.5f * _distribution.dBin, 0));
					var pF1 = e.ValueToPixel.Convert(new PointF(midsample + 0.5f * _distribution.dBin, 0));
					if (fits)
					{
						// Centered, with padding
						pF0.X += 1;
						pF1.X -= 1;
						// The horizontal label box spans the bin width less 1 px on each side and
						// starts just above Padding.Bottom, inside the top margin.
						var rectSelection = new Rectangle(pF0.X, this.Padding.Bottom - 1, pF1.X - pF0.X, (int) Math.Round(strSize.Height));
						e.Graphics.FillRectangle(Brushes.White, rectSelection);
						e.Graphics.DrawRectangle(Pens.Black, rectSelection);
						e.Graphics.DrawString(info, this.Font, Brushes.Black, 0.5f * (pF0.X + pF1.X), this.Padding.Bottom, Static.TopCenterStringFormat);
						continue;
					}
					// Located at bottom, transformed 90 degrees
					var containerstate = e.Graphics.BeginContainer();
					e.Graphics.TranslateTransform(0.5f * (pF0.X + pF1.X), this.Padding.Bottom);
					using (var rectBrush = new SolidBrush(Color.FromArgb(200, Color.White)))
					{
						// The translucent box is as wide as the smaller of the bin width and one
						// text line, and as long as the widest label.
						var height = (float) Math.Min(pF1.X - pF0.X, strSize.Height);
						e.Graphics.FillRectangle(rectBrush, -0.5f * height, 0, height, maximum);
						e.Graphics.DrawRectangle(Pens.Black, -0.5f * height, 0, height, maximum);
					}
					// After rotating by 270 degrees, the text is right-aligned at the origin, runs
					// down into the box and reads bottom to top.
					e.Graphics.RotateTransform(270f);
					e.Graphics.DrawString(info, this.Font, Brushes.Black, 0, -1, Static.MiddleRightStringFormat);
					e.Graphics.EndContainer(containerstate);
				}
				return;
			}
			// Without labels, the top padding is reset to the right padding's value, 10 with the
			// designer padding, which removes any label margin.
			this.Padding = new Padding(padding.Left, padding.Right, padding.Right, padding.Bottom);
		}

		/// <summary>Paints the marker info</summary>
		private void LayerMarkers_OnLayerPaint(object sender, LayerPaintEventArgs e)
		{
			if (_distribution != null)
			{
				if (_distribution.total != null)
				{
					// The arrow spans -MappingRelativeTarget to +MappingRelativeTarget at Y value
					// 0. Its horizontal line sits 5 px above the axis, between two 10 px end
					// ticks.
					PointF axisXLow = e.ValueToPixel.Convert(new PointF(-EASE.EASEAddress.Settings.MappingRelativeTarget, 0));
					PointF axisXHigh = e.ValueToPixel.Convert(new PointF(EASE.EASEAddress.Settings.MappingRelativeTarget, 0));
					float left = axisXLow.X;
					float right = axisXHigh.X;
					float y = axisXLow.Y - 5;
					var clipping = e.Graphics.Clip;
					// The clip is swapped for the layer's translated clip bounds during this
					// drawing and restored at the end.
					e.Graphics.SetClip(e.TranslatedClipBounds);
					using (var pen = new Pen(Color.Black))
					{
						using (var fillBrush = new SolidBrush(Color.Black))
						{
							e.Graphics.DrawLine(pen, left, axisXLow.Y, left, axisXLow.Y - 10);
							e.Graphics.DrawLine(pen, right, axisXLow.Y, right, axisXLow.Y - 10);
							e.Graphics.DrawLine(pen, left, y, right, y);
							// Each arrowhead is a 6 px long, 6 px wide triangle pointing outward
							// at its end of the line.
							e.Graphics.FillPolygon(fillBrush, new[] {new PointF(left, y), new PointF(left + 6, y - 3), new PointF(left + 6, y + 3)});
							e.Graphics.FillPolygon(fillBrush, new[] {new PointF(right, y), new PointF(right - 6, y - 3), new PointF(right - 6, y + 3)});
							var container = e.Graphics.BeginContainer();
							// The total is treated as a fraction, so 0.42 shows as "42.0%".
							var info = String.Format("{0:F1}%", 100 * _distribution.total);
							var strSize = Static.MeasureText(info, this.Font);
							e.Graphics.TranslateTransform(0.5f * (left + right), y + 3);
							using (var rectBrush = new SolidBrush(Color.FromArgb(220, Color.White)))
							{
								// A mostly opaque white box sits behind the text, which is centred
								// over the arrow with its bottom edge 3 px below the line.
								e.Graphics.FillRectangle(rectBrush, new RectangleF(-(strSize.Width + 1) / 2, -strSize.Height, strSize.Width, strSize.Height));
							}
							e.Graphics.DrawString(info, this.Font, fillBrush, 0, 0, Static.BottomCenterStringFormat);
							e.Graphics.EndContainer(container);
						}
					}
					e.Graphics.Clip = clipping;
				}
			}
		}
	}
}
