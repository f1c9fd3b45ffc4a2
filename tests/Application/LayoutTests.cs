/*
 * Exercises the room's automatic loudspeaker layout, its per-band level calculations, the
 * background workers for mapping, cursor checks and coverage, and the dialogs and view that edit a
 * room, each on a freshly built Room, Project or form. OnMessageLoop installs a WinForms
 * synchronization context for one test body and restores the previous one afterwards. Inside that
 * body, worker completions are only delivered when PumpUntil pumps messages, so a test can let a
 * run finish and still act before its result is applied. Tests that change shared settings restore
 * them in finally blocks, because later tests read the same settings.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using EASE.Address.Objects;
using S3.GUI;
using Xunit;

namespace EASE.Address.Tests.Application
{
    public class LayoutTests
    {
        /// <summary>
        /// Runs the workers' completions on this thread, as the application's message loop does:
        /// a completion waits until the loop runs.
        /// </summary>
        private static void OnMessageLoop(Action test)
        {
            // The previous context is kept so the finally can put it back; otherwise the WinForms
            // context would stay installed for whatever runs next on this thread.
            SynchronizationContext previous = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            try { test(); }
            finally { SynchronizationContext.SetSynchronizationContext(previous); }
        }

        /// <summary>
        /// Returns quietly when the time runs out, so callers assert the condition themselves
        /// afterwards; with a condition that is always false it simply pumps for the given seconds.
        /// </summary>
        private static void PumpUntil(Func<bool> done, double seconds = 10)
        {
            DateTime until = DateTime.Now.AddSeconds(seconds);
            while (!done() && DateTime.Now < until)
            {
                // DoEvents runs the completions posted to the thread's context, and the short
                // sleep keeps the loop from spinning.
                System.Windows.Forms.Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        [Fact]
        public void NewRoomLaysOutLoudspeakersThatTheCursorHears()
        {
            var room = new Room();
            Assert.Equal("Ceiling 6.5 in, wide", room.GLLMetaData.Name);
            // 120 degrees from 1.8 m above the listeners covers a radius of 3.12 m; a regular grid
            // doubles it, so only the middle of the 10 x 8 m floor gets a loudspeaker.
            Assert.Equal(2 * 1.8f * (float)Math.Tan(Math.PI / 3), room.SpeakerArrangement.SpeakerDistance, 3);
            Loudspeaker speaker = Assert.Single(room.Loudspeakers);
            Assert.Equal(new PointF(5, 4), speaker.XYConstraints());
            ReferenceCursor cursor = room.ReferenceCursors[0];
            double[] levels = room.GetFrequencyResponse(cursor.X, cursor.Y, Balloon.MaxRayCount);
            // 20 log10(1.8) is about 5.11 dB, so every band at the cursor is expected near 84.89
            // dB.
            Assert.All(levels, level => Assert.Equal(90 - 20 * Math.Log10(1.8), level, 3));
            // Off axis the piston beams at high frequencies: the top band is quieter than the lowest.
            double[] aside = room.GetLevelsAt(1, 1);
            // (1, 1) lies 5 m horizontally from the loudspeaker at (5, 4).
            Assert.True(aside[0] - aside[aside.Length - 1] > 3);
            speaker.Muted = true;
            // Muting keeps the loudspeaker in the list but drops its power, so with no other
            // source every band is the dB value of zero power.
            Assert.All(room.GetLevelsAt(5, 4), level => Assert.Equal(double.NegativeInfinity, level));
        }

        [Fact]
        public void OverlapAndGridRulesSetTheSpacing()
        {
            var room = new Room();
            room.SetBoundaryPolygon(new[] { new PointF(0, 0), new PointF(20, 0), new PointF(20, 16), new PointF(0, 16) });
            // 1.8 * tan 60 degrees is about 3.118 m, the coverage radius used by both overlap
            // rules below.
            float headroom = 1.8f * (float)Math.Tan(Math.PI / 3);
            room.SpeakerArrangement.GridType = SpeakerLayoutType.OffsetRectangle;
            room.SpeakerArrangement.OverlapType = OverlapType.MinCostWithoutBlanks;
            // sqrt(3) * 3.118 is about 5.40 m, the widest triangular spacing at which circles of
            // that radius still cover the plane without gaps.
            Assert.Equal((float)Math.Sqrt(3) * headroom, room.SpeakerArrangement.SpeakerDistance, 3);
            room.SpeakerArrangement.OverlapType = OverlapType.NoBlanks;
            Assert.Equal(headroom, room.SpeakerArrangement.SpeakerDistance, 3);
            // Offset rows are sqrt(3)/2 of the spacing apart, and every loudspeaker is in the room.
            float[] rows = room.Loudspeakers.Select(l => l.Y).Distinct().OrderBy(v => v).ToArray();
            // 0.5 * sqrt(3) * 3.118 is about 2.70 m between neighbouring rows.
            Assert.Equal(0.5 * Math.Sqrt(3) * headroom, rows[1] - rows[0], 3);
            Assert.All(room.Loudspeakers, l => Assert.True(Geometry2DHelper.Contains(l.XYConstraints(), room.GetBoundaryPolygon())));
            room.SpeakerArrangement.Enabled = false;
            Assert.Empty(room.Loudspeakers);
            // A layout type that makes no grid point leaves one loudspeaker in the middle.
            room.SpeakerArrangement.Enabled = true;
            room.SpeakerArrangement.GridType = SpeakerLayoutType.Horizontal;
            // (10, 8) is the centre of the 20 x 16 m floor.
            Assert.Equal(new PointF(10, 8), Assert.Single(room.Loudspeakers).XYConstraints());
            // Turned by 90 degrees in a long room, the offset rows still run its whole length.
            room.SpeakerArrangement.GridType = SpeakerLayoutType.OffsetRectangle;
            room.SetBoundaryPolygon(new[] { new PointF(0, 0), new PointF(40, 0), new PointF(40, 4), new PointF(0, 4) });
            room.SpeakerArrangement.Angle = 90;
            room.ArrangeLoudspeakers();
            // The x spread must exceed 40 - 2 * 3.118, about 33.76 m.
            Assert.True(room.Loudspeakers.Max(l => l.X) - room.Loudspeakers.Min(l => l.X) > 40 - 2 * headroom);
        }

        [Fact]
        public void CeilingGridPlacesTheLoudspeakersOnItsLines()
        {
            var room = new Room();
            room.SetBoundaryPolygon(new[] { new PointF(0, 0), new PointF(12, 0), new PointF(12, 9), new PointF(0, 9) });
            room.SpeakerArrangement.OverlapType = OverlapType.NoBlanks;
            room.CeilingGrid.XInterval = room.CeilingGrid.YInterval = 0.625f;
            // A coordinate counts as on the grid when it lies within 1e-4 of a multiple of 0.625
            // m; the tolerance absorbs float rounding.
            Func<float, bool> onGrid = v => Math.Abs(v / 0.625 - Math.Round(v / 0.625)) < 1e-4;
            // With the grid still off, no loudspeaker sits on a grid crossing, so the checks after
            // enabling it show that the grid moved them.
            Assert.DoesNotContain(room.Loudspeakers, l => onGrid(l.X) && onGrid(l.Y));
            room.CeilingGrid.Enabled = true;
            Assert.True(room.Loudspeakers.Count > 1);
            Assert.All(room.Loudspeakers, l => Assert.True(onGrid(l.X) && onGrid(l.Y)));
        }

        [Fact]
        public void LineVoltageNeedsATransformerTapOrFallsBackToLowImpedance()
        {
            var room = new Room { NetworkVoltage = new NetworkVoltage(100) };
            room.ArrangeLoudspeakers();
            Loudspeaker speaker = room.Loudspeakers[0];
            // The smallest 100 V tap, 1.5 W, is the one chosen.
            Assert.Equal(new[] { "100V", "1.5W" }, new[] { speaker.TrafoKey, speaker.TapKey });
            // A 1.5 W tap is 1.76 dB above the 1 W of the sensitivity.
            Assert.Equal(90 - 20 * Math.Log10(1.8) + 10 * Math.Log10(1.5), room.GetLevelsAt(5, 4)[0], 3);
            room.GLLMetaData = EASEAddress.LoudspeakerTypes.All.Single(m => m.Name.StartsWith("Ceiling 4 in"));
            room.ArrangeLoudspeakers();
            // Assert.Same requires the shared NetworkVoltage.Standard instance, not an equal copy.
            Assert.Same(NetworkVoltage.Standard, room.NetworkVoltage);
            Assert.NotEmpty(room.Loudspeakers);
            // On a low-impedance line the layout's gain reaches every loudspeaker.
            room.SpeakerArrangement.Gain = 6;
            Assert.All(room.Loudspeakers, l => Assert.Equal(6f, l.Gain));
        }

        [Fact]
        public void MappingWorkerMapsTheLevelOverTheFloor()
        {
            var room = new Room();
            var worker = new BackgroundWorkerMapping(room);
            var done = new ManualResetEvent(false);
            MappingCalculationCompletedEventArgs result = null;
            worker.MappingCalculationCompleted += (s, e) => { result = e; };
            // A Pass of -1 marks the last progress report of a run, so the wait ends on that
            // report and not on the completion event.
            worker.ProgressChanged += (s, e) => { if (((MappingProgressData)e.UserState).Pass == -1) done.Set(); };
            worker.Calculate();
            Assert.True(done.WaitOne(30000));
            // The pause gives MappingCalculationCompleted, which is raised apart from the final
            // progress report, time to store result before it is read.
            Thread.Sleep(200);
            MappingAveragedData averaged = result.GetWeightedAveraged(MappingAveraging.Broadband, 0, false, null);
            // The loudest point is below the loudspeaker: 21 equal bands add 13.2 dB. Points off the
            // floor are -infinity.
            Assert.Equal(90 - 20 * Math.Log10(1.8) + 10 * Math.Log10(21), averaged.Maximum, 2);
            Assert.Contains(float.NegativeInfinity, averaged.Levels.Cast<float>());

            // A run asked for again while busy restarts once; when it fails as well, the worker stops.
            room.Loudspeakers.Add(new Loudspeaker(null, 5, 4, 3));
            OnMessageLoop(() =>
            {
                bool stopped = false;
                // The |= keeps stopped true once any report with Pass -1 has arrived.
                worker.ProgressChanged += (s, e) => stopped |= ((MappingProgressData)e.UserState).Pass == -1;
                worker.Calculate();
                // The second request arrives while the first run is still busy.
                worker.Calculate();
                PumpUntil(() => stopped && !worker.IsBusy);
                Assert.True(stopped && !worker.IsBusy);
            });
        }
    
        [Fact]
        public void SpeakerDialogSetsTheTapOfEveryLoudspeaker()
        {
            var room = new Room { NetworkVoltage = new NetworkVoltage(100) };
            room.SetBoundaryPolygon(new[] { new PointF(0, 0), new PointF(20, 0), new PointF(20, 8), new PointF(0, 8) });
            double before = room.GetLevelsAt(10, 4)[0];
            // Voltage and Loudspeakers are set before Show, and the level at (10, 4) was taken
            // before the dialog changes anything.
            using (var form = new FormSpeakerProperties { Voltage = room.NetworkVoltage, Loudspeakers = room.Loudspeakers })
            {
                form.Show();
                var taps = (ComboBox)form.Controls["comboBoxTapSettings"];
                // The 70 V taps give (100/70)^2 times their power on a 100 V line; 24.5 W would
                // overload the 20 W loudspeaker and is left out. Off-voltage taps are starred.
                Assert.Equal(new[] { "1.5 W (100 V)", "3 W (100 V)", "6 W (100 V)", "12 W (100 V)", "* 3.06 W (70 V)", "* 6.12 W (70 V)", "* 12.24 W (70 V)" },
                    taps.Items.Cast<object>().Select(i => i.ToString()));
                Assert.Equal(0, taps.SelectedIndex);
                // Index 2 is "6 W (100 V)".
                taps.SelectedIndex = 2;
                ((Button)form.Controls["buttonOK"]).PerformClick();
                Assert.Equal(new[] { "TapSettings" }, form.Changes);
            }
            Assert.All(room.Loudspeakers, l => Assert.Equal("6W", l.TapKey));
            Assert.True(room.Loudspeakers.Count > 1);
            // Going from 1.5 W to 6 W is 10 log10(4), about 6.02 dB.
            Assert.Equal(10 * Math.Log10(6 / 1.5), room.GetLevelsAt(10, 4)[0] - before, 3);
        }
    
        [Fact]
        public void SnappedCursorFollowsTheNearestLoudspeakerAndGetsItsRatios()
        {
            var room = new Room();
            room.SetBoundaryPolygon(new[] { new PointF(0, 0), new PointF(20, 0), new PointF(20, 16), new PointF(0, 16) });
            room.SpeakerArrangement.OverlapType = OverlapType.NoBlanks;
            ReferenceCursor free = room.ReferenceCursors[0];
            free.SetObjectLocation(new PointF(1, 1));
            ReferenceCursor snapped = room.AddReferenceCursor(new PointF(1, 1));
            // DrawRedLine is the flag that the dialog's snap box sets in the last test, so this
            // cursor snaps and the free one does not.
            snapped.DrawRedLine = true;
            var worker = new BackgroundWorkerReferenceCursor(room);
            var done = new ManualResetEvent(false);
            worker.CheckCompleted += (s, e) => done.Set();
            worker.Check();
            PointF nearest = room.GetLoudspeakerXYPositionsList().OrderBy(p => Geometry2DHelper.DistanceSquared(p, new PointF(1, 1))).First();
            // The position is checked before waiting for the run, so the snap itself happens
            // inside Check; only the ratio values wait for CheckCompleted.
            Assert.Equal(nearest.X, snapped.X, 2);
            Assert.Equal(nearest.Y, snapped.Y, 2);
            Assert.Equal(new PointF(1, 1), free.GetObjectLocation());
            Assert.True(done.WaitOne(10000));
            Assert.Equal(room.GetLevelsAt(snapped.X, snapped.Y), snapped.RatioValues);

            OnMessageLoop(() =>
            {
                var checks = new System.Collections.Generic.List<Exception>();
                var late = new BackgroundWorkerReferenceCursor(room);
                late.CheckCompleted += (s, e) => checks.Add(((System.ComponentModel.AsyncCompletedEventArgs)e).Error);
                // A cursor moved after the run has finished but before its results are applied
                // gets the ratios of where it is now.
                late.Check();
                // The pause lets the first run finish while its completion stays queued, because
                // no messages are pumped until PumpUntil.
                Thread.Sleep(1000);
                free.SetObjectLocation(new PointF(2, 3));
                late.Check();
                PumpUntil(() => checks.Count > 0);
                // The two requests produce a single completion, and it carries no error.
                Assert.Equal(new Exception[] { null }, checks);
                Assert.Equal(room.GetLevelsAt(2, 3), free.RatioValues);
                // A run that fails hands on its error once and is not repeated.
                room.Loudspeakers.Add(new Loudspeaker(null, 2, 3, 3));
                late.Check();
                PumpUntil(() => checks.Count > 1, 2);
                // The added loudspeaker is removed before the asserts, so the room can still be
                // used by the dialog part below.
                room.Loudspeakers.RemoveAt(room.Loudspeakers.Count - 1);
                Assert.Equal(2, checks.Count);
                Assert.IsType<NullReferenceException>(checks[1]);
            });

            // A position typed in the dialog is a move: the cursor snaps to the loudspeaker nearest to it.
            var project = new Project();
            project.Rooms[0] = room;
            PointF far = room.GetLoudspeakerXYPositionsList().OrderBy(p => Geometry2DHelper.DistanceSquared(p, new PointF(19, 15))).First();
            using (var form = new Controls.FormEditRefcursorPosition { Project = project })
            {
                // Index 1 is the snapped cursor, added after the room's first cursor.
                form.Index = 1;
                ((NumericUpDown)form.Controls["numericUpDownX"]).Value = 19;
                ((NumericUpDown)form.Controls["numericUpDownY"]).Value = 15;
                form.Show();
                ((Button)form.Controls["buttonOK"]).PerformClick();
            }
            // Check applies the snap at once, so the position can be asserted without waiting for
            // the run.
            worker.Check();
            Assert.Equal(far.X, snapped.X, 2);
            Assert.Equal(far.Y, snapped.Y, 2);
        }

        [Fact]
        public void CursorLevelIsDrawnInABoxJustAboveTheMarker()
        {
            var room = new Room();
            ReferenceCursor cursor = room.ReferenceCursors[0];
            cursor.SetObjectLocation(new PointF(3, 2));
            using (var bitmap = new Bitmap(500, 400))
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                // Draw returns the floor-to-screen matrix that it used, which maps the cursor's
                // floor point to pixels.
                Matrix toScreen = RoomView.Draw(g, room, Project.LevelColors, new Rectangle(0, 0, 500, 400), RoomView.FloorCenter(room.GetBoundaryPolygon()));
                PointF[] tip = { cursor.GetObjectLocation() };
                toScreen.TransformPoints(tip);
                // The box's lower edge is 22 pixels above the marker's point; nothing else is white there.
                int white = Enumerable.Range(-12, 25).Count(dx => bitmap.GetPixel((int)tip[0].X + dx, (int)tip[0].Y - 24).ToArgb() == Color.White.ToArgb());
                Assert.True(white > 15, white + " white pixels");
            }
        }

        [Fact]
        public void AClickOnALoudspeakerSelectsItAndOneOnTheFloorNone()
        {
            using (var form = new MainForm())
            {
                form.Show();
                Room room = form.Project.Mapping;
                room.SpeakerArrangement.OverlapType = OverlapType.NoBlanks;
                RoomView view = form.RoomWindow.m_RoomView;
                view.Refresh();
                Loudspeaker speaker = room.Loudspeakers[0];
                PointF[] at = { speaker.XYConstraints(), new PointF(0.5f, 0.5f) };
                using (var bitmap = new Bitmap(view.Width, view.Height))
                using (Graphics g = Graphics.FromImage(bitmap))
                    RoomView.Draw(g, room, Project.LevelColors, view.ClientRectangle, view.Center).TransformPoints(at);
                // OnMouseDown is protected, so it is called through reflection to simulate clicks
                // without real mouse input.
                MethodInfo mouseDown = typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance);
                mouseDown.Invoke(view, new object[] { new MouseEventArgs(MouseButtons.Left, 1, (int)at[0].X, (int)at[0].Y, 0) });
                Assert.Same(speaker, view.SelectedLoudspeaker);
                mouseDown.Invoke(view, new object[] { new MouseEventArgs(MouseButtons.Left, 1, (int)at[1].X, (int)at[1].Y, 0) });
                Assert.Null(view.SelectedLoudspeaker);
                form.Project.Save(System.IO.Path.GetTempFileName());
                form.Close();
            }
        }
    
        [Fact]
        public void CoverageIsTheShareOfTheFloorInsideTheCoverageCircles()
        {
            var room = new Room();
            var worker = new BackgroundWorkerCoverage();
            var done = new ManualResetEvent(false);
            float share = 0;
            worker.CoverageCalculated += (s, e) => { share = e.CoveredShare; done.Set(); };
            // The height passed is the difference between the room's two heights; the expected
            // radius below uses 1.8 m for it.
            worker.Calculate(new CoverageCalculationArgs(room.GetBoundaryPolygon(), room.Loudspeakers, room.Height2 - room.Height1));
            Assert.True(done.WaitOne(10000));
            // One circle of radius 1.8 m * tan 60 degrees in the middle of the 10 x 8 m floor.
            double radius = 1.8 * Math.Tan(Math.PI / 3);
            // The radius is about 3.118 m, so the circle covers about 30.54 m², a share near 0.382
            // of 80 m².
            Assert.Equal(Math.PI * radius * radius / 80, share, 2);

            // A request made after the run has finished but before its result is handed on
            // replaces that result.
            OnMessageLoop(() =>
            {
                var shares = new System.Collections.Generic.List<float>();
                var late = new BackgroundWorkerCoverage();
                late.CoverageCalculated += (s, e) => shares.Add(e.CoveredShare);
                late.Calculate(new CoverageCalculationArgs(room.GetBoundaryPolygon(), room.Loudspeakers, room.Height2 - room.Height1));
                Thread.Sleep(1000);
                // The second request uses an empty loudspeaker list, so its result is a share of
                // 0.
                late.Calculate(new CoverageCalculationArgs(room.GetBoundaryPolygon(), new System.Collections.Generic.List<Loudspeaker>(), room.Height2 - room.Height1));
                PumpUntil(() => shares.Count > 0);
                // Pumping for another half second would reveal any second, stale result.
                PumpUntil(() => false, 0.5);
                Assert.Equal(new[] { 0f }, shares);
            });
        }
    
        [Fact]
        public void CursorDialogMovesTheCursorInTheUsersUnit()
        {
            var project = new Project();
            var changes = new System.Collections.Generic.List<string>();
            project.Mapping.Changed += (s, e) => changes.Add(e.PropertyName);
            EASEAddress.Settings.MetricUnits = false;
            try
            {
                using (var form = new Controls.FormEditRefcursorPosition { Project = project })
                {
                    form.Index = 0;
                    ((NumericUpDown)form.Controls["numericUpDownX"]).Value = 10;
                    ((CheckBox)form.Controls["checkBoxSnap"]).Checked = true;
                    form.Show();
                    ((Button)form.Controls["buttonOK"]).PerformClick();
                }
            }
            finally
            {
                EASEAddress.Settings.MetricUnits = true;
            }
            ReferenceCursor cursor = project.Mapping.ReferenceCursors[0];
            // 10 ft is 3.048 m.
            Assert.Equal(3.048f, cursor.X, 3);
            Assert.True(cursor.DrawRedLine);
            // Only one change notification is raised for the move.
            Assert.Equal(new[] { "ReferenceCursorPosition" }, changes);
        }
    }
}
