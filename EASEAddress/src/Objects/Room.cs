using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using EASE.Base.GLL;
using S3.CustomTypes;
using S3.GUI;

namespace EASE.Address.Objects
{
    /// <summary>
    /// A room of a project: a floor polygon in metres, the listener height Height1 and the ceiling
    /// height Height2, the ceiling grid the loudspeakers snap to, the arrangement that lays the
    /// loudspeakers out and the reference cursors at listener positions.
    /// </summary>
    public class Room
    {
        private PointF[] boundary = { new PointF(0, 0), new PointF(10, 0), new PointF(10, 8), new PointF(0, 8) };

        /// <summary>A new room has one reference cursor in the middle of its floor.</summary>
        public Room()
        {
            AddReferenceCursor(Geometry2DHelper.ComputePolygonMiddle(boundary));
            SpeakerArrangement.PropertyChanged += (sender, e) => ArrangeLoudspeakers();
            CeilingGrid.GridChanged += (sender, e) => ArrangeLoudspeakers();
            ArrangeLoudspeakers();
        }

        /// <summary>Raised by CoverageChanged with what changed, so the views recalculate.</summary>
        public event PropertyChangedEventHandler Changed;

        public List<Loudspeaker> Loudspeakers { get; } = new List<Loudspeaker>();

        public List<ReferenceCursor> ReferenceCursors { get; } = new List<ReferenceCursor>();

        public SpeakerArrangement SpeakerArrangement { get; } = new SpeakerArrangement();

        /// <summary>The loudspeaker type the arrangement lays out; in a new room the one chosen last.</summary>
        public GLLMetadata GLLMetaData { get; set; } = EASEAddress.LoudspeakerTypes.LastChosen;

        /// <summary>The corners of the floor; a layout needs at least three.</summary>
        public int DefinedSpeakers { get { return boundary.Length; } }

        /// <summary>The balloon factor the BestChoice overlap keeps for the room.</summary>
        public float BalloonFactor { get; private set; } = 1;

        public void BalloonFactor_Optimize(float factor)
        {
            BalloonFactor = factor;
        }

        /// <summary>Equalisation in dB per band given to every loudspeaker; null for none.</summary>
        public double[] YCurveEQ { get; set; }

        /// <summary>Whether the loudspeakers are set by a gain rather than a transformer tap: on a low-impedance line.</summary>
        public bool UseThisSpeakerLocal { get { return NetworkVoltage.Volts <= 0; } }

        public FrequencyWeighting FrequencyWeighting
        {
            get { return EASEAddress.Settings.MappingAWeighted ? FrequencyWeighting.AWeighted : FrequencyWeighting.Unweighted; }
        }

        /// <summary>The step in metres that reference cursors are placed on.</summary>
        public float CursorResolution { get; set; } = 0.01f;

        /// <summary>The places of the loudspeakers, one per loudspeaker in their order.</summary>
        public PointF[] GetLoudspeakerXYPositionsList()
        {
            return Loudspeakers.Select(l => l.XYConstraints()).ToArray();
        }

        /// <summary>The area that reference cursors are evaluated in: the floor.</summary>
        public PointF[] GetRulesCompliantXYPositionsList()
        {
            return GetBoundaryPolygon();
        }

        /// <summary>The signal-to-noise ratio in dB per band at a point of the listener plane.</summary>
        public double[] CalculateRatioValuesAt(float x, float y, NoiseLevels noise)
        {
            double[] levels = GetFrequencyResponse(x, y, Balloon.MaxRayCount);
            for (int band = 0; band < levels.Length; band++)
                levels[band] -= noise.Levels[band];
            return levels;
        }

        /// <summary>The floor area in square metres.</summary>
        public float GetFloorArea()
        {
            double area = 0;
            for (int i = 0, j = boundary.Length - 1; i < boundary.Length; j = i++)
                area += (double)boundary[j].X * boundary[i].Y - (double)boundary[i].X * boundary[j].Y;
            return (float)Math.Abs(area / 2);
        }

        /// <summary>Whether a cell of the mapping grid touches the floor.</summary>
        public bool CellTouchesFloor(RectangleF cell)
        {
            PointF[] corners = { new PointF(cell.X + cell.Width / 2, cell.Y + cell.Height / 2), cell.Location,
                new PointF(cell.Right, cell.Top), new PointF(cell.Right, cell.Bottom), new PointF(cell.Left, cell.Bottom) };
            return corners.Any(c => Geometry2DHelper.Contains(c, boundary)) || boundary.Any(cell.Contains);
        }

