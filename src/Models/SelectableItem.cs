using CommunityToolkit.Mvvm.ComponentModel;

namespace WorkCalendar.Models;

/// <summary>
/// A row of a list to choose one from.
/// </summary>
public class SelectableItem : ObservableObject
{
    private bool _isSelected;

    public string Title { get; set; }

    public bool IsSelected
    {
        get => _isSelected;
        set => SetProperty(ref _isSelected, value);
    }
}
