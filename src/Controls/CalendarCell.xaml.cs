/*
 * Grid-based calendar cell that forwards tap and swipe gestures to commands supplied by its host
 * through bindable properties. A tap passes the cell's binding context, cast to UIDaysModel, as
 * the command parameter, while a swipe passes the gesture's sender. Each command is optional and
 * runs only when it is set and its CanExecute returns true.
 */
#nullable disable
using WorkCalendar.Models;

namespace WorkCalendar.Controls;

public partial class CalendarCell : Grid
{
    /// <summary>
    /// Defaults to null, so taps do nothing until a host binds a command.
    /// </summary>
    public static readonly BindableProperty TappedCommandProperty = BindableProperty.Create(
        nameof(TappedCommand), 
        typeof(System.Windows.Input.ICommand), 
        typeof(CalendarCell),
        null,
        BindingMode.TwoWay);

    public System.Windows.Input.ICommand TappedCommand
    {
        get => (System.Windows.Input.ICommand)GetValue(TappedCommandProperty);
        set => SetValue(TappedCommandProperty, value);
    }
    
    public static readonly BindableProperty SwipeLeftCommandProperty = BindableProperty.Create(
        nameof(SwipeLeftCommand), 
        typeof(System.Windows.Input.ICommand), 
        typeof(CalendarCell),
        null,
        BindingMode.TwoWay);

    public System.Windows.Input.ICommand SwipeLeftCommand
    {
        get => (System.Windows.Input.ICommand)GetValue(SwipeLeftCommandProperty);
        set => SetValue(SwipeLeftCommandProperty, value);
    }
    
    public static readonly BindableProperty SwipeRightCommandProperty = BindableProperty.Create(
        nameof(SwipeRightCommand),
        typeof(System.Windows.Input.ICommand), 
        typeof(CalendarCell),
        null,
        BindingMode.TwoWay);

    public System.Windows.Input.ICommand SwipeRightCommand
    {
        get => (System.Windows.Input.ICommand)GetValue(SwipeRightCommandProperty);
        set => SetValue(SwipeRightCommandProperty, value);
    }
    
    public CalendarCell()
    {
        InitializeComponent();
    }

    private void ItemTapped(object sender, TappedEventArgs e)
    {
        // The cast yields null when the binding context is not a UIDaysModel, and CanExecute then
        // receives that null.
        var model = this.BindingContext as UIDaysModel;
        if (TappedCommand != null && TappedCommand.CanExecute(model))
        {
            TappedCommand.Execute(model);
        }
    }
    
    void OnSwiped(object sender, SwipedEventArgs e)
    {
        // Directions are crossed: a leftward swipe runs SwipeRightCommand and a rightward swipe
        // runs SwipeLeftCommand.
        if (e.Direction == SwipeDirection.Left)
        {
            // Comparing with true treats an unset command, whose null-conditional result is null,
            // as not executable.
            if (SwipeRightCommand?.CanExecute(sender) == true)
            {
                SwipeRightCommand.Execute(sender);
            }
        }
        
        if (e.Direction == SwipeDirection.Right)
        {
            if (SwipeLeftCommand?.CanExecute(sender) == true)
            {
                SwipeLeftCommand.Execute(sender);
            }
        }
    }
}
