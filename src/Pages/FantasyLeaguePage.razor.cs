/*
 * Renders a fantasy league page and lets the signed-in user open their team or register a new one,
 * either for free through a command or through one of the injected payment methods. The league id
 * comes from the route segment or the `leagueId` query value. OnInitializedAsync loads the league
 * and the user's team, and only then checks the URL for a payment return. OnParametersSetAsync
 * checks for a payment return on every parameter update and reloads only when the resolved league
 * id changes. BuildRenderTree reads the shared fields `currentLeague`, `teamId`, `teamName`,
 * `isLoading` and `loadError` to choose what to draw, and the event handlers change those same
 * fields.
 */
using System.Globalization;
using CalnoLix.WebUI.Services.Interfaces;
using CalnoLix.WebUI.Services.Payments;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.WebUtilities;
using CalnoLix.Models;
using CalnoLix.Models.Commands;
using CalnoLix.Models.DTOs.Fantasy;
using CalnoLix.Models.DTOs.User;
using CalnoLix.Models.Queries.Fantasy;
using CalnoLix.WebUI.Components;
using CalnoLix.WebUI.Components.FantasyLeague;
using CalnoLix.WebUI.Services;
using MudBlazor;

namespace CalnoLix.WebUI.Pages;

/// <summary>
/// The page answers both `/league` and `/league/{id}`. A request to plain `/league` can still pick
/// a league through the `leagueId` query value.
/// </summary>
[Route("/league")]
[Route("/league/{LeagueId:int}")]
public class FantasyLeaguePage : BaseViewPage
{
    /// <summary>
    /// Filled from the route segment or the `leagueId` query string. A null, zero or negative value
    /// is replaced by ResolveLeagueId, so it is never used directly for loading.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "leagueId")]
    public int? LeagueId { get; set; }
    /// <summary>
    /// Two-way bound to the dialog's text field. LoadExistingTeamAsync also overwrites it with the
    /// name of an existing team.
    /// </summary>
    private string teamName = string.Empty;
    /// <summary>
    /// Starts as true so the first render shows the spinner before OnInitializedAsync finishes.
    /// </summary>
    private bool isLoading = true;
    private bool teamNameDialogVisible;
    /// <summary>
    /// Zero means the user has no team in the current league. A positive value is an existing or
    /// newly created team, and it switches the register button to "my team" and to navigation.
    /// </summary>
    private int teamId;
    private string? loadError;
    private bool showRules;
    /// <summary>
    /// Assigned by the reference capture in the newspaper branch, so it stays null while that
    /// branch has never rendered. RefreshTeamsList skips the reload in that case.
    /// </summary>
    private FantasyTopTeamsComponent? topTeamsComponent;
    private FantasyLeagueDto? currentLeague;
    /// <summary>
    /// The resolved id used by every query, the registration command and the team URL.
    /// OnParametersSetAsync compares it with a fresh resolution to detect a league switch.
    /// </summary>
    private int currentLeagueId;
    /// <summary>
    /// Set only after the first LoadPageDataAsync finishes. Until then OnParametersSetAsync records
    /// the new id but does not start another load.
    /// </summary>
    private bool hasInitialLoadCompleted;
    /// <summary>
    /// Makes the success branch of TryHandlePaymentReturnAsync run at most once per component
    /// instance, although that method runs on init and on every parameter update.
    /// </summary>
    private bool handledPaymentReturn;
    /// <summary>
    /// The dialog does not close on a backdrop click but does close on Escape. It is centred, small
    /// and has no header.
    /// </summary>
    private readonly DialogOptions teamNameDialogOptions = new()
    {
        BackdropClick = false,
        CloseOnEscapeKey = true,
        Position = DialogPosition.Center,
        MaxWidth = MaxWidth.Small,
        NoHeader = true
    };

    protected override async Task OnInitializedAsync()
    {
        // The base class runs first, so members it provides, such as CurrentUser, are already set
        // before the league-specific loading below.
        await base.OnInitializedAsync();

        currentLeagueId = ResolveLeagueId();
        await LoadPageDataAsync();
        hasInitialLoadCompleted = true;

        // Runs after the first load, so a success return refreshes a page that already holds the
        // league.
        await TryHandlePaymentReturnAsync();
    }

