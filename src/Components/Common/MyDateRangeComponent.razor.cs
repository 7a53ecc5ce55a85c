/*
 * A date range input made of a start picker and an end picker. It reports each real change to the
 * parent through FilterRangeChanged, which supports two-way binding of FilterRange.
 */
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace CalnoLix.WebUI.Components.Common;

public partial class MyDateRangeComponent : BaseViewComponent
{
    [Parameter]
    public DateRange FilterRange { get; set; } = null!;

    [Parameter]
    public string HelperTextStart { get; set; } = null!;

    [Parameter]
    public string HelperTextEnd { get; set; } = null!;

    [Parameter]
    public EventCallback<DateRange> FilterRangeChanged { get; set; }

    [Parameter]
    public string? Class { get; set; }

    [Parameter]
    public bool Disabled { get; set; }

    [Parameter]
    public bool StartDisabled { get; set; }

    [Parameter]
    public bool EndDisabled { get; set; }

    [Parameter]
    public Variant Variant { get; set; }

    [Parameter]
    public bool StartRequired { get; set; }

    [Parameter]
    public bool EndRequired { get; set; }

    public MudDatePicker EndDatePicker { get; set; } = null!;

    /// <summary>
    /// A null value or the current start is ignored. Clearing the start date therefore never clears
    /// it in the range.
    /// </summary>
    private void OnStartDateChanged(DateTime? obj)
    {
        if (obj == FilterRange.Start || obj == null)
        {
            return;
        }

        // A new DateRange is built that keeps the current End, so the parent receives a new
        // object.
        FilterRange = new DateRange(obj, 
            FilterRange.End);

        FilterRangeChanged.InvokeAsync(FilterRange);
    }

    /// <summary>
    /// Works like OnStartDateChanged but for the end date, keeping the current Start.
    /// </summary>
    private void OnEndDateChanged(DateTime? obj)
    {
        if (obj == FilterRange.End || obj == null)
        {
            return;
        }

        FilterRange = new DateRange(FilterRange.Start,
            obj);

        FilterRangeChanged.InvokeAsync(FilterRange);
    }
}
