/*
 * Three day types with implicit values 0 to 2; Full is the default.
 */
namespace WorkCalendar.Enum;

public enum WorkDayType
{
    Full,
    Day,
    Night
}
