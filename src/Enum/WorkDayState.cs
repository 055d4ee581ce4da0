/*
 * Three day states; Nun is first, so it is the default value.
 */
namespace WorkCalendar.Enum;

public enum WorkDayState
{
    Nun,
    WorkDay,
    OutputDay,
}
