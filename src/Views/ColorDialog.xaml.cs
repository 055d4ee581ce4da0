/*
 * Shows a popup of selectable colors and reports the user's choice through a caller-supplied
 * TaskCompletionSource. The constructor marks the preselected and disabled entries in a lazily
 * built color list, and tapping an entry moves the single selection unless that entry is disabled.
 * OK completes the task with the selected color, while back, background tap and Cancel complete it
 * with Transparent; TrySetResult keeps only the first result.
 */
using Mopups.Pages;
using Mopups.Services;
using WorkCalendar.Helpers;
using WorkCalendar.Models;
using WorkCalendar.Resources.Strings;

namespace WorkCalendar.Views;

[XamlCompilation (XamlCompilationOptions.Compile)]
public partial class ColorDialog : PopupPage
{
	TaskCompletionSource<Color> _taskCompletion;
    private List<ColorModel> _colors;

    public ColorDialog(TaskCompletionSource<Color> taskCompletion, Color selectedColor, Color disabledColor, string title)
	{
		InitializeComponent();
        BindingContext = this;
        
        _taskCompletion = taskCompletion;
		Title = title;

		Colors.FirstOrDefault(c => c.Color.ToString() == selectedColor.ToString()).IsSelected = true;
		Colors.FirstOrDefault(c => c.Color.ToString() == disabledColor.ToString()).Disabled = true;
    }

    public List<ColorModel> Colors
    {
        get
        {
            // The list is built once, on first access, so flags set in the constructor persist for
            // the later handlers.
            if (_colors == null)
            {
                _colors = [];

                foreach (var color in Constants.ColorStrings)
                    _colors.Add(new ColorModel(false, false, Color.FromHex(color)));
            }

            return _colors;
        }
    }

    protected override bool OnBackButtonPressed()
    {
        // Transparent is the result reported for a dismissal.
        _taskCompletion.TrySetResult(KnownColor.Transparent);
        return base.OnBackButtonPressed();
    }

    protected override bool OnBackgroundClicked()
    {
        _taskCompletion.TrySetResult(KnownColor.Transparent);
        return base.OnBackgroundClicked();
    }

    private void OkButtonClicked(object sender, EventArgs e)
	{
        var selected = Colors.FirstOrDefault(c => c.IsSelected);
        _taskCompletion.TrySetResult(selected.Color);
        MopupService.Instance.PopAsync();
    }

	private void CancelButtonClicked(object sender, EventArgs e)
	{
        _taskCompletion.TrySetResult(KnownColor.Transparent);
        MopupService.Instance.PopAsync();
    }

	private void SelectColorEventHandler(object sender, EventArgs e)
	{
		var colorModel = (sender as StackLayout).BindingContext as ColorModel;

		// Taps on disabled entries are ignored, leaving the current selection as it was.
		if (!Colors.FirstOrDefault(c => c.Color == colorModel.Color).Disabled)
		{
			// Clearing every flag first keeps exactly one entry selected.
			Colors.ForEach(c => c.IsSelected = false);
			Colors.FirstOrDefault(c => c.Color == colorModel.Color).IsSelected = true;
        }
    }
}
