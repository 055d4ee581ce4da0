using System.Text;
using WorkCalendar.Controls;
using WorkCalendar.Models;
using WorkCalendar.Services;
using WorkCalendar.Views;

namespace WorkCalendar.Example;

/// <summary>
/// A day as its cell draws it. Primary and Secondary are the marks of the two halves: W work day,
/// O day off, D day shift, N night shift, '.' unmarked; Secondary is ' ' when the cell has one
/// half only.
/// </summary>
public record ShownDay(int Day, bool InMonth, bool Today, char Primary, char Secondary)
{
    public override string ToString() => $"{(InMonth ? ' ' : '~')}{Day,2}{(Today ? '*' : ' ')}{Primary}{Secondary}";
}

/// <summary>
/// What CalendarPage shows, read off its views.
/// </summary>
public static class CalendarScreen
{
    public static List<CalendarCell> Cells(CalendarPage page) =>
        page.FindByName<Grid>("grid").Children.OfType<Scheduler>().Single().Children.OfType<CalendarCell>().ToList();

    /// <summary>
    /// The 42 days, week by week.
    /// </summary>
    public static List<ShownDay> Days(CalendarPage page)
    {
        var settings = DataStore.Instance.GetItems<SettingsModel>().First();
        return Cells(page).Select(cell =>
        {
            var halves = cell.Children.OfType<Border>().ToList();
            var number = cell.Children.OfType<Frame>().Single();
            return new ShownDay(
                int.Parse(((Label)number.Content).Text),
                cell.Opacity == 1,
                number.BackgroundColor != Colors.Transparent,
                Mark(halves[0], settings),
                Grid.GetRowSpan(halves[0]) == 1 ? Mark(halves[1], settings) : ' ');
        }).ToList();
    }

    public static string Print(CalendarPage page)
    {
        var viewModel = page.ViewModel;
        var text = new StringBuilder()
            .AppendLine($"Calendar: {viewModel.CalendarTitle ?? "none yet"}")
            .AppendLine($"{viewModel.CurrentMonth.MonthName} {viewModel.CurrentYear}")
            .AppendLine("(~ outside the month, * today, W work day, O day off, D day shift, N night shift, . unmarked; a second mark is the second calendar's)")
            .AppendLine(string.Concat(viewModel.DaysOfWeek.Select(day => $"{day,6}")));
        var days = Days(page);
        for (var week = 0; week < 6; week++)
        {
            text.AppendLine(string.Concat(days.Skip(week * 7).Take(7).Select(day => $"{day,6}")));
        }

        return text.ToString();
    }

    private static char Mark(Border half, SettingsModel settings)
    {
        if (((Image)half.Content).Source is FileImageSource shift)
        {
            return shift.File.StartsWith("day") ? 'D' : 'N';
        }

        var color = half.BackgroundColor.ToArgbHex(true);
        return color.Equals(settings.WorkDayColor, StringComparison.OrdinalIgnoreCase) ? 'W'
            : color.Equals(settings.DayOffColor, StringComparison.OrdinalIgnoreCase) ? 'O'
            : '.';
    }
}
