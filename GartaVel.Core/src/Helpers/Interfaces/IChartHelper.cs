/*
 * Turns a nullable variance and a triggered flag into Microcharts entries for one chart.
 */
using System.Collections.Generic;
using Microcharts;

namespace GartaVel.Core.Helpers.Interfaces
{
    public interface IChartHelper
    {
        IEnumerable<Entry> GetChartDataByVariance(double? variance, bool isTriggered);
    }
}
