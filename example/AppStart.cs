using Phone;
using WorkCalendar.Views;

namespace WorkCalendar.Example;

/// <summary>
/// What the phone does when the user opens the app; run it on Handset's main thread.
/// </summary>
public static class AppStart
{
    /// <summary>
    /// Opens the app's window and waits until its CalendarPage has loaded.
    /// </summary>
    public static async Task<CalendarPage> OpenAsync()
    {
        Handset.OpenWindow(MauiProgram.CreateMauiApp());
        var page = (CalendarPage)Shell.Current.CurrentPage;
        await Until(() => !page.ViewModel.IsLoading);
        return page;
    }

    /// <summary>
    /// Waits, letting the main thread run, until condition holds; ten seconds at the most.
    /// </summary>
    public static async Task Until(Func<bool> condition)
    {
        var deadline = DateTime.UtcNow.AddSeconds(10);
        while (!condition())
        {
            if (DateTime.UtcNow > deadline)
            {
                throw new TimeoutException("The app did not get there in ten seconds.");
            }

            await Task.Delay(10);
        }
    }
}
