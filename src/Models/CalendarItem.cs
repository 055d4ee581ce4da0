using System.Text.Json.Serialization;
using WorkCalendar.Services;

namespace WorkCalendar.Models;

/// <summary>
/// A user's calendar: a rotation counted from its first day, BaseDay/BaseMonth/BaseYear. It
/// raises no change: a list shows a new value when it is reloaded from the store.
/// </summary>
public class CalendarItem : IDataItem
{
    public int Id { get; set; }

    public string Title { get; set; }

    public bool IsSelected { get; set; }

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
