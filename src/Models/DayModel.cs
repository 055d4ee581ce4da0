using WorkCalendar.Enum;

namespace WorkCalendar.Models;

/// <summary>
/// One date of the grid. Day, ParentMonth and ParentYear are the parts of the date itself, also
/// for a day of the previous or next month shown at the grid's edges.
/// </summary>
public class DayModel
{
    public DayModel(DateTime date, int month, int year, WorkDayState state)
    {
        Day = date.Day;
        ParentMonth = date.Month;
        ParentYear = date.Year;
        IsCurrentMonth = date.Month == month && date.Year == year;
        DayState = state;
    }

    public DayModel(int day, int month, int year)
        : this(new DateTime(year, month, day))
    {
    }

    public DayModel(DateTime date)
        : this(date, date.Month, date.Year, WorkDayState.Nun)
    {
    }

    public int Day { get; }

    public int ParentMonth { get; }

    public int ParentYear { get; }

    /// <summary>
    /// Whether the day lies in the month the grid shows.
    /// </summary>
    public bool IsCurrentMonth { get; }

    public WorkDayState DayState { get; set; }

    public WorkDayType WorkDayType { get; set; }

    public DateTime ToDateTime() => new(ParentYear, ParentMonth, Day);

    /// <summary>
    /// True for the base day itself and the days after it: the base day is the rotation's first
    /// work day.
    /// </summary>
    public bool IsLater(DayModel baseDay) => ToDateTime() >= baseDay.ToDateTime();
}
