/*
 * Renders a MudBlazor filter bar built directly on a RenderTreeBuilder. It has an optional region
 * toggle group and an optional Elo type toggle group, each bound two-way through a parameter and
 * its Changed callback. The region group is built twice: text labels from the large breakpoint up
 * and compact flags below it, both sharing the same value and handler. A null Region is shown as
 * Regions.Unknown, and choosing Unknown sends null back out. Handlers skip the callback when the
 * chosen value equals the current one, and breakpoint changes trigger a re-render because one Elo
 * label depends on the breakpoint.
 */
using CalnoLix.Models;
using CalnoLix.Utils;
using MudBlazor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace CalnoLix.WebUI.Components.PlayerStatistics.New.Elo;

public class EloFiltersComponent : BaseViewComponent
{
    /// <summary>
    /// Used whenever EloTypeOptions is null or empty, through AvailableEloTypes.
    /// </summary>
    private static readonly IReadOnlyList<MafiaEloType> DefaultEloTypeOptions =
        EloMappings.DefaultPeriods;

    /// <summary>
    /// SVG markup passed to MudIcon in compact mode for the one region option that has no flag
    /// class.
    /// </summary>
    private const string OfflineIcon =
        "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><g><path d=\"M22,7.5C22,5.57,17.52,4,12,4S2,5.57,2,7.5c0,1.81,3.95,3.31,9,3.48V15H9.35c-0.82,0-1.55,0.5-1.86,1.26L6,20h2l1.2-3h5.6 l1.2,3h2l-1.5-3.74C16.2,15.5,15.46,15,14.65,15H13v-4.02C18.05,10.81,22,9.31,22,7.5z\"/></g></g>";

    /// <summary>
    /// Order here is the button order in both region groups. Unknown stands for no region filter,
    /// and Offline is the only entry with a null flag class, so it falls back to OfflineIcon.
    /// </summary>
    private static readonly RegionOption[] RegionOptions =
    {
        new(Regions.Unknown, "ГЛОБАЛЬНО", "flag-unknown"),
        new(Regions.Europe, "ЕВРОПА", "flag-europe"),
        new(Regions.Ukraine, "УКРАИНА", "flag-ukraine"),
        new(Regions.America, "АМЕРИКА", "flag-america"),
        new(Regions.Asia, "АЗИЯ", "flag-asia"),
        new(Regions.Caucasus, "КАВКАЗ", "flag-caucasus"),
        new(Regions.Israel, "ИЗРАИЛЬ", "flag-israel"),
        new(Regions.Online, "ONLINE", "flag-online"),
        new(Regions.Offline, "OFFLINE", null),
    };

    /// <summary>
    /// Null means no region filter and is displayed as the Unknown button.
    /// </summary>
    [Parameter]
    public Regions? Region { get; set; }

    [Parameter]
    public EventCallback<Regions?> RegionChanged { get; set; }

    [Parameter]
    public MafiaEloType EloType { get; set; } = MafiaEloType.AllTimeV2;

    [Parameter]
    public EventCallback<MafiaEloType> EloTypeChanged { get; set; }

    /// <summary>
    /// A null or empty list falls back to DefaultEloTypeOptions.
    /// </summary>
    [Parameter]
    public IReadOnlyList<MafiaEloType>? EloTypeOptions { get; set; }

    [Parameter]
    public bool ShowRegionSelector { get; set; } = true;

    [Parameter]
    public bool ShowEloTypeSelector { get; set; } = true;

    [Parameter]
    public string? Class { get; set; }

    private Regions RegionDisplayValue => Region ?? Regions.Unknown;

    /// <summary>
    /// The toggle shows the value EloMappings.GetBaseOrDefault returns for EloType, with AllTime as
    /// the fallback, and OnEloTypeChanged compares against this value rather than the raw EloType.
    /// </summary>
    private MafiaEloType EffectiveEloType =>
        EloMappings.GetBaseOrDefault(EloType, MafiaEloType.AllTime);

    private IReadOnlyList<MafiaEloType> AvailableEloTypes =>
        EloTypeOptions is { Count: > 0 } ? EloTypeOptions : DefaultEloTypeOptions;

