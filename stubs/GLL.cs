// Stand-in for the loudspeaker data library (namespace EASE.Base.GLL) that the application reads its
// loudspeaker types from; that library and its data files can't be had. A box type here is described
// as a data sheet would: on-axis sensitivity at 1 W and 1 m and the coverage angle at 2 kHz. Its
// directivity is that of a rigid circular piston sized to give that coverage angle.
using System;
using ALSAZO.Math;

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
		public GLLMetadata(string name, GLLBoxtype boxType)
		{
			Name = name;
			BoxType = boxType;
		}

		public string Name { get; }

		public GLLBoxtype BoxType { get; }

		/// <summary>
		/// The transformer and tap keys the type is set to on a line of this voltage; null, as the
		/// stand-in's types carry no transformer.
		/// </summary>
		public string[] i(EASE.Address.Objects.NetworkVoltage voltage)
		{
			return null;
		}

		public override string ToString()
		{
			return Name;
		}
	}
}
