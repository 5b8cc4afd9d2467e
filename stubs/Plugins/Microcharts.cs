// Stand-in for Microcharts: charts keep their entries and draw nothing.
using System.Collections.Generic;
using SkiaSharp;

namespace Microcharts
{
    public class Entry
    {
        public Entry(float value) => Value = value;

        public float Value { get; }
        public SKColor Color { get; set; }
    }

    /// <summary>
    /// Unlike Microcharts charts, this one draws nothing.
    /// </summary>
    public abstract class Chart
    {
        public IEnumerable<Entry> Entries { get; set; }
        public SKColor BackgroundColor { get; set; }
    }

    public class DonutChart : Chart
    {
        public float HoleRadius { get; set; }
    }
}
