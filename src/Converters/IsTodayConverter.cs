/*
 * Gives the background of a day's number from its IsToday flag; CalendarScreen reads today as any
 * background other than Transparent.
 */
using System.Globalization;

namespace WorkCalendar.Converters;

/// <summary>
/// Today's number stands in a white circle.
/// </summary>
public class IsTodayConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return (bool)value ? Colors.White : Colors.Transparent;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