        /// <summary>The level per band at a point of the listener plane, from all loudspeakers.</summary>
        public double[] GetLevelsAt(float x, float y)
        {
            return GetFrequencyResponse(x, y, Balloon.MaxRayCount);
        }

        /// <summary>
        /// The largest ratio by which the line voltage falls short at a loudspeaker, and that
        /// loudspeaker's index; the line is taken as lossless.
        /// </summary>
        public double VoltageShortfall = 1;
        public int VoltageShortfallIndex;

        /// <summary>The power in W the loudspeakers are driven with, muted ones too when asked.</summary>
        public double GetTotalPower(bool withMuted)
        {
            return Loudspeakers.Where(l => withMuted || !l.Muted).Sum(l => l.Power(NetworkVoltage));
        }

        /// <summary>How many loudspeakers of each type the room holds.</summary>
        public List<LoudspeakerCount> LoudspeakerCounts
        {
            get { return LoudspeakerCount.Of(Loudspeakers); }
        }

        /// <summary>The room's plan with its mapped levels, resolution pixels on the longer side.</summary>
        public Bitmap GetPlanBitmap(int resolution)
        {
            RectangleF bounds = RoomView.FloorBounds(boundary);
            float scale = resolution / Math.Max(Math.Max(bounds.Width, bounds.Height), 0.1f);
            var bitmap = new Bitmap(Math.Max(1, (int)(bounds.Width * scale)), Math.Max(1, (int)(bounds.Height * scale)));
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.Clear(Color.White);
                RoomView.Draw(g, this, Project.LevelColors, new Rectangle(Point.Empty, bitmap.Size), RoomView.FloorCenter(boundary));
            }
            return bitmap;
        }

        /// <summary>The distribution of the mapped levels, resolution by a third of it.</summary>
        public Bitmap GetDistributionBitmap(int resolution)
        {
            var bitmap = new Bitmap(resolution, resolution / 3);
            using (var graph = new Chart2D_DistributionGraph { Size = bitmap.Size })
            {
                graph.ShowMapping(MappingResult, Project.LevelColors);
                graph.DrawToBitmap(bitmap, new Rectangle(Point.Empty, bitmap.Size));
            }
            return bitmap;
        }

        public void CoverageChanged(string what)
        {
            if (Changed != null) Changed(this, new PropertyChangedEventArgs(what));
        }

        public ReferenceCursor AddReferenceCursor(PointF position)
        {
            var cursor = new ReferenceCursor(position.X, position.Y, Height1);
            cursor.Room = this;
            cursor.color = ReferenceCursor.COLORS[ReferenceCursors.Count % ReferenceCursor.COLORS.Length];
            cursor.text = (ReferenceCursors.Count + 1).ToString();
            ReferenceCursors.Add(cursor);
            return cursor;
        }

        /// <summary>Lays the loudspeakers out again from the arrangement.</summary>
        public void ArrangeLoudspeakers()
        {
            Loudspeakers.Clear();
            List<Loudspeaker> arranged = SpeakerArrangement.GetLoudspeakers(this);
            if (arranged != null)
                Loudspeakers.AddRange(arranged);
        }

        /// <summary>
        /// The level in dB per band at a point of the listener plane (Height1): the direct sound of
        /// at most maxRays loudspeakers, the nearest first, summed as powers.
        /// </summary>
        public double[] GetFrequencyResponse(float x, float y, int maxRays)
        {
            double[] power = new double[EASEAddress.FrequencyViewScale.NumberOfBands];
            var point = new PointF(x, y);
            foreach (Loudspeaker speaker in Loudspeakers.Where(l => !l.Muted).OrderBy(l => Geometry2DHelper.DistanceSquared(point, l.XYConstraints())).Take(maxRays))
            {
                double[] levels = speaker.GetLevels(x, y, Height1, speaker.Power(NetworkVoltage));
                for (int band = 0; band < power.Length; band++)
                    power[band] += Math.Pow(10, 0.1 * levels[band]);
            }
            for (int band = 0; band < power.Length; band++)
                power[band] = 10 * Math.Log10(power[band]);
            return power;
        }

        public string Name { get; set; } = "Room";

        public float Height1 { get; set; } = 1.2f;

        public float Height2 { get; set; } = 3f;

        public CeilingGrid CeilingGrid { get; } = new CeilingGrid();

        public NetworkVoltage NetworkVoltage { get; set; } = NetworkVoltage.Standard;

