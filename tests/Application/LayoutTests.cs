using System;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using EASE.Address.Objects;
using Xunit;

namespace EASE.Address.Tests.Application
{
    public class LayoutTests
    {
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
            Assert.All(levels, level => Assert.Equal(90 - 20 * Math.Log10(1.8), level, 3));
            // Off axis the piston beams at high frequencies: the top band is quieter than the lowest.
            double[] aside = room.bo(1, 1);
            Assert.True(aside[0] - aside[aside.Length - 1] > 3);
            speaker.az_ = true;
            Assert.All(room.bo(5, 4), level => Assert.Equal(double.NegativeInfinity, level));
        }

        [Fact]
        public void OverlapAndGridRulesSetTheSpacing()
        {
            var room = new Room();
            room.SetBoundaryPolygon(new[] { new PointF(0, 0), new PointF(20, 0), new PointF(20, 16), new PointF(0, 16) });
            float headroom = 1.8f * (float)Math.Tan(Math.PI / 3);
            room.SpeakerArrangement.GridType = SpeakerLayoutType.OffsetRectangle;
            room.SpeakerArrangement.OverlapType = OverlapType.MinCostWithoutBlanks;
            Assert.Equal((float)Math.Sqrt(3) * headroom, room.SpeakerArrangement.SpeakerDistance, 3);
            room.SpeakerArrangement.OverlapType = OverlapType.NoBlanks;
            Assert.Equal(headroom, room.SpeakerArrangement.SpeakerDistance, 3);
            // Offset rows are sqrt(3)/2 of the spacing apart, and every loudspeaker is in the room.
            float[] rows = room.Loudspeakers.Select(l => l.aa).Distinct().OrderBy(v => v).ToArray();
            Assert.Equal(0.5 * Math.Sqrt(3) * headroom, rows[1] - rows[0], 3);
            Assert.All(room.Loudspeakers, l => Assert.True(Geometry2DHelper.Contains(l.XYConstraints(), room.GetBoundaryPolygon())));
            room.SpeakerArrangement.Enabled = false;
            Assert.Empty(room.Loudspeakers);
        }

        [Fact]
        public void LineVoltageNeedsATransformerTapOrFallsBackToLowImpedance()
        {
            var room = new Room { NetworkVoltage = new NetworkVoltage(100) };
            room.ArrangeLoudspeakers();
            Loudspeaker speaker = room.Loudspeakers[0];
            Assert.Equal(new[] { "100V", "1.5W" }, new[] { speaker.t, speaker.u });
            // A 1.5 W tap is 1.76 dB above the 1 W of the sensitivity.
            Assert.Equal(90 - 20 * Math.Log10(1.8) + 10 * Math.Log10(1.5), room.bo(5, 4)[0], 3);
            room.GLLMetaData = EASEAddress.rr.av_.Single(m => m.Name.StartsWith("Ceiling 4 in"));
            room.ArrangeLoudspeakers();
            Assert.Same(NetworkVoltage.Standard, room.NetworkVoltage);
            Assert.NotEmpty(room.Loudspeakers);
        }

        [Fact]
        public void MappingWorkerMapsTheLevelOverTheFloor()
        {
            var room = new Room();
            var worker = new BackgroundWorkerMapping(room);
            var done = new ManualResetEvent(false);
            MappingCalculationCompletedEventArgs result = null;
            worker.MappingCalculationCompleted += (s, e) => { result = e; };
            worker.ProgressChanged += (s, e) => { if (((MappingProgressData)e.UserState).Pass == -1) done.Set(); };
            worker.Calculate();
            Assert.True(done.WaitOne(30000));
            Thread.Sleep(200);
            MappingAveragedData averaged = result.GetWeightedAveraged(MappingAveraging.Broadband, 0, false, null);
            // The loudest point is below the loudspeaker: 21 equal bands add 13.2 dB. Points off the
            // floor are -infinity.
            Assert.Equal(90 - 20 * Math.Log10(1.8) + 10 * Math.Log10(21), averaged.Maximum, 2);
            Assert.Contains(float.NegativeInfinity, averaged.Levels.Cast<float>());
        }
    
        [Fact]
        public void SpeakerDialogSetsTheTapOfEveryLoudspeaker()
        {
            var room = new Room { NetworkVoltage = new NetworkVoltage(100) };
            room.SetBoundaryPolygon(new[] { new PointF(0, 0), new PointF(20, 0), new PointF(20, 8), new PointF(0, 8) });
            double before = room.bo(10, 4)[0];
            using (var form = new FormSpeakerProperties { Voltage = room.NetworkVoltage, Loudspeakers = room.Loudspeakers })
            {
                form.Show();
                var taps = (ComboBox)form.Controls["comboBoxTapSettings"];
                // The 70 V taps give (100/70)^2 times their power on a 100 V line; 24.5 W would
                // overload the 20 W loudspeaker and is left out. Off-voltage taps are starred.
                Assert.Equal(new[] { "1.5 W (100 V)", "3 W (100 V)", "6 W (100 V)", "12 W (100 V)", "* 3.06 W (70 V)", "* 6.12 W (70 V)", "* 12.24 W (70 V)" },
                    taps.Items.Cast<object>().Select(i => i.ToString()));
                Assert.Equal(0, taps.SelectedIndex);
                taps.SelectedIndex = 2;
                ((Button)form.Controls["buttonOK"]).PerformClick();
                Assert.Equal(new[] { "TapSettings" }, form.Changes);
            }
            Assert.All(room.Loudspeakers, l => Assert.Equal("6W", l.u));
            Assert.True(room.Loudspeakers.Count > 1);
            Assert.Equal(10 * Math.Log10(6 / 1.5), room.bo(10, 4)[0] - before, 3);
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
            snapped.DrawRedLine = true;
            var worker = new BackgroundWorkerReferenceCursor(room);
            var done = new ManualResetEvent(false);
            worker.CheckCompleted += (s, e) => done.Set();
            worker.Check();
            PointF nearest = room.GetLoudspeakerXYPositionsList().OrderBy(p => Geometry2DHelper.DistanceSquared(p, new PointF(1, 1))).First();
            Assert.Equal(nearest.X, snapped.X, 2);
            Assert.Equal(nearest.Y, snapped.Y, 2);
            Assert.Equal(new PointF(1, 1), free.GetObjectLocation());
            Assert.True(done.WaitOne(10000));
            Assert.Equal(room.bo(snapped.X, snapped.Y), snapped.R);
        }
    
        [Fact]
        public void CoverageIsTheShareOfTheFloorInsideTheCoverageCircles()
        {
            var room = new Room();
            var worker = new BackgroundWorkerCoverage();
            var done = new ManualResetEvent(false);
            float share = 0;
            worker.CoverageCalculated += (s, e) => { share = e.Inaudibility; done.Set(); };
            worker.Calculate(new CoverageCalculationArgs(room.GetBoundaryPolygon(), room.Loudspeakers, room.Height2 - room.Height1));
            Assert.True(done.WaitOne(10000));
            // One circle of radius 1.8 m * tan 60 degrees in the middle of the 10 x 8 m floor.
            double radius = 1.8 * Math.Tan(Math.PI / 3);
            Assert.Equal(Math.PI * radius * radius / 80, share, 2);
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
            Assert.Equal(new[] { "ReferenceCursorPosition" }, changes);
        }
    }
}
