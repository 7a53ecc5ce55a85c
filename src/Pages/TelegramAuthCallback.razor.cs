/*
 * Finishes the Telegram provider-linking redirect by handing it to the linking service once, after
 * the page's first render.
 */
using CalnoLix.WebUI.Layout;
using CalnoLix.WebUI.Services.Interfaces;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace CalnoLix.WebUI.Pages;

[Route("/auth/telegram/callback")]
public partial class TelegramAuthCallback
{
    [Inject] private IProviderLinkingService ProviderLinking { get; set; } = default!;

    private bool started;

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        // started keeps the completion from running more than once per component instance.
        if (!firstRender || started) return;

        started = true;
        await ProviderLinking.CompleteTelegramRedirectAsync();
    }
}
