using WorkCalendar.Enum;

namespace WorkCalendar.Models;

/// <summary>
/// The lengths of a rotation: its work days, then its days off, SchemeDaysCount in all.
/// </summary>
public class WorkSchemeData
{
    public WorkSchemeData(WorkScheme scheme, int customWorkingDays, int customRestDays)
    {
        (WorkingDaysCount, SchemeDaysCount) = scheme switch
        {
            WorkScheme.ThreeByThree => (3, 6),
            WorkScheme.TwoByTwo => (2, 4),
            // A day shift, a night shift, then 48 hours off.
            WorkScheme.DayNight48 => (2, 4),
            WorkScheme.OneByThree => (1, 4),
            _ => (customWorkingDays, customWorkingDays + customRestDays)
        };
    }

    public int WorkingDaysCount { get; }

    public int SchemeDaysCount { get; }
}
