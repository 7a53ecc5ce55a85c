/*
 * Renders a horizontally scrolling track of child content between left and right arrow buttons,
 * with an optional header above it. Arrow clicks call the JavaScript function homeCarouselScroll
 * with the track's element id and a direction of -1 or 1, wait, and then re-measure; scrolling the
 * track re-measures directly. Each measurement calls homeCarouselGetScrollState, turns its three
 * numbers into two visibility flags, and re-renders so each arrow gains or loses the hidden class.
 * The first measurement happens only after the first render, once the track element exists in the
 * page.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MudBlazor;

namespace CalnoLix.WebUI.Components.Common;

/// <summary>
/// Carousel section used on the Home page.
/// </summary>
public class HomeCarouselSection : ComponentBase
{
    /// <summary>
    /// Added to every HTML element written below so that the component's scoped stylesheet
    /// selectors match them.
    /// </summary>
    private const string ScopeAttribute = "b-pvv5n4uypq";
    private const string ChevronLeftIcon =
        "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M15.41 7.41L14 6l-6 6 6 6 1.41-1.41L10.83 12z\"/>";
    private const string ChevronRightIcon =
        "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M10 6L8.59 7.41 13.17 12l-4.58 4.59L10 18l6-6z\"/>";

    [Inject]
    private IJSRuntime JsRuntime { get; set; } = null!;

    [Parameter]
    public RenderFragment? Title { get; set; }

    [Parameter]
    public RenderFragment? ChildContent { get; set; }

    /// <summary>
    /// Unique per instance within the process because the static counter is shared and incremented
    /// atomically, giving home-carousel-1, home-carousel-2 and so on; the JavaScript calls use it
    /// to find this instance's track when a page has several carousels.
    /// </summary>
    private readonly string trackId = $"home-carousel-{Interlocked.Increment(ref instanceCounter)}";
    private static int instanceCounter;

    /// <summary>
    /// These start values show only the right arrow until the first measurement replaces them.
    /// </summary>
    private bool canScrollLeft = false;
    private bool canScrollRight = true;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "home-carousel-section");
        builder.AddAttribute(2, ScopeAttribute);

        if (Title is not null)
        {
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "home-carousel-header");
            builder.AddAttribute(5, ScopeAttribute);
            builder.AddContent(6, Title);
            builder.CloseElement();
        }

        builder.OpenElement(7, "div");
        builder.AddAttribute(8, "class", "home-carousel-wrapper");
        builder.AddAttribute(9, ScopeAttribute);

        builder.OpenElement(10, "button");
        builder.AddAttribute(11, "class", "home-carousel-arrow home-carousel-arrow-left " + (canScrollLeft ? "" : "hidden"));
        builder.AddAttribute(12, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ScrollLeft));
        builder.AddAttribute(13, "aria-label", "Листать влево");
        builder.AddAttribute(14, ScopeAttribute);
        builder.OpenComponent<MudIcon>(15);
        builder.AddComponentParameter(16, "Icon", ChevronLeftIcon);
        builder.AddComponentParameter(17, "Size", Size.Large);
        builder.CloseComponent();
        builder.CloseElement();

        builder.AddMarkupContent(18, "\n\n        ");

        builder.OpenElement(19, "div");
        builder.AddAttribute(20, "class", "home-carousel-track");
        builder.AddAttribute(21, "id", trackId);
        builder.AddAttribute(22, "onscroll", EventCallback.Factory.Create<EventArgs>(this, OnScroll));
        builder.AddAttribute(23, ScopeAttribute);
        builder.AddContent(24, ChildContent);
        builder.CloseElement();

        builder.AddMarkupContent(25, "\n\n        ");

        builder.OpenElement(26, "button");
        builder.AddAttribute(27, "class", "home-carousel-arrow home-carousel-arrow-right " + (canScrollRight ? "" : "hidden"));
        builder.AddAttribute(28, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ScrollRight));
        builder.AddAttribute(29, "aria-label", "Листать вправо");
        builder.AddAttribute(30, ScopeAttribute);
        builder.OpenComponent<MudIcon>(31);
        builder.AddComponentParameter(32, "Icon", ChevronRightIcon);
        builder.AddComponentParameter(33, "Size", Size.Large);
        builder.CloseComponent();
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        // Only the first render measures, because the track must exist before JavaScript can read
        // it; later updates come from clicks and scroll events, so the re-render that
        // UpdateArrowVisibility requests does not loop back into another measurement.
        if (firstRender)
        {
            await UpdateArrowVisibility();
        }
    }

    private async Task ScrollLeft()
    {
        await JsRuntime.InvokeVoidAsync("homeCarouselScroll", trackId, -1);
        // Gives the scroll started by the JavaScript call 350 ms before the state is read, so the
        // arrows reflect the new position rather than the old one.
        await Task.Delay(350);
        await UpdateArrowVisibility();
    }

    private async Task ScrollRight()
    {
        await JsRuntime.InvokeVoidAsync("homeCarouselScroll", trackId, 1);
        await Task.Delay(350);
        await UpdateArrowVisibility();
    }

    private async Task OnScroll()
    {
        await UpdateArrowVisibility();
    }

    private async Task UpdateArrowVisibility()
    {
        var state = await JsRuntime.InvokeAsync<int[]>("homeCarouselGetScrollState", trackId);
        // A null result or an array of any other length leaves both flags, and so both arrows, as
        // they were.
        if (state is not { Length: 3 })
        {
            return;
        }

        // Each side has a tolerance of 4: with state [0, 300, 1000] left is hidden (0 is not above
        // 4) and right is shown (300 < 996); with [696, 300, 1000] left is shown and right is
        // hidden because 996 is not below 996.
        canScrollLeft = state[0] > 4;
        canScrollRight = (state[0] + state[1]) < (state[2] - 4);
        StateHasChanged();
    }
}
