using System.Globalization;

namespace WorkCalendar.Extensions;

public static class DateTimeExtensions
{
    /// <summary>
    /// The first day of date's week, in the order of CalendarViewModel's weekday header: Sunday
    /// where the culture starts the week on Sunday, else Monday.
    /// </summary>
    public static DateTime StartOfWeek(this DateTime date)
    {
        var firstDay = CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek == DayOfWeek.Sunday
            ? DayOfWeek.Sunday
            : DayOfWeek.Monday;
        return date.Date.AddDays(-((7 + date.DayOfWeek - firstDay) % 7));
    }
}
