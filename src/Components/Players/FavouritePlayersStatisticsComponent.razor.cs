/*
 * Shows the signed-in user's favourite players as compact statistics cards, followed by a card for
 * adding another player. After a render that sees a new user email, OnAfterRenderAsync calls
 * LoadStatisticsAsync. That method fetches the favourite list, then fetches each player's
 * statistics one at a time and re-renders after every card. The favouritePlayers list is the
 * shared state: BuildRenderTree draws one card per entry, and the add and remove handlers update
 * it in place after their commands succeed, so no full reload follows. The render tree is built by
 * hand, with RenderPlayerCard, RenderRatingValue and RenderAddCard writing nested elements under
 * fixed sequence numbers.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using CalnoLix.Models;
using CalnoLix.Models.Commands;
using CalnoLix.Models.DTOs;
using CalnoLix.Models.DTOs.User;
using CalnoLix.Models.Queries.Players;
using CalnoLix.Models.QueryResults;
using CalnoLix.WebUI.Components.Common;
using CalnoLix.WebUI.Helpers;
using CalnoLix.WebUI.Pages;
using CalnoLix.WebUI.Services.Interfaces;
using MudBlazor;

namespace CalnoLix.WebUI.Components.Players
{
    public class FavouritePlayersStatisticsComponent : BaseViewComponent
    {
        /// <summary>
        /// Returns the favourite players for an email; LoadStatisticsAsync reads only its
        /// FavoritePlayers list and treats a null result as an empty one.
        /// </summary>
        [Inject]
        public required IBrowserQueryHandler<SelectFavoritePlayersQuery, SelectFavoritePlayersQueryResult> SelectFavoritePlayersQueryHandler { get; set; }

        /// <summary>
        /// Fetches one player's statistics. It is called once per favourite while loading and once
        /// more for a player just added; a null result means no card is shown for that player.
        /// </summary>
        [Inject]
        public required IBrowserQueryHandler<GetFavouritePlayerStatisticsQuery, FavouritePlayerStatisticsDto> FavouritePlayerStatisticsQueryHandler { get; set; }

        /// <summary>
        /// Sent both when adding a player and when removing one, each time with the player id and
        /// the current user's email.
        /// </summary>
        [Inject]
        public required IBrowserCommandHandler<AddFavoritePlayerCommand, int> AddFavoritePlayerCommandHandler { get; set; }

        /// <summary>
        /// True while LoadStatisticsAsync runs; it stops OnAfterRenderAsync from starting a nested
        /// load, swaps the content area for skeletons and disables the search box.
        /// </summary>
        private bool isLoading;
        /// <summary>
        /// Email of the last load started, including one that failed, so a failed load is not
        /// retried until the email changes.
        /// </summary>
        private string lastLoadedEmail;
        /// <summary>
        /// Card data in display order. It is also the set that every duplicate check runs against,
        /// so each add and remove must keep it in step with what the commands did.
        /// </summary>
        private List<FavouritePlayerStatisticsDto> favouritePlayers = new();
        /// <summary>
        /// Set only by a failed load and cleared at the start of the next one.
        /// </summary>
        private string errorMessage;
        /// <summary>
        /// Player chosen in the search box; it is passed back to the box as PlayerInfo, so setting
        /// it to null after a successful add empties the selection.
        /// </summary>
        private MafiaPlayerInfoDto selectedPlayerForAdd;
        /// <summary>
        /// Guards AddSelectedPlayerAsync against a second click while its command is in flight, and
        /// drives the button's loading state.
        /// </summary>
        private bool isAddActionInProgress;
        /// <summary>
        /// Message shown inside the add card; a null or blank value hides the alert.
        /// </summary>
        private string addCardError;
        /// <summary>
        /// Keys that pick which rating-change tournaments and which popover title go to each of the
        /// four change cells on a card; they are only matched inside this class.
        /// </summary>
        private const string TotalWeekRatingKey = "total-week-rating";
        private const string TotalMonthRatingKey = "total-month-rating";
        private const string SeasonWeekRatingKey = "season-week-rating";
        private const string SeasonMonthRatingKey = "season-month-rating";

        private const string StarIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 17.27 18.18 21l-1.64-7.03L22 9.24l-7.19-.61L12 2 9.19 8.63 2 9.24l5.46 4.73L5.82 21z\"/>";
        private const string CloseIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 6.41L17.59 5 12 10.59 6.41 5 5 6.41 10.59 12 5 17.59 6.41 19 12 13.41 17.59 19 19 17.59 13.41 12z\"/>";
        private const string GameIcon = "<g><rect fill=\"none\" height=\"24\" width=\"24\" y=\"0\"/></g><g><path d=\"M20,4H4C2.9,4,2,4.9,2,6v12c0,1.1,0.9,2,2,2h16c1.1,0,2-0.9,2-2V6C22,4.9,21.1,4,20,4z M9.5,16.5v-9l7,4.5L9.5,16.5z\"/></g>";
        private const string PersonAddIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M15 12c2.21 0 4-1.79 4-4s-1.79-4-4-4-4 1.79-4 4 1.79 4 4 4zm-9-2V7H4v3H1v2h3v3h2v-3h3v-2H6zm9 4c-2.67 0-8 1.34-8 4v2h16v-2c0-2.66-5.33-4-8-4z\"/>";
        private const string StarBorderIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M22 9.24l-7.19-.62L12 2 9.19 8.63 2 9.24l5.46 4.73L5.82 21 12 17.27 18.18 21l-1.63-7.03L22 9.24zM12 15.4l-3.76 2.27 1-4.28-3.32-2.88 4.38-.38L12 6.1l1.71 4.04 4.38.38-3.32 2.88 1 4.28L12 15.4z\"/>";

        /// <summary>
        /// Example: if the selected player's id already has a card, the button stays disabled even
        /// when no add is running.
        /// </summary>
        private bool IsAddButtonDisabled =>
            isAddActionInProgress || selectedPlayerForAdd is null || IsPlayerAlreadyFavourite(selectedPlayerForAdd.PlayerId);

        /// <summary>
        /// Clears the old cards and renders the loading state before any request, so the previous
        /// user's cards never show beside the new ones.
        /// </summary>
        public async Task LoadStatisticsAsync(string email)
        {
            isLoading = true;
            errorMessage = null;
            favouritePlayers.Clear();
            // InvokeAsync runs StateHasChanged on the renderer's dispatcher, which lets this
            // public method trigger renders whoever calls it.
            await InvokeAsync(StateHasChanged);

            try
            {
                var result = await SelectFavoritePlayersQueryHandler.Handle(new SelectFavoritePlayersQuery
                {
                    Email = email
                }, false);

                var players = result?.FavoritePlayers ?? new List<MafiaPlayerInfoDto>();

                // An empty list returns early; the finally block still ends loading and
                // re-renders.
                if (players.Count == 0)
                {
                    favouritePlayers = [];
                    return;
                }

                // Requests run one after another, not in parallel. Each card that arrives is
                // rendered at once, so cards appear one by one below the skeletons.
                foreach (var player in players)
                {
                    var statsQuery = new GetFavouritePlayerStatisticsQuery(player.PlayerId);
                    var playerStats = await FavouritePlayerStatisticsQueryHandler.Handle(statsQuery, false);
                    
                    // A player whose statistics come back null is left out without any message.
                    if (playerStats is not null)
                    {
                        favouritePlayers.Add(playerStats);
                        await InvokeAsync(StateHasChanged);
                    }
                }
            }
            catch (Exception)
            {
                // Any failure, even one partway through the loop, discards the cards already
                // added, so the grid then holds only the add card below the error alert.
                errorMessage = "Не удалось загрузить любимых игроков.";
                favouritePlayers = new();
            }
            finally
            {
                // Runs on every path, including the early return and the error path, so isLoading
                // never stays true.
                isLoading = false;
                await InvokeAsync(StateHasChanged);
            }
        }

        /// <summary>
        /// Runs after every render, and LoadStatisticsAsync itself triggers renders, so the guards
        /// below are what stop a load from starting again and again.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            await base.OnAfterRenderAsync(firstRender);

            var email = CurrentUser?.Email;
            
            // With no email nothing is loaded and any cards already shown stay as they are; a load
            // in progress is never interrupted.
            if (string.IsNullOrWhiteSpace(email) || isLoading)
            {
                return;
            }

            // Compared ignoring case, so the same address in a different case does not reload.
            if (string.Equals(lastLoadedEmail, email, StringComparison.OrdinalIgnoreCase))
            {
                return;
            }

            // Recorded before the await, so the renders triggered during the load see the same
            // email and return early.
            lastLoadedEmail = email;
            await LoadStatisticsAsync(email);
        }

        /// <summary>
        /// Callback from the search box. It shows the duplicate warning as soon as a player who
        /// already has a card is picked, and clears the warning when the selection is cleared.
        /// </summary>
        private void OnAddCandidateChanged(MafiaPlayerInfoDto player)
        {
            selectedPlayerForAdd = player;

            if (player is null)
            {
                addCardError = null;
                StateHasChanged();
                return;
            }

            addCardError = IsPlayerAlreadyFavourite(player.PlayerId)
                ? "Игрок уже добавлен в избранное."
                : null;
            StateHasChanged();
        }

        /// <summary>
        /// Adds the selected player and appends its card without reloading the whole list. Each
        /// early exit shows a message in the card; only the missing-email case also raises a
        /// snackbar.
        /// </summary>
        private async Task AddSelectedPlayerAsync()
        {
            if (isAddActionInProgress)
            {
                return;
            }

            // Copied to a local so that a selection change during the awaits below cannot change
            // which player is added.
            var candidate = selectedPlayerForAdd;
            if (candidate is null)
            {
                addCardError = "Выберите игрока из списка.";
                StateHasChanged();
                return;
            }

            // Checked again here because the button's disabled state comes from the last render
            // and can be stale.
            if (IsPlayerAlreadyFavourite(candidate.PlayerId))
            {
                addCardError = "Игрок уже добавлен в избранное.";
                StateHasChanged();
                return;
            }

            var email = CurrentUser?.Email;
            if (string.IsNullOrWhiteSpace(email))
            {
                addCardError = "Добавление доступно только авторизованным пользователям.";
                Snackbar.Add(addCardError, Severity.Error);
                StateHasChanged();
                return;
            }

            // Set and rendered before the command is sent, so the button shows loading and the
            // search box locks at once.
            isAddActionInProgress = true;
            addCardError = null;
            await InvokeAsync(StateHasChanged);

            try
            {
                var command = new AddFavoritePlayerCommand
                {
                    FavouritePlayerId = candidate.PlayerId,
                    Email = email
                };

                await AddFavoritePlayerCommandHandler.Handle(command);

                var statsQuery = new GetFavouritePlayerStatisticsQuery(candidate.PlayerId);
                var addedPlayerStats = await FavouritePlayerStatisticsQueryHandler.Handle(statsQuery, false);
                
                // Checked again because the list may have changed during the awaits. A null
                // statistics result leaves the player without a card, though the success message
                // still shows.
                if (addedPlayerStats is not null && !IsPlayerAlreadyFavourite(candidate.PlayerId))
                {
                    favouritePlayers.Add(addedPlayerStats);
                }

                // Cleared only on success; after a failure the selection stays so the user can
                // retry.
                selectedPlayerForAdd = null;
                Snackbar.Add("Игрок добавлен в избранное", Severity.Success);
            }
            catch (Exception ex)
            {
                // The exception's own text is shown to the user as part of the message.
                addCardError = $"Не удалось добавить игрока: {ex.Message}";
                Snackbar.Add(addCardError, Severity.Error);
            }
            finally
            {
                isAddActionInProgress = false;
                await InvokeAsync(StateHasChanged);
            }
        }

        /// <summary>
        /// Yields labelled best games for the card, best first. Duplicate games keep only the first
        /// label in array order, and a missing game is skipped. Example: if the red month game and
        /// the red week game share GameId 7, only the month label is kept.
        /// </summary>
        private IEnumerable<(string Label, MafiaGameDto Game)> GetBestGames(FavouritePlayerStatisticsDto stats)
        {
            var candidates = new[]
            {
                ("Лучшая игра красным за месяц", stats.BestGameRedLastMonth),
                ("Лучшая игра черным за месяц", stats.BestGameBlackLastMonth),
                ("Лучшая игра красным за неделю", stats.BestGameRedTwoWeeks),
                ("Лучшая игра черным за неделю", stats.BestGameBlackTwoWeeks),
            };

            // DistinctBy keys on the game id, so all missing games share the null key and only one
            // null entry survives, to be skipped below. Games are ordered by this player's
            // TotalAddPoints in that game; a game without that entry or value sorts last in
            // descending order.
            var ranked = candidates
                .DistinctBy(v => v.Item2?.GameId)
                .OrderByDescending(v => v.Item2?.GameParticipants.FirstOrDefault(gp => gp.Player.PlayerId == stats.Player.PlayerId)?.TotalAddPoints);

            foreach (var (label, game) in ranked)
            {
                if (game is null)
                {
                    continue;
                }

                yield return (label, game);
            }
        }

        /// <summary>
        /// Keeps at most two decimals, drops trailing zeros and always uses a dot: 1523.456 gives
        /// "1523.46", 1500.10 gives "1500.1" and 1500 gives "1500".
        /// </summary>
        private string FormatDecimal(decimal value) => value.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture);

        /// <summary>
        /// Maps a change key to the tournaments behind that rating change; an unknown key gives
        /// null.
        /// </summary>
        private IReadOnlyList<FavouritePlayerTournamentResultDto> GetChangeTournaments(FavouritePlayerStatisticsDto stats, string changeKey)
        {
            return changeKey switch
            {
                TotalWeekRatingKey => stats.EloTotalLastWeekChangeTournaments,
                TotalMonthRatingKey => stats.EloTotalLastMonthChangeTournaments,
                SeasonWeekRatingKey => stats.EloSeasonLastWeekChangeTournaments,
                SeasonMonthRatingKey => stats.EloSeasonLastMonthChangeTournaments,
                _ => null
            };
        }

        /// <summary>
        /// Same keys as GetChangeTournaments; an unknown key gives an empty title.
        /// </summary>
        private string GetChangePopoverTitle(string changeKey)
        {
            return changeKey switch
            {
                TotalWeekRatingKey => "Изменение общего рейтинга за неделю",
                TotalMonthRatingKey => "Изменение общего рейтинга за месяц",
                SeasonWeekRatingKey => "Изменение сезонного рейтинга за неделю",
                SeasonMonthRatingKey => "Изменение сезонного рейтинга за месяц",
                _ => string.Empty
            };
        }

        /// <summary>
        /// Compares by player id over the loaded cards only, so a player whose statistics failed to
        /// load does not count as a favourite here.
        /// </summary>
        private bool IsPlayerAlreadyFavourite(int playerId)
        {
            return favouritePlayers.Any(p => p.Player.PlayerId == playerId);
        }

        /// <summary>
        /// Removes a card only after the command completes without throwing. A missing email or a
        /// failure leaves the card in place and shows only a snackbar.
        /// </summary>
        private async Task RemoveFromFavorites(int playerId)
        {
            try
            {
                var email = CurrentUser?.Email;
                if (string.IsNullOrWhiteSpace(email))
                {
                    Snackbar.Add("Не удалось получить email пользователя", Severity.Error);
                    return;
                }

                var command = new AddFavoritePlayerCommand
                {
                    FavouritePlayerId = playerId,
                    Email = email
                };

                await AddFavoritePlayerCommandHandler.Handle(command);
                
                // RemoveAll matches by id, so it also drops any duplicate cards for the same
                // player.
                favouritePlayers.RemoveAll(p => p.Player.PlayerId == playerId);
                StateHasChanged();
                Snackbar.Add("Игрок удален из избранного", Severity.Success);
            }
            catch (Exception ex)
            {
                Snackbar.Add($"Ошибка при удалении из избранного: {ex.Message}", Severity.Error);
            }
        }

        /// <summary>
        /// Lays out a header, then either skeletons or the error alert, then the card grid, which
        /// is drawn in every state. While loading, cards that have already arrived appear below the
        /// skeletons, and the add card is always present. Sequence numbers are fixed per source
        /// position so the renderer can match elements across renders; loops reuse the same numbers
        /// for each item.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "favourite-players-root");
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "pa-3");

            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "favourite-players-header");
            builder.OpenComponent<MudIcon>(11);
            builder.AddComponentParameter(12, "Icon", StarIcon);
            builder.AddComponentParameter(13, "Size", Size.Medium);
            builder.AddComponentParameter(14, "Class", "favourite-players-icon");
            builder.CloseComponent();
            builder.OpenComponent<MudText>(16);
            builder.AddComponentParameter(17, "Typo", Typo.h5);
            builder.AddComponentParameter(18, "Color", Color.Primary);
            builder.AddComponentParameter(19, "Class", "favourite-players-title");
            builder.AddAttribute(20, "ChildContent", (RenderFragment)(title => title.AddContent(21, "Любимые игроки")));
            builder.CloseComponent();
            builder.CloseElement();

            // Loading takes priority over an error; when neither applies, nothing is drawn between
            // the header and the grid.
            if (isLoading)
            {
                builder.OpenComponent<MudGrid>(22);
                builder.AddComponentParameter(23, "Spacing", 2);
                builder.AddAttribute(24, "ChildContent", (RenderFragment)(grid =>
                {
                    // Three fixed placeholder tiles, however many favourites will load.
                    foreach (var _ in Enumerable.Range(0, 3))
                    {
                        grid.OpenComponent<MudItem>(25);
                        grid.AddComponentParameter(26, "xs", 12);
                        grid.AddComponentParameter(27, "md", 6);
                        grid.AddComponentParameter(28, "lg", 4);
                        grid.AddAttribute(29, "ChildContent", (RenderFragment)(item =>
                        {
                            item.OpenComponent<MudSkeleton>(30);
                            item.AddComponentParameter(31, "Height", "200px");
                            item.AddComponentParameter(32, "Width", "100%");
                            item.AddComponentParameter(33, "Animation", Animation.Wave);
                            item.AddComponentParameter(34, "SkeletonType", SkeletonType.Rectangle);
                            item.CloseComponent();
                        }));
                        grid.CloseComponent();
                    }
                }));
                builder.CloseComponent();
            }
            else if (!string.IsNullOrEmpty(errorMessage))
            {
                builder.OpenComponent<MudAlert>(35);
                builder.AddComponentParameter(36, "Severity", Severity.Error);
                builder.AddComponentParameter(37, "Elevation", 0);
                builder.AddComponentParameter(38, "Dense", true);
                builder.AddAttribute(39, "ChildContent", (RenderFragment)(alert => alert.AddContent(40, errorMessage)));
                builder.CloseComponent();
            }

            builder.OpenElement(41, "div");
            builder.AddAttribute(42, "class", "favourite-players-grid");

            foreach (var playerStats in favouritePlayers)
            {
                RenderPlayerCard(builder, playerStats);
            }

            RenderAddCard(builder);

            // Closes the grid, then the padding, root and outer divs opened at the top, innermost
            // first.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Builds one card: a header with avatar, name link and remove button, a rating table, and
        /// up to four best-game links. The avatar and the name both point to the same rating page
        /// URL.
        /// </summary>
        private void RenderPlayerCard(RenderTreeBuilder builder, FavouritePlayerStatisticsDto playerStats)
        {
            var eloUrl = PageRoutes.BuildPlayerEloUrl(playerStats.Player.PlayerId, MafiaEloType.All);

            builder.OpenElement(44, "div");
            builder.AddAttribute(45, "class", "favourite-player-compact-card");

            builder.OpenElement(47, "div");
            builder.AddAttribute(48, "class", "compact-card-header");
            builder.OpenElement(50, "div");
            builder.AddAttribute(51, "class", "compact-card-header-content");

            builder.OpenComponent<PlayerAvatarComponent>(53);
            builder.AddComponentParameter(54, "OpponentPlayer", playerStats.Player);
            builder.AddComponentParameter(55, "Size", Size.Medium);
            builder.AddComponentParameter(56, "LabelTypo", Typo.caption);
            builder.AddComponentParameter(57, "TooltipText", playerStats.Player.Name ?? string.Empty);
            builder.AddComponentParameter(58, "ShowPlayerName", false);
            builder.AddComponentParameter(59, "ClickUrlTemplate", eloUrl);
            builder.CloseComponent();

            builder.OpenComponent<MudLink>(61);
            builder.AddComponentParameter(62, "Href", eloUrl);
            builder.AddComponentParameter(63, "Target", "_blank");
            builder.AddComponentParameter(64, "Typo", Typo.body2);
            builder.AddComponentParameter(65, "Color", Color.Primary);
            builder.AddComponentParameter(66, "Class", "compact-player-name");
            builder.AddAttribute(67, "ChildContent", (RenderFragment)(link => link.AddContent(68, playerStats.Player.Name)));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenComponent<MudTooltip>(70);
            builder.AddComponentParameter(71, "Text", "Удалить из избранного");
            builder.AddAttribute(72, "ChildContent", (RenderFragment)(tooltip =>
            {
                tooltip.OpenComponent<MudIconButton>(73);
                tooltip.AddComponentParameter(74, "Icon", CloseIcon);
                tooltip.AddComponentParameter(75, "Size", Size.Small);
                tooltip.AddComponentParameter(76, "Color", Color.Default);
                // The lambda captures this card's player id, so each remove button removes its own
                // player.
                tooltip.AddComponentParameter(77, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => RemoveFromFavorites(playerStats.Player.PlayerId)));
                tooltip.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(79, "div");
            builder.AddAttribute(80, "class", "compact-stats-table");
            // Static header row for the rating, week and month columns; its first cell is a blank
            // spacer under the row labels.
            builder.AddMarkupContent(82, "<div class=\"compact-stats-header-row\"><span class=\"compact-header-label\">&nbsp;</span>\n"
                + "<span class=\"compact-header-value\">Рейтинг</span>\n"
                + "<span class=\"compact-header-value\">Нед</span>\n"
                + "<span class=\"compact-header-value\">Мес</span></div>");

            // A row is drawn when either the rating or the position is known. The week and month
            // change components then receive the stored change values as they are.
            if (playerStats.CurrentEloTotal.HasValue || playerStats.CurrentEloTotalPosition.HasValue)
            {
                builder.OpenElement(83, "div");
                builder.AddAttribute(84, "class", "compact-stat-row");
                builder.AddMarkupContent(86, "<span class=\"compact-stat-label\">Общий:</span>\n");
                RenderRatingValue(builder, playerStats.CurrentEloTotalPosition, playerStats.CurrentEloTotal);

                builder.OpenComponent<FavouritePlayerEloChangeComponent>(100);
                builder.AddComponentParameter(101, "RatingChange", playerStats.EloTotalLastWeekChange);
                builder.AddComponentParameter(102, "PositionChange", playerStats.EloTotalPositionLastWeekChange);
                builder.AddComponentParameter(103, "Tournaments", GetChangeTournaments(playerStats, TotalWeekRatingKey));
                builder.AddComponentParameter(104, "PopoverTitle", GetChangePopoverTitle(TotalWeekRatingKey));
                builder.CloseComponent();

                builder.OpenComponent<FavouritePlayerEloChangeComponent>(106);
                builder.AddComponentParameter(107, "RatingChange", playerStats.EloTotalLastMonthChange);
                builder.AddComponentParameter(108, "PositionChange", playerStats.EloTotalPositionLastMonthChange);
                builder.AddComponentParameter(109, "Tournaments", GetChangeTournaments(playerStats, TotalMonthRatingKey));
                builder.AddComponentParameter(110, "PopoverTitle", GetChangePopoverTitle(TotalMonthRatingKey));
                builder.CloseComponent();
                builder.CloseElement();
            }

            // Same layout as the overall row, using the season values and keys.
            if (playerStats.CurrentEloSeason.HasValue || playerStats.CurrentEloSeasonPosition.HasValue)
            {
                builder.OpenElement(111, "div");
                builder.AddAttribute(112, "class", "compact-stat-row");
                builder.AddMarkupContent(114, "<span class=\"compact-stat-label\">Сезон:</span>\n");
                RenderRatingValue(builder, playerStats.CurrentEloSeasonPosition, playerStats.CurrentEloSeason);

                builder.OpenComponent<FavouritePlayerEloChangeComponent>(128);
                builder.AddComponentParameter(129, "RatingChange", playerStats.EloSeasonLastWeekChange);
                builder.AddComponentParameter(130, "PositionChange", playerStats.EloSeasonPositionLastWeekChange);
                builder.AddComponentParameter(131, "Tournaments", GetChangeTournaments(playerStats, SeasonWeekRatingKey));
                builder.AddComponentParameter(132, "PopoverTitle", GetChangePopoverTitle(SeasonWeekRatingKey));
                builder.CloseComponent();

                builder.OpenComponent<FavouritePlayerEloChangeComponent>(134);
                builder.AddComponentParameter(135, "RatingChange", playerStats.EloSeasonLastMonthChange);
                builder.AddComponentParameter(136, "PositionChange", playerStats.EloSeasonPositionLastMonthChange);
                builder.AddComponentParameter(137, "Tournaments", GetChangeTournaments(playerStats, SeasonMonthRatingKey));
                builder.AddComponentParameter(138, "PopoverTitle", GetChangePopoverTitle(SeasonMonthRatingKey));
                builder.CloseComponent();
                builder.CloseElement();
            }

            builder.CloseElement();

            // GetBestGames can yield at most four items, and Take(4) caps it. ToList runs the
            // iterator once, so Any and the loop share one result.
            var bestGames = GetBestGames(playerStats).Take(4).ToList();
            if (bestGames.Any())
            {
                builder.AddMarkupContent(139, "<div class=\"compact-games-divider\"></div>\n");
                builder.OpenElement(140, "div");
                builder.AddAttribute(141, "class", "compact-games-list");

                foreach (var gameInfo in bestGames)
                {
                    var game = gameInfo.Game;

                    builder.OpenElement(143, "div");
                    builder.AddAttribute(144, "class", "compact-game-row");

                    builder.OpenComponent<MudIcon>(146);
                    builder.AddComponentParameter(147, "Icon", GameIcon);
                    builder.AddComponentParameter(148, "Size", Size.Small);
                    builder.AddComponentParameter(149, "Class", "compact-game-icon");
                    builder.CloseComponent();

                    builder.OpenComponent<MudTooltip>(151);
                    // The tooltip joins tournament, game number, table and the date written as
                    // day.month.year.
                    builder.AddComponentParameter(152, "Text", $"{game.TournamentName} · Игра {game.GameNumber} · Стол {game.TableNumber} · {game.Date:dd.MM.yyyy}");
                    builder.AddAttribute(153, "ChildContent", (RenderFragment)(tooltip =>
                    {
                        tooltip.OpenComponent<MudLink>(154);
                        tooltip.AddComponentParameter(155, "Href", game.Url);
                        tooltip.AddComponentParameter(156, "Target", "_blank");
                        tooltip.AddComponentParameter(157, "Typo", Typo.caption);
                        tooltip.AddComponentParameter(158, "Class", "compact-game-link");
                        tooltip.AddAttribute(159, "ChildContent", (RenderFragment)(link => link.AddContent(160, gameInfo.Label)));
                        tooltip.CloseComponent();
                    }));
                    builder.CloseComponent();
                    builder.CloseElement();
                }

                builder.CloseElement();
            }

            builder.CloseElement();
        }

        /// <summary>
        /// Always draws the outer span, even when both values are null; callers only call it when
        /// at least one is present. The position comes first with a number-sign prefix, then the
        /// rating formatted by FormatDecimal.
        /// </summary>
        private void RenderRatingValue(RenderTreeBuilder builder, int? position, decimal? rating)
        {
            builder.OpenElement(87, "span");
            builder.AddAttribute(88, "class", "compact-stat-value");

            if (position.HasValue)
            {
                builder.OpenElement(90, "span");
                builder.AddAttribute(91, "class", "compact-stat-position");
                builder.AddMarkupContent(93, "№");
                builder.AddContent(94, position.Value);
                builder.CloseElement();
            }

            if (rating.HasValue)
            {
                builder.OpenElement(95, "span");
                builder.AddAttribute(96, "class", "compact-stat-primary");
                builder.AddContent(98, FormatDecimal(rating.Value));
                builder.CloseElement();
            }

            builder.CloseElement();
        }

        /// <summary>
        /// Always the last card in the grid. The search box and the button are both locked while an
        /// add is running, and the search box is also locked while the list loads.
        /// </summary>
        private void RenderAddCard(RenderTreeBuilder builder)
        {
            builder.OpenElement(161, "div");
            builder.AddAttribute(162, "class", "favourite-player-compact-card add-favourite-card");

            builder.OpenElement(164, "div");
            builder.AddAttribute(165, "class", "compact-card-header add-card-header");
            builder.OpenElement(167, "div");
            builder.AddAttribute(168, "class", "compact-card-header-content");
            builder.OpenComponent<MudIcon>(170);
            builder.AddComponentParameter(171, "Icon", PersonAddIcon);
            builder.AddComponentParameter(172, "Size", Size.Medium);
            builder.AddComponentParameter(173, "Class", "add-card-icon");
            builder.CloseComponent();
            builder.OpenComponent<MudText>(175);
            builder.AddComponentParameter(176, "Typo", Typo.h6);
            builder.AddComponentParameter(177, "Color", Color.Primary);
            builder.AddComponentParameter(178, "Class", "add-card-title");
            builder.AddAttribute(179, "ChildContent", (RenderFragment)(title => title.AddContent(180, "Добавить игрока")));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(182, "div");
            builder.AddAttribute(183, "class", "add-card-body");

            builder.OpenComponent<SearchPlayerComponent>(185);
            // Selections go through OnAddCandidateChanged, which stores the player and sets or
            // clears the duplicate warning.
            builder.AddComponentParameter(186, "PlayerChanged", EventCallback.Factory.Create<MafiaPlayerInfoDto>(this, OnAddCandidateChanged));
            builder.AddComponentParameter(187, "PlayerInfo", selectedPlayerForAdd);
            builder.AddComponentParameter(188, "HelperText", "Выберите игрока, чтобы добавить в избранное");
            builder.AddComponentParameter(189, "Clearable", true);
            builder.AddComponentParameter(190, "Disabled", isAddActionInProgress || isLoading);
            builder.AddComponentParameter(191, "Class", "add-card-autocomplete");
            builder.CloseComponent();

            if (!string.IsNullOrWhiteSpace(addCardError))
            {
                builder.OpenComponent<MudAlert>(192);
                builder.AddComponentParameter(193, "Severity", Severity.Error);
                builder.AddComponentParameter(194, "Elevation", 0);
                builder.AddComponentParameter(195, "Dense", true);
                builder.AddAttribute(196, "ChildContent", (RenderFragment)(alert => alert.AddContent(197, addCardError)));
                builder.CloseComponent();
            }

            builder.OpenElement(198, "div");
            builder.AddAttribute(199, "class", "add-card-actions");
            builder.OpenComponent<MudButton>(201);
            builder.AddComponentParameter(202, "Color", Color.Primary);
            builder.AddComponentParameter(203, "Variant", Variant.Filled);
            builder.AddComponentParameter(204, "StartIcon", StarBorderIcon);
            // Disabled according to IsAddButtonDisabled, but AddSelectedPlayerAsync repeats the
            // same checks itself.
            builder.AddComponentParameter(205, "Disabled", IsAddButtonDisabled);
            builder.AddComponentParameter(206, "Loading", isAddActionInProgress);
            builder.AddComponentParameter(207, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, AddSelectedPlayerAsync));
            builder.AddAttribute(208, "ChildContent", (RenderFragment)(button => button.AddContent(209, "Добавить в избранное")));
            builder.CloseComponent();
            builder.CloseElement();

            // Closes the body and then the card itself.
            builder.CloseElement();
            builder.CloseElement();
        }
    }
}
