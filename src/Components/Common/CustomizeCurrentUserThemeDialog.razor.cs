/*
 * Code-behind for a dialog that loads a user's player link, premium cosmetic variants and social
 * handles, lets them be edited, and saves them back. OnInitializedAsync picks the target email
 * (TargetUserEmail, or the signed-in user's), queries the saved customization and fills the
 * fields. The initializing flag is true while loading or saving. After loading, OnAfterRenderAsync
 * can run a one-time script call that scrolls to and highlights the Telegram bot field. Save sends
 * every field in one command, closes the dialog with the command's result, and reloads the page
 * when the edited profile belongs to the current user.
 */
#nullable enable
using CalnoLix.Models;
using CalnoLix.Models.Commands;
using CalnoLix.Models.DTOs;
using CalnoLix.Models.Queries;
using CalnoLix.Models.QueryResults;
using CalnoLix.WebUI.Components.Players;
using CalnoLix.WebUI.Services.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using MudBlazor;

namespace CalnoLix.WebUI.Components.Common;

public partial class CustomizeCurrentUserThemeDialog : BaseViewComponent
{
    private const string TelegramBotNameFieldAnchorId = "tg-bot-name-field-anchor";
    private const string TelegramBotFieldHighlightClassName = "tg-bot-field-highlight";

#pragma warning disable 0414, 8618
    private DialogOptions Options { get; set; } = null!;

    [Parameter]
    public bool? FocusTelegramBotNameField { get; set; }

    [Parameter]
    public string? TargetUserEmail { get; set; }

    [Parameter]
    public string? DialogTitle { get; set; }
#pragma warning restore 0414, 8618

    [Parameter]
    public MafiaPlayerInfoDto? InitialSelectedPlayer { get; set; }
    [CascadingParameter] private IMudDialogInstance MudDialog { get; set; } = null!;
    [Inject] private IProviderLinkingService ProviderLinking { get; set; } = null!;
    [Inject] private IBrowserQueryHandler<GetPlayerCustomizationQuery, List<GetPlayerCustomizationQueryResult>> QueryHandler { get; set; } = null!;
    [Inject] private IBrowserCommandHandler<SetPlayerForCurrentUserCommand, int> CommandHandler { get; set; } = null!;

    /// <summary>
    /// Null before initialization starts; the render guard tests only for true, so null does not
    /// block it.
    /// </summary>
    private bool? initializing;
    private int? playerId;
    private MafiaPlayerInfoDto? selectedPlayer;
    private PremiumBackgroundVariant selectedProfileBackgroundVariant;
    private PremiumRatingBarVariant selectedRatingLineVariant;
    private PremiumAvatarBorderVariant selectedAvatarBorderVariant;
    private string? telegram;
    private string? twitch;
    private string? instagram;
    private string? youTube;
    private GetAccountLinkStatusQueryResult? linkStatus;
    private bool isOwnProfile;
    /// <summary>
    /// Keeps the scroll-and-highlight call to a single run per dialog instance, even though
    /// OnAfterRenderAsync runs on every render.
    /// </summary>
    private bool focusApplied;

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();

        initializing = true;
        Options = new DialogOptions
        {
            CloseButton = false,
            FullWidth = true,
            Position = DialogPosition.Center,
            NoHeader = true
        };

        var customizationEmail = GetCustomizationEmail();
        // On this path initializing stays true, because the method returns before clearing it.
        if (string.IsNullOrEmpty(customizationEmail))
        {
            Snackbar.Add("Пожалуйста, войдите в систему, чтобы настроить профиль.", Severity.Error);
            MudDialog?.Close(DialogResult.Cancel());
            return;
        }

