using System;
using System.Globalization;

namespace EASE.Address
{
    /// <summary>
    /// Lengths, temperatures, air pressures and humidities in the unit system the user chose. The
    /// project keeps metres and degrees Celsius; air pressure and humidity are kept as factors
    /// chosen from fixed presets (pressure relative to 101.325 kPa, humidity as a fraction).
    /// </summary>
    public static class UnitHelper
    {
        private const float FeetPerMetre = 3.2808399f;
        private const float InHgPerKPa = 0.2952998f;

        public static readonly float[] AirPressureFactors = { 1.0f, 0.95f, 0.9f, 0.85f, 0.8f };
        public static readonly float[] HumidityFactors = { 0.2f, 0.35f, 0.5f, 0.65f, 0.8f };

        private static bool Metric { get { return EASEAddress.Settings.MetricUnits; } }

        public static float ConvertM2X(float metres)
        {
            return Metric ? metres : metres * FeetPerMetre;
        }

        public static float ConvertX2M(float value)
        {
            return Metric ? value : value / FeetPerMetre;
        }

        public static string LengthTag { get { return Metric ? "m" : "ft"; } }

        public static string TemperatureUnit { get { return Metric ? "°C" : "°F"; } }

        public static float TemperatureFromInternal(float celsius)
        {
            return Metric ? celsius : celsius * 9 / 5 + 32;
        }

        public static float TemperatureToInternal(float value)
        {
            return Metric ? value : (value - 32) * 5 / 9;
        }

        /// <summary>The pressure presets in the current unit, e.g. "101.3 kPa" or "29.92 inHg".</summary>
        public static string[] AirPressureUnits
        {
            get
            {
                return Array.ConvertAll(AirPressureFactors, f => Metric
                    ? (f * 101.325f).ToString("F1", CultureInfo.InvariantCulture) + " kPa"
                    : (f * 101.325f * InHgPerKPa).ToString("F2", CultureInfo.InvariantCulture) + " inHg");
            }
        }

        /// <summary>The relative humidity presets, e.g. "50 %".</summary>
        public static string[] HumidityUnits
        {
            get { return Array.ConvertAll(HumidityFactors, f => (f * 100).ToString("F0", CultureInfo.InvariantCulture) + " %"); }
        }
    }
}
