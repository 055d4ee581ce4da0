/*
 * Checks the month grid: how stored calendars mark their rotation on each day, how the arrows,
 * swipes and Today move the shown month, and how a tap on a cell outside the month moves a
 * calendar's first day. Each test starts the app through Run with the calendars it lists already
 * stored. It then compares the per-day characters from Marks and Day with the expected strings,
 * where Marks takes a first and a last day, both included.
 */
using Phone;
using WorkCalendar.Enum;
using WorkCalendar.Example;
using WorkCalendar.Extensions;
using WorkCalendar.Models;
using WorkCalendar.Services;
using WorkCalendar.Resources.Strings;
using WorkCalendar.Views;
using static WorkCalendar.Tests.TheApp;

namespace WorkCalendar.Tests;

public class MonthCalendarTests
{
    [Fact]
    public void A_stored_calendar_marks_its_rotation_from_its_first_day() => Run(page =>
    {
        Assert.Equal("A", page.ViewModel.CalendarTitle);
        // Days 1 and 2 come before the first day, day 3, so they are dots; from day 3 the two-on,
        // two-off rotation gives WW OO WW OO.
        Assert.Equal("..WWOOWWOO", Marks(page, 1, 10));
        // With only one calendar no day has a lower half, so every Secondary is a space.
        Assert.All(CalendarScreen.Days(page), day => Assert.Equal(' ', day.Secondary));
        return Task.CompletedTask;
    }, Calendar("A", ThisMonth(3), WorkScheme.TwoByTwo));

    [Fact]
    public void A_second_selected_calendar_marks_the_lower_halves() => Run(page =>
    {
        // C is stored but not selected, so the title joins only the selected A and B.
        Assert.Equal("A/B", page.ViewModel.CalendarTitle);
        Assert.Equal("..WWOOWW", Marks(page, 1, 8));
        // B's three-on, three-off rotation from day 1 fills the lower halves: WWW OOO WW.
        Assert.Equal("WWWOOOWW", string.Concat(Enumerable.Range(1, 8).Select(day => Day(page, day).Secondary)));
        return Task.CompletedTask;
    }, Calendar("A", ThisMonth(3), WorkScheme.TwoByTwo), Calendar("C", ThisMonth(1), WorkScheme.OneByThree, selected: false),
        Calendar("B", ThisMonth(1), WorkScheme.ThreeByThree));

    [Fact]
    public void A_day_night_48_calendar_shows_a_day_shift_then_a_night_shift() => Run(page =>
    {
        Assert.Equal("DNOODNOO", Marks(page, 1, 8));
        return Task.CompletedTask;
    }, Calendar("A", ThisMonth(1), WorkScheme.DayNight48));

    [Fact]
    public void Arrows_and_swipes_move_a_month_wrapping_the_year_and_Today_comes_back() => Run(async page =>
    {
        var shown = ThisMonth(1);
        // Moves makes one move, shifts the expected month and waits until the year, the month and
        // the count of in-month cells all match it, so each step settles before the next.
        async Task Moves(Action move, int months)
        {
            move();
            shown = shown.AddMonths(months);
            await AppStart.Until(() => page.ViewModel.CurrentYear == shown.Year && page.ViewModel.CurrentMonth.Month == shown.Month
                && CalendarScreen.Days(page).Count(day => day.InMonth) == DateTime.DaysInMonth(shown.Year, shown.Month));
        }

        // Twelve right arrows cross the year's end and land on the same month of the next year.
        for (var i = 0; i < 12; i++)
        {
            await Moves(() => page.FindByName<ImageButton>("rightArrow").SendClicked(), 1);
        }

        await Moves(() => Swipe(page, SwipeDirection.Right), -1);
        await Moves(() => Swipe(page, SwipeDirection.Left), 1);
        for (var i = 0; i < 12; i++)
        {
            await Moves(() => page.FindByName<ImageButton>("leftArrow").SendClicked(), -1);
        }

        // One more left arrow leaves the previous month showing, so the Today item below has a
        // move to undo.
        await Moves(() => page.FindByName<ImageButton>("leftArrow").SendClicked(), -1);
        var threads = new List<int>();
        // Every change to FirstWeek must arrive on the test's own thread, the one running the main
        // loop.
        page.ViewModel.FirstWeek.CollectionChanged += (_, _) => threads.Add(Environment.CurrentManagedThreadId);
        await Moves(() => ((IMenuItemController)page.ToolbarItems[1]).Activate(), 1);
        Assert.Equal([Environment.CurrentManagedThreadId], threads.Distinct());
    });

