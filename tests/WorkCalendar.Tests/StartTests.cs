/*
 * Checks the first screen: a grid of 42 cells whose in-month cells match today's month, with
 * exactly one cell marked as today, and the view model on today's year and month.
 */
using WorkCalendar.Example;

namespace WorkCalendar.Tests;

public class StartTests
{
    [Fact]
    public void The_app_starts_on_the_current_month_with_today_marked() => TheApp.Run(page =>
    {
        var days = CalendarScreen.Days(page);

        Assert.Equal(42, days.Count);
        Assert.Equal(DateTime.DaysInMonth(DateTime.Today.Year, DateTime.Today.Month), days.Count(day => day.InMonth));
        Assert.Equal(DateTime.Today.Day, days.Single(day => day.Today).Day);
        Assert.Equal(DateTime.Today.Year, page.ViewModel.CurrentYear);
        Assert.Equal(DateTime.Today.Month, page.ViewModel.CurrentMonth.Month);
        return Task.CompletedTask;
    });
}
