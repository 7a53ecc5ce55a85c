/*
 * Keeps local copies of the organization, online and date-range filters and reports them to the
 * parent through FilterChanged only after edits stop for about three seconds. Each change handler
 * stores its value and calls DebounceFilterChanged, which replaces any running timer with one
 * ticking every 100 ms. Each tick counts countdownSeconds down and re-renders, and the last tick
 * fires the callback. Edits are ignored while IsFilterExecuting is true.
 */
using CalnoLix.Models;
using Microsoft.AspNetCore.Components;
using MudBlazor;
using System.Threading;


namespace CalnoLix.WebUI.Components.PlayerStatistics.New.Roles;

public partial class ReusableDebounceFilterComponent : BaseViewComponent
{
    [Parameter]
    public MafiaOrganizations[] OrganizationsFilter { get; set; } = ConstantSQLs.AllOrganizationsList.ToArray();

    [Parameter]
    public bool? Online { get; set; } = null;

    [Parameter]
    public DateRange Range { get; set; } = new DateRange(ConstantSQLs.MinPossibleGameDate, DateTime.Today);

    [Parameter]
    public EventCallback<(DateRange, bool?, IEnumerable<MafiaOrganizations>)> FilterChanged { get; set; }

    [Parameter]
    public bool IsFilterExecuting { get; set; } = false;

    /// <summary>
    /// Total wait; divided by 1000 it seeds countdownSeconds with 3.0.
    /// </summary>
    readonly int debounceIntervalMs = 3000;

    private Timer? debounceTimer;
    private const int TimerIntervalMs = 100;
    /// <summary>
    /// Seconds removed per tick: 100 / 1000.0 = 0.1, so 3.0 needs about thirty ticks to reach zero.
    /// </summary>
    private const double TimerDecrementStep = TimerIntervalMs/1000.0;
    private double? countdownSeconds = null; // null означает, что отсчет не активен



    private void DebounceFilterChanged()
    {
        // останавливаем предыдущий таймер
        if (debounceTimer != null)
        {
            // Stopping the old timer means each new edit restarts the full interval instead of
            // running a second countdown alongside it.
            debounceTimer.Change(Timeout.Infinite, Timeout.Infinite);
            debounceTimer.Dispose();
            debounceTimer = null;
        }



        // The old timer is already gone here, so an edit during execution cancels a pending
        // countdown without starting a new one.
        if (IsFilterExecuting)
            return;

        // Устанавливаем обратный отсчет
        countdownSeconds = debounceIntervalMs / 1000.0;

        // запускаем новый таймер
        debounceTimer = new Timer(async _ =>
        {
            // Timer callbacks run on a thread-pool thread; InvokeAsync moves the state changes and
            // rendering onto the component's dispatcher.
            await InvokeAsync(async () =>
            {
                // Уменьшаем обратный отсчет
                if (countdownSeconds.HasValue && countdownSeconds.Value > 0)
                {
                    // Math.Max clamps floating-point residue so the countdown never goes below
                    // zero.
                    countdownSeconds = Math.Max(0, countdownSeconds.Value - TimerDecrementStep);
                    StateHasChanged();

                    // Only the tick that reaches zero falls through to stop the timer and run the
                    // filter.
                    if (countdownSeconds.HasValue && countdownSeconds.Value > 0)
                        return;
                }

                // Останавливаем отсчет
                countdownSeconds = null;
                // The timer is stopped and cleared before the parent is awaited, so an edit made
                // while the callback runs starts a fresh timer.
                debounceTimer?.Change(Timeout.Infinite, Timeout.Infinite);
                debounceTimer?.Dispose();
                StateHasChanged();
                debounceTimer = null;

                // Выполняем фильтр
                await FilterChanged.InvokeAsync((Range, Online, OrganizationsFilter));
                StateHasChanged();
            });
        }, null, TimerIntervalMs, TimerIntervalMs);
    }

    private void OnOrganizationsChanged(IEnumerable<MafiaOrganizations> organizations)
    {
        if (IsFilterExecuting)
            return;

        OrganizationsFilter = organizations?.ToArray() ?? ConstantSQLs.AllOrganizationsList.ToArray();
        DebounceFilterChanged();
    }

    private void OnOnlineChanged(bool? newOnline)
    {
        if (IsFilterExecuting)
            return;

        Online = newOnline;
        DebounceFilterChanged();
    }

    private void OnTimeRangeChanged(DateRange newRange)
    {
        if (IsFilterExecuting)
            return;

        Range = newRange ?? new DateRange(ConstantSQLs.MinPossibleGameDate, DateTime.Today);
        DebounceFilterChanged();
    }

    /// <summary>
    /// Stops any countdown without invoking FilterChanged and clears the local execution flag.
    /// </summary>
    public void Dispose()
    {
        if (debounceTimer != null)
        {
            debounceTimer.Dispose();
            debounceTimer = null;
        }
        countdownSeconds = null;
        IsFilterExecuting = false;
    }
}