    [Fact]
    public void A_day_at_the_grids_edge_carries_its_own_date() => Run(async page =>
    {
        // The first cell outside the month has index 0 when the grid opens with days of the
        // previous month, and otherwise is the first cell after the month's end; the test takes
        // the grid to start at StartOfWeek of the first, so adding the index gives that cell's
        // date.
        var edge = CalendarScreen.Days(page).FindIndex(day => !day.InMonth);
        var date = ThisMonth(1).StartOfWeek().AddDays(edge);

        Handset.Tap(CalendarScreen.Cells(page)[edge]);
        var dialog = await Popup<DialogPage>();
        Button(dialog, Strings.Ok).SendClicked();
        // Waiting on BaseMonth makes sure the OK has been stored before the first day is compared.
        await AppStart.Until(() => DataStore.Instance.GetItems<CalendarItem>()[0].BaseMonth == date.Month);

        var calendar = DataStore.Instance.GetItems<CalendarItem>()[0];
        Assert.Equal(date, calendar.BaseDayModel.ToDateTime());
    }, Calendar("A", ThisMonth(1), WorkScheme.TwoByTwo));

    [Theory]
    [InlineData(WorkScheme.ThreeByThree, "WWWOOOWWWOOO")]
    [InlineData(WorkScheme.OneByThree, "WOOOWOOOWOOO")]
    [InlineData(WorkScheme.Custom, "............")]
    public void Each_rotation_starts_with_its_work_days_then_its_days_off(WorkScheme scheme, string marks) => Run(page =>
    {
        Assert.Equal(marks, Marks(page, 1, 12));
        return Task.CompletedTask;
    }, Calendar("A", ThisMonth(1), scheme));

    [Theory]
    [InlineData(-400)]
    [InlineData(-5)]
    [InlineData(40)]
    public void A_first_day_in_another_month_or_year_counts_the_rotation_across(int daysFromTheFirst) => Run(page =>
    {
        var firstDay = ThisMonth(1).AddDays(daysFromTheFirst);
        var expected = string.Concat(Enumerable.Range(1, DateTime.DaysInMonth(DateTime.Today.Year, DateTime.Today.Month)).Select(day =>
        {
            // For −5, day 1 is 5 days in and 5 % 6 = 5 gives O, while day 2 is 6 days in and 0
            // gives W; for 40 the first day falls in the next month, so every day is a dot.
            var sinceFirstDay = (ThisMonth(day) - firstDay).Days;
            return sinceFirstDay < 0 ? '.' : sinceFirstDay % 6 < 3 ? 'W' : 'O';
        }));

        Assert.Equal(expected, Marks(page, 1, expected.Length));
        return Task.CompletedTask;
    }, Calendar("A", ThisMonth(1).AddDays(daysFromTheFirst), WorkScheme.ThreeByThree));

    private static void Swipe(CalendarPage page, SwipeDirection direction)
    {
        // Cell 10 is used; Single needs exactly one swipe recognizer for the direction on it.
        var cell = CalendarScreen.Cells(page)[10];
        cell.GestureRecognizers.OfType<SwipeGestureRecognizer>().Single(swipe => swipe.Direction == direction).SendSwiped(cell, direction);
    }
}
