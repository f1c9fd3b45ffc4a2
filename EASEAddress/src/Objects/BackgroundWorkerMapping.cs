namespace EASE.Address.Objects
{
    using S3.CustomTypes;
    using ALSAZO.SignalProc;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Threading;

    /// <summary>
    /// Computes a sound-level grid over the room in up to four passes from coarse to fine, reusing
    /// points already computed in earlier passes.
    /// </summary>
    public class BackgroundWorkerMapping
    {
        private BackgroundWorker bw_mapping;
        private bool restartRequested;
        private Room room;
        private LogSpectrumDefinition logSpectrumDefinition;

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
            logSpectrumDefinition = CLogSpectrum.GetEASE4ThirdOctaveDefinition();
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
            // While busy, the run is cancelled and RunWorkerCompleted_OnCompleted starts it again
            // because restartRequested is set.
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
            // Cleared first so the completion handler reports a stop instead of restarting.
            this.restartRequested = false;
            if (this.bw_mapping.IsBusy)
            {
                if (!this.bw_mapping.CancellationPending)
                {
                    this.bw_mapping.CancelAsync();
                }
            }
        }

        /// <summary>
        /// Grid step for a pass; 0 means no such pass, and levels above 3 always give 0.
        /// </summary>
        private float Spatialresolution(int level)
        {
            if (level > 3)
            {
                return 0f;
            }
            MappingQuality mapQuality = (MappingQuality) EASEAddress.Settings.MappingQuality;
            float[] numArray = null;
            switch (mapQuality)
            {
                case MappingQuality.VeryLow:
                    numArray = new float[] { 1f, 0.5f, 0f, 0f };
                    break;

                case MappingQuality.Low:
                    numArray = new float[] { 1f, 0.5f, 0.25f, 0f };
                    break;

                case MappingQuality.Medium:
                    numArray = new float[] { 1f, 0.5f, 0.25f, 0.125f };
                    break;

                case MappingQuality.High:
                    numArray = new float[] { 1f, 0.25f, 0.125f, 0.0625f };
                    break;

                case MappingQuality.VeryHigh:
                    numArray = new float[] { 1f, 0.25f, 0.0625f, 0.03125f };
                    break;

                default:
                    numArray = new float[] { 1f, 0.5f, 0.25f, 0.125f };
                    break;
            }

            // Base step is the rounded tenth of the square root of GetFloorArea(), at least 1; e.g. GetFloorArea() =
            // 400 gives 2, so Medium gives steps 2, 1, 0.5, 0.25.
            float num2 = (float) Math.Max(1.0, Math.Round((double) (0.1 * Math.Sqrt((double) this.room.GetFloorArea()))));
            return (numArray[level] * num2);
        }

        private float Minimumresolution()
        {
            float num = float.MaxValue;
            for (int i = 0; i < 4; i++)
            {
                // Zero steps are skipped so the minimum is taken only over passes that exist.
                num = (float) Math.Min((double) ((this.Spatialresolution(i) > 0f) ? this.Spatialresolution(i) : num), (double) num);
            }
            // The finest step is capped at an eighth of the coarsest, so every pass step is a
            // whole multiple of it in the usual presets.
            return Math.Min((float) (0.125f * this.Spatialresolution(0)), num);
        }

        private void Worker_DoWork(object obj, DoWorkEventArgs e)
        {
            try
            {
                int bandIndex = this.logSpectrumDefinition.GetBandIndex(EASEAddress.Settings.MappingFrequency);
                BackgroundWorker bw_mapping = (BackgroundWorker) obj;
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
                float num4 = this.Spatialresolution(0);
                float num5 = this.Minimumresolution();
                // Grid limits in coarse steps, widened by one cell on every side so the coarse
                // grid covers the whole bounds.
                int num6 = ((int) Math.Floor((double) (((float) bounds.Left) / num4))) - 1;
                int num7 = ((int) Math.Ceiling((double) (((float) bounds.Right) / num4))) + 1;
                int num8 = ((int) Math.Floor((double) (((float) bounds.Top) / num4))) - 1;
                int num9 = ((int) Math.Ceiling((double) (((float) bounds.Bottom) / num4))) + 1;
                // Converts the coarse limits to indices on the finest grid so all passes write
                // into one array.
                int num10 = (int) Math.Round((double) ((num6 * num4) / num5));
                int num11 = (int) Math.Round((double) ((num7 * num4) / num5));
                int num12 = (int) Math.Round((double) ((num8 * num4) / num5));
                int num13 = (int) Math.Round((double) ((num9 * num4) / num5));
                int num14 = (num11 - num10) + 1;
                int num15 = (num13 - num12) + 1;
                PointF ptf = new PointF(num10 * num5, num12 * num5);
                // NaN marks points not yet computed; later passes skip any point that is not NaN.
                float[,,] fArray = new float[num14, num15, EASEAddress.FrequencyViewScale.NumberOfBands];
                for (int bandNumber = 0; bandNumber < num14; bandNumber++)
                {
                    for (int i = 0; i < num15; i++)
                    {
                        for (int j = 0; j < EASEAddress.FrequencyViewScale.NumberOfBands; j++)
                        {
                            fArray[bandNumber, i, j] = float.NaN;
                        }
                    }
                }
                if (this.bw_mapping.CancellationPending)
                {
                    e.Cancel = true;
                    return;
                }
                int num17 = 0;
                float num2 = this.Spatialresolution(num17);
                int num18 = 0;
                while (true)
                {
                    // Index stride on the fine grid for this pass, e.g. step 1 with fine step 0.25
                    // gives 4.
                    int num19 = (int) Math.Round((double) (num2 / num5));
                    int num20 = -1;
                    int num21 = -1;
                    float f = 0f;
                    float num23 = 0f;
                    float num24 = 0f;
                    // Finds the first fine index whose coordinate lies on a multiple of this
                    // pass's step (within 1%), so passes share aligned points.
                    do
                    {
                        num20++;
                        f = ptf.X + (num20 * num5);
                        num24 = (float) Math.Abs((double) (Math.Round((double) (f / num2)) - (f / num2)));
                    }
                    while (num24 > 0.01f);
                    do
                    {
                        num21++;
                        num23 = ptf.Y + (num21 * num5);
                        num24 = (float) Math.Abs((double) (Math.Round((double) (num23 / num2)) - (num23 / num2)));
                    }
                    while (num24 > 0.01f);
                    if (this.bw_mapping.CancellationPending)
                    {
                        e.Cancel = true;
                        return;
                    }
                    double[] levels;
                    double[] objectReference = new double[EASEAddress.FrequencyViewScale.NumberOfBands];
                    for (int k = 0; k < objectReference.Length; k++)
                    {
                        objectReference[k] = double.NegativeInfinity;
                    }
                    long ticks = DateTime.Now.Ticks;
                    // Test cell is 2% larger than one pass cell and centred on the point, so cells
                    // overlap slightly and none is lost at edges.
                    RectangleF rect = new RectangleF(0f, 0f, (1.02f * num5) * num19, (1.02f * num5) * num19);
                    for (int bandNumber = num20; bandNumber < num14; bandNumber += num19)
                    {
                        if (this.bw_mapping.CancellationPending)
                        {
                            e.Cancel = true;
                            return;
                        }
                        if (EASEAddress.SlowMapping == 1)
                        {
                            // Throttles this mode to give other threads time.
                            Thread.Sleep(10);
                        }
                        f = ptf.X + (bandNumber * num5);
                        for (int i = num21; i < num15; i += num19)
                        {
                            if (!float.IsNaN(fArray[bandNumber, i, 0]))
                            {
                                continue;
                            }
                            num23 = ptf.Y + (i * num5);
                            rect.X = f - ((0.51f * num5) * num19);
                            rect.Y = num23 - ((0.51f * num5) * num19);
                            // Points whose cell misses the area get negative infinity in every
                            // band instead of being computed.
                            if (this.room.CellTouchesFloor(rect))
                            {
                                levels = this.room.GetLevelsAt(f, num23);
                            }
                            else
                            {
                                levels = objectReference;
                            }
                            for (int j = 0; j < EASEAddress.FrequencyViewScale.NumberOfBands; j++)
                            {
                                fArray[bandNumber, i, j] = (float) levels[j];
                            }
                            num18++;
                        }
                        if (this.bw_mapping.CancellationPending)
                        {
                            e.Cancel = true;
                            return;
                        }
                        this.bw_mapping.ReportProgress(num17, new MappingProgressData(num17, (int) (DateTime.Now.Ticks - ticks), bandNumber, num14, num18, num14 * num15));
                    }
                    RectangleF ef2 = new RectangleF(ptf, new SizeF(((float) num14) * num5, ((float) num15) * num5));
                    ef2.Offset(-0.5f * num5, -0.5f * num5);
                    // Every pass publishes a full result; the UI sees it through ReportProgress
                    // and the last one becomes the completed result.
                    e.Result = new MappingCalculationCompletedEventArgs(fArray, ef2, num19, num20, num21);
                    this.bw_mapping.ReportProgress(num17, e.Result);
                    num17++;
                    num2 = this.Spatialresolution(num17);
                    if (!(num2 > 0f))
                    {
                        break;
                    }
                }
                // The -1 values mark the end of all passes for progress listeners.
                this.bw_mapping.ReportProgress(num17, new MappingProgressData(-1, -1, 1, 1));
            }
            catch (Exception exception)
            {
                // Any error is treated as a cancellation, so no result event fires; it restarts
                // only if a restart was requested.
                e.Cancel = true;
                Console.WriteLine("BackgroundWorkerMapping.DoWork: " + exception.Message);
                Console.WriteLine(exception.StackTrace);
            }
        }

        /// <summary>
        /// Estimates grid origin and spacing from the x and y of flagged entries in cl_: the most
        /// common coordinate is the origin, the largest gap between distinct sorted coordinates is
        /// the spacing.
        /// </summary>
        private void GetGridParameters(out PointF origin, out SizeF spacing)
        {
            SortedList<float, int> list = new SortedList<float, int>();
            SortedList<float, int> list2 = new SortedList<float, int>();
            SortedList<float, int> list3 = new SortedList<float, int>();
            SortedList<float, int> list4 = new SortedList<float, int>();
            for (int i = 0; i < this.room.Loudspeakers.Count; i++)
            {
                if (!this.room.Loudspeakers[i].IsArranged)
                {
                    continue;
                }
                if (!list.ContainsKey(this.room.Loudspeakers[i].X))
                {
                    list[this.room.Loudspeakers[i].X] = 1;
                }
                else
                {
                    list[this.room.Loudspeakers[i].X]++;
                }
                if (!list2.ContainsKey(this.room.Loudspeakers[i].Y))
                {
                    list2[this.room.Loudspeakers[i].Y] = 1;
                }
                else
                {
                    list2[this.room.Loudspeakers[i].Y]++;
                }
            }
            origin = PointF.Empty;
            int num2 = 0;
            float num3 = float.NaN;
            foreach (KeyValuePair<float, int> pair in list)
            {
                if (num2 < pair.Value)
                {
                    num2 = pair.Value;
                    origin.X = pair.Key;
                }
                if (!float.IsNaN(num3))
                {
                    // Gaps rounded to 5 decimals so float noise does not split equal gaps.
                    float key = (float) Math.Round((double) (pair.Key - num3), 5);
                    if (!list3.ContainsKey(key))
                    {
                        list3.Add(key, 1);
                    }
                    else
                    {
                        list3[key]++;
                    }
                }
                num3 = pair.Key;
            }
            num2 = 0;
            num3 = float.NaN;
            foreach (KeyValuePair<float, int> pair2 in list2)
            {
                if (num2 < pair2.Value)
                {
                    num2 = pair2.Value;
                    origin.Y = pair2.Key;
                }
                if (!float.IsNaN(num3))
                {
                    float num4 = (float) Math.Round((double) (pair2.Key - num3), 5);
                    if (!list4.ContainsKey(num4))
                    {
                        list4.Add(num4, 1);
                    }
                    else
                    {
                        list4[num4]++;
                    }
                }
                num3 = pair2.Key;
            }
            spacing = SizeF.Empty;
            // With fewer than two distinct coordinates no gap exists, so 10 is used.
            if (list3.Count == 0)
            {
                spacing.Width = 10f;
            }
            else
            {
                spacing.Width = list3.Keys[list3.Count - 1];
            }
            if (list4.Count == 0)
            {
                spacing.Height = 10f;
            }
            else
            {
                spacing.Height = list4.Keys[list4.Count - 1];
            }
            // Halves the larger spacing until the two are within a factor of 2, e.g. 10 by 40
            // becomes 10 by 20.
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
                if (this.restartRequested)
                {
                    this.restartRequested = false;
                    this.bw_mapping.RunWorkerAsync();
                }
                else
                {
                    if (this.ProgressChanged != null)
                    {
                        // Sends the same end marker as a finished run so listeners leave the busy
                        // state after a stop.
                        this.ProgressChanged(this, new ProgressChangedEventArgs(6, new MappingProgressData(-1, -1, 1, 1)));
                    }
                }
            }
            else if (this.MappingCalculationCompleted != null)
            {
                this.MappingCalculationCompleted(this, (MappingCalculationCompletedEventArgs) e.Result);
            }
        }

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
