using System.Globalization;

namespace EASE.Address.Objects
{
    /// <summary>
    /// The nominal voltage of the loudspeaker line of a room: c in volts and d as text. Standard,
    /// 0 V, is a low-impedance line without transformers, where loudspeakers get a gain instead of
    /// a tap.
    /// </summary>
    public class NetworkVoltage
    {
        public static readonly NetworkVoltage Standard = new NetworkVoltage(0);

        public readonly double c;

        public NetworkVoltage(double volts)
        {
            c = volts;
        }

        public string d
        {
            get { return c > 0 ? c.ToString("0.#", CultureInfo.InvariantCulture) + " V" : "Low impedance"; }
        }
    }
}
