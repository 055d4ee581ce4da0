/*
 * Backs the settings screen. It loads the single SettingsModel record, or creates one, fills in
 * default colours, and exposes commands for colours, selection mode, rating, sharing and the
 * custom work scheme. Picking a colour only changes WorkDayColor or DayOffColor; the choice
 * reaches the store when SaveCommand runs. Editing the scheme goes through the create-scheme
 * dialog and reloads settings from the store on success, while delete zeroes the counts. After
 * each scheme change, CustomSchemeVisible and CustomName are recomputed from HasCustomWorkSheme.
 */
using Microsoft.AppCenter.Analytics;
using Microsoft.Maui;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Plugin.StoreReview;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using WorkCalendar.Extensions;
using WorkCalendar.Models;
using WorkCalendar.Resources.Strings;
using WorkCalendar.Services;

namespace WorkCalendar.ViewModels
{
    public class SettingsViewModel : BaseViewModel
    {
        private bool _customSchemeVisible;
        private string _customName;
        private string _workDayColor;
        private string _dayOffColor;

        public SettingsViewModel()
        {
            Title = Strings.Settings;

            SaveCommand = new Command<SettingsModel>(DoSaveCommand);
            // These handlers return Task, so they are wrapped in async lambdas to fit the Command
            // constructor.
            RateCommand = new Command(async (obj) => await DoRateCommand(obj));
            ShareCommand = new Command(DoShareCommand);
            SelectWorkColorCommand = new Command(DoSelectWorkColorCommand);
            SelectDayOffColorCommand = new Command(DoSelectDayOffColorCommand);
            DeleteCommand = new Command(DoDeleteCommand);
            SchemeEditCommand = new Command(async (obj) => await DoEditAsync());

            SettingsModel = DataStore.Instance.GetItems<SettingsModel>().FirstOrDefault();
            // No settings record exists yet, so one is created with the default colours and
            // persisted at once.
            if (SettingsModel == null)
            {
                SettingsModel = new SettingsModel { WorkDayColor = "#ff827717", DayOffColor = "#ffbf360c" };
                DataStore.Instance.SaveItem(SettingsModel);
            }

            // Only WorkDayColor is checked, and when it is empty both colours are reset,
            // overwriting any stored DayOffColor.
            if (string.IsNullOrEmpty(SettingsModel.WorkDayColor))
            {
                SettingsModel.WorkDayColor = "#ff827717";
                SettingsModel.DayOffColor = "#ffbf360c";
                DataStore.Instance.SaveItem(SettingsModel);
            }

            CalendarItems = new ObservableCollection<CalendarItem>(DataStore.Instance.GetItems<CalendarItem>());

            WorkDayColor = SettingsModel.WorkDayColor;
            DayOffColor = SettingsModel.DayOffColor;

            // CustomName is only set when a scheme exists; 4 working and 3 rest days give "4 : 3".
            CustomSchemeVisible = SettingsModel.HasCustomWorkSheme;
            if (CustomSchemeVisible)
            {
                CustomName = $"{SettingsModel.CustomWorkingDays} : {SettingsModel.CustomRestDays}";
            }
        }

        public bool CustomSchemeVisible
        {
            get => _customSchemeVisible;
            set => SetProperty(ref _customSchemeVisible, value);
        }
        public string CustomName
        {
            get => _customName;
            set => SetProperty(ref _customName, value);
        }

        public Command<SettingsModel> SaveCommand { get; }
        public Command RateCommand { get; }
        public Command ShareCommand { get; }
        public Command SelectWorkColorCommand { get; }
        public Command SelectDayOffColorCommand { get; }
        public Command DeleteCommand { get; }
        public Command SchemeEditCommand { get; }

        /// <summary>
        /// Derived from the hex string; the WorkDayColor setter raises a change for this property
        /// so the swatch redraws.
        /// </summary>
        public Color WorkDayColorValue => Color.FromHex(WorkDayColor);
        public string WorkDayColor { get => _workDayColor; set { SetProperty(ref _workDayColor, value); OnPropertyChanged(nameof(WorkDayColorValue)); } }

        public Color DayOffColorValue => Color.FromHex(DayOffColor);
        public string DayOffColor { get => _dayOffColor; set { SetProperty(ref _dayOffColor, value); OnPropertyChanged(nameof(DayOffColorValue)); } }

        /// <summary>
        /// The version followed by the build in parentheses, with no space between them.
        /// </summary>
        public string Version => VersionTracking.CurrentVersion + "(" + VersionTracking.CurrentBuild + ")";

