using EASE.Address.Objects;
using S3.GUI;

namespace EASE.Address
{
	public partial class Chart2D_DistributionGraph
	{
		/// <summary>
		/// Shows how the levels of a mapping are distributed, in 1 dB bins without the outer half
		/// percent: coloured as the map when absolute, or, when the mapping is set to relative, as
		/// deviations from their mean with the share within the target.
		/// </summary>
		public void ShowMapping(MappingCalculationCompletedEventArgs result, ColorSpectrum levelColors)
		{
			var values = new System.Collections.Generic.List<float>();
			if (result != null && result.Values != null)
			{
				MappingAveragedData averaged = result.GetWeightedAveraged(EASEAddress.BackgroundNoise);
				for (int i = averaged.FirstX; i < averaged.SizeX; i += averaged.Step)
					for (int j = averaged.FirstY; j < averaged.SizeY; j += averaged.Step)
						values.Add(averaged.Levels[i, j]);
			}
			DistributionData levels = DistributionData.FromValues(1, values);
			if (levels == null)
			{
				// Nothing was mapped, or no loudspeaker reaches the floor: there is nothing to show.
				Distribution = null;
				Invalidate();
				return;
			}
			float target = EASEAddress.Settings.MappingRelativeTarget;
			DistributionData shown = EASEAddress.Settings.MappingIsRelative
				? DistributionData.AbsoluteDeltaDistribution(1, 0.5f, levels, target)
				: DistributionData.NewDistributionData(1, 0.5f, levels);
			if (EASEAddress.Settings.MappingIsRelative) shown.total = DistributionData.Focus(levels, target);
			MarksColorSpectrum = EASEAddress.Settings.MappingIsRelative ? new ColorSpectrum(-target, target) : levelColors;
			MakeTitle();
			Distribution = shown;
		}
	}
}
