using CommunityToolkit.Mvvm.ComponentModel;
using WorkCalendar.Enum;

namespace WorkCalendar.Models;

/// <summary>
/// One cell of the grid: the day as the primary calendar and, when one is shown, as the
/// secondary calendar marks it.
/// </summary>
public class UIDaysModel : ObservableObject
{
    private DayModel _primaryDay;
    private DayModel _secondaryDay;

    public UIDaysModel(DayModel primary, DayModel secondary)
    {
        _primaryDay = primary;
        _secondaryDay = secondary;
    }

    /// <summary>
    /// Every assignment raises what the cell binds, also when the same DayModel comes back with a
    /// new state.
    /// </summary>
    public DayModel PrimaryDay
    {
        get => _primaryDay;
        set
        {
            _primaryDay = value;
            OnPropertyChanged();
            OnPropertyChanged(nameof(PrimaryDayState));
            OnPropertyChanged(nameof(PrimaryWorkDayType));
        }
    }

    public DayModel SecondaryDay
    {
        get => _secondaryDay;
        set
        {
            _secondaryDay = value;
            OnPropertyChanged();
            OnPropertyChanged(nameof(SecondaryDayState));
            OnPropertyChanged(nameof(SecondaryWorkDayType));
            OnPropertyChanged(nameof(HasNoSeparator));
        }
    }

    public int Day => PrimaryDay.Day;

    public bool IsToday => PrimaryDay.ToDateTime() == DateTime.Today;

    public bool IsCurrentMonth => PrimaryDay.IsCurrentMonth;

    public WorkDayState PrimaryDayState => PrimaryDay.DayState;

    public WorkDayType PrimaryWorkDayType => PrimaryDay.WorkDayType;

    public WorkDayState SecondaryDayState => SecondaryDay?.DayState ?? WorkDayState.Nun;

    public WorkDayType SecondaryWorkDayType => SecondaryDay?.WorkDayType ?? WorkDayType.Full;

    /// <summary>
    /// The rows the top half spans: the whole cell when no second calendar is shown.
    /// </summary>
    public int HasNoSeparator => SecondaryDay == null ? 3 : 1;
}
