using System.Globalization;

namespace WorkCalendar.Converters;

/// <summary>
/// The chosen row of a list is highlighted.
/// </summary>
public class IsSelectedToBackgroundConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return (bool)value ? Colors.SlateGray : Colors.Transparent;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
