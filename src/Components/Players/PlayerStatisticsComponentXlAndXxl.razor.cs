/*
 * Renders a player's statistics page as a MudBlazor grid, built directly with RenderTreeBuilder
 * calls. The filter row is always drawn. Once Statistics is set, the grid adds summary, pair,
 * referee, red-pair, black-pair and four best-game cards. While Statistics is null and Loading is
 * set, it shows a progress panel instead. Filter, Loading, Statistics, the URL templates and
 * RefreshStatistics come from the base class, and this class keeps no fields of its own. Control
 * runs top-down from BuildRenderTree through small static helpers, and each helper wraps its
 * output in a region so it can number its frames from zero.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using CalnoLix.DAL.DboModels.DboCustomResults;
using CalnoLix.Models.DTOs.PlayerStatistics;
using CalnoLix.Utils;
using CalnoLix.WebUI.Components.Common;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace CalnoLix.WebUI.Components.Players;

public class PlayerStatisticsComponentXlAndXxl : BasePlayerStatisticsOldComponent
{
    /// <summary>
    /// Flattens the citizen, sheriff, mafia and don best-game results into one shape, so that a
    /// single RenderBestGame method can draw all four cards. AddPoints is typed as object so the
    /// value read from Players[0].AddPoints passes straight to AddContent without conversion. A
    /// null BestGameView means no game was found for that role.
    /// </summary>
    private sealed record BestGameView(object AddPoints, string YouTubeUrl, string GameVideoUrl, string TournamentName, string GameNumberTableNumber);

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The grid is the only root frame. All cards become MudItem children through
        // BuildGridContent, which is passed as the grid's ChildContent fragment, so it runs each
        // time the grid renders its content.
        builder.OpenComponent<MudGrid>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)BuildGridContent);
        builder.CloseComponent();
    }

    private void BuildGridContent(RenderTreeBuilder builder)
    {
        // The filter item spans all 12 columns and is drawn whether or not statistics exist. This
        // lets the user change dates and refresh even when nothing is loaded yet.
        RenderItem(builder, 0, 12, filterBuilder =>
        {
            filterBuilder.OpenComponent<PlayerStatisticsFilterComponentDesktop>(0);
            filterBuilder.AddComponentParameter(1, "Filter", Filter);
            filterBuilder.AddComponentParameter(2, "Loading", Loading);
            // Creating the callback with this component as receiver makes Blazor re-render this
            // component after RefreshStatistics completes, so new Statistics or Loading values
            // show up without an explicit StateHasChanged here.
            filterBuilder.AddComponentParameter(3, "OnRefresh", EventCallback.Factory.Create(this, new Func<Task>(RefreshStatistics)));
            filterBuilder.CloseComponent();
        });

        // Three outcomes follow. With Statistics present, the full layout is drawn. With
        // Statistics null and Loading true, a spinner panel is drawn. With Statistics null and
        // Loading false, only the filter row remains. Widths per row add up to 12: 7 plus 5, then
        // 6 plus 6, then four cards of 3.
        if (Statistics != null)
        {
            // The stack spreads the pair and referee papers with SpaceBetween inside a full-height
            // column, so the two papers fill the 7-wide item alongside the 5-wide summary item.
            RenderItem(builder, 1, 7, item =>
            {
                item.OpenComponent<MudStack>(0);
                item.AddComponentParameter(1, "Class", "d-flex flex-wrap h-100");
                item.AddComponentParameter(2, "Spacing", 0);
                item.AddComponentParameter(3, "Justify", (Justify?)Justify.SpaceBetween);
                item.AddAttribute(4, "ChildContent", (RenderFragment)(stack =>
                {
                    RenderPaper(stack, 0, "mt-1", BuildPairStatistics);
                    RenderPaper(stack, 1, "mt-1", BuildRefereeStatistics);
                }));
                item.CloseComponent();
            });

            RenderItem(builder, 2, 5, item => RenderPaper(item, 0, "mt-1",
                paper => RenderStack(paper, 0, "d-flex flex-wrap align-items-center", 0, false, BuildPlayerSummary)));

            // The red card and the black card differ only in their Top3 arrays and in the role
            // filters appended to Top3GamesUrlTemplate. The red-black and black-red cards swap the
            // Player1Roles and Player2Roles values, so each link filters games from the matching
            // side of the pair.
            RenderItem(builder, 3, 6, item => RenderPaper(item, 0, "p-1", paper => RenderStack(paper, 0, "d-flex flex-wrap", 0, false, column =>
            {
                RenderSectionTitle(column, 0, "Парная статистика красным");
                RenderStack(column, 1, null, 0, true, row =>
                {
                    // The win and loss cards in each pair share the same URL, because the role
                    // filter, not the outcome, defines which common games the link opens.
                    RenderTopPlayers(row, 0, Statistics.Top3RedRedWin, "ТОП 3 по % побед вместе красными:", Top3GamesUrlTemplate + "&Player1Roles=01&Player2Roles=01");
                    RenderTopPlayers(row, 1, Statistics.Top3RedRedLoose, "ТОП 3 по % поражений вместе красными:", Top3GamesUrlTemplate + "&Player1Roles=01&Player2Roles=01");
                    RenderTopPlayers(row, 2, Statistics.Top3RedBlackWin, "ТОП 3 по % побед красный-чёрный:", Top3GamesUrlTemplate + "&Player1Roles=01&Player2Roles=23");
                    RenderTopPlayers(row, 3, Statistics.Top3RedBlackLoose, "ТОП 3 по % поражений красный-чёрный:", Top3GamesUrlTemplate + "&Player1Roles=01&Player2Roles=23");
                });
            })));

            RenderItem(builder, 4, 6, item => RenderPaper(item, 0, "p-1", paper => RenderStack(paper, 0, "d-flex flex-wrap", 0, false, column =>
            {
                RenderSectionTitle(column, 0, "Парная статистика чёрным");
                RenderStack(column, 1, null, 0, true, row =>
                {
                    RenderTopPlayers(row, 0, Statistics.Top3BlackBlackWin, "ТОП 3 по % побед вместе чёрными:", Top3GamesUrlTemplate + "&Player1Roles=23&Player2Roles=23");
                    RenderTopPlayers(row, 1, Statistics.Top3BlackBlackLoose, "ТОП 3 по % поражений вместе чёрными:", Top3GamesUrlTemplate + "&Player1Roles=23&Player2Roles=23");
                    RenderTopPlayers(row, 2, Statistics.Top3BlackRedWin, "ТОП 3 по % побед чёрный-красный:", Top3GamesUrlTemplate + "&Player1Roles=23&Player2Roles=01");
                    RenderTopPlayers(row, 3, Statistics.Top3BlackRedLoose, "ТОП 3 по % поражений чёрный-красный:", Top3GamesUrlTemplate + "&Player1Roles=23&Player2Roles=01");
                });
            })));

            // The property pattern binds the role result only when it is non-null. Otherwise null
            // is passed, and RenderBestGame shows the not-found text. The points come from the
            // first entry of Players, and the video link is built from GameVideoId as a query
            // parameter.
            RenderItem(builder, 5, 3, item => RenderPaper(item, 0, "p-1", paper => RenderBestGame(paper,
                Statistics.IndividualStatistics.BestGameCitizen is { } citizen
                    ? new BestGameView(citizen.Players[0].AddPoints, citizen.Url, $"/gameVideo?gameVideoId={citizen.GameVideoId}", citizen.TournamentName, citizen.GetGameNumberTableNumberString())
                    : null,
                "Лучшая игра мирным (Доп ", Color.Error, "Лучшая игра мирным не найдена. Попробуйте изменить даты поиска.")));

            // The sheriff, mafia and don cards below repeat the citizen pattern. Only the source
            // property, title prefix, colour and not-found message change, and each card sits at
            // its own sequence number from 5 to 8.
            RenderItem(builder, 6, 3, item => RenderPaper(item, 0, "p-1", paper => RenderBestGame(paper,
                Statistics.IndividualStatistics.BestGameSheriff is { } sheriff
                    ? new BestGameView(sheriff.Players[0].AddPoints, sheriff.Url, $"/gameVideo?gameVideoId={sheriff.GameVideoId}", sheriff.TournamentName, sheriff.GetGameNumberTableNumberString())
                    : null,
                "Лучшая игра шерифом (Доп ", Color.Warning, "Лучшая игра шерифом не найдена. Попробуйте изменить даты поиска.")));

            RenderItem(builder, 7, 3, item => RenderPaper(item, 0, "p-1", paper => RenderBestGame(paper,
                Statistics.IndividualStatistics.BestGameMafia is { } mafia
                    ? new BestGameView(mafia.Players[0].AddPoints, mafia.Url, $"/gameVideo?gameVideoId={mafia.GameVideoId}", mafia.TournamentName, mafia.GetGameNumberTableNumberString())
                    : null,
                "Лучшая игра мафией (Доп ", Color.Dark, "Лучшая игра мафией не найдена. Попробуйте изменить даты поиска.")));

            RenderItem(builder, 8, 3, item => RenderPaper(item, 0, "p-1", paper => RenderBestGame(paper,
                Statistics.IndividualStatistics.BestGameDon is { } don
                    ? new BestGameView(don.Players[0].AddPoints, don.Url, $"/gameVideo?gameVideoId={don.GameVideoId}", don.TournamentName, don.GetGameNumberTableNumberString())
                    : null,
                "Лучшая игра доном (Доп ", Color.Info, "Лучшая игра доном не найдена. Попробуйте изменить даты поиска.")));
        }
        else if (Loading)
        {
            // Sequence 9 is used here so the loading item never shares a number with the items
            // drawn in the Statistics branch.
            RenderItem(builder, 9, 12, item =>
            {
                item.OpenComponent<MudPaper>(0);
                item.AddComponentParameter(1, "Width", "100%");
                item.AddComponentParameter(2, "Elevation", 0);
                item.AddComponentParameter(3, "Class", "d-flex flex-wrap justify-content-center");
                item.AddAttribute(4, "ChildContent", (RenderFragment)(paper =>
                {
                    paper.OpenComponent<MudStack>(0);
                    paper.AddComponentParameter(1, "Justify", (Justify?)Justify.Center);
                    paper.AddComponentParameter(2, "AlignItems", (AlignItems?)AlignItems.Center);
                    paper.AddComponentParameter(3, "Spacing", 0);
                    // BuildLoadingContent is reached only from this branch, so it always renders
                    // while Loading is true.
                    paper.AddAttribute(4, "ChildContent", (RenderFragment)BuildLoadingContent);
                    paper.CloseComponent();
                }));
                item.CloseComponent();
            });
        }
    }

    private void BuildPairStatistics(RenderTreeBuilder builder)
    {
        // Builds the general pair card as a title and two rows. The first row holds total games,
        // wins and losses together. The second row holds wins and losses for same-colour and
        // different-colour pairings. Every link uses the unfiltered Top3GamesUrlTemplate.
        RenderStack(builder, 0, null, 1, false, column =>
        {
            RenderSectionTitle(column, 0, title =>
            {
                // The fixed text goes in as markup, and the games count goes in as a separate
                // content frame. For example, a count of 120 renders the literal prefix, then 120,
                // then the closing parenthesis.
                title.AddMarkupContent(0, "Общая парная статистика (Всего игр в базе: ");
                title.AddContent(1, Statistics.IndividualStatistics.AllRoleStatistics.GamesCount);
                title.AddContent(2, ")");
            });
            RenderStack(column, 1, "justify-space-between ml-1 mr-1", 0, true, row =>
            {
                // Only the shared-games list passes false for ShowPercentage. The other calls
                // leave it unset, so TopNPlayersComponent keeps its own default.
                RenderTopPlayers(row, 0, Statistics.Top3Games, "ТОП 3 по совместным играм:", Top3GamesUrlTemplate, false);
                RenderTopPlayers(row, 1, Statistics.Top3Win, "ТОП 3 по победам за одним столом:", Top3GamesUrlTemplate);
                RenderTopPlayers(row, 2, Statistics.Top3Loose, "ТОП 3 по поражениям за одним столом:", Top3GamesUrlTemplate);
            });
            RenderStack(column, 2, "justify-space-between ml-1 mr-1", 0, true, row =>
            {
                RenderTopPlayers(row, 0, Statistics.Top3WinSameTeam, "ТОП 3 по победам в одноцвете:", Top3GamesUrlTemplate);
                RenderTopPlayers(row, 1, Statistics.Top3LooseSameTeam, "ТОП 3 по поражениям в одноцвете:", Top3GamesUrlTemplate);
                RenderTopPlayers(row, 2, Statistics.Top3WinDifTeam, "ТОП 3 по победам в разноцвете:", Top3GamesUrlTemplate);
                RenderTopPlayers(row, 3, Statistics.Top3LooseDifTeam, "ТОП 3 по поражениям в разноцвете:", Top3GamesUrlTemplate);
            });
        });
    }

    private void BuildRefereeStatistics(RenderTreeBuilder builder)
    {
        // The three referee lists take their data from Statistics.Top3Referees,
        // Top3RefereesGameWon and Top3RefereesGameLost, with no URL templates, because
        // RenderTopReferees passes only the data and a title.
        RenderStack(builder, 0, "d-flex flex-wrap", 0, false, column =>
        {
            RenderSectionTitle(column, 0, "Статистика по судьям");
            RenderStack(column, 1, "justify-space-between ml-1 mr-1", 0, true, row =>
            {
                RenderTopReferees(row, 0, Statistics.Top3Referees, "ТОП 3 судей по допам:");
                RenderTopReferees(row, 1, Statistics.Top3RefereesGameWon, "ТОП 3 судей по допам при победе:");
                RenderTopReferees(row, 2, Statistics.Top3RefereesGameLost, "ТОП 3 судей по допам при поражении:");
            });
        });
    }

    /// <summary>
    /// Draws three sibling frames at sequences 0, 4 and 8 in the flex container that RenderStack
    /// provides: the avatar, the individual statistics paper, and the per-tournament grid. Because
    /// they are siblings, their numbers must keep rising in source order.
    /// </summary>
    private void BuildPlayerSummary(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PlayerAvatarComponent>(0);
        builder.AddComponentParameter(1, "OpponentPlayer", Statistics.Player);
        builder.AddComponentParameter(2, "Size", Size.Large);
        builder.AddComponentParameter(3, "LabelTypo", Typo.h4);
        builder.CloseComponent();

        builder.OpenComponent<MudPaper>(4);
        builder.AddComponentParameter(5, "Elevation", 0);
        builder.AddComponentParameter(6, "Class", "d-flex flex-wrap align-items-start align-self-start");
        builder.AddAttribute(7, "ChildContent", (RenderFragment)(paper =>
        {
            paper.OpenComponent<IndividualStatisticsComponent>(0);
            paper.AddComponentParameter(1, "SearchPlayerGamesUrlPrefix", SearchPlayerGamesUrlPrefix);
            paper.AddComponentParameter(2, "PlayerStatistics", Statistics.IndividualStatistics);
            paper.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<MudDataGrid<PlayerTournamentStatisticsDto>>(8);
        // The cast sets the parameter value's static type to the IEnumerable form that the grid's
        // Items parameter takes.
        builder.AddComponentParameter(9, "Items", (IEnumerable<PlayerTournamentStatisticsDto>)Statistics.IndividualStatistics.TournamentsStatistics);
        builder.AddComponentParameter(10, "Height", "30vh;");
        builder.AddComponentParameter(11, "Dense", true);
        builder.AddComponentParameter(12, "Filterable", false);
        // Sorting, filtering and grouping are turned off at the grid level, so rows stay in the
        // order TournamentsStatistics supplies them.
        builder.AddComponentParameter(13, "SortMode", SortMode.None);
        builder.AddComponentParameter(14, "Groupable", false);
        builder.AddComponentParameter(15, "FixedHeader", true);
        builder.AddComponentParameter(16, "Class", "align-self-start");
        builder.AddAttribute(17, "Columns", (RenderFragment)BuildTournamentColumns);
        builder.CloseComponent();
    }

    /// <summary>
    /// Defines six columns in order: tournament, date, place, and three average-bonus columns. The
    /// average-bonus columns share one helper and take sequence numbers 22 to 24, after the inline
    /// columns' frames 0 to 21.
    /// </summary>
    private void BuildTournamentColumns(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PropertyColumn<PlayerTournamentStatisticsDto, string>>(0);
        builder.AddComponentParameter(1, "Property", (Expression<Func<PlayerTournamentStatisticsDto, string>>)(x => x.TournamentUrl));
        builder.AddComponentParameter(2, "Title", "Турнир");
        builder.AddComponentParameter(3, "Sortable", (bool?)false);
        builder.AddComponentParameter(4, "StickyLeft", true);
        builder.AddComponentParameter(5, "HeaderClass", "p-1");
        builder.AddComponentParameter(6, "CellClass", "p-1");
        // BuildTournamentCell matches the RenderFragment of CellContext signature, so the method
        // group can serve directly as the cell template.
        builder.AddComponentParameter(7, "CellTemplate", (RenderFragment<CellContext<PlayerTournamentStatisticsDto>>)BuildTournamentCell);
        builder.CloseComponent();

        builder.OpenComponent<PropertyColumn<PlayerTournamentStatisticsDto, DateTime>>(8);
        builder.AddComponentParameter(9, "Property", (Expression<Func<PlayerTournamentStatisticsDto, DateTime>>)(x => x.TournamentDate));
        // Unlike the tournament column's explicit false, null leaves the sortable setting unset
        // for this column.
        builder.AddComponentParameter(10, "Sortable", (bool?)null);
        builder.AddComponentParameter(11, "StickyLeft", true);
        builder.AddComponentParameter(12, "Format", "yyyy-MM-dd");
        builder.AddComponentParameter(13, "HeaderClass", "p-2");
        builder.AddComponentParameter(14, "CellClass", "p-2");
        // HeaderWithTooltip is given the same string for tooltip and label here, so the tooltip
        // repeats the visible header text.
        builder.AddComponentParameter(15, "HeaderTemplate", HeaderWithTooltip("Дата", "Дата"));
        builder.CloseComponent();

        builder.OpenComponent<PropertyColumn<PlayerTournamentStatisticsDto, int>>(16);
        builder.AddComponentParameter(17, "Property", (Expression<Func<PlayerTournamentStatisticsDto, int>>)(x => x.Place));
        builder.AddComponentParameter(18, "HeaderClass", "p-2");
        builder.AddComponentParameter(19, "CellClass", "p-2");
        builder.AddComponentParameter(20, "HeaderTemplate", HeaderWithTooltip("Место на турнире", "Место"));
        builder.AddComponentParameter(21, "CellTemplate", (RenderFragment<CellContext<PlayerTournamentStatisticsDto>>)BuildPlaceCell);
        builder.CloseComponent();

        RenderAverageColumn(builder, 22, x => x.AverageBonus, "Средний доп", "Доп");
        RenderAverageColumn(builder, 23, x => x.AverageBonusWon, "Средний доп из победившей", "Доп победа");
        RenderAverageColumn(builder, 24, x => x.AverageBonusLost, "Средний доп из проигравшей", "Доп поражение");
    }

    private RenderFragment BuildTournamentCell(CellContext<PlayerTournamentStatisticsDto> context) => cell =>
    {
        cell.OpenComponent<MudStack>(0);
        cell.AddComponentParameter(1, "Row", true);
        cell.AddAttribute(2, "ChildContent", (RenderFragment)(stack =>
        {
            stack.OpenComponent<MudImage>(0);
            // The logo is chosen from the tournament URL by MafiaHelpers, while the link target
            // below is built from TournamentId instead.
            stack.AddComponentParameter(1, "Src", MafiaHelpers.GetOrganizationLogo(context.Item.TournamentUrl));
            stack.AddComponentParameter(2, "Elevation", 25);
            stack.AddComponentParameter(3, "Class", "rounded-lg");
            stack.AddComponentParameter(4, "Width", (int?)25);
            stack.AddComponentParameter(5, "Height", (int?)25);
            stack.CloseComponent();

            stack.OpenComponent<MudLink>(6);
            // Every occurrence of the literal placeholder <0> in the template is replaced with the
            // tournament id. For example, a template ending in /<0> and id 42 gives a link ending
            // in /42.
            stack.AddComponentParameter(7, "Href", TournamentUrlTemplate.Replace("<0>", context.Item.TournamentId.ToString()));
            stack.AddComponentParameter(8, "Underline", Underline.Always);
            stack.AddComponentParameter(9, "Target", "_blank");
            stack.AddAttribute(10, "ChildContent", (RenderFragment)(link => RenderBodyText(link, 0,
                context.Item.TournamentName + (context.Item.Ignore.GetValueOrDefault() ? " (Ignored)" : string.Empty))));
            stack.CloseComponent();
        }));
        cell.CloseComponent();
    };

    private RenderFragment BuildPlaceCell(CellContext<PlayerTournamentStatisticsDto> context) => cell =>
    {
        cell.OpenComponent<MudText>(0);
        cell.AddComponentParameter(1, "Typo", Typo.body2);
        // The cell style comes from the base class's GetPlaceCellStyle. It receives place, field
        // size and the Ignore flag together, so changing any of these DTO values can change the
        // cell's look.
        cell.AddComponentParameter(2, "Style", GetPlaceCellStyle(context.Item.Place, context.Item.PlayersCount, context.Item.Ignore));
        cell.AddComponentParameter(3, "Align", Align.Center);
        cell.AddAttribute(4, "ChildContent", (RenderFragment)(text =>
        {
            // Three frames render place and field size as a fraction. For example, Place 3 and
            // PlayersCount 24 show as 3/24.
            text.AddContent(0, context.Item.Place);
            text.AddContent(1, "/");
            text.AddContent(2, context.Item.PlayersCount);
        }));
        cell.CloseComponent();
    };

    /// <summary>
    /// Draws one average column for any double property, formatted with F2 to two decimals. For
    /// example, 1.456 shows as 1.46. The region lets the caller give each column one outer sequence
    /// number while the inner frames restart at 0.
    /// </summary>
    private static void RenderAverageColumn(RenderTreeBuilder builder, int sequence, Expression<Func<PlayerTournamentStatisticsDto, double>> property, string tooltip, string label)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<PropertyColumn<PlayerTournamentStatisticsDto, double>>(0);
        builder.AddComponentParameter(1, "Property", property);
        builder.AddComponentParameter(2, "Format", "F2");
        builder.AddComponentParameter(3, "HeaderClass", "p-2");
        builder.AddComponentParameter(4, "CellClass", "p-2");
        builder.AddComponentParameter(5, "HeaderTemplate", HeaderWithTooltip(tooltip, label));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Returns a header template that ignores its HeaderContext argument, so every header built
    /// from the same tooltip and label renders identically, whichever column or grid state is
    /// passed in.
    /// </summary>
    private static RenderFragment<HeaderContext<PlayerTournamentStatisticsDto>> HeaderWithTooltip(string tooltip, string label) => _ => header =>
    {
        header.OpenComponent<MudTooltip>(0);
        header.AddComponentParameter(1, "Text", tooltip);
        header.AddAttribute(2, "ChildContent", (RenderFragment)(inner => RenderBodyText(inner, 0, label)));
        header.CloseComponent();
    };

    /// <summary>
    /// Wraps a string in body2 text inside a region, so callers such as link content and tooltips
    /// can place it at any sequence without clashing with their own frame numbers.
    /// </summary>
    private static void RenderBodyText(RenderTreeBuilder builder, int sequence, string text)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<MudText>(0);
        builder.AddComponentParameter(1, "Typo", Typo.body2);
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(content => content.AddContent(0, text)));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// With a game present, the card stacks a coloured title, a YouTube thumbnail and a coloured
    /// caption. For example, prefix text ending in "(Доп ", with AddPoints 1.5, renders as that
    /// text followed by 1.5 and "):". The title prefix is added as markup, not escaped text.
    /// </summary>
    private static void RenderBestGame(RenderTreeBuilder builder, BestGameView bestGame, string titlePrefix, Color color, string notFoundText)
    {
        if (bestGame != null)
        {
            builder.OpenComponent<MudStack>(0);
            builder.AddComponentParameter(1, "Spacing", 1);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(stack =>
            {
                RenderBestGameText(stack, 0, color, text =>
                {
                    text.AddMarkupContent(0, titlePrefix);
                    text.AddContent(1, bestGame.AddPoints);
                    text.AddContent(2, "):");
                });

                stack.OpenComponent<YoutubeThumbnailComponent>(1);
                stack.AddComponentParameter(2, "YouTubeUrl", bestGame.YouTubeUrl);
                stack.AddComponentParameter(3, "GameVideoUrl", bestGame.GameVideoUrl);
                stack.CloseComponent();

                // Sequence 4 follows the thumbnail's frames 1 to 3 within the same stack, keeping
                // the numbers rising in source order.
                RenderBestGameText(stack, 4, color, text =>
                {
                    text.AddContent(0, bestGame.TournamentName);
                    text.AddContent(1, " ");
                    text.AddContent(2, bestGame.GameNumberTableNumber);
                });
            }));
            builder.CloseComponent();
            // The early return keeps the not-found text out when a game exists. The other branch
            // uses sequences 3 to 7, so the two outcomes never reuse frame numbers at this level.
            return;
        }

        builder.OpenComponent<MudText>(3);
        builder.AddComponentParameter(4, "Typo", Typo.subtitle1);
        // The not-found message always uses the Error colour, whatever colour the caller passed
        // for the card.
        builder.AddComponentParameter(5, "Color", Color.Error);
        builder.AddComponentParameter(6, "Align", Align.Center);
        builder.AddAttribute(7, "ChildContent", (RenderFragment)(text => text.AddMarkupContent(0, notFoundText)));
        builder.CloseComponent();
    }

    private static void RenderBestGameText(RenderTreeBuilder builder, int sequence, Color color, RenderFragment content)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<MudText>(0);
        builder.AddComponentParameter(1, "Typo", Typo.subtitle1);
        builder.AddComponentParameter(2, "Color", color);
        builder.AddComponentParameter(3, "Align", Align.Center);
        builder.AddComponentParameter(4, "Style", "font-weight:bold;");
        builder.AddAttribute(5, "ChildContent", content);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    private void BuildLoadingContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudProgressCircular>(0);
        builder.AddComponentParameter(1, "Color", Color.Primary);
        builder.AddComponentParameter(2, "Size", Size.Large);
        // Indeterminate is bound to Loading, which is true whenever this method runs, so the
        // circle spins rather than showing progress.
        builder.AddComponentParameter(3, "Indeterminate", Loading);
        builder.CloseComponent();

        builder.OpenComponent<MudText>(4);
        builder.AddComponentParameter(5, "Typo", Typo.subtitle1);
        builder.AddComponentParameter(6, "Color", Color.Primary);
        builder.AddAttribute(7, "ChildContent", (RenderFragment)(text =>
        {
            text.AddMarkupContent(0, "В базе ");
            // The count is a fixed literal written between the two markup pieces; it is not read
            // from Statistics.
            text.AddContent(1, 80000);
            text.AddMarkupContent(2, "+ игр, сбор статистики может занять какое-то время.");
        }));
        builder.CloseComponent();

        builder.OpenComponent<MudText>(8);
        builder.AddComponentParameter(9, "Typo", Typo.subtitle1);
        builder.AddComponentParameter(10, "Color", Color.Primary);
        builder.AddAttribute(11, "ChildContent", (RenderFragment)(text => text.AddMarkupContent(0, "Подождите плз...")));
        builder.CloseComponent();
    }

    /// <summary>
    /// Every grid cell goes through this helper. The region gives the caller's sequence number to
    /// the whole item, so content fragments can start numbering at 0 on their own builder.
    /// </summary>
    private static void RenderItem(RenderTreeBuilder builder, int sequence, int xs, RenderFragment content)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<MudItem>(0);
        builder.AddComponentParameter(1, "xs", xs);
        builder.AddAttribute(2, "ChildContent", content);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Every card paper gets elevation 3. Only the CSS class varies, with mt-1 for the stacked pair
    /// and referee cards and p-1 for the others.
    /// </summary>
    private static void RenderPaper(RenderTreeBuilder builder, int sequence, string cssClass, RenderFragment content)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<MudPaper>(0);
        builder.AddComponentParameter(1, "Class", cssClass);
        builder.AddComponentParameter(2, "Elevation", 3);
        builder.AddAttribute(3, "ChildContent", content);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Row and Class are added only when requested, so the MudStack defaults apply otherwise. Their
    /// fixed sequence numbers 1 and 2 stay stable whether or not they are emitted, which keeps the
    /// diff correct when the flags change between renders.
    /// </summary>
    private static void RenderStack(RenderTreeBuilder builder, int sequence, string cssClass, int spacing, bool row, RenderFragment content)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<MudStack>(0);
        if (row)
        {
            builder.AddComponentParameter(1, "Row", true);
        }
        if (cssClass != null)
        {
            builder.AddComponentParameter(2, "Class", cssClass);
        }
        builder.AddComponentParameter(3, "Spacing", spacing);
        builder.AddAttribute(4, "ChildContent", content);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Turns plain text into a fragment and delegates to the fragment overload, so both forms of
    /// heading share one style: h4, Primary colour, centred with align-self-center.
    /// </summary>
    private static void RenderSectionTitle(RenderTreeBuilder builder, int sequence, string text)
    {
        RenderSectionTitle(builder, sequence, title => title.AddMarkupContent(0, text));
    }

    private static void RenderSectionTitle(RenderTreeBuilder builder, int sequence, RenderFragment content)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<MudText>(0);
        builder.AddComponentParameter(1, "Class", "align-self-center");
        builder.AddComponentParameter(2, "Typo", Typo.h4);
        builder.AddComponentParameter(3, "Color", Color.Primary);
        builder.AddAttribute(4, "ChildContent", content);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// This helper is an instance method because it reads Filter.PlayerId. ShowPercentage is
    /// emitted only when a value is given, and the same URL template goes to both ClickUrlTemplate
    /// and CompareUrlTemplate.
    /// </summary>
    private void RenderTopPlayers(RenderTreeBuilder builder, int sequence, PlayersPairCustomResultDto[] topN, string title, string clickUrlTemplate, bool? showPercentage = null)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<TopNPlayersComponent>(0);
        builder.AddComponentParameter(1, "TopN", topN);
        builder.AddComponentParameter(2, "Title", title);
        builder.AddComponentParameter(3, "ClickUrlTemplate", clickUrlTemplate);
        if (showPercentage.HasValue)
        {
            builder.AddComponentParameter(4, "ShowPercentage", showPercentage.Value);
        }
        // The pair's common games open in the drawer of TopNPlayersComponent.
        builder.AddComponentParameter(5, "MainPlayerId", Filter.PlayerId);
        builder.AddComponentParameter(6, "CompareUrlTemplate", clickUrlTemplate);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Static, unlike RenderTopPlayers, because referee lists need only their data and title and
    /// read nothing from the component's state.
    /// </summary>
    private static void RenderTopReferees(RenderTreeBuilder builder, int sequence, PlayerRefereePairCustomResultDto[] topN, string title)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<TopNRefereesComponent>(0);
        builder.AddComponentParameter(1, "TopN", topN);
        builder.AddComponentParameter(2, "Title", title);
        builder.CloseComponent();
        builder.CloseRegion();
    }
}