    protected override async Task OnParametersSetAsync()
    {
        await base.OnParametersSetAsync();
        // Runs before the league-change check on every parameter update. Once the payment keys
        // have been stripped from the URL, later calls find none and do nothing.
        await TryHandlePaymentReturnAsync();

        var newLeagueId = ResolveLeagueId();
        // Moving from `/league/3` to `/league/5` gives 5 != 3 and a reload. Moving from `/league`
        // to `/league/2` gives 2 == 2, so no reload happens.
        var hasLeagueChanged = newLeagueId != currentLeagueId;
        currentLeagueId = newLeagueId;

        if (!hasInitialLoadCompleted || !hasLeagueChanged)
        {
            return;
        }

        await LoadPageDataAsync();
    }

    /// <summary>
    /// Clears the previous league's team and dialog state first, so a league switch never shows
    /// stale data. It then loads the league, checks visibility and loads the user's team. Any
    /// exception becomes `loadError`, and `finally` always clears the spinner.
    /// </summary>
    private async Task LoadPageDataAsync()
    {
        isLoading = true;
        loadError = null;

        teamNameDialogVisible = false;
        teamId = 0;
        teamName = string.Empty;

        try
        {
            await LoadLeagueAsync();

            // Hidden leagues are open only to administrators. For anyone else the team is not
            // loaded and the error text is set. `currentLeague` stays assigned, but the render
            // checks `loadError` first.
            if (currentLeague?.Hidden == true
                && (CurrentUser is null || CurrentUser.Role != UserRoles.Administrator))
            {
                loadError = "Лига недоступна";
                return;
            }

            await LoadExistingTeamAsync();
        }
        catch (Exception exception)
        {
            // The exception message is shown to the user inside the error alert.
            loadError = $"Не удалось загрузить данные: {exception.Message}";
        }
        finally
        {
            isLoading = false;
            // Asks for a render so the spinner is replaced by whatever state the load produced.
            StateHasChanged();
        }
    }

    /// <summary>
    /// Examples: null gives 2, 0 gives 2, -1 gives 2, and 7 gives 7.
    /// </summary>
    private int ResolveLeagueId()
    {
        return LeagueId is > 0 ? LeagueId.Value : 2;
    }

    private string GetNewspaperContainerClass()
    {
        // The `flipped` class shows the rules on the back face of the container instead of the
        // front.
        return showRules
            ? "newspaper-container flipped"
            : "newspaper-container";
    }

    private void ToggleRulesView()
    {
        showRules = !showRules;
    }

    /// <summary>
    /// Handler for the register button. A user who already has a team goes to that team's page. A
    /// locked league gets a warning. Anyone else sees the name dialog.
    /// </summary>
    private void OpenTeamNameDialog()
    {
        if (teamId > 0)
        {
            NavigateToTeamPage(teamId);
        }
        else if (currentLeague?.Locked == true)
        {
            Snackbar.Add("Лига закрыта для изменений", Severity.Warning);
        }
        else
        {
            teamNameDialogVisible = true;
        }
    }

    private void CancelTeamNameDialog()
    {
        teamNameDialogVisible = false;
        teamName = string.Empty;
    }

    /// <summary>
    /// Free registration path. It stops if the league is locked, if there is no user email, or if
    /// the league has a price, because paid leagues go through PayAsync instead.
    /// </summary>
    private async Task SubmitTeamName()
    {
        if (currentLeague?.Locked == true)
        {
            Snackbar.Add("Лига закрыта для изменений", Severity.Warning);
            return;
        }

        if (string.IsNullOrEmpty(CurrentUser?.Email))
        {
            Snackbar.Add("Ошибка: пользователь не авторизован", Severity.Error);
            return;
        }

        // A lifted comparison with a null league is false, so a missing league falls through to
        // free registration using `currentLeagueId`.
        if (currentLeague?.Price > 0)
        {
            Snackbar.Add("Выберите способ оплаты.", Severity.Info);
            return;
        }

        // The email is sent as both the user email and the user name.
        var command = new FantasyRegisterUserAndTeamCommand
        {
            TeamName = teamName,
            UserEmail = CurrentUser.Email,
            UserName = CurrentUser.Email,
            FantasyLeagueId = currentLeagueId
        };

        // A returned id of zero or below is treated as failure. The dialog closes whether the call
        // succeeds or fails.
        teamId = await FantasyRegisterUserAndTeamCommandHandler.Handle(command);
        teamNameDialogVisible = false;

        if (teamId <= 0)
        {
            Snackbar.Add("Ошибка при создании команды", Severity.Error);
            return;
        }

        NavigateToTeamPage(teamId);
    }

