/*
 * A month as the picker names it; Month counts from 1.
 */
namespace WorkCalendar.Models;

public class MonthModel
{
    public string MonthName { get; set; }

    public int Month { get; set; }
}
