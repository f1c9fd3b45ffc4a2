using System;
using System.Drawing;
using EASE.Base.GLL;

namespace EASE.Address.Objects
{
    /// <summary>
    /// A ceiling loudspeaker of a room: its type, its place X, Y (in metres) at the height
    /// Height, and how it is driven: a gain in dB on a low-impedance line, or a transformer and
    /// tap on a 70 V or 100 V line. A muted one sounds nowhere.
    /// </summary>
    public class Loudspeaker
    {
        private double[] yCurveEQ;

        public GLLMetadata Type;
        public float X;
        public float Y;
        public float Height;
        public float Gain;
        public string TrafoKey = "";
        public string TapKey = "";
        public bool Muted;
        /// <summary>Whether the loudspeaker stands where its arrangement laid it out.</summary>
        public bool IsArranged = true;

        public Loudspeaker(GLLMetadata type, float x, float y, float z)
        {
            Type = type;
            X = x;
            Y = y;
            Height = z;
        }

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
        /// needs no transformer, any other line one of the type's transformers and taps.
        /// </summary>
        public bool SetDelayAccordingToBoxType(NetworkVoltage voltage)
        {
            return voltage.Volts <= 0 || Tap(voltage) != null;
        }

        /// <summary>
        /// Sets the transformer and tap that the type names for this line; false when it has none.
        /// </summary>
        public bool SetDelayRelatedToFourSpeaker(NetworkVoltage voltage)
        {
            string[] keys = Type.GetTrafoAndTapKeys(voltage);
            if (keys == null)
                return false;
            SetTapAndTrafoKey(keys[0], keys[1]);
            return true;
        }

        /// <summary>
        /// Whether the loudspeaker can be driven on this line once its type changed: as it is set,
        /// or with the transformer and tap the new type names for the line.
        /// </summary>
        public bool CanBeDriven(NetworkVoltage voltage)
        {
            return SetDelayAccordingToBoxType(voltage) || SetDelayRelatedToFourSpeaker(voltage);
        }

        /// <summary>The radius covered on a plane the given distance below the loudspeaker.</summary>
        public float CoverageRadius(float distance)
        {
            return Type.BoxType.GetIRHeadroom(distance);
        }

        public void SaveToSBProperties(ref SBProperties dest, string path)
        {
            dest.SetValue(path + ".Type", Type.Name);
            dest.SetGeometryValue(path + ".X", X);
            dest.SetGeometryValue(path + ".Y", Y);
            dest.SetGeometryValue(path + ".Gain", Gain);
            dest.SetValue(path + ".TrafoKey", TrafoKey);
            dest.SetValue(path + ".TapKey", TapKey);
            dest.Set(path + ".Muted", Muted);
        }

        /// <summary>A saved loudspeaker of the room, at its ceiling; the room's type stands in for an unknown one.</summary>
        public static Loudspeaker LoadFromSBProperties(SBProperties source, string path, Room room)
        {
            string type = source.GetValue(path + ".Type", "");
            var speaker = new Loudspeaker(EASEAddress.LoudspeakerTypes.All.Find(m => m.Name == type) ?? room.GLLMetaData,
                source.GetGeometryValueDouble(path + ".X", 0), source.GetGeometryValueDouble(path + ".Y", 0), room.Height2);
            speaker.Gain = source.GetGeometryValueDouble(path + ".Gain", 0);
            speaker.SetTapAndTrafoKey(source.GetValue(path + ".TrafoKey", ""), source.GetValue(path + ".TapKey", ""));
            speaker.Muted = source.Is(path + ".Muted", false);
            speaker.SetYCurveEQ(room.YCurveEQ);
            return speaker;
        }

        public PointF XYConstraints()
        {
            return new PointF(X, Y);
        }

        /// <summary>The tap the loudspeaker is set to at this line voltage; null when none.</summary>
        private TapSetting Tap(NetworkVoltage voltage)
        {
            GLLTransformer transformer = Type.Data.SystemData.Transformers.Find(tr => tr.Key == TrafoKey);
            if (transformer == null)
                return null;
            TapSettingBuffer taps = transformer.GetTaps(voltage.Volts, Type.Data.SystemData.Inputs[0].Configurations[0].Values[0].Value, GLLManager.DefaultTapMode);
            for (int i = 0; i < taps.Count; i++)
                if (taps[i].Key == TapKey)
                    return taps[i];
            return null;
        }

        /// <summary>The power in W it is driven with: its tap on a line, 1 W raised by the gain otherwise.</summary>
        public double Power(NetworkVoltage voltage)
        {
            if (voltage.Volts <= 0)
                return Math.Pow(10, 0.1 * Gain);
            TapSetting tap = Tap(voltage);
            return tap == null ? 0 : tap.Power;
        }

        /// <summary>The tap and the transformer it is set to, as the report lists them.</summary>
        public string TapDescription()
        {
            return string.Format("{0} ({1})", TapKey, TrafoKey);
        }

        /// <summary>
        /// The direct sound in dB per band of EASEAddress.FrequencyViewScale at a point, in metres,
        /// when driven with the given power.
        /// </summary>
        public double[] GetLevels(float px, float py, float pz, double power)
        {
            double dx = px - X, dy = py - Y, dz = Height - pz;
            double distance = Math.Max(Math.Sqrt(dx * dx + dy * dy + dz * dz), 0.1);
            double angle = Math.Acos(Math.Min(1, Math.Abs(dz) / distance));
            double powerAndDistance = 10 * Math.Log10(power) - 20 * Math.Log10(distance);
            double[] levels = new double[EASEAddress.FrequencyViewScale.NumberOfBands];
            for (int band = 0; band < levels.Length; band++)
            {
                levels[band] = Type.BoxType.GetLevel(EASEAddress.FrequencyViewScale.GetFrequency(band), angle) + powerAndDistance;
                if (yCurveEQ != null)
                    levels[band] += yCurveEQ[band];
            }
            return levels;
        }
    }
}
