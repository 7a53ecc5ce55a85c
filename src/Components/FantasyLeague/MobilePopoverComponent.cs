/*
 * Renders a trigger that shows Content either in a MudBlazor tooltip or in a tap-to-open popover,
 * and closes that popover on outside clicks. Opening sets IsOpen and a pending flag. After the
 * next render, OnAfterRenderAsync passes the captured container element and a .NET object
 * reference to the JavaScript function registerMobilePopover under this instance's popoverId. The
 * script can call back OnOutsideClickAsync, which closes the popover and unregisters; disposal
 * also unregisters and releases the reference. An optional edit callback adds a clickable area on
 * the tooltip trigger and a button inside the popover.
 */
using System;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MudBlazor;

namespace CalnoLix.WebUI.Components.FantasyLeague;

public class MobilePopoverComponent : ComponentBase, IAsyncDisposable
{
    /// <summary>
    /// Added as a bare attribute to each plain element built below, so styles keyed on it apply to
    /// them; the MudBlazor components receive parameters instead and do not carry it.
    /// </summary>
    private const string ScopeAttribute = "b-mfri97j3v9";

    /// <summary>
    /// Per-instance key of 32 hex digits with no dashes that pairs each register call with its
    /// unregister call in the script.
    /// </summary>
    private readonly string popoverId = Guid.NewGuid().ToString("N");
    /// <summary>
    /// Created on the first registration and reused for later ones; DisposeAsync releases it.
    /// </summary>
    private DotNetObjectReference<MobilePopoverComponent>? dotNetReference;

    [Inject]
    private IJSRuntime? JSRuntime { get; set; }

    [Parameter]
    public RenderFragment? TriggerContent { get; set; }

    [Parameter]
    public RenderFragment? Content { get; set; }

    [Parameter]
    public string? TooltipClass { get; set; }

    [Parameter]
    public string? TriggerClass { get; set; }

    [Parameter]
    public string? Title { get; set; }

    [Parameter]
    public EventCallback OnEditClick { get; set; }

    [Parameter]
    public string? EditButtonText { get; set; }

    [Parameter]
    public bool AlwaysUsePopover { get; set; } = false;

    /// <summary>
    /// Filled by the element reference capture during rendering, so it is only usable after a
    /// render, which is why registration waits for OnAfterRenderAsync.
    /// </summary>
    private ElementReference MobileContainerRef { get; set; }

    /// <summary>
    /// Set when the popover opens and cleared once registration starts, so each opening registers
    /// the outside-click handler once even though the component re-renders.
    /// </summary>
    private bool IsRegisterPending { get; set; }

    private bool IsOpen { get; set; }

    private Task ToggleAsync()
    {
        IsOpen = !IsOpen;
        // Closing through the trigger sets the flag false, so OnAfterRenderAsync skips
        // registration.
        IsRegisterPending = IsOpen;
        _ = InvokeAsync(StateHasChanged);
        return Task.CompletedTask;
    }

    private Task CloseAsync()
    {
        // Returning early when already closed makes repeated closes, such as the close button
        // followed by an outside click, a no-op with no second unregister call.
        if (!IsOpen)
        {
            return Task.CompletedTask;
        }

        IsOpen = false;
        IsRegisterPending = false;
        // Unregistering and re-rendering are started without waiting, so this method, and a
        // JavaScript call reaching it through OnOutsideClickAsync, return a completed task at
        // once.
        _ = UnregisterOutsideClickAsync();
        _ = InvokeAsync(StateHasChanged);
        return Task.CompletedTask;
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        // firstRender is not used; registration happens only on a render that follows an opening
        // while the popover is still open.
        if (!IsRegisterPending || !IsOpen)
        {
            return;
        }

        // Cleared before the await so a render that happens while registration is in flight does
        // not register a second time.
        IsRegisterPending = false;
        await RegisterOutsideClickAsync();
    }

    /// <summary>
    /// Marked JSInvokable so the script holding dotNetReference can call it by name.
    /// </summary>
    [JSInvokable]
    public Task OnOutsideClickAsync()
    {
        return CloseAsync();
    }