    /// <summary>
    /// Paid path. It repeats the login and lock checks, then closes the dialog before handing over
    /// to the chosen method. `currentLeague` may be null when passed on.
    /// </summary>
    private async Task PayAsync(IFantasyTeamRegistrationPaymentMethod paymentMethod)
    {
        if (string.IsNullOrEmpty(CurrentUser?.Email))
        {
            Snackbar.Add("Ошибка: пользователь не авторизован", Severity.Error);
            return;
        }

        if (currentLeague?.Locked == true)
        {
            Snackbar.Add("Лига закрыта для изменений", Severity.Warning);
            return;
        }

        teamNameDialogVisible = false;
        // Renders the closed dialog and yields once, so the dialog can close before the payment
        // method takes over.
        await InvokeAsync(StateHasChanged);
        await Task.Yield();

        await paymentMethod.TryStartAsync(
            league: currentLeague,
            teamName: teamName,
            userEmail: CurrentUser.Email,
            userUid: CurrentUser.Uid,
            userName: CurrentUser.Email);
    }

    /// <summary>
    /// Returns false when there is no league, because a null price is not greater than zero.
    /// </summary>
    private bool IsPaidRegistration() => currentLeague?.Price > 0;

    private string? GetPaymentNoticeText()
    {
        if (!IsPaidRegistration())
        {
            return null;
        }

        // Takes the first non-blank notice in injection order, not in the `Order` sort used for
        // the buttons. Returns null when no method has notice text.
        return FantasyTeamRegistrationPaymentMethods
            .Select(method => method.GetNoticeText())
            .FirstOrDefault(text => !string.IsNullOrWhiteSpace(text));
    }

    private string FormatLeaguePrice(decimal leaguePrice)
    {
        var culture = CultureInfo.GetCultureInfo("ru-RU");

        // Rounds half away from zero and groups thousands the Russian way. For example, 1234.5
        // becomes 1235 and is shown as "1 235 €", and 2.5 becomes "3 €".
        return Math.Round(leaguePrice, 0, MidpointRounding.AwayFromZero).ToString("#,0", culture) + " €";
    }

    /// <summary>
    /// Parses the current URL and builds a copy without the four payment keys. It handles
    /// `payment=success` once, then replaces the history entry with the cleaned URL if any payment
    /// key was present.
    /// </summary>
    private async Task TryHandlePaymentReturnAsync()
    {
        var absoluteUri = NavManager.ToAbsoluteUri(NavManager.Uri);
        var query = QueryHelpers.ParseQuery(absoluteUri.Query);

        var paymentQueryKeysToRemove = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "payment",
            "paymentKind",
            "paymentStatus",
            "fulfillmentReference"
        };

        var hasAnyPaymentQuery = paymentQueryKeysToRemove.Any(query.ContainsKey);
        var cleanedUrl = absoluteUri.GetLeftPart(UriPartial.Path);

        var cleanedQuery = query
            .Where(x => !paymentQueryKeysToRemove.Contains(x.Key))
            .SelectMany(x => x.Value.Select(value => new KeyValuePair<string, string>(x.Key, value!)))
            .ToArray();

        if (cleanedQuery.Length > 0)
        {
            cleanedUrl = QueryHelpers.AddQueryString(cleanedUrl, cleanedQuery);
        }

        if (!handledPaymentReturn
            && query.TryGetValue("payment", out var paymentStatusValues))
        {
            // StringValues joins multiple values with commas, so a repeated `payment` key produces
            // a string such as "success,success" and does not match.
            var paymentStatus = paymentStatusValues.ToString();

            if (string.Equals(paymentStatus, "success", StringComparison.OrdinalIgnoreCase))
            {
                // Set before the refresh so that later passes skip this branch.
                handledPaymentReturn = true;

                // Reloads the league and the user's team, so `teamId` can pick up a team created
                // by the payment.
                await RefreshTeamsList();

                Snackbar.Add("Оплата подтверждена. Команда зарегистрирована!", Severity.Success);

                // Navigates only if a team was found. Otherwise the user stays here with the
                // success message.
                if (teamId > 0)
                {
                    NavigateToTeamPage(teamId);
                }
            }
        }