        /// <summary>The levels of the last mapping pass; null before the first.</summary>
        public MappingCalculationCompletedEventArgs MappingResult { get; set; }

        public PointF[] GetBoundaryPolygon()
        {
            return (PointF[])boundary.Clone();
        }

        public void SetBoundaryPolygon(PointF[] polygon)
        {
            boundary = (PointF[])polygon.Clone();
            ArrangeLoudspeakers();
        }

        public void SaveToSBProperties(ref SBProperties dest, string path)
        {
            dest.SetValue(path + ".Name", Name);
            dest.SetGeometryValue(path + ".Height1", Height1);
            dest.SetGeometryValue(path + ".Height2", Height2);
            dest.SetValue(path + ".Polygon.Count", boundary.Length);
            for (int i = 0; i < boundary.Length; i++)
            {
                dest.SetGeometryValue(path + ".Polygon." + i + ".X", boundary[i].X);
                dest.SetGeometryValue(path + ".Polygon." + i + ".Y", boundary[i].Y);
            }
            CeilingGrid.Checkpoint(ref dest, path + ".CeilingGrid");
            dest.SetGeometryValue(path + ".NetworkVoltage", (float)NetworkVoltage.Volts);
            if (MappingResult != null)
                MappingResult.Serialize(ref dest, path + ".Mapping");
            SpeakerArrangement.SaveToSBProperties(ref dest, path + ".SpeakerArrangement");
            dest.SetValue(path + ".LoudspeakerType", GLLMetaData == null ? "" : GLLMetaData.Name);
            dest.SetValue(path + ".Loudspeakers", Loudspeakers.Count);
            for (int i = 0; i < Loudspeakers.Count; i++)
                Loudspeakers[i].SaveToSBProperties(ref dest, path + ".Loudspeaker" + i);
            dest.SetValue(path + ".ReferenceCursors", ReferenceCursors.Count);
            for (int i = 0; i < ReferenceCursors.Count; i++)
                ReferenceCursors[i].SaveToSBProperties(ref dest, path + ".ReferenceCursor" + i);
        }

        public void LoadFromSBProperties(SBProperties source, string path)
        {
            Name = source.GetValue(path + ".Name", Name);
            Height1 = source.GetGeometryValueDouble(path + ".Height1", Height1);
            Height2 = source.GetGeometryValueDouble(path + ".Height2", Height2);
            int count = source.GetIntegerValue(path + ".Polygon.Count", 0);
            if (count >= 3)
            {
                boundary = new PointF[count];
                for (int i = 0; i < count; i++)
                    boundary[i] = new PointF(source.GetGeometryValueDouble(path + ".Polygon." + i + ".X", 0),
                                             source.GetGeometryValueDouble(path + ".Polygon." + i + ".Y", 0));
            }
            CeilingGrid.Restore(source, path + ".CeilingGrid");
            float volts = source.GetGeometryValueDouble(path + ".NetworkVoltage", 0);
            NetworkVoltage = volts > 0 ? new NetworkVoltage(volts) : NetworkVoltage.Standard;
            MappingResult = null;
            if (source.GetValue(path + ".Mapping.Values", "").Length > 0)
            {
                MappingResult = new MappingCalculationCompletedEventArgs();
                MappingResult.Deserialize(source, path + ".Mapping");
            }
            // The type is read first: the arrangement lays the loudspeakers out as it loads.
            string type = source.GetValue(path + ".LoudspeakerType", "");
            GLLMetaData = EASEAddress.LoudspeakerTypes.All.Find(m => m.Name == type) ?? GLLMetaData;
            SpeakerArrangement.LoadFromSBProperties(source, path + ".SpeakerArrangement");
            int cursors = source.GetIntegerValue(path + ".ReferenceCursors", 0);
            if (cursors > 0)
                ReferenceCursors.Clear();
            for (int i = 0; i < cursors; i++)
                AddReferenceCursor(PointF.Empty).LoadFromSBProperties(source, path + ".ReferenceCursor" + i);
            ArrangeLoudspeakers();
            // The loudspeakers as they were saved, edits included, replace the new layout.
            int speakers = source.GetIntegerValue(path + ".Loudspeakers", -1);
            if (speakers >= 0)
                Loudspeakers.Clear();
            for (int i = 0; i < speakers; i++)
                Loudspeakers.Add(Loudspeaker.LoadFromSBProperties(source, path + ".Loudspeaker" + i, this));
        }
    }
}
