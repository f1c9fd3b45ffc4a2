/*
 * A draggable reference marker on a room plan that shows, when enabled, the level heard at its
 * position. Dragging goes through a MovableObject helper wired to GetObjectLocation and
 * SetObjectLocation. SetObjectLocation only changes anything, raises PositionChanged and drops the
 * cached frequency response when a coordinate actually differs. PaintMovableObject draws a marker
 * whose size stays fixed on screen, plus a label box in device pixels. The box holds a weighted
 * level taken from the room, which can be relative to the room's first reference cursor. Load and
 * save keep the position and the snap flag under a key prefix.
 */
#region Using directives

using System;

using System.Drawing;
using System.Drawing.Drawing2D;
using EASE.Address.SB;

#endregion

namespace EASE.Address.Objects
{
	/// <summary>
	/// Summary description for ReferenceCursor.
	/// </summary>
	public class ReferenceCursor : IMovableObject
	{
		/// <summary>
		/// The cursor's coordinates; only X and Y are drawn and hit-tested, while Z is kept,
		/// compared on moves and persisted.
		/// </summary>
		private float px, py, fz;
		public Color color = Color.Red;
		public string text = "";
		/// <summary>
		/// Cleared whenever the drag helper reports a move and on load; nothing here assigns a
		/// loudspeaker.
		/// </summary>
		public Loudspeaker _closestLoudspeaker = null;

		/// <summary>
		/// Raised by SetObjectLocation only on a real change, and by DrawRedLine only when it is
		/// switched on.
		/// </summary>
		public event EventHandler PositionChanged;

		public ReferenceCursor()
			: this(0f, 0f, 0f)
		{
		}

		public ReferenceCursor(float x, float y, float z)
		{
			px = x;
			py = y;
			fz = z;

			// No cached response at first, so painting asks the room until one is assigned.
			_frequencyResponse = null;

			// The helper reads and writes the position through these delegates, so a drag passes
			// through SetObjectLocation and its change check.
			movableObject = new MovableObject();
			movableObject.GetPosition = new GetPositionDelegate(GetObjectLocation);
			movableObject.SetPosition = new SetPositionDelegate(SetObjectLocation);
			movableObject.PositionChanged += new EventHandler(MovableObject_PositionChanged);
		}

		/// <summary>
		/// Reacts to the helper's own move event rather than to PositionChanged.
		/// </summary>
		private void MovableObject_PositionChanged(object sender, EventArgs e)
		{
			_closestLoudspeaker = null;
		}

		/// <summary>
		/// Only the plan position; Z is not part of the 2D drag.
		/// </summary>
		public PointF GetObjectLocation()
		{
			return new PointF(px, py);
		}

		/// <summary>
		/// Keeps the current Z.
		/// </summary>
		public void SetObjectLocation(PointF newLocation)
		{
			SetObjectLocation(newLocation, fz);
		}

		public void SetObjectLocation(PointF newLocation, float newZ)
		{
			// Exact float comparison: setting the same point again is a no-op, with no event and
			// the cache kept.
			if (px != newLocation.X || py != newLocation.Y || fz != newZ)
			{
				px = newLocation.X;
				py = newLocation.Y;
				fz = newZ;
				// The cached response belongs to the old place, so it is dropped and painting
				// recomputes it.
				_frequencyResponse = null;

				if (PositionChanged != null)
					PositionChanged(this, new EventArgs());
			}
		}

		private MovableObject movableObject = null;
		public MovableObject DragHelper
		{
			get { return movableObject; }
		}

		/// <summary>
		/// Persisted as SnapToLoudspeaker; when false on a non-default cursor, the marker body is
		/// painted white.
		/// </summary>
		private bool _DrawRedLine = false;
		public bool DrawRedLine
		{
			get
			{
				return _DrawRedLine;
			}
			set
			{
				if (_DrawRedLine != value)
				{
					_DrawRedLine = value;

					// Switching on raises PositionChanged; switching off raises nothing.
					if (value && PositionChanged != null)
						PositionChanged(this, new EventArgs());
				}
			}
		}

