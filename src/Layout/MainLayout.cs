/*
 * Builds the main site layout, choosing what to show from a maintenance state read once from an
 * injected service. OnInitializedAsync copies the updating flag and fantasy URL into fields and
 * then marks the component initialized; Blazor renders once while that await is pending and again
 * after it completes. BuildRenderTree always emits the same theme and provider components as the
 * blank layout, then one of three branches: a spinner before loading finishes, a notice card while
 * the site is updating, or breakpoint-gated desktop, tablet and mobile layouts that each receive
 * Body and the fantasy URL. A cookie consent host is appended after the chosen branch in every
 * state.
 */
using CalnoLix.WebUI.Components.Common;
using CalnoLix.WebUI.Components.MainLayout;
using CalnoLix.WebUI.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace CalnoLix.WebUI.Layout;

public class MainLayout : LayoutComponentBase
{
    [Inject]
    private SiteMaintenanceService siteMaintenanceService { get; set; }

    private readonly MudTheme customDarkTheme = CustomTheme.CreateNew();

    /// <summary>
    /// Stays false until the service call returns, so the first render, made while the await is
    /// pending, takes the spinner branch.
    /// </summary>
    private bool isInitialized;

    private bool isUpdating;

    /// <summary>
    /// Nullable and passed unchanged to whichever layout variant is rendered.
    /// </summary>
    private string? currentFantasyUrl;

