/*
 * Shows a month and year picker as a popup and hands the outcome to a caller-supplied
 * TaskCompletionSource. The constructor initializes the view model. The selection handlers keep
 * the tapped item as the list's only flagged one. OK completes the task with the selected titles,
 * while Cancel, back button and background tap complete it with null.
 */
using Mopups.Pages;
using Mopups.Services;
using WorkCalendar.Controls;
using WorkCalendar.Models;
using WorkCalendar.ViewModels;

namespace WorkCalendar.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class MonthYearPicker : PopupPage
{
    private readonly int _month;
    private readonly int _year;

    /// <summary>
    /// The caller awaits this task; TrySetResult lets only the first completion count.
    /// </summary>
    private TaskCompletionSource<MonthYearResult> _taskCompletion;

    public MonthYearViewModel ViewModel => BindingContext as MonthYearViewModel;

    public MonthYearPicker(TaskCompletionSource<MonthYearResult> taskCompletion,
                            int month, int year)
    {
        _month = month;
        _year = year;
        InitializeComponent();
        var viewModel = new MonthYearViewModel();
        viewModel.Init(_month, _year);
        BindingContext = viewModel;
        _taskCompletion = taskCompletion;
    }

    protected override void OnBindingContextChanged()
    {
        base.OnBindingContextChanged();
        // Lists are already filled by the constructor's Init call before BindingContext is set, so
        // this only initializes a view model whose lists are still null.
        if (ViewModel is not null && ViewModel.Months is null && ViewModel.Years is null)
        {
            ViewModel.Init(_month, _year);
        }
    }

    protected override bool OnBackButtonPressed()
    {
        // Null tells the caller the picker was dismissed without a choice.
        _taskCompletion.TrySetResult(null);
        return base.OnBackButtonPressed();
    }

    protected override bool OnBackgroundClicked()
    {
        _taskCompletion.TrySetResult(null);
        return base.OnBackgroundClicked();
    }

    void OkButtonClicked(object sender, EventArgs e)
    {
        // Year title is passed first, then month, taken from the flagged item in each list.
        _taskCompletion.TrySetResult(new MonthYearResult(ViewModel?.Years.FirstOrDefault(item => item.IsSelected).Title,
                                                          ViewModel?.Months.FirstOrDefault(item => item.IsSelected).Title));
        MopupService.Instance.PopAsync();
    }

    void CancelButtonClicked(object sender, EventArgs e)
    {
        _taskCompletion.TrySetResult(null);
        MopupService.Instance.PopAsync();
    }

    void YearsSelectionChanged(System.Object sender, Microsoft.Maui.Controls.SelectionChangedEventArgs e)
    {
        var view = e.CurrentSelection.FirstOrDefault() as SelectableItem;
        // Clears every flag first so OK finds just the newly tapped year.
        ViewModel?.Years.ToList().ForEach(year => year.IsSelected = false);
        view.IsSelected = true;
    }

    void MonthsSelectionChanged(System.Object sender, Microsoft.Maui.Controls.SelectionChangedEventArgs e)
    {
        var view = e.CurrentSelection.FirstOrDefault() as SelectableItem;
        ViewModel?.Months.ToList().ForEach(month => month.IsSelected = false);
        view.IsSelected = true;
    }
}
