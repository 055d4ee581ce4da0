/*
 * Drives the side menu opened by the calendar page's menu tab: adding, checking, editing and
 * deleting calendars, and the rules of single and multiple select. The rows are the menu's
 * CheckBoxes, each bound to a CalendarItem, and a row's buttons are found under the CheckBox's
 * parent. Close presses the Close button, waits for the popup to go, then waits until the calendar
 * view model is no longer busy, so checks on the title read the settled state.
 */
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

public class SideMenuTests
{
    [Fact]
    public void Adding_calendars_lists_them_with_the_first_checked() => Run(async page =>
    {
        var menu = await OpenMenu(page);
        await Add(menu, "A");
        await Add(menu, "B");

        // Only the first calendar added starts checked.
        Assert.Equal([("A", true), ("B", false)], Rows(menu).Select(row => (((CalendarItem)row.BindingContext).Title, row.IsChecked)));
        await Close(menu);
        Assert.Equal("A", page.ViewModel.CalendarTitle);
    });

    [Fact]
    public void Checking_a_second_calendar_shows_both_after_Close() => Run(async page =>
    {
        var menu = await OpenMenu(page);
        Row(menu, "B").IsChecked = true;
        await Close(menu);

        // With both checked, the title joins them as A/B.
        Assert.Equal("A/B", page.ViewModel.CalendarTitle);
    }, Calendar("A", ThisMonth(1), WorkScheme.TwoByTwo), Calendar("B", ThisMonth(1), WorkScheme.TwoByTwo, selected: false));

    [Fact]
    public void With_single_select_checking_a_calendar_leaves_only_it() => Run(async page =>
    {
        // Single select is written straight to the store before the menu opens, so the menu reads
        // it.
        SingleSelect(true);
        var menu = await OpenMenu(page);
        Row(menu, "B").IsChecked = true;

        Assert.False(Row(menu, "A").IsChecked);
        // The test expects a tap on shadowBox to close the menu and apply B.
        Handset.Tap(menu.FindByName<BoxView>("shadowBox"));
        await AppStart.Until(() => page.ViewModel.CalendarTitle == "B");
        Assert.Equal([false, true], DataStore.Instance.GetItems<CalendarItem>().Select(calendar => calendar.IsSelected));
    }, Calendar("A", ThisMonth(1), WorkScheme.TwoByTwo), Calendar("B", ThisMonth(1), WorkScheme.TwoByTwo, selected: false));

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void Unchecking_the_only_checked_calendar_is_undone(bool singleSelect) => Run(async page =>
    {
        SingleSelect(singleSelect);
        var menu = await OpenMenu(page);
        // Unchecking the only checked calendar must be undone at once, in both modes, and leave
        // its stored flag set.
        Row(menu, "A").IsChecked = false;

        Assert.True(Row(menu, "A").IsChecked);
        Assert.True(DataStore.Instance.GetItems<CalendarItem>()[0].IsSelected);
        await Close(menu);
    }, Calendar("A", ThisMonth(1), WorkScheme.TwoByTwo), Calendar("B", ThisMonth(1), WorkScheme.TwoByTwo, selected: false));

    [Fact]
    public void With_multiple_select_a_third_check_clears_the_last_other_one() => Run(async page =>
    {
        var menu = await OpenMenu(page);
        // A and B start checked; checking C clears B, the last checked of the others, so two stay
        // checked.
        Row(menu, "C").IsChecked = true;

        Assert.Equal([true, false, true], Rows(menu).Select(row => row.IsChecked));
        await Close(menu);
        Assert.Equal("A/C", page.ViewModel.CalendarTitle);
    }, Calendar("A", ThisMonth(1), WorkScheme.TwoByTwo), Calendar("B", ThisMonth(1), WorkScheme.TwoByTwo),
        Calendar("C", ThisMonth(1), WorkScheme.TwoByTwo, selected: false));

    [Fact]
    public void A_seventh_calendar_cannot_be_added() => Run(async page =>
    {
        var menu = await OpenMenu(page);
        // With six calendars the add row does nothing: after 200 ms the top popup is still this
        // menu and six calendars are stored.
        Handset.Tap(AddCalendar(menu));
        await Task.Delay(200);

        Assert.Same(menu, await Popup<SideMenuPage>());
        Assert.Equal(6, DataStore.Instance.GetItems<CalendarItem>().Count);
        await Close(menu);
    }, Enumerable.Range(1, 6).Select(i => Calendar($"C{i}", ThisMonth(1), WorkScheme.TwoByTwo, i == 1)).ToArray());

