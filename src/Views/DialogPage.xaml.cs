/*
 * Shows a question popup and completes its TaskCompletionSource once: OK gives success with the
 * chosen row, while Cancel, the back button and a tap outside give failure with no row. Every path
 * uses TrySetResult, so whichever comes first wins and later ones are ignored; DialogService
 * awaits that task after pushing the page.
 */
using Mopups.Pages;
using Mopups.Services;
using WorkCalendar.Models;

namespace WorkCalendar.Views;

/// <summary>
/// The ask dialog: a title, a message, an optional list to choose one row from, OK and Cancel.
/// </summary>
public partial class DialogPage : PopupPage
{
    public static readonly BindableProperty DialogTitleProperty =
        BindableProperty.Create(nameof(DialogTitle), typeof(string), typeof(DialogPage), string.Empty, BindingMode.TwoWay);

    public static readonly BindableProperty DialogSubTitleProperty =
        BindableProperty.Create(nameof(DialogSubTitle), typeof(string), typeof(DialogPage), string.Empty, BindingMode.TwoWay);

    private readonly TaskCompletionSource<DialogResult> _taskCompletion;

    /// <summary>
    /// The first of items is chosen at the start.
    /// </summary>
    public DialogPage(TaskCompletionSource<DialogResult> taskCompletion, string title, string subTitle, List<SimpleSelectableItem> items)
    {
        InitializeComponent();
        // The XAML binds to the page itself, so DialogTitle, DialogSubTitle and Items resolve
        // here.
        BindingContext = this;

        _taskCompletion = taskCompletion;
        DialogTitle = title;
        DialogSubTitle = subTitle;
        Items = items;
        // An empty list, as the two-argument ShowAskDialogAsync passes, chooses nothing, and OK
        // then answers with a null Result.
        if (Items.Count > 0)
        {
            Items[0].IsSelected = true;
        }
    }

    public string DialogTitle
    {
        get => (string)GetValue(DialogTitleProperty);
        set => SetValue(DialogTitleProperty, value);
    }

    public string DialogSubTitle
    {
        get => (string)GetValue(DialogSubTitleProperty);
        set => SetValue(DialogSubTitleProperty, value);
    }

    public List<SimpleSelectableItem> Items { get; }

    protected override bool OnBackButtonPressed()
    {
        _taskCompletion.TrySetResult(new DialogResult(false, null));
        return base.OnBackButtonPressed();
    }

    protected override bool OnBackgroundClicked()
    {
        _taskCompletion.TrySetResult(new DialogResult(false, null));
        return base.OnBackgroundClicked();
    }

    void OkButtonClicked(object sender, EventArgs e)
    {
        // The answer is set before the popup is taken off the stack, so the awaiting caller gets
        // it whatever the pop does next.
        _taskCompletion.TrySetResult(new DialogResult(true, Items.FirstOrDefault(item => item.IsSelected)));
        MopupService.Instance.PopAsync();
    }

    void CancelButtonClicked(object sender, EventArgs e)
    {
        _taskCompletion.TrySetResult(new DialogResult(false, null));
        MopupService.Instance.PopAsync();
    }

    void ItemsSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        // Only the tapped row stays chosen.
        Items.ForEach(item => item.IsSelected = false);
        ((SimpleSelectableItem)e.CurrentSelection[0]).IsSelected = true;
    }
}
