using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using S3.GUI;

namespace EASE.Address.Objects
{
    /// <summary>
    /// A project: its descriptive texts, the air it is calculated for and its rooms. It is saved
    /// to and loaded from one SBProperties file.
    /// </summary>
    public class Project : INotifyPropertyChanged
    {
        private string author = "";
        private string authorsCompany = "";
        private string title = "";
        private string notes = "";
        private float temperature = 20;
        private float airPressureFactor = 1;
        private float humidityFactor = 0.5f;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>Raised by Repaint, so the views redraw the project.</summary>
        public event EventHandler RepaintRequested;

        /// <summary>A new project holds one room with a rectangular floor.</summary>
        public Project()
        {
            Rooms.Add(new Room());
        }

        public List<Room> Rooms { get; } = new List<Room>();

        /// <summary>The room the views map and edit: the first.</summary>
        public Room Mapping { get { return Rooms[0]; } }

        /// <summary>The file the project was last loaded from or saved to; null for a new one.</summary>
        public string FileName { get; private set; }

        public bool IsDirty { get; private set; }

        public string Author { get { return author; } set { Change(ref author, value, "Author"); } }
        public string AuthorsCompany { get { return authorsCompany; } set { Change(ref authorsCompany, value, "AuthorsCompany"); } }
        public string Title { get { return title; } set { Change(ref title, value, "Title"); } }
        public string Notes { get { return notes; } set { Change(ref notes, value, "Notes"); } }

        /// <summary>Air temperature in degrees Celsius.</summary>
        public float Temperature { get { return temperature; } set { Change(ref temperature, value, "Temperature"); } }

        /// <summary>Air pressure relative to 101.325 kPa, one of UnitHelper.AirPressureFactors.</summary>
        public float AirPressureFactor { get { return airPressureFactor; } set { Change(ref airPressureFactor, value, "AirPressure"); } }

        /// <summary>Relative humidity as a fraction, one of UnitHelper.HumidityFactors.</summary>
        public float HumidityFactor { get { return humidityFactor; } set { Change(ref humidityFactor, value, "Humidity"); } }

        private void Change<T>(ref T field, T value, string name)
        {
            if (Equals(field, value)) return;
            field = value;
            Notify(name);
        }

        private void Notify(string name)
        {
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(name));
        }

        /// <summary>The colours of the mapped levels, from 60 dB (blue) to 100 dB (red).</summary>
        public ColorSpectrum GetColorSpectrum()
        {
            return LevelColors;
        }

        public static readonly ColorSpectrum LevelColors = new ColorSpectrum(60, 100);

        /// <summary>How many loudspeakers of each type the rooms hold.</summary>
        public List<LoudspeakerCount> GetLoudspeakerCounts()
        {
            return LoudspeakerCount.Of(Rooms.SelectMany(r => r.Loudspeakers));
        }

        /// <summary>The rooms side by side, each in a cell three quarters as high as wide.</summary>
        public Bitmap GetOverviewBitmap(int resolution)
        {
            int cell = resolution / Math.Max(1, Rooms.Count);
            var bitmap = new Bitmap(resolution, Math.Max(1, 3 * cell / 4));
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.Clear(Color.White);
                for (int i = 0; i < Rooms.Count; i++)
                    RoomView.Draw(g, Rooms[i], LevelColors, new Rectangle(i * cell, 0, cell, bitmap.Height), RoomView.FloorCenter(Rooms[i].GetBoundaryPolygon()));
            }
            return bitmap;
        }

        public void SetDirtyStatus()
        {
            IsDirty = true;
            Notify("IsDirty");
        }

        public void Repaint()
        {
            if (RepaintRequested != null) RepaintRequested(this, EventArgs.Empty);
        }

        public void Save(string fileName)
        {
            var sbp = new SBProperties();
            sbp.SetValue("Project.Author", author);
            sbp.SetValue("Project.AuthorsCompany", authorsCompany);
            sbp.SetValue("Project.Title", title);
            sbp.SetValue("Project.Notes", notes);
            sbp.SetGeometryValue("Project.Temperature", temperature);
            sbp.SetGeometryValue("Project.AirPressureFactor", airPressureFactor);
            sbp.SetGeometryValue("Project.HumidityFactor", humidityFactor);
            sbp.SetValue("Project.Rooms", Rooms.Count);
            for (int i = 0; i < Rooms.Count; i++)
                Rooms[i].SaveToSBProperties(ref sbp, "Room" + i);
            sbp.Save(fileName);

            FileName = fileName;
            MarkClean();
        }

        /// <summary>
        /// Replaces the whole project by the file's content; a key missing from the file keeps
        /// the default of a new project. A file that fails to load leaves a new project.
        /// </summary>
        public void Load(string fileName)
        {
            SBProperties sbp = SBProperties.Load(fileName);
            ResetFields();
            author = sbp.GetValue("Project.Author", author);
            authorsCompany = sbp.GetValue("Project.AuthorsCompany", authorsCompany);
            title = sbp.GetValue("Project.Title", title);
            notes = sbp.GetValue("Project.Notes", notes);
            temperature = sbp.GetGeometryValueDouble("Project.Temperature", temperature);
            airPressureFactor = sbp.GetGeometryValueDouble("Project.AirPressureFactor", airPressureFactor);
            humidityFactor = sbp.GetGeometryValueDouble("Project.HumidityFactor", humidityFactor);
            int count = sbp.GetIntegerValue("Project.Rooms", 0);
            if (count > 0) Rooms.Clear();
            try
            {
                for (int i = 0; i < count; i++)
                {
                    var room = new Room();
                    room.LoadFromSBProperties(sbp, "Room" + i);
                    Rooms.Add(room);
                }
            }
            catch
            {
                // A file that fails to load leaves a new project, not one without rooms.
                Clear();
                throw;
            }

            FileName = fileName;
            Notify("ProjectLoaded");
            MarkClean();
        }

        /// <summary>
        /// Clears the dirty mark after a load or reset was announced.
        /// </summary>
        private void MarkClean()
        {
            IsDirty = false;
            Notify("IsDirty");
        }

        /// <summary>Resets to a new project.</summary>
        public void Clear()
        {
            ResetFields();
            FileName = null;
            Notify("ProjectCleared");
            MarkClean();
        }

        /// <summary>Puts back the texts, air and rooms of a new project, without notifying.</summary>
        private void ResetFields()
        {
            var fresh = new Project();
            author = fresh.author;
            authorsCompany = fresh.authorsCompany;
            title = fresh.title;
            notes = fresh.notes;
            temperature = fresh.temperature;
            airPressureFactor = fresh.airPressureFactor;
            humidityFactor = fresh.humidityFactor;
            Rooms.Clear();
            Rooms.AddRange(fresh.Rooms);
        }
    }
}
