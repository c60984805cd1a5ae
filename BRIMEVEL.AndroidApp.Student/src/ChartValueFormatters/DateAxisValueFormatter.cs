/*
 * An empty subclass of the chart library's ValueFormatter that adds nothing to the base
 * formatting.
 */
using MikePhil.Charting.Formatter;

namespace BRIMEVEL.AndroidApp.Student.ChartValueFormatters
{
    class DateAxisValueFormatter : ValueFormatter
    {
    }
}