		/// <summary>
		/// Read only geometric X location.
		/// </summary>
		public float X { get { return px; } }
		/// <summary>
		/// Read only geometric Y location.
		/// </summary>
		public float Y { get { return py; } }
		/// <summary>
		/// Read only geometric Z location.
		/// </summary>
		public float Z { get { return fz; } }

		/// <summary>Whether the cursor follows its loudspeaker: snapping to loudspeakers is on.</summary>
		public bool IsFollowingCurrent
		{
			get { return _DrawRedLine; }
		}

		/// <summary>Moves the cursor onto a loudspeaker's place, rounded to the resolution in metres.</summary>
		public void ResetToLoudspeaker(PointF position, float resolution)
		{
			// Each coordinate snaps to the nearest multiple of resolution, with Z unchanged: X
			// 3.37 at resolution 0.5 gives round(6.74) = 7, so 3.5. Math.Round rounds halves to
			// even, so 0.25 gives round(0.5) = 0, so 0.
			SetObjectLocation(new PointF((float)(Math.Round(position.X / resolution) * resolution), (float)(Math.Round(position.Y / resolution) * resolution)));
		}

		/// <summary>The signal-to-noise ratio in dB per band at the cursor; null outside the room.</summary>
		public double[] RatioValues;

		/// <summary>
		/// Assigned from outside; painting uses it in place of asking the room, and it is never
		/// stored back from the room query.
		/// </summary>
		private double[] _frequencyResponse = null;
		public double[] FrequencyResponse
		{
			get { return _frequencyResponse; }
			set { _frequencyResponse = value; }
		}

		/// <summary>
		/// With no room, painting shows no level.
		/// </summary>
		private Room _room = null;
		public Room Room
		{
			get { return _room; }
			set { _room = value; }
		}

		/// <summary>
		/// Current values serve as defaults, so missing keys keep the present position; the snap
		/// flag is on only for a stored 1. No event is raised.
		/// </summary>
		public void LoadFromSBProperties(SBProperties source, string path)
		{
			px = source.GetGeometryValueDouble(path + ".X", px);
			py = source.GetGeometryValueDouble(path + ".Y", py);
			fz = source.GetGeometryValueDouble(path + ".Z", fz);
			_DrawRedLine = source.GetIntegerValue(path + ".SnapToLoudspeaker", 0) == 1;

			_frequencyResponse = null;
			_closestLoudspeaker = null;
		}

		/// <summary>
		/// Writes the same keys LoadFromSBProperties reads.
		/// </summary>
		public void SaveToSBProperties(ref SBProperties dest, string path)
		{
			dest.SetGeometryValue(path + ".X", px);
			dest.SetGeometryValue(path + ".Y", py);
			dest.SetGeometryValue(path + ".Z", fz);
			dest.SetValue(path + ".SnapToLoudspeaker", _DrawRedLine ? 1 : 0);
		}

		/// <summary>
		/// A palette of nine colours; the first equals the default colour.
		/// </summary>
		public static Color[] COLORS = new Color[] { 
			Color.Red, Color.Blue, Color.Green, Color.Brown, 
			Color.DarkKhaki, Color.DarkMagenta,	Color.DarkOrange, Color.Black, 
			Color.Aquamarine};

		#region IMovableObject Members

