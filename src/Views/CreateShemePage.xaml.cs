/*
 * Popup that passes a completion source to its view model and completes it with false when
 * dismissed by back button or background tap, so the awaiting caller sees a cancel.
 */
using Mopups.Pages;
using WorkCalendar.Resources.Strings;
using WorkCalendar.ViewModels;

namespace WorkCalendar.Views;

public partial class CreateShemePage : PopupPage
{
	public CreateSchemeViewModel ViewModel => BindingContext as CreateSchemeViewModel;

	public CreateShemePage(TaskCompletionSource<bool> taskCompletion)
	{
		InitializeComponent();
		// ViewModel is null unless the binding context is a CreateSchemeViewModel by this point.
		ViewModel.SetupToken(taskCompletion);
	}

    protected override bool OnBackButtonPressed()
    {
        // TrySetResult does nothing if the result is already set, so a dismissal cannot override
        // an earlier outcome.
        ViewModel.TaskCompletion.TrySetResult(false);
        return base.OnBackButtonPressed();
    }

    protected override bool OnBackgroundClicked()
    {
        ViewModel.TaskCompletion.TrySetResult(false);
        return base.OnBackgroundClicked();
    }
}
