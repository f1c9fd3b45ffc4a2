/*
 * Settings for an automatic ceiling loudspeaker layout — grid type, overlap rule, spacing, offset,
 * angle, gain, tap and trafo keys and an enabled flag — that report changes through
 * PropertyChanged. GetLoudspeakers turns these settings and a Room into Loudspeaker objects. It
 * sets the spacing from the box type's headroom and the overlap rule, then lays a rectangular or
 * offset grid around the middle of the room polygon. The grid is rotated and shifted, and only
 * points inside the polygon are kept. The resulting loudspeakers are snapped to the ceiling grid
 * and given a gain or tap, trafo and delay settings. Load and save persist the settings under a
 * key prefix.
 */
#region Using directives

using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using EASE.Address.SB;
using EASE.Base.GLL;

#endregion

namespace EASE.Address.Objects
{
	/// <summary>
	/// Summary description for SpeakerArrangement.
	/// </summary>
	public class SpeakerArrangement : INotifyPropertyChanged
	{
		#region private properties

		private OverlapType _OverlapType = OverlapType.MinCostWithoutBlanks;
		private SpeakerLayoutType _LayoutType = SpeakerLayoutType.OffsetRectangle;
		/// <summary>
		/// Applied to each loudspeaker only when the room uses its local speaker setting.
		/// </summary>
		private float _Gain = 0;
		/// <summary>
		/// Overwritten by GetLoudspeakers for every overlap rule except BestChoice.
		/// </summary>
		private float _SpeakerDistance = 10;
		/// <summary>
		/// Raw offsets as set and saved; XOffset and YOffset read them capped at twice the spacing.
		/// </summary>
		private float px = 0;
		private float py = 0;
		private float _Angle = 0;

		/// <summary>
		/// Passed to each loudspeaker when the room does not use its local speaker setting.
		/// </summary>
		private string _TapKey = "";
		private string _TrafoKey = "";

		private bool enabled = true;

		#endregion

		#region public properties

		/// <summary>
		/// Raised by GetLoudspeakers once the spacing has been chosen.
		/// </summary>
		public event EventHandler PositionChanged;

		/// <summary>
		/// Setters raise it only when the value really changes.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		public bool Enabled
		{
			get { return this.enabled; }
			set
			{
				if (this.enabled != value)
				{
					this.enabled = value;
					Notify("Enabled");
				}
			}
		}

		public OverlapType OverlapType
		{
			get
			{
				return _OverlapType;
			}
			set
			{
				if (_OverlapType != value)
				{
					_OverlapType = value;
					Notify("OverlapType");
				}
			}
		}

		public string TapKey
		{
			get
			{
				return _TapKey;
			}
			set
			{
				if (_TapKey != value)
				{
					_TapKey = value;
					Notify("TapKey");
				}
			}
		}

		public string TrafoKey
		{
			get
			{
				return _TrafoKey;
			}
			set
			{
				if (_TrafoKey != value)
				{
					_TrafoKey = value;
					Notify("TrafoKey");
				}
			}
		}

		public float Gain
		{
			get
			{
				return _Gain;
			}
			set
			{
				if (_Gain != value)
				{
					_Gain = value;
					Notify("Gain");
				}
			}
		}

		public SpeakerLayoutType GridType
		{
			get
			{
				return _LayoutType;
			}
			set
			{
				if (_LayoutType != value)
				{
					_LayoutType = value;
					Notify("GridType");
				}
			}
		}

		public float XOffset
		{
			get
			{
				// Upper cap only: px 12 at spacing 5 reads as 10, while negative offsets pass
				// unchanged.
				float tmpDist = 2 * _SpeakerDistance;
				return Math.Min(px, tmpDist);
			}
			set
			{
				if (px != value)
				{
					px = value;
					Notify("XOffset");
				}
			}
		}

		public float YOffset
		{
			get
			{
				float tmpDist = 2 * _SpeakerDistance;
				return Math.Min(py, tmpDist);
			}
			set
			{
				if (py != value)
				{
					py = value;
					Notify("YOffset");
				}
			}
		}

