/*
 * Estimates what share of a polygon the loudspeakers' coverage circles cover, by drawing both into
 * a bitmap on a background thread. Calculate stores the newest arguments and either starts the
 * worker or cancels the running one. In the cancel case, the completion handler restarts with the
 * stored arguments, so only the latest request reaches CoverageCalculated. The worker draws the
 * polygon into a 100 by 100 bitmap and counts its black pixels. It then redraws only the circles,
 * clipped to the polygon, and counts again; the ratio of the two counts is the result.
 */
namespace EASE.Address.Objects
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Drawing.Imaging;

    public class BackgroundWorkerCoverage
    {
        private BackgroundWorker worker;
        /// <summary>
        /// Latest arguments given to Calculate; the completion handler reads them when a run must
        /// restart.
        /// </summary>
        private CoverageCalculationArgs pendingArgs;
        /// <summary>
        /// Set when Calculate arrives during a run, so the completion handler restarts instead of
        /// reporting a result.
        /// </summary>
        private bool restartRequested;

        public event CoverageCalculatedEventHandler CoverageCalculated;

        public BackgroundWorkerCoverage()
        {
            this.worker = new BackgroundWorker();
            this.worker.WorkerSupportsCancellation = true;
            this.worker.WorkerReportsProgress = false;
            this.worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.Worker_RunWorkerCompleted);
            this.worker.DoWork += new DoWorkEventHandler(this.Worker_DoWork);
        }

        public void Calculate(CoverageCalculationArgs args)
        {
            // Stored before any branch so that a restart already on its way still picks up these
            // newest arguments.
            this.pendingArgs = args;
            if (this.worker.IsBusy){
                // A cancel is already pending and its restart will read pendingArgs, so nothing
                // more is needed here.
                if (this.worker.CancellationPending){
                    return;
                }
                this.restartRequested = true;
                this.worker.CancelAsync();
            }
            else{
                this.worker.RunWorkerAsync(args);
            }
        }

        private unsafe void Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            CoverageCalculationArgs argument = (CoverageCalculationArgs) e.Argument;
            BackgroundWorker worker = (BackgroundWorker) sender;
            PointF[] points = argument.PointsPixel;
            List<Loudspeaker> loudspeakers = argument.Loudspeakers;
            float distance = argument.Coverage;
            GraphicsPath polygon = new GraphicsPath();
            polygon.AddPolygon(points);
            polygon.CloseAllFigures();
            RectangleF bounds = polygon.GetBounds();
            // Fixed raster size: the share is always measured on 10,000 pixels, whatever the size
            // of the polygon.
            int length = 100;
            Bitmap image = new Bitmap(length, length);
            Graphics graphics = Graphics.FromImage(image);
            // No antialiasing, so each pixel is either white or fully black and the counts below
            // are plain pixel counts.
            graphics.SmoothingMode = SmoothingMode.None;
            graphics.PixelOffsetMode = PixelOffsetMode.None;
            // Maps the polygon's bounds onto the whole bitmap: the bounds' top-left goes to (0,
            // 100), top-right to (100, 100) and bottom-left to (0, 0). The image is flipped
            // vertically, which does not change the pixel counts.
            graphics.Transform = new Matrix(bounds, new PointF[] { 
                new PointF(0f, length), new PointF(length, length), new PointF(0f, 0f) });
            graphics.Clear(Color.White);
            graphics.FillPath(Brushes.Black, polygon);
            int polygonPixels = 0;
            // Locked as 32-bit RGB so each pixel is one uint whose low byte is blue: 0xFF on the
            // white background and 0 where black was drawn.
            BitmapData bitmapdata = image.LockBits(new Rectangle(0, 0, length, length), ImageLockMode.ReadOnly, PixelFormat.Format32bppRgb);
            uint* scan = (uint*) bitmapdata.Scan0;
            for (int i = 0; i < (length * length); i++)
            {
                if ((scan[0] & 0xff) == 0)
                {
                    polygonPixels++;
                }
                scan++;
            }
            image.UnlockBits(bitmapdata);
            // Cancellation is only checked here, between the two counts; a cancel that arrives
            // later lets this run finish.
            if (worker.CancellationPending)
            {
                e.Cancel = true;
            }
            else
            {
                graphics.Clear(Color.White);
                // Clipping to the polygon keeps the parts of circles outside it out of the count.
                // Overlapping circles blacken a pixel only once, so overlap is not counted twice.
                graphics.SetClip(polygon);
                for (int j = 0; j < loudspeakers.Count; j++)
                {
                    float radius = loudspeakers[j].CoverageRadius(distance);
                    // The circles are drawn in the same transformed space as the polygon, so X, Y
                    // and the radius must share the polygon's pixel units.
                    graphics.FillEllipse(Brushes.Black, (loudspeakers[j].X - radius), (loudspeakers[j].Y - radius), (2f * radius), (2f * radius));
                }
                int coveredPixels = 0;
                bitmapdata = image.LockBits(new Rectangle(0, 0, length, length), ImageLockMode.ReadOnly, PixelFormat.Format32bppRgb);
                scan = (uint*) bitmapdata.Scan0;
                for (int k = 0; k < (length * length); k++)
                {
                    if ((scan[0] & 0xff) == 0)
                    {
                        coveredPixels++;
                    }
                    scan++;
                }
                image.UnlockBits(bitmapdata);
                // Covered share of the polygon; for example, 1,500 black pixels after drawing the
                // circles against 2,000 for the polygon gives 0.75.
                e.Result = new CoverageCalculatedEventArgs((float) coveredPixels / polygonPixels);
            }
            graphics.Dispose();
            image.Dispose();
            polygon.Dispose();
        }

        private void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // A cancel always comes from Calculate asking for a new run, so it restarts with the
            // pending arguments instead of reporting; so does a run that had passed its check
            // when the new run was asked for.
            if (e.Cancelled || this.restartRequested)
            {
                this.restartRequested = false;
                this.worker.RunWorkerAsync(this.pendingArgs);
            }
            else
            {
                // Only a run that was neither cancelled nor superseded reaches subscribers;
                // e.Result holds the value set at the end of Worker_DoWork.
                if (this.CoverageCalculated != null)
                {
                    this.CoverageCalculated(this, (CoverageCalculatedEventArgs) e.Result);
                }
            }
        }
    }
}
