/*
 * Turns a WorkDayType into the icon image of one half of a cell.
 */
using System.Globalization;
using WorkCalendar.Enum;

namespace WorkCalendar.Converters;

/// <summary>
/// A day or night shift gets its icon; a full day none.
/// </summary>
public class WorkDayTypeConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        switch ((WorkDayType)value)
        {
            case WorkDayType.Day:
                return ImageSource.FromFile("day_shift.png");
            case WorkDayType.Night:
                return ImageSource.FromFile("night_shift.png");
            default:
                // A null source leaves the half without an image, so CalendarScreen.Mark reads its
                // colour instead; a file name starting with "day" is how it tells D from N.
                return null;
        }
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