		/// <summary>
		/// Degrees, as Matrix.RotateAt takes them; setting it raises no event.
		/// </summary>
		public float Angle
		{
			get
			{
				return _Angle;
			}
			set
			{
				if (_Angle != value)
				{
					_Angle = value;
				}
			}
		}

		public float SpeakerDistance
		{
			get
			{
				return _SpeakerDistance;
			}
			set
			{
				if (_SpeakerDistance != value)
				{
					_SpeakerDistance = value;
					Notify("SpeakerDistance");
				}
			}
		}

		#endregion

		#region Constructors

		public SpeakerArrangement(OverlapType type, SpeakerLayoutType grid, float distance)
		{
			_OverlapType = type;
			_LayoutType = grid;
			_SpeakerDistance = distance;
		}

		/// <summary>
		/// Defaults are Regular overlap, a rectangular grid and spacing 5.
		/// </summary>
		public SpeakerArrangement()
			: this(OverlapType.Regular, SpeakerLayoutType.Rectangle, 5)
		{
			_Gain = 0;
			_TapKey = "";
			_TrafoKey = "";
		}

		#endregion

		/// <summary>
		/// Resets object to default values.
		/// </summary>
		public void Reset()
		{
			// Raises no PropertyChanged and leaves gain and keys unchanged.
			_OverlapType = OverlapType.Regular;
			_LayoutType = SpeakerLayoutType.Rectangle;
			px = 0;
			py = 0;
			_Angle = 0;
			_SpeakerDistance = 5;
			enabled = true;
		}

