/*
 * Builds Microcharts entries for a percent gauge: a filled part sized by variance and coloured by
 * isTriggered, plus an empty part that fills up to 100.
 */
using System.Collections.Generic;
using Microcharts;
using GartaVel.Core.Configurations;
using GartaVel.Core.Helpers.Interfaces;
using SkiaSharp;

namespace GartaVel.Core.Helpers
{
	public class ChartHelper : IChartHelper
    {
        public IEnumerable<Entry> GetChartDataByVariance(double? variance, bool isTriggered)
        {
            // A null value or anything under 1 gives one empty-coloured entry of 100, so 0.5 draws
            // as empty.
            if (variance is null || variance < 1)
                return new[] { new Entry(100f) { Color = SKColor.Parse(Constants.Charts.EmptyChartPartColor) } };

            string color = (isTriggered) ? Constants.Charts.FilledTriggeredChartPartColor : Constants.Charts.FilledActiveChartPartColor;

            // At 100 or more, a single filled entry holds the raw value, e.g. 150.
            if (variance >= 100)
                return new[] { new Entry((float) variance.Value) { Color = SKColor.Parse(color) } };

            // Example: 30 gives a filled 30 and an empty 70.
            var complementaryVariance = 100 - variance.Value;

            return new[]
            {
                new Entry((float) variance.Value) { Color = SKColor.Parse(color) },
                new Entry((float) complementaryVariance) { Color = SKColor.Parse(Constants.Charts.EmptyChartPartColor) }
            };
        }
    }
}
