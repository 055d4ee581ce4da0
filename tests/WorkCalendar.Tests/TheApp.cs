using Mopups.Pages;
using Mopups.Services;
using Phone;
using WorkCalendar.Controls;
using WorkCalendar.Enum;
using WorkCalendar.Example;
using WorkCalendar.Models;
using WorkCalendar.Services;
using WorkCalendar.Views;

// The app's statics (Application.Current, DataStore.Instance, MopupService.Instance) are shared.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WorkCalendar.Tests;

/// <summary>
/// Starts the app as the example does, on a new store, and reaches its views as a user would.
/// </summary>
static class TheApp
{
    static TheApp()
    {
        // The store's folder: this run's own, not the user's.
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateTempSubdirectory("WorkCalendar.Tests").FullName);
        Handset.Start();
    }

    /// <summary>
    /// Runs test on the phone's main thread against the app started on a store that holds only
    /// calendars.
    /// </summary>
    public static void Run(Func<CalendarPage, Task> test, params CalendarItem[] calendars) => Handset.Run(async () =>
    {
        await MopupService.Instance.PopAllAsync();
        DataStore.Instance.GetItems<CalendarItem>().ForEach(DataStore.Instance.DeleteItem);
        DataStore.Instance.GetItems<SettingsModel>().ForEach(DataStore.Instance.DeleteItem);
        foreach (var calendar in calendars)
        {
            DataStore.Instance.SaveItem(calendar);
        }

        await test(await AppStart.OpenAsync());
    });

    public static CalendarItem Calendar(string title, DateTime firstDay, WorkScheme scheme, bool selected = true) => new()
    {
        Title = title,
        BaseDay = firstDay.Day,
        BaseMonth = firstDay.Month,
        BaseYear = firstDay.Year,
        WorkScheme = (int)scheme,
        IsSelected = selected
    };

    public static DateTime ThisMonth(int day) => new(DateTime.Today.Year, DateTime.Today.Month, day);

    /// <summary>
    /// The shown month's day as its cell draws it.
    /// </summary>
    public static ShownDay Day(CalendarPage page, int day) => CalendarScreen.Days(page).First(d => d.InMonth && d.Day == day);

    public static CalendarCell Cell(CalendarPage page, int day) =>
        CalendarScreen.Cells(page)[CalendarScreen.Days(page).FindIndex(d => d.InMonth && d.Day == day)];

    /// <summary>
    /// The primary marks of the shown month's days from first to last.
    /// </summary>
    public static string Marks(CalendarPage page, int first, int last) =>
        string.Concat(Enumerable.Range(first, last - first + 1).Select(day => Day(page, day).Primary));

    /// <summary>
    /// The popup on top once it is shown.
    /// </summary>
    public static async Task<T> Popup<T>() where T : PopupPage
    {
        await AppStart.Until(() => MopupService.Instance.PopupStack.LastOrDefault() is T);
        return (T)MopupService.Instance.PopupStack[^1];
    }

    public static async Task Closed(PopupPage popup) => await AppStart.Until(() => !MopupService.Instance.PopupStack.Contains(popup));

    public static IEnumerable<T> Views<T>(Element element) => element.GetVisualTreeDescendants().OfType<T>();

    public static Button Button(Element element, string text) => Views<Button>(element).Single(button => button.Text == text);

    public static ImageButton ImageButton(Element element, string image) =>
        Views<ImageButton>(element).Single(button => ((FileImageSource)button.Source).File == image);
}
