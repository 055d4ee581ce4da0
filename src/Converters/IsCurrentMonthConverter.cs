using System.Globalization;

namespace WorkCalendar.Converters;

/// <summary>
/// A day outside the shown month is drawn faint.
/// </summary>
public class IsCurrentMonthConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return (bool)value ? 1.0 : 0.4;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
