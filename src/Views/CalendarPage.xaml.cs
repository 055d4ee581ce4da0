using System.Threading.Tasks;
using WorkCalendar.Controls;
using WorkCalendar.ViewModels;

namespace WorkCalendar.Views;

public partial class CalendarPage : ContentPage
{
	public CalendarViewModel ViewModel => BindingContext as CalendarViewModel;

	private bool _isSetUp;

	public CalendarPage()
	{
		InitializeComponent();
		BindingContext = new CalendarViewModel();
	}

	protected override void OnAppearing()
	{
		base.OnAppearing();

		// Set-up runs only once: _isSetUp is set before its first await, so a second appearing
		// cannot start another build. A later appearing, such as the return from Settings, redraws
		// the month from the store.
		if (!_isSetUp)
			GenerateCalendarUI().ConfigureAwait(false);
		else
			ViewModel.UpdateCalendars();
	}

	private async Task GenerateCalendarUI()
	{
		_isSetUp = true;
		await ViewModel.Initialize();

		// The Scheduler is built off the main thread, but adding it to the grid must happen on it.
		await Task.Run(async () =>
		{
			var calendar = new Scheduler
			{
				BindingContext = ViewModel,
				SwipeLeftCommand = ViewModel.LeftCommand,
				SwipeRightCommand = ViewModel.RightCommand,
				TappedCommand = ViewModel.ItemTappedCommand
			};

			await MainThread.InvokeOnMainThreadAsync(() =>
			{
				// Row 2 is the first of the six star rows under the weekday header, so span 6 rows
				// and 7 columns to fill the day area.
				grid.Add(calendar, 0, 2);

				grid.SetRowSpan(calendar, 6);
				grid.SetColumnSpan(calendar, 7);
			});
		});

		ViewModel.IsLoading = false;
	}

	private void OnSwiped(object sender, SwipedEventArgs e)
	{
		if (ViewModel != null)
		{
			if (e.Direction == SwipeDirection.Left && ViewModel.LeftCommand.CanExecute(sender))
			{
				ViewModel.LeftCommand.Execute(sender);
			}
			if (e.Direction == SwipeDirection.Right && ViewModel.RightCommand.CanExecute(sender))
			{
				ViewModel.RightCommand.Execute(sender);
			}
		}
	}
}