    /// <summary>
    /// Class is appended after a space, so a null Class leaves just "elo-filters ". The grid's
    /// children come from BuildGridContent.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "elo-filters " + Class);
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "elo-filters__main");
        builder.OpenComponent<MudGrid>(4);
        builder.AddComponentParameter(5, "Justify", Justify.Center);
        builder.AddComponentParameter(6, "Spacing", 1);
        builder.AddComponentParameter(7, "ChildContent", (RenderFragment)BuildGridContent);
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
    }

    protected override Task OnInitializedAsync()
    {
        // GetEloTypeLabel reads CurrentBreakpoint, so labels must be rebuilt when it changes;
        // InvokeAsync queues StateHasChanged on the component's dispatcher.
        BreakpointChanged = (_, _) => InvokeAsync(StateHasChanged);

        return base.OnInitializedAsync();
    }

    /// <summary>
    /// Each selector takes a full-width grid row. A hidden selector emits nothing, and the fixed
    /// sequence numbers let the diff keep the other one stable.
    /// </summary>
    private void BuildGridContent(RenderTreeBuilder builder)
    {
        if (ShowRegionSelector)
        {
            builder.OpenComponent<MudItem>(0);
            builder.AddComponentParameter(1, "xs", 12);
            builder.AddComponentParameter(2, "ChildContent", (RenderFragment)BuildRegionSelectors);
            builder.CloseComponent();
        }

        if (ShowEloTypeSelector)
        {
            builder.OpenComponent<MudItem>(3);
            builder.AddComponentParameter(4, "xs", 12);
            builder.AddComponentParameter(5, "ChildContent", (RenderFragment)BuildEloTypeSelector);
            builder.CloseComponent();
        }
    }

    /// <summary>
    /// MudHidden hides its content at the given breakpoint, so the first copy shows from Lg up with
    /// text labels and the second shows below Lg with compact flags. Only one is visible at a time,
    /// but both bind the same Region value.
    /// </summary>
    private void BuildRegionSelectors(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudHidden>(0);
        builder.AddComponentParameter(1, "Breakpoint", Breakpoint.MdAndDown);
        builder.AddComponentParameter(2, "ChildContent",
            (RenderFragment)(content => BuildRegionToggleGroup(content, "mafia-paper-dark", compact: false)));
        builder.CloseComponent();

        builder.OpenComponent<MudHidden>(3);
        builder.AddComponentParameter(4, "Breakpoint", Breakpoint.LgAndUp);
        builder.AddComponentParameter(5, "ChildContent",
            (RenderFragment)(content => BuildRegionToggleGroup(content, "mafia-paper-dark region-toggle", compact: true)));
        builder.CloseComponent();
    }

    private void BuildRegionToggleGroup(RenderTreeBuilder builder, string cssClass, bool compact)
    {
        builder.OpenComponent<MudToggleGroup<Regions>>(0);
        builder.AddComponentParameter(1, "Class", cssClass);
        builder.AddComponentParameter(2, "SelectedClass", "custom-gradient");
        builder.AddComponentParameter(3, "Value", RegionDisplayValue);
        builder.AddComponentParameter(4, "ValueChanged", EventCallback.Factory.Create<Regions>(this, OnRegionChanged));
        builder.AddComponentParameter(5, "SelectionMode", SelectionMode.SingleSelection);
        builder.AddComponentParameter(6, "Color", Color.Surface);
        builder.AddComponentParameter(7, "ChildContent", (RenderFragment)(items =>
        {
            // The foreach variable is fresh on each iteration, so each label closure captures its
            // own option.
            foreach (var option in RegionOptions)
            {
                items.OpenComponent<MudToggleItem<Regions>>(0);
                items.AddComponentParameter(1, "Value", option.Value);
                // The fragment's bool argument is ignored, so the label looks the same whatever
                // state the item is in.
                items.AddComponentParameter(2, "ChildContent",
                    (RenderFragment<bool>)(_ => label => BuildRegionLabel(label, option, compact)));
                items.CloseComponent();
            }
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Full mode prints the text label. Compact mode prints a span styled by FlagClass, or the
    /// OfflineIcon when FlagClass is null.
    /// </summary>
    private static void BuildRegionLabel(RenderTreeBuilder builder, RegionOption option, bool compact)
    {
        if (!compact)
        {
            builder.AddContent(0, option.Label);
        }
        else if (option.FlagClass is not null)
        {
            builder.AddMarkupContent(1, $"<span class=\"region-flag {option.FlagClass}\"></span>");
        }
        else
        {
            builder.OpenComponent<MudIcon>(2);
            builder.AddComponentParameter(3, "Icon", OfflineIcon);
            builder.AddComponentParameter(4, "Size", Size.Large);
            builder.CloseComponent();
        }
    }

    private void BuildEloTypeSelector(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudToggleGroup<MafiaEloType>>(0);
        builder.AddComponentParameter(1, "Class", "mafia-paper-dark");
        builder.AddComponentParameter(2, "SelectedClass", "custom-gradient");
        builder.AddComponentParameter(3, "Value", EffectiveEloType);
        builder.AddComponentParameter(4, "ValueChanged", EventCallback.Factory.Create<MafiaEloType>(this, OnEloTypeChanged));
        builder.AddComponentParameter(5, "SelectionMode", SelectionMode.SingleSelection);
        builder.AddComponentParameter(6, "Color", Color.Surface);
        builder.AddComponentParameter(7, "ChildContent", (RenderFragment)(items =>
        {
            // Items come from AvailableEloTypes, and each closure captures its own eloType for the
            // label.
            foreach (var eloType in AvailableEloTypes)
            {
                items.OpenComponent<MudToggleItem<MafiaEloType>>(0);
                items.AddComponentParameter(1, "Value", eloType);
                items.AddComponentParameter(2, "ChildContent",
                    (RenderFragment<bool>)(_ => label => label.AddContent(0, GetEloTypeLabel(eloType))));
                items.CloseComponent();
            }
        }));
        builder.CloseComponent();
    }

    private async Task OnRegionChanged(Regions region)
    {
        // Maps the Unknown button back to null, the inverse of RegionDisplayValue. Example: with
        // Region null, clicking Unknown yields null, which equals Region, so no callback fires.
        var normalized = region == Regions.Unknown ? (Regions?)null : region;
        if (normalized == Region)
        {
            return;
        }

        // Set locally before notifying, so this component renders the new choice even if the
        // parent does not bind it back.
        Region = normalized;
        await RegionChanged.InvokeAsync(normalized);
    }

    private async Task OnEloTypeChanged(MafiaEloType eloType)
    {
        // Compared against the normalized value, so clicking the button already shown as selected
        // does nothing, even if the raw EloType differs but maps to it.
        if (eloType == EffectiveEloType)
        {
            return;
        }

        EloType = eloType;
        await EloTypeChanged.InvokeAsync(eloType);
    }

    private string GetEloTypeLabel(MafiaEloType eloType)
    {
        // Labels come from the normalized type. OneYear reads "12 месяцев" from Lg up and "12 мес"
        // below, and types not listed fall back to their enum name.
        var normalized = EloMappings.GetBaseOrDefault(eloType, MafiaEloType.AllTime);

        return normalized switch
        {
            MafiaEloType.AllTime => "Общий",
            MafiaEloType.PostChange => "2022+",
            MafiaEloType.OneYear when CurrentBreakpoint >= Breakpoint.Lg => "12 месяцев",
            MafiaEloType.OneYear => "12 мес",
            MafiaEloType.Year2026 => "2026",
            MafiaEloType.Year2025 => "2025",
            MafiaEloType.Year2024 => "2024",
            MafiaEloType.Year2023 => "2023",
            _ => normalized.ToString(),
        };
    }

    /// <summary>
    /// One region button: the enum value sent out, its text for full mode, and the CSS flag class
    /// used in compact mode.
    /// </summary>
    private sealed record RegionOption(Regions Value, string Label, string? FlagClass);
}
