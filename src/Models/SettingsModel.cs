/*
 * The user's colours, custom rotation and select mode, stored by DataStore as JSON.
 */
using System.Text.Json.Serialization;
using WorkCalendar.Services;

namespace WorkCalendar.Models;

public class SettingsModel : IDataItem
{
    public int Id { get; set; }

    /// <summary>
    /// "#AARRGGBB", as DayOffColor.
    /// </summary>
    public string WorkDayColor { get; set; }

    public string DayOffColor { get; set; }

    public int CustomWorkingDays { get; set; }

    public int CustomRestDays { get; set; }

    public bool SingleSelect { get; set; }

    /// <summary>
    /// Kept out of the JSON because it is derived; a custom rotation needs both counts above zero.
    /// </summary>
    [JsonIgnore]
    public bool HasCustomWorkSheme => CustomWorkingDays > 0 && CustomRestDays > 0;
}
