using System.Globalization;

namespace EASE.Address.Objects
{
    /// <summary>
    /// The nominal voltage of the loudspeaker line of a room: in volts and as text. Standard,
    /// 0 V, is a low-impedance line without transformers, where loudspeakers get a gain instead of
    /// a tap.
    /// </summary>
    public class NetworkVoltage
    {
        public static readonly NetworkVoltage Standard = new NetworkVoltage(0);

        public readonly double Volts;

        public NetworkVoltage(double volts)
        {
            Volts = volts;
        }

        public string Text
        {
            get { return Volts > 0 ? Volts.ToString("0.#", CultureInfo.InvariantCulture) + " V" : "Low impedance"; }
        }
    }
}
