/*
 * Keeps a date range choice split between a fixed lifetime button, a second button holding one
 * swappable range, and a menu holding the rest. Picking a menu entry swaps its range and label
 * with the second button, so menuRanges and menuLabels must stay aligned by index. The "Свой"
 * entry opens a dialog, and its result becomes the second button's range. Changes are reported
 * through SelectedTimeRangeChanged, except during initialization, which passes triggerEvent false.
 * The preset ranges are static and shared by every instance under a lock.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using CalnoLix.WebUI.Dialogs;
using CalnoLix.Models;

namespace CalnoLix.WebUI.Components.Common
{
    /// <summary>
    /// Компонент для выбора временных рамок
    /// </summary>
    public partial class SelectTimePeriodComponent : BaseViewComponent
    {
		/// <summary>
		/// Indexes follow the order of the array built in GetPresets, so reordering that array
		/// changes what each property returns.
		/// </summary>
		public static DateRange LifetimeRange => GetPresets()[0];
        public static DateRange LastYearRange => GetPresets()[1];
        public static DateRange TwoYearsRange => GetPresets()[2];
        public static DateRange ThreeYearsRange => GetPresets()[3];
        public static DateRange FourYearsRange => GetPresets()[4];

        private static readonly object presetsLock = new();
        private static DateTime presetsDay = DateTime.MinValue;
        private static DateRange[] presets = [];

        // Preset ranges are rebuilt once per day and reused within it, so comparisons by
        // reference keep working.
        private static DateRange[] GetPresets()
        {
            var today = DateTime.Today;
            lock (presetsLock)
            {
                // On the first call, presetsDay is DateTime.MinValue, so the array is built then;
                // after that it is rebuilt only when DateTime.Today moves on.
                if (presetsDay != today)
                {
                    presets =
                    [
                        new((DateTime?)ConstantSQLs.MinPossibleGameDate, today),
                        new(today.AddYears(-1), today),
                        new(today.AddYears(-2), today),
                        new(today.AddYears(-3), today),
                        new(today.AddYears(-4), today)
                    ];
                    presetsDay = today;
                }
                return presets;
            }
        }

        private const string LastYearTitle = "Последний год";
        private const string TwoYearsTitle = "24 месяца";
        private const string ThreeYearsTitle = "36 месяцев";
        private const string FourYearsTitle = "48 месяцев";
        private const string CustomRangeTitle = "Свой";

        private string secondaryToggleLabel = LastYearTitle;
        private DateRange? selectedRange = null;
        private DateRange? secondaryToggleRange = null;
        private DateRange? customRange = null;

        private readonly List<DateRange> menuRanges = [];
        private readonly List<string> menuLabels = [];

        [Parameter]
        public DateRange? SelectedTimeRange
        {
            get { return selectedRange; }
            set { selectedRange = value; }
        }

        [Parameter] public EventCallback<DateRange?> SelectedTimeRangeChanged { get; set; }

        private async Task OnButtonToggleClicked(DateRange? range, bool triggerEvent = true)
        {
            // A null range falls back to the lifetime range.
            if (range == null || range == LifetimeRange)
            {
                selectedRange = LifetimeRange;
            }
            else if (range == secondaryToggleRange)
            {
                // When the second button holds a custom range, clicking it reopens the dialog
                // instead of reselecting. The early return leaves raising the event and
                // re-rendering to SetCustomRange.
                if (secondaryToggleLabel == CustomRangeTitle)
                {
                    await OpenCustomDateRangeDialog();
                    return;
                }
                selectedRange = secondaryToggleRange;
            }
            else
            {
                // Поиск индекса для range
                var menuIndex = menuRanges.FindIndex(r => r == range);
                // The chosen menu range moves onto the second button, and the button's former
                // range and label take its menu slot. A range found neither in the menu nor on a
                // button is selected without any swap.
                if (menuIndex >= 0)
                {
                    // Обмен значений кнопки и пункта меню
                    var tempRange = secondaryToggleRange;
                    var tempLabel = secondaryToggleLabel;
                    secondaryToggleRange = menuRanges[menuIndex];
                    secondaryToggleLabel = menuLabels[menuIndex];
                    if (tempRange is not null)
                        menuRanges[menuIndex] = tempRange;
                    menuLabels[menuIndex] = tempLabel;
                }

                selectedRange = range;
            }
            if (triggerEvent) await SelectedTimeRangeChanged.InvokeAsync(selectedRange);
            StateHasChanged();
        }

        /// <summary>
        /// menuIdx must be a valid index into menuLabels; otherwise the list indexer throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        private async Task OnMenuRangeSelected(int menuIdx, bool triggerEvent = true)
        {
            if (!CheckSubscribed())
                return;

            // The custom entry is recognised by its label, not its range, because its range slot
            // only holds the last custom range or the lifetime placeholder.
            if (menuLabels[menuIdx] == CustomRangeTitle)
            {
                await OpenCustomDateRangeDialog(triggerEvent);
                return;
            }
            
            var tempRange = secondaryToggleRange;
            var tempLabel = secondaryToggleLabel;
            secondaryToggleRange = menuRanges[menuIdx];
            secondaryToggleLabel = menuLabels[menuIdx];
            if (tempRange is not null)
                menuRanges[menuIdx] = tempRange;
            menuLabels[menuIdx] = tempLabel;
            // The component renders once with nothing selected before the swapped range is
            // selected and rendered again.
            selectedRange = null;
            StateHasChanged();

            selectedRange = secondaryToggleRange;
            if (triggerEvent) await SelectedTimeRangeChanged.InvokeAsync(selectedRange);
            StateHasChanged();
        }

        private async Task OpenCustomDateRangeDialog(bool triggerEvent = true)
        {
			if (!CheckSubscribed())
				return;

			var parameters = new DialogParameters<CustomDateRangeDialog>
            {
                { x => x.InitialRange, customRange ?? selectedRange }
            };

            var options = new DialogOptions { CloseOnEscapeKey = true, MaxWidth = MaxWidth.Small, FullWidth = true };
            var dialog = await DialogService.ShowAsync<CustomDateRangeDialog>("Выбор периода", parameters, options);
            var result = await dialog.Result;

            // A cancelled dialog, or one whose data is not a DateRange, leaves the state as it was
            // and raises no event.
            if (result != null && !result.Canceled && result.Data is DateRange newRange)
            {
                await SetCustomRange(newRange, triggerEvent);
            }
        }

        protected override async Task OnInitializedAsync()
        {
            SelectedTimeRange ??= LifetimeRange;
            secondaryToggleRange = LastYearRange;
            secondaryToggleLabel = LastYearTitle;
            menuRanges.Clear();
            menuLabels.Clear();
            menuRanges.Add(TwoYearsRange);
            menuLabels.Add(TwoYearsTitle);
            menuRanges.Add(ThreeYearsRange);
            menuLabels.Add(ThreeYearsTitle);
            menuRanges.Add(FourYearsRange);
            menuLabels.Add(FourYearsTitle);
            
            // Adds one calendar-year entry for each of the current year and the three before it.
            // If the current year is Y, the labels are Y, Y-1, Y-2 and Y-3. Y runs from 1 January
            // to today, and the others cover full years. Menu indexes 0–2 hold 24/36/48 months,
            // 3–6 hold the years, and 7 holds the custom entry.
            var currentYear = DateTime.Today.Year;
            for (var i = 0; i < 4; ++i)
            {
                var year = currentYear - i;
                var from = new DateTime(year, 1, 1);
                var to = i == 0 ? DateTime.Today : new DateTime(year, 12, 31);
                menuRanges.Add(new DateRange(from, to));
                menuLabels.Add(year.ToString());
            }
            
            menuRanges.Add(customRange ?? LifetimeRange);
            menuLabels.Add(CustomRangeTitle);
            
            // All branches pass triggerEvent false, so the initial selection does not raise
            // SelectedTimeRangeChanged.
            if (SelectedTimeRange == LifetimeRange || SelectedTimeRange == LastYearRange)
            {
                await OnButtonToggleClicked(SelectedTimeRange, false);
            }
            else if (menuRanges.Contains(SelectedTimeRange))
            {
                await OnMenuRangeSelected(menuRanges.FindIndex(r => r == SelectedTimeRange), false);
            }
            else if (SelectedTimeRange != null && CheckSubscribed())
            {
                // A range matching no preset is shown as a custom range only when CheckSubscribed
                // passes; otherwise control falls to the lifetime branch.
                await SetCustomRange(SelectedTimeRange, false);
            }
            else
            {
                await OnButtonToggleClicked(LifetimeRange, false);
            }
            
            await base.OnInitializedAsync();
        }

        private async Task SetCustomRange(DateRange newCustomRange, bool triggerEvent = true)
        {
            var tempRange = secondaryToggleRange;
            var tempLabel = secondaryToggleLabel;
            
            customRange = newCustomRange;
            secondaryToggleRange = newCustomRange;
            secondaryToggleLabel = CustomRangeTitle;
            
            // The menu slot labelled "Свой" takes the button's previous range and label. If the
            // button already showed a custom range, no menu entry carries that label, so the index
            // is -1 and only the button's range is replaced.
            var index = menuLabels.FindIndex(l => l == CustomRangeTitle);
            if (index >= 0 && tempRange is not null)
            {
                menuRanges[index] = tempRange;
                menuLabels[index] = tempLabel;
            }
            
            selectedRange = null;
            StateHasChanged();
            selectedRange = secondaryToggleRange;
            
            if (triggerEvent) await SelectedTimeRangeChanged.InvokeAsync(selectedRange);
            StateHasChanged();
        }
    }
}
