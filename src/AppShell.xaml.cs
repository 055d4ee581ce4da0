/*
 * The app's Shell, with SettingsPage registered as a route navigable by name.
 */
using WorkCalendar.Views;

namespace WorkCalendar;

public partial class AppShell : Shell
{
    public AppShell()
    {
        InitializeComponent();
        Routing.RegisterRoute(nameof(SettingsPage), typeof(SettingsPage));
    }
}
