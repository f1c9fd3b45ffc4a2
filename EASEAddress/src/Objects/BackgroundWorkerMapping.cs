/*
 * Computes a grid of per-band sound levels over a room's floor on a background thread, refining it
 * in up to four passes from a coarse spacing to a fine one. Spatialresolution gives each pass's
 * step from the MappingQuality setting and the floor area. Minimumresolution gives the fine step
 * of the shared grid, which every pass samples at a whole-number stride. Worker_DoWork fills only
 * points no earlier pass computed, and after each pass it hands a result through ReportProgress,
 * which ProgressChanged_OnChanged forwards as MappingCalculationCompleted; per-column progress
 * goes out as ProgressChanged. Calculate restarts a running calculation, and Cancel stops one
 * without a restart.
 */
namespace EASE.Address.Objects
{
    using S3.CustomTypes;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Threading;

    public class BackgroundWorkerMapping
    {
        private BackgroundWorker bw_mapping;
        /// <summary>
        /// Set by Calculate while the worker is busy and cleared by Cancel; when set, the
        /// completion handler starts a fresh run.
        /// </summary>
        private bool restartRequested;
        /// <summary>
        /// Source of the floor polygon, the floor area and the levels at each point.
        /// </summary>
        private Room room;

        public event MappingCalculationCompletedEventHandler MappingCalculationCompleted;

        public event ProgressChangedEventHandler ProgressChanged;

        public BackgroundWorkerMapping(Room room)
        {
            this.room = room;
            this.bw_mapping = new BackgroundWorker();
            this.bw_mapping.WorkerSupportsCancellation = true;
            this.bw_mapping.WorkerReportsProgress = true;
            this.bw_mapping.ProgressChanged += new ProgressChangedEventHandler(this.ProgressChanged_OnChanged);
            this.bw_mapping.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.RunWorkerCompleted_OnCompleted);
            this.bw_mapping.DoWork += new DoWorkEventHandler(this.Worker_DoWork);
        }

        public bool IsBusy
        {
            get
            {
                return ((this.bw_mapping != null) && this.bw_mapping.IsBusy);
            }
        }

        public void Calculate()
        {
            // While busy, the run is cancelled and marked for restart, and the completion handler
            // then starts again, so calls in quick succession end in a single new run.
            if (this.bw_mapping.IsBusy)
            {
                if (!this.bw_mapping.CancellationPending)
                {
                    this.bw_mapping.CancelAsync();
                }
                this.restartRequested = true;
            }
            else
            {
                this.bw_mapping.RunWorkerAsync();
            }
        }

        public void Cancel()
        {
            // Cleared first so the completion handler reports the end instead of restarting.
            this.restartRequested = false;
            if (this.bw_mapping.IsBusy)
            {
                if (!this.bw_mapping.CancellationPending)
                {
                    this.bw_mapping.CancelAsync();
                }
            }
        }

        private float Spatialresolution(int level)
        {
            // Levels above 3 give 0, which Worker_DoWork and Minimumresolution read as "no further
            // pass".
            if (level > 3)
            {
                return 0f;
            }
            MappingQuality mapQuality = (MappingQuality) EASEAddress.Settings.MappingQuality;
            float[] steps = null;
            // Each array holds the steps of passes 0 to 3 as fractions of the base step. A 0 ends
            // refinement early, so VeryLow runs two passes and Low runs three.
            switch (mapQuality)
            {
                case MappingQuality.VeryLow:
                    steps = new float[] { 1f, 0.5f, 0f, 0f };
                    break;

                case MappingQuality.Low:
                    steps = new float[] { 1f, 0.5f, 0.25f, 0f };
                    break;

                case MappingQuality.Medium:
                    steps = new float[] { 1f, 0.5f, 0.25f, 0.125f };
                    break;

                case MappingQuality.High:
                    steps = new float[] { 1f, 0.25f, 0.125f, 0.0625f };
                    break;

                case MappingQuality.VeryHigh:
                    steps = new float[] { 1f, 0.25f, 0.0625f, 0.03125f };
                    break;

                default:
                    steps = new float[] { 1f, 0.5f, 0.25f, 0.125f };
                    break;
            }

            // Base step is the rounded tenth of the square root of GetFloorArea(), at least 1; e.g. GetFloorArea() =
            // 400 gives 2, so Medium gives steps 2, 1, 0.5, 0.25.
            float baseStep = (float) Math.Max(1.0, Math.Round(0.1 * Math.Sqrt(this.room.GetFloorArea())));
            return steps[level] * baseStep;
        }