    private async Task RegisterOutsideClickAsync()
    {
        // Without an injected runtime nothing is registered, and the popover closes only through
        // the trigger or the close button.
        if (JSRuntime is null)
        {
            return;
        }

        dotNetReference ??= DotNetObjectReference.Create(this);

        await JSRuntime.InvokeVoidAsync(
            "registerMobilePopover",
            popoverId,
            MobileContainerRef,
            dotNetReference);
    }

    private async Task UnregisterOutsideClickAsync()
    {
        if (JSRuntime is null)
        {
            return;
        }

        await JSRuntime.InvokeVoidAsync("unregisterMobilePopover", popoverId);
    }

    private async Task HandleDesktopEditClickAsync()
    {
        if (OnEditClick.HasDelegate)
        {
            await OnEditClick.InvokeAsync();
        }
    }

    /// <summary>
    /// Closes first so the popover is gone before the callback runs, unlike the tooltip path, which
    /// only forwards the click.
    /// </summary>
    private async Task HandleMobileEditClickAsync()
    {
        await CloseAsync();

        if (OnEditClick.HasDelegate)
        {
            await OnEditClick.InvokeAsync();
        }
    }

    /// <summary>
    /// Null, empty or whitespace EditButtonText falls back to the built-in label.
    /// </summary>
    private string GetEditButtonText()
    {
        if (!string.IsNullOrWhiteSpace(EditButtonText))
        {
            return EditButtonText;
        }

        return "Изменить";
    }

    /// <summary>
    /// The base class is always present, and a caller's TriggerClass is appended after a space:
    /// "big" gives "mobile-popover-trigger big".
    /// </summary>
    private string GetTriggerClass()
    {
        if (string.IsNullOrWhiteSpace(TriggerClass))
        {
            return "mobile-popover-trigger";
        }

        return $"mobile-popover-trigger {TriggerClass}";
    }

    /// <summary>
    /// Sequence numbers are fixed literals per source position, as Blazor's diffing needs, and the
    /// two tooltip branches use 10–14 and 15 so they count as different structures.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "mobile-popover-root");
        builder.AddAttribute(2, ScopeAttribute);

        // When AlwaysUsePopover is false, TriggerContent is rendered twice, inside the tooltip and
        // as the popover trigger, under separate desktop and mobile wrapper classes.
        if (!AlwaysUsePopover)
        {
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "mobile-popover-desktop");
            builder.AddAttribute(5, ScopeAttribute);

