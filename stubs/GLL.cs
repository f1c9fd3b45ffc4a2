// Stand-in for the loudspeaker data library (namespace EASE.Base.GLL) that the application reads its
// loudspeaker types from; that library and its data files can't be had. A box type here is described
// as a data sheet would: on-axis sensitivity at 1 W and 1 m and the coverage angle at 2 kHz. Its
// directivity is that of a rigid circular piston sized to give that coverage angle. The types are
// read from a plain text file (Loudspeakers.txt beside the program), one a line:
//   name; sensitivity dB; coverage angle deg; rated power W; transformer volts: tap watts, ...; ...
// The members named as the application calls them are the stand-in's own layout of that data.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using ALSAZO.Math;
using EASE.Address.Objects;

namespace EASE.Base.GLL
{
	public class GLLBoxtype
	{
		/// <summary>ka at which a piston's response 2 J1(x)/x falls to one half (-6 dB).</summary>
		private const double HalfPressureArgument = 2.2152;
		private const double CoverageFrequency = 2000;
		private const double SpeedOfSound = 343;

		public GLLBoxtype(double sensitivity, double coverageAngle)
		{
			Sensitivity = sensitivity;
			CoverageAngle = coverageAngle;
			double halfAngle = coverageAngle * System.Math.PI / 360;
			PistonRadius = HalfPressureArgument / System.Math.Sin(halfAngle) * SpeedOfSound / (2 * System.Math.PI * CoverageFrequency);
		}

		/// <summary>On-axis level in dB SPL at 1 W and 1 m.</summary>
		public double Sensitivity { get; }

		/// <summary>Full -6 dB coverage angle in degrees at 2 kHz.</summary>
		public double CoverageAngle { get; }

		public double PistonRadius { get; }

		/// <summary>
		/// Radius of the area covered on a plane the given distance below the loudspeaker: where
		/// the edge of the coverage angle meets it.
		/// </summary>
		public float GetIRHeadroom(float distance)
		{
			return (float)(distance * System.Math.Tan(CoverageAngle * System.Math.PI / 360));
		}

		/// <summary>Level in dB at 1 W and 1 m for a frequency and an angle off axis in radians.</summary>
		public double GetLevel(double frequency, double angle)
		{
			double x = 2 * System.Math.PI * frequency / SpeedOfSound * PistonRadius * System.Math.Sin(angle);
			double directivity = System.Math.Abs(x) < 1e-6 ? 1 : System.Math.Abs(2 * Functions.BesselJ1(x) / x);
			return Sensitivity + 20 * System.Math.Log10(System.Math.Max(directivity, 1e-3));
		}
	}

	public class GLLMetadata
	{
		public GLLMetadata(string name, GLLBoxtype boxType, double ratedPower, List<GLLTransformer> transformers)
		{
			Name = name;
			BoxType = boxType;
			Data = new GLLData(ratedPower, transformers);
		}

		public string Name { get; }

		public GLLBoxtype BoxType { get; }

		public GLLData Data;

		/// <summary>
		/// The transformer and tap keys the type is set to on a line of this voltage: the
		/// transformer rated nearest to it and its lowest tap; null without a transformer.
		/// </summary>
		public string[] GetTrafoAndTapKeys(NetworkVoltage voltage)
		{
			GLLTransformer transformer = Data.SystemData.Transformers
				.OrderBy(t => System.Math.Abs(t.RatedVoltage - voltage.Volts)).FirstOrDefault();
			if (transformer == null)
				return null;
			TapSettingBuffer taps = transformer.GetTaps(voltage.Volts, Data.SystemData.Inputs[0].Configurations[0].Values[0].Value, GLLManager.DefaultTapMode);
			return taps.Count == 0 ? null : new[] { transformer.Key, taps[0].Key };
		}

		public override string ToString()
		{
			return Name;
		}
	}