        /// <summary>
        /// Smallest positive pass step, but never more than an eighth of the pass 0 step. For
        /// example, VeryLow with base step 2 has steps 2 and 1, and the cap makes the result 0.25;
        /// each pass step is then a whole multiple of it.
        /// </summary>
        private float Minimumresolution()
        {
            float finest = float.MaxValue;
            for (int i = 0; i < 4; i++)
            {
                // Zero steps are skipped, so they cannot pull the minimum down to 0.
                finest = Math.Min((this.Spatialresolution(i) > 0f) ? this.Spatialresolution(i) : finest, finest);
            }
            return Math.Min(0.125f * this.Spatialresolution(0), finest);
        }

        private void Worker_DoWork(object obj, DoWorkEventArgs e)
        {
            try
            {
                // Only the bounds of the floor polygon are used here, to size the grid.
                PointF[] vertices = this.room.GetBoundaryPolygon();
                GraphicsPath path = new GraphicsPath();
                path.AddPolygon(vertices);
                path.CloseAllFigures();
                RectangleF bounds = path.GetBounds();
                path.Dispose();
                if (this.bw_mapping.CancellationPending)
                {
                    e.Cancel = true;
                    return;
                }
                float coarseStep = this.Spatialresolution(0);
                float fineStep = this.Minimumresolution();
                // Grid edges are snapped outward to the pass 0 step with one extra cell on each
                // side, then expressed as fine-step indices. For example, Left 3.3 with steps 2
                // and 0.25 gives coarseLeft = floor(1.65) - 1 = 0, and Right 10.1 gives
                // coarseRight = ceil(5.05) + 1 = 7, so fineRight = 56 and there are 57 columns.
                int coarseLeft = (int) Math.Floor(bounds.Left / coarseStep) - 1;
                int coarseRight = (int) Math.Ceiling(bounds.Right / coarseStep) + 1;
                int coarseTop = (int) Math.Floor(bounds.Top / coarseStep) - 1;
                int coarseBottom = (int) Math.Ceiling(bounds.Bottom / coarseStep) + 1;
                int fineLeft = (int) Math.Round(coarseLeft * coarseStep / fineStep);
                int fineRight = (int) Math.Round(coarseRight * coarseStep / fineStep);
                int fineTop = (int) Math.Round(coarseTop * coarseStep / fineStep);
                int fineBottom = (int) Math.Round(coarseBottom * coarseStep / fineStep);
                int columns = (fineRight - fineLeft) + 1;
                int rows = (fineBottom - fineTop) + 1;
                // World position of grid index (0, 0); point (column, row) lies at the origin plus
                // its indices times fineStep.
                PointF origin = new PointF(fineLeft * fineStep, fineTop * fineStep);
                float[,,] values = new float[columns, rows, EASEAddress.FrequencyViewScale.NumberOfBands];
                for (int column = 0; column < columns; column++)
                {
                    for (int row = 0; row < rows; row++)
                    {
                        for (int band = 0; band < EASEAddress.FrequencyViewScale.NumberOfBands; band++)
                        {
                            // NaN marks a point not yet computed; each pass tests band 0 for it to
                            // skip points done earlier.
                            values[column, row, band] = float.NaN;
                        }
                    }
                }
                if (this.bw_mapping.CancellationPending)
                {
                    e.Cancel = true;
                    return;
                }
                int pass = 0;
                float step = this.Spatialresolution(pass);
                int computed = 0;
                while (true)
                {
                    // Number of fine cells between this pass's points; for example, step 1 over
                    // fine step 0.25 gives 4.
                    int stride = (int) Math.Round(step / fineStep);
                    int firstX = -1;
                    int firstY = -1;
                    float x = 0f;
                    float y = 0f;
                    float offGrid = 0f;
                    // Finds the first fine column whose position lies on a multiple of step,
                    // within 1% of a step, so each pass samples the same world lattice; rows are
                    // found the same way below.
                    do
                    {
                        firstX++;
                        x = origin.X + (firstX * fineStep);
                        offGrid = (float) Math.Abs(Math.Round(x / step) - x / step);
                    }
                    while (offGrid > 0.01f);
                    do
                    {
                        firstY++;
                        y = origin.Y + (firstY * fineStep);
                        offGrid = (float) Math.Abs(Math.Round(y / step) - y / step);
                    }
                    while (offGrid > 0.01f);
                    if (this.bw_mapping.CancellationPending)
                    {
                        e.Cancel = true;
                        return;
                    }
                    double[] levels;
                    // Levels for points whose cell misses the floor: negative infinity in every
                    // band, which GetWeightedAveraged treats as outside.
                    double[] outside = new double[EASEAddress.FrequencyViewScale.NumberOfBands];
                    for (int k = 0; k < outside.Length; k++)
                    {
                        outside[k] = double.NegativeInfinity;
                    }
                    long ticks = DateTime.Now.Ticks;
                    // Square cell one stride wide around each point, 2% larger so the cells of
                    // neighbouring points overlap slightly and a floor edge between them is not
                    // missed.
                    RectangleF rect = new RectangleF(0f, 0f, (1.02f * fineStep) * stride, (1.02f * fineStep) * stride);
                    for (int column = firstX; column < columns; column += stride)
                    {
                        if (this.bw_mapping.CancellationPending)
                        {
                            e.Cancel = true;
                            return;
                        }
                        // A SlowMapping value of 1 waits 10 ms per column, slowing the run.
                        if (EASEAddress.SlowMapping == 1)
                        {
                            Thread.Sleep(10);
                        }
                        x = origin.X + (column * fineStep);
                        for (int row = firstY; row < rows; row += stride)
                        {
                            // Points already filled by a coarser pass are kept, so each pass
                            // computes only the new points of its finer lattice.
                            if (!float.IsNaN(values[column, row, 0]))
                            {
                                continue;
                            }
                            y = origin.Y + (row * fineStep);
                            // Centres the cell on the point: 0.51 is half of the 1.02 widening.
                            rect.X = x - ((0.51f * fineStep) * stride);
                            rect.Y = y - ((0.51f * fineStep) * stride);
                            if (this.room.CellTouchesFloor(rect))
                            {
                                levels = this.room.GetLevelsAt(x, y);
                            }
                            else
                            {
                                levels = outside;
                            }
                            for (int band = 0; band < EASEAddress.FrequencyViewScale.NumberOfBands; band++)
                            {
                                values[column, row, band] = (float) levels[band];
                            }
                            computed++;
                        }
                        if (this.bw_mapping.CancellationPending)
                        {
                            e.Cancel = true;
                            return;
                        }
                        // The pass number goes in as the percentage argument. The user state
                        // carries the elapsed ticks of this pass, the column reached, and the
                        // points computed against the grid size.
                        this.bw_mapping.ReportProgress(pass, new MappingProgressData(pass, (int) (DateTime.Now.Ticks - ticks), column, columns, computed, columns * rows));
                    }
                    // The bounds start half a fine step before the origin, so each grid point sits
                    // at the centre of its fine cell.
                    RectangleF mappingBounds = new RectangleF(origin, new SizeF(columns * fineStep, rows * fineStep));
                    mappingBounds.Offset(-0.5f * fineStep, -0.5f * fineStep);
                    // Each pass's result refers to the same values array, which later passes keep
                    // filling.
                    e.Result = new MappingCalculationCompletedEventArgs(values, mappingBounds, stride, firstX, firstY);
                    // A user state that is not MappingProgressData is forwarded by
                    // ProgressChanged_OnChanged as MappingCalculationCompleted, so each finished
                    // pass is published before the next one starts.
                    this.bw_mapping.ReportProgress(pass, e.Result);
                    pass++;
                    step = this.Spatialresolution(pass);
                    // Spatialresolution returns 0 for an unused level or for any level beyond 3,
                    // which ends the passes.
                    if (!(step > 0f))
                    {
                        break;
                    }
                }
                // End marker. The completion handler sends the last pass's result again unless the
                // run was cancelled or superseded.
                this.bw_mapping.ReportProgress(pass, new MappingProgressData(-1, -1, 1, 1));
            }
            catch (Exception exception)
            {
                // A failure is treated like a cancel, so the completion handler reports the end or
                // restarts instead of reading e.Result.
                e.Cancel = true;
                Console.WriteLine("BackgroundWorkerMapping.DoWork: " + exception.Message);
                Console.WriteLine(exception.StackTrace);
            }
        }

