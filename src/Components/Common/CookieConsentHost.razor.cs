/*
 * Shows a cookie notice and a preferences panel, keeping a local analytics flag in step with
 * ISiteConsentService and passing the initial preferences and each later change to
 * IClarityConsentService. Nothing renders until the first OnAfterRenderAsync initializes the site
 * service, copies its analytics flag, applies the current preferences, subscribes to
 * PreferencesChanged and sets isReady. After that, BuildRenderTree shows either the short notice
 * with two buttons or, once showPreferences is set, a close button plus CookieConsentSettings
 * bound to analyticsEnabled. Button handlers change local fields and call the site service, and
 * Dispose detaches the change handler.
 */
using CalnoLix.WebUI.Services;
using CalnoLix.WebUI.Services.Interfaces;
using Microsoft.AspNetCore.Components;

namespace CalnoLix.WebUI.Components.Common;

/// <summary>
/// Host component showing the first-visit notice and the compact cookie preferences view.
/// </summary>
public class CookieConsentHost : ComponentBase, IDisposable
{
    /// <summary>
    /// Pending analytics choice shown in the settings panel; loaded from the service on first
    /// render, overwritten by PreferencesChanged and by the accept and decline handlers, and sent
    /// to the service only by the save, accept or decline handlers.
    /// </summary>
    private bool analyticsEnabled;
    /// <summary>
    /// False until first-render initialization finishes; while false BuildRenderTree emits nothing,
    /// so no notice appears before the stored preferences are known.
    /// </summary>
    private bool isReady;
    /// <summary>
    /// Chooses between the short notice (false) and the settings panel (true), and keeps the host
    /// visible even after the visitor has responded.
    /// </summary>
    private bool showPreferences;

    [Inject] private ISiteConsentService SiteConsentService { get; set; } = null!;
    [Inject] private IClarityConsentService ClarityConsentService { get; set; } = null!;

    /// <summary>
    /// The integer arguments are Blazor sequence numbers that let the diff match frames between
    /// renders; each call site keeps its own constant value, so new frames need new unique numbers
    /// rather than reused ones.
    /// </summary>
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        if (!isReady)
            return;