		/// <summary>
		/// Returns null when disabled or when the room has no metadata; returns an empty list with
		/// fewer than three defined speakers, with no box type, or when the polygon middle is
		/// (0,0).
		/// </summary>
		public List<Loudspeaker> GetLoudspeakers(Room room)
		{
			if (!enabled)
				return null;

			List<Loudspeaker> loudspeakers = new List<Loudspeaker>();

			GLLMetadata metaData = room.GLLMetaData;

			if (metaData == null)
				return null;

			GLLBoxtype speaker = room.GLLMetaData.BoxType;

			if (room.DefinedSpeakers >= 3 && speaker != null)
			{
				// Headroom is taken for the height between the two room heights.
				float irHeadroom_m = speaker.GetIRHeadroom(room.Height2 - room.Height1);

				// With headroom 4 m: Regular gives 8, MinCostWithoutBlanks gives 6.93 for offset
				// grids or 5.66 for rectangles, NoBlanks gives 4; BestChoice keeps the spacing and
				// optimises the room's balloon factor.
				switch (_OverlapType)
				{
					case OverlapType.Regular:
						_SpeakerDistance = 2 * irHeadroom_m;
						break;

					case OverlapType.MinCostWithoutBlanks:
						_SpeakerDistance = _LayoutType == SpeakerLayoutType.OffsetRectangle ? (float)(Math.Sqrt(3) * irHeadroom_m) : (float)(Math.Sqrt(2) * irHeadroom_m);
						break;

					case OverlapType.NoBlanks:
						_SpeakerDistance = irHeadroom_m;
						break;

					case OverlapType.BestChoice:
						room.BalloonFactor_Optimize(room.BalloonFactor);
						break;
				}

				NotifyPositionChanged();
				PointF[] boundPolygon = room.GetBoundaryPolygon();

				// Given a copy, so boundPolygon stays intact for the containment tests;
				// PointF.IsEmpty is true for (0,0).
				PointF aogRef = Geometry2DHelper.ComputePolygonMiddle((PointF[])boundPolygon.Clone());
				if (aogRef.IsEmpty)
					return loudspeakers;

				GraphicsPath gp = new GraphicsPath();
				gp.AddPolygon(boundPolygon);
				gp.CloseFigure();
				RectangleF rBoundBox = gp.GetBounds();
				gp.Dispose();

				// If the middle falls outside the bounding box, the box centre is used instead.
				if (!rBoundBox.Contains(aogRef))
					aogRef = new PointF(rBoundBox.Left + .5f * rBoundBox.Width, rBoundBox.Top + .5f * rBoundBox.Height);

				int stepsRight = (int)Math.Floor(rBoundBox.Width / _SpeakerDistance);
				int stepsUp = (int)Math.Floor(rBoundBox.Height / _SpeakerDistance);

				// Rotates about the reference point, then shifts by the capped offsets; the
				// inverse maps the area back into the unrotated grid frame.
				Matrix tf = new Matrix();
				tf.RotateAt(_Angle, aogRef);
				tf.Translate(XOffset, YOffset, MatrixOrder.Append);
				Matrix invTf = tf.Clone();
				invTf.Invert();

				// Grows the box by two spacings on every side to cover rotation and offsets: a 20
				// by 10 box at spacing 5 becomes 40 by 30.
				rBoundBox.Inflate(2 * _SpeakerDistance, 2 * _SpeakerDistance);

				PointF[] pointArray = new PointF[]{
					new PointF(rBoundBox.Left, rBoundBox.Top),
					new PointF(rBoundBox.Right, rBoundBox.Top),
					new PointF(rBoundBox.Right, rBoundBox.Bottom),
					new PointF(rBoundBox.Left, rBoundBox.Bottom)
				};
				// The inflated corners taken back through the inverse bound the grid area that
				// must be filled.
				invTf.TransformPoints(pointArray);
				invTf.Dispose();
				gp = new GraphicsPath();
				gp.AddPolygon(pointArray);
				gp.CloseFigure();
				RectangleF rGridBox = gp.GetBounds();
				gp.Dispose();

				// Steps count in each direction from the reference: a width of 40 at spacing 5
				// gives 8, so columns -8 to 8.
				stepsRight = (int)System.Math.Floor(rGridBox.Width / _SpeakerDistance);
				stepsUp = (int)System.Math.Floor(rGridBox.Height / _SpeakerDistance);

				List<PointF> points = new List<PointF>();
				switch (_LayoutType)
				{
					case SpeakerLayoutType.Rectangle:
						{
							// Rows run from top to bottom and columns left to right, which fixes
							// the loudspeaker order.
							for (int iy = stepsUp; iy >= -stepsUp; --iy)
							{
								for (int ix = -stepsRight; ix <= stepsRight; ++ix)
								{

									float x = ix * _SpeakerDistance + aogRef.X;
									float y = iy * _SpeakerDistance + aogRef.Y;

									points.Add(new PointF(x, y));
								}
							}
							break;
						}
					case SpeakerLayoutType.OffsetRectangle:
						{
							// Rows sit sqrt(3)/2 of a spacing apart (5.196 at spacing 6), and odd
							// rows shift half a spacing, making equilateral triangles.
							double distanceVertical = 0.5f * Math.Sqrt(3) * _SpeakerDistance;
							stepsUp = (int)Math.Floor(rGridBox.Height / distanceVertical);

							for (int iy = stepsUp; iy >= -stepsUp; --iy)
							{
								for (int ix = -stepsRight; ix <= stepsRight; ++ix)
								{
									float x = (float)((Math.Abs(iy) % 2 == 1 ? .5 * _SpeakerDistance : 0.0) + ix * _SpeakerDistance + aogRef.X);
									float y = (float)(iy * distanceVertical + aogRef.Y);

									points.Add(new PointF(x, y));
								}
							}
							break;
						}
				}
				// The whole grid is built unrotated and transformed in one call.
				PointF[] arrPoints = points.ToArray();
				if (arrPoints.Length > 0)
					tf.TransformPoints(arrPoints);
				tf.Dispose();

				for (int iLoc = 0; iLoc < arrPoints.Length; ++iLoc)
				{
					if (!Geometry2DHelper.Contains(arrPoints[iLoc], boundPolygon))
						continue;

					loudspeakers.Add(new Loudspeaker(room.GLLMetaData, arrPoints[iLoc].X, arrPoints[iLoc].Y, room.Height2));
				}

				// With zero or one point inside, a single loudspeaker goes at the untransformed
				// reference point.
				if (loudspeakers.Count <= 1)
				{
					loudspeakers.Clear();
					loudspeakers.Add(new Loudspeaker(room.GLLMetaData, aogRef.X, aogRef.Y, room.Height2));
				}
			}
			else
			{
				return loudspeakers;
			}

			for (int i = 0; i < loudspeakers.Count; ++i)
			{
				// Where the room's ceiling grid is on, each loudspeaker goes to its grid position.
				PointF gridPosition = room.CeilingGrid.GridCenterPosition(loudspeakers[i].XYConstraints());
				loudspeakers[i].X = gridPosition.X;
				loudspeakers[i].Y = gridPosition.Y;

				if (room.YCurveEQ != null)
					loudspeakers[i].SetYCurveEQ(room.YCurveEQ);

				if (room.UseThisSpeakerLocal)
					loudspeakers[i].SetGain(_Gain);
				else
				{
					loudspeakers[i].SetTapAndTrafoKey(_TrafoKey, _TapKey);
					// If neither delay setup succeeds, the network voltage is forced to Standard
					// and the whole layout is rebuilt; the list built so far is discarded.
					if (!loudspeakers[i].SetDelayAccordingToBoxType(room.NetworkVoltage) &&
						!loudspeakers[i].SetDelayRelatedToFourSpeaker(room.NetworkVoltage))
					{
						room.NetworkVoltage = NetworkVoltage.Standard;
						return GetLoudspeakers(room);
					}
				}
			}

			return loudspeakers;
		}

