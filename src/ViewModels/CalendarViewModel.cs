/*
 * Shows one month as a fixed grid of six seven-day rows and marks each day as a work day or a rest
 * day for up to two selected calendars, each following its own repeating work scheme. The
 * displayed month lives in CurrentYear and CurrentMonth. Every navigation path (today, left,
 * right, date picker, SomeDate) updates these and then calls GenerateData, which rebuilds the six
 * week collections and passes them to UpdateUIModels. UpdateUIModels marks the days through
 * CalculateWorkScheme and CalculateDaysWorkScheme and then raises change notices for the week
 * properties. Calendars and settings come from DataStore and are reloaded by UpdateCalendars after
 * any dialog that may have changed them. Commands that open dialogs use IsBusy to ignore repeated
 * taps while a dialog is open.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using Microsoft.AppCenter.Analytics;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Storage;
using WorkCalendar.Enum;
using WorkCalendar.Extensions;
using WorkCalendar.Models;
using WorkCalendar.Services;

namespace WorkCalendar.ViewModels
{
    public class CalendarViewModel : BaseViewModel
    {
        public CalendarViewModel()
        {
            IsLoading = true;
            // Blocks the constructor until both storage permission status checks finish, before
            // anything is read from DataStore; the returned statuses are not used.
            RequestPermissionsAsync().GetAwaiter().GetResult();
            TodayCommand = new Command(DoTodayCommandAsync);
            LeftCommand = new Command(DoLeftCommandAsync);
            RightCommand = new Command(DoRightCommandAsync);
            ToggleMenuCommand = new Command(DoToggleMenuCommand);
            ItemTappedCommand = new Command<UIDaysModel>(DoItemTappedCommand);
            DatePickerCommand = new Command(DoDatePikerCommand);
            NavigateSettings = new AsyncRelayCommand(DoNavigateSettings);
            // The first stored settings row is used; when none exists, one with default work-day
            // and day-off colours is created and saved, so later code can read SettingsModel
            // without a null check.
            SettingsModel = DataStore.Instance.GetItems<SettingsModel>().FirstOrDefault();
            if (SettingsModel == null)
            {
                SettingsModel =  new SettingsModel
                {
                    WorkDayColor = "#ff827717",
                    DayOffColor = "#ffbf360c"
                };
                DataStore.Instance.SaveItem(SettingsModel);
            }
            // An existing settings row with no work-day colour gets both default colours,
            // overwriting any day-off colour it had, and is saved again.
            if (string.IsNullOrEmpty(SettingsModel.WorkDayColor))
            {
                SettingsModel.WorkDayColor = "#ff827717";
                SettingsModel.DayOffColor = "#ffbf360c";
                DataStore.Instance.SaveItem(SettingsModel);
            }
            // The calendars are loaded before the grid is built, so that it shows their days.
            CalendarItems = new ObservableCollection<CalendarItem>(DataStore.Instance.GetItems<CalendarItem>());
            SetCalendarsItems();
            // Running TodayCommand sets CurrentYear and CurrentMonth for the first time.
            // UpdateCalendars and the left, right and picker commands build a DateTime from these
            // values, so they need this step to have run.
            TodayCommand?.Execute(null);
        }

        /// <summary>
        /// Re-reads the localized weekday header and the calendar list on a worker thread; unlike
        /// UpdateCalendars, it does not rebuild the grid.
        /// </summary>
        public async Task Initialize()
        {
            Analytics.TrackEvent("CalendarViewModel Initialize");
            await Task.Run(() =>
            {
                SetupTheDaysOfWeek();
                this.CalendarItems = new ObservableCollection<CalendarItem>(DataStore.Instance.GetItems<CalendarItem>());
                SetCalendarsItems();
            });
        }
        
        public string AdUnitId
        {
            get
            {
                return "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX";
            }
        }
        
        #region Variables
        /// <summary>
        /// Moving anchor days for the two calendars. CalculateWorkScheme resets them from each
        /// calendar's base day, and CalculateDaysWorkScheme then advances them by reference while
        /// it walks the grid.
        /// </summary>
        private DayModel _primaryCalculateWorkDay;
        private DayModel _secondaryCalculateWorkDay;
        
        
        private int _currentYear;
        
        private bool _isLoading = true;
        
        private CalendarItem _primaryCalendarItem;
        
        private CalendarItem _secondaryCalendarItem;
        
        private DateTime _someDate;
        private MonthModel _currentMonth;
        
        private List<string> _daysOfWeek = new List<string>();
        
        private ObservableCollection<UIDaysModel> _firstWeek = new();

        private ObservableCollection<UIDaysModel> _secondWeek = new();

        private ObservableCollection<UIDaysModel> _thirdWeek = new();

        private ObservableCollection<UIDaysModel> _fourthWeek = new();

        private ObservableCollection<UIDaysModel> _fifthWeek = new();

        private ObservableCollection<UIDaysModel> _sixthWeek = new();

        #endregion
        
        #region Properties
       

        public bool IsLoading
        {
            get => _isLoading;

            set => SetProperty(ref _isLoading, value);
        }

        public int CurrentYear
        {
            get => _currentYear;
            set => SetProperty(ref _currentYear, value);
        }
        /// <summary>
        /// The setter also raises CalendarTitle, because the title is computed from this item and
        /// the secondary one.
        /// </summary>
        public CalendarItem PrimaryCalendarItem
        {
            get => _primaryCalendarItem;
            set
            {
                SetProperty(ref _primaryCalendarItem, value);
                OnPropertyChanged(nameof(CalendarTitle));
            }
        }
        
        public CalendarItem SecondaryCalendarItem
        {
            get => _secondaryCalendarItem;
            set
            {
                SetProperty(ref _secondaryCalendarItem, value);
                OnPropertyChanged(nameof(CalendarTitle));
            }
        }

        public string CalendarTitle
        {
            get
            {
                // With two calendars, the title joins both titles with a slash. With only a
                // primary, it is the primary's title. With neither, it is null.
                if (SecondaryCalendarItem != null)
                {
                    return $"{PrimaryCalendarItem?.Title}/{SecondaryCalendarItem?.Title}";
                }
                else
                {
                    return PrimaryCalendarItem?.Title;
                }
            }
        }
        /// <summary>
        /// Setting a date jumps the view to that date's month: it sets the year and month and then
        /// rebuilds the grid from the first of the month, ignoring the day part of the date.
        /// </summary>
        public DateTime SomeDate
        {
            get => _someDate;
            set
            {
                SetProperty(ref _someDate, value);
                var date = _someDate;
                CurrentYear = date.Year;
                CurrentMonth = new MonthModel
                {
                    MonthName = CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(date.Month),
                    Month = date.Month
                };
                var firstDayOfCurrentMonth = new DateTime(CurrentYear, CurrentMonth.Month, 1);
                GenerateData(firstDayOfCurrentMonth);
            }
        }

        public MonthModel CurrentMonth
        {
            get => _currentMonth;
            set => SetProperty(ref _currentMonth, value);
        }

        public List<string> DaysOfWeek
        {
            get => _daysOfWeek;
            set => SetProperty(ref _daysOfWeek, value);
        }

        public ObservableCollection<UIDaysModel> FirstWeek
        {
            get => _firstWeek;
            set => SetProperty(ref _firstWeek, value);
        }

        public ObservableCollection<UIDaysModel> SecondWeek
        {
            get => _secondWeek;
            set => SetProperty(ref _secondWeek, value);
        }

        public ObservableCollection<UIDaysModel> ThirdWeek
        {
            get => _thirdWeek;
            set => SetProperty(ref _thirdWeek, value);
        }

        public ObservableCollection<UIDaysModel> FourthWeek
        {
            get => _fourthWeek;
            set => SetProperty(ref _fourthWeek, value);
        }


        public ObservableCollection<UIDaysModel> FifthWeek
        {
            get => _fifthWeek;
            set => SetProperty(ref _fifthWeek, value);
        }

        public ObservableCollection<UIDaysModel> SixthWeek
        {
            get => _sixthWeek;
            set => SetProperty(ref _sixthWeek, value);
        }

        public Command TodayCommand { get; }
        
        public Command LeftCommand { get; }
        
        public Command RightCommand { get;  }
        
        public Command ToggleMenuCommand { get; }
        
        public Command<UIDaysModel> ItemTappedCommand { get; }
        
        public Command DatePickerCommand { get; }
        
        public AsyncRelayCommand NavigateSettings { get; }
        #endregion

        #region Methods

        /// <summary>
        /// Only checks the current status of storage read and write. Its results are discarded, so
        /// nothing here depends on whether access is granted.
        /// </summary>
        private async Task RequestPermissionsAsync()
        {
            await Permissions.CheckStatusAsync<Permissions.StorageRead>();
            await Permissions.CheckStatusAsync<Permissions.StorageWrite>();
        }

        /// <summary>
        /// Among the calendars marked IsSelected, the first in store order becomes primary and the
        /// second becomes secondary. Any further selected calendars are ignored, and with none
        /// selected both slots become null, which later shows an empty grid.
        /// </summary>
        private void SetCalendarsItems()
        {
            var result = CalendarItems.ToList().FindAll(item => item.IsSelected == true);
            if (result.Count >= 1)
            {
                PrimaryCalendarItem = result[0];
            }
            else
            {
                PrimaryCalendarItem = null;
            }

            if (result.Count >= 2)
            {
                SecondaryCalendarItem = result[1];
            }
            else
            {
                SecondaryCalendarItem = null;
            }
        }

        /// <summary>
        /// Reloads settings and calendars from the store, then redraws the displayed month, so
        /// changes made in a dialog or menu appear on screen. It needs CurrentMonth to be set
        /// already.
        /// </summary>
        public void UpdateCalendars()
        {
            SettingsModel = DataStore.Instance.GetItems<SettingsModel>().FirstOrDefault();
            CalendarItems = new ObservableCollection<CalendarItem>(DataStore.Instance.GetItems<CalendarItem>());
            SetCalendarsItems();
            var firstDayOfCurrentMonth = new DateTime(CurrentYear, CurrentMonth.Month, 1);
            GenerateData(firstDayOfCurrentMonth);
        }

        private async void DoTodayCommandAsync()
        {
            Analytics.TrackEvent(nameof(DoTodayCommandAsync));

            // The grid collections are bound to the view, so the month change and rebuild are done
            // on the main thread.
            await MainThread.InvokeOnMainThreadAsync(() =>
            {
                var date = DateTime.Today;
                CurrentYear = date.Year;
                CurrentMonth = new MonthModel
                {
                    MonthName = CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(date.Month),
                    Month = date.Month
                };
                var firstDayOfCurrentMonth = new DateTime(date.Year, date.Month, 1);
                GenerateData(firstDayOfCurrentMonth);
            });
        }
        private async void DoToggleMenuCommand()
        {
            Analytics.TrackEvent(nameof(DoToggleMenuCommand));

            // The IsBusy guard makes a second tap while the side menu is open do nothing. The
            // calendars are reloaded only after the menu's task completes, to pick up selections
            // changed there.
            if (IsBusy)
            {
                return;
            }

            IsBusy = true;
            await DialogService.Instance.ShowSideMenuAsync(Resources.Strings.Strings.Calendar, Resources.Strings.Strings.SideMenuMessage);
            this.UpdateCalendars();
            IsBusy = false;
        }

        private async void DoItemTappedCommand(UIDaysModel day)
        {
            Analytics.TrackEvent(nameof(DoItemTappedCommand));
            // With no primary calendar, tapping a day starts creating the first calendar anchored
            // on that day. Otherwise the user picks one of the shown calendars, and the tapped day
            // becomes that calendar's new base day.
            if (PrimaryCalendarItem == null)
            {
                this.ShowFirsTimeDialog(day.PrimaryDay);
            }
            else
            {
                var dialogResult =
                    await DialogService.Instance.ShowAskDialogAsync(Resources.Strings.Strings.CalculateWork, Resources.Strings.Strings.CalculateMessage,
                        GetSelectableItems());
                if (dialogResult.Success)
                {
                    // The chosen id is matched against the primary first and then the secondary. A
                    // match stores the tapped cell's day as the calendar's base day, month and
                    // year and saves it. UpdateCalendars then reloads from the store and redraws,
                    // so the scheme restarts from this day.
                    if (PrimaryCalendarItem.Id == dialogResult.Result.Id)
                    {
                        this._primaryCalculateWorkDay = day.PrimaryDay;
                        PrimaryCalendarItem.BaseDay = day.PrimaryDay.Day;
                        PrimaryCalendarItem.BaseMonth = day.PrimaryDay.ParentMonth;
                        PrimaryCalendarItem.BaseYear = day.PrimaryDay.ParentYear;
                        DataStore.Instance.SaveItem(PrimaryCalendarItem);
                    }
                    else if(SecondaryCalendarItem?.Id == dialogResult.Result.Id)
                    {
                        this._secondaryCalculateWorkDay = day.SecondaryDay;
                        SecondaryCalendarItem.BaseDay = day.SecondaryDay.Day;
                        SecondaryCalendarItem.BaseMonth = day.SecondaryDay.ParentMonth;
                        SecondaryCalendarItem.BaseYear = day.SecondaryDay.ParentYear;
                        DataStore.Instance.SaveItem(SecondaryCalendarItem);
                    }

                    UpdateCalendars();
                }
            }
        }

        /// <summary>
        /// Lists the primary calendar, and the secondary when there is one, for the choice dialog.
        /// PrimaryCalendarItem must be non-null; the only caller checks this first.
        /// </summary>
        private List<SimpleSelectableItem> GetSelectableItems()
        {
            var items = new List<SimpleSelectableItem>()
            {
                new SimpleSelectableItem(PrimaryCalendarItem.Id,PrimaryCalendarItem.Title),
            };
            if (SecondaryCalendarItem != null)
            {
                items.Add(new SimpleSelectableItem(SecondaryCalendarItem.Id,SecondaryCalendarItem.Title));
            }

            return items;
        }

        /// <summary>
        /// Builds a selected calendar whose base is the tapped day and lets the user edit it in the
        /// create dialog. A null result means the dialog was dismissed, and nothing is saved.
        /// </summary>
        private async void ShowFirsTimeDialog(DayModel day)
        {
            
            _primaryCalculateWorkDay = day;
            
            
            CalendarItem calendarItem = new CalendarItem()
            {
                Title = Resources.Strings.Strings.New,
                BaseDay = day.Day,
                BaseMonth = day.ParentMonth,
                BaseYear = day.ParentYear,
                IsSelected = true
            };


            var result = await DialogService.Instance.ShowCreateCalendarAsync(calendarItem);
            if (result != null)
            {
                DataStore.Instance.SaveItem(result);
                
                // The calendar list is replaced from the store so that it includes the calendar
                // just saved.
                CalendarItems = null;
                CalendarItems = new ObservableCollection<CalendarItem>(DataStore.Instance.GetItems<CalendarItem>());

                // The new calendar becomes the primary.
                PrimaryCalendarItem = result;
                DataStore.Instance.SaveItem(PrimaryCalendarItem);
                
                // The current grid is recalculated in place, without rebuilding the rows, because
                // the displayed month has not changed.
                UpdateUIModels();
            }
        }
        
        /// <summary>
        /// Task.Run only moves the work off the caller. The month change itself is queued back to
        /// the main thread because it rewrites bound collections.
        /// </summary>
        private async void DoRightCommandAsync()
        {
            Analytics.TrackEvent(nameof(DoRightCommandAsync));
            await Task.Run(() =>
            {
                MainThread.BeginInvokeOnMainThread((() =>
                {
                    // Moving forward from month 12 wraps to month 1 and adds one to CurrentYear.
                    // Any other month advances by one; for example, month 5 becomes 6 in the same
                    // year.
                    if (CurrentMonth.Month == 12)
                    {
                        CurrentYear++;
                        CurrentMonth = new MonthModel
                        {
                            MonthName = CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(1),
                            Month = 1
                        };
                    }
                    else
                    {
                        // The pre-increment also changes the Month of the outgoing MonthModel
                        // instance before a new instance replaces it.
                        var month = ++CurrentMonth.Month;
                        CurrentMonth = new MonthModel
                        {
                            MonthName = CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(month),
                            Month = month
                        };
                    }

                    var firstDayOfCurrentMonth = new DateTime(CurrentYear, CurrentMonth.Month, 1);
                    GenerateData(firstDayOfCurrentMonth);
                }));
            });
        }

        private async void DoLeftCommandAsync()
        {
            Analytics.TrackEvent(nameof(DoLeftCommandAsync));
            await Task.Run(() =>
            {
                MainThread.BeginInvokeOnMainThread((() =>
                {
                    // Moving back from month 1 wraps to month 12 of the previous year. Otherwise
                    // the month drops by one, so month 5 becomes 4 in the same year.
                    if (CurrentMonth.Month == 1)
                    {
                        CurrentYear--;
                        CurrentMonth = new MonthModel
                        {
                            MonthName = CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(12),
                            Month = 12
                        };
                    }
                    else
                    {
                        var month = --CurrentMonth.Month;
                        CurrentMonth = new MonthModel
                        {
                            MonthName = CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(month),
                            Month = month
                        };
                    }

                    var firstDayOfCurrentMonth = new DateTime(CurrentYear, CurrentMonth.Month, 1);
                    GenerateData(firstDayOfCurrentMonth);
                }));
            });
        }

        private async Task DoNavigateSettings()
        {
            await Shell.Current.GoToAsync("SettingsPage");
        }
        
        /// <summary>
        /// Fills 42 cells (six rows of seven) in date order, starting from the date returned by the
        /// StartOfWeek extension for the first of the month. The rows therefore also hold days of
        /// the neighbouring months.
        /// </summary>
        private  void GenerateData(DateTime firstDayOfCurrentMonth)
        {
            // The existing collections are cleared and refilled rather than replaced, so the
            // objects bound to the view stay the same.
            FirstWeek.Clear();
            SecondWeek.Clear();
            ThirdWeek.Clear();
            FourthWeek.Clear();
            FifthWeek.Clear();
            SixthWeek.Clear();
            var startOfWeek = firstDayOfCurrentMonth.StartOfWeek();
            // Index i goes into row i / 7. Indices 0 to 6 fill the first row and 35 to 41 the
            // sixth, and cell i shows the start date plus i days.
            for (var i = 0; i <= 41; i++)
            {
                if (i >= 0 && i <= 6)
                {
                    // Each cell gets two separate DayModel instances for the same date, one for
                    // each calendar. Both carry the displayed month and year and start in state
                    // Nun, so they can be marked independently.
                    FirstWeek.Add(new UIDaysModel(new DayModel(startOfWeek.AddDays(i), CurrentMonth.Month, CurrentYear, WorkDayState.Nun),
                        new DayModel(startOfWeek.AddDays(i), CurrentMonth.Month, CurrentYear, WorkDayState.Nun)));
                }

                if (i >= 7 && i <= 13)
                {
                    SecondWeek.Add(new UIDaysModel(new DayModel(startOfWeek.AddDays(i), CurrentMonth.Month, CurrentYear, WorkDayState.Nun),
                        new DayModel(startOfWeek.AddDays(i), CurrentMonth.Month, CurrentYear, WorkDayState.Nun)));
                }

                if (i >= 14 && i <= 20)
                {
                    ThirdWeek.Add(new UIDaysModel(new DayModel(startOfWeek.AddDays(i), CurrentMonth.Month, CurrentYear, WorkDayState.Nun),
                        new DayModel(startOfWeek.AddDays(i), CurrentMonth.Month, CurrentYear, WorkDayState.Nun)));
                }


                if (i >= 21 && i <= 27)
                {
                    FourthWeek.Add(new UIDaysModel(new DayModel(startOfWeek.AddDays(i), CurrentMonth.Month, CurrentYear, WorkDayState.Nun),
                        new DayModel(startOfWeek.AddDays(i), CurrentMonth.Month, CurrentYear, WorkDayState.Nun)));
                }

                if (i >= 28 && i <= 34)
                {
                    FifthWeek.Add(new UIDaysModel(new DayModel(startOfWeek.AddDays(i), CurrentMonth.Month, CurrentYear, WorkDayState.Nun),
                        new DayModel(startOfWeek.AddDays(i), CurrentMonth.Month, CurrentYear, WorkDayState.Nun)));
                }

                if (i >= 35 && i <= 41)
                {
                    SixthWeek.Add(new UIDaysModel(new DayModel(startOfWeek.AddDays(i), CurrentMonth.Month, CurrentYear, WorkDayState.Nun),
                        new DayModel(startOfWeek.AddDays(i), CurrentMonth.Month, CurrentYear, WorkDayState.Nun)));
                }
            }
            UpdateUIModels();
        }

        /// <summary>
        /// Without a primary calendar no scheme is applied and every cell keeps state Nun. The week
        /// change notices are raised either way.
        /// </summary>
        private void UpdateUIModels()
        {
            if (PrimaryCalendarItem != null)
            {
                CalculateWorkScheme(FirstWeek, SecondWeek, ThirdWeek, FourthWeek, FifthWeek, SixthWeek);
            }

            OnWeeksChanged();
        }

        /// <summary>
        /// Each pass resets both anchors to the calendars' stored base days, so the result depends
        /// only on the base day and the scheme, not on months shown before.
        /// </summary>
        private void CalculateWorkScheme(params ObservableCollection<UIDaysModel>[] weeks)
        {
            _primaryCalculateWorkDay = PrimaryCalendarItem?.BaseDayModel;
            _secondaryCalculateWorkDay = SecondaryCalendarItem?.BaseDayModel;
            //calculate primary calendar

            CalculateDaysWorkScheme(weeks, 
                new WorkSchemeData((WorkScheme)PrimaryCalendarItem.WorkScheme,SettingsModel.CustomWorkingDays, SettingsModel.CustomRestDays),
                (WorkScheme)PrimaryCalendarItem.WorkScheme, ref _primaryCalculateWorkDay, true);
            
            //calculate secondary calendar

            if (SecondaryCalendarItem!=null)
            {
                // The secondary calendar is marked in its own pass with its own scheme and anchor;
                // the false flag makes that pass write only the SecondaryDay of each cell.
                CalculateDaysWorkScheme(weeks,
                    new WorkSchemeData((WorkScheme)SecondaryCalendarItem.WorkScheme, SettingsModel.CustomWorkingDays,SettingsModel.CustomRestDays),
                    (WorkScheme)SecondaryCalendarItem.WorkScheme, ref _secondaryCalculateWorkDay, false);
            }
            else
            {
                // Without a secondary calendar, every cell's second day is removed so the view
                // shows only the primary marks.
                weeks.ToList().ForEach((w =>
                {
                    w.ToList().ForEach((d => d.SecondaryDay = null));
                }));
            }
        }

        /// <summary>
        /// Walks every cell in grid order and marks the day by its position within the repeating
        /// cycle counted from calculateDay. The anchor is passed by reference, so its forward moves
        /// carry over from one day and one row to the next. Days for which IsLater returns false
        /// against the calendar's base day are skipped and keep their previous state.
        /// </summary>
        private void CalculateDaysWorkScheme(ObservableCollection<UIDaysModel>[] weeks, WorkSchemeData workSchemeData, WorkScheme workScheme, ref DayModel calculateDay, bool primary)
        {
            foreach (var week in weeks)
            {
                foreach (var dayModel in week)
                {
                    DayModel day;
                    if (primary)
                    {
                        day = dayModel.PrimaryDay;
                    }
                    else if (dayModel.SecondaryDay != null)
                    {
                        day = dayModel.SecondaryDay;
                    }
                    else
                    {
                        // When a cell has no secondary day, one is built from the primary day's
                        // date, month and year; it is stored into the cell only if the day is
                        // later than the base and so gets marked.
                        day = new DayModel(dayModel.PrimaryDay.Day, dayModel.PrimaryDay.ParentMonth,
                            dayModel.PrimaryDay.ParentYear);
                    }

                    // Full is the default type here and is changed only in the DayNight48 branch
                    // below.
                    day.WorkDayType = WorkDayType.Full;
                    if (day.IsLater(primary? PrimaryCalendarItem.BaseDayModel : SecondaryCalendarItem.BaseDayModel))
                    {
                        // When the gap is negative or larger than one cycle, the anchor moves by
                        // whole cycles in the gap's direction. For example, with a 4-day cycle and
                        // a gap of 10, the factor is 10 / 4 = 2, the anchor moves 8 days, and the
                        // gap becomes 2.
                        var diffrenceInDays = (day.ToDateTime() - calculateDay.ToDateTime()).Days;
                        if (diffrenceInDays < 0 || diffrenceInDays > workSchemeData.SchemeDaysCount)
                        {
                            // A zero-length scheme gives factor 0, which avoids dividing by zero
                            // and leaves the anchor in place.
                            var multiplyFactor = workSchemeData.SchemeDaysCount == 0 ? 0 : (Math.Abs(diffrenceInDays) / workSchemeData.SchemeDaysCount);
                            var negIfLess = (diffrenceInDays < 0) ? -1 : 1;
                            var newDT = calculateDay.ToDateTime().AddDays(negIfLess * workSchemeData.SchemeDaysCount * multiplyFactor);
                            calculateDay = new DayModel(newDT);
                            diffrenceInDays = (day.ToDateTime() - calculateDay.ToDateTime()).Days;
                        }

                        // A gap of exactly one cycle starts a new cycle at this day. For example,
                        // with a 4-day cycle and 2 working days, gaps 0 and 1 are work days, gaps
                        // 2 and 3 are days off, and gap 4 moves the anchor here and is treated as
                        // 0.
                        if (diffrenceInDays >= workSchemeData.SchemeDaysCount)
                        {
                            calculateDay = day;
                            diffrenceInDays = 0;
                        }
                        // A scheme with no days leaves the day as Nun. Otherwise the first
                        // WorkingDaysCount days of each cycle are work days and the rest are days
                        // off.
                        day.DayState = workSchemeData.SchemeDaysCount == 0 ? WorkDayState.Nun : (diffrenceInDays < workSchemeData.WorkingDaysCount) ? WorkDayState.WorkDay : WorkDayState.OutputDay;
                        // In the DayNight48 scheme, the first work day of a cycle is a day shift
                        // and the following work day is a night shift.
                        if (workScheme == WorkScheme.DayNight48 && day.DayState == WorkDayState.WorkDay)
                        {
                            day.WorkDayType = diffrenceInDays == 0 ? WorkDayType.Day : WorkDayType.Night;
                        }
                        else
                        {
                            day.WorkDayType = WorkDayType.Full;
                        }

                        // The day is written back because on the secondary pass it may be a newly
                        // created instance that the cell does not hold yet.
                        if (primary)
                        {
                            dayModel.PrimaryDay = day;
                        }
                        else
                        {
                            dayModel.SecondaryDay = day;
                        }
                    }
                }
            }
        }

        private async void DoDatePikerCommand(object obj)
        {
            Analytics.TrackEvent(nameof(DoDatePikerCommand));
            // Ignores taps while a picker is already open. A null picker result means it was
            // dismissed; IsBusy is cleared and the view stays as it was.
            if (IsBusy)
            {
                return;
            }

            IsBusy = true;
            var result = await DialogService.Instance.ShowMonthYearPickerAsync(CurrentMonth.Month, CurrentYear);
            if (result == null)
            {
                IsBusy = false;
                return;
            }
            
            CurrentYear = result.Year;
            // The picker returns a complete MonthModel, which replaces the current one directly.
            CurrentMonth = result.Month;
            

            // The rebuild is only queued on the main thread, so IsBusy is cleared right after
            // queuing and does not wait for the grid to be rebuilt.
            MainThread.BeginInvokeOnMainThread(() =>
            {
                var firstDayOfCurrentMonth = new DateTime(CurrentYear, CurrentMonth.Month, 1);
                GenerateData(firstDayOfCurrentMonth);

            });
            IsBusy = false;
        }
        
        /// <summary>
        /// AbbreviatedDayNames always starts with Sunday. For cultures whose week starts on Sunday
        /// that order is used as is; for any other first day, Sunday is moved to the end, which
        /// gives a Monday-first header.
        /// </summary>
        private void SetupTheDaysOfWeek()
        {
            if (CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek == DayOfWeek.Sunday)
            {
                DaysOfWeek = CultureInfo.CurrentCulture.DateTimeFormat.AbbreviatedDayNames.ToList();
            }
            else
            {
                var list = CultureInfo.CurrentCulture.DateTimeFormat.AbbreviatedDayNames.ToList();
                list.Remove(CultureInfo.CurrentCulture.DateTimeFormat.AbbreviatedDayNames[0]);
                list.Add(CultureInfo.CurrentCulture.DateTimeFormat.AbbreviatedDayNames[0]);
                DaysOfWeek = list;
            }
        }
        
        /// <summary>
        /// Raises a change for each week property even though the collection objects are unchanged,
        /// so bindings read the rows again after their cells were marked.
        /// </summary>
        private void OnWeeksChanged()
        {
            OnPropertyChanged(nameof(FirstWeek));
            OnPropertyChanged(nameof(SecondWeek));
            OnPropertyChanged(nameof(ThirdWeek));
            OnPropertyChanged(nameof(FourthWeek));
            OnPropertyChanged(nameof(FifthWeek));
            OnPropertyChanged(nameof(SixthWeek));
        }
        #endregion
    }
}
