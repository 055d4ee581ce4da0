/*
 * Backs a popup menu that lists the stored calendar items and offers commands to add, edit,
 * delete, select and close. Each change is persisted through DataStore, and CalendarItems is then
 * rebuilt from the store by assigning null and then a new collection. SetupToken must run before
 * CloseCommand, which completes the token with false and pops every popup.
 */
using Microsoft.AppCenter.Analytics;
using Microsoft.Maui.Controls;
using Mopups.Services;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using WorkCalendar.Models;
using WorkCalendar.Resources.Strings;
using WorkCalendar.Services;

namespace WorkCalendar.ViewModels
{
    public class SideMenuViewModel : BaseViewModel
    {
        public TaskCompletionSource<bool> TaskCompletion { get; private set; }

        public SideMenuViewModel()
        {
            CloseCommand = new Command(DoCloseCommand);
            EditCommand = new Command<CalendarItem>(DoEditCommand);
            DeleteCommand = new Command<CalendarItem>(DoDeleteCommand);
            AddCalendarCommand = new Command(DoAddCalendarCommand);
            SelectCalendarCommand = new Command<CalendarItem>(DoSelectCalendarCommand);

            SettingsModel = DataStore.Instance.GetItems<SettingsModel>().FirstOrDefault();
            CalendarItems = new ObservableCollection<CalendarItem>(DataStore.Instance.GetItems<CalendarItem>());

            Analytics.TrackEvent(nameof(SideMenuViewModel));
        }

        public Command CloseCommand { get; }
        public Command EditCommand { get; }
        public Command DeleteCommand { get; }
        public Command AddCalendarCommand { get; }
        public Command SelectCalendarCommand { get; }

        private void DoCloseCommand()
        {
            Analytics.TrackEvent($"{nameof(SideMenuViewModel)} {nameof(DoCloseCommand)}");

            // TrySetResult does not throw if the token was already completed.
            TaskCompletion.TrySetResult(false);

            MopupService.Instance.PopAllAsync();
        }
        internal void SetupToken(TaskCompletionSource<bool> taskCompletion)
        {
            TaskCompletion = taskCompletion;
        }

        private async void DoDeleteCommand(CalendarItem item)
        {
            Analytics.TrackEvent($"{nameof(SideMenuViewModel)} {nameof(DoDeleteCommand)}");

            var response = await DialogService.Instance.ShowAskDialogAsync(Strings.Alert, Strings.DeleteCalendar);
            if (response.Success)
            {
                // When the selected calendar is deleted, the first unselected one is marked
                // selected and saved. If none exists, no calendar stays selected.
                if (item.IsSelected)
                {
                    var newItem = CalendarItems.FirstOrDefault(i => !i.IsSelected);
                    if (newItem != null)
                    {
                        newItem.IsSelected = true;
                        DoSelectCalendarCommand(newItem);
                    }
                }

                DataStore.Instance.DeleteItem(item);
                // Assigning null before the fresh collection makes the bound list redraw even when
                // the new contents compare equal.
                CalendarItems = null;
                CalendarItems = new ObservableCollection<CalendarItem>(DataStore.Instance.GetItems<CalendarItem>());
            }
        }
        private async void DoEditCommand(CalendarItem item)
        {
            Analytics.TrackEvent($"{nameof(SideMenuViewModel)} {nameof(DoEditCommand)}");

            // A null result means the dialog was dismissed without changes, so nothing is saved.
            var updateItem = await DialogService.Instance.ShowCreateCalendarAsync(item);
            if (updateItem != null)
            {
                DataStore.Instance.SaveItem(updateItem);
                CalendarItems = null;
                CalendarItems = new ObservableCollection<CalendarItem>(DataStore.Instance.GetItems<CalendarItem>());
            }
        }
        private async void DoAddCalendarCommand(object obj)
        {
            Analytics.TrackEvent($"{nameof(SideMenuViewModel)} {nameof(DoAddCalendarCommand)}");

            // The check allows an add while there are up to five items, so the list can reach six:
            // a count of 5 proceeds, and a count of 6 does nothing.
            if (CalendarItems.Count <= 5)
            {
                // The first calendar ever created starts selected, and its base date is today.
                var item = new CalendarItem { Title = Strings.New, BaseDay = DateTime.Today.Day, BaseMonth = DateTime.Today.Month, BaseYear = DateTime.Today.Year, IsSelected = CalendarItems.Count == 0 };

                var calendarItem = await DialogService.Instance.ShowCreateCalendarAsync(item);
                if (calendarItem != null)
                {
                    DataStore.Instance.SaveItem(calendarItem);
                    CalendarItems = null;
                    CalendarItems = new ObservableCollection<CalendarItem>(DataStore.Instance.GetItems<CalendarItem>());

                    // The item is saved a second time, here through the select path.
                    DoSelectCalendarCommand(calendarItem);
                }
            }
        }
        /// <summary>
        /// Only persists the item as passed; it does not change IsSelected on this or any other
        /// item, so callers set the flag first. A null item is ignored.
        /// </summary>
        private void DoSelectCalendarCommand(CalendarItem item)
        {
            Analytics.TrackEvent($"{nameof(SideMenuViewModel)} {nameof(DoSelectCalendarCommand)}");

            if (item == null)
            {
                return;
            }

            DataStore.Instance.SaveItem(item);
        }

        /// <summary>
        /// Reloads CalendarItems from the store; setting null first makes the list redraw even
        /// when the items are the same.
        /// </summary>
        public void UpdateDataSource()
        {
            CalendarItems = null;
            CalendarItems = new ObservableCollection<CalendarItem>(DataStore.Instance.GetItems<CalendarItem>());
        }
    }
}
