using System.Text.Json.Serialization;
using CommunityToolkit.Mvvm.ComponentModel;
using WorkCalendar.Services;

namespace WorkCalendar.Models;

/// <summary>
/// A user's calendar: a rotation counted from its first day, BaseDay/BaseMonth/BaseYear.
/// </summary>
public class CalendarItem : ObservableObject, IDataItem
{
    private bool _isSelected;

    public int Id { get; set; }

    public string Title { get; set; }

    public bool IsSelected
    {
        get => _isSelected;
        set => SetProperty(ref _isSelected, value);
    }

    public int BaseDay { get; set; }

    public int BaseMonth { get; set; }

    public int BaseYear { get; set; }

    /// <summary>
    /// The int of the WorkScheme enum.
    /// </summary>
    public int WorkScheme { get; set; }

    [JsonIgnore]
    public DayModel BaseDayModel => new(BaseDay, BaseMonth, BaseYear);
}
