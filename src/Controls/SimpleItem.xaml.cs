/*
 * Holds a text and a selection flag as bindable properties that its markup and any parent can bind
 * to.
 */
using System.Runtime.CompilerServices;
using WorkCalendar.Converters;
using WorkCalendar.Enum;
using WorkCalendar.ViewModels;

namespace WorkCalendar.Controls;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class SimpleItem : StackLayout
{

    public SimpleItem()
    {
        InitializeComponent();
    }

    /// <summary>
    /// The binding mode defaults to two-way, so edits made inside the item reach the bound source;
    /// the value is an empty string rather than null when unset.
    /// </summary>
    public static readonly BindableProperty ItemTextProperty = BindableProperty.Create(nameof(ItemText),
        typeof(string), typeof(SimpleItem), string.Empty, BindingMode.TwoWay);

    public static readonly BindableProperty IsSelectedProperty =
        BindableProperty.Create(nameof(IsSelected), typeof(bool), typeof(SimpleItem), false, BindingMode.TwoWay);

    public string ItemText
    {
        get => (string)GetValue(ItemTextProperty);
        set => SetValue(ItemTextProperty, value);
    }
    public bool IsSelected
    {
        get => (bool)GetValue(IsSelectedProperty);
        set => SetValue(IsSelectedProperty, value);
    }
}