        /// <summary>
        /// Estimates a regular grid from the arranged loudspeakers' positions. The origin is the
        /// most frequent X and the most frequent Y; on ties the smallest wins, since keys are
        /// sorted ascending and only a strictly larger count replaces the current choice.
        /// </summary>
        private void GetGridParameters(out PointF origin, out SizeF spacing)
        {
            SortedList<float, int> xCounts = new SortedList<float, int>();
            SortedList<float, int> yCounts = new SortedList<float, int>();
            SortedList<float, int> xGaps = new SortedList<float, int>();
            SortedList<float, int> yGaps = new SortedList<float, int>();
            for (int i = 0; i < this.room.Loudspeakers.Count; i++)
            {
                if (!this.room.Loudspeakers[i].IsArranged)
                {
                    continue;
                }
                if (!xCounts.ContainsKey(this.room.Loudspeakers[i].X))
                {
                    xCounts[this.room.Loudspeakers[i].X] = 1;
                }
                else
                {
                    xCounts[this.room.Loudspeakers[i].X]++;
                }
                if (!yCounts.ContainsKey(this.room.Loudspeakers[i].Y))
                {
                    yCounts[this.room.Loudspeakers[i].Y] = 1;
                }
                else
                {
                    yCounts[this.room.Loudspeakers[i].Y]++;
                }
            }
            origin = PointF.Empty;
            int mostCommon = 0;
            float previous = float.NaN;
            foreach (KeyValuePair<float, int> pair in xCounts)
            {
                if (mostCommon < pair.Value)
                {
                    mostCommon = pair.Value;
                    origin.X = pair.Key;
                }
                if (!float.IsNaN(previous))
                {
                    // Gaps between neighbouring distinct coordinates are rounded to 5 decimals so
                    // float noise does not split equal gaps.
                    float gap = (float) Math.Round(pair.Key - previous, 5);
                    if (!xGaps.ContainsKey(gap))
                    {
                        xGaps.Add(gap, 1);
                    }
                    else
                    {
                        xGaps[gap]++;
                    }
                }
                previous = pair.Key;
            }
            mostCommon = 0;
            previous = float.NaN;
            foreach (KeyValuePair<float, int> pair in yCounts)
            {
                if (mostCommon < pair.Value)
                {
                    mostCommon = pair.Value;
                    origin.Y = pair.Key;
                }
                if (!float.IsNaN(previous))
                {
                    float gap = (float) Math.Round(pair.Key - previous, 5);
                    if (!yGaps.ContainsKey(gap))
                    {
                        yGaps.Add(gap, 1);
                    }
                    else
                    {
                        yGaps[gap]++;
                    }
                }
                previous = pair.Key;
            }
            spacing = SizeF.Empty;
            if (xGaps.Count == 0)
            {
                spacing.Width = 10f;
            }
            else
            {
                // Keys are sorted ascending, so this takes the largest gap; 10 is used when there
                // are fewer than two distinct positions.
                spacing.Width = xGaps.Keys[xGaps.Count - 1];
            }
            if (yGaps.Count == 0)
            {
                spacing.Height = 10f;
            }
            else
            {
                spacing.Height = yGaps.Keys[yGaps.Count - 1];
            }
            // Halves the longer side until neither side exceeds twice the other; for example,
            // width 2 and height 9 become height 4.5, then 2.25.
            while (spacing.Height > (2f * spacing.Width))
            {
                spacing.Height /= 2f;
            }
            while (spacing.Width > (2f * spacing.Height))
            {
                spacing.Width /= 2f;
            }
        }

