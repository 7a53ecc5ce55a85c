/*
 * Shows the bracket with a zoom level kept between 0.4 and 1.6, and enables panning by calling
 * JavaScript with the viewport element once rounds exist. It can also open the same bracket and
 * decisions in a full-screen PairwiseBracketDialog.
 */
using System.Globalization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MudBlazor;
using CalnoLix.Models.DTOs.Pairwise;
using CalnoLix.Models.Pairwise;

namespace CalnoLix.WebUI.Components.Pairwise;

public partial class PairwiseDecisionTree
{
    #region Parameters & state

    [Parameter] public PairwiseBracketDto? Bracket { get; set; }

    [Parameter, EditorRequired] public List<PairwiseDecisionDto> Decisions { get; set; } = new();

    [Parameter] public bool AllowFullscreen { get; set; } = true;

    [Parameter] public bool IsFullscreen { get; set; }

    private const double MinZoom = 0.4;
    private const double MaxZoom = 1.6;
    private const double ZoomStep = 0.15;

    private double zoom = 1;

    private ElementReference viewportRef;
    private bool panInitialized;

    /// <summary>
    /// Invariant culture keeps '.' as the decimal separator for CSS in every locale; 1.15 formats
    /// as "1.15" and 1 as "1".
    /// </summary>
    private string ZoomCss => zoom.ToString("0.###", CultureInfo.InvariantCulture);

    [Inject] private IJSRuntime JsRuntime { get; set; } = default!;
    [Inject] private IDialogService DialogService { get; set; } = default!;

    #endregion

    #region Lifecycle

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        // This runs on the first render that has rounds, which may not be the very first render.
        // The flag is set before the await, so renders during the call don't enable panning twice.
        if (!panInitialized && Bracket?.Rounds is { Count: > 0 })
        {
            panInitialized = true;
            await JsRuntime.InvokeVoidAsync("pwBracketPan.enable", viewportRef);
        }
    }

    /// <summary>
    /// Rounding stops floating error from piling up. From 1, three steps in reach 1.45 and a fourth
    /// is clamped to 1.6; stepping out goes 0.85, 0.7, 0.55, 0.4.
    /// </summary>
    private void ZoomIn() => zoom = Math.Min(MaxZoom, Math.Round(zoom + ZoomStep, 3));
    private void ZoomOut() => zoom = Math.Max(MinZoom, Math.Round(zoom - ZoomStep, 3));
    private void ZoomReset() => zoom = 1;

    private async Task OpenFullscreenAsync()
    {
        var parameters = new DialogParameters
        {
            [nameof(PairwiseBracketDialog.Bracket)] = Bracket,
            [nameof(PairwiseBracketDialog.Decisions)] = Decisions
        };

        var options = new DialogOptions
        {
            FullScreen = true,
            CloseButton = true
        };

        await this.DialogService.ShowAsync<PairwiseBracketDialog>("Турнирная сетка", parameters, options);
    }

    private static string Initials(string name)
    {
        if (string.IsNullOrWhiteSpace(name)) return "?";
        // Two or more words give both first letters ("anna maria" gives "AM"); one word gives its
        // first two letters, or one if it is a single character.
        var parts = name.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length >= 2) return (parts[0].Substring(0, 1) + parts[1].Substring(0, 1)).ToUpperInvariant();
        var s = parts[0];
        return (s.Length >= 2 ? s.Substring(0, 2) : s.Substring(0, 1)).ToUpperInvariant();
    }

    #endregion
}
