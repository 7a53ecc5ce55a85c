/*
 * Builds, in code rather than markup, the large-screen player statistics page as one MudBlazor
 * grid. BuildRenderTree always renders the filter panel first, then shows either the statistics or
 * a loading panel, depending on whether Statistics is set. Filter, Loading, Statistics, the URL
 * templates and RefreshStatistics come from the base class; this class only lays them out. The
 * statistics branch fills half-width cards with the top-3 pair and referee lists, the tournament
 * table and the pair-by-role lists, then four quarter-width best-game cards. Small static helpers
 * wrap the repeated MudItem, MudPaper, MudStack and MudText setup.
 */
using CalnoLix.DAL.DboModels.DboCustomResults;
using CalnoLix.Models.DTOs.PlayerStatistics;
using CalnoLix.Utils;
using CalnoLix.WebUI.Components.Common;
using CalnoLix.WebUI.Components.Players;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Net.Http.Json;

namespace CalnoLix.WebUI.Components.Players
{
    /// <summary>
    /// Renders the large-layout statistics page by overriding BuildRenderTree directly. Every
    /// nested RenderFragment starts its own sequence numbers at 0, because each fragment is a
    /// separate frame region in the Blazor diff. Within one fragment the numbers stay fixed per
    /// call site, so the diff can match frames between renders.
    /// </summary>
    public class PlayerStatisticsComponentLg : BasePlayerStatisticsOldComponent
    {
        /// <summary>
        /// Always draws the filter row. The statistics or loading branch is picked on every render,
        /// so the page switches once the base class assigns Statistics and the component
        /// re-renders.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudGrid>(0);
            // Everything inside the grid is passed as its ChildContent fragment, so it is built
            // when MudGrid renders, not during this call.
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(grid =>
            {
                // A 12-wide item spans the full row of MudGrid's 12-column layout.
                RenderItem(grid, 12, item =>
                {
                    item.OpenComponent<PlayerStatisticsFilterComponentDesktop>(0);
                    item.AddComponentParameter(1, "Filter", Filter);
                    item.AddComponentParameter(2, "Loading", Loading);
                    // The callback is created with this component as receiver, so Blazor
                    // re-renders this component after RefreshStatistics completes.
                    item.AddComponentParameter(3, "OnRefresh", EventCallback.Factory.Create(this, RefreshStatistics));
                    item.CloseComponent();
                });

                // A null Statistics means there is nothing to draw yet. The loading panel shows
                // either a spinner with text or, when Loading is false, only a still progress
                // circle.
                if (Statistics != null)
                    RenderStatistics(grid);
                else
                    RenderLoading(grid);
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Only called when Statistics is non-null, so the lambdas below dereference it without
        /// checks. The 6-wide items pair up into two half-width rows, and the four 3-wide best-game
        /// cards fill one further row.
        /// </summary>
        private void RenderStatistics(RenderTreeBuilder grid)
        {
            RenderItem(grid, 6, RenderPairsAndReferees);
            RenderItem(grid, 6, RenderTournaments);

            // The red-pair card. Each list's click URL is Top3GamesUrlTemplate plus a
            // Player1Roles/Player2Roles suffix, and the same suffix is repeated for the win and
            // loss lists of one pairing.
            RenderItem(grid, 6, item => RenderPaper(item, "p-1 h-100", paper =>
                RenderStack(paper, false, "d-flex flex-wrap", 0, null, content =>
                {
                    RenderSectionTitle(content, "Парная статистика красным");
                    RenderStack(content, true, null, 0, null, row =>
                    {
                        // ColorPairSizes gives the first entry a medium size and the other two
                        // small ones, unlike the uniform medium sizes in the general pair section.
                        RenderTopPlayers(row, Statistics.Top3RedRedWin, "ТОП 3 по % побед вместе красными:", Top3GamesUrlTemplate + "&Player1Roles=01&Player2Roles=01", ColorPairSizes());
                        RenderTopPlayers(row, Statistics.Top3RedRedLoose, "ТОП 3 по % поражений вместе красными:", Top3GamesUrlTemplate + "&Player1Roles=01&Player2Roles=01", ColorPairSizes());
                        RenderTopPlayers(row, Statistics.Top3RedBlackWin, "ТОП 3 по % побед красный-чёрный:", Top3GamesUrlTemplate + "&Player1Roles=01&Player2Roles=23", ColorPairSizes());
                        RenderTopPlayers(row, Statistics.Top3RedBlackLoose, "ТОП 3 по % поражений красный-чёрный:", Top3GamesUrlTemplate + "&Player1Roles=01&Player2Roles=23", ColorPairSizes());
                    });
                })));

            // Mirrors the red card with the role codes swapped: both 23 for same-colour pairs, and
            // 23 then 01 for the mixed pair.
            RenderItem(grid, 6, item => RenderPaper(item, "p-1 h-100", paper =>
                RenderStack(paper, false, "d-flex flex-wrap", 0, null, content =>
                {
                    RenderSectionTitle(content, "Парная статистика чёрным");
                    RenderStack(content, true, null, 0, null, row =>
                    {
                        RenderTopPlayers(row, Statistics.Top3BlackBlackWin, "ТОП 3 по % побед вместе чёрными:", Top3GamesUrlTemplate + "&Player1Roles=23&Player2Roles=23", ColorPairSizes());
                        RenderTopPlayers(row, Statistics.Top3BlackBlackLoose, "ТОП 3 по % поражений вместе чёрными:", Top3GamesUrlTemplate + "&Player1Roles=23&Player2Roles=23", ColorPairSizes());
                        RenderTopPlayers(row, Statistics.Top3BlackRedWin, "ТОП 3 по % побед чёрный-красный:", Top3GamesUrlTemplate + "&Player1Roles=23&Player2Roles=01", ColorPairSizes());
                        RenderTopPlayers(row, Statistics.Top3BlackRedLoose, "ТОП 3 по % поражений чёрный-красный:", Top3GamesUrlTemplate + "&Player1Roles=23&Player2Roles=01", ColorPairSizes());
                    });
                })));

            // IndividualStatistics is read without a null check, so the statistics object must
            // always carry it when Statistics is set.
            var individual = Statistics.IndividualStatistics;

            // Each best-game card follows the same pattern. The game may be null, and the
            // null-conditional chain then passes nulls with found = false, so RenderBestGame shows
            // the not-found text instead. When the game exists, Players[0] is read, so its Players
            // list must hold at least one entry.
            var citizen = individual.BestGameCitizen;
            RenderItem(grid, 3, item => RenderBestGame(item, citizen != null, citizen?.Players[0].AddPoints, citizen?.Url, citizen?.GameVideoId,
                citizen?.TournamentName, citizen?.GetGameNumberTableNumberString(), "Лучшая игра мирным", Color.Error,
                "Лучшая игра мирным не найдена. Попробуйте изменить даты поиска."));

            // Same pattern as the first card, with the sheriff game and Color.Warning.
            var sheriff = individual.BestGameSheriff;
            RenderItem(grid, 3, item => RenderBestGame(item, sheriff != null, sheriff?.Players[0].AddPoints, sheriff?.Url, sheriff?.GameVideoId,
                sheriff?.TournamentName, sheriff?.GetGameNumberTableNumberString(), "Лучшая игра шерифом", Color.Warning,
                "Лучшая игра шерифом не найдена. Попробуйте изменить даты поиска."));

            // Same pattern, with the mafia game and Color.Dark.
            var mafia = individual.BestGameMafia;
            RenderItem(grid, 3, item => RenderBestGame(item, mafia != null, mafia?.Players[0].AddPoints, mafia?.Url, mafia?.GameVideoId,
                mafia?.TournamentName, mafia?.GetGameNumberTableNumberString(), "Лучшая игра мафией", Color.Dark,
                "Лучшая игра мафией не найдена. Попробуйте изменить даты поиска."));

            // Same pattern, with the don game and Color.Info.
            var don = individual.BestGameDon;
            RenderItem(grid, 3, item => RenderBestGame(item, don != null, don?.Players[0].AddPoints, don?.Url, don?.GameVideoId,
                don?.TournamentName, don?.GetGameNumberTableNumberString(), "Лучшая игра доном", Color.Info,
                "Лучшая игра доном не найдена. Попробуйте изменить даты поиска."));
        }

        /// <summary>
        /// Fills a vertical stack with two papers, general pair statistics and referee statistics.
        /// SpaceBetween together with h-100 spreads them over the full height of the grid item, so
        /// the card lines up with the tournaments card beside it.
        /// </summary>
        private void RenderPairsAndReferees(RenderTreeBuilder item)
        {
            RenderStack(item, false, "d-flex flex-wrap h-100", 0, Justify.SpaceBetween, stack =>
            {
                RenderPaper(stack, "mt-1", paper => RenderStack(paper, false, null, 1, null, content =>
                {
                    // The title is a fragment, not a string, so the total games count is added as
                    // its own content frame between the two text parts.
                    RenderSectionTitle(content, (RenderFragment)(title =>
                    {
                        title.AddContent(0, "Общая парная статистика (Всего игр в базе: ");
                        // The count comes from AllRoleStatistics, so it shows the player's total
                        // games under the current filter, not a database-wide figure.
                        title.AddContent(1, Statistics.IndividualStatistics.AllRoleStatistics.GamesCount);
                        title.AddContent(2, ")");
                    }));
                    RenderStack(content, true, "justify-space-around", 0, null, row =>
                    {
                        // Only this list passes showPercentage = false. The other lists leave the
                        // parameter unset, so TopNPlayersComponent keeps its own default.
                        RenderTopPlayers(row, Statistics.Top3Games, "ТОП 3 по совместным играм:", Top3GamesUrlTemplate, SameSizes(Size.Medium), false);
                        RenderTopPlayers(row, Statistics.Top3Win, "ТОП 3 по победам за одним столом:", Top3GamesUrlTemplate, SameSizes(Size.Medium));
                        RenderTopPlayers(row, Statistics.Top3Loose, "ТОП 3 по поражениям за одним столом:", Top3GamesUrlTemplate, SameSizes(Size.Medium));
                    });
                    // The second row holds the same-team and different-team win and loss lists.
                    // All seven lists in this paper use Top3GamesUrlTemplate with no role suffix.
                    RenderStack(content, true, "justify-space-around", 0, null, row =>
                    {
                        RenderTopPlayers(row, Statistics.Top3WinSameTeam, "ТОП 3 по победам в одноцвете:", Top3GamesUrlTemplate, SameSizes(Size.Medium));
                        RenderTopPlayers(row, Statistics.Top3LooseSameTeam, "ТОП 3 по поражениям в одноцвете:", Top3GamesUrlTemplate, SameSizes(Size.Medium));
                        RenderTopPlayers(row, Statistics.Top3WinDifTeam, "ТОП 3 по победам в разноцвете:", Top3GamesUrlTemplate, SameSizes(Size.Medium));
                        RenderTopPlayers(row, Statistics.Top3LooseDifTeam, "ТОП 3 по поражениям в разноцвете:", Top3GamesUrlTemplate, SameSizes(Size.Medium));
                    });
                }));

                RenderPaper(stack, "mt-1", paper => RenderStack(paper, false, "d-flex flex-wrap", 0, null, content =>
                {
                    RenderSectionTitle(content, "Статистика по судьям");
                    RenderStack(content, true, null, 0, Justify.SpaceAround, row =>
                    {
                        // Referee lists take no URL template; RenderTopReferees fixes their sizes
                        // to three large entries.
                        RenderTopReferees(row, Statistics.Top3Referees, "ТОП 3 судей по допам:");
                        RenderTopReferees(row, Statistics.Top3RefereesGameWon, "ТОП 3 судей по допам при победе:");
                        RenderTopReferees(row, Statistics.Top3RefereesGameLost, "ТОП 3 судей по допам при поражении:");
                    });
                }));
            });
        }

        /// <summary>
        /// Stacks the player avatar, the IndividualStatisticsComponent summary and the
        /// per-tournament table in one paper. align-items-center centres them on the cross axis.
        /// </summary>
        private void RenderTournaments(RenderTreeBuilder item)
        {
            RenderPaper(item, "mt-1", paper => RenderStack(paper, false, "d-flex flex-wrap align-items-center", 0, null, content =>
            {
                content.OpenComponent<PlayerAvatarComponent>(0);
                // The viewed player is passed through the OpponentPlayer parameter of
                // PlayerAvatarComponent.
                content.AddComponentParameter(1, "OpponentPlayer", Statistics.Player);
                content.AddComponentParameter(2, "Size", Size.Medium);
                content.AddComponentParameter(3, "LabelTypo", Typo.subtitle2);
                content.CloseComponent();

                content.OpenComponent<IndividualStatisticsComponent>(4);
                content.AddComponentParameter(5, "SearchPlayerGamesUrlPrefix", SearchPlayerGamesUrlPrefix);
                content.AddComponentParameter(6, "PlayerStatistics", Statistics.IndividualStatistics);
                content.CloseComponent();

                RenderTournamentsGrid(content);
            }));
        }

        /// <summary>
        /// The table has filtering, sorting and grouping turned off, and a fixed header. The fixed
        /// 40vh height makes long tournament lists scroll inside the card rather than stretch the
        /// page.
        /// </summary>
        private void RenderTournamentsGrid(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudDataGrid<PlayerTournamentStatisticsDto>>(0);
            // The array is passed as IEnumerable of the row type to match the Items parameter type
            // of MudDataGrid.
            builder.AddComponentParameter(1, "Items", (IEnumerable<PlayerTournamentStatisticsDto>)Statistics.IndividualStatistics.TournamentsStatistics);
            builder.AddComponentParameter(2, "Height", "40vh;");
            builder.AddComponentParameter(3, "Dense", true);
            builder.AddComponentParameter(4, "Filterable", false);
            builder.AddComponentParameter(5, "SortMode", SortMode.None);
            builder.AddComponentParameter(6, "Groupable", false);
            builder.AddComponentParameter(7, "FixedHeader", true);
            builder.AddComponentParameter(8, "Class", "align-self-start");
            builder.AddComponentParameter(9, "Style", "Width:100%;");
            // Columns is a plain RenderFragment, so the method group RenderTournamentColumns is
            // converted to one and runs when the grid renders its columns.
            builder.AddAttribute(10, "Columns", (RenderFragment)RenderTournamentColumns);
            builder.CloseComponent();
        }

        /// <summary>
        /// Declares the columns in display order: tournament, date, place, then three bonus
        /// averages. The first three use separate sequence blocks (0, 10, 20) so their frames never
        /// share numbers within this fragment.
        /// </summary>
        private void RenderTournamentColumns(RenderTreeBuilder columns)
        {
            // The tournament column is bound to TournamentUrl, but its CellTemplate replaces the
            // shown value with the logo and linked name from RenderTournamentCell.
            columns.OpenComponent<PropertyColumn<PlayerTournamentStatisticsDto, string>>(0);
            columns.AddComponentParameter(1, "Property", (Expression<Func<PlayerTournamentStatisticsDto, string>>)(x => x.TournamentUrl));
            columns.AddComponentParameter(2, "Title", "Турнир");
            columns.AddComponentParameter(3, "Sortable", (bool?)false);
            columns.AddComponentParameter(4, "StickyLeft", true);
            columns.AddComponentParameter(5, "CellClass", "p-1");
            columns.AddComponentParameter(6, "HeaderClass", "p-1");
            columns.AddComponentParameter(7, "CellTemplate", (RenderFragment<CellContext<PlayerTournamentStatisticsDto>>)(context => cell => RenderTournamentCell(cell, context.Item)));
            columns.CloseComponent();

            // The title is null because HeaderTemplate supplies the visible header with its
            // tooltip. Format yyyy-MM-dd renders a date such as 5 March as 2024-03-05 style ISO
            // text.
            columns.OpenComponent<PropertyColumn<PlayerTournamentStatisticsDto, DateTime>>(10);
            columns.AddComponentParameter(11, "Property", (Expression<Func<PlayerTournamentStatisticsDto, DateTime>>)(x => x.TournamentDate));
            columns.AddComponentParameter(12, "Title", (string?)null);
            columns.AddComponentParameter(13, "StickyLeft", true);
            columns.AddComponentParameter(14, "Format", "yyyy-MM-dd");
            columns.AddComponentParameter(15, "CellClass", "p-2");
            columns.AddComponentParameter(16, "HeaderClass", "p-2");
            columns.AddComponentParameter(17, "HeaderTemplate", HeaderWithTooltip("Дата", "Дата", null));
            columns.CloseComponent();

            columns.OpenComponent<PropertyColumn<PlayerTournamentStatisticsDto, int>>(20);
            columns.AddComponentParameter(21, "Property", (Expression<Func<PlayerTournamentStatisticsDto, int>>)(x => x.Place));
            columns.AddComponentParameter(22, "CellClass", "p-2");
            columns.AddComponentParameter(23, "HeaderClass", "p-2");
            columns.AddComponentParameter(24, "HeaderTemplate", HeaderWithTooltip("Место на турнире", "Место", null));
            // Shows the place as "place/total", e.g. Place 3 and PlayersCount 20 give "3/20". The
            // text style comes from GetPlaceCellStyle using place, field size and the Ignore flag.
            columns.AddComponentParameter(25, "CellTemplate", (RenderFragment<CellContext<PlayerTournamentStatisticsDto>>)(context => cell =>
            {
                cell.OpenComponent<MudText>(0);
                cell.AddComponentParameter(1, "Typo", Typo.body2);
                cell.AddComponentParameter(2, "Style", GetPlaceCellStyle(context.Item.Place, context.Item.PlayersCount, context.Item.Ignore));
                cell.AddComponentParameter(3, "Align", Align.Center);
                cell.AddAttribute(4, "ChildContent", (RenderFragment)(text =>
                {
                    text.AddContent(0, context.Item.Place);
                    text.AddContent(1, "/");
                    text.AddContent(2, context.Item.PlayersCount);
                }));
                cell.CloseComponent();
            }));
            columns.CloseComponent();

            // The three average-bonus columns share RenderBonusColumn. The won and lost columns
            // pass a nowrap/overflow style so their longer labels stay on one line instead of
            // widening the header.
            RenderBonusColumn(columns, x => x.AverageBonus, "Средний доп", "Доп", null);
            RenderBonusColumn(columns, x => x.AverageBonusWon, "Средний доп из победившей", "Доп побед.", "white-space:nowrap;overflow:hidden;width:100%;");
            RenderBonusColumn(columns, x => x.AverageBonusLost, "Средний доп из проигравшей", "Доп пораж.", "white-space:nowrap;overflow:hidden;width:100%;");
        }

        /// <summary>
        /// Draws one tournament cell as a row of a 25×25 organisation logo and a link that opens in
        /// a new tab.
        /// </summary>
        private void RenderTournamentCell(RenderTreeBuilder cell, PlayerTournamentStatisticsDto item)
        {
            cell.OpenComponent<MudStack>(0);
            cell.AddComponentParameter(1, "Row", true);
            cell.AddAttribute(2, "ChildContent", (RenderFragment)(stack =>
            {
                stack.OpenComponent<MudImage>(0);
                // The logo is chosen by MafiaHelpers from the tournament URL, not from the
                // tournament id.
                stack.AddComponentParameter(1, "Src", MafiaHelpers.GetOrganizationLogo(item.TournamentUrl));
                stack.AddComponentParameter(2, "Elevation", 25);
                stack.AddComponentParameter(3, "Class", "rounded-lg");
                stack.AddComponentParameter(4, "Width", (int?)25);
                stack.AddComponentParameter(5, "Height", (int?)25);
                stack.CloseComponent();

                stack.OpenComponent<MudLink>(6);
                // The link is built by replacing the "<0>" placeholder in TournamentUrlTemplate
                // with the tournament id. For example, a template ending in "/tournament/<0>" with
                // id 42 ends in "/tournament/42".
                stack.AddComponentParameter(7, "Href", TournamentUrlTemplate.Replace("<0>", item.TournamentId.ToString()));
                stack.AddComponentParameter(8, "Underline", Underline.Always);
                stack.AddComponentParameter(9, "Target", "_blank");
                stack.AddAttribute(10, "ChildContent", (RenderFragment)(link =>
                {
                    link.OpenComponent<MudText>(0);
                    link.AddComponentParameter(1, "Typo", Typo.body2);
                    link.AddAttribute(2, "ChildContent", (RenderFragment)(text =>
                        text.AddContent(0, item.TournamentName + (item.Ignore.GetValueOrDefault() ? " (Ignored)" : string.Empty))));
                    link.CloseComponent();
                }));
                stack.CloseComponent();
            }));
            cell.CloseComponent();
        }

        /// <summary>
        /// Adds a double-valued column shown with two decimals (F2), so an average of 1.5 is
        /// displayed as 1.50. Its header comes from HeaderWithTooltip.
        /// </summary>
        private static void RenderBonusColumn(RenderTreeBuilder columns, Expression<Func<PlayerTournamentStatisticsDto, double>> property, string tooltip, string text, string? textStyle)
        {
            columns.OpenComponent<PropertyColumn<PlayerTournamentStatisticsDto, double>>(0);
            columns.AddComponentParameter(1, "Property", property);
            columns.AddComponentParameter(2, "Format", "F2");
            columns.AddComponentParameter(3, "CellClass", "p-2");
            columns.AddComponentParameter(4, "HeaderClass", "p-2");
            columns.AddComponentParameter(5, "HeaderTemplate", HeaderWithTooltip(tooltip, text, textStyle));
            columns.CloseComponent();
        }

        /// <summary>
        /// Returns a header template that ignores the header context and shows a short label
        /// wrapped in a tooltip with the longer description. The style parameter is added only when
        /// given, so MudText keeps its default style otherwise.
        /// </summary>
        private static RenderFragment<HeaderContext<PlayerTournamentStatisticsDto>> HeaderWithTooltip(string tooltip, string text, string? textStyle) =>
            context => header =>
            {
                header.OpenComponent<MudTooltip>(0);
                header.AddComponentParameter(1, "Text", tooltip);
                header.AddAttribute(2, "ChildContent", (RenderFragment)(content =>
                {
                    content.OpenComponent<MudText>(0);
                    content.AddComponentParameter(1, "Typo", Typo.body2);
                    if (textStyle != null)
                        content.AddComponentParameter(2, "Style", textStyle);
                    content.AddAttribute(3, "ChildContent", (RenderFragment)(label => label.AddContent(0, text)));
                    content.CloseComponent();
                }));
                header.CloseComponent();
            };

        /// <summary>
        /// Draws one best-game card. addPoints and gameVideoId are object so any value type can be
        /// passed and rendered through AddContent or string interpolation. found decides between
        /// the full card and the centred not-found message; the other arguments are only read when
        /// found is true.
        /// </summary>
        private static void RenderBestGame(RenderTreeBuilder builder, bool found, object? addPoints, string? url, object? gameVideoId,
            string? tournamentName, string? gameNumber, string title, Color color, string notFoundText)
        {
            RenderPaper(builder, "p-1 h-100", paper =>
            {
                if (found)
                {
                    RenderStack(paper, false, null, 1, null, content =>
                    {
                        // The caption reads like "Title (Доп 0.5):", with the bonus value added as
                        // its own frame between the two text parts.
                        RenderGameCaption(content, color, caption =>
                        {
                            caption.AddContent(0, title + " (Доп ");
                            caption.AddContent(1, addPoints);
                            caption.AddContent(2, "):");
                        });

                        content.OpenComponent<YoutubeThumbnailComponent>(0);
                        content.AddComponentParameter(1, "YouTubeUrl", url);
                        // The video page link carries the game video id as a query value. If the
                        // id is null, interpolation leaves the value empty.
                        content.AddComponentParameter(2, "GameVideoUrl", $"/gameVideo?gameVideoId={gameVideoId}");
                        content.CloseComponent();

                        // The bottom caption joins the tournament name and the game/table number
                        // string with one space, in the same colour as the top caption.
                        RenderGameCaption(content, color, caption =>
                        {
                            caption.AddContent(0, tournamentName);
                            caption.AddContent(1, " ");
                            caption.AddContent(2, gameNumber);
                        });
                    });
                }
                else
                {
                    paper.OpenComponent<MudText>(0);
                    paper.AddComponentParameter(1, "Typo", Typo.subtitle1);
                    // The not-found text is always shown in Color.Error, whatever colour the card
                    // would have used for a found game.
                    paper.AddComponentParameter(2, "Color", Color.Error);
                    paper.AddComponentParameter(3, "Align", Align.Center);
                    paper.AddAttribute(4, "ChildContent", (RenderFragment)(text => text.AddContent(0, notFoundText)));
                    paper.CloseComponent();
                }
            });
        }

        /// <summary>
        /// Shared bold, centred subtitle used for both captions of a best-game card, coloured per
        /// role.
        /// </summary>
        private static void RenderGameCaption(RenderTreeBuilder builder, Color color, RenderFragment content)
        {
            builder.OpenComponent<MudText>(0);
            builder.AddComponentParameter(1, "Typo", Typo.subtitle1);
            builder.AddComponentParameter(2, "Color", color);
            builder.AddComponentParameter(3, "Align", Align.Center);
            builder.AddComponentParameter(4, "Style", "font-weight:bold;");
            builder.AddAttribute(5, "ChildContent", content);
            builder.CloseComponent();
        }

        /// <summary>
        /// Full-width placeholder shown while Statistics is null. The progress circle only spins
        /// when Loading is true, and the two waiting lines are only added then as well.
        /// </summary>
        private void RenderLoading(RenderTreeBuilder grid)
        {
            RenderItem(grid, 12, item =>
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
                    paper.AddAttribute(4, "ChildContent", (RenderFragment)(stack =>
                    {
                        stack.OpenComponent<MudProgressCircular>(0);
                        stack.AddComponentParameter(1, "Color", Color.Primary);
                        stack.AddComponentParameter(2, "Size", Size.Large);
                        stack.AddComponentParameter(3, "Indeterminate", Loading);
                        stack.CloseComponent();

                        if (Loading)
                        {
                            RenderWaitingText(stack, text =>
                            {
                                text.AddContent(0, "В базе ");
                                // The number is a fixed literal inside the waiting message; it is
                                // not read from the loaded data.
                                text.AddContent(1, 80000);
                                text.AddContent(2, "+ игр, сбор статистики может занять какое-то время.");
                            });
                            RenderWaitingText(stack, text => text.AddContent(0, "Подождите плз..."));
                        }
                    }));
                    paper.CloseComponent();
                }));
                item.CloseComponent();
            });
        }

        /// <summary>
        /// A primary-coloured subtitle line used for the waiting messages.
        /// </summary>
        private static void RenderWaitingText(RenderTreeBuilder builder, RenderFragment content)
        {
            builder.OpenComponent<MudText>(0);
            builder.AddComponentParameter(1, "Typo", Typo.subtitle1);
            builder.AddComponentParameter(2, "Color", Color.Primary);
            builder.AddAttribute(3, "ChildContent", content);
            builder.CloseComponent();
        }

        /// <summary>
        /// Wraps TopNPlayersComponent. The same URL template is sent as both ClickUrlTemplate and
        /// CompareUrlTemplate. ShowPercentage is only set when the caller passes a value, so
        /// omitting it keeps the component's own default.
        /// </summary>
        private void RenderTopPlayers(RenderTreeBuilder builder, PlayersPairCustomResultDto[] topN, string title, string clickUrlTemplate, Size[] sizes, bool? showPercentage = null)
        {
            builder.OpenComponent<TopNPlayersComponent>(0);
            builder.AddComponentParameter(1, "TopN", topN);
            builder.AddComponentParameter(2, "Title", title);
            builder.AddComponentParameter(3, "ClickUrlTemplate", clickUrlTemplate);
            builder.AddComponentParameter(4, "TitleTypo", Typo.subtitle2);
            builder.AddComponentParameter(5, "Sizes", sizes);
            if (showPercentage.HasValue)
                builder.AddComponentParameter(6, "ShowPercentage", showPercentage.Value);
            // The pair's common games open in the drawer of TopNPlayersComponent.
            builder.AddComponentParameter(7, "MainPlayerId", Filter.PlayerId);
            // Filter.PlayerId is read on each render, so the main player follows the current
            // filter.
            builder.AddComponentParameter(8, "CompareUrlTemplate", clickUrlTemplate);
            builder.CloseComponent();
        }

        /// <summary>
        /// Wraps TopNRefereesComponent with fixed subtitle typography and three large sizes. It is
        /// static because it reads no component state.
        /// </summary>
        private static void RenderTopReferees(RenderTreeBuilder builder, PlayerRefereePairCustomResultDto[] topN, string title)
        {
            builder.OpenComponent<TopNRefereesComponent>(0);
            builder.AddComponentParameter(1, "TopN", topN);
            builder.AddComponentParameter(2, "Title", title);
            builder.AddComponentParameter(3, "TitleTypo", Typo.subtitle2);
            builder.AddComponentParameter(4, "Sizes", SameSizes(Size.Large));
            builder.CloseComponent();
        }

        /// <summary>
        /// Builds a new three-entry array on every call, so no size array is shared between
        /// components.
        /// </summary>
        private static Size[] SameSizes(Size size) => new[] { size, size, size };

        /// <summary>
        /// A medium first entry followed by two small ones; used only by the colour-pair lists.
        /// </summary>
        private static Size[] ColorPairSizes() => new[] { Size.Medium, Size.Small, Size.Small };

        /// <summary>
        /// Convenience overload: wraps plain text in a fragment so both overloads render the same
        /// h5 primary title.
        /// </summary>
        private static void RenderSectionTitle(RenderTreeBuilder builder, string text)
        {
            RenderSectionTitle(builder, (RenderFragment)(title => title.AddContent(0, text)));
        }

        private static void RenderSectionTitle(RenderTreeBuilder builder, RenderFragment content)
        {
            builder.OpenComponent<MudText>(0);
            builder.AddComponentParameter(1, "Class", "align-self-center");
            builder.AddComponentParameter(2, "Typo", Typo.h5);
            builder.AddComponentParameter(3, "Color", Color.Primary);
            builder.AddAttribute(4, "ChildContent", content);
            builder.CloseComponent();
        }

        /// <summary>
        /// The xs value is the item's width in MudGrid's 12-column system: 12 is full width, 6 is
        /// half, and 3 is a quarter.
        /// </summary>
        private static void RenderItem(RenderTreeBuilder builder, int xs, RenderFragment content)
        {
            builder.OpenComponent<MudItem>(0);
            builder.AddComponentParameter(1, "xs", xs);
            builder.AddAttribute(2, "ChildContent", content);
            builder.CloseComponent();
        }

        /// <summary>
        /// Every card on this page uses elevation 3. Only the CSS class varies between cards.
        /// </summary>
        private static void RenderPaper(RenderTreeBuilder builder, string cssClass, RenderFragment content)
        {
            builder.OpenComponent<MudPaper>(0);
            builder.AddComponentParameter(1, "Class", cssClass);
            builder.AddComponentParameter(2, "Elevation", 3);
            builder.AddAttribute(3, "ChildContent", content);
            builder.CloseComponent();
        }

        /// <summary>
        /// Adds only the parameters the caller sets: Row is added only when true, and Class and
        /// Justify only when non-null, so MudStack keeps its own defaults otherwise. Spacing is
        /// always added, and the callers here pass 0 or 1.
        /// </summary>
        private static void RenderStack(RenderTreeBuilder builder, bool row, string? cssClass, int spacing, Justify? justify, RenderFragment content)
        {
            builder.OpenComponent<MudStack>(0);
            if (row)
                builder.AddComponentParameter(1, "Row", true);
            if (cssClass != null)
                builder.AddComponentParameter(2, "Class", cssClass);
            builder.AddComponentParameter(3, "Spacing", spacing);
            if (justify.HasValue)
                builder.AddComponentParameter(4, "Justify", justify);
            builder.AddAttribute(5, "ChildContent", content);
            builder.CloseComponent();
        }
    }
}
