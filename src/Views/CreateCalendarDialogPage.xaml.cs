/*
 * Shows a popup dialog that edits a CalendarItem's title, base date and work scheme, and returns
 * the result through a TaskCompletionSource that the caller supplies. The constructor copies the
 * item's values into bindable properties, which the page binds to itself. It then checks the
 * matching radio button and reads the first stored settings record to decide whether the custom
 * scheme option is shown. OK writes the properties back into the same item and completes the task
 * with it; cancel, the back button and a background tap complete it with null. Editing the custom
 * scheme opens a second dialog and, if that dialog returns true, rereads the settings to refresh
 * the label.
 */
using System.Linq;
using Mopups.Pages;
using Mopups.Services;
using WorkCalendar.Enum;
using WorkCalendar.Models;
using WorkCalendar.Services;

namespace WorkCalendar.Views;

public partial class CreateCalendarDialogPage : PopupPage
{
    /// <summary>
    /// The caller awaits this task and receives either the edited item or null.
    /// </summary>
    TaskCompletionSource<CalendarItem> _taskCompletion;
    /// <summary>
    /// The caller's own instance, changed in place on OK, so the task returns this same object.
    /// </summary>
    CalendarItem _calendarItem;

    public static readonly BindableProperty NameProperty =
        BindableProperty.Create(nameof(Name), typeof(string), typeof(CreateCalendarDialogPage), string.Empty,
                                defaultBindingMode: BindingMode.OneWay);

    public static readonly BindableProperty DateProperty =
        BindableProperty.Create(nameof(Date), typeof(DateTime), typeof(CreateCalendarDialogPage), null,
                                defaultBindingMode: BindingMode.OneWay);

    public static readonly BindableProperty WorkShemeProperty =
        BindableProperty.Create(nameof(WorkSheme), typeof(int), typeof(CreateCalendarDialogPage), null,
                                defaultBindingMode: BindingMode.OneWay);

    public static readonly BindableProperty CustomNameProperty =
        BindableProperty.Create(nameof(CustomName), typeof(string), typeof(CreateCalendarDialogPage), string.Empty,
                                defaultBindingMode: BindingMode.OneWay);

    public static readonly BindableProperty CustomSchemeVisibleProperty =
        BindableProperty.Create(nameof(CustomSchemeVisible), typeof(bool), typeof(CreateCalendarDialogPage), false,
                                defaultBindingMode: BindingMode.OneWay);


    public CreateCalendarDialogPage(TaskCompletionSource<CalendarItem> taskCompletion, CalendarItem calendarItem)
	{
		InitializeComponent();

        // Binding to the page itself lets the XAML bind directly to the bindable properties
        // declared here.
        BindingContext = this;

        _taskCompletion = taskCompletion;
        _calendarItem = calendarItem;

        Name = calendarItem.Title;
        WorkSheme = calendarItem.WorkScheme;
        // Must run after InitializeComponent, because it sets IsChecked on the named radio buttons
        // created there.
        SetupWorkSheme();

        // A BaseYear of zero marks an item with no stored base date, so Date is left at its
        // default.
        if (calendarItem.BaseYear != 0)
        {
            Date = new DateTime(
                calendarItem.BaseYear, calendarItem.BaseMonth, calendarItem.BaseDay);
        }

        var baseSettings = DataStore.Instance.GetItems<SettingsModel>().FirstOrDefault();

        CustomSchemeVisible = baseSettings.HasCustomWorkSheme;
        if (CustomSchemeVisible)
        {
            // Shows the custom scheme as working days and rest days; for example, 4 and 2 give "4
            // : 2".
            CustomName = $"{baseSettings.CustomWorkingDays} : {baseSettings.CustomRestDays}";
        }
    }

    public string Name
    {
        get => (string)GetValue(NameProperty);

        set => SetValue(NameProperty, value);
    }

    public DateTime Date
    {
        get => (DateTime)GetValue(DateProperty);

        set => SetValue(DateProperty, value);
    }

    public int WorkSheme
    {
        get => (int)GetValue(WorkShemeProperty);

        set => SetValue(WorkShemeProperty, value);
    }

