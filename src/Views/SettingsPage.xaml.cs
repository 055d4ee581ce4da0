/*
 * Mirrors a switch onto the view model's SettingsModel: the model is cached whenever a
 * SettingsViewModel becomes the binding context, toggles write straight into it, and saving passes
 * it to the save command before popping the page.
 */
using WorkCalendar.ViewModels;
using WorkCalendar.Models;

namespace WorkCalendar.Views;

public partial class SettingsPage : ContentPage
{
    private SettingsModel? _settings;
    public SettingsPage()
	{
		InitializeComponent();
        singleSelect.Toggled += SwitchToggled;

		if (BindingContext is SettingsViewModel viewModel)
        {
            _settings = viewModel.SettingsModel;

            if (singleSelect != null)
            {
                singleSelect.IsToggled = _settings.SingleSelect;
            }
        }
	}


    private async void SaveButtonClicked(object sender, EventArgs e)
    {
        if (BindingContext is SettingsViewModel viewModel)
        {
            // The command receives the same instance the switch has been editing, so every toggle
            // is already in the model before the save runs.
            viewModel.SaveCommand?.Execute(_settings);
        }

        await Navigation.PopAsync();
    }

    protected override void OnBindingContextChanged()
    {
        base.OnBindingContextChanged();

        if (BindingContext is SettingsViewModel viewModel)
        {
            _settings = viewModel.SettingsModel;

            if (singleSelect != null)
            {
                singleSelect.IsToggled = _settings.SingleSelect;
            }
        }
    }

    private void SwitchToggled(object sender, ToggledEventArgs e)
    {
        _settings.SingleSelect = e.Value;
    }


}
