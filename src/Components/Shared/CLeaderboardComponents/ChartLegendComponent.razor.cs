/*
 * Holds the parameters of a generic legend component: the items, their series colors, and a naming
 * function that falls back to ToString.
 */
using Microsoft.AspNetCore.Components;

namespace CalnoLix.WebUI.Components.Shared.CLeaderboardComponents;

public partial class ChartLegendComponent<TData> : ComponentBase
{
    [Parameter] public IEnumerable<TData> Items { get; set; } = [];

    [Parameter] public IList<string> SeriesColors { get; set; } = [];

    [Parameter] public Func<TData, string> NameProperty { get; set; } = item => item.ToString()!;
}