    protected override async Task OnInitializedAsync()
    {
        var siteMaintenanceState = await siteMaintenanceService.GetSiteMaintenanceStateAsync();
        // Both values are copied into fields before isInitialized is set, so the render that
        // follows reads a complete state.
        isUpdating = siteMaintenanceState.IsUpdating;
        currentFantasyUrl = siteMaintenanceState.CurrentFantasyUrl;
        // Set last so that a render seeing true never sees the earlier default values of the other
        // two fields.
        isInitialized = true;
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudThemeProvider>(0);
        builder.AddComponentParameter(1, "Theme", customDarkTheme);
        builder.AddComponentParameter(2, "IsDarkMode", true);
        builder.CloseComponent();
        builder.AddMarkupContent(3, "\n");
        builder.OpenComponent<MudPopoverProvider>(4);
        builder.CloseComponent();
        builder.AddMarkupContent(5, "\n");
        builder.OpenComponent<MudDialogProvider>(6);
        builder.CloseComponent();
        builder.AddMarkupContent(7, "\n");
        builder.OpenComponent<MudSnackbarProvider>(8);
        builder.CloseComponent();

        // Each branch uses its own range of sequence numbers, so the renderer can tell the
        // spinner, the notice and the normal layouts apart when switching between them.
        if (!isInitialized)
        {
            // Loading placeholder: a small centered container holding an indeterminate progress
            // circle, shown only until initialization completes.
            builder.OpenComponent<MudContainer>(9);
            builder.AddComponentParameter(10, "MaxWidth", MaxWidth.Small);
            builder.AddComponentParameter(11, "Class", "d-flex justify-center mt-8");
            builder.AddAttribute(12, "ChildContent", (RenderFragment)(container =>
            {
                container.OpenComponent<MudProgressCircular>(13);
                container.AddComponentParameter(14, "Color", Color.Primary);
                container.AddComponentParameter(15, "Indeterminate", true);
                container.CloseComponent();
            }));
            builder.CloseComponent();
        }
        else if (isUpdating)
        {
            // Maintenance branch, taken only after loading when the service reports an update; it
            // replaces the whole page body, so no routed content is shown.
            builder.OpenComponent<MudContainer>(16);
            builder.AddComponentParameter(17, "MaxWidth", MaxWidth.Medium);
            builder.AddComponentParameter(18, "Class", "d-flex justify-center mt-8");
            builder.AddAttribute(19, "ChildContent", (RenderFragment)(container =>
            {
                container.OpenComponent<MudCard>(20);
                container.AddComponentParameter(21, "Style", "background: #ffebee; color: #b71c1c; min-width: 350px;");
                container.AddAttribute(22, "ChildContent", (RenderFragment)(card =>
                {
                    card.OpenComponent<MudCardContent>(23);
                    card.AddAttribute(24, "ChildContent", (RenderFragment)(cardContent =>
                    {
                        cardContent.OpenComponent<MudStack>(25);
                        cardContent.AddComponentParameter(26, "Spacing", 2);
                        cardContent.AddComponentParameter(27, "AlignItems", (AlignItems?)AlignItems.Center);
                        cardContent.AddComponentParameter(28, "Style", "flex-direction:column;");
                        cardContent.AddAttribute(29, "ChildContent", (RenderFragment)(stack =>
                        {
                            stack.OpenComponent<MudText>(30);
                            stack.AddComponentParameter(31, "Typo", Typo.h6);
                            stack.AddComponentParameter(32, "Align", Align.Center);
                            stack.AddAttribute(33, "ChildContent", (RenderFragment)(text =>
                            {
                                // The Russian text says site statistics are being updated and asks
                                // the user to refresh the page later.
                                text.AddMarkupContent(34, "\n                        Статистика на сайте обновляется, попробуйте обновить страницу позже\n                    ");
                            }));
                            stack.CloseComponent();
                        }));
                        cardContent.CloseComponent();
                    }));
                    card.CloseComponent();
                }));
                container.CloseComponent();
            }));
            builder.CloseComponent();
        }
        else
        {
            // LgAndDown hides this content at Lg and below, leaving the XlPlus layout only for Xl
            // and larger screens.
            builder.OpenComponent<MudHidden>(35);
            builder.AddComponentParameter(36, "Breakpoint", Breakpoint.LgAndDown);
            builder.AddAttribute(37, "ChildContent", (RenderFragment)(hidden =>
            {
                hidden.OpenComponent<MainLayoutXlPlus>(38);
                hidden.AddComponentParameter(39, "Body", Body);
                hidden.AddComponentParameter(40, "CurrentFantasyUrl", currentFantasyUrl);
                hidden.CloseComponent();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(41, "\n    ");
            // The outer XlAndUp hide and the inner SmAndDown hide together leave the MdAndLg
            // layout for the Md and Lg breakpoints only.
            builder.OpenComponent<MudHidden>(42);
            builder.AddComponentParameter(43, "Breakpoint", Breakpoint.XlAndUp);
            builder.AddAttribute(44, "ChildContent", (RenderFragment)(outerHidden =>
            {
                outerHidden.OpenComponent<MudHidden>(45);
                outerHidden.AddComponentParameter(46, "Breakpoint", Breakpoint.SmAndDown);
                outerHidden.AddAttribute(47, "ChildContent", (RenderFragment)(innerHidden =>
                {
                    innerHidden.OpenComponent<MainLayoutMdAndLg>(48);
                    innerHidden.AddComponentParameter(49, "Body", Body);
                    innerHidden.AddComponentParameter(50, "CurrentFantasyUrl", currentFantasyUrl);
                    innerHidden.CloseComponent();
                }));
                outerHidden.CloseComponent();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(51, "\n    ");
            // MdAndUp hides the mobile layout from Md upward, so it covers Xs and Sm; with the two
            // blocks above, each breakpoint matches exactly one variant.
            builder.OpenComponent<MudHidden>(52);
            builder.AddComponentParameter(53, "Breakpoint", Breakpoint.MdAndUp);
            builder.AddAttribute(54, "ChildContent", (RenderFragment)(hidden =>
            {
                hidden.OpenComponent<MainLayoutMobile>(55);
                hidden.AddComponentParameter(56, "Body", Body);
                hidden.AddComponentParameter(57, "CurrentFantasyUrl", currentFantasyUrl);
                hidden.CloseComponent();
            }));
            builder.CloseComponent();
        }

        // Placed after the if/else chain, so it is rendered in the loading, maintenance and normal
        // states alike.
        builder.OpenComponent<CookieConsentHost>(58);
        builder.CloseComponent();
    }
}
