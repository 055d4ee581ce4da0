/*
 * Drives the settings page opened from the calendar's first toolbar item: choosing the day
 * colours, turning on single select, creating and removing a custom rotation, and the share, rate
 * and version rows. A colour swatch is reached by building the dialog's item views with
 * Handset.ItemViews and tapping the one at the colour's index in Helpers.Constants.ColorStrings.
 * Save sends the page back to the calendar, after which the tests read the calendar screen and the
 * stored records.
 */
using Phone;
using Plugin.StoreReview;
using WorkCalendar.Controls;
using WorkCalendar.Enum;
using WorkCalendar.Example;
using WorkCalendar.Models;
using WorkCalendar.Resources.Strings;
using WorkCalendar.Services;
using WorkCalendar.ViewModels;
using WorkCalendar.Views;
using static WorkCalendar.Tests.TheApp;

namespace WorkCalendar.Tests;

public class SettingsTests
{
    [Fact]
    public void A_new_work_day_colour_saved_shows_on_the_calendars_work_days() => Run(async page =>
    {
        var settings = await OpenSettings(page);
        // Swatch 1 is the work-day colour.
        var dialog = await OpenColors(settings, 1);
        Handset.Tap(Swatch(dialog, "#ff1b5e20"));
        Button(dialog, Strings.Ok).SendClicked();
        // The test expects the chosen colour in upper-case hex, while the list string it was
        // picked by is lower case.
        await AppStart.Until(() => ViewModel(settings).WorkDayColor == "#FF1B5E20");
        Assert.Equal(Color.FromArgb("#ff1b5e20"), Views<Border>(settings).ElementAt(1).BackgroundColor);

        await Save(page, settings);
        // After Save the first day's Border takes the new colour, and the rotation marks stay
        // unchanged.
        Assert.Equal(Color.FromArgb("#ff1b5e20"), Views<Border>(Cell(page, 1)).First().BackgroundColor);
        Assert.Equal("WWOO", Marks(page, 1, 4));
    }, Calendar("A", ThisMonth(1), WorkScheme.TwoByTwo));

    [Fact]
    public void The_locked_swatch_cannot_be_chosen_and_Cancel_keeps_the_colour() => Run(async page =>
    {
        var settings = await OpenSettings(page);
        var dialog = await OpenColors(settings, 1);
        // Exactly one swatch is disabled, and tapping it must leave the current work-day colour
        // selected.
        Assert.Equal("#FFBF360C", dialog.Colors.Single(color => color.Disabled).Color.ToArgbHex(true));
        Handset.Tap(Swatch(dialog, "#ffbf360c"));
        Assert.Equal("#FF827717", dialog.Colors.Single(color => color.IsSelected).Color.ToArgbHex(true));

        Handset.Tap(Swatch(dialog, "#ff1b5e20"));
        Button(dialog, Strings.Cancel).SendClicked();
        await Closed(dialog);
        // The pause lets queued work run, so a late change of colour would show before the check.
        await Task.Delay(100);
        Assert.Equal("#ff827717", ViewModel(settings).WorkDayColor);
    });

    [Fact]
    public void Single_select_saved_with_three_calendars_selected_leaves_the_first() => Run(async page =>
    {
        var settings = await OpenSettings(page);
        // All three calendars start selected, and only the switch changes before Save.
        settings.FindByName<Switch>("singleSelect").IsToggled = true;
        await Save(page, settings);

        Assert.Equal("A", page.ViewModel.CalendarTitle);
        Assert.Equal([true, false, false], DataStore.Instance.GetItems<CalendarItem>().Select(calendar => calendar.IsSelected));
        Assert.True(DataStore.Instance.GetItems<SettingsModel>()[0].SingleSelect);
    }, Calendar("A", ThisMonth(1), WorkScheme.TwoByTwo), Calendar("B", ThisMonth(1), WorkScheme.TwoByTwo),
        Calendar("C", ThisMonth(1), WorkScheme.TwoByTwo));

    [Fact]
    public void A_custom_rotation_saved_is_a_choice_for_a_new_calendar() => Run(async page =>
    {
        var settings = await OpenSettings(page);
        // The only StackLayout with a gesture recognizer opens the rotation editor.
        Handset.Tap(Views<StackLayout>(settings).Single(layout => layout.GestureRecognizers.Count > 0));
        var scheme = await Popup<CreateShemePage>();
        var counts = Views<EntryColored>(scheme).ToList();
        // The first entry is the count of work days and the second the days off, giving the name 4
        // : 2.
        counts[0].Text = "4";
        counts[1].Text = "2";
        Button(scheme, Strings.Save).SendClicked();
        await AppStart.Until(() => ViewModel(settings).CustomName == "4 : 2");
        Assert.True(ViewModel(settings).CustomSchemeVisible);
        await Save(page, settings);

        // With no calendar stored, a tap on day 10 opens the creation dialog, which now offers the
        // custom rotation.
        Handset.Tap(Cell(page, 10));
        var dialog = await Popup<CreateCalendarDialogPage>();
        var custom = dialog.FindByName<RadioButton>("custom");
        Assert.True(custom.IsVisible);
        Assert.Equal("4 : 2", custom.Content);
        custom.IsChecked = true;
        Views<EntryColored>(dialog).Single().Text = "A";
        Button(dialog, Strings.Save).SendClicked();
        await AppStart.Until(() => page.ViewModel.CalendarTitle == "A");

        // From day 10 the 4 : 2 rotation gives four work days (10 to 13), two off (14 and 15),
        // then work again on 16.
        Assert.Equal("WWWWOOW", Marks(page, 10, 16));
    });

