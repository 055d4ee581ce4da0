/*
 * Builds the selectable year and month lists for a month/year picker and marks the given month and
 * year as selected. Init must be called after construction, because until then both collections
 * are null. Each list is assigned whole, so each raises one change notification.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using WorkCalendar.Models;

namespace WorkCalendar.ViewModels
{
    public class MonthYearViewModel : BaseViewModel
    {
        private ObservableCollection<SelectableItem> _years;
        private ObservableCollection<SelectableItem> _months;

        public ObservableCollection<SelectableItem> Years
        {
            get => _years;
            set => SetProperty(ref _years, value);
        }
        public ObservableCollection<SelectableItem> Months
        {
            get => _months;
            set => SetProperty(ref _months, value);
        }
        public MonthYearViewModel()
        {
        }

        public void Init(int month, int year)
        {
            var yearCollection = new ObservableCollection<SelectableItem>();
            // Twelve years, from last year through ten years ahead: if the current year is Y, the
            // titles run from Y-1 to Y+10. A year outside that range leaves no year selected.
            for (int i = DateTime.Today.Year - 1; i < DateTime.Today.Year + 11; i++)
            {
                yearCollection.Add(new SelectableItem { Title = i.ToString(), IsSelected = i == year });
            }

            var monthCollection = new ObservableCollection<SelectableItem>();
            // MonthNames has thirteen entries and the last is empty for twelve-month calendars,
            // hence the skip. The match against GetMonthName(month) means month is 1-based, 1 to
            // 12.
            foreach (string m in DateTimeFormatInfo.CurrentInfo.MonthNames)
            {
                if (!string.IsNullOrEmpty(m))
                {
                    monthCollection.Add(new SelectableItem { Title = m, IsSelected = m == DateTimeFormatInfo.CurrentInfo.GetMonthName(month) });
                }
            }

            Years = yearCollection;
            Months = monthCollection;
        }
    }
}
