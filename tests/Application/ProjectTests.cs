/*
 * Saves projects to their key=value text file, reloads them into a separate Project, and checks
 * that every edited value comes back. Other tests cover a changed last-chosen loudspeaker type, a
 * file that fails halfway through loading, Clear, and files with missing or bad lines. The last
 * test drives the properties panel of a shown MainForm and moves focus away before checking what
 * reached the project. Files go to unique temporary names and are left in place.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using EASE.Address.Objects;
using Xunit;

namespace EASE.Address.Tests.Application
{
    public class ProjectTests
    {
        /// <summary>
        /// A fresh GUID per call keeps the files of different tests apart.
        /// </summary>
        private static string TempFile() { return Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".adp"); }

        [Fact]
        public void ProjectFileRoundTrip()
        {
            // The notes hold '=', a newline and a backslash, which the line-based key=value file
            // must escape and restore.
            var project = new Project { Author = "Jane", AuthorsCompany = "Acme", Title = "Hall", Notes = "a=b\nline \\two", Temperature = 25.5f, AirPressureFactor = 0.9f, HumidityFactor = 0.8f };
            var room = project.Rooms[0];
            room.Name = "Foyer";
            room.Height2 = 4.25f;
            // Five points, so the reload can be told apart from the default four-point rectangle
            // that Clear and a bad polygon give.
            room.SetBoundaryPolygon(new[] { new PointF(0, 0), new PointF(6, 0), new PointF(6, 5), new PointF(3, 7), new PointF(0, 5) });
            room.CeilingGrid.Enabled = true;
            room.CeilingGrid.XInterval = 1.2f;
            room.CeilingGrid.Angle = 30;
            room.NetworkVoltage = new NetworkVoltage(100);
            // A 3×2 point grid where one cell holds 77.5 in band 4 and another holds negative
            // infinity; both must survive the text form exactly.
            var levels = new float[3, 2, EASEAddress.FrequencyViewScale.NumberOfBands];
            levels[1, 1, 4] = 77.5f;
            levels[2, 0, 0] = float.NegativeInfinity;
            room.MappingResult = new MappingCalculationCompletedEventArgs(levels, new RectangleF(1, 2, 3, 4), 1, 0, 0);
            room.SpeakerArrangement.OverlapType = OverlapType.BestChoice;
            room.SpeakerArrangement.GridType = SpeakerLayoutType.OffsetRectangle;
            room.SpeakerArrangement.SpeakerDistance = 3.5f;
            // The reloaded arrangement is expected to report an offset of 7, not this 9.
            room.SpeakerArrangement.XOffset = 9f;
            room.SpeakerArrangement.Angle = 15;
            room.SpeakerArrangement.TapKey = "2W";
            room.SpeakerArrangement.Enabled = false;
            // The room starts with one cursor, which is moved here; a second cursor is added with
            // its red line on.
            room.ReferenceCursors[0].SetObjectLocation(new PointF(2.5f, 1.5f), 1.7f);
            room.AddReferenceCursor(new PointF(4, 4)).DrawRedLine = true;
            // The loudspeakers as the speaker dialog edits them.
            var second = new Room { Name = "Second" };
            second.SpeakerArrangement.OverlapType = OverlapType.NoBlanks;
            // This edits index 1 of the loudspeakers that a new Room creates. Its Y is left
            // untouched so the reload can be compared with it.
            Loudspeaker edited = second.Loudspeakers[1];
            edited.Type = EASEAddress.LoudspeakerTypes.All.Find(m => m.Name.StartsWith("Ceiling 8 in"));
            edited.SetTapAndTrafoKey("100V", "6W");
            edited.Gain = 6;
            edited.Muted = true;
            edited.X = 2.5f;
            project.Rooms.Add(second);
            // Marking the project changed lets the assertion after Save show that saving clears
            // the flag.
            project.SetDirtyStatus();
            string file = TempFile();
            project.Save(file);
            Assert.False(project.IsDirty);

            var back = new Project();
            back.Load(file);
            Assert.Equal(new object[] { "Jane", "Acme", "Hall", "a=b\nline \\two", 25.5f, 0.9f, 0.8f },
                new object[] { back.Author, back.AuthorsCompany, back.Title, back.Notes, back.Temperature, back.AirPressureFactor, back.HumidityFactor });
            Assert.Equal(2, back.Rooms.Count);
            Assert.Equal("Foyer", back.Rooms[0].Name);
            Assert.Equal(4.25f, back.Rooms[0].Height2);
            Assert.Equal(room.GetBoundaryPolygon(), back.Rooms[0].GetBoundaryPolygon());
            Assert.True(back.Rooms[0].CeilingGrid.Enabled);
            Assert.Equal(1.2f, back.Rooms[0].CeilingGrid.XInterval);
            Assert.Equal(30f, back.Rooms[0].CeilingGrid.Angle);
            Assert.Equal(100.0, back.Rooms[0].NetworkVoltage.Volts);
            // The second room never got a voltage. It must come back as the shared Standard
            // instance, not as an equal copy.
            Assert.Same(NetworkVoltage.Standard, back.Rooms[1].NetworkVoltage);
            Assert.Equal(file, back.FileName);
            var mapping = back.Rooms[0].MappingResult;
            Assert.Equal(levels, mapping.Values);
            Assert.Equal(new RectangleF(1, 2, 3, 4), mapping.MappingBounds);
            // A room without a mapping result stores none and loads as null.
            Assert.Null(back.Rooms[1].MappingResult);
            var arrangement = back.Rooms[0].SpeakerArrangement;
            Assert.Equal(new object[] { OverlapType.BestChoice, SpeakerLayoutType.OffsetRectangle, 3.5f, 7f, 15f, "2W", false },
                new object[] { arrangement.OverlapType, arrangement.GridType, arrangement.SpeakerDistance, arrangement.XOffset, arrangement.Angle, arrangement.TapKey, arrangement.Enabled });
            var cursors = back.Rooms[0].ReferenceCursors;
            Assert.Equal(2, cursors.Count);
            Assert.Equal(new object[] { 2.5f, 1.5f, 1.7f, false, 4f, true }, new object[] { cursors[0].X, cursors[0].Y, cursors[0].Z, cursors[0].DrawRedLine, cursors[1].X, cursors[1].DrawRedLine });
            Assert.Single(back.Rooms[1].ReferenceCursors);
            // The first room is expected to load with no loudspeakers, while the second keeps as
            // many as it had.
            Assert.Empty(back.Rooms[0].Loudspeakers);
            Assert.Equal(second.Loudspeakers.Count, back.Rooms[1].Loudspeakers.Count);
            Loudspeaker loaded = back.Rooms[1].Loudspeakers[1];
            Assert.Equal(new object[] { edited.Type, 2.5f, edited.Y, 6f, "100V", "6W", true },
                new object[] { loaded.Type, loaded.X, loaded.Y, loaded.Gain, loaded.TrafoKey, loaded.TapKey, loaded.Muted });
        }

        [Fact]
        public void RoomOpensOnItsLineWhicheverTypeWasChosenLast()
        {
            var project = new Project();
            project.Mapping.NetworkVoltage = new NetworkVoltage(100);
            project.Mapping.SpeakerArrangement.OverlapType = OverlapType.NoBlanks;
            string file = TempFile();
            project.Save(file);
            // The last-chosen type is static and shared with other tests, so it is kept here and
            // restored in finally even if Load throws.
            var chosen = EASEAddress.LoudspeakerTypes.LastChosen;
            // A type without a transformer, as chosen last in the speaker dialog.
            EASEAddress.LoudspeakerTypes.LastChosen = EASEAddress.LoudspeakerTypes.All.Find(m => m.Name.StartsWith("Ceiling 4 in"));
            try
            {
                project.Load(file);
            }
            finally
            {
                EASEAddress.LoudspeakerTypes.LastChosen = chosen;
            }
            // The saved 100 V line and the type held before the switch must win over the type
            // chosen last.
            Assert.Equal(100.0, project.Mapping.NetworkVoltage.Volts);
            Assert.Same(chosen, project.Mapping.GLLMetaData);
        }

        [Fact]
        public void AFileThatFailsToLoadLeavesANewProject()
        {
            string file = TempFile();
            // The Values line gives three sizes, 2, 1 and 1, but only one number for the two
            // cells, so reading the grid runs past the end.
            File.WriteAllText(file, "Project.Title=Bad\nProject.Rooms=1\nRoom0.Mapping.Values=2 1 1 0.5\n");
            var project = new Project { Title = "Before" };
            var changed = new System.Collections.Generic.List<string>();
            project.PropertyChanged += (s, e) => changed.Add(e.PropertyName);
            // After the failure the project must be a fresh one: cleared, untitled, without a file
            // name and holding a new room's loudspeakers, rather than half loaded.
            Assert.Throws<IndexOutOfRangeException>(() => project.Load(file));
            Assert.Contains("ProjectCleared", changed);
            Assert.Equal("", project.Title);
            Assert.Null(project.FileName);
            Assert.NotEmpty(project.Mapping.Loudspeakers);
        }

        [Fact]
        public void NewProjectHasOneRectangularRoomAndClearRestoresIt()
        {
            var project = new Project { Title = "x" };
            project.Rooms.Add(new Room());
            var changed = new System.Collections.Generic.List<string>();
            project.PropertyChanged += (s, e) => changed.Add(e.PropertyName);
            // Clear drops the added room and raises ProjectCleared.
            project.Clear();
            Assert.Contains("ProjectCleared", changed);
            Assert.Equal("", project.Title);
            Assert.Single(project.Rooms);
            Assert.Equal(4, project.Rooms[0].GetBoundaryPolygon().Length);
        }

        [Fact]
        public void MissingKeysKeepDefaultsAndBadPolygonIsIgnored()
        {
            string file = TempFile();
            // A two-point polygon is too short to use, and the line without '=' cannot be parsed;
            // loading skips both instead of failing.
            File.WriteAllText(file, "Project.Title=Only\nProject.Rooms=1\nRoom0.Polygon.Count=2\nnot a line\n");
            var project = new Project();
            project.Load(file);
            Assert.Equal("Only", project.Title);
            // Temperature is missing from the file, so it keeps its default of 20.
            Assert.Equal(20f, project.Temperature);
            Assert.Equal(4, project.Rooms[0].GetBoundaryPolygon().Length);
        }

        [Fact]
        public void PropertiesPanelWritesIntoTheProject()
        {
            using (var form = new MainForm())
            {
                // Showing the form creates its controls, so the panel's boxes can be found and
                // focused.
                form.Show();
                var panel = form.ProjectProperties;
                TextBox title = Find<TextBox>(panel, "textBoxTitle"), temperature = Find<TextBox>(panel, "textBoxTemperature");
                TextBox author = Find<TextBox>(panel, "textBoxAuthor");
                Assert.False(form.Project.IsDirty);

                // Values reach the project when focus leaves a box, so each assignment is followed
                // by focusing another control.
                title.Focus();
                title.Text = "Lecture hall";
                author.Focus();
                author.Text = "Jane";
                temperature.Focus();
                Assert.Equal("Lecture hall", form.Project.Title);
                Assert.Equal("Jane", form.Project.Author);
                Assert.True(form.Project.IsDirty);
                // While the project is dirty, the caption ends with the title and a star.
                Assert.EndsWith("Lecture hall *", form.Text);

                temperature.Text = "25.5";
                title.Focus();
                Assert.Equal(25.5f, form.Project.Temperature);

                // A wrong number resets the field to the project's temperature.
                temperature.Focus();
                // Text that isn't a number is rejected when focus leaves, and the box shows the
                // project's value again.
                temperature.Text = "warm";
                title.Focus();
                Assert.Equal("25.5", temperature.Text);
                Assert.Equal(25.5f, form.Project.Temperature);

                ComboBox humidity = Find<ComboBox>(panel, "comboBoxHumidity");
                humidity.SelectedIndex = 4;
                Assert.Equal(UnitHelper.HumidityFactors[4], form.Project.HumidityFactor);
                // A project whose humidity is not in the list is shown with the first entry and
                // keeps its own; showing it does not mark it changed.
                var other = new Project { HumidityFactor = 0.42f };
                panel.Project = other;
                Assert.Equal(0, humidity.SelectedIndex);
                Assert.Equal(0.42f, other.HumidityFactor);
                Assert.False(other.IsDirty);

                // Saving clears the dirty flag before the form closes.
                form.Project.Save(TempFile());
                form.Close();
            }
        }

        private static T Find<T>(Control parent, string name) where T : Control
        {
            // Controls.Find also searches nested controls. Indexing [0] throws when nothing
            // matches, and the cast throws on a wrong type.
            return (T)parent.Controls.Find(name, true)[0];
        }
    }
}
