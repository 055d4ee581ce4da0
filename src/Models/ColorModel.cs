using CommunityToolkit.Mvvm.ComponentModel;

namespace WorkCalendar.Models;

/// <summary>
/// A swatch of ColorDialog: chosen, or locked as the other day type's colour.
/// </summary>
public class ColorModel : ObservableObject
{
    private bool _isSelected;
    private bool _disabled;

    public ColorModel(bool isSelected, bool disabled, Color color)
    {
        _isSelected = isSelected;
        _disabled = disabled;
        Color = color;
    }

    public bool IsSelected
    {
        get => _isSelected;
        set => SetProperty(ref _isSelected, value);
    }

    public bool Disabled
    {
        get => _disabled;
        set => SetProperty(ref _disabled, value);
    }

    public Color Color { get; }
}