            builder.OpenComponent<MudTooltip>(6);
            builder.AddComponentParameter(7, "Class", TooltipClass);
            builder.AddComponentParameter(8, "RootStyle", "width: 100%;");
            builder.AddAttribute(9, "ChildContent", (RenderFragment)(tooltipBuilder =>
            {
                // With an edit callback, the tooltip trigger is wrapped in a clickable div that
                // invokes it directly.
                if (OnEditClick.HasDelegate)
                {
                    tooltipBuilder.OpenElement(10, "div");
                    tooltipBuilder.AddAttribute(11, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleDesktopEditClickAsync));
                    tooltipBuilder.AddAttribute(12, "class", "mobile-popover-desktop-edit-trigger");
                    tooltipBuilder.AddAttribute(13, ScopeAttribute);
                    tooltipBuilder.AddContent(14, TriggerContent);
                    tooltipBuilder.CloseElement();
                    return;
                }

                tooltipBuilder.AddContent(15, TriggerContent);
            }));
            builder.AddAttribute(16, "TooltipContent", (RenderFragment)(contentBuilder =>
            {
                contentBuilder.AddContent(17, Content);
            }));
            builder.CloseComponent();

            builder.CloseElement();
        }

        builder.OpenElement(18, "div");
        // With AlwaysUsePopover the wrapper gets an empty class, so the popover is not tied to the
        // mobile-only class.
        builder.AddAttribute(19, "class", AlwaysUsePopover ? "" : "mobile-popover-mobile");
        builder.AddAttribute(20, ScopeAttribute);

        builder.OpenElement(21, "div");
        builder.AddAttribute(22, "class", "mobile-popover-container");
        builder.AddAttribute(23, ScopeAttribute);
        builder.AddElementReferenceCapture(24, value => MobileContainerRef = value);

        builder.OpenElement(25, "div");
        builder.AddAttribute(26, "class", GetTriggerClass());
        builder.AddAttribute(27, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ToggleAsync));
        builder.AddAttribute(28, ScopeAttribute);
        builder.AddContent(29, TriggerContent);
        builder.CloseElement();

        builder.AddMarkupContent(30, "\n            ");

        builder.OpenComponent<MudPopover>(31);
        // Open follows IsOpen, so each toggle or close shows or hides the popover on the next
        // render.
        builder.AddComponentParameter(32, "Open", IsOpen);
        builder.AddComponentParameter(33, "AnchorOrigin", Origin.BottomCenter);
        builder.AddComponentParameter(34, "TransformOrigin", Origin.TopCenter);
        builder.AddComponentParameter(35, "Class", "popover-events mobile-popover-centered");
        builder.AddAttribute(36, "ChildContent", (RenderFragment)(popoverBuilder =>
        {
            popoverBuilder.OpenElement(37, "div");
            popoverBuilder.AddAttribute(38, "class", "log-popover-content mobile-popover-content");
            popoverBuilder.AddAttribute(39, ScopeAttribute);

            popoverBuilder.OpenElement(40, "div");
            popoverBuilder.AddAttribute(41, "class", "mobile-popover-header");
            popoverBuilder.AddAttribute(42, ScopeAttribute);

            // A null or whitespace Title leaves out only the title text; the header with the close
            // button is always rendered.
            if (!string.IsNullOrWhiteSpace(Title))
            {
                popoverBuilder.OpenComponent<MudText>(43);
                popoverBuilder.AddComponentParameter(44, "Typo", Typo.subtitle2);
                popoverBuilder.AddComponentParameter(45, "Class", "mobile-popover-title");
                popoverBuilder.AddAttribute(46, "ChildContent", (RenderFragment)(titleBuilder =>
                {
                    titleBuilder.AddContent(47, Title);
                }));
                popoverBuilder.CloseComponent();
            }

            popoverBuilder.OpenComponent<MudIconButton>(48);
            popoverBuilder.AddComponentParameter(49, "Icon", Icons.Material.Filled.Close);
            popoverBuilder.AddComponentParameter(50, "Size", Size.Medium);
            popoverBuilder.AddComponentParameter(51, "Class", "mobile-popover-close");
            popoverBuilder.AddComponentParameter(52, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, CloseAsync));
            popoverBuilder.CloseComponent();

            popoverBuilder.CloseElement();

            popoverBuilder.AddMarkupContent(53, "\n                    ");

            popoverBuilder.OpenElement(54, "div");
            popoverBuilder.AddAttribute(55, "class", "mobile-popover-body");
            popoverBuilder.AddAttribute(56, ScopeAttribute);
            popoverBuilder.AddContent(57, Content);
            popoverBuilder.CloseElement();

            // The edit button appears only when a caller has bound OnEditClick.
            if (OnEditClick.HasDelegate)
            {
                popoverBuilder.OpenComponent<MudButton>(58);
                popoverBuilder.AddComponentParameter(59, "Variant", Variant.Filled);
                popoverBuilder.AddComponentParameter(60, "StartIcon", Icons.Material.Filled.Edit);
                popoverBuilder.AddComponentParameter(61, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleMobileEditClickAsync));
                popoverBuilder.AddComponentParameter(62, "FullWidth", true);
                popoverBuilder.AddComponentParameter(63, "Class", "mobile-popover-edit-button");
                popoverBuilder.AddAttribute(64, "ChildContent", (RenderFragment)(buttonBuilder =>
                {
                    buttonBuilder.AddContent(65, GetEditButtonText());
                }));
                popoverBuilder.CloseComponent();
            }

            popoverBuilder.CloseElement();
        }));
        builder.CloseComponent();

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Unregisters even if the popover was never opened, then releases the object reference if one
    /// was created.
    /// </summary>
    public async ValueTask DisposeAsync()
    {
        await UnregisterOutsideClickAsync();
        dotNetReference?.Dispose();
    }
}