    public string CustomName
    {
        get => (string)GetValue(CustomNameProperty);

        set => SetValue(CustomNameProperty, value);
    }

    public bool CustomSchemeVisible
    {
        get => (bool)GetValue(CustomSchemeVisibleProperty);

        set => SetValue(CustomSchemeVisibleProperty, value);
    }

    protected override bool OnBackButtonPressed()
    {
        // TrySetResult does not throw if the task has already been completed.
        _taskCompletion.TrySetResult(null);

        return base.OnBackButtonPressed();
    }

    protected override bool OnBackgroundClicked()
    {
        _taskCompletion.TrySetResult(null);

        return base.OnBackgroundClicked();
    }

    /// <summary>
    /// Copies the bound values back into the item, splitting Date into separate day, month and year
    /// integers.
    /// </summary>
    void OkButtonClicked(object sender, EventArgs e)
    {
        _calendarItem.Title = Name;
        _calendarItem.WorkScheme = WorkSheme;

        _calendarItem.BaseDay = Date.Day;
        _calendarItem.BaseMonth = Date.Month;
        _calendarItem.BaseYear = Date.Year;

        _taskCompletion.SetResult(_calendarItem);

        // The pop is not awaited; the result is set before the popup closes, so the awaiting
        // caller can continue on its own.
        MopupService.Instance.PopAsync().ConfigureAwait(false);
    }

    void CancelButtonClicked(object sender, EventArgs e)
    {
        _taskCompletion.TrySetResult(null);

        MopupService.Instance.PopAsync().ConfigureAwait(false);
    }

    void ShemeCheckedChanged(object sender, CheckedChangedEventArgs e)
    {
        // The radio button's Value is expected to be a numeric string index; the indices 0 to 4
        // map to the enum values below, and any other value leaves WorkSheme unchanged.
        if (int.TryParse((sender as RadioButton).Value as string, out var sheme))
        {
            switch (sheme)
            {
                case 0:
                    WorkSheme = (int)WorkScheme.ThreeByThree;
                    break;

                case 1:
                    WorkSheme = (int)WorkScheme.TwoByTwo;
                    break;

                case 2:
                    WorkSheme = (int)WorkScheme.OneByThree;
                    break;

                case 3:
                    WorkSheme = (int)WorkScheme.DayNight48;
                    break;

                case 4:
                    WorkSheme = (int)WorkScheme.Custom;
                    break;
            }
        }
    }

    /// <summary>
    /// Does the reverse of ShemeCheckedChanged by mapping the stored enum value to its named radio
    /// button; a value that matches no case leaves every button as it is.
    /// </summary>
    void SetupWorkSheme()
    {
        switch(WorkSheme)
        {
            case (int)WorkScheme.ThreeByThree:
                threeByThree.IsChecked = true;
                break;

            case (int)WorkScheme.TwoByTwo:
                twoByTwo.IsChecked = true;
                break;

            case (int)WorkScheme.DayNight48:
                dayNight.IsChecked = true;
                break;

            case (int)WorkScheme.OneByThree:
                oneByThree.IsChecked = true;
                break;

            case (int)WorkScheme.Custom:
                custom.IsChecked = true;
                break;
        }
    }

    void EditButtonClicked(object sender, EventArgs e)
    {
        // A void event handler cannot await, so the edit task is started and not awaited.
        DoEditAsync().ConfigureAwait(false);
    }

    async Task DoEditAsync()
    {
        // Settings are reread only when the scheme dialog returns true; otherwise visibility and
        // label stay unchanged.
        if (await DialogService.Instance.ShowCreateSchemeAsync())
        {
            var baseSettings = DataStore.Instance.GetItems<SettingsModel>().FirstOrDefault();

            // Repeats the constructor's refresh; when no custom scheme exists, CustomName keeps
            // its old text but is hidden.
            CustomSchemeVisible = baseSettings.HasCustomWorkSheme;
            if (CustomSchemeVisible)
            {
                CustomName = $"{baseSettings.CustomWorkingDays} : {baseSettings.CustomRestDays}";
            }
        }
    }
}