    [Fact]
    public void The_bin_removes_the_custom_rotation_and_zero_days_keep_Save_disabled() => Run(async page =>
    {
        // The custom counts are written to the store before the page opens, so the page loads
        // them.
        var stored = DataStore.Instance.GetItems<SettingsModel>()[0];
        stored.CustomWorkingDays = 4;
        stored.CustomRestDays = 2;
        DataStore.Instance.SaveItem(stored);
        var settings = await OpenSettings(page);
        ImageButton(settings, "pencil.png").SendClicked();
        var scheme = await Popup<CreateShemePage>();
        // A zero count must keep Save disabled.
        Views<EntryColored>(scheme).First().Text = "0";
        Assert.False(Button(scheme, Strings.Save).IsEnabled);
        Button(scheme, Strings.Cancel).SendClicked();
        await Closed(scheme);

        // The checks follow the click directly, with no wait.
        ImageButton(settings, "delete.png").SendClicked();

        Assert.False(ViewModel(settings).CustomSchemeVisible);
        Assert.False(DataStore.Instance.GetItems<SettingsModel>()[0].HasCustomWorkSheme);
    });

    [Fact]
    public void Share_hands_the_store_link_to_the_share_sheet() => Run(async page =>
    {
        var settings = await OpenSettings(page);
        ImageButton(settings, "share.png").SendClicked();
        // The request goes to the IShare proxy that Handset.Start sets as Share's default, and the
        // test waits until it has recorded what it got.
        await AppStart.Until(() => ShareSheet.LastShared != null);

        Assert.Equal(Strings.ShareLink, ShareSheet.LastShared.Title);
        Assert.Equal("https://play.google.com/store/apps/details?id=com.telnovia.workcalendar", ShareSheet.LastShared.Uri);
    });

    [Fact]
    public void Rate_asks_the_store_for_a_review() => Run(async page =>
    {
        var settings = await OpenSettings(page);
        // CrossStoreReview.Current is one static instance shared by every test, so the count is
        // read first and only a rise of one is expected.
        var requests = CrossStoreReview.Current.RequestCount;
        ImageButton(settings, "star.png").SendClicked();

        await AppStart.Until(() => CrossStoreReview.Current.RequestCount == requests + 1);
    });

    [Fact]
    public void Settings_shows_the_apps_version() => Run(async page =>
    {
        var settings = await OpenSettings(page);
        var version = typeof(App).Assembly.GetName().Version;

        Assert.Contains(Views<Label>(settings), label => label.Text == $"{version.ToString(3)}({version.Revision})");
    });

    private static async Task<SettingsPage> OpenSettings(CalendarPage page)
    {
        ((IMenuItemController)page.ToolbarItems[0]).Activate();
        // Activate returns nothing to await, so the helper waits until Shell shows the settings
        // page.
        await AppStart.Until(() => Shell.Current.CurrentPage is SettingsPage);
        return (SettingsPage)Shell.Current.CurrentPage;
    }

    private static SettingsViewModel ViewModel(SettingsPage settings) => (SettingsViewModel)settings.BindingContext;

    /// <summary>
    /// Taps the day-off (0) or the work-day (1) swatch and waits for ColorDialog.
    /// </summary>
    private static async Task<ColorDialog> OpenColors(SettingsPage settings, int swatch)
    {
        Handset.Tap(Views<Border>(settings).ElementAt(swatch));
        return await Popup<ColorDialog>();
    }

    /// <summary>
    /// The colour's index in the list picks the item view, and its Border's Content is the part
    /// that takes the tap; a string missing from the list gives index −1, which makes the indexer
    /// throw.
    /// </summary>
    private static View Swatch(ColorDialog dialog, string color) =>
        (View)((Border)Handset.ItemViews(Views<CollectionView>(dialog).Single())[Array.IndexOf(Helpers.Constants.ColorStrings, color)]).Content;

    private static async Task Save(CalendarPage page, SettingsPage settings)
    {
        Button(settings, Strings.Save).SendClicked();
        // Saving returns to the calendar page, which is waited for.
        await AppStart.Until(() => Shell.Current.CurrentPage == page);
    }
}