        /// <summary>
        /// SingleSelect comes from the argument, while the colours come from this view model's
        /// pending properties.
        /// </summary>
        private void DoSaveCommand(SettingsModel model)
        {
            Analytics.TrackEvent($"{nameof(SettingsViewModel)} {nameof(DoSaveCommand)}");

            SettingsModel.SingleSelect = model.SingleSelect;

            SettingsModel.WorkDayColor = WorkDayColor;
            SettingsModel.DayOffColor = DayOffColor;

            DataStore.Instance.SaveItem(SettingsModel);

            // When switching to single selection, trim extra selected calendars: every one after
            // the first is cleared, so only the first stays selected.
            if (SettingsModel.SingleSelect)
            {
                var items = CalendarItems.Where(item => item.IsSelected);
                if (items.Count() > 1)
                {
                    // ToList snapshots the lazy Where before IsSelected is cleared; otherwise
                    // clearing would change what the filtered query yields while it is being
                    // enumerated. Count() above runs the query a separate time.
                    foreach (var item in items.Skip(1).ToList())
                    {
                        item.IsSelected = false;
                        DataStore.Instance.SaveItem(item);
                    }
                }
            }
        }

        private async Task DoRateCommand(object obj)
        {
            Analytics.TrackEvent($"{nameof(SettingsViewModel)} {nameof(DoRateCommand)}");

            await CrossStoreReview.Current.RequestReview(false);
        }

        private async void DoShareCommand(object obj)
        {
            Analytics.TrackEvent($"{nameof(SettingsViewModel)} {nameof(DoShareCommand)}");

            // Shares a fixed store link through the platform share sheet.
            await ShareUriAsync("https://play.google.com/store/apps/details?id=com.telnovia.workcalendar");
        }

        public async Task ShareUriAsync(string uri)
        {
            await Share.RequestAsync(new ShareTextRequest
            {
                Uri = uri,
                Title = Strings.ShareLink
            });
        }

        private async void DoSelectDayOffColorCommand()
        {
            Analytics.TrackEvent($"{nameof(SettingsViewModel)} {nameof(DoSelectDayOffColorCommand)}");

            // The dialog starts from the stored colour, not from the unsaved DayOffColor, so a
            // second pick before saving opens on the saved value.
            var color = await DialogService.Instance.ShowColorDialogAsync(Color.FromArgb(SettingsModel.DayOffColor), Color.FromArgb(SettingsModel.WorkDayColor), Strings.ChooseDayOffColor.ToUpper());
            // A Transparent result is ignored, which leaves the current colour unchanged.
            if (color != KnownColor.Transparent)
            {
                DayOffColor = color.GetHexString();
            }
        }
        private async void DoSelectWorkColorCommand()
        {
            Analytics.TrackEvent($"{nameof(SettingsViewModel)} {nameof(DoSelectWorkColorCommand)}");

            var color = await DialogService.Instance.ShowColorDialogAsync(Color.FromArgb(SettingsModel.WorkDayColor), Color.FromArgb(SettingsModel.DayOffColor), Strings.ChooseWorkDayColor.ToUpper());
            if (color != KnownColor.Transparent)
            {
                WorkDayColor = color.GetHexString();
            }
        }

        private async Task DoEditAsync()
        {
            Analytics.TrackEvent($"{nameof(SettingsViewModel)} {nameof(DoEditAsync)}");

            // The create-scheme dialog saves its own copy of the settings record, so on success
            // this instance is replaced by a fresh read; keeping the old instance would overwrite
            // the new counts on the next save.
            var success = await DialogService.Instance.ShowCreateSchemeAsync();
            if (success)
            {
                SettingsModel = DataStore.Instance.GetItems<SettingsModel>().FirstOrDefault();

                CustomSchemeVisible = SettingsModel.HasCustomWorkSheme;
                if (CustomSchemeVisible)
                {
                    CustomName = $"{SettingsModel.CustomWorkingDays} : {SettingsModel.CustomRestDays}";
                }
            }
        }

        private void DoDeleteCommand(object obj)
        {
            Analytics.TrackEvent($"{nameof(SettingsViewModel)} {nameof(DoDeleteCommand)}");

            // Zeroing both counts removes the scheme. Visibility is recomputed from
            // HasCustomWorkSheme, and CustomName keeps its old text while it is hidden.
            SettingsModel.CustomWorkingDays = 0;
            SettingsModel.CustomRestDays = 0;
            DataStore.Instance.SaveItem(SettingsModel);

            CustomSchemeVisible = SettingsModel.HasCustomWorkSheme;
            if (CustomSchemeVisible)
            {
                CustomName = $"{SettingsModel.CustomWorkingDays} : {SettingsModel.CustomRestDays}";
            }
        }
    }
}