        private void RunWorkerCompleted_OnCompleted(object obj, RunWorkerCompletedEventArgs e)
        {
            // A restart asked for while busy runs once, also when the run had passed its last
            // check; its result is stale and not reported.
            if (e.Cancelled || this.restartRequested)
            {
                // After a Cancel, the handler only signals the end, with the same marker data the
                // worker sends when it finishes.
                if (this.restartRequested)
                {
                    this.restartRequested = false;
                    this.bw_mapping.RunWorkerAsync();
                }
                else
                {
                    if (this.ProgressChanged != null)
                    {
                        this.ProgressChanged(this, new ProgressChangedEventArgs(6, new MappingProgressData(-1, -1, 1, 1)));
                    }
                }
            }
            else if (this.MappingCalculationCompleted != null)
            {
                this.MappingCalculationCompleted(this, (MappingCalculationCompletedEventArgs) e.Result);
            }
        }

        /// <summary>
        /// Progress data goes to ProgressChanged; any other user state is a pass result and is
        /// forwarded as MappingCalculationCompleted.
        /// </summary>
        private void ProgressChanged_OnChanged(object obj, ProgressChangedEventArgs e)
        {
            MappingProgressData userState = e.UserState as MappingProgressData;
            if (userState != null)
            {
                if (this.ProgressChanged != null)
                {
                    this.ProgressChanged(this, e);
                }
            }
            else if (this.MappingCalculationCompleted != null)
            {
                this.MappingCalculationCompleted(this, (MappingCalculationCompletedEventArgs) e.UserState);
            }
        }

        /// <summary>
        /// Setting values select the step arrays in Spatialresolution, ordered from the coarsest
        /// steps to the finest; unknown values fall back to Medium's steps.
        /// </summary>
        public enum MappingQuality
        {
            VeryLow,
            Low,
            Medium,
            High,
            VeryHigh
        }
    }
}