		public void LoadFromSBProperties(SBProperties source, string path)
		{
			// Current values are defaults. GridType, OverlapType, SpeakerDistance and Enabled go
			// through their setters and can raise PropertyChanged; the other fields change
			// silently.
			this.GridType = (SpeakerLayoutType)source.GetIntegerValue(path + ".GridType", (int)this._LayoutType);
			this.OverlapType = (OverlapType)source.GetIntegerValue(path + ".OverlapType", (int)this._OverlapType);
			this.SpeakerDistance = source.GetGeometryValueDouble(path + ".SpeakerDistance", this._SpeakerDistance);
			this._Angle = source.GetGeometryValueDouble(path + ".Angle", this._Angle);
			this.px = source.GetGeometryValueDouble(path + ".XOffset", this.px);
			this.py = source.GetGeometryValueDouble(path + ".YOffset", this.py);
			this._TrafoKey = source.GetValue(path + ".TrafoKey", this._TrafoKey);
			this._TapKey = source.GetValue(path + ".TapKey", this._TapKey);
			this._Gain = source.GetGeometryValueDouble(path + ".Gain", this._Gain);
			this.Enabled = source.GetIntegerValue(path + ".Enabled", this.enabled?1:0) == 1;
		}

		public void SaveToSBProperties(ref SBProperties dest, string path)
		{
			dest.SetValue(path + ".OverlapType", (int)this._OverlapType);
			dest.SetValue(path + ".GridType", (int)this._LayoutType);
			dest.SetGeometryValue(path + ".SpeakerDistance", this._SpeakerDistance);
			// Stores the raw offsets, not the capped values.
			dest.SetGeometryValue(path + ".XOffset", this.px);
			dest.SetGeometryValue(path + ".YOffset", this.py);
			dest.SetGeometryValue(path + ".Angle", this._Angle);
			dest.SetValue(path + ".TrafoKey", this._TrafoKey);
			dest.SetValue(path + ".TapKey", this._TapKey);
			dest.SetGeometryValue(path + ".Gain", this._Gain);
			dest.SetValue(path + ".Enabled", this.enabled ? 1 : 0);
		}

		private void Notify(string propName)
		{
			// Does nothing without subscribers.
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(propName));
			}
		}

		private void NotifyPositionChanged()
		{
			if (PositionChanged != null)
				PositionChanged(this, new EventArgs());
		}
	}
}
