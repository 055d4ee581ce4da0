using System.Runtime.CompilerServices;
using System.Windows.Input;
using WorkCalendar.ViewModels;

namespace WorkCalendar.Controls;

public partial class Scheduler : Grid
{
    /// <summary>
    /// The owner type passed is CalendarCell, not Scheduler; the three properties have no default
    /// value and no CLR wrapper here.
    /// </summary>
    public static readonly BindableProperty TappedCommandProperty = BindableProperty.Create(nameof(TappedCommand),
        typeof(ICommand), typeof(CalendarCell));

    public static readonly BindableProperty SwipeLeftCommandProperty = BindableProperty.Create(nameof(SwipeLeftCommand),
        typeof(ICommand), typeof(CalendarCell));

    public static readonly BindableProperty SwipeRightCommandProperty = BindableProperty.Create(nameof(SwipeRightCommand),
        typeof(ICommand), typeof(CalendarCell));
}
