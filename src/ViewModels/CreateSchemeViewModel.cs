/*
 * Edits the custom working-day and rest-day counts kept in the first stored SettingsModel record,
 * and reports the outcome through a TaskCompletionSource handed in by the caller. The constructor
 * expects that record to exist and copies its counts into the bound properties. SetupToken must be
 * called before either command runs, because both commands complete that source. Save writes the
 * counts back to the store and completes with true, Close completes with false, and both then pop
 * the popup.
 */
using Microsoft.AppCenter.Analytics;
using Microsoft.Maui.Controls;
using Mopups.Services;
using System.Linq;
using System.Threading.Tasks;
using WorkCalendar.Models;
using WorkCalendar.Services;

namespace WorkCalendar.ViewModels
{
    public class CreateSchemeViewModel : BaseViewModel
    {
        private int _workDaysCount;
        private int _restDaysCount;

        public TaskCompletionSource<bool> TaskCompletion { get; private set; }

        public CreateSchemeViewModel()
        {
            SettingsModel = DataStore.Instance.GetItems<SettingsModel>().FirstOrDefault();
            WorkDaysCount = SettingsModel.CustomWorkingDays;
            RestDaysCount = SettingsModel.CustomRestDays;

            CloseCommand = new Command(DoCloseCommand);
            SaveCommand = new Command(DoSaveCommand);

            Analytics.TrackEvent(nameof(CreateSchemeViewModel));
        }

        /// <summary>
        /// False when either count is zero, so 4 work days with 0 rest days is invalid; both
        /// setters raise a change for IsValid so bound controls re-evaluate it.
        /// </summary>
        public bool IsValid => WorkDaysCount != 0 && RestDaysCount != 0;

        public int WorkDaysCount
        {
            get => _workDaysCount;
            set
            {
                SetProperty(ref _workDaysCount, value);
                OnPropertyChanged(nameof(IsValid));
            }
        }
        public int RestDaysCount
        {
            get => _restDaysCount;
            set
            {
                SetProperty(ref _restDaysCount, value);
                OnPropertyChanged(nameof(IsValid));
            }
        }

        public Command CloseCommand { get; }
        public Command SaveCommand { get; }

        private void DoCloseCommand()
        {
            Analytics.TrackEvent($"{nameof(CreateSchemeViewModel)} {nameof(DoCloseCommand)}");

            // TrySetResult does not throw if the source was already completed, for example by an
            // earlier Save.
            TaskCompletion.TrySetResult(false);

            MopupService.Instance.PopAsync();
        }
        internal void SetupToken(TaskCompletionSource<bool> taskCompletion)
        {
            TaskCompletion = taskCompletion;
        }

        private async void DoSaveCommand(object obj)
        {
            Analytics.TrackEvent($"{nameof(CreateSchemeViewModel)} {nameof(DoSaveCommand)}");

            // The backing fields hold the same values as WorkDaysCount and RestDaysCount.
            SettingsModel.CustomWorkingDays = _workDaysCount;
            SettingsModel.CustomRestDays = _restDaysCount;
            DataStore.Instance.SaveItem(SettingsModel);

            TaskCompletion.TrySetResult(true);

            await MopupService.Instance.PopAsync();
        }

    }
}