    [Fact]
    public void Editing_a_calendar_renames_it() => Run(async page =>
    {
        var menu = await OpenMenu(page);
        // The pencil in B's row opens the dialog filled with B's name.
        RowButton(menu, "B", "pencil.png").SendClicked();
        var dialog = await Popup<CreateCalendarDialogPage>();
        Assert.Equal("B", dialog.Name);
        Views<EntryColored>(dialog).Single().Text = "C";
        Button(dialog, Strings.Save).SendClicked();
        await AppStart.Until(() => Rows(menu).Any(row => ((CalendarItem)row.BindingContext).Title == "C"));

        // Renaming keeps the stored order of the calendars.
        Assert.Equal(["A", "C"], DataStore.Instance.GetItems<CalendarItem>().Select(calendar => calendar.Title));
        await Close(menu);
        Assert.Equal("A/C", page.ViewModel.CalendarTitle);
    }, Calendar("A", ThisMonth(1), WorkScheme.TwoByTwo), Calendar("B", ThisMonth(1), WorkScheme.TwoByTwo));

    [Fact]
    public void Deleting_the_selected_calendar_asks_first_and_selects_the_next() => Run(async page =>
    {
        var menu = await OpenMenu(page);
        RowButton(menu, "A", "delete.png").SendClicked();
        var ask = await Popup<DialogPage>();
        Assert.Equal(Strings.DeleteCalendar, ask.DialogSubTitle);
        // Cancel must leave both calendars stored.
        Button(ask, Strings.Cancel).SendClicked();
        await Closed(ask);
        Assert.Equal(2, DataStore.Instance.GetItems<CalendarItem>().Count);

        RowButton(menu, "A", "delete.png").SendClicked();
        ask = await Popup<DialogPage>();
        Button(ask, Strings.Ok).SendClicked();
        // Deleting the selected A passes the check to B.
        await AppStart.Until(() => Rows(menu).Count == 1);

        Assert.True(Row(menu, "B").IsChecked);
        await Close(menu);
        Assert.Equal("B", page.ViewModel.CalendarTitle);
    }, Calendar("A", ThisMonth(1), WorkScheme.TwoByTwo), Calendar("B", ThisMonth(1), WorkScheme.TwoByTwo, selected: false));

    private static async Task<SideMenuPage> OpenMenu(CalendarPage page)
    {
        page.FindByName<ImageButton>("menuTab").SendClicked();
        return await Popup<SideMenuPage>();
    }

    private static async Task Close(SideMenuPage menu)
    {
        Button(menu, Strings.Close).SendClicked();
        await Closed(menu);
        // Waiting until the calendar view model is no longer busy lets later checks on the title
        // see the result of the menu's changes.
        await AppStart.Until(() => !((CalendarPage)Shell.Current.CurrentPage).ViewModel.IsBusy);
    }

    private static async Task Add(SideMenuPage menu, string title)
    {
        Handset.Tap(AddCalendar(menu));
        var dialog = await Popup<CreateCalendarDialogPage>();
        Views<EntryColored>(dialog).Single().Text = title;
        Button(dialog, Strings.Save).SendClicked();
        // Waits until the new title shows in the menu's rows.
        await AppStart.Until(() => Rows(menu).Any(row => ((CalendarItem)row.BindingContext).Title == title));
    }

    private static void SingleSelect(bool on)
    {
        // The first SettingsModel record is the one changed.
        var settings = DataStore.Instance.GetItems<SettingsModel>()[0];
        settings.SingleSelect = on;
        DataStore.Instance.SaveItem(settings);
    }

    /// <summary>
    /// The add row is the only StackLayout in the menu with a gesture recognizer; Single throws if
    /// that stops holding.
    /// </summary>
    private static StackLayout AddCalendar(SideMenuPage menu) =>
        Views<StackLayout>(menu).Single(layout => layout.GestureRecognizers.Count > 0);

    private static List<CheckBox> Rows(SideMenuPage menu) => Views<CheckBox>(menu).ToList();

    private static CheckBox Row(SideMenuPage menu, string title) =>
        Rows(menu).Single(row => ((CalendarItem)row.BindingContext).Title == title);

    /// <summary>
    /// A row's buttons sit beside its CheckBox under one parent and are told apart by image file.
    /// </summary>
    private static ImageButton RowButton(SideMenuPage menu, string title, string image) =>
        ImageButton(Row(menu, title).Parent, image);
}
