/*
 * Builds a fixed grid of CalendarCell views in code: six rows of seven cells, 42 in all. Each cell
 * is bound to one day of a week collection on the view model and gets the scheduler's three
 * command properties. The commands are set once on the scheduler, and each cell's binding follows
 * later changes to them, so a replaced command reaches every cell.
 */
using System.Runtime.CompilerServices;
using System.Windows.Input;
using WorkCalendar.ViewModels;

namespace WorkCalendar.Controls;

public partial class Scheduler : Grid
{
    /// <summary>
    /// The owner type passed is CalendarCell, not Scheduler; the three properties have no default
    /// value.
    /// </summary>
    public static readonly BindableProperty TappedCommandProperty = BindableProperty.Create(nameof(TappedCommand),
        typeof(ICommand), typeof(CalendarCell));

    public static readonly BindableProperty SwipeLeftCommandProperty = BindableProperty.Create(nameof(SwipeLeftCommand),
        typeof(ICommand), typeof(CalendarCell));

    public static readonly BindableProperty SwipeRightCommandProperty = BindableProperty.Create(nameof(SwipeRightCommand),
        typeof(ICommand), typeof(CalendarCell));

    /// <summary>
    /// Binding path roots, indexed by grid row, so row 2, column 4 gives the path "ThirdWeek[4]";
    /// the array's length of six sets the row count.
    /// </summary>
    private static readonly string[] Weeks =
    [
        nameof(CalendarViewModel.FirstWeek), nameof(CalendarViewModel.SecondWeek), nameof(CalendarViewModel.ThirdWeek),
        nameof(CalendarViewModel.FourthWeek), nameof(CalendarViewModel.FifthWeek), nameof(CalendarViewModel.SixthWeek)
    ];

    /// <summary>
    /// Six rows of seven CalendarCells, each bound to its day of the CalendarViewModel's weeks and
    /// handed this scheduler's three commands.
    /// </summary>
    public Scheduler()
    {
        InitializeComponent();
        for (var row = 0; row < Weeks.Length; row++)
        {
            for (var column = 0; column < 7; column++)
            {
                var cell = new CalendarCell();
                // The indexer path reads one element of the row's week, and that element becomes
                // the cell's own binding context.
                cell.SetBinding(BindingContextProperty, $"{Weeks[row]}[{column}]");
                // An explicit source is needed because the cell's context is now the day item;
                // without it the path would look for TappedCommand on the day.
                cell.SetBinding(CalendarCell.TappedCommandProperty, new Binding(nameof(TappedCommand), source: this));
                cell.SetBinding(CalendarCell.SwipeLeftCommandProperty, new Binding(nameof(SwipeLeftCommand), source: this));
                cell.SetBinding(CalendarCell.SwipeRightCommandProperty, new Binding(nameof(SwipeRightCommand), source: this));
                // Grid.Add takes the column before the row.
                this.Add(cell, column, row);
            }
        }
    }

    public ICommand TappedCommand
    {
        get => (ICommand)GetValue(TappedCommandProperty);
        set => SetValue(TappedCommandProperty, value);
    }

    public ICommand SwipeLeftCommand
    {
        get => (ICommand)GetValue(SwipeLeftCommandProperty);
        set => SetValue(SwipeLeftCommandProperty, value);
    }

    public ICommand SwipeRightCommand
    {
        get => (ICommand)GetValue(SwipeRightCommandProperty);
        set => SetValue(SwipeRightCommandProperty, value);
    }
}
