using Mopups.Pages;
using Mopups.Services;
using WorkCalendar.Models;
using WorkCalendar.Views;

namespace WorkCalendar.Services;

/// <summary>
/// Shows the app's popups through MopupService; each call ends with what its popup completes
/// the TaskCompletionSource with.
/// </summary>
public class DialogService
{
    public static DialogService Instance { get; } = new();

    /// <summary>
    /// The filled item, or null when the dialog was dismissed.
    /// </summary>
    public Task<CalendarItem> ShowCreateCalendarAsync(CalendarItem calendarItem) =>
        ShowAsync<CalendarItem>(taskCompletion => new CreateCalendarDialogPage(taskCompletion, calendarItem));

    public Task<DialogResult> ShowAskDialogAsync(string title, string message) =>
        ShowAskDialogAsync(title, message, []);

    /// <summary>
    /// The first of items is chosen at the start.
    /// </summary>
    public Task<DialogResult> ShowAskDialogAsync(string title, string message, List<SimpleSelectableItem> items) =>
        ShowAsync<DialogResult>(taskCompletion => new DialogPage(taskCompletion, title, message, items));

    /// <summary>
    /// The chosen month and year, or null when the picker was dismissed.
    /// </summary>
    public Task<MonthYearResult> ShowMonthYearPickerAsync(int month, int year) =>
        ShowAsync<MonthYearResult>(taskCompletion => new MonthYearPicker(taskCompletion, month, year));

    /// <summary>
    /// The chosen colour, or KnownColor.Transparent when the dialog was dismissed.
    /// </summary>
    public Task<Color> ShowColorDialogAsync(Color selectedColor, Color disabledColor, string title) =>
        ShowAsync<Color>(taskCompletion => new ColorDialog(taskCompletion, selectedColor, disabledColor, title));

    /// <summary>
    /// True when the custom rotation was saved.
    /// </summary>
    public Task<bool> ShowCreateSchemeAsync() =>
        ShowAsync<bool>(taskCompletion => new CreateShemePage(taskCompletion));

    /// <summary>
    /// Ends when the menu closes.
    /// </summary>
    public Task<bool> ShowSideMenuAsync(string title, string subTitle) =>
        ShowAsync<bool>(taskCompletion => new SideMenuPage(taskCompletion, title, subTitle));

    private static async Task<T> ShowAsync<T>(Func<TaskCompletionSource<T>, PopupPage> createPopup)
    {
        var taskCompletion = new TaskCompletionSource<T>();
        await MopupService.Instance.PushAsync(createPopup(taskCompletion));
        return await taskCompletion.Task;
    }
}
