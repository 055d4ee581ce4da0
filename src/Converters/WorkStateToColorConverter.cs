/*
 * Converts a WorkDayState into a display color for MAUI bindings, taking the work-day and day-off
 * hex colors from the first stored SettingsModel on each call; converting back is not supported.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using System;
using System.Globalization;
using System.Linq;
using WorkCalendar.Enum;
using WorkCalendar.Models;

namespace WorkCalendar.Converters;

public class WorkStateToColorConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // Settings are read on every conversion, so color changes show up the next time a binding
        // re-evaluates.
        var settingsModel = Services.DataStore.Instance.GetItems<SettingsModel>().FirstOrDefault();

        switch ((WorkDayState)value)
        {
            case WorkDayState.Nun:
                return Colors.Transparent;
            case WorkDayState.WorkDay:
                return Color.FromHex(settingsModel.WorkDayColor);
            case WorkDayState.OutputDay:
                return Color.FromHex(settingsModel.DayOffColor);
            default:
                return Colors.Transparent;
        }
    }

    /// <summary>
    /// Bindings using this converter can only be one-way.
    /// </summary>
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
