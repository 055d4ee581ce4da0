/*
 * Covers taps on day cells and on the year label. With no calendar a tap opens the creation
 * dialog, with calendars it opens a dialog that moves a chosen calendar's first day, and the year
 * label opens the month and year picker. The dialogs are also dismissed by Cancel, the back key
 * and a tap outside, after which nothing must be stored or changed.
 */
using Mopups.Services;
using Phone;
using WorkCalendar.Controls;
using WorkCalendar.Enum;
using WorkCalendar.Example;
using WorkCalendar.Models;
using WorkCalendar.Resources.Strings;
using WorkCalendar.Services;
using WorkCalendar.Views;
using static WorkCalendar.Tests.TheApp;

namespace WorkCalendar.Tests;

public class TapDayTests
{
    [Fact]
    public void Tapping_a_day_with_no_calendar_creates_one_starting_there() => Run(async page =>
    {
        Handset.Tap(Cell(page, 10));
        var dialog = await Popup<CreateCalendarDialogPage>();
        // The dialog starts on the tapped day.
        Assert.Equal(ThisMonth(10), dialog.Date);
        Views<EntryColored>(dialog).Single().Text = "A";
        dialog.FindByName<RadioButton>("twoByTwo").IsChecked = true;
        // The two radio buttons exclude each other, so the later check wins and ThreeByThree is
        // stored.
        dialog.FindByName<RadioButton>("threeByThree").IsChecked = true;
        Button(dialog, Strings.Save).SendClicked();
        await AppStart.Until(() => page.ViewModel.CalendarTitle == "A");

        // Day 9 comes before the first day; from day 10 the rotation gives three on, three off,
        // then work on 16.
        Assert.Equal(".WWWOOOW", Marks(page, 9, 16));
        var calendar = DataStore.Instance.GetItems<CalendarItem>().Single();
        Assert.True(calendar.IsSelected);
        Assert.Equal((int)WorkScheme.ThreeByThree, calendar.WorkScheme);
    });

    [Fact]
    public void An_empty_name_disables_Save_and_a_dismissed_dialog_stores_nothing() => Run(async page =>
    {
        Handset.Tap(Cell(page, 10));
        var dialog = await Popup<CreateCalendarDialogPage>();
        // Save starts enabled, and an empty name turns it off.
        Assert.True(Button(dialog, Strings.Save).IsEnabled);
        Views<EntryColored>(dialog).Single().Text = "";
        Assert.False(Button(dialog, Strings.Save).IsEnabled);
        Button(dialog, Strings.Cancel).SendClicked();
        await Closed(dialog);

        // Back hands the key to the top popup, which closes unless it handles it; TapOutside sends
        // a background click to the top popup.
        foreach (var dismiss in new Func<Task>[] { Handset.Back, Handset.TapOutside })
        {
            Handset.Tap(Cell(page, 10));
            dialog = await Popup<CreateCalendarDialogPage>();
            await dismiss();
            await Closed(dialog);
        }

        // The pause lets any queued save run before the store is checked.
        await Task.Delay(100);
        Assert.Empty(DataStore.Instance.GetItems<CalendarItem>());
        Assert.Null(page.ViewModel.CalendarTitle);
    });

    [Fact]
    public void Tapping_a_day_moves_the_chosen_calendars_first_day_there() => Run(async page =>
    {
        Handset.Tap(Cell(page, 20));
        var dialog = await Popup<DialogPage>();
        // A first Cancel must change nothing.
        Button(dialog, Strings.Cancel).SendClicked();
        await Closed(dialog);

        Handset.Tap(Cell(page, 20));
        dialog = await Popup<DialogPage>();
        Assert.Equal(["A", "B"], dialog.Items.Select(item => item.Title));
        Assert.True(dialog.Items[0].IsSelected);
        // A comes selected; choosing B in the list moves B instead.
        Views<CollectionView>(dialog).Single().SelectedItem = dialog.Items[1];
        Button(dialog, Strings.Ok).SendClicked();
        // B's rotation from day 20 puts work on 20 and 21 and rest on 22.
        await AppStart.Until(() => Day(page, 20).Secondary == 'W' && Day(page, 22).Secondary == 'O');

        var stored = DataStore.Instance.GetItems<CalendarItem>();
        Assert.Equal(ThisMonth(1), stored[0].BaseDayModel.ToDateTime());
        Assert.Equal(ThisMonth(20), stored[1].BaseDayModel.ToDateTime());
        // A still starts on day 1: day 17 is 16 days in and 16 % 4 = 0, so 17 and 18 are work and
        // 19 and 20 rest.
        Assert.Equal("WWOO", Marks(page, 17, 20));
    }, Calendar("A", ThisMonth(1), WorkScheme.TwoByTwo), Calendar("B", ThisMonth(1), WorkScheme.TwoByTwo));

    [Fact]
    public void The_picker_shows_the_chosen_month_and_year_and_Cancel_keeps_the_month() => Run(async page =>
    {
        // The year label is the first Label with a gesture recognizer.
        var year = Views<Label>(page).First(label => label.GestureRecognizers.Count > 0);
        Handset.Tap(year);
        var picker = await Popup<MonthYearPicker>();
        Button(picker, Strings.Cancel).SendClicked();
        await Closed(picker);
        Assert.Equal(DateTime.Today.Month, page.ViewModel.CurrentMonth.Month);

        Handset.Tap(year);
        picker = await Popup<MonthYearPicker>();
        // The month list is in calendar order, so the selected month's index plus one is today's
        // month.
        Assert.Equal(DateTime.Today.Month, picker.ViewModel.Months.IndexOf(picker.ViewModel.Months.Single(month => month.IsSelected)) + 1);
        Assert.Equal(DateTime.Today.Year.ToString(), picker.ViewModel.Years.Single(item => item.IsSelected).Title);
        var lists = Views<CollectionView>(picker).ToList();
        lists[0].SelectedItem = picker.ViewModel.Months[1];
        // Months[1] is February, and Years[2] is taken as next year, as the checks below expect.
        lists[1].SelectedItem = picker.ViewModel.Years[2];
        Button(picker, Strings.Ok).SendClicked();
        await AppStart.Until(() => page.ViewModel.CurrentMonth.Month == 2 && CalendarScreen.Days(page).Count(day => day.InMonth) == DateTime.DaysInMonth(DateTime.Today.Year + 1, 2));

        Assert.Equal(DateTime.Today.Year + 1, page.ViewModel.CurrentYear);
        // The picker has closed itself after OK.
        Assert.Empty(MopupService.Instance.PopupStack);
    });
}
