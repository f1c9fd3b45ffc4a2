using System;
using System.Drawing;
using EASE.Base.GLL;

namespace EASE.Address.Objects
{
    /// <summary>
    /// A ceiling loudspeaker of a room: its type w, its place z, aa (x and y in metres) at the
    /// height Height, and how it is driven: a gain y in dB on a low-impedance line, or a
    /// transformer t and tap u on a 70 V or 100 V line. A muted one (az_) sounds nowhere.
    /// </summary>
    public class Loudspeaker
    {
        private double[] yCurveEQ;

        public GLLMetadata w;
        public float z;
        public float aa;
        public float Height;
        public float y;
        public string t = "";
        public string u = "";
        public bool az_;
        /// <summary>Whether the loudspeaker stands where its arrangement laid it out.</summary>
        public bool x = true;

        public Loudspeaker(GLLMetadata type, float x, float y, float z)
        {
            w = type;
            this.z = x;
            aa = y;
            Height = z;
        }

        /// <summary>Sets the equalisation in dB per band of EASEAddress.FrequencyViewScale.</summary>
        public void SetYCurveEQ(double[] eq)
        {
            yCurveEQ = eq;
        }

        public void SetGain(float gain)
        {
            y = gain;
        }

        public void SetTapAndTrafoKey(string trafoKey, string tapKey)
        {
            t = trafoKey;
            u = tapKey;
        }

        /// <summary>
        /// Whether the loudspeaker can be driven on this line as it is set: a low-impedance line
        /// needs no transformer, any other line one of the type's transformers and taps.
        /// </summary>
        public bool SetDelayAccordingToBoxType(NetworkVoltage voltage)
        {
            return voltage.c <= 0 || Tap(voltage) != null;
        }

        /// <summary>
        /// Sets the transformer and tap that the type names for this line; false when it has none.
        /// </summary>
        public bool SetDelayRelatedToFourSpeaker(NetworkVoltage voltage)
        {
            string[] keys = w.i(voltage);
            if (keys == null)
                return false;
            SetTapAndTrafoKey(keys[0], keys[1]);
            return true;
        }

        /// <summary>
        /// Whether the loudspeaker can be driven on this line once its type changed: as it is set,
        /// or with the transformer and tap the new type names for the line.
        /// </summary>
        public bool i(NetworkVoltage voltage)
        {
            return SetDelayAccordingToBoxType(voltage) || SetDelayRelatedToFourSpeaker(voltage);
        }

        /// <summary>The radius covered on a plane the given distance below the loudspeaker.</summary>
        public float n(float distance)
        {
            return w.BoxType.GetIRHeadroom(distance);
        }

        public void SaveToSBProperties(ref SBProperties dest, string person)
        {
            dest.SetValue(person + ".Type", w.Name);
            dest.SetGeometryValue(person + ".X", z);
            dest.SetGeometryValue(person + ".Y", aa);
            dest.SetGeometryValue(person + ".Gain", y);
            dest.SetValue(person + ".TrafoKey", t);
            dest.SetValue(person + ".TapKey", u);
            dest.Set(person + ".Muted", az_);
        }

        /// <summary>A saved loudspeaker of the room, at its ceiling; the room's type stands in for an unknown one.</summary>
        public static Loudspeaker LoadFromSBProperties(SBProperties source, string person, Room room)
        {
            string type = source.GetValue(person + ".Type", "");
            var speaker = new Loudspeaker(EASEAddress.rr.av_.Find(m => m.Name == type) ?? room.GLLMetaData,
                source.GetGeometryValueDouble(person + ".X", 0), source.GetGeometryValueDouble(person + ".Y", 0), room.Height2);
            speaker.y = source.GetGeometryValueDouble(person + ".Gain", 0);
            speaker.SetTapAndTrafoKey(source.GetValue(person + ".TrafoKey", ""), source.GetValue(person + ".TapKey", ""));
            speaker.az_ = source.Is(person + ".Muted", false);
            speaker.SetYCurveEQ(room.YCurveEQ);
            return speaker;
        }

        public PointF XYConstraints()
        {
            return new PointF(z, aa);
        }

        /// <summary>The tap the loudspeaker is set to at this line voltage; null when none.</summary>
        private TapSetting Tap(NetworkVoltage voltage)
        {
            GLLTransformer transformer = w.n.__nff8c0dca41cfb35f2bafe21d.__n71394a12a41de5bfdcc1a7e6.Find(tr => tr.Key == t);
            if (transformer == null)
                return null;
            TapSettingBuffer taps = transformer.__n42dc869db5c3559c5d8cc69d(voltage.c, w.n.__nff8c0dca41cfb35f2bafe21d.__n3750e03a0135a49769112a84[0].__nd22ac7780c3e6822dc147a2d[0].__n216a6bbd2653609466e44d1a[0].__n216a6bbd2653609466e44d1a, GLLManager.aea);
            for (int i = 0; i < taps.Count; i++)
                if (taps[i].Key == u)
                    return taps[i];
            return null;
        }

        /// <summary>The power in W it is driven with: its tap on a line, 1 W raised by the gain otherwise.</summary>
        public double Power(NetworkVoltage voltage)
        {
            if (voltage.c <= 0)
                return Math.Pow(10, 0.1 * y);
            TapSetting tap = Tap(voltage);
            return tap == null ? 0 : tap.Power;
        }

        /// <summary>The tap and the transformer it is set to, as the report lists them.</summary>
        public string h()
        {
            return string.Format("{0} ({1})", u, t);
        }

        /// <summary>
        /// The direct sound in dB per band of EASEAddress.FrequencyViewScale at a point, in metres,
        /// when driven with the given power.
        /// </summary>
        public double[] GetLevels(float px, float py, float pz, double power)
        {
            double dx = px - z, dy = py - aa, dz = Height - pz;
            double distance = Math.Max(Math.Sqrt(dx * dx + dy * dy + dz * dz), 0.1);
            double angle = Math.Acos(Math.Min(1, Math.Abs(dz) / distance));
            double powerAndDistance = 10 * Math.Log10(power) - 20 * Math.Log10(distance);
            double[] levels = new double[EASEAddress.FrequencyViewScale.NumberOfBands];
            for (int band = 0; band < levels.Length; band++)
            {
                levels[band] = w.BoxType.GetLevel(EASEAddress.FrequencyViewScale.GetFrequency(band), angle) + powerAndDistance;
                if (yCurveEQ != null)
                    levels[band] += yCurveEQ[band];
            }
            return levels;
        }
    }
}
