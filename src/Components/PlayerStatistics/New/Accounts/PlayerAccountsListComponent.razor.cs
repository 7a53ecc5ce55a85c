/*
 * Shows the game accounts linked to one player as a grid of cards. It also lets the signed-in user
 * file requests to add or remove an account, cancel requests they wrote, and choose a main
 * account. OnParametersSetAsync drives loading: when PlayerId changes it fetches the accounts over
 * HTTP, then the nickname-registry issues, then whether the user may set the main account, and it
 * clears that state when PlayerId becomes null. BuildRenderTree reads the fields those loads fill
 * and shows a prompt, skeletons, an error or the card grid. Click handlers send commands through
 * injected handlers and reload the affected list, dropping results for a player no longer shown.
 */
using FluentValidation.Results;
using CalnoLix.Models;
using CalnoLix.Models.Commands;
using CalnoLix.Models.DTOs;
using CalnoLix.Models.Queries;
using CalnoLix.Models.Queries.NicknameRegistry;
using CalnoLix.Models.Queries.Players;
using CalnoLix.Models.QueryResults;
using CalnoLix.Models.Validators;
using CalnoLix.Utils;
using CalnoLix.WebUI.Services.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using System.Net.Http.Json;

namespace CalnoLix.WebUI.Components.PlayerStatistics.New.Accounts;

/// <summary>
/// The tree is built by hand in BuildRenderTree. CurrentUser, HttpClient, DialogService, Snackbar
/// and InvalidateCurrentUser are not declared in this class, so they come from BaseViewComponent.
/// </summary>
public class PlayerAccountsListComponent : BaseViewComponent
{
    /// <summary>
    /// SVG inner markup handed to the Icon and StartIcon parameters of MudBlazor components below.
    /// The cards draw their icons from these constants.
    /// </summary>
    private const string PersonAddIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M15 12c2.21 0 4-1.79 4-4s-1.79-4-4-4-4 1.79-4 4 1.79 4 4 4zm-9-2V7H4v3H1v2h3v3h2v-3h3v-2H6zm9 4c-2.67 0-8 1.34-8 4v2h16v-2c0-2.66-5.33-4-8-4z\"/>";
    private const string AddIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 13h-6v6h-2v-6H5v-2h6V5h2v6h6v2z\"/>";
    private const string CloseIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 6.41L17.59 5 12 10.59 6.41 5 5 6.41 10.59 12 5 17.59 6.41 19 12 13.41 17.59 19 19 17.59 13.41 12z\"/>";
    private const string UndoIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12.5 8c-2.65 0-5.05.99-6.9 2.6L2 7v9h9l-3.62-3.62c1.39-1.16 3.16-1.88 5.12-1.88 3.54 0 6.55 2.31 7.6 5.5l2.37-.78C21.08 11.03 17.15 8 12.5 8z\"/>";
    private const string StarIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 17.27 18.18 21l-1.64-7.03L22 9.24l-7.19-.61L12 2 9.19 8.63 2 9.24l5.46 4.73L5.82 21z\"/>";
    private const string StarBorderIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M22 9.24l-7.19-.62L12 2 9.19 8.63 2 9.24l5.46 4.73L5.82 21 12 17.27 18.18 21l-1.63-7.03L22 9.24zM12 15.4l-3.76 2.27 1-4.28-3.32-2.88 4.38-.38L12 6.1l1.71 4.04 4.38.38-3.32 2.88 1 4.28L12 15.4z\"/>";
    private const string HourglassIcon = "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><path d=\"M6,2l0.01,6L10,12l-3.99,4.01L6,22h12v-6l-4-4l4-3.99V2H6z M16,16.5V20H8v-3.5l4-4L16,16.5z\"/></g>";

    /// <summary>
    /// Gets the current user's customization records. CheckCanSetMainAccountAsync treats a record
    /// whose PlayerId matches the shown player as permission to choose that player's main account.
    /// </summary>
    [Inject]
    private IBrowserQueryHandler<GetPlayerCustomizationQuery, List<GetPlayerCustomizationQueryResult>> PlayerCustomizationQueryHandler { get; set; }

    /// <summary>
    /// Loads the add and delete requests filed for a player. They fill nicknameRegistryIssues, from
    /// which the pending cards and pending-delete styling are derived.
    /// </summary>
    [Inject]
    private IBrowserQueryHandler<SelectNicknameRegistryIssuesQuery, NicknameRegistryIssuesQueryResult> NicknameRegistryIssuesQueryHandler { get; set; }

    /// <summary>
    /// Marks one account as main. OnSetMainAccountClicked treats a result greater than zero as
    /// success.
    /// </summary>
    [Inject]
    private IBrowserCommandHandler<SetMainPlayerInfoCommand, int> SetMainPlayerInfoHandler { get; set; }

    /// <summary>
    /// Removes a request by its Id. DeleteNicknameRegistryIssueAsync treats a result greater than
    /// zero as success.
    /// </summary>
    [Inject]
    private IBrowserCommandHandler<DeleteNicknameRegistryIssueCommand, int> DeleteNicknameRegistryIssueHandler { get; set; }

    /// <summary>
    /// Creates both kinds of request, add and delete, told apart by IssueType. A returned id
    /// greater than zero is read as success by both callers.
    /// </summary>
    [Inject]
    private IBrowserCommandHandler<CreateNicknameRegistryIssueCommand, int> NicknameRegistryCommandHandler { get; set; }

    /// <summary>
    /// The player whose accounts are shown. Null switches the component to the "select a player"
    /// prompt and resets the loaded state in OnParametersSetAsync.
    /// </summary>
    [Parameter]
    public int? PlayerId { get; set; }

    /// <summary>
    /// Accounts after filtering and sorting in LoadPlayerAccountsAsync. Each is rendered as one
    /// card between the pending-add cards and the add-profile card.
    /// </summary>
    private List<MafiaPlayerInfoDto> playerAccounts = new();
    /// <summary>
    /// Every request loaded for the current player. The two computed lists below split it by
    /// IssueType for rendering.
    /// </summary>
    private List<NicknameRegistryIssueDto> nicknameRegistryIssues = new();
    /// <summary>
    /// While true, BuildRenderTree shows three skeleton items instead of the grid. This check ranks
    /// above the error check.
    /// </summary>
    private bool isPlayerAccountsLoading;
    /// <summary>
    /// Message for a failed account load. When set, it replaces the whole grid with an error alert,
    /// including the add-profile card.
    /// </summary>
    private string? playerAccountsError;
    /// <summary>
    /// Id whose accounts were loaded successfully. OnParametersSetAsync compares PlayerId against
    /// it to skip reloading on unrelated parameter updates. It is set only after a successful
    /// response, so a failed load is retried on the next parameter set.
    /// </summary>
    private int? lastLoadedPlayerId;

