/*
 * Renders a promotional view of upcoming tournament games as a hand-built Blazor render tree of
 * MudBlazor components. Everything sits inside a breakpoint provider. Its callback stores the
 * current screen size and re-renders, and that stored size sets card widths, players per row and
 * carousel height. The upper block ranks games by the average current Elo of their players and
 * shows the best three as coloured cards. The lower block groups games by game number into
 * expansion panels and draws each panel's carousel only while it is expanded. Toggling a panel
 * first renders a spinner, and the after-render hook clears that state so the next render shows
 * the carousel.
 */
using CalnoLix.Models.DTOs;
using CalnoLix.Models.DTOs.PlayerStatistics;
using CalnoLix.Models.DTOs.TournamentPromo;
using CalnoLix.WebUI.Components.Players;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace CalnoLix.WebUI.Components.TournamentPromo;

/// <summary>
/// The integer given to each builder call is a sequence number that Blazor uses to match frames
/// between renders. Each call site keeps its own fixed literal, even inside loops. Changing a
/// number to one computed at run time would break the diffing.
/// </summary>
public class FutureGamesPromoComponent : ComponentBase
{
    private MudBreakpointProvider breakpointProvider;
    /// <summary>
    /// Holds the enum's default value until the provider first reports a breakpoint. The &lt;=
    /// comparisons below depend on the enum's declared order from small to large screens.
    /// </summary>
    private Breakpoint currentBreakpoint;
    /// <summary>
    /// Keyed by game number. A key that is absent counts as collapsed, so every panel starts
    /// closed.
    /// </summary>
    private readonly Dictionary<int, bool> panelExpandedStates = new();
    /// <summary>
    /// One flag for the whole component, not one per panel. While it is set, every expanded panel
    /// shows the spinner, not only the panel that was just toggled.
    /// </summary>
    private bool isExpandingActive;

    /// <summary>
    /// Each statistics list is searched by Player.PlayerId with SingleOrDefault. A player who is
    /// missing gets null or the default Elo. Two entries with the same id in one list throw.
    /// </summary>
    [Parameter]
    public List<IndividualPlayerRoleStatisticsDto> AllRolesStatistics { get; set; } = [];

    [Parameter]
    public List<IndividualPlayerRoleStatisticsDto> CitizenRolesStatistics { get; set; } = [];

    [Parameter]
    public List<IndividualPlayerRoleStatisticsDto> SheriffRolesStatistics { get; set; } = [];

    [Parameter]
    public List<IndividualPlayerRoleStatisticsDto> MafiaRolesStatistics { get; set; } = [];

    [Parameter]
    public List<IndividualPlayerRoleStatisticsDto> DonRolesStatistics { get; set; } = [];

    /// <summary>
    /// Returns null when FutureGamesDto is null. A player without an Elo entry counts as 1000.
    /// Example: players at 1100, 1200 and one unknown give (1100+1200+1000)/3 = 1100. Average
    /// throws on a game with no players. The order is rebuilt on every access, so games with equal
    /// averages keep their order from the Games list.
    /// </summary>
    private List<MafiaTournamentPromoGameDto> GamesOrderedByElo =>
        FutureGamesDto?.Games.OrderByDescending(v => v.Players.Average(p => AllRolesStatistics.SingleOrDefault(s => s.Player.PlayerId == p.PlayerId)?.Elo?.CurrentElo?.EloAfter ?? 1000M)).ToList();

    /// <summary>
    /// When this is null or has no games, only the breakpoint provider is emitted and nothing is
    /// shown inside it.
    /// </summary>
    [Parameter]
    public MafiaTournamentFutureGamesDto FutureGamesDto { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudBreakpointProvider>(0);
        // Every breakpoint change re-renders the component, so the widths, rows and heights chosen
        // from currentBreakpoint follow the screen.
        builder.AddComponentParameter(1, "OnBreakpointChanged", EventCallback.Factory.Create<Breakpoint>(this, this.OnBreakpointChanged));
        // RenderContent is passed as the provider's child content, so the whole view is built
        // inside the provider.
        builder.AddAttribute(2, "ChildContent", (RenderFragment)this.RenderContent);
        builder.AddComponentReferenceCapture(168, value => this.breakpointProvider = (MudBreakpointProvider)value);
        builder.CloseComponent();
    }

