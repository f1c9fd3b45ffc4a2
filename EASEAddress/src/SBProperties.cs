/*
 * Stores a project as string keys mapped to string values, with typed getters and setters that
 * convert integers, floats and booleans through the invariant culture. A key that is missing or
 * does not parse gives back the caller's default. FormatArray and ParseArray turn a
 * three-dimensional float array into one value string and back. Save writes the map in key order
 * with escapes, and Load undoes them, so a value holding line breaks survives a round trip.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace EASE.Address
{
    /// <summary>
    /// The key/value store a project is saved in. Keys are dotted paths such as
    /// "Room0.Grid.XInterval"; numbers are written with the invariant culture. On disk it is a
    /// plain text file of "key=value" lines, with backslash, carriage return and line feed escaped
    /// in values.
    /// </summary>
    public class SBProperties
    {
        /// <summary>
        /// Ordinal comparison makes keys case-sensitive and culture-independent, and the sorted map
        /// makes Save write the keys in the same order every time.
        /// </summary>
        private readonly SortedDictionary<string, string> values = new SortedDictionary<string, string>(StringComparer.Ordinal);

        public string GetValue(string key, string defaultValue)
        {
            string value;
            return values.TryGetValue(key, out value) ? value : defaultValue;
        }

        public void SetValue(string key, string value)
        {
            // A null value is stored as an empty string, so Save never meets a null.
            values[key] = value ?? "";
        }

        public int GetIntegerValue(string key, int defaultValue)
        {
            int value;
            // A missing key hands null to TryParse, which fails; so a missing key and text such as
            // "1.5" or "abc" both return the default.
            return int.TryParse(GetValue(key, null), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }

        public void SetValue(string key, int value)
        {
            SetValue(key, value.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>A length, angle or other real number; metres for lengths.</summary>
        public float GetGeometryValueDouble(string key, float defaultValue)
        {
            float value;
            return float.TryParse(GetValue(key, null), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }

        public void SetGeometryValue(string key, float value)
        {
            // The round-trip "R" format writes enough digits that GetGeometryValueDouble reads
            // back the same float, including NaN and the infinities.
            SetValue(key, value.ToString("R", CultureInfo.InvariantCulture));
        }

        public bool Is(string key, bool defaultValue)
        {
            // Stored as 1 or 0; any other integer reads as true.
            return GetIntegerValue(key, defaultValue ? 1 : 0) != 0;
        }

        public void Set(string key, bool value)
        {
            SetValue(key, value ? 1 : 0);
        }

        /// <summary>
        /// A float[,,] as text: the three lengths, then every value in index order, separated by
        /// blanks ("2 1 1 0.5 -Infinity"). NaN and infinities are kept.
        /// </summary>
        public static string FormatArray(float[,,] data)
        {
            if (data == null) return "";
            var text = new StringBuilder();
            text.Append(data.GetLength(0)).Append(' ').Append(data.GetLength(1)).Append(' ').Append(data.GetLength(2));
            // foreach over a rank-3 array visits the last index fastest, the same order in which
            // ParseArray's nested loops refill it.
            foreach (float value in data)
                text.Append(' ').Append(value.ToString("R", CultureInfo.InvariantCulture));
            return text.ToString();
        }

        public static float[,,] ParseArray(string text)
        {
            // Repeated blanks are tolerated; an empty string, or fewer values than the three
            // lengths promise, throws IndexOutOfRangeException.
            string[] parts = text.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            var data = new float[int.Parse(parts[0], CultureInfo.InvariantCulture), int.Parse(parts[1], CultureInfo.InvariantCulture), int.Parse(parts[2], CultureInfo.InvariantCulture)];
            int n = 3;
            for (int i = 0; i < data.GetLength(0); i++)
                for (int j = 0; j < data.GetLength(1); j++)
                    for (int k = 0; k < data.GetLength(2); k++)
                        data[i, j, k] = float.Parse(parts[n++], CultureInfo.InvariantCulture);
            return data;
        }

        public void Save(string path)
        {
            // Backslashes are doubled before line breaks become \r and \n, so a stored backslash
            // followed by "n" is not read back as a line break.
            using (var writer = new StreamWriter(path, false, Encoding.UTF8))
                foreach (KeyValuePair<string, string> pair in values)
                    writer.WriteLine(pair.Key + "=" + pair.Value.Replace("\\", "\\\\").Replace("\r", "\\r").Replace("\n", "\\n"));
        }

        public static SBProperties Load(string path)
        {
            var properties = new SBProperties();
            foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
            {
                int eq = line.IndexOf('=');
                // Lines without '=' or starting with it are skipped; only the first '=' splits, so
                // values may contain '='.
                if (eq <= 0) continue;
                var value = new StringBuilder();
                for (int i = eq + 1; i < line.Length; i++)
                {
                    char c = line[i];
                    // A backslash escapes the next character: n and r give line breaks, and any
                    // other character, such as a second backslash, stands for itself; a backslash
                    // at the end of a line is kept.
                    if (c == '\\' && i + 1 < line.Length)
                    {
                        c = line[++i];
                        c = c == 'n' ? '\n' : c == 'r' ? '\r' : c;
                    }
                    value.Append(c);
                }
                // A repeated key keeps the value from its last line.
                properties.values[line.Substring(0, eq)] = value.ToString();
            }
            return properties;
        }
    }
}