        if (hasAnyPaymentQuery && !string.Equals(NavManager.Uri, cleanedUrl, StringComparison.OrdinalIgnoreCase))
        {
            // Replacing the history entry keeps the Back button from returning to the payment URL.
            NavManager.NavigateTo(cleanedUrl, replace: true);
        }
    }

    /// <summary>
    /// Reloads the league, then the user's team, then the top-teams list if that component has
    /// rendered.
    /// </summary>
    private async Task RefreshTeamsList()
    {
        await LoadLeagueAsync();
        await LoadExistingTeamAsync();

        if (topTeamsComponent is not null)
        {
            await topTeamsComponent.LoadTeamsAsync();
        }
    }

    private async Task LoadLeagueAsync()
    {
        currentLeague = await GetLeagueQueryHandler.Handle(new GetLeagueQuery(currentLeagueId));
    }

    /// <summary>
    /// Resets team state before querying. A user who is not logged in is looked up with an empty
    /// email, and a null result leaves `teamId` at 0.
    /// </summary>
    private async Task LoadExistingTeamAsync()
    {
        teamId = 0;
        teamName = string.Empty;

        var userTeam = await SelectLeagueUserTeamQueryHandler.Handle(new SelectLeagueUserTeamQuery
        {
            LeagueId = currentLeagueId,
            UserEmail = CurrentUser?.Email ?? string.Empty
        });

        if (userTeam != null)
        {
            teamId = userTeam.Id;
            teamName = userTeam.TeamName;
        }
    }

    private string GetLeagueSubtitle()
    {
        // Fallback title, used when there is no league or the league has no name.
        return currentLeague?.Name ?? "Фэнтези Лига Мафии - Сезон 1";
    }

    /// <summary>
    /// Ignores non-positive ids. The URL is built from the current league and the given team id,
    /// which shadows the field of the same name.
    /// </summary>
    private void NavigateToTeamPage(int teamId)
    {
        if (teamId <= 0)
        {
            return;
        }

        NavManager.NavigateTo(PageRoutes.BuildFantasyTeamUrl(currentLeagueId, teamId));
    }

    /// <summary>
    /// Draws two wrapper divs holding one of four states, checked in this order: loading, error,
    /// league, fallback. The team-name dialog comes after the wrappers and is rendered in every
    /// state. Each sequence number is tied to its source position, and the diff matches on them.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.OpenElement(1, "div");
        builder.AddAttribute(2, "class", "fantasy-top-root");

        if (isLoading)
        {
            builder.OpenComponent<MudStack>(3);
            builder.AddComponentParameter(4, "AlignItems", AlignItems.Center);
            builder.AddComponentParameter(5, "Justify", Justify.Center);
            builder.AddComponentParameter(6, "Spacing", 2);
            builder.AddComponentParameter(7, "Class", "fantasy-top-loading");
            builder.AddAttribute(8, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<MudProgressCircular>(9);
                content.AddComponentParameter(10, "Color", Color.Primary);
                content.AddComponentParameter(11, "Size", Size.Large);
                content.AddComponentParameter(12, "Indeterminate", true);
                content.CloseComponent();

                content.OpenComponent<MudText>(13);
                content.AddComponentParameter(14, "Typo", Typo.subtitle1);
                content.AddAttribute(15, "ChildContent", (RenderFragment)(text => text.AddContent(16, "Загружаем команды...")));
                content.CloseComponent();
            }));
            builder.CloseComponent();
        }
        else if (!string.IsNullOrEmpty(loadError))
        {
            builder.OpenComponent<MudAlert>(17);
            builder.AddComponentParameter(18, "Severity", Severity.Error);
            builder.AddComponentParameter(19, "Dense", true);
            builder.AddAttribute(20, "ChildContent", (RenderFragment)(content => content.AddContent(21, loadError)));
            builder.CloseComponent();
        }
        else if (currentLeague is not null)
        {
            // Front face (newspaper) and back face (rules) share this container. Toggling
            // `showRules` flips between them.
            builder.OpenElement(22, "div");
            builder.AddAttribute(23, "class", GetNewspaperContainerClass());

            builder.OpenElement(24, "div");
            builder.AddAttribute(25, "class", "newspaper");

            builder.OpenComponent<FantasyMastheadComponent>(26);
            builder.AddComponentParameter(27, "Subtitle", GetLeagueSubtitle());
            builder.AddComponentParameter(28, "StartDate", currentLeague?.DateStart);
            builder.AddComponentParameter(29, "EndDate", currentLeague?.DateEnd);
            builder.AddComponentParameter(30, "Price", currentLeague?.Price);
            builder.AddComponentParameter(31, "PrizePool", currentLeague?.PrizePool);
            builder.AddComponentParameter(32, "ImageUrl", currentLeague?.ImageUrl);
            builder.AddComponentParameter(33, "MobileImageUrl", currentLeague?.MobileImageUrl);
            // Becomes null when the league has no tournament.
            builder.AddComponentParameter(34, "OrganizationId", (int?)currentLeague?.Tournament?.Org);
            builder.CloseComponent();

            builder.OpenComponent<MudStack>(35);
            builder.AddComponentParameter(36, "Row", true);
            builder.AddComponentParameter(37, "Class", "register-section");
            builder.AddComponentParameter(38, "AlignItems", AlignItems.Center);
            builder.AddComponentParameter(39, "Justify", Justify.Center);
            // Uses wider spacing above the small breakpoint.
            builder.AddComponentParameter(40, "Spacing", CurrentBreakpoint > Breakpoint.Sm ? 5 : 2);
            builder.AddAttribute(41, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<MudButton>(42);
                content.AddComponentParameter(43, "Variant", Variant.Text);
                content.AddComponentParameter(44, "Class", "register-button");
                content.AddComponentParameter(45, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OpenTeamNameDialog));
                // Disabled only when the user has no team and the league is locked. An existing
                // team stays reachable after the league locks.
                content.AddComponentParameter(46, "Disabled", teamId <= 0 && currentLeague?.Locked == true);
                content.AddAttribute(47, "ChildContent", (RenderFragment)(text =>
                {
                    if (teamId > 0)
                    {
                        text.AddContent(48, "👥Моя команда");
                    }
                    else
                    {
                        text.AddContent(49, "➕Регистрация");
                    }
                }));
                content.CloseComponent();

                content.OpenComponent<MudButton>(50);
                content.AddComponentParameter(51, "Variant", Variant.Text);
                content.AddComponentParameter(52, "Class", "flip-button");
                content.AddComponentParameter(53, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ToggleRulesView));
                content.AddAttribute(54, "ChildContent", (RenderFragment)(text => text.AddContent(55, "📖 Правила")));
                content.CloseComponent();
            }));
            builder.CloseComponent();

            // Passes the current user, under the name "CascadingCurrentUser", to the top-teams
            // component and its children.
            builder.OpenComponent<CascadingValue<UserDto>>(56);
            builder.AddComponentParameter(57, "Value", CurrentUser);
            builder.AddComponentParameter(58, "Name", "CascadingCurrentUser");
            builder.AddAttribute(59, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<FantasyTopTeamsComponent>(60);
                content.AddComponentParameter(61, "LeagueLocked", currentLeague?.Locked);
                content.AddComponentParameter(62, "LeagueProcessing", currentLeague?.Processing);
                content.AddComponentParameter(63, "LeagueId", currentLeagueId);
                // Uses 4 slots when the value comes out null. The rules face below uses the same
                // fallback.
                content.AddComponentParameter(64, "SlotsCount", currentLeague?.SlotsCount ?? 4);
                content.AddComponentParameter(65, "SlotMultipliers", currentLeague?.GetSlotMultipliers());
                // Runs on every render and refreshes the reference that RefreshTeamsList uses.
                content.AddComponentReferenceCapture(66, component => topTeamsComponent = (FantasyTopTeamsComponent)component);
                content.CloseComponent();
            }));
            builder.CloseComponent();

            builder.AddMarkupContent(67, "<div class=\"footer-banner\">\n                        ⚜ Конфиденциальный Доклад • Только для членов Комиссии ⚜\n                    </div>");
            builder.CloseElement();

            builder.OpenElement(68, "div");
            builder.AddAttribute(69, "class", "newspaper-back");

            builder.OpenComponent<FantasyRulesComponent>(70);
            // The rules face's back button calls the same toggle as the front's rules button.
            builder.AddComponentParameter(71, "OnBackClick", EventCallback.Factory.Create(this, ToggleRulesView));
            builder.AddComponentParameter(72, "Price", currentLeague?.Price);
            builder.AddComponentParameter(73, "PrizePool", currentLeague?.PrizePool);
            // True when the league is tied to a tournament.
            builder.AddComponentParameter(74, "SingleTournament", currentLeague?.Tournament != null);
            builder.AddComponentParameter(75, "SlotsCount", currentLeague?.SlotsCount ?? 4);
            builder.AddComponentParameter(76, "SlotMultipliers", currentLeague?.GetSlotMultipliers());
            builder.AddComponentParameter(77, "PlayersCount", currentLeague?.PlayersCount ?? 0);
            builder.AddComponentParameter(78, "PlacePointsMultiplier", currentLeague?.PlacePointsMultiplier ?? 1m);
            builder.CloseComponent();

            builder.CloseElement();
            builder.CloseElement();
        }
        else
        {
            // Reached when loading finished with no error and no league, for example when the
            // query returned null.
            builder.OpenComponent<MudStack>(79);
            builder.AddComponentParameter(80, "AlignItems", AlignItems.Center);
            builder.AddComponentParameter(81, "Justify", Justify.Center);
            builder.AddComponentParameter(82, "Spacing", 2);
            builder.AddComponentParameter(83, "Class", "fantasy-top-fallback");
            builder.AddAttribute(84, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<MudText>(85);
                content.AddComponentParameter(86, "Typo", Typo.h6);
                content.AddComponentParameter(87, "Color", Color.Secondary);
                content.AddAttribute(88, "ChildContent", (RenderFragment)(text => text.AddContent(89, "Нет данных для отображения")));
                content.CloseComponent();

                content.OpenComponent<MudText>(90);
                content.AddComponentParameter(91, "Typo", Typo.body2);
                content.AddComponentParameter(92, "Color", Color.Secondary);
                content.AddAttribute(93, "ChildContent", (RenderFragment)(text => text.AddContent(94, "Попробуйте обновить страницу или вернуться позже.")));
                content.CloseComponent();
            }));
            builder.CloseComponent();
        }

        builder.CloseElement();
        builder.CloseElement();

        builder.OpenComponent<MudDialog>(95);
        builder.AddComponentParameter(96, "Options", teamNameDialogOptions);
        builder.AddComponentParameter(97, "Class", "fantasy-team-name-dialog");
        builder.AddComponentParameter(98, "ActionsClass", "fantasy-team-name-actions");
        builder.AddComponentParameter(99, "ContentClass", "fantasy-team-name-content");
        builder.AddComponentParameter(100, "Visible", teamNameDialogVisible);
        // Keeps `teamNameDialogVisible` in sync when the dialog closes itself, for example on
        // Escape.
        builder.AddComponentParameter(101, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => teamNameDialogVisible = value));
        builder.AddAttribute(102, "DialogContent", (RenderFragment)(content =>
        {
            content.OpenComponent<MudTextField<string>>(103);
            // Updates `teamName` on each keystroke, so the submit buttons' disabled state follows
            // the input. The name is capped at 20 characters.
            content.AddComponentParameter(104, "Immediate", true);
            content.AddComponentParameter(105, "Label", "Название команды");
            content.AddComponentParameter(106, "MaxLength", 20);
            content.AddComponentParameter(107, "Class", "fantasy-team-name-input");
            content.AddComponentParameter(108, "Value", teamName);
            content.AddComponentParameter(109, "ValueChanged", EventCallback.Factory.Create<string>(this, value => teamName = value));
            content.CloseComponent();

            // Returns null for free leagues, so a notice appears only for paid registration.
            var paymentNoticeText = GetPaymentNoticeText();

            if (!string.IsNullOrWhiteSpace(paymentNoticeText))
            {
                content.OpenComponent<MudText>(110);
                content.AddComponentParameter(111, "Typo", Typo.caption);
                content.AddComponentParameter(112, "Class", "fantasy-team-name-notice");
                content.AddAttribute(113, "ChildContent", (RenderFragment)(text => text.AddContent(114, paymentNoticeText)));
                content.CloseComponent();
            }
        }));
        builder.AddAttribute(115, "DialogActions", (RenderFragment)(actions =>
        {
            actions.OpenComponent<MudButton>(116);
            actions.AddComponentParameter(117, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, CancelTeamNameDialog));
            actions.AddComponentParameter(118, "Color", Color.Default);
            actions.AddComponentParameter(119, "Class", "fantasy-team-name-cancel-btn");
            actions.AddAttribute(120, "ChildContent", (RenderFragment)(text => text.AddContent(121, "Отмена")));
            actions.CloseComponent();

            // Free league: one submit button. Paid league with methods: one button per method,
            // sorted by `Order`. Paid league with no methods: a single disabled "payment
            // unavailable" button.
            if (!IsPaidRegistration())
            {
                actions.OpenComponent<MudButton>(122);
                actions.AddComponentParameter(123, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, SubmitTeamName));
                actions.AddComponentParameter(124, "Color", Color.Primary);
                actions.AddComponentParameter(125, "Disabled", string.IsNullOrWhiteSpace(teamName));
                actions.AddComponentParameter(126, "Class", "fantasy-team-name-submit-btn");
                actions.AddAttribute(127, "ChildContent", (RenderFragment)(text => text.AddContent(128, "Далее")));
                actions.CloseComponent();
            }
            else if (FantasyTeamRegistrationPaymentMethods.Any())
            {
                // Formatted once and shared by every method's button label.
                var formattedPrice = FormatLeaguePrice(currentLeague?.Price ?? 0);

                foreach (var method in FantasyTeamRegistrationPaymentMethods.OrderBy(x => x.Order))
                {
                    actions.OpenComponent<MudButton>(129);
                    // `foreach` gives each iteration its own `method` variable, so each button
                    // starts its own payment method.
                    actions.AddComponentParameter(130, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => PayAsync(method)));
                    actions.AddComponentParameter(131, "Color", Color.Primary);
                    actions.AddComponentParameter(132, "Disabled", string.IsNullOrWhiteSpace(teamName));
                    actions.AddComponentParameter(133, "Class", "fantasy-team-name-submit-btn fantasy-team-name-submit-btn--paid " + method.ButtonCssClass);
                    actions.AddAttribute(134, "ChildContent", (RenderFragment)(text => text.AddContent(135, method.GetButtonText(formattedPrice))));
                    actions.CloseComponent();
                }
            }
            else
            {
                actions.OpenComponent<MudButton>(136);
                actions.AddComponentParameter(137, "Disabled", true);
                actions.AddComponentParameter(138, "Color", Color.Primary);
                actions.AddComponentParameter(139, "Class", "fantasy-team-name-submit-btn fantasy-team-name-submit-btn--paid");
                actions.AddAttribute(140, "ChildContent", (RenderFragment)(text => text.AddContent(141, "Оплата недоступна")));
                actions.CloseComponent();
            }
        }));
        builder.CloseComponent();
    }

    [Inject]
    private IBrowserQueryHandler<GetLeagueQuery, FantasyLeagueDto> GetLeagueQueryHandler { get; set; } = null!;

    [Inject]
    private IBrowserQueryHandler<SelectLeagueUserTeamQuery, FantasyLeagueUserTeamDto?> SelectLeagueUserTeamQueryHandler { get; set; } = null!;

    /// <summary>
    /// Every registered payment-method implementation. An empty sequence leads to the disabled
    /// button shown for paid leagues.
    /// </summary>
    [Inject]
    private IEnumerable<IFantasyTeamRegistrationPaymentMethod> FantasyTeamRegistrationPaymentMethods { get; set; } = null!;

    [Inject]
    private IBrowserCommandHandler<FantasyRegisterUserAndTeamCommand, int> FantasyRegisterUserAndTeamCommandHandler { get; set; } = null!;
}
