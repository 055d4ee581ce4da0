/*
 * State shared by the view models; each setter goes through SetProperty, which raises
 * PropertyChanged only when the new value differs from the old.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using WorkCalendar.Models;

namespace WorkCalendar.ViewModels;

public class BaseViewModel : ObservableObject
{
    private bool _isBusy;
    private string _title;
    private SettingsModel _settingsModel;
    private ObservableCollection<CalendarItem> _calendarItems;

    public bool IsBusy
    {
        get => _isBusy;
        set => SetProperty(ref _isBusy, value);
    }

    public string Title
    {
        get => _title;
        set => SetProperty(ref _title, value);
    }

    public SettingsModel SettingsModel
    {
        get => _settingsModel;
        set => SetProperty(ref _settingsModel, value);
    }

    /// <summary>
    /// CalendarItem raises no change, so an edited item shows only when the collection is replaced
    /// or its rows are reloaded.
    /// </summary>
    public ObservableCollection<CalendarItem> CalendarItems
    {
        get => _calendarItems;
        set => SetProperty(ref _calendarItems, value);
    }
}
