using System;
using EASE.Base.GLL;

namespace EASE.Address.Objects
{
    /// <summary>
    /// A ceiling loudspeaker of a room: its type, its place in metres and how it is driven, a gain
    /// in dB on a low-impedance line or a transformer and tap on a 70 V or 100 V line.
    /// </summary>
    public class Loudspeaker
    {
        private double[] yCurveEQ;

        public Loudspeaker(GLLMetadata type, float x, float y, float z)
        {
            Type = type;
            X = x;
            Y = y;
            Z = z;
        }

        public GLLMetadata Type { get; set; }

        public float X { get; set; }

        public float Y { get; set; }

        public float Z { get; set; }

        /// <summary>Gain in dB on a low-impedance line.</summary>
        public float Gain { get; private set; }

        public string TrafoKey { get; private set; } = "";

        public string TapKey { get; private set; } = "";

        /// <summary>Sets the equalisation in dB per band of EASEAddress.FrequencyViewScale.</summary>
        public void SetYCurveEQ(double[] eq)
        {
            yCurveEQ = eq;
        }

        public void SetGain(float gain)
        {
            Gain = gain;
        }

        public void SetTapAndTrafoKey(string trafoKey, string tapKey)
        {
            TrafoKey = trafoKey;
            TapKey = tapKey;
        }

        /// <summary>
        /// Whether the loudspeaker can be driven on this line as it is set: a low-impedance line
        /// needs no transformer, any other line needs a transformer and tap.
        /// </summary>
        public bool SetDelayAccordingToBoxType(NetworkVoltage voltage)
        {
            return voltage.c <= 0 || (TrafoKey.Length > 0 && TapKey.Length > 0);
        }

        /// <summary>
        /// Sets the transformer and tap that the type names for this line; false when it has none.
        /// </summary>
        public bool SetDelayRelatedToFourSpeaker(NetworkVoltage voltage)
        {
            string[] keys = Type.i(voltage);
            if (keys == null)
                return false;
            SetTapAndTrafoKey(keys[0], keys[1]);
            return true;
        }

        /// <summary>
        /// The direct sound in dB per band of EASEAddress.FrequencyViewScale at a point, in metres.
        /// </summary>
        public double[] GetLevels(float px, float py, float pz)
        {
            double dx = px - X, dy = py - Y, dz = Z - pz;
            double distance = Math.Max(Math.Sqrt(dx * dx + dy * dy + dz * dz), 0.1);
            double angle = Math.Acos(Math.Min(1, Math.Abs(dz) / distance));
            double[] levels = new double[EASEAddress.FrequencyViewScale.NumberOfBands];
            for (int band = 0; band < levels.Length; band++)
            {
                levels[band] = Type.BoxType.GetLevel(EASEAddress.FrequencyViewScale.GetFrequency(band), angle)
                    + Gain - 20 * Math.Log10(distance);
                if (yCurveEQ != null)
                    levels[band] += yCurveEQ[band];
            }
            return levels;
        }
    }
}