    /// <summary>
    /// Two-way bound to the URL text field through TextChanged. It is cleared only after a request
    /// is created successfully.
    /// </summary>
    private string? newAccountUrl;
    private string? newAvatarUrl;
    private string? addProfileError;
    /// <summary>
    /// Disables the submit button and shows its loading state while OnAddProfileSubmit is past the
    /// confirmation dialog.
    /// </summary>
    private bool isAddProfileInProgress;
    /// <summary>
    /// Passed as Disabled to every "make main" button, so only one set-main command is sent at a
    /// time.
    /// </summary>
    private bool isSettingMainAccount;
    /// <summary>
    /// Recomputed per player in CheckCanSetMainAccountAsync and reset to false whenever PlayerId is
    /// cleared. Without it, no "make main" button is rendered.
    /// </summary>
    private bool canSetMainAccount;
    /// <summary>
    /// One validator instance serves both the text field's inline message (ValidateAccountUrl) and
    /// the button's disabled state.
    /// </summary>
    private readonly PlayerAccountUrlValidator accountUrlValidator = new();

    /// <summary>
    /// Builds a new filtered list on each access. BuildRenderTree reads it inside the grid
    /// fragment, so it reflects the issues at the time the grid renders.
    /// </summary>
    private List<NicknameRegistryIssueDto> pendingAddProfileIssues =>
        nicknameRegistryIssues.Where(i => i.IssueType == NicknameRegistryIssueType.AddingProfile).ToList();

    /// <summary>
    /// Read once per account card through GetPendingDeleteIssueForAccount, so each card filters the
    /// full issue list again.
    /// </summary>
    private List<NicknameRegistryIssueDto> pendingDeleteProfileIssues =>
        nicknameRegistryIssues.Where(i => i.IssueType == NicknameRegistryIssueType.DeletingProfile).ToList();

    /// <summary>
    /// Evaluated on every render of the add card. A null or whitespace URL disables the button
    /// before the validator runs, and the null-coalescing only satisfies the validator's parameter
    /// type. The button is also disabled while a submit is running or no player is selected.
    /// </summary>
    private bool IsAddProfileButtonDisabled =>
        string.IsNullOrWhiteSpace(newAccountUrl) ||
        isAddProfileInProgress ||
        !PlayerId.HasValue ||
        !accountUrlValidator.Validate(newAccountUrl ?? string.Empty).IsValid;

    /// <summary>
    /// Picks one of four states in priority order: no player, loading, load error, loaded grid. A
    /// loading or error state hides the add-profile card as well, because it lives inside the grid
    /// branch.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        // Adds an attribute with no value to the wrapper div. Blazor CSS isolation scopes a
        // component's styles through an attribute of this form.
        builder.AddAttribute(1, "b-3mnpi2caiv");