        // Example: a returning visitor whose preferences report HasResponded gets no markup, while
        // a visitor who has opened the settings panel keeps seeing it until a handler clears
        // showPreferences.
        if (SiteConsentService.CurrentPreferences.HasResponded && !showPreferences)
            return;

        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "class", "cookie-consent-host-root");
        __builder.OpenComponent<MudBlazor.MudPaper>(2);
        __builder.AddComponentParameter(3, "Class", "cookie-consent-shell");
        __builder.AddComponentParameter(4, "Elevation", 8);
        __builder.AddAttribute(5, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)(__builder2 =>
        {
            // False shows the short notice; true shows the settings panel in the else branch.
            if (!showPreferences)
            {
                __builder2.OpenComponent<MudBlazor.MudStack>(6);
                __builder2.AddComponentParameter(7, "Spacing", 2);
                __builder2.AddAttribute(8, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)(__builder3 =>
                {
                    __builder3.OpenComponent<MudBlazor.MudStack>(9);
                    __builder3.AddComponentParameter(10, "Spacing", 1);
                    __builder3.AddComponentParameter(11, "Class", "cookie-consent-summary-copy");
                    __builder3.AddAttribute(12, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)(__builder4 =>
                    {
                        __builder4.OpenComponent<MudBlazor.MudText>(13);
                        __builder4.AddComponentParameter(14, "Typo", MudBlazor.Typo.h6);
                        __builder4.AddAttribute(15, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)(__builder5 =>
                        {
                            __builder5.AddContent(16, "Cookies");
                        }));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(17, "\n                        ");
                        __builder4.OpenComponent<MudBlazor.MudText>(18);
                        __builder4.AddComponentParameter(19, "Typo", MudBlazor.Typo.body2);
                        __builder4.AddAttribute(20, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)(__builder5 =>
                        {
                            __builder5.AddMarkupContent(21, "\n                            Для работы сайта используются cookies. Включите пожалуйста аналитику, если хотите помочь мне улучшать интерфейс.\n                            ");
                            __builder5.OpenComponent<MudBlazor.MudLink>(22);
                            __builder5.AddComponentParameter(23, "Href", "/privacy-and-cookies");
                            __builder5.AddComponentParameter(24, "Underline", MudBlazor.Underline.Always);
                            __builder5.AddAttribute(25, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)(__builder6 =>
                            {
                                __builder6.AddMarkupContent(26, "Подробнее и настройки");
                            }));
                            __builder5.CloseComponent();
                        }));
                        __builder4.CloseComponent();
                    }));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(27, "\n\n                    ");
                    __builder3.OpenComponent<MudBlazor.MudStack>(28);
                    __builder3.AddComponentParameter(29, "Row", true);
                    __builder3.AddComponentParameter(30, "Spacing", 1);
                    __builder3.AddComponentParameter(31, "Justify", (MudBlazor.Justify?)MudBlazor.Justify.Center);
                    __builder3.AddComponentParameter(32, "Class", "cookie-consent-summary-actions");
                    __builder3.AddAttribute(33, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)(__builder4 =>
                    {
                        __builder4.OpenComponent<MudBlazor.MudButton>(34);
                        __builder4.AddComponentParameter(35, "Variant", MudBlazor.Variant.Outlined);
                        __builder4.AddComponentParameter(36, "Color", MudBlazor.Color.Info);
                        // An EventCallback created with this as receiver re-renders the component
                        // after the handler, so setting showPreferences is enough to switch views.
                        __builder4.AddComponentParameter(37, "OnClick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, OpenPreferences));
                        __builder4.AddAttribute(38, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)(__builder5 =>
                        {
                            __builder5.AddMarkupContent(39, "Выбрать вручную");
                        }));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(40, "\n                        ");
                        __builder4.OpenComponent<MudBlazor.MudButton>(41);
                        __builder4.AddComponentParameter(42, "Variant", MudBlazor.Variant.Filled);
                        __builder4.AddComponentParameter(43, "Color", MudBlazor.Color.Success);
                        // The same handler is passed to the settings panel as AcceptAllClicked, so
                        // both accept buttons behave identically.
                        __builder4.AddComponentParameter(44, "OnClick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, AcceptAnalyticsAsync));
                        __builder4.AddAttribute(45, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)(__builder5 =>
                        {
                            __builder5.AddMarkupContent(46, "Включить аналитику");
                        }));
                        __builder4.CloseComponent();
                    }));
                    __builder3.CloseComponent();
                }));
                __builder2.CloseComponent();
            }
            else
            {
                __builder2.OpenComponent<MudBlazor.MudStack>(47);
                __builder2.AddComponentParameter(48, "Spacing", 2);
                __builder2.AddAttribute(49, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)(__builder3 =>
                {
                    // Close button whose click runs ClosePreferences, returning to the short
                    // notice without saving the pending flag.
                    __builder3.OpenComponent<MudBlazor.MudIconButton>(50);
                    __builder3.AddComponentParameter(51, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 6.41L17.59 5 12 10.59 6.41 5 5 6.41 10.59 12 5 17.59 6.41 19 12 13.41 17.59 19 19 17.59 13.41 12z\"/>");
                    __builder3.AddComponentParameter(52, "Size", MudBlazor.Size.Small);
                    __builder3.AddComponentParameter(53, "Color", MudBlazor.Color.Default);
                    __builder3.AddComponentParameter(54, "Class", "cookie-consent-close-button");
                    __builder3.AddComponentParameter(55, "AriaLabel", "Закрыть настройки cookies");
                    __builder3.AddComponentParameter(56, "OnClick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, ClosePreferences));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(57, "\n\n                    ");
                    __builder3.OpenComponent<CookieConsentSettings>(58);
                    // Two-way binding pair: the settings panel receives the pending flag and
                    // reports toggles back through UpdateAnalyticsEnabledAsync, which only updates
                    // the local field.
                    __builder3.AddComponentParameter(59, "AnalyticsEnabled", analyticsEnabled);
                    __builder3.AddComponentParameter(60, "AnalyticsEnabledChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>(this, UpdateAnalyticsEnabledAsync));
                    // Create without a type argument binds parameterless callbacks, so these three
                    // handlers receive no event arguments.
                    __builder3.AddComponentParameter(61, "SaveClicked", Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, SavePreferencesAsync));
                    __builder3.AddComponentParameter(62, "AcceptAllClicked", Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, AcceptAnalyticsAsync));
                    __builder3.AddComponentParameter(63, "RejectAnalyticsClicked", Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, DeclineAnalyticsAsync));
                    __builder3.AddComponentParameter(64, "Title", "Настройки cookies");
                    __builder3.AddComponentParameter(65, "PrimaryActionText", "Сохранить настройки");
                    __builder3.AddAttribute(66, "DescriptionContent", (Microsoft.AspNetCore.Components.RenderFragment)(__builder4 =>
                    {
                        __builder4.OpenComponent<MudBlazor.MudText>(67);
                        __builder4.AddComponentParameter(68, "Typo", MudBlazor.Typo.body2);
                        __builder4.AddAttribute(69, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)(__builder5 =>
                        {
                            __builder5.AddMarkupContent(70, "\n                                Включите аналитику, если хотите помочь мне улучшать интерфейс. Подробнее на\n                                ");
                            __builder5.OpenComponent<MudBlazor.MudLink>(71);
                            __builder5.AddComponentParameter(72, "Href", "/privacy-and-cookies");
                            __builder5.AddAttribute(73, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)(__builder6 =>
                            {
                                __builder6.AddMarkupContent(74, "странице cookies");
                            }));
                            __builder5.CloseComponent();
                            __builder5.AddMarkupContent(75, ".\n                            ");
                        }));
                        __builder4.CloseComponent();
                    }));
                    __builder3.CloseComponent();
                }));
                __builder2.CloseComponent();
            }
        }));
        __builder.CloseComponent();
        __builder.CloseElement();
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        // Initialization runs once; later renders skip straight past it.
        if (!firstRender)
            return;

        // Must finish before CurrentPreferences is read, so the flag and the preferences applied
        // below reflect the loaded state.
        await SiteConsentService.InitializeAsync();

        analyticsEnabled = SiteConsentService.CurrentPreferences.AnalyticsEnabled;
        await ClarityConsentService.ApplyPreferencesAsync(SiteConsentService.CurrentPreferences);

        // Subscribed here, after the initial apply, so notifications raised during InitializeAsync
        // are not handled and Dispose removes this one subscription.
        SiteConsentService.PreferencesChanged += OnPreferencesChanged;

        isReady = true;
        // StateHasChanged is routed through InvokeAsync onto the renderer's context; with isReady
        // now true this render is the first that can produce markup.
        await InvokeAsync(StateHasChanged);
    }

    public void Dispose()
    {
        // Detaching stops the service from calling back into this component after it leaves the
        // page.
        SiteConsentService.PreferencesChanged -= OnPreferencesChanged;
    }

    private void OnPreferencesChanged(SiteConsentPreferences preferences)
    {
        // Set before the queued work runs, so any render that happens first already uses the new
        // flag.
        analyticsEnabled = preferences.AnalyticsEnabled;

        // The apply and re-render are queued through InvokeAsync so they run on the renderer's
        // context; the task is discarded, so the event raiser does not wait for them.
        _ = InvokeAsync(async () =>
        {
            await ClarityConsentService.ApplyPreferencesAsync(preferences);
            StateHasChanged();
        });
    }

    private void OpenPreferences()
    {
        // No explicit StateHasChanged is needed because the click EventCallback re-renders
        // afterwards.
        showPreferences = true;
    }

    private void ClosePreferences()
    {
        showPreferences = false;
    }

    private Task UpdateAnalyticsEnabledAsync(bool value)
    {
        // Holds the choice without persisting it; closing the panel with ClosePreferences leaves
        // the unsaved value in the field until a later PreferencesChanged or handler overwrites
        // it.
        analyticsEnabled = value;
        return Task.CompletedTask;
    }

    private async Task SavePreferencesAsync()
    {
        // Persists the pending flag; the panel closes only after SaveAsync completes, so if it
        // throws showPreferences stays true.
        await SiteConsentService.SaveAsync(analyticsEnabled);
        showPreferences = false;
    }

    private async Task AcceptAnalyticsAsync()
    {
        // Set before the await so the render Blazor performs while the async handler is pending
        // already shows analytics on.
        analyticsEnabled = true;
        await SiteConsentService.AcceptAnalyticsAsync();
        showPreferences = false;
    }

    private async Task DeclineAnalyticsAsync()
    {
        // Set before the await for the same reason as in AcceptAnalyticsAsync; the panel closes
        // only once the service call succeeds.
        analyticsEnabled = false;
        await SiteConsentService.DeclineAnalyticsAsync();
        showPreferences = false;
    }
}
