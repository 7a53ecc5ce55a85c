/*
 * Renders a generic statistics table by hand with a RenderTreeBuilder: while Loading is true it
 * shows a centred spinner and a wait message, otherwise a MudDataGrid of Items with the caller's
 * Columns and FooterContent after it. The grid's display options come straight from the component
 * parameters, and the root div stays empty when loading is over and Items is null or empty.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace CalnoLix.WebUI.Components.GroupStatistics;

/// <summary>
/// TItem is the row type passed on as the MudDataGrid type argument, so Columns must define columns
/// for that same type.
/// </summary>
public class GroupStatisticsTable<TItem> : ComponentBase
{
    [Parameter] public IReadOnlyCollection<TItem>? Items { get; set; }
    [Parameter] public bool HorizontalScrollbar { get; set; } = true;
    [Parameter] public bool Dense { get; set; } = true;
    [Parameter] public bool Bordered { get; set; } = true;
    [Parameter] public MudBlazor.Breakpoint Breakpoint { get; set; } = MudBlazor.Breakpoint.None;
    [Parameter] public bool Loading { get; set; }
    [Parameter] public RenderFragment? Columns { get; set; }
    [Parameter] public RenderFragment? FooterContent { get; set; }

    /// <summary>
    /// Sequence numbers stay fixed per source position so Blazor's diff can match frames between
    /// renders; they need not be consecutive but must not be reused for a different position.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "group-statistics-table-root");
        // Added with no value, so only its presence on the root div matters, for example to match
        // stylesheet selectors.
        builder.AddAttribute(2, "b-mrwx65p55z");

        // Loading takes precedence: while it is true Items is ignored and no grid is created.
        if (!Loading)
        {
            // A null or empty Items leaves the root div empty, with neither grid nor footer.
            if (Items != null && Items.Count > 0)
            {
                builder.OpenComponent<MudItem>(3);
                builder.AddComponentParameter(4, "xs", 12);
                builder.AddComponentParameter(5, "Class", "d-flex flex-wrap justify-content-center");
                builder.AddAttribute(6, "ChildContent", (RenderFragment)(itemBuilder =>
                {
                    itemBuilder.OpenComponent<MudDataGrid<TItem>>(7);
                    // Cast to IEnumerable<TItem> to match the grid's Items parameter type; the
                    // same collection is handed over, with no copy made here.
                    itemBuilder.AddComponentParameter(8, "Items", (IEnumerable<TItem>)Items);
                    itemBuilder.AddComponentParameter(9, "HorizontalScrollbar", HorizontalScrollbar);
                    // Filtering and the column options menu are turned off, and SortMode.Single
                    // lets the user sort by one column at a time.
                    itemBuilder.AddComponentParameter(10, "Filterable", false);
                    itemBuilder.AddComponentParameter(11, "Dense", Dense);
                    itemBuilder.AddComponentParameter(12, "ShowColumnOptions", false);
                    itemBuilder.AddComponentParameter(13, "SortMode", SortMode.Single);
                    itemBuilder.AddComponentParameter(14, "Bordered", Bordered);
                    itemBuilder.AddComponentParameter(15, "Breakpoint", Breakpoint);
                    itemBuilder.AddAttribute(16, "Columns", (RenderFragment)(columnsBuilder =>
                    {
                        // The caller's Columns fragment is forwarded unchanged as the grid's
                        // column definitions.
                        columnsBuilder.AddContent(17, Columns);
                    }));
                    itemBuilder.CloseComponent();
                }));
                builder.CloseComponent();
                // The footer is a sibling of the MudItem inside the root div and appears only when
                // the grid does.
                builder.AddContent(18, FooterContent);
            }
        }
        else
        {
            // Loading view: a full-width item holding a flat paper with a centred stack of spinner
            // and text.
            builder.OpenComponent<MudItem>(19);
            builder.AddComponentParameter(20, "xs", 12);
            builder.AddAttribute(21, "ChildContent", (RenderFragment)(itemBuilder =>
            {
                itemBuilder.OpenComponent<MudPaper>(22);
                itemBuilder.AddComponentParameter(23, "Width", "100%");
                itemBuilder.AddComponentParameter(24, "Elevation", 0);
                itemBuilder.AddComponentParameter(25, "Class", "d-flex flex-wrap justify-content-center");
                itemBuilder.AddAttribute(26, "ChildContent", (RenderFragment)(paperBuilder =>
                {
                    paperBuilder.OpenComponent<MudStack>(27);
                    paperBuilder.AddComponentParameter(28, "Justify", (Justify?)Justify.Center);
                    paperBuilder.AddComponentParameter(29, "AlignItems", (AlignItems?)AlignItems.Center);
                    paperBuilder.AddComponentParameter(30, "Spacing", 0);
                    paperBuilder.AddAttribute(31, "ChildContent", (RenderFragment)(stackBuilder =>
                    {
                        stackBuilder.OpenComponent<MudProgressCircular>(32);
                        stackBuilder.AddComponentParameter(33, "Color", Color.Primary);
                        stackBuilder.AddComponentParameter(34, "Size", Size.Large);
                        stackBuilder.AddComponentParameter(35, "Indeterminate", true);
                        stackBuilder.CloseComponent();

                        stackBuilder.OpenComponent<MudText>(37);
                        stackBuilder.AddComponentParameter(38, "Typo", Typo.subtitle1);
                        stackBuilder.AddComponentParameter(39, "Color", Color.Primary);
                        stackBuilder.AddAttribute(40, "ChildContent", (RenderFragment)(textBuilder =>
                        {
                            textBuilder.AddMarkupContent(41, "В базе ");
                            // The count shown is the fixed number 80000, not derived from Items;
                            // the text says the database holds that many games and gathering
                            // statistics may take a while.
                            textBuilder.AddContent(42, 80000);
                            textBuilder.AddMarkupContent(43, "+ игр, сбор статистики может занять какое-то время.");
                        }));
                        stackBuilder.CloseComponent();

                        stackBuilder.OpenComponent<MudText>(45);
                        stackBuilder.AddComponentParameter(46, "Typo", Typo.subtitle1);
                        stackBuilder.AddComponentParameter(47, "Color", Color.Primary);
                        stackBuilder.AddAttribute(48, "ChildContent", (RenderFragment)(textBuilder =>
                        {
                            textBuilder.AddMarkupContent(49, "Подождите плз...");
                        }));
                        stackBuilder.CloseComponent();
                    }));
                    paperBuilder.CloseComponent();
                }));
                itemBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        builder.CloseElement();
    }
}
