using System.Globalization;

namespace WorkCalendar.Models;

/// <summary>
/// The month and year chosen in MonthYearPicker, from the titles of their rows.
/// </summary>
public class MonthYearResult
{
    public MonthYearResult(string yearTitle, string monthTitle)
    {
        Year = int.Parse(yearTitle);
        Month = new MonthModel
        {
            MonthName = monthTitle,
            Month = Array.IndexOf(DateTimeFormatInfo.CurrentInfo.MonthNames, monthTitle) + 1
        };
    }

    public int Year { get; }

    public MonthModel Month { get; }
}