		/// <summary>
		/// fixSize is the inverse of the transform's M11 entry, so geometry drawn at n·fixSize is
		/// about n pixels wide: at 40 pixels per metre, fixSize is 0.025 and the 20-unit marker is
		/// 0.5 m, or 20 pixels.
		/// </summary>
		public void PaintMovableObject(Graphics graphics)
		{
			// must fix the geometry size when zoomed
			float fixSize = 1/graphics.Transform.Elements[0];

			// Marker outline with its tip at the cursor point, widest (12 units) at 7.5 and with
			// an 8-unit base at 20.
			PointF[] pts = new PointF[]{ 
				new PointF(0f * fixSize, 0f * fixSize),
				new PointF(6f * fixSize, 7.5f * fixSize),
				new PointF(4f * fixSize, 20f * fixSize),
				new PointF(-4f * fixSize, 20f * fixSize),
				new PointF(-6f * fixSize, 7.5f * fixSize)};

			// White body with black label for a non-snapping, non-default cursor; otherwise the
			// cursor colour with a white label.
			bool paintWhite = _DrawRedLine == false && movableObject.IsDefaultObject == false;

			// fontLabel scales with zoom for the geometry-space label; fontBox stays at 9 for the
			// device-pixel boxes.
			using (SolidBrush brush = new SolidBrush(Color.White))
			using (Pen pen = new Pen(Color.Black, fixSize))
			using (Font fontLabel = new Font("Tahoma", 9 * fixSize))
			using (Font fontBox = new Font("Tahoma", 9))
			{
				
				// The marker's point on the device, where its label boxes are drawn.
				Matrix toDevice = graphics.Transform;
				// The cursor point is mapped to device pixels before the container starts, to
				// place the label boxes later.
				PointF[] at = { new PointF(px, py) };
				toDevice.TransformPoints(at);
				// Inverted so that, set inside the container, it cancels the outer transform the
				// container combines with.
				toDevice.Invert();

				// Smoothing and transforms changed below are undone by EndContainer.
				GraphicsContainer container = graphics.BeginContainer();
				{
					graphics.SmoothingMode = SmoothingMode.HighQuality;
					// set geometry location reference
					graphics.TranslateTransform(px, py);

					// draw symbol body
					brush.Color = paintWhite ? Color.White : color;
					graphics.FillPolygon(brush, pts);
					graphics.DrawPolygon(pen, pts);

					// draw symbol dot
					brush.Color = Color.Black;
					graphics.FillEllipse(brush, -3 * fixSize, -3 * fixSize, 6 * fixSize, 6 * fixSize);

					// reset transformation to draw text
					using (Matrix flip = new Matrix(1, 0, 0, -1, 0, 0)) graphics.MultiplyTransform(flip);
					brush.Color = paintWhite ? Color.Black : Color.White;
					graphics.DrawString(text, fontLabel, brush, 0 * fixSize, -11 * fixSize, StringFormat.GenericTypographic);

					// Stays empty unless a room is set and the SPL setting is on; empty text means
					// no box for a non-default cursor.
					string levelNumericalText = "";
					if (_room != null)
					{
						if (EASEAddress.Settings.ReferenceCursorWithSPL)
						{
							// Only X and Y are passed to the room, using the maximum ray count.
							double[] freq = _frequencyResponse != null ? _frequencyResponse : _room.GetFrequencyResponse(px, py, Balloon.MaxRayCount);
							double levelNumericalValue = MappingAveragedData.GetHearingData(freq, _room.FrequencyWeighting);
							// Relative mode subtracts the first reference cursor's level: 78.4
							// here and 81.0 there show -2.6dB; the first cursor itself shows its
							// absolute level.
							if (EASEAddress.Settings.FrequencyResponseRelative && !this.Equals(_room.ReferenceCursors[0]))
							{
								ReferenceCursor referenceCursor = _room.ReferenceCursors[0];
								freq = referenceCursor._frequencyResponse != null ? referenceCursor._frequencyResponse : _room.GetFrequencyResponse(referenceCursor.px, referenceCursor.py, Balloon.MaxRayCount);
								levelNumericalValue -= MappingAveragedData.GetHearingData(freq, _room.FrequencyWeighting);
							}
							// One decimal and no space: 78.43 becomes "78.4dB".
							levelNumericalText = string.Format("{0:F1}{1}", levelNumericalValue, "dB");
							// The plus sign appears only for positive relative values, as in
							// "+2.6dB"; zero stays "0.0dB".
							if (EASEAddress.Settings.FrequencyResponseRelative && levelNumericalValue > 0 && this.Equals(_room.ReferenceCursors[0]) == false)
								levelNumericalText = "+" + levelNumericalText;
						}
					}

					// Undoes the transform the container started from: the label boxes are drawn in
					// device pixels.
					graphics.Transform = toDevice;
					toDevice.Dispose();

					// draw text
					if (movableObject.IsDefaultObject)
					{
						string xText = "X = " + string.Format("{0:F2} {1}", UnitHelper.ConvertM2X(px), UnitHelper.LengthTag);
						string yText = "Y = " + string.Format("{0:F2} {1}", UnitHelper.ConvertM2X(py), UnitHelper.LengthTag);
						string positionText = xText + System.Environment.NewLine + yText;
						if (EASEAddress.Settings.ReferenceCursorWithSPL)
						{
							positionText += System.Environment.NewLine + levelNumericalText;
						}
						
						// Measured in device pixels, since the geometry transform is cancelled
						// now.
						SizeF s = graphics.MeasureString(positionText, fontBox);

						GraphicsContainer container2 = graphics.BeginContainer();
						graphics.SmoothingMode = SmoothingMode.HighQuality;
						// Centres the box horizontally on the cursor with its bottom edge 22
						// pixels above it: a 40-pixel box is centred 42 pixels up.
						graphics.TranslateTransform(at[0].X, at[0].Y - 22 - s.Height / 2f);

						graphics.FillRectangle(Brushes.White, -s.Width / 2f, -s.Height / 2f, s.Width, s.Height);
						graphics.DrawRectangle(Pens.Black, -s.Width / 2f, -s.Height / 2f, s.Width, s.Height);

						graphics.DrawString(positionText, fontBox, Brushes.Black, -s.Width / 2f, -s.Height / 2f, StringFormat.GenericTypographic);

						graphics.EndContainer(container2);
					}
					else
					{
						// Other cursors get only a level box, and only when there is level text.
						if (levelNumericalText.Length > 0)
						{
							SizeF s = graphics.MeasureString(levelNumericalText, fontBox);
							// One pixel of padding in each dimension.
							s.Height += 1;
							s.Width += 1;

							GraphicsContainer container2 = graphics.BeginContainer();
							graphics.SmoothingMode = SmoothingMode.HighQuality;
							graphics.TranslateTransform(at[0].X, at[0].Y - 22 - s.Height / 2f);

							graphics.FillRectangle(Brushes.White, -s.Width / 2f, -s.Height / 2f, s.Width, s.Height);
							graphics.DrawRectangle(Pens.Black, -s.Width / 2f, -s.Height / 2f, s.Width, s.Height);

							graphics.DrawString(levelNumericalText, fontBox, Brushes.Black, -s.Width / 2f, -s.Height / 2f, StringFormat.GenericTypographic);
							graphics.EndContainer(container2);
						}
					}

				}
				graphics.EndContainer(container);
			}
		}

		/// <summary>
		/// Rebuilds the painted outline, scaled the same way and placed at the cursor, and tests it
		/// in document coordinates, so point must be in the same units as X and Y; the label boxes
		/// are not hit areas.
		/// </summary>
		public bool IsOverMovableObject(PointF point, Matrix documentToScreenTransform)
		{
			float fixSize = 1/documentToScreenTransform.Elements[0];

			PointF[] pts = new PointF[]{ 
				new PointF(0f * fixSize, 0f * fixSize),
				new PointF(6f * fixSize, 7.5f * fixSize),
				new PointF(4f * fixSize, 20f * fixSize),
				new PointF(-4f * fixSize, 20f * fixSize),
				new PointF(-6f * fixSize, 7.5f * fixSize)};
			Matrix matrix = new Matrix();
			matrix.Translate(px, py);
			matrix.TransformPoints(pts);
			matrix.Dispose();

			return Geometry2DHelper.Contains(point, pts);
		}

		#endregion
	}
}