        selectedPlayer = InitialSelectedPlayer;
        var existing = (await QueryHandler.Handle(new GetPlayerCustomizationQuery
        {
            CurrentUserEmail = customizationEmail
        }))?.FirstOrDefault();
        // A saved link takes priority over the passed-in player. For example, saved id 5 with
        // InitialSelectedPlayer id 7 gives playerId 5, and the next check clears selectedPlayer
        // because 7 != 5. If neither source has a player, playerId stays null.
        playerId = existing?.PlayerId ?? InitialSelectedPlayer?.PlayerId;
        if (playerId is not null && selectedPlayer?.PlayerId != playerId)
        {
            selectedPlayer = null;
        }
        // Without a saved record, each variant falls back to its enum default.
        selectedProfileBackgroundVariant = existing?.PremiumBackgroundVariant ?? default;
        selectedRatingLineVariant = existing?.RatingBarVariant ?? default;
        selectedAvatarBorderVariant = existing?.AvatarBorderVariant ?? default;
        telegram = existing?.Telegram;
        twitch = existing?.Twitch;
        instagram = existing?.Instagram;
        youTube = existing?.YouTube;

        // The email match ignores case. Link status is loaded only for the user's own profile;
        // otherwise linkStatus stays null.
        isOwnProfile = string.IsNullOrWhiteSpace(TargetUserEmail)
                       || string.Equals(TargetUserEmail, CurrentUser?.Email, StringComparison.OrdinalIgnoreCase);
        if (isOwnProfile)
        {
            linkStatus = await ProviderLinking.LoadStatusAsync();
        }

        initializing = false;
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        await base.OnAfterRenderAsync(firstRender);
        // Waits until loading has finished, so the anchor element can be on the page before the
        // script looks for it.
        if (focusApplied || FocusTelegramBotNameField != true || initializing == true)
        {
            return;
        }

        focusApplied = true;
        // Passes the anchor id and the highlight class name to the page's script function.
        await JsRuntime.InvokeVoidAsync(
            "scrollToAndHighlight",
            TelegramBotNameFieldAnchorId,
            TelegramBotFieldHighlightClassName,
            10200);
    }

    private async Task Save()
    {
        var customizationEmail = GetCustomizationEmail();
        // With no player or no email, the dialog closes as cancelled and nothing is sent.
        if (playerId == null || string.IsNullOrEmpty(customizationEmail))
        {
            MudDialog?.Close(DialogResult.Cancel());
            return;
        }

        initializing = true;

        var result = await CommandHandler.Handle(new SetPlayerForCurrentUserCommand
        {
            CurrentUserEmail = customizationEmail,
            PlayerId = playerId.Value,
            PremiumBackgroundVariant = selectedProfileBackgroundVariant,
            PremiumRatingLineVariant = selectedRatingLineVariant,
            PremiumAvatarBorderVariant = selectedAvatarBorderVariant,
            Telegram = telegram,
            Twitch = twitch,
            Instagram = instagram,
            YouTube = youTube
        });
        MudDialog?.Close(DialogResult.Ok(result));
        initializing = false;

        // customizationEmail equals the current user's email when no target was given. A forced
        // reload then refreshes every view of that profile.
        if (string.Equals(customizationEmail, CurrentUser?.Email, StringComparison.OrdinalIgnoreCase))
        {
            NavManager.NavigateTo(NavManager.Uri, forceLoad: true);
        }
    }

    private string? GetCustomizationEmail()
    {
        // A whitespace-only target counts as absent.
        if (string.IsNullOrWhiteSpace(TargetUserEmail))
        {
            return CurrentUser?.Email;
        }

        return TargetUserEmail;
    }

    private string? ResolveDialogTitle()
    {
        // An explicit title wins. Otherwise the generic title is used for the user's own profile,
        // and for another user it gets that user's email appended.
        if (!string.IsNullOrWhiteSpace(DialogTitle))
        {
            return DialogTitle;
        }

        if (string.IsNullOrWhiteSpace(TargetUserEmail)
            || string.Equals(TargetUserEmail, CurrentUser?.Email, StringComparison.OrdinalIgnoreCase))
        {
            return "Настройка профиля";
        }

        return "Настройка профиля: " + TargetUserEmail;
    }
}
