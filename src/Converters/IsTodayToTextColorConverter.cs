using System.Globalization;

namespace WorkCalendar.Converters;

/// <summary>
/// Today's number is dark on its white circle; the other days' are white.
/// </summary>
public class IsTodayToTextColorConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return (bool)value ? Colors.Black : Colors.White;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