    private void RenderContent(RenderTreeBuilder builder)
    {
        if (this.FutureGamesDto == null || !this.FutureGamesDto.Games.Any())
        {
            return;
        }

        // The top-three block is rendered first and the round panels follow it in the same
        // fragment.
        builder.OpenComponent<MudStack>(3);
        builder.AddComponentParameter(4, "Spacing", 2);
        builder.AddAttribute(5, "ChildContent", (RenderFragment)this.RenderTopGames);
        builder.CloseComponent();

        // MultiExpansion lets several rounds be open at once. Their open state is tracked in
        // panelExpandedStates, not by the panels.
        builder.OpenComponent<MudExpansionPanels>(79);
        builder.AddComponentParameter(80, "MultiExpansion", true);
        builder.AddComponentParameter(81, "Gutters", false);
        builder.AddAttribute(82, "ChildContent", (RenderFragment)this.RenderGameRounds);
        builder.CloseComponent();
    }

    private void RenderTopGames(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudText>(6);
        builder.AddComponentParameter(7, "Typo", Typo.h4);
        builder.AddComponentParameter(8, "Class", "tournament-promo-heading");
        builder.AddComponentParameter(9, "Align", Align.Center);
        builder.AddAttribute(10, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddMarkupContent(11, "ТОП 3 игры по Ело")));
        builder.CloseComponent();
        builder.AddMarkupContent(12, "\n            ");
        builder.OpenComponent<MudItem>(13);
        builder.AddComponentParameter(14, "Class", "d-flex flex-wrap");
        builder.AddAttribute(15, "ChildContent", (RenderFragment)(itemBuilder =>
        {
            // Take(3) shows fewer cards when there are fewer than three games.
            foreach (var game in this.GamesOrderedByElo.Take(3))
            {
                var averageElo = this.CalculateAverageElo(game);
                var backgroundColor = this.GetBackgroundColorForGame(game);
                // Screens at Sm or smaller get one card per row. Screens up to Lg get two. Larger
                // screens get three at 33%.
                var width = this.currentBreakpoint <= Breakpoint.Sm ? "100%" : this.currentBreakpoint <= Breakpoint.Lg ? "50%" : "33%";

                itemBuilder.OpenComponent<MudPaper>(16);
                itemBuilder.AddComponentParameter(17, "Width", width);
                // The card fragment receives the average and the colour computed just above, so
                // the header and the background use the same ranking.
                itemBuilder.AddAttribute(18, "ChildContent", this.RenderTopGameCard(game, averageElo, backgroundColor));
                itemBuilder.CloseComponent();
            }
        }));
        builder.CloseComponent();
    }

    private RenderFragment RenderTopGameCard(MafiaTournamentPromoGameDto game, decimal averageElo, string backgroundColor) => builder =>
    {
        builder.OpenComponent<MudCard>(19);
        // The dictionary supplies the class and an inline background gradient as raw attributes on
        // MudCard.
        builder.AddMultipleAttributes(20, this.GetCardStyle(backgroundColor));
        builder.AddAttribute(21, "ChildContent", (RenderFragment)(cardBuilder =>
        {
            cardBuilder.OpenComponent<MudCardHeader>(22);
            cardBuilder.AddComponentParameter(23, "Class", "p-1");
            cardBuilder.AddAttribute(24, "CardHeaderContent", (RenderFragment)(headerBuilder =>
            {
                headerBuilder.OpenComponent<MudStack>(25);
                headerBuilder.AddComponentParameter(26, "Row", true);
                headerBuilder.AddComponentParameter(27, "Justify", (Justify?)Justify.SpaceBetween);
                headerBuilder.AddComponentParameter(28, "AlignItems", (AlignItems?)AlignItems.Center);
                headerBuilder.AddAttribute(29, "ChildContent", (RenderFragment)(stackBuilder => this.RenderTopGameHeader(stackBuilder, game, averageElo)));
                headerBuilder.CloseComponent();
            }));
            cardBuilder.CloseComponent();
            cardBuilder.AddMarkupContent(51, "\n                            ");
            cardBuilder.OpenComponent<MudCardContent>(52);
            cardBuilder.AddAttribute(53, "ChildContent", (RenderFragment)(contentBuilder =>
            {
                contentBuilder.OpenComponent<MudStack>(54);
                contentBuilder.AddAttribute(55, "ChildContent", (RenderFragment)(stackBuilder => this.RenderTopGamePlayers(stackBuilder, game)));
                contentBuilder.CloseComponent();
            }));
            cardBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    };

    private void RenderTopGameHeader(RenderTreeBuilder builder, MafiaTournamentPromoGameDto game, decimal averageElo)
    {
        // Two spacers come before the title and one comes between the title and the average, which
        // pushes the title toward the centre and the average to the right.
        builder.OpenComponent<MudSpacer>(30);
        builder.CloseComponent();
        builder.AddMarkupContent(31, "\n                                        ");
        builder.OpenComponent<MudSpacer>(32);
        builder.CloseComponent();
        builder.AddMarkupContent(33, "\n                                        ");
        builder.OpenComponent<MudText>(34);
        builder.AddComponentParameter(35, "Typo", Typo.h5);
        builder.AddComponentParameter(36, "Color", Color.Dark);
        builder.AddComponentParameter(37, "Class", "tournament-promo-heading");
        builder.AddComponentParameter(38, "Align", Align.Center);
        builder.AddAttribute(39, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(40, $"Игра {game.GameNumber}. Стол {game.TableNumber}")));
        builder.CloseComponent();
        builder.AddMarkupContent(41, "\n                                        ");
        builder.OpenComponent<MudSpacer>(42);
        builder.CloseComponent();
        builder.AddMarkupContent(43, "\n                                        ");
        builder.OpenComponent<MudText>(44);
        builder.AddComponentParameter(45, "Typo", Typo.caption);
        builder.AddComponentParameter(46, "Align", Align.End);
        builder.AddComponentParameter(47, "Color", Color.Dark);
        builder.AddAttribute(48, "ChildContent", (RenderFragment)(textBuilder =>
        {
            textBuilder.AddMarkupContent(49, "Средний Ело: ");
            // The decimal is printed without formatting. Example: players at 1000, 1001 and 1001
            // show 1000.6666666666666666666666667.
            textBuilder.AddContent(50, averageElo);
        }));
        builder.CloseComponent();
    }

    private void RenderTopGamePlayers(RenderTreeBuilder builder, MafiaTournamentPromoGameDto game)
    {
        builder.OpenComponent<MudStack>(56);
        builder.AddComponentParameter(57, "Row", true);
        builder.AddComponentParameter(58, "AlignItems", (AlignItems?)AlignItems.Center);
        builder.AddComponentParameter(59, "Justify", (Justify?)Justify.SpaceBetween);
        builder.AddComponentParameter(60, "Spacing", 0);
        // The first five players go on the first row.
        builder.AddAttribute(61, "ChildContent", (RenderFragment)(rowBuilder => this.RenderPlayerAvatars(rowBuilder, game.Players.Take(5))));
        builder.CloseComponent();
        builder.AddMarkupContent(67, "\n                                    ");
        builder.OpenComponent<MudStack>(68);
        builder.AddComponentParameter(69, "Row", true);
        builder.AddComponentParameter(70, "AlignItems", (AlignItems?)AlignItems.Center);
        builder.AddComponentParameter(71, "Justify", (Justify?)Justify.SpaceBetween);
        builder.AddComponentParameter(72, "Spacing", 0);
        // Players six to ten go on the second row. With this layout the top cards show at most ten
        // players.
        builder.AddAttribute(73, "ChildContent", (RenderFragment)(rowBuilder => this.RenderPlayerAvatars(rowBuilder, game.Players.Skip(5).Take(5))));
        builder.CloseComponent();
    }

    private void RenderPlayerAvatars(RenderTreeBuilder builder, IEnumerable<MafiaPlayerInfoDto> players)
    {
        foreach (var player in players)
        {
            // Same lookup as the ranking, so each label matches the values that were averaged.
            // Example: 1000M prints as "1000".
            var elo = this.AllRolesStatistics.SingleOrDefault(p => p.Player.PlayerId == player.PlayerId)?.Elo?.CurrentElo?.EloAfter ?? 1000M;

            builder.OpenComponent<PlayerAvatarComponent>(62);
            builder.AddComponentParameter(63, "OpponentPlayer", player);
            builder.AddComponentParameter(64, "Size", Size.Large);
            builder.AddComponentParameter(65, "Label", elo.ToString());
            builder.AddComponentParameter(66, "LabelColor", "black");
            builder.CloseComponent();
        }
    }

    private void RenderGameRounds(RenderTreeBuilder builder)
    {
        // Each panel holds all games that share a GameNumber, one per table, and is titled with
        // that number as the round.
        foreach (var gameRound in this.FutureGamesDto.Games.GroupBy(v => v.GameNumber))
        {
            builder.OpenComponent<MudExpansionPanel>(83);
            // Reads the stored state on every render, so the panel stays open or closed across
            // re-renders.
            builder.AddComponentParameter(84, "Expanded", this.IsPanelExpanded(gameRound.Key));
            // The lambda captures the group's key, so each panel reports its own game number to
            // OnPanelExpanded.
            builder.AddComponentParameter(85, "ExpandedChanged", EventCallback.Factory.Create<bool>(this, async expanded => await this.OnPanelExpanded(gameRound.Key, expanded)));
            builder.AddComponentParameter(86, "Gutters", false);
            builder.AddAttribute(87, "TitleContent", (RenderFragment)(titleBuilder =>
            {
                titleBuilder.OpenComponent<MudText>(88);
                titleBuilder.AddComponentParameter(89, "Typo", Typo.h4);
                titleBuilder.AddComponentParameter(90, "Class", "tournament-promo-heading");
                titleBuilder.AddComponentParameter(91, "Align", Align.Center);
                titleBuilder.AddAttribute(92, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(93, $"Тур {gameRound.Key}")));
                titleBuilder.CloseComponent();
            }));
            builder.AddAttribute(94, "ChildContent", (RenderFragment)(panelBuilder => this.RenderGameRound(panelBuilder, gameRound)));
            builder.CloseComponent();
        }
    }

    private void RenderGameRound(RenderTreeBuilder builder, IGrouping<int, MafiaTournamentPromoGameDto> gameRound)
    {
        // A collapsed panel renders no carousel at all, so slides and their player statistics are
        // built only for open rounds.
        if (!this.IsPanelExpanded(gameRound.Key))
        {
            return;
        }

        // Shows a spinner for the render that follows a toggle. OnAfterRenderAsync then clears the
        // flag and re-renders with the carousel.
        if (this.isExpandingActive)
        {
            builder.OpenComponent<MudProgressCircular>(95);
            builder.AddComponentParameter(96, "Indeterminate", true);
            builder.AddComponentParameter(97, "Color", Color.Primary);
            builder.AddComponentParameter(98, "Size", Size.Large);
            builder.CloseComponent();
            return;
        }

        // Every game in the group has the same GameNumber, so the stable sort keeps the games in
        // their order from FutureGamesDto.Games.
        var games = gameRound.OrderBy(v => v.GameNumber).ToList();
        // Small screens stack players two per row and need the taller fixed height of 1230 px.
        // Other screens use 550 px.
        var height = this.currentBreakpoint <= Breakpoint.Sm ? 1230 : 550;

        builder.OpenComponent<MudCarousel<MafiaTournamentPromoGameDto>>(99);
        builder.AddComponentParameter(100, "ItemsSource", games);
        builder.AddComponentParameter(101, "ShowArrows", true);
        builder.AddComponentParameter(102, "ShowBullets", true);
        builder.AddComponentParameter(103, "EnableSwipeGesture", true);
        builder.AddComponentParameter(104, "AutoCycle", false);
        builder.AddComponentParameter(105, "Style", $"height:{height}px;");
        // The carousel calls RenderGameSlide once for each game in ItemsSource.
        builder.AddComponentParameter(106, "ItemTemplate", (RenderFragment<MafiaTournamentPromoGameDto>)this.RenderGameSlide);
        builder.CloseComponent();
    }

    private RenderFragment RenderGameSlide(MafiaTournamentPromoGameDto game) => builder =>
    {
        // Computed once per slide and reused by the header.
        var averageElo = this.CalculateAverageElo(game);

        builder.OpenComponent<MudCard>(107);
        builder.AddComponentParameter(108, "Class", "tournament-promo-card");
        builder.AddAttribute(109, "ChildContent", (RenderFragment)(cardBuilder =>
        {
            cardBuilder.OpenComponent<MudCardHeader>(110);
            cardBuilder.AddComponentParameter(111, "Class", "p-1");
            cardBuilder.AddAttribute(112, "CardHeaderContent", (RenderFragment)(headerBuilder =>
            {
                headerBuilder.OpenComponent<MudGrid>(113);
                headerBuilder.AddAttribute(114, "ChildContent", (RenderFragment)(gridBuilder => this.RenderGameSlideHeader(gridBuilder, game, averageElo)));
                headerBuilder.CloseComponent();
            }));
            cardBuilder.CloseComponent();
            cardBuilder.AddMarkupContent(139, "\n                                            ");
            cardBuilder.OpenComponent<MudCardContent>(140);
            cardBuilder.AddAttribute(141, "ChildContent", (RenderFragment)(contentBuilder =>
            {
                contentBuilder.OpenComponent<MudStack>(142);
                contentBuilder.AddAttribute(143, "ChildContent", (RenderFragment)(stackBuilder => this.RenderGameSlidePlayers(stackBuilder, game)));
                contentBuilder.CloseComponent();
            }));
            cardBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    };

    private void RenderGameSlideHeader(RenderTreeBuilder builder, MafiaTournamentPromoGameDto game, decimal averageElo)
    {
        // An empty first column of width four balances the grid, so the title sits in the middle
        // column and the average sits in the right column.
        builder.OpenComponent<MudItem>(115);
        builder.AddComponentParameter(116, "xs", 4);
        builder.CloseComponent();
        builder.AddMarkupContent(117, "\n                                                        ");
        builder.OpenComponent<MudItem>(118);
        builder.AddComponentParameter(119, "xs", 4);
        builder.AddComponentParameter(120, "Class", "d-flex justify-center");
        builder.AddAttribute(121, "ChildContent", (RenderFragment)(itemBuilder =>
        {
            itemBuilder.OpenComponent<MudText>(122);
            itemBuilder.AddComponentParameter(123, "Typo", Typo.h5);
            // The title colour follows the game's rank in the overall top three. A game outside
            // the top three gets light grey.
            itemBuilder.AddComponentParameter(124, "Style", "color: " + this.GetFontColorForGame(game) + "; font-weight: bold;");
            itemBuilder.AddComponentParameter(125, "Align", Align.Center);
            itemBuilder.AddAttribute(126, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(127, $"Игра {game.GameNumber}. Стол {game.TableNumber}")));
            itemBuilder.CloseComponent();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(128, "\n                                                        ");
        builder.OpenComponent<MudItem>(129);
        builder.AddComponentParameter(130, "xs", 4);
        builder.AddComponentParameter(131, "Class", "d-flex justify-end");
        builder.AddAttribute(132, "ChildContent", (RenderFragment)(itemBuilder =>
        {
            itemBuilder.OpenComponent<MudText>(133);
            itemBuilder.AddComponentParameter(134, "Typo", Typo.caption);
            itemBuilder.AddComponentParameter(135, "Align", Align.End);
            itemBuilder.AddAttribute(136, "ChildContent", (RenderFragment)(textBuilder =>
            {
                textBuilder.AddMarkupContent(137, "Средний Ело: ");
                textBuilder.AddContent(138, averageElo);
            }));
            itemBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void RenderGameSlidePlayers(RenderTreeBuilder builder, MafiaTournamentPromoGameDto game)
    {
        // Two players per row on Sm or smaller, five otherwise. Example: ten players give rows
        // starting at 0, 2, 4, 6 and 8 on small screens, or at 0 and 5 otherwise.
        var itemsPerRow = this.currentBreakpoint <= Breakpoint.Sm ? 2 : 5;

        for (var rowStart = 0; rowStart < game.Players.Count; rowStart += itemsPerRow)
        {
            // A for-loop variable is shared by all iterations. The row fragment runs after the
            // loop has finished, so without this per-row copy every row would read the final
            // rowStart value.
            var index = rowStart;

            builder.OpenComponent<MudStack>(144);
            builder.AddComponentParameter(145, "Row", true);
            builder.AddComponentParameter(146, "AlignItems", (AlignItems?)AlignItems.Center);
            builder.AddComponentParameter(147, "Justify", (Justify?)Justify.SpaceAround);
            builder.AddComponentParameter(148, "Spacing", 0);
            builder.AddAttribute(149, "ChildContent", (RenderFragment)(rowBuilder =>
            {
                // The second condition cuts off a last row that is only partly filled. Example:
                // seven players at five per row give a second row with offsets 0 and 1 only.
                for (var offset = 0; offset < itemsPerRow && index + offset < game.Players.Count; offset++)
                {
                    // The seat number shown is 1-based. Example: index 5 and offset 1 display
                    // player 7.
                    this.RenderGameSlidePlayer(rowBuilder, game.Players[index + offset], index + offset + 1);
                }
            }));
            builder.CloseComponent();
        }
    }

    private void RenderGameSlidePlayer(RenderTreeBuilder builder, MafiaPlayerInfoDto player, int position)
    {
        // Each lookup can return null when the player has no entry in that list. Any null is
        // passed on to PlayerPromoComponent unchanged.
        var allRolesStatistics = FindStatistics(this.AllRolesStatistics, player);
        var citizenStatistics = FindStatistics(this.CitizenRolesStatistics, player);
        var sheriffStatistics = FindStatistics(this.SheriffRolesStatistics, player);
        var mafiaStatistics = FindStatistics(this.MafiaRolesStatistics, player);
        var donStatistics = FindStatistics(this.DonRolesStatistics, player);

        builder.OpenComponent<MudStack>(150);
        builder.AddComponentParameter(151, "Row", true);
        builder.AddComponentParameter(152, "AlignItems", (AlignItems?)AlignItems.Center);
        builder.AddComponentParameter(153, "Spacing", 1);
        builder.AddAttribute(154, "ChildContent", (RenderFragment)(stackBuilder =>
        {
            stackBuilder.OpenComponent<MudText>(155);
            stackBuilder.AddComponentParameter(156, "Typo", Typo.h6);
            stackBuilder.AddAttribute(157, "ChildContent", (RenderFragment)(textBuilder =>
            {
                textBuilder.AddContent(158, position);
                textBuilder.AddContent(159, ".");
            }));
            stackBuilder.CloseComponent();
            stackBuilder.AddMarkupContent(160, "\n                                                                    ");
            stackBuilder.OpenComponent<PlayerPromoComponent>(161);
            stackBuilder.AddComponentParameter(162, "PlayerInfo", player);
            stackBuilder.AddComponentParameter(163, "AllRolesStatistics", allRolesStatistics);
            stackBuilder.AddComponentParameter(164, "CitizenStatistics", citizenStatistics);
            stackBuilder.AddComponentParameter(165, "SheriffStatistics", sheriffStatistics);
            stackBuilder.AddComponentParameter(166, "MafiaStatistics", mafiaStatistics);
            stackBuilder.AddComponentParameter(167, "DonStatistics", donStatistics);
            stackBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private static IndividualPlayerRoleStatisticsDto FindStatistics(List<IndividualPlayerRoleStatisticsDto> statistics, MafiaPlayerInfoDto player) =>
        statistics.SingleOrDefault(p => p.Player.PlayerId == player.PlayerId);

    /// <summary>
    /// Returns false for any game number that has never been toggled.
    /// </summary>
    private bool IsPanelExpanded(int gameNumber) =>
        this.panelExpandedStates.ContainsKey(gameNumber) && this.panelExpandedStates[gameNumber];

    /// <summary>
    /// The index parameter is the game number used as the key in panelExpandedStates. The spinner
    /// flag is set before StateHasChanged, so the render queued here shows the spinner.
    /// </summary>
    private async Task OnPanelExpanded(int index, bool expanded)
    {
        this.panelExpandedStates[index] = expanded;
        this.isExpandingActive = true;
        this.StateHasChanged();

        // The delay only postpones completion of the handler. An EventCallback bound to this
        // component re-renders it once the returned task finishes.
        await Task.Delay(100);
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        await base.OnAfterRenderAsync(firstRender);

        // The flag is cleared before the re-render is requested. The next after-render then finds
        // it false, so renders do not repeat endlessly.
        if (this.isExpandingActive)
        {
            this.isExpandingActive = false;
            this.StateHasChanged();
        }
    }

    private string GetBackgroundColorForGame(MafiaTournamentPromoGameDto game)
    {
        // Rebuilds the whole ranking for each call and compares by Equals. The result is null only
        // when FutureGamesDto is null, and that case falls back to the grey gradient.
        var topThreeGames = this.GamesOrderedByElo?.Take(3).ToList();

        if (topThreeGames == null)
        {
            return "linear-gradient(135deg, #e0e0e0, #a9a9a9)";
        }

        // Each Count check guards the index when there are fewer than three games. Example: with
        // two games, only gold and silver can be returned.
        if (topThreeGames.Count > 0 && topThreeGames[0].Equals(game))
        {
            return "linear-gradient(135deg, #FFD700, #FFA500)"; // Gold 🥇
        }

        if (topThreeGames.Count > 1 && topThreeGames[1].Equals(game))
        {
            return "linear-gradient(135deg, #C0C0C0, #A9A9A9)"; // Silver 🥈            
        }

        if (topThreeGames.Count > 2 && topThreeGames[2].Equals(game))
        {
            return "linear-gradient(135deg, #CD7F32, #A0522D)"; // Bronze 🥉            
        }

        return "linear-gradient(135deg, #e0e0e0, #a9a9a9)"; // Default
    }

    private string GetFontColorForGame(MafiaTournamentPromoGameDto game)
    {
        // Ranks the same way as GetBackgroundColorForGame, so a game's title colour matches its
        // top-card gradient.
        var topThreeGames = this.GamesOrderedByElo?.Take(3).ToList();

        if (topThreeGames == null)
        {
            return "#e0e0e0";
        }

        if (topThreeGames.Count > 0 && topThreeGames[0].Equals(game))
        {
            return "#FFD700"; // Gold 🥇
        }

        if (topThreeGames.Count > 1 && topThreeGames[1].Equals(game))
        {
            return "#C0C0C0"; // Silver 🥈
        }

        if (topThreeGames.Count > 2 && topThreeGames[2].Equals(game))
        {
            return  "#CD7F32"; // Bronze 🥉
        }

        return "#e0e0e0"; // Default
    }

    /// <summary>
    /// The keys are added as raw HTML attributes, so "class" and "style" reach the card's root
    /// element directly.
    /// </summary>
    private Dictionary<string, object> GetCardStyle(string backgroundColor)
    {
        return new Dictionary<string, object>
        {
            {"class", "tournament-promo-card" },
            { "style", $"background: {backgroundColor}; height: auto;" },
        };
    }

    private void OnBreakpointChanged(Breakpoint breakpoint)
    {
        // The value is stored before the re-render, so the render it triggers already uses the new
        // breakpoint.
        this.currentBreakpoint = breakpoint;
        this.StateHasChanged();
    }

    /// <summary>
    /// Uses the same formula and the same 1000 default as GamesOrderedByElo, so the average shown
    /// matches the value used for ranking. It also throws for a game with no players.
    /// </summary>
    private decimal CalculateAverageElo(MafiaTournamentPromoGameDto v) => 
            v.Players.Average(p => this.AllRolesStatistics.SingleOrDefault(s => s.Player.PlayerId == p.PlayerId)?.Elo?.CurrentElo?.EloAfter ?? 1000M);
}
