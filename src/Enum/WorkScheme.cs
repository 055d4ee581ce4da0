/*
 * Five schemes numbered 0 to 4 implicitly; Custom comes last.
 */
namespace WorkCalendar.Enum;

public enum WorkScheme
{
    ThreeByThree,
    TwoByTwo,
    DayNight48,
    OneByThree,
    Custom
}
