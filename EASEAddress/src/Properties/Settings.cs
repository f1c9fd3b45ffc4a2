using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace EASE.Address.Properties
{
    /// <summary>
    /// The application's settings. They are kept in a plain text file in the user's application
    /// data folder, one "Name=value" line per public property, loaded at start and written by Save.
    /// </summary>
    public class Settings : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        // Units
        private bool metricUnits = true;
        public bool MetricUnits
        {
            get { return metricUnits; }
            set
            {
                if (metricUnits == value) return;
                metricUnits = value;
                if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("MetricUnits"));
            }
        }

        // Ceiling grid defaults, in metres and degrees
        public float CeilingGridDefault_dX { get; set; } = 0.625f;
        public float CeilingGridDefault_dY { get; set; } = 0.625f;
        public float CeilingGridDefault_OffsetX { get; set; }
        public float CeilingGridDefault_OffsetY { get; set; }
        public float CeilingGridDefault_Angle { get; set; }

        // Frequency response chart
        public bool FrequencyResponseRelative { get; set; }
        public bool FreqResponseRelAuto { get; set; } = true;
        public bool FreqResponseAbsAuto { get; set; } = true;
        public bool FreqResponseAbsAutoSNRatio { get; set; } = true;
        public float FreqResponseRelLowerLimit { get; set; } = -20;
        public float FreqResponseRelUpperLimit { get; set; } = 10;
        public float FreqResponseAbsLowerLimit { get; set; } = 40;
        public float FreqResponseAbsUpperLimit { get; set; } = 110;
        public float FreqResponseAbsLowerLimitSNRatio { get; set; } = -10;
        public float FreqResponseAbsUpperLimitSNRatio { get; set; } = 40;
        public bool ReferenceCursorWithSPL { get; set; } = true;

        // Mapping
        public int MappingQuality { get; set; } = 1;
        public float MappingFrequency { get; set; } = 1000;
        public bool MappingSNRatio { get; set; }
        public int MappingAveraging { get; set; } = 3;
        public bool MappingAWeighted { get; set; }
        public float MappingRelativeTarget { get; set; } = 3;
        public bool MappingIsRelative { get; set; }
        public int InputSignalType { get; set; }
        public int CalcSpectrumDefinition { get; set; }

        // User preferences
        public bool UseAnimation { get; set; }

        /// <summary>Tells the listeners that any setting may have changed (an empty property name).</summary>
        public void NotifyAllChanged()
        {
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(""));
        }

        public static string DefaultPath
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Address", "settings.txt"); }
        }

        /// <summary>
        /// Reads the settings file; a missing file or line keeps the default, and a value that does
        /// not parse or fit is skipped.
        /// </summary>
        public static Settings Load(string path)
        {
            var settings = new Settings();
            if (!File.Exists(path)) return settings;
            foreach (string line in File.ReadAllLines(path))
            {
                int eq = line.IndexOf('=');
                if (eq <= 0) continue;
                PropertyInfo p = typeof(Settings).GetProperty(line.Substring(0, eq));
                if (p == null || !p.CanWrite) continue;
                try
                {
                    p.SetValue(settings, Convert.ChangeType(line.Substring(eq + 1), p.PropertyType, CultureInfo.InvariantCulture), null);
                }
                catch (Exception ex) when (ex is FormatException || ex is OverflowException)
                {
                }
            }
            return settings;
        }

        public void Save(string path)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (var writer = new StreamWriter(path))
                foreach (PropertyInfo p in typeof(Settings).GetProperties())
                    writer.WriteLine("{0}={1}", p.Name, Convert.ToString(p.GetValue(this, null), CultureInfo.InvariantCulture));
        }
    }
}