	/// <summary>The electrical data of a type: its input (rated power) and its transformers.</summary>
	public class GLLData
	{
		public GLLData(double ratedPower, List<GLLTransformer> transformers)
		{
			SystemData = new GLLSystem { Transformers = transformers };
			SystemData.Inputs.Add(new GLLInput());
			SystemData.Inputs[0].Configurations.Add(new GLLInputConfiguration());
			SystemData.Inputs[0].Configurations[0].Values.Add(new GLLValue { Value = ratedPower });
		}

		public GLLSystem SystemData;
	}

	public class GLLSystem
	{
		public List<GLLTransformer> Transformers = new List<GLLTransformer>();
		public List<GLLInput> Inputs = new List<GLLInput>();
	}

	public class GLLInput
	{
		public List<GLLInputConfiguration> Configurations = new List<GLLInputConfiguration>();
	}

	public class GLLInputConfiguration
	{
		public List<GLLValue> Values = new List<GLLValue>();
	}

	public class GLLValue
	{
		public double Value;
	}

	/// <summary>
	/// A line transformer: its rated voltage, key, label and the power of each tap at the rated
	/// voltage.
	/// </summary>
	public class GLLTransformer
	{
		public double RatedVoltage;
		public string Key;
		public string Label;
		public double[] TapPowers;

		/// <summary>
		/// The taps on a line of the given voltage: a tap's power scales with the square of the
		/// line voltage over the rated one, and taps that would give more than the input's rated
		/// power are left out.
		/// </summary>
		public TapSettingBuffer GetTaps(double lineVoltage, double ratedPower, int mode)
		{
			var buffer = new TapSettingBuffer();
			double scale = System.Math.Pow(lineVoltage / RatedVoltage, 2);
			foreach (double tap in TapPowers)
			{
				if (tap * scale <= ratedPower * 1.0001)
					buffer.Add(new TapSetting(tap.ToString("0.##", CultureInfo.InvariantCulture) + "W", tap * scale));
			}
			return buffer;
		}
	}

	public class TapSetting
	{
		public TapSetting(string key, double power)
		{
			Key = key;
			Power = power;
			Label = power.ToString("0.##", CultureInfo.InvariantCulture) + " W";
		}

		public string Key { get; }

		/// <summary>Power in W on the line.</summary>
		public double Power { get; }

		/// <summary>The label.</summary>
		public string Label { get; }
	}

	public class TapSettingBuffer : List<TapSetting>
	{
	}

	/// <summary>The catalogue of types read from the file.</summary>
	public class GLLManager
	{
		/// <summary>The tap calculation mode the application hands on; the stand-in has one.</summary>
		public static readonly int DefaultTapMode = 0;

		/// <summary>All types.</summary>
		public List<GLLMetadata> All = new List<GLLMetadata>();

		/// <summary>The type chosen last, the first of the file at start.</summary>
		public GLLMetadata LastChosen;

		/// <summary>The types that can be driven on a line of this voltage: those with a transformer.</summary>
		public List<GLLMetadata> ForVoltage(NetworkVoltage voltage)
		{
			return All.FindAll(m => m.Data.SystemData.Transformers.Count > 0);
		}

		public static GLLManager Load(string fileName)
		{
			var manager = new GLLManager();
			if (!File.Exists(fileName))
				return manager;
			foreach (string line in File.ReadAllLines(fileName))
			{
				if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#"))
					continue;
				string[] fields = line.Split(';');
				var transformers = new List<GLLTransformer>();
				for (int f = 4; f < fields.Length; f++)
				{
					string[] parts = fields[f].Split(':');
					double volts = Number(parts[0]);
					transformers.Add(new GLLTransformer
					{
						RatedVoltage = volts,
						Key = parts[0].Trim() + "V",
						Label = parts[0].Trim() + " V",
						TapPowers = parts[1].Split(',').Select(Number).ToArray()
					});
				}
				manager.All.Add(new GLLMetadata(fields[0].Trim(), new GLLBoxtype(Number(fields[1]), Number(fields[2])), Number(fields[3]), transformers));
			}
			manager.LastChosen = manager.All.FirstOrDefault();
			return manager;
		}

		private static double Number(string text)
		{
			return double.Parse(text.Trim(), CultureInfo.InvariantCulture);
		}
	}
}
