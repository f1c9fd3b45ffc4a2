/*
 * Draws a Room in a panel and turns mouse input into cursor drags and loudspeaker selection.
 * Setting Project hooks the project's events and calls TakeRoom. TakeRoom swaps in the project's
 * Mapping room, builds a BackgroundWorkerMapping for it and forwards that worker's progress and
 * completion events. On completion the result is stored in the room and the view repaints. OnPaint
 * calls the static Draw, which fits the floor into the client area with y flipped and returns the
 * transform that the mouse handlers then invert.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using EASE.Address.Objects;

namespace S3.GUI
{
    /// <summary>
    /// Only one member exists; OnMouseDoubleClick is the one place it is raised.
    /// </summary>
    public enum MouseEventType
    {
        DoubleClick
    }

    public class GoogleUserControlMouseEventArgs : EventArgs
    {
        public GoogleUserControlMouseEventArgs(MouseEventType type)
        {
            MouseEventType = type;
        }

        public MouseEventType MouseEventType { get; }
    }

    /// <summary>
    /// The plan of the project's mapped room, fitted to the view with y pointing up: the mapped
    /// levels in the project's colours, the floor outline, the loudspeakers and the reference
    /// cursors, which are dragged with the mouse. It runs the room's mapping whenever asked to
    /// recalculate, and asks for that (GraphicsChanged) when the project or the room changes.
    /// </summary>
    public class RoomView : Panel
    {
        private Project project;
        private Room room;
        /// <summary>
        /// Worker for the current room. TakeRoom cancels it and builds a new one each time it runs.
        /// </summary>
        private BackgroundWorkerMapping mapping;
        private Matrix documentToScreen = new Matrix();
        /// <summary>
        /// Cursor grabbed in OnMouseDown. It is non-null from a press that hits a cursor until the
        /// next release.
        /// </summary>
        private ReferenceCursor dragged;

        /// <summary>The loudspeaker last clicked on; null after a click elsewhere.</summary>
        public Loudspeaker SelectedLoudspeaker { get; private set; }

        public event EventHandler<GoogleUserControlMouseEventArgs> GoogleUserControlMouseEvent;

        /// <summary>
        /// Raised when a room is taken and on each Changed event of that room.
        /// </summary>
        public event EventHandler GraphicsChanged;

        /// <summary>Raised as the mapping proceeds, with MappingProgressData.</summary>
        public event ProgressChangedEventHandler MappingProgressChanged;

        /// <summary>Raised after each mapping pass, once the room holds its result.</summary>
        public event MappingCalculationCompletedEventHandler MappingCalculationCompleted;

        /// <summary>
        /// Double buffering keeps the per-cell mapping fill from flickering. ResizeRedraw repaints
        /// on resize because the fit depends on the client size.
        /// </summary>
        public RoomView()
        {
            DoubleBuffered = true;
            ResizeRedraw = true;
        }

        public Panel Panel { get { return this; } }

        public bool AnimationEnabled { get; set; }

        public bool UseAnimation { get; set; }

        /// <summary>The floor point in the middle of the view, in metres.</summary>
        public PointF Center { get; set; }

        public float DefaultHeight { get; set; }

        /// <summary>The length of the scale bar, in ScaleUnit.</summary>
        public float ScaleWidth { get; set; }

        public string ScaleUnit { get; set; }

        /// <summary>
        /// Hidden from the designer, so the project is never serialized into form code.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Project Project
        {
            get { return project; }
            set
            {
                // The old project is unhooked before being replaced, so it no longer triggers
                // refreshes here; a null value leaves no room to draw.
                if (project != null) project.PropertyChanged -= Project_PropertyChanged;
                if (project != null) project.RepaintRequested -= Project_RepaintRequested;
                project = value;
                if (project != null) project.PropertyChanged += Project_PropertyChanged;
                if (project != null) project.RepaintRequested += Project_RepaintRequested;
                // Runs on every assignment, even of the same project, which rebuilds the worker.
                TakeRoom();
            }
        }

        private void Project_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a load or a clear is treated as replacing the Mapping room; other property
            // changes keep the current room and worker.
            if (e.PropertyName == "ProjectLoaded" || e.PropertyName == "ProjectCleared") TakeRoom();
        }

        private void Project_RepaintRequested(object sender, EventArgs e)
        {
            Invalidate();
        }

        private void TakeRoom()
        {
            if (mapping != null) mapping.Cancel();
            if (room != null) room.Changed -= Room_Changed;
            room = project == null ? null : project.Mapping;
            mapping = null;
            // Cleared because a selection could belong to the old room.
            SelectedLoudspeaker = null;
            if (room != null)
            {
                room.Changed += Room_Changed;
                mapping = new BackgroundWorkerMapping(room);
                // Progress is re-raised with this view as the sender, passing the worker's event
                // args through unchanged.
                mapping.ProgressChanged += (sender, e) => { if (MappingProgressChanged != null) MappingProgressChanged(this, e); };
                mapping.MappingCalculationCompleted += (sender, e) =>
                {
                    // The result is stored before the repaint, so PaintMapping sees it, and before
                    // outside handlers run, so they find the room already updated.
                    room.MappingResult = e;
                    Invalidate();
                    if (MappingCalculationCompleted != null) MappingCalculationCompleted(this, e);
                };
                // Recentres on the middle of the new floor's bounding box, replacing any earlier
                // Center.
                Center = FloorCenter(room.GetBoundaryPolygon());
                if (GraphicsChanged != null) GraphicsChanged(this, EventArgs.Empty);
            }
            // Repaints even without a room, so the view is cleared to the background.
            Invalidate();
        }

        private void Room_Changed(object sender, PropertyChangedEventArgs e)
        {
            if (GraphicsChanged != null) GraphicsChanged(this, EventArgs.Empty);
            Invalidate();
        }

        /// <summary>Maps the room again.</summary>
        public void InvalidateCalculations()
        {
            // Does nothing when no room is taken. The new levels arrive later through the
            // completion handler set up in TakeRoom.
            if (mapping != null) mapping.Calculate();
        }

        /// <summary>
        /// Axis-aligned bounds of the floor polygon, in the polygon's own units, taken from a
        /// GraphicsPath.
        /// </summary>
        public static RectangleF FloorBounds(PointF[] polygon)
        {
            using (var path = new GraphicsPath())
            {
                path.AddPolygon(polygon);
                return path.GetBounds();
            }
        }

        /// <summary>The middle of the floor's bounds, which a fitted view is centred on.</summary>
        public static PointF FloorCenter(PointF[] polygon)
        {
            RectangleF bounds = FloorBounds(polygon);
            // Example: bounds at X 2, Y -1 with width 10 and height 6 give the centre (7, 2).
            return new PointF(bounds.X + bounds.Width / 2, bounds.Y + bounds.Height / 2);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.Clear(BackColor);
            if (room != null)
                documentToScreen = Draw(e.Graphics, room, project.GetColorSpectrum(), ClientRectangle, Center);
            // Contains rules out a null selection and one whose loudspeaker is no longer in the
            // room.
            if (room != null && room.Loudspeakers.Contains(SelectedLoudspeaker))
            {
                // The floor point is mapped to pixels, so the 18-pixel ring keeps its size at any
                // zoom.
                PointF[] at = { SelectedLoudspeaker.XYConstraints() };
                documentToScreen.TransformPoints(at);
                using (var pen = new Pen(Color.Black, 2))
                    e.Graphics.DrawEllipse(pen, at[0].X - 9, at[0].Y - 9, 18, 18);
            }
            base.OnPaint(e);
        }

        /// <summary>
        /// Draws the room fitted into the area with the floor point center in its middle: the
        /// mapped levels in the colours, the floor outline, the loudspeakers and the reference
        /// cursors. Returns the transform from the floor to the area.
        /// </summary>
        public static Matrix Draw(Graphics g, Room room, ColorSpectrum colors, Rectangle area, PointF center)
        {
            PointF[] floor = room.GetBoundaryPolygon();
            RectangleF bounds = FloorBounds(floor);
            // Takes the tighter of the two pixel-per-metre ratios with a 10% margin. The 0.1 floor
            // prevents division by zero for a flat floor. Example: a 20 by 10 floor in an 800 by
            // 600 area gives min(40, 60) * 0.9 = 36.
            float scale = 0.9f * Math.Min(area.Width / Math.Max(bounds.Width, 0.1f), area.Height / Math.Max(bounds.Height, 0.1f));
            // Maps x to scale*x and y to -scale*y, so y points up. The offsets put center in the
            // middle of the area. With scale 36, center (10, 5) and area (0, 0, 800, 600), the
            // offsets are 40 and 480, so (10, 5) lands on (400, 300).
            var documentToScreen = new Matrix(scale, 0, 0, -scale, area.X + area.Width / 2f - scale * center.X, area.Y + area.Height / 2f + scale * center.Y);
            // Saved so the transform and the clip set below do not stay on the caller's Graphics.
            GraphicsState state = g.Save();
            g.Transform = documentToScreen;
            PaintMapping(g, room, colors, floor);
            // Pen widths and the radius are divided by scale so they come out as fixed pixel sizes
            // (2, 1 and 6) after the transform.
            using (var pen = new Pen(Color.Black, 2 / scale))
                g.DrawPolygon(pen, floor);
            using (var pen = new Pen(Color.DimGray, 1 / scale))
                foreach (Loudspeaker speaker in room.Loudspeakers)
                {
                    float r = 6 / scale;
                    // Muted loudspeakers get a light grey fill instead of white.
                    g.FillEllipse(speaker.Muted ? Brushes.LightGray : Brushes.White, speaker.X - r, speaker.Y - r, 2 * r, 2 * r);
                    g.DrawEllipse(pen, speaker.X - r, speaker.Y - r, 2 * r, 2 * r);
                }
            // Cursors paint last, on top of the levels, the outline and the loudspeakers.
            foreach (ReferenceCursor cursor in room.ReferenceCursors)
                cursor.PaintMovableObject(g);
            g.Restore(state);
            return documentToScreen;
        }

        /// <summary>The levels of the last mapping, one cell per point of its finest pass.</summary>
        private static void PaintMapping(Graphics g, Room room, ColorSpectrum colors, PointF[] floor)
        {
            MappingCalculationCompletedEventArgs result = room.MappingResult;
            // Nothing is drawn until a mapping result with values has been stored.
            if (result == null || result.Values == null) return;
            // Averaged levels, weighted with EASEAddress.BackgroundNoise; the size of this array
            // sets the cell pitch.
            MappingAveragedData averaged = result.GetWeightedAveraged(EASE.EASEAddress.BackgroundNoise);
            // Cell pitch is the mapped width over the column count, e.g. 20 over 200 columns gives
            // 0.1. The same pitch is used along y.
            float cell = result.MappingBounds.Width / averaged.Levels.GetLength(0);
            // Only every LevelInterval-th cell from FirstX and FirstY is drawn, and each is
            // widened to LevelInterval cells so a coarse pass still covers the floor. With
            // interval 4 and pitch 0.1, each square is 0.4 wide.
            float size = cell * result.LevelInterval;
            GraphicsState state = g.Save();
            using (var clip = new GraphicsPath())
            {
                clip.AddPolygon(floor);
                // Clipped to the floor polygon under the floor transform, so squares that cross
                // the outline are cut at the walls.
                g.SetClip(clip);
            }
            using (var brush = new SolidBrush(Color.Empty))
                for (int i = result.FirstX; i < averaged.Levels.GetLength(0); i += result.LevelInterval)
                    for (int j = result.FirstY; j < averaged.Levels.GetLength(1); j += result.LevelInterval)
                    {
                        float level = averaged.Levels[i, j];
                        // Points without a finite level are skipped and show the background.
                        if (float.IsNaN(level) || float.IsInfinity(level)) continue;
                        brush.Color = colors.GetColor(level);
                        // Each square is centred on its cell's centre, MappingBounds.X + (i + 0.5)
                        // * cell along x and likewise along y.
                        g.FillRectangle(brush, result.MappingBounds.X + (i + 0.5f) * cell - size / 2, result.MappingBounds.Y + (j + 0.5f) * cell - size / 2, size, size);
                    }
            g.Restore(state);
        }

        private PointF ToDocument(Point location)
        {
            // Cloned so inverting it leaves the painting transform unchanged. The result turns
            // pixels back into floor coordinates.
            Matrix inverse = documentToScreen.Clone();
            inverse.Invert();
            PointF[] points = { location };
            inverse.TransformPoints(points);
            return points[0];
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (room == null) return;
            PointF point = ToDocument(e.Location);
            // The first cursor under the pointer is grabbed. Every other cursor loses
            // IsDefaultObject, so at most one, the grabbed one, is marked.
            dragged = room.ReferenceCursors.Find(c => c.IsOverMovableObject(point, documentToScreen));
            foreach (ReferenceCursor cursor in room.ReferenceCursors)
                cursor.DragHelper.IsDefaultObject = cursor == dragged;
            // A loudspeaker is hit within its drawn circle, 6 pixels about its place.
            float radius = 6 / documentToScreen.Elements[0];
            // Elements[0] is the x scale, so radius is 6 pixels expressed in floor units. A cursor
            // hit clears the loudspeaker selection. Among overlapping loudspeakers, the first in
            // list order wins.
            SelectedLoudspeaker = dragged != null ? null : room.Loudspeakers.Find(l => Geometry2DHelper.DistanceSquared(point, l.XYConstraints()) <= radius * radius);
            Invalidate();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            // Moves happen only while a cursor is grabbed.
            if (dragged == null) return;
            dragged.DragHelper.MoveTo(ToDocument(e.Location));
            Invalidate();
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            // The room is told once on release, not on every move; dragged is cleared whether or
            // not a cursor was held.
            if (dragged != null) room.CoverageChanged("ReferenceCursorPosition");
            dragged = null;
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            // Raised with DoubleClick only; the double-click has no other effect here.
            if (GoogleUserControlMouseEvent != null) GoogleUserControlMouseEvent(this, new GoogleUserControlMouseEventArgs(MouseEventType.DoubleClick));
        }
    }
}
