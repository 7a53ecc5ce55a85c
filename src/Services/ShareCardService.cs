/*
 * Copies a share link for a result to the clipboard, can make the result public, reports the
 * outcome with a snackbar, and then asks the server to generate the share image. Failures in the
 * last step are silent.
 */
using CalnoLix.Models;
using CalnoLix.Models.Commands;
using CalnoLix.Models.DTOs;
using CalnoLix.WebUI.Services.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using MudBlazor;

namespace CalnoLix.WebUI.Services;

public class ShareCardService : IShareCardService
{
    private const string DefaultSuccessMessage = "Ссылка скопирована";

    private readonly NavigationManager navigationManager;
    private readonly IJSRuntime jsRuntime;
    private readonly ISnackbar snackbar;
    private readonly IBrowserCommandHandler<GenerateShareImageCommand, ShareImageDto> generateShareImageCommandHandler;

    public ShareCardService(
        NavigationManager navigationManager,
        IJSRuntime jsRuntime,
        ISnackbar snackbar,
        IBrowserCommandHandler<GenerateShareImageCommand, ShareImageDto> generateShareImageCommandHandler)
    {
        this.navigationManager = navigationManager;
        this.jsRuntime = jsRuntime;
        this.snackbar = snackbar;
        this.generateShareImageCommandHandler = generateShareImageCommandHandler;
    }

    /// <summary>
    /// Order matters: the link is copied before makePublicAsync runs. If making the result public
    /// throws, an error is shown and image generation is skipped, even though the link is already
    /// on the clipboard.
    /// </summary>
    public async Task ShareAsync(string kind, int sessionId,
        Func<Task>? makePublicAsync = null, string? successMessage = null, string? name = null)
    {
        // The relative share path is resolved against the app base URI, so the copied link is
        // absolute.
        var url = navigationManager.ToAbsoluteUri(ShareImages.BuildPath(kind, sessionId, name)).ToString();
        var copied = await jsRuntime.InvokeAsync<bool>("pwShare.copy", url);

        if (makePublicAsync is not null)
        {
            try
            {
                await makePublicAsync();
            }
            catch (Exception ex)
            {
                snackbar.Add($"Не удалось открыть доступ к результату: {ex.Message}", Severity.Error);
                return;
            }
        }

        // When copying fails, the URL itself is shown as an info message instead of a success
        // message.
        snackbar.Add(copied ? successMessage ?? DefaultSuccessMessage : url,
            copied ? Severity.Success : Severity.Info);

        // Any exception from image generation is swallowed, because the share has already been
        // reported to the user.
        try
        {
            await generateShareImageCommandHandler.Handle(new GenerateShareImageCommand
            {
                Kind = kind,
                SessionId = sessionId
            });
        }
        catch (Exception)
        {
        }
    }
}
