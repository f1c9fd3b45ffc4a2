using System;
using System.Drawing;
using ALSAZO.SignalProc;
using EASE.Address;
using EASE.Address.Properties;
using EASE.Base.GLL;

namespace EASE
{
    /// <summary>
    /// The application's shared state: its settings, the band set of all level calculations and
    /// the per-band A-weighting.
    /// </summary>
    public static class EASEAddress
    {
        /// <summary>The application's name, the caption of its messages.</summary>
        public static readonly string ApplicationName = "Address";

        /// <summary>The name and version that reports name as their origin.</summary>
        public static readonly string NameAndVersion = ApplicationName + " " + ProjectVersionInfo.AssemblyFileVersion;

        /// <summary>1 slows the mapping down by 10 ms per column, so its passes can be watched.</summary>
        public static int SlowMapping;

        /// <summary>The settings, loaded from the settings file at start.</summary>
        public static readonly Settings Settings = Settings.Load(Settings.DefaultPath);

        /// <summary>The user's preferences; they are kept with the settings.</summary>
        public static Settings UserPreferences { get { return Settings; } }

        /// <summary>Raises PropertyChanged with "MetricUnits" when the unit system changes.</summary>
        public static Settings Instance { get { return Settings; } }

        /// <summary>The loudspeaker types, read at start from Loudspeakers.txt beside the program.</summary>
        public static readonly GLLManager LoudspeakerTypes = GLLManager.Load(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Loudspeakers.txt"));

        /// <summary>The third-octave bands of every level calculation and chart.</summary>
        public static readonly LogSpectrumDefinition FrequencyViewScale = CLogSpectrum.GetEASE4ThirdOctaveDefinition();

        /// <summary>
        /// The A-weighting in dB of each band of FrequencyViewScale, by the IEC 61672 formula for
        /// the band's centre frequency.
        /// </summary>
        public static readonly float[] AWeighting = AWeightingOf(FrequencyViewScale);

        /// <summary>The application icon, a blank placeholder.</summary>
        public static readonly Icon ApplicationIcon = Icon.FromHandle(new Bitmap(32, 32).GetHicon());

        /// <summary>
        /// The background noise per band that signal-to-noise ratios are taken against; no noise
        /// is entered anywhere, so it is 0 dB in every band.
        /// </summary>
        public static readonly S3.CustomTypes.NoiseLevels BackgroundNoise = new S3.CustomTypes.NoiseLevels();

        /// <summary>The band averaging of the mapping, named as the settings hold it.</summary>
        public static string MappingAveragingName()
        {
            return new[] { nameof(MappingAveraging.Unweighted), nameof(MappingAveraging.OneThird), nameof(MappingAveraging.OneSixth), nameof(MappingAveraging.Broadband) }[Settings.MappingAveraging];
        }

        private static float[] AWeightingOf(LogSpectrumDefinition definition)
        {
            var weights = new float[definition.NumberOfBands];
            for (int i = 0; i < weights.Length; i++)
            {
                double f2 = Math.Pow(definition.GetFrequency(i), 2);
                double ra = 12194.0 * 12194.0 * f2 * f2 /
                    ((f2 + 20.6 * 20.6) * Math.Sqrt((f2 + 107.7 * 107.7) * (f2 + 737.9 * 737.9)) * (f2 + 12194.0 * 12194.0));
                weights[i] = (float)(20 * Math.Log10(ra) + 2.0);
            }
            return weights;
        }
    }
}