        // Checked first, so a stale error or loading flag never shows once PlayerId is null.
        if (!PlayerId.HasValue)
        {
            builder.OpenComponent<MudAlert>(2);
            builder.AddComponentParameter(3, "Severity", Severity.Info);
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(alertBuilder =>
            {
                alertBuilder.AddMarkupContent(5, "Выберите игрока, чтобы увидеть аккаунты.");
            }));
            builder.CloseComponent();
        }
        else if (isPlayerAccountsLoading)
        {
            builder.OpenComponent<MudGrid>(6);
            builder.AddComponentParameter(7, "Spacing", 3);
            builder.AddComponentParameter(8, "Class", "player-accounts-grid");
            builder.AddAttribute(9, "ChildContent", (RenderFragment)(gridBuilder =>
            {
                // Three placeholder items while loading. The loop reuses the same sequence numbers
                // on each pass, which Blazor allows because they identify code locations, not
                // iterations.
                for (int c = 0; c < 3; c++)
                {
                    gridBuilder.OpenComponent<MudItem>(10);
                    gridBuilder.AddComponentParameter(11, "xs", 12);
                    gridBuilder.AddComponentParameter(12, "md", 6);
                    gridBuilder.AddComponentParameter(13, "lg", 4);
                    gridBuilder.AddAttribute(14, "ChildContent", (RenderFragment)(itemBuilder =>
                    {
                        itemBuilder.OpenComponent<MudSkeleton>(15);
                        itemBuilder.AddComponentParameter(16, "Height", "140px");
                        itemBuilder.AddComponentParameter(17, "Animation", Animation.Wave);
                        itemBuilder.AddComponentParameter(18, "Class", "rounded");
                        itemBuilder.CloseComponent();
                    }));
                    gridBuilder.CloseComponent();
                }
            }));
            builder.CloseComponent();
        }
        else if (!string.IsNullOrWhiteSpace(playerAccountsError))
        {
            builder.OpenComponent<MudAlert>(19);
            builder.AddComponentParameter(20, "Severity", Severity.Error);
            builder.AddAttribute(21, "ChildContent", (RenderFragment)(alertBuilder =>
            {
                alertBuilder.AddContent(22, playerAccountsError);
            }));
            builder.CloseComponent();
        }
        else
        {
            // Captures the current list reference in a local. The grid fragment below runs when
            // MudGrid renders its child content, and it iterates this captured list even if the
            // field is reassigned before then.
            List<MafiaPlayerInfoDto> accounts = playerAccounts;
            builder.OpenComponent<MudGrid>(23);
            builder.AddComponentParameter(24, "Spacing", 3);
            builder.AddComponentParameter(25, "Class", "player-accounts-grid");
            builder.AddAttribute(26, "ChildContent", (RenderFragment)(gridBuilder =>
            {
                // Pending add requests come first, then real accounts, then the add card last.
                // Each group uses its own sequence range (27, 100, 205) so the diff can tell the
                // groups apart.
                foreach (NicknameRegistryIssueDto issue in pendingAddProfileIssues)
                {
                    gridBuilder.OpenComponent<MudItem>(27);
                    gridBuilder.AddComponentParameter(28, "xs", 12);
                    gridBuilder.AddComponentParameter(29, "md", 6);
                    gridBuilder.AddComponentParameter(30, "lg", 4);
                    gridBuilder.AddComponentParameter(31, "xl", 3);
                    gridBuilder.AddAttribute(32, "ChildContent", RenderPendingAddProfileCard(issue));
                    gridBuilder.CloseComponent();
                }

                foreach (MafiaPlayerInfoDto account in accounts)
                {
                    gridBuilder.OpenComponent<MudItem>(100);
                    gridBuilder.AddComponentParameter(101, "xs", 12);
                    gridBuilder.AddComponentParameter(102, "md", 6);
                    gridBuilder.AddComponentParameter(103, "lg", 4);
                    gridBuilder.AddComponentParameter(104, "xl", 3);
                    gridBuilder.AddAttribute(105, "ChildContent", RenderAccountCard(account));
                    gridBuilder.CloseComponent();
                }

                // The add-profile card is always rendered in the loaded state, even when there are
                // no accounts or issues. In that case the grid contains only this card.
                gridBuilder.OpenComponent<MudItem>(205);
                gridBuilder.AddComponentParameter(206, "xs", 12);
                gridBuilder.AddComponentParameter(207, "md", 6);
                gridBuilder.AddComponentParameter(208, "lg", 4);
                gridBuilder.AddComponentParameter(209, "xl", 3);
                gridBuilder.AddAttribute(210, "ChildContent", (RenderFragment)RenderAddProfileCard);
                gridBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        builder.CloseElement();
    }

    /// <summary>
    /// Builds a card for an add request not yet approved, drawn from the issue's own AccountUrl and
    /// AvatarUrl since no account exists yet. The dashed warning border and chip mark it as
    /// pending.
    /// </summary>
    private RenderFragment RenderPendingAddProfileCard(NicknameRegistryIssueDto issue) => cardBuilder =>
    {
        cardBuilder.OpenComponent<MudCard>(33);
        cardBuilder.AddComponentParameter(34, "Class", "h-100 mafia-paper-dark player-account-card pending-add-profile-card");
        cardBuilder.AddComponentParameter(35, "Style", "position: relative; border: 2px dashed var(--mud-palette-warning);");
        cardBuilder.AddAttribute(36, "ChildContent", (RenderFragment)(contentBuilder =>
        {
            // The cancel button appears only on requests whose Author matches the signed-in user's
            // email. Other users see the card without it.
            if (IsCurrentUserAuthor(issue.Author))
            {
                contentBuilder.OpenComponent<MudTooltip>(37);
                contentBuilder.AddComponentParameter(38, "Text", "Отменить добавление");
                contentBuilder.AddAttribute(39, "ChildContent", (RenderFragment)(tooltipBuilder =>
                {
                    tooltipBuilder.OpenComponent<MudIconButton>(40);
                    tooltipBuilder.AddComponentParameter(41, "Icon", CloseIcon);
                    tooltipBuilder.AddComponentParameter(42, "Size", Size.Small);
                    tooltipBuilder.AddComponentParameter(43, "Color", Color.Warning);
                    // The lambda captures this issue, so each card's button cancels its own
                    // request.
                    tooltipBuilder.AddComponentParameter(44, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnCancelAddProfileIssueClicked(issue)));
                    tooltipBuilder.AddComponentParameter(45, "Style", "position: absolute; top: 4px; right: 4px; z-index: 1;");
                    tooltipBuilder.CloseComponent();
                }));
                contentBuilder.CloseComponent();
            }

            contentBuilder.OpenComponent<MudCardContent>(46);
            contentBuilder.AddComponentParameter(47, "Class", "align-content-center");
            contentBuilder.AddAttribute(48, "ChildContent", (RenderFragment)(cardContentBuilder =>
            {
                cardContentBuilder.OpenComponent<MudStack>(49);
                cardContentBuilder.AddComponentParameter(50, "Spacing", 2);
                cardContentBuilder.AddComponentParameter(51, "Class", "player-account-card-stack");
                cardContentBuilder.AddComponentParameter(52, "AlignItems", AlignItems.Center);
                cardContentBuilder.AddComponentParameter(53, "Justify", Justify.Center);
                cardContentBuilder.AddAttribute(54, "ChildContent", (RenderFragment)(stackBuilder =>
                {
                    stackBuilder.OpenComponent<MudChip<string>>(55);
                    stackBuilder.AddComponentParameter(56, "Size", Size.Small);
                    stackBuilder.AddComponentParameter(57, "Color", Color.Warning);
                    stackBuilder.AddComponentParameter(58, "Variant", Variant.Filled);
                    stackBuilder.AddAttribute(59, "ChildContent", (RenderFragment)(chipBuilder =>
                    {
                        chipBuilder.AddMarkupContent(60, "Ожидает одобрения");
                    }));
                    stackBuilder.CloseComponent();

                    // There is no organization value before approval, so the logo is derived from
                    // the URL text. TryGetOrganizationLogoUrlFromUrl returns null when that fails,
                    // which hides the logo tooltip.
                    string? logoUrl = TryGetOrganizationLogoUrlFromUrl(issue.AccountUrl);

                    stackBuilder.OpenComponent<MudStack>(61);
                    stackBuilder.AddComponentParameter(62, "Row", true);
                    stackBuilder.AddComponentParameter(63, "AlignItems", AlignItems.Center);
                    stackBuilder.AddComponentParameter(64, "Spacing", 3);
                    stackBuilder.AddComponentParameter(65, "Class", "player-account-header");
                    stackBuilder.AddComponentParameter(66, "Justify", Justify.Center);
                    stackBuilder.AddAttribute(67, "ChildContent", (RenderFragment)(headerBuilder =>
                    {
                        if (!string.IsNullOrWhiteSpace(logoUrl))
                        {
                            headerBuilder.OpenComponent<MudTooltip>(68);
                            headerBuilder.AddComponentParameter(69, "Text", "Организация");
                            headerBuilder.AddAttribute(70, "ChildContent", (RenderFragment)(logoBuilder =>
                            {
                                logoBuilder.OpenComponent<MudImage>(71);
                                logoBuilder.AddComponentParameter(72, "Src", logoUrl);
                                logoBuilder.AddComponentParameter(73, "Alt", "Организация");
                                logoBuilder.AddComponentParameter(74, "Width", 36);
                                logoBuilder.AddComponentParameter(75, "Height", 36);
                                logoBuilder.AddComponentParameter(76, "Class", "rounded");
                                logoBuilder.CloseComponent();
                            }));
                            headerBuilder.CloseComponent();
                        }

                        headerBuilder.OpenComponent<MudAvatar>(77);
                        headerBuilder.AddComponentParameter(78, "Size", Size.Large);
                        headerBuilder.AddComponentParameter(79, "Variant", Variant.Outlined);
                        headerBuilder.AddComponentParameter(80, "Class", "elevation-3 player-account-avatar");
                        headerBuilder.AddAttribute(81, "ChildContent", (RenderFragment)(avatarBuilder =>
                        {
                            // With an avatar URL the image is drawn and the return skips the
                            // hourglass icon. Without one, only the hourglass is drawn.
                            if (!string.IsNullOrWhiteSpace(issue.AvatarUrl))
                            {
                                avatarBuilder.OpenComponent<MudImage>(82);
                                avatarBuilder.AddComponentParameter(83, "Src", issue.AvatarUrl);
                                avatarBuilder.AddComponentParameter(84, "Alt", "Pending");
                                avatarBuilder.AddComponentParameter(85, "Width", 68);
                                avatarBuilder.AddComponentParameter(86, "Height", 68);
                                avatarBuilder.AddComponentParameter(87, "Class", "rounded");
                                avatarBuilder.CloseComponent();
                                return;
                            }

                            avatarBuilder.OpenComponent<MudIcon>(88);
                            avatarBuilder.AddComponentParameter(89, "Icon", HourglassIcon);
                            avatarBuilder.CloseComponent();
                        }));
                        headerBuilder.CloseComponent();
                    }));
                    stackBuilder.CloseComponent();

                    if (!string.IsNullOrWhiteSpace(issue.AccountUrl))
                    {
                        stackBuilder.OpenComponent<MudLink>(90);
                        // The link text and Href both go through NormalizeUrl, so the user sees
                        // the same form that the link opens.
                        stackBuilder.AddComponentParameter(91, "Href", MafiaHelpers.NormalizeUrl(issue.AccountUrl));
                        stackBuilder.AddComponentParameter(92, "Target", "_blank");
                        stackBuilder.AddComponentParameter(93, "Rel", "noopener");
                        stackBuilder.AddComponentParameter(94, "Class", "text-truncate d-inline-block player-account-link");
                        stackBuilder.AddAttribute(95, "ChildContent", (RenderFragment)(linkBuilder =>
                        {
                            linkBuilder.OpenComponent<MudText>(96);
                            linkBuilder.AddComponentParameter(97, "Typo", Typo.body2);
                            linkBuilder.AddAttribute(98, "ChildContent", (RenderFragment)(textBuilder =>
                            {
                                textBuilder.AddContent(99, MafiaHelpers.NormalizeUrl(issue.AccountUrl));
                            }));
                            linkBuilder.CloseComponent();
                        }));
                        stackBuilder.CloseComponent();
                    }
                }));
                cardContentBuilder.CloseComponent();
            }));
            contentBuilder.CloseComponent();
        }));
        cardBuilder.CloseComponent();
    };

    /// <summary>
    /// Everything the card depends on is computed once, when this method runs during the grid
    /// render, and captured by the returned fragment. Those values are the URL, logo,
    /// pending-delete issue, main flag, class and style.
    /// </summary>
    private RenderFragment RenderAccountCard(MafiaPlayerInfoDto account)
    {
        string? normalizedUrl = MafiaHelpers.NormalizeUrl(account.Url);
        string? logoUrl = TryGetOrganizationLogoUrl(account.Organization);
        // An account has a pending delete when any DeletingProfile issue has its PlayerInfoId
        // equal to this account's Id. If several match, the first one is used for the cancel
        // button.
        NicknameRegistryIssueDto? pendingDeleteIssue = GetPendingDeleteIssueForAccount(account.Id);
        bool hasPendingDelete = pendingDeleteIssue != null;
        bool isMainAccount = account.IsMain.GetValueOrDefault();
        string mainAccountStyle = isMainAccount ? "border: 2px solid var(--mud-palette-success);" : "";
        string cardClass = hasPendingDelete
            ? "h-100 mafia-paper-dark player-account-card pending-delete-card"
            : "h-100 mafia-paper-dark player-account-card";
        // The pending-delete style replaces the main-account border instead of adding to it. A
        // main account awaiting deletion shows the dashed error border at 0.7 opacity, not the
        // success border.
        string cardStyle = hasPendingDelete
            ? "position: relative; border: 2px dashed var(--mud-palette-error); opacity: 0.7;"
            : "position: relative; " + mainAccountStyle;

        return cardBuilder =>
        {
            cardBuilder.OpenComponent<MudCard>(106);
            cardBuilder.AddComponentParameter(107, "Class", cardClass);
            cardBuilder.AddComponentParameter(108, "Style", cardStyle);
            cardBuilder.AddAttribute(109, "ChildContent", (RenderFragment)(contentBuilder =>
            {
                // Top-right button: with a pending delete, only its author gets an undo button and
                // others get none. Otherwise every viewer gets the remove button, and
                // authorization is checked in OnDeleteProfileClicked.
                if (hasPendingDelete)
                {
                    if (IsCurrentUserAuthor(pendingDeleteIssue!.Author))
                    {
                        contentBuilder.OpenComponent<MudTooltip>(110);
                        contentBuilder.AddComponentParameter(111, "Text", "Отменить удаление");
                        contentBuilder.AddAttribute(112, "ChildContent", (RenderFragment)(tooltipBuilder =>
                        {
                            tooltipBuilder.OpenComponent<MudIconButton>(113);
                            tooltipBuilder.AddComponentParameter(114, "Icon", UndoIcon);
                            tooltipBuilder.AddComponentParameter(115, "Size", Size.Small);
                            tooltipBuilder.AddComponentParameter(116, "Color", Color.Warning);
                            tooltipBuilder.AddComponentParameter(117, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnCancelDeleteProfileIssueClicked(pendingDeleteIssue)));
                            tooltipBuilder.AddComponentParameter(118, "Style", "position: absolute; top: 4px; right: 4px; z-index: 1;");
                            tooltipBuilder.CloseComponent();
                        }));
                        contentBuilder.CloseComponent();
                    }
                }
                else
                {
                    contentBuilder.OpenComponent<MudTooltip>(119);
                    contentBuilder.AddComponentParameter(120, "Text", "Убрать профиль");
                    contentBuilder.AddAttribute(121, "ChildContent", (RenderFragment)(tooltipBuilder =>
                    {
                        tooltipBuilder.OpenComponent<MudIconButton>(122);
                        tooltipBuilder.AddComponentParameter(123, "Icon", CloseIcon);
                        tooltipBuilder.AddComponentParameter(124, "Size", Size.Small);
                        tooltipBuilder.AddComponentParameter(125, "Color", Color.Error);
                        tooltipBuilder.AddComponentParameter(126, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnDeleteProfileClicked(account)));
                        tooltipBuilder.AddComponentParameter(127, "Style", "position: absolute; top: 4px; right: 4px; z-index: 1;");
                        tooltipBuilder.CloseComponent();
                    }));
                    contentBuilder.CloseComponent();
                }

                contentBuilder.OpenComponent<MudCardContent>(128);
                contentBuilder.AddComponentParameter(129, "Class", "align-content-center");
                contentBuilder.AddAttribute(130, "ChildContent", (RenderFragment)(cardContentBuilder =>
                {
                    cardContentBuilder.OpenComponent<MudStack>(131);
                    cardContentBuilder.AddComponentParameter(132, "Spacing", 2);
                    cardContentBuilder.AddComponentParameter(133, "Class", "player-account-card-stack");
                    cardContentBuilder.AddComponentParameter(134, "AlignItems", AlignItems.Center);
                    cardContentBuilder.AddComponentParameter(135, "Justify", Justify.Center);
                    cardContentBuilder.AddAttribute(136, "ChildContent", (RenderFragment)(stackBuilder =>
                    {
                        // At most one badge is shown, in this priority: "awaiting deletion", then
                        // the main chip, then the "make main" button. The button requires
                        // canSetMainAccount. A pending delete therefore hides both the main chip
                        // and the button.
                        if (hasPendingDelete)
                        {
                            stackBuilder.OpenComponent<MudChip<string>>(137);
                            stackBuilder.AddComponentParameter(138, "Size", Size.Small);
                            stackBuilder.AddComponentParameter(139, "Color", Color.Error);
                            stackBuilder.AddComponentParameter(140, "Variant", Variant.Filled);
                            stackBuilder.AddAttribute(141, "ChildContent", (RenderFragment)(chipBuilder =>
                            {
                                chipBuilder.AddMarkupContent(142, "Ожидает удаления");
                            }));
                            stackBuilder.CloseComponent();
                        }
                        else if (isMainAccount)
                        {
                            stackBuilder.OpenComponent<MudChip<string>>(143);
                            stackBuilder.AddComponentParameter(144, "Size", Size.Small);
                            stackBuilder.AddComponentParameter(145, "Color", Color.Success);
                            stackBuilder.AddComponentParameter(146, "Variant", Variant.Filled);
                            stackBuilder.AddComponentParameter(147, "Icon", StarIcon);
                            stackBuilder.AddAttribute(148, "ChildContent", (RenderFragment)(chipBuilder =>
                            {
                                chipBuilder.AddMarkupContent(149, "Основной");
                            }));
                            stackBuilder.CloseComponent();
                        }
                        else if (canSetMainAccount && !hasPendingDelete)
                        {
                            stackBuilder.OpenComponent<MudTooltip>(150);
                            stackBuilder.AddComponentParameter(151, "Text", "Сделать основным аккаунтом");
                            stackBuilder.AddAttribute(152, "ChildContent", (RenderFragment)(tooltipBuilder =>
                            {
                                tooltipBuilder.OpenComponent<MudButton>(153);
                                tooltipBuilder.AddComponentParameter(154, "Size", Size.Small);
                                tooltipBuilder.AddComponentParameter(155, "Color", Color.Primary);
                                tooltipBuilder.AddComponentParameter(156, "Variant", Variant.Text);
                                tooltipBuilder.AddComponentParameter(157, "StartIcon", StarBorderIcon);
                                tooltipBuilder.AddComponentParameter(158, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnSetMainAccountClicked(account)));
                                // Disabled while any set-main command is in flight.
                                // isSettingMainAccount is shared by all cards.
                                tooltipBuilder.AddComponentParameter(159, "Disabled", isSettingMainAccount);
                                tooltipBuilder.AddAttribute(160, "ChildContent", (RenderFragment)(buttonBuilder =>
                                {
                                    buttonBuilder.AddMarkupContent(161, "Сделать основным");
                                }));
                                tooltipBuilder.CloseComponent();
                            }));
                            stackBuilder.CloseComponent();
                        }

                        stackBuilder.OpenComponent<MudStack>(162);
                        stackBuilder.AddComponentParameter(163, "Row", true);
                        stackBuilder.AddComponentParameter(164, "AlignItems", AlignItems.Center);
                        stackBuilder.AddComponentParameter(165, "Spacing", 3);
                        stackBuilder.AddComponentParameter(166, "Class", "player-account-header");
                        stackBuilder.AddComponentParameter(167, "Justify", Justify.Center);
                        stackBuilder.AddAttribute(168, "ChildContent", (RenderFragment)(headerBuilder =>
                        {
                            if (!string.IsNullOrWhiteSpace(logoUrl))
                            {
                                headerBuilder.OpenComponent<MudTooltip>(169);
                                headerBuilder.AddComponentParameter(170, "Text", account.Organization.ToString());
                                headerBuilder.AddAttribute(171, "ChildContent", (RenderFragment)(logoBuilder =>
                                {
                                    logoBuilder.OpenComponent<MudImage>(172);
                                    logoBuilder.AddComponentParameter(173, "Src", logoUrl);
                                    logoBuilder.AddComponentParameter(174, "Alt", account.Organization.ToString());
                                    logoBuilder.AddComponentParameter(175, "Width", 36);
                                    logoBuilder.AddComponentParameter(176, "Height", 36);
                                    logoBuilder.AddComponentParameter(177, "Class", "rounded");
                                    logoBuilder.CloseComponent();
                                }));
                                headerBuilder.CloseComponent();
                            }

                            headerBuilder.OpenComponent<MudAvatar>(178);
                            headerBuilder.AddComponentParameter(179, "Size", Size.Large);
                            headerBuilder.AddComponentParameter(180, "Variant", Variant.Outlined);
                            headerBuilder.AddComponentParameter(181, "Class", "elevation-3 player-account-avatar");
                            // Initials are passed as the avatar's Text. When AvatarUrl is set, the
                            // image is added as child content as well. Example: the name "john
                            // smith" gives "JS".
                            headerBuilder.AddComponentParameter(182, "Text", GetAccountInitials(account.Name));
                            headerBuilder.AddAttribute(183, "ChildContent", (RenderFragment)(avatarBuilder =>
                            {
                                if (!string.IsNullOrWhiteSpace(account.AvatarUrl))
                                {
                                    avatarBuilder.OpenComponent<MudImage>(184);
                                    avatarBuilder.AddComponentParameter(185, "Src", account.AvatarUrl);
                                    avatarBuilder.AddComponentParameter(186, "Alt", account.Name);
                                    avatarBuilder.AddComponentParameter(187, "Width", 48);
                                    avatarBuilder.AddComponentParameter(188, "Height", 48);
                                    avatarBuilder.AddComponentParameter(189, "Class", "rounded");
                                    avatarBuilder.CloseComponent();
                                }
                            }));
                            headerBuilder.CloseComponent();
                        }));
                        stackBuilder.CloseComponent();

                        // With a URL the link is rendered and the return skips the caption.
                        // Without one, the caption saying the profile link is not specified is
                        // shown instead.
                        if (!string.IsNullOrWhiteSpace(normalizedUrl))
                        {
                            stackBuilder.OpenComponent<MudLink>(190);
                            stackBuilder.AddComponentParameter(191, "Href", normalizedUrl);
                            stackBuilder.AddComponentParameter(192, "Target", "_blank");
                            stackBuilder.AddComponentParameter(193, "Rel", "noopener");
                            stackBuilder.AddComponentParameter(194, "Class", "text-truncate d-inline-block player-account-link");
                            stackBuilder.AddAttribute(195, "ChildContent", (RenderFragment)(linkBuilder =>
                            {
                                linkBuilder.OpenComponent<MudText>(196);
                                linkBuilder.AddComponentParameter(197, "Typo", Typo.body2);
                                linkBuilder.AddAttribute(198, "ChildContent", (RenderFragment)(textBuilder =>
                                {
                                    textBuilder.AddContent(199, normalizedUrl);
                                }));
                                linkBuilder.CloseComponent();
                            }));
                            stackBuilder.CloseComponent();
                            return;
                        }

                        stackBuilder.OpenComponent<MudText>(200);
                        stackBuilder.AddComponentParameter(201, "Typo", Typo.caption);
                        stackBuilder.AddComponentParameter(202, "Color", Color.Secondary);
                        stackBuilder.AddAttribute(203, "ChildContent", (RenderFragment)(textBuilder =>
                        {
                            textBuilder.AddMarkupContent(204, "Ссылка на профиль не указана");
                        }));
                        stackBuilder.CloseComponent();
                    }));
                    cardContentBuilder.CloseComponent();
                }));
                contentBuilder.CloseComponent();
            }));
            cardBuilder.CloseComponent();
        };
    }

    /// <summary>
    /// Renders the add form as the last grid item. The form holds a validated URL field, an
    /// optional avatar field, an inline error and a submit button. Its state lives in
    /// newAccountUrl, newAvatarUrl, addProfileError and isAddProfileInProgress.
    /// </summary>
    private void RenderAddProfileCard(RenderTreeBuilder cardBuilder)
    {
        cardBuilder.OpenComponent<MudCard>(211);
        cardBuilder.AddComponentParameter(212, "Class", "h-100 mafia-paper-dark player-account-card add-profile-card");
        cardBuilder.AddAttribute(213, "ChildContent", (RenderFragment)(contentBuilder =>
        {
            contentBuilder.OpenComponent<MudCardContent>(214);
            contentBuilder.AddAttribute(215, "ChildContent", (RenderFragment)(cardContentBuilder =>
            {
                cardContentBuilder.OpenComponent<MudStack>(216);
                cardContentBuilder.AddComponentParameter(217, "Spacing", 2);
                cardContentBuilder.AddComponentParameter(218, "Class", "player-account-card-stack");
                cardContentBuilder.AddComponentParameter(219, "AlignItems", AlignItems.Center);
                cardContentBuilder.AddComponentParameter(220, "Justify", Justify.Center);
                cardContentBuilder.AddAttribute(221, "ChildContent", (RenderFragment)(stackBuilder =>
                {
                    stackBuilder.OpenComponent<MudIcon>(222);
                    stackBuilder.AddComponentParameter(223, "Icon", PersonAddIcon);
                    stackBuilder.AddComponentParameter(224, "Size", Size.Large);
                    stackBuilder.AddComponentParameter(225, "Color", Color.Primary);
                    stackBuilder.AddComponentParameter(226, "Class", "add-profile-icon");
                    stackBuilder.CloseComponent();

                    stackBuilder.OpenComponent<MudText>(228);
                    stackBuilder.AddComponentParameter(229, "Typo", Typo.h6);
                    stackBuilder.AddComponentParameter(230, "Color", Color.Primary);
                    stackBuilder.AddAttribute(231, "ChildContent", (RenderFragment)(textBuilder =>
                    {
                        textBuilder.AddMarkupContent(232, "Добавить профиль");
                    }));
                    stackBuilder.CloseComponent();

                    stackBuilder.OpenComponent<MudTextField<string>>(234);
                    stackBuilder.AddComponentParameter(235, "Label", "Ссылка на аккаунт");
                    stackBuilder.AddComponentParameter(236, "Variant", Variant.Outlined);
                    stackBuilder.AddComponentParameter(237, "FullWidth", true);
                    stackBuilder.AddComponentParameter(238, "Margin", Margin.Dense);
                    // The field shows ValidateAccountUrl's message as the user types, because
                    // Immediate is set. An empty field shows no message.
                    stackBuilder.AddComponentParameter(239, "Validation", new Func<string?, string?>(ValidateAccountUrl));
                    stackBuilder.AddComponentParameter(240, "Immediate", true);
                    stackBuilder.AddComponentParameter(241, "Text", newAccountUrl);
                    // Only the field is updated here. The button's Disabled value is recomputed
                    // from newAccountUrl on the render that follows the callback.
                    stackBuilder.AddComponentParameter(242, "TextChanged", EventCallback.Factory.Create<string>(this, value => { newAccountUrl = value; }));
                    stackBuilder.CloseComponent();

                    stackBuilder.OpenComponent<MudTextField<string>>(244);
                    stackBuilder.AddComponentParameter(245, "Label", "Ссылка на аватар (необязательно)");
                    stackBuilder.AddComponentParameter(246, "Variant", Variant.Outlined);
                    stackBuilder.AddComponentParameter(247, "FullWidth", true);
                    stackBuilder.AddComponentParameter(248, "Margin", Margin.Dense);
                    stackBuilder.AddComponentParameter(249, "Text", newAvatarUrl);
                    // The avatar field has no validation. A blank value is turned into null when
                    // the command is built.
                    stackBuilder.AddComponentParameter(250, "TextChanged", EventCallback.Factory.Create<string>(this, value => { newAvatarUrl = value; }));
                    stackBuilder.CloseComponent();

                    // addProfileError is set by OnAddProfileSubmit for a missing URL, a failed
                    // create or an exception. It is cleared when a new submit passes confirmation.
                    if (!string.IsNullOrWhiteSpace(addProfileError))
                    {
                        stackBuilder.OpenComponent<MudAlert>(251);
                        stackBuilder.AddComponentParameter(252, "Severity", Severity.Error);
                        stackBuilder.AddComponentParameter(253, "Dense", true);
                        stackBuilder.AddComponentParameter(254, "Elevation", 0);
                        stackBuilder.AddAttribute(255, "ChildContent", (RenderFragment)(alertBuilder =>
                        {
                            alertBuilder.AddContent(256, addProfileError);
                        }));
                        stackBuilder.CloseComponent();
                    }

                    stackBuilder.OpenComponent<MudButton>(257);
                    stackBuilder.AddComponentParameter(258, "Color", Color.Primary);
                    stackBuilder.AddComponentParameter(259, "Variant", Variant.Filled);
                    stackBuilder.AddComponentParameter(260, "StartIcon", AddIcon);
                    stackBuilder.AddComponentParameter(261, "Disabled", IsAddProfileButtonDisabled);
                    stackBuilder.AddComponentParameter(262, "Loading", isAddProfileInProgress);
                    // Disabled and Loading come from separate values. Disabled also covers the URL
                    // and player checks, while Loading reflects only the in-flight request.
                    stackBuilder.AddComponentParameter(263, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnAddProfileSubmit));
                    stackBuilder.AddComponentParameter(264, "FullWidth", true);
                    stackBuilder.AddAttribute(265, "ChildContent", (RenderFragment)(buttonBuilder =>
                    {
                        buttonBuilder.AddMarkupContent(266, "Добавить");
                    }));
                    stackBuilder.CloseComponent();
                }));
                cardContentBuilder.CloseComponent();
            }));
            contentBuilder.CloseComponent();
        }));
        cardBuilder.CloseComponent();
    }

    /// <summary>
    /// Finds the delete request for one account by comparing PlayerInfoId to the account's Id.
    /// Returns null when there is none, which gives the normal card style.
    /// </summary>
    private NicknameRegistryIssueDto? GetPendingDeleteIssueForAccount(int playerInfoId)
    {
        return pendingDeleteProfileIssues.FirstOrDefault(i => i.PlayerInfoId == playerInfoId);
    }

    /// <summary>
    /// Matches the request author to the signed-in user by email, ignoring case. A missing user or
    /// a blank author always returns false, which hides the cancel buttons.
    /// </summary>
    private bool IsCurrentUserAuthor(string author)
    {
        return CurrentUser != null &&
               !string.IsNullOrWhiteSpace(author) &&
               string.Equals(CurrentUser.Email, author, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Adapts the FluentValidation result to the text field's Validation function, where null means
    /// no message. Blank input returns null, leaving the button disabled without showing an error.
    /// An invalid URL returns only the first error's message.
    /// </summary>
    private string? ValidateAccountUrl(string? url)
    {
        if (string.IsNullOrWhiteSpace(url))
        {
            return null;
        }

        ValidationResult validationResult = accountUrlValidator.Validate(url);
        if (validationResult.IsValid)
        {
            return null;
        }

        return validationResult.Errors.FirstOrDefault()?.ErrorMessage;
    }

    /// <summary>
    /// Reloads only when PlayerId differs from lastLoadedPlayerId, so re-renders from the parent
    /// with the same id do not re-fetch. The three loads run one after another. Each later load
    /// starts only after the previous one finishes.
    /// </summary>
    protected override async Task OnParametersSetAsync()
    {
        if (PlayerId.HasValue)
        {
            if (!lastLoadedPlayerId.HasValue || lastLoadedPlayerId.Value != PlayerId.Value)
            {
                await LoadPlayerAccountsAsync(PlayerId.Value);
                await LoadNicknameRegistryIssuesAsync(PlayerId.Value);
                await CheckCanSetMainAccountAsync(PlayerId.Value);
            }

            // For a non-null PlayerId the reset below is skipped, whether or not a reload
            // happened.
            return;
        }

        // Runs when PlayerId is null. It clears loaded data, errors and permissions so a later
        // player starts from a clean state. Clearing lastLoadedPlayerId forces a reload even if
        // the same id is selected again.
        if (playerAccounts.Any())
        {
            playerAccounts = new List<MafiaPlayerInfoDto>();
        }
        nicknameRegistryIssues = new List<NicknameRegistryIssueDto>();
        playerAccountsError = null;
        isPlayerAccountsLoading = false;
        lastLoadedPlayerId = null;
        canSetMainAccount = false;
    }

    /// <summary>
    /// Returns up to two uppercase letters: the first letters of the first two words, or the first
    /// two letters of a single word. Examples: "john smith" gives "JS", "alex" gives "AL", "a"
    /// gives "A". A null or whitespace name gives "?".
    /// </summary>
    private string GetAccountInitials(string? value)
    {
        if (string.IsNullOrWhiteSpace(value))
        {
            return "?";
        }

        // Splits on spaces only, dropping empty and trimmed-away parts. The whitespace check above
        // guarantees parts[0] exists and is not empty.
        string[] parts = value.Split(' ', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
        string firstPart = char.ToUpperInvariant(parts[0][0]).ToString();
        return parts.Length > 1 ? $"{firstPart}{char.ToUpperInvariant(parts[1][0])}" : parts[0].Length > 1 ? $"{firstPart}{char.ToUpperInvariant(parts[0][1])}" : firstPart;
    }

    /// <summary>
    /// Maps the organization enum to a logo URL by its integer value. None gives null without
    /// calling the helper. Any exception from the helper also gives null, so an account whose
    /// organization has no logo just renders without one.
    /// </summary>
    private string? TryGetOrganizationLogoUrl(MafiaOrganizations organization)
    {
        if (organization == MafiaOrganizations.None)
        {
            return null;
        }

        try
        {
            return MafiaHelpers.GetOrganizationLogo((int)organization);
        }
        catch
        {
            return null;
        }
    }

    /// <summary>
    /// Same contract as the enum overload, but keyed by the URL text of a pending request. A blank
    /// URL or a throwing helper gives null.
    /// </summary>
    private string? TryGetOrganizationLogoUrlFromUrl(string? url)
    {
        if (string.IsNullOrWhiteSpace(url))
        {
            return null;
        }

        try
        {
            return MafiaHelpers.GetOrganizationLogo(url);
        }
        catch
        {
            return null;
        }
    }

    /// <summary>
    /// Fetches the player's accounts and moves the view through loading, then either the grid or
    /// the error. After each await it checks that PlayerId still equals playerId. If the user has
    /// switched players, the result is dropped without touching the fields.
    /// </summary>
    private async Task LoadPlayerAccountsAsync(int playerId)
    {
        isPlayerAccountsLoading = true;
        playerAccountsError = null;
        // Renders the skeletons before the request starts, because the caller is still awaiting.
        StateHasChanged();

        try
        {
            HttpResponseMessage response = await HttpClient.PostAsJsonAsync("/api/players_select_infos_by_player_id", new SelectPlayerInfosByPlayerIdQuery(playerId));
            if (PlayerId != playerId)
            {
                return;
            }

            // On a non-success status the list is emptied and an error message is set.
            // lastLoadedPlayerId is left unchanged, so the next parameter set tries again.
            if (!response.IsSuccessStatusCode)
            {
                playerAccounts = new List<MafiaPlayerInfoDto>();
                playerAccountsError = "Не удалось загрузить аккаунты игрока";
                return;
            }

            List<MafiaPlayerInfoDto>? accounts = await response.Content.ReadFromJsonAsync<List<MafiaPlayerInfoDto>>();
            if (PlayerId != playerId)
            {
                return;
            }
            // Keeps only accounts with IdInOrg greater than zero. They are sorted with the main
            // account first, then accounts with a premium background variant, then by
            // organization, then by name. Example: a non-main premium account comes before a
            // non-main plain one regardless of organization. A null body gives an empty list but
            // still counts as loaded.
            playerAccounts = accounts == null
                ? new List<MafiaPlayerInfoDto>()
                : accounts.Where(v => v.IdInOrg > 0)
                    .OrderByDescending(a => a.IsMain.GetValueOrDefault())
                    .ThenByDescending(a => a.PremiumBackgroundVariant.HasValue)
                    .ThenBy(a => a.Organization)
                    .ThenBy(a => a.Name).ToList();
            // Marking the id as loaded only here lets OnParametersSetAsync skip later loads for
            // this player.
            lastLoadedPlayerId = playerId;
        }
        catch (Exception exc) when (PlayerId == playerId)
        {
            playerAccounts = new List<MafiaPlayerInfoDto>();
            playerAccountsError = "Ошибка при загрузке аккаунтов: " + exc.Message;
        }
        catch
        {
        }
        finally
        {
            // Cleared in finally for the current player. Otherwise an exception or a non-success
            // return would leave the skeletons showing for good.
            if (PlayerId == playerId)
            {
                isPlayerAccountsLoading = false;
            }
            StateHasChanged();
        }
    }

    /// <summary>
    /// Files a delete request instead of removing the account directly. It runs only after the user
    /// confirms and is signed in. Closing or cancelling the dialog leaves confirmed not equal to
    /// true, which ends the method.
    /// </summary>
    private async Task OnDeleteProfileClicked(MafiaPlayerInfoDto account)
    {
        bool? confirmed = await DialogService.ShowMessageBox(
            "Подтверждение",
            $"Вы уверены, что хотите отправить запрос на удаление профиля из аккаунта игрока '{account.Name}'?",
            "Да",
            null,
            "Отмена");

        if (confirmed != true)
        {
            return;
        }

        if (CurrentUser == null)
        {
            Snackbar.Add("Требуется авторизация", Severity.Error);
            return;
        }

        // Identifies the account by its own Id in PlayerInfoId and records the signed-in user's
        // email as Author. That Author value is what later unlocks the undo button on the card.
        var command = new CreateNicknameRegistryIssueCommand
        {
            IssueType = NicknameRegistryIssueType.DeletingProfile,
            PlayerId = account.PlayerId,
            PlayerInfoId = account.Id,
            Author = CurrentUser.Email
        };

        int id = await NicknameRegistryCommandHandler.Handle(command);

        if (id > 0)
        {
            Snackbar.Add("Запрос на удаление профиля отправлен", Severity.Success);
            // Reloading the issues switches this card to the pending-delete style. It passes the
            // account's PlayerId, so the stale-player check in the loader applies to that id.
            await LoadNicknameRegistryIssuesAsync(account.PlayerId);
        }
        else
        {
            Snackbar.Add("Ошибка при отправке запроса", Severity.Error);
        }
    }

    /// <summary>
    /// Replaces nicknameRegistryIssues with every request for the player, passing null as the
    /// second query argument. A failure leaves an empty list and shows no error, so the cards just
    /// render without pending state.
    /// </summary>
    private async Task LoadNicknameRegistryIssuesAsync(int playerId)
    {
        try
        {
            var query = new SelectNicknameRegistryIssuesQuery(playerId, null);
            NicknameRegistryIssuesQueryResult? result = await NicknameRegistryIssuesQueryHandler.Handle(query);
            // The return leaves the method before the StateHasChanged call below. Results for a
            // player no longer shown are dropped without a render.
            if (PlayerId != playerId)
            {
                return;
            }
            nicknameRegistryIssues = result?.Issues ?? new List<NicknameRegistryIssueDto>();
        }
        catch
        {
            nicknameRegistryIssues = new List<NicknameRegistryIssueDto>();
        }

        StateHasChanged();
    }

    /// <summary>
    /// Resets permission to false before any await, so the "make main" buttons stay hidden while
    /// checking and on every failure path. No render is requested here. Called from
    /// OnParametersSetAsync, so the render that follows that method picks up the result.
    /// </summary>
    private async Task CheckCanSetMainAccountAsync(int playerId)
    {
        canSetMainAccount = false;

        // Refreshes CurrentUser before reading it, so the email used below belongs to the user
        // signed in now.
        await InvalidateCurrentUser();

        if (CurrentUser == null)
        {
            return;
        }

        try
        {
            var query = new GetPlayerCustomizationQuery
            {
                CurrentUserEmail = CurrentUser.Email
            };

            List<GetPlayerCustomizationQueryResult> customizations = await PlayerCustomizationQueryHandler.Handle(query);
            // Permission holds only when one of the user's customization records has a PlayerId
            // equal to the player being shown. A null result counts as no permission.
            canSetMainAccount = customizations != null && 
                customizations.Any(r => r.PlayerId == playerId);
        }
        catch
        {
            canSetMainAccount = false;
        }
    }

    /// <summary>
    /// Sends the set-main command for one account. It then reloads the account list so the main
    /// chip, border and sort order reflect the change.
    /// </summary>
    private async Task OnSetMainAccountClicked(MafiaPlayerInfoDto account)
    {
        if (CurrentUser == null)
        {
            Snackbar.Add("Требуется авторизация", Severity.Error);
            return;
        }

        // Disables every "make main" button before the request. The finally block re-enables them
        // on success, failure and exception alike.
        isSettingMainAccount = true;
        StateHasChanged();

        try
        {
            var command = new SetMainPlayerInfoCommand
            {
                PlayerInfoId = account.Id,
                CurrentUserEmail = CurrentUser.Email
            };

            int result = await SetMainPlayerInfoHandler.Handle(command);

            if (result > 0)
            {
                Snackbar.Add("Основной аккаунт успешно установлен. Сайт применит изменения в течение 24 ч.", Severity.Success);
                
                if (PlayerId.HasValue)
                {
                    // Reloads with the current PlayerId. This shows skeletons again and re-sorts
                    // so the new main account moves to the front.
                    await LoadPlayerAccountsAsync(PlayerId.Value);
                }
            }
            else
            {
                Snackbar.Add("Ошибка при установке основного аккаунта", Severity.Error);
            }
        }
        catch (Exception exc)
        {
            Snackbar.Add("Ошибка: " + exc.Message, Severity.Error);
        }
        finally
        {
            isSettingMainAccount = false;
            StateHasChanged();
        }
    }

    /// <summary>
    /// Asks for confirmation before cancelling the user's own add request. Only a true dialog
    /// result continues to the shared delete.
    /// </summary>
    private async Task OnCancelAddProfileIssueClicked(NicknameRegistryIssueDto issue)
    {
        bool? confirmed = await DialogService.ShowMessageBox(
            "Подтверждение",
            "Вы уверены, что хотите отменить запрос на добавление профиля?",
            "Да",
            null,
            "Отмена");

        if (confirmed != true)
        {
            return;
        }

        await DeleteNicknameRegistryIssueAsync(issue);
    }

    /// <summary>
    /// Same flow as cancelling an add request, used by the undo button on a card awaiting deletion.
    /// </summary>
    private async Task OnCancelDeleteProfileIssueClicked(NicknameRegistryIssueDto issue)
    {
        bool? confirmed = await DialogService.ShowMessageBox(
            "Подтверждение",
            "Вы уверены, что хотите отменить запрос на удаление профиля?",
            "Да",
            null,
            "Отмена");

        if (confirmed != true)
        {
            return;
        }

        await DeleteNicknameRegistryIssueAsync(issue);
    }

    /// <summary>
    /// Deletes the request by Id and, on a result greater than zero, reloads the issues. That
    /// reload makes a pending-add card disappear, or restores a pending-delete card's normal style.
    /// Feedback goes to the snackbar in both outcomes.
    /// </summary>
    private async Task DeleteNicknameRegistryIssueAsync(NicknameRegistryIssueDto issue)
    {
        var command = new DeleteNicknameRegistryIssueCommand { Id = issue.Id };
        int deletedId = await DeleteNicknameRegistryIssueHandler.Handle(command);

        if (deletedId > 0)
        {
            Snackbar.Add("Запрос успешно отменён", Severity.Success);
            if (PlayerId.HasValue)
            {
                await LoadNicknameRegistryIssuesAsync(PlayerId.Value);
            }
        }
        else
        {
            Snackbar.Add("Ошибка при отмене запроса", Severity.Error);
        }
    }

    /// <summary>
    /// Creates an add request from the two text fields. The checks run in order: player selected,
    /// URL present, user confirms, user signed in. A missing URL sets an inline error, and a
    /// declined dialog just returns.
    /// </summary>
    private async Task OnAddProfileSubmit()
    {
        if (!PlayerId.HasValue)
        {
            return;
        }

        if (string.IsNullOrWhiteSpace(newAccountUrl))
        {
            addProfileError = "Укажите ссылку на аккаунт";
            return;
        }

        bool? confirmed = await DialogService.ShowMessageBox(
            "Подтверждение добавления аккаунта",
            "Добавляя аккаунт вы подтверждаете правдивость введенных данных. Я прошу вас не добавлять троллинговые и другие несуществующие данные, тк это увеличивает мне ручную нагрузку отфильтровать все запросы.",
            "Подтверждаю",
            null,
            "Отмена");

        if (confirmed != true)
        {
            return;
        }

        // Set before the try so the finally block always resets the flag and re-renders. Clearing
        // addProfileError here hides any message left from the previous attempt.
        isAddProfileInProgress = true;
        addProfileError = null;
        StateHasChanged();

        try
        {
            // Checked inside the try so the finally block still clears isAddProfileInProgress when
            // the user is not signed in.
            if (CurrentUser == null)
            {
                Snackbar.Add("Требуется авторизация", Severity.Error);
                return;
            }

            var command = new CreateNicknameRegistryIssueCommand
            {
                IssueType = NicknameRegistryIssueType.AddingProfile,
                PlayerId = PlayerId.Value,
                AccountUrl = newAccountUrl,
                AvatarUrl = string.IsNullOrWhiteSpace(newAvatarUrl) ? null : newAvatarUrl,
                Author = CurrentUser?.Email
            };

            int id = await NicknameRegistryCommandHandler.Handle(command);

            // On success both inputs are cleared and the issues reloaded, so the new pending card
            // appears at the start of the grid. On failure the message goes to the add card's
            // inline alert, not the snackbar.
            if (id > 0)
            {
                Snackbar.Add("Запрос на добавление профиля отправлен", Severity.Success);
                newAccountUrl = null;
                newAvatarUrl = null;
                await LoadNicknameRegistryIssuesAsync(PlayerId.Value);
            }
            else
            {
                addProfileError = "Ошибка при отправке запроса";
            }
        }
        catch (Exception exc)
        {
            addProfileError = "Ошибка: " + exc.Message;
        }
        finally
        {
            isAddProfileInProgress = false;
            StateHasChanged();
        }
    }
}
