using ALSAZO.SignalProc;

namespace ALSAZO.Acoustic.Air
{
	/// <summary>
	/// Air absorption after ISO 9613-1 for a frequency, in dB per metre. Temperature in degrees
	/// Celsius, relative humidity in percent, pressure in kPa.
	/// </summary>
	public class AirLossISO9613 : IAirLossPrimitive
	{
		public double Temperature { get; set; } = 20;
		public double Humidity { get; set; } = 50;
		public double Pressure { get; set; } = 101.325;

		public double GetAirLossPerMeter(double dFrequency)
		{
			const double dT0 = 293.15, dT01 = 273.16, dPr = 101.325;
			double dT = Temperature + 273.15;
			double dPa = Pressure / dPr;
			double dPsat = System.Math.Pow(10, -6.8346 * System.Math.Pow(dT01 / dT, 1.261) + 4.6151);
			double dH = Humidity * dPsat / dPa;
			double dFrO = dPa * (24 + 4.04e4 * dH * (0.02 + dH) / (0.391 + dH));
			double dFrN = dPa * System.Math.Pow(dT / dT0, -0.5) * (9 + 280 * dH * System.Math.Exp(-4.170 * (System.Math.Pow(dT / dT0, -1.0 / 3) - 1)));
			double dF2 = dFrequency * dFrequency;
			return 8.686 * dF2 * (1.84e-11 / dPa * System.Math.Sqrt(dT / dT0)
				+ System.Math.Pow(dT / dT0, -2.5) * (0.01275 * System.Math.Exp(-2239.1 / dT) / (dFrO + dF2 / dFrO)
				+ 0.1068 * System.Math.Exp(-3352.0 / dT) / (dFrN + dF2 / dFrN)));
		}
	}

	/// <summary>
	/// The air of a room for the bands of a definition: the loss per metre of each band and the
	/// speed of sound.
	/// </summary>
	public class AirProperties : IAirProperties
	{
		private readonly IAirLossPrimitive _airLoss;
		private readonly LogSpectrumDefinition _definition;

		public AirProperties(AirLossISO9613 cAirLoss, LogSpectrumDefinition cDefinition)
		{
			_airLoss = cAirLoss;
			_definition = cDefinition;
		}

		public double Temperature { get { return _airLoss.Temperature; } set { _airLoss.Temperature = value; } }
		public double Humidity { get { return _airLoss.Humidity; } set { _airLoss.Humidity = value; } }
		public double Pressure { get { return _airLoss.Pressure; } set { _airLoss.Pressure = value; } }

		/// <summary>Speed of sound in m/s.</summary>
		public double Speed { get { return 331.3 * System.Math.Sqrt(1 + Temperature / 273.15); } }

		public double GetAirLossPerMeter(int iBandIndex)
		{
			return _airLoss.GetAirLossPerMeter(_definition.GetFrequency(iBandIndex));
		}
	}
}
