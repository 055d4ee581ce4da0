/*
 * Shows a side menu popup that slides in from the left, where the user picks which calendars are
 * selected. It hands its result back through a TaskCompletionSource held by SideMenuViewModel.
 * Callers supply that source either to the three-argument constructor or to Setup after the
 * parameterless one. Either way the title and subtitle are set and a left move animation is
 * attached. Closing by the back button or a background tap completes it with false, while
 * CalendarChecked keeps the stored selection in line with the settings' single- or multi-select
 * mode.
 */
using Microsoft.Maui.Controls.Xaml;
using Mopups.Animations;
using Mopups.Enums;
using Mopups.Pages;
using WorkCalendar.Models;
using WorkCalendar.Services;
using WorkCalendar.ViewModels;

namespace WorkCalendar.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class SideMenuPage : PopupPage
{
    /// <summary>
    /// Two-way bindable title shown by the popup, empty by default.
    /// </summary>
    public static readonly BindableProperty DialogTitleProperty =
        BindableProperty.Create(nameof(DialogTitle), typeof(string), typeof(DialogPage), string.Empty, BindingMode.TwoWay);

    public static readonly BindableProperty DialogSubTitleProperty =
        BindableProperty.Create(nameof(DialogSubTitle), typeof(string), typeof(DialogPage), string.Empty, BindingMode.TwoWay);
    public SideMenuViewModel ViewModel => BindingContext as SideMenuViewModel;
    public SideMenuPage()
    {
        InitializeComponent();
        // Slides in and out on the left side, 100 ms each way.
        var animation = new MoveAnimation(MoveAnimationOptions.Left, MoveAnimationOptions.Left);
        animation.DurationIn = 100;
        animation.DurationOut = 100;
		Animation = animation;
    }

    public SideMenuPage(TaskCompletionSource<bool> taskCompletion, string title, string subTitle)
    {
        InitializeComponent();
        DialogTitle = title;
        DialogSubTitle = subTitle;
        // ViewModel is the BindingContext cast to SideMenuViewModel, so a different or missing
        // context makes this call throw.
        ViewModel.SetupToken(taskCompletion);

        var animation = new MoveAnimation(MoveAnimationOptions.Left, MoveAnimationOptions.Left);
        animation.DurationIn = 100;
        Animation = animation;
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

    protected override bool OnBackButtonPressed()
    {
        // TrySetResult does not throw if the source has already been completed, so a later
        // dismissal cannot fail.
        ViewModel.TaskCompletion.TrySetResult(false);
        return base.OnBackButtonPressed();
    }

    protected override bool OnBackgroundClicked()
    {
        ViewModel.TaskCompletion.TrySetResult(false);
        return base.OnBackgroundClicked();
    }

    protected override void OnAppearingAnimationEnd()
    {
        base.OnAppearingAnimationEnd();
        // Dims the backdrop to half opacity only once the slide-in has ended, and clears it as the
        // slide-out starts.
        shadowBox.FadeTo(0.5, 100);
    }

    protected override void OnDisappearingAnimationBegin()
    {
        base.OnDisappearingAnimationBegin();
        shadowBox.FadeTo(0, 100);
    }

    /// <summary>
    /// Does the same setup as the three-argument constructor, for a page built without arguments.
    /// </summary>
    public void Setup(TaskCompletionSource<bool> taskCompletion, string title, string subTitle)
    {
        DialogTitle = title;
        DialogSubTitle = subTitle;
        ViewModel.SetupToken(taskCompletion);
        
        var animation = new MoveAnimation(MoveAnimationOptions.Left, MoveAnimationOptions.Left);
        animation.DurationIn = 100;
        Animation = animation;
    }

    void CalendarChecked(object sender, CheckedChangedEventArgs e)
    {
        // Reads the selection as it is in the store, before this box's change is applied by the
        // command.
        var selectedCalendars = DataStore.Instance.GetItems<CalendarItem>().FindAll(i => i.IsSelected);
        var settings = DataStore.Instance.GetItems<SettingsModel>().FirstOrDefault();

        var view = sender as CheckBox;
        var context = view.BindingContext as CalendarItem;
        // A reload clears the old rows' calendars, which unchecks their boxes: such a box stands
        // for no calendar any more.
        if (context == null)
        {
            return;
        }

        if (settings.SingleSelect)
        {
            // Refuses to leave nothing selected by re-checking the box, which raises this handler
            // again.
            if (selectedCalendars.Count == 0 && !view.IsChecked)
            {
                view.IsChecked = true;
                return;
            }
            // A lone selected calendar whose state already matches this box means nothing changed,
            // for example after the re-check above.
            if (selectedCalendars.Count == 1 && selectedCalendars.First().IsSelected == view.IsChecked && selectedCalendars.First().Id == context.Id)
            {
                return;
            }

            // Single-select mode unselects every other calendar through the command, then applies
            // this one and refreshes.
            foreach (var c in selectedCalendars)
            {
                if (c.Id != context.Id)
                {
                    c.IsSelected = false;
                    ViewModel.SelectCalendarCommand.Execute(c);
                }
            }
            ViewModel.SelectCalendarCommand.Execute(context);
            ViewModel.UpdateDataSource();
            return;
        }

        if (selectedCalendars.Count == 0 && !view.IsChecked)
        {
            view.IsChecked = true;
            return;
        }

        if (selectedCalendars.Count <= 2)
        {
            ViewModel.SelectCalendarCommand.Execute(context);
            return;
        }

        if (selectedCalendars.Count > 2)
        {
            // Suppose A, B and C are selected and D's box changes. FindLast gives C, which is
            // unselected and sent through the command before D is.
            var calendar = selectedCalendars.FindLast(item => item.Id != context.Id);
            calendar.IsSelected = false;
            ViewModel.SelectCalendarCommand.Execute(calendar);
            ViewModel.SelectCalendarCommand.Execute(context);
            ViewModel.UpdateDataSource();
        }
    }
}
