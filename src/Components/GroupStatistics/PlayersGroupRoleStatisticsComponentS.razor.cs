/*
 * Builds a table of per-player statistics for one role. The component passes the inherited
 * Statistics rows and the Loading flag to a GroupStatisticsTable and describes every column inside
 * the Columns render fragment. Each column takes its value from a property expression. Its cell
 * shows that value formatted, with a CSS class from GetCellColor that is computed from the whole
 * column's values. Most cells also link, in a new tab, to a game search built by
 * BuildSearchGamesUrl with filters that match the metric. The role of the first row decides which
 * of three role-specific columns appear, and a fixed italic hint is rendered as the footer.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using CalnoLix.Models;
using CalnoLix.Models.DTOs.PlayerStatistics;
using CalnoLix.Models.Queries;

namespace CalnoLix.WebUI.Components.GroupStatistics;

/// <summary>
/// The class declares no fields or state of its own. Statistics, Loading, the aggregation
/// definitions, GetCellColor and BuildSearchGamesUrl all come from
/// BaseGroupRoleStatisticsComponent. Changes to how rows are loaded, colored or linked therefore
/// belong there, and this class only arranges them into columns.
/// </summary>
public class PlayersGroupRoleStatisticsComponentS : BaseGroupRoleStatisticsComponent
{
    /// <summary>
    /// Blazor calls this override on every render, and it rebuilds the whole table from the current
    /// Statistics. The integer passed to each builder call is a sequence number that Blazor's diff
    /// uses to match frames between renders. These numbers must stay hard-coded literals that rise
    /// in source order, and each one must be unique, including those inside the conditional blocks.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        // The table is opened with the row type as its generic argument. Items, Loading, Columns
        // and FooterContent are all attached before the CloseComponent at the end. Blazor requires
        // parameters and attributes to follow the open call directly, before any child frames.
        __builder.OpenComponent<GroupStatisticsTable<IndividualPlayerRoleStatisticsDto >>(0);
        // The same Statistics object is cast here for the Items parameter. It is also indexed with
        // [0] for the role checks and enumerated again by every cell for coloring.
        __builder.AddComponentParameter(1, "Items", (IReadOnlyCollection<IndividualPlayerRoleStatisticsDto>)Statistics);
        __builder.AddComponentParameter(2, "Loading", (bool)Loading);
        // Everything up to the end of this fragment declares columns in the order they are
        // written. Two groups of columns sit inside if blocks, so the set of columns can differ
        // between renders when the role of the rows changes.
        __builder.AddAttribute(3, "Columns", (RenderFragment)((__builder2) =>
        {
            // The name column is typed on string and reads the nested Player.Name.
            __builder2.OpenComponent<PropertyColumn<IndividualPlayerRoleStatisticsDto, string>>(4);
            // The property is given as an expression rather than a delegate. This lets MudBlazor's
            // PropertyColumn compile a getter for the cell value and use the same expression when
            // it sorts the column.
            __builder2.AddComponentParameter(5, "Property", (Expression<Func<IndividualPlayerRoleStatisticsDto, string>>)(v => v.Player.Name));
            __builder2.AddComponentParameter(6, "Title", "Игрок");
            __builder2.AddComponentParameter(7, "Sortable", true);
            // StickyLeft keeps the name column pinned while the many numeric columns scroll
            // horizontally past it.
            __builder2.AddComponentParameter(8, "StickyLeft", true);
            // The p-0 class strips padding from every cell. The links and texts inside the cells
            // then fill the cell area themselves.
            __builder2.AddComponentParameter(9, "CellClass", "p-0");
            __builder2.CloseComponent();
            // This whitespace markup between columns only adds text frames. It carries its own
            // sequence number and does not affect the grid.
            __builder2.AddMarkupContent(10, "\n                    ");
            // The strength column sets no Title. Its header comes from the HeaderTemplate below
            // instead.
            __builder2.OpenComponent<PropertyColumn<IndividualPlayerRoleStatisticsDto, double>>(11);
            __builder2.AddComponentParameter(12, "Property", (Expression<Func<IndividualPlayerRoleStatisticsDto, double>>)(v => v.PlayerStrength));
            __builder2.AddComponentParameter(13, "Sortable", true);
            // The aggregation definitions are inherited fields, one per column. Each is handed to
            // the matching column unchanged.
            __builder2.AddComponentParameter(14, "AggregateDefinition", (AggregateDefinition<IndividualPlayerRoleStatisticsDto>)playerStrengthAggregation);
            __builder2.AddComponentParameter(15, "CellClass", "p-0");
            // The header template ignores its HeaderContext argument. It renders a Σ symbol
            // wrapped in a tooltip placed above it.
            __builder2.AddAttribute(16, "HeaderTemplate", (RenderFragment<HeaderContext<IndividualPlayerRoleStatisticsDto>>)((context) => (__builder3) =>
            {
                __builder3.OpenComponent<MudTooltip>(17);
                __builder3.AddComponentParameter(18, "Text", "Взвешенная сумма всех метрик. Условная сила игрока.");
                __builder3.AddComponentParameter(19, "Placement", Placement.Top);
                __builder3.AddAttribute(20, "ChildContent", (RenderFragment)((__builder4) =>
                {
                    __builder4.OpenComponent<MudText>(21);
                    __builder4.AddAttribute(22, "ChildContent", (RenderFragment)((__builder5) =>
                    {
                        __builder5.AddMarkupContent(23, "Σ");
                    }));
                    __builder4.CloseComponent();
                }));
                __builder3.CloseComponent();
            }));
            // Strength cells are plain colored text with no link, unlike most other numeric
            // columns.
            __builder2.AddAttribute(24, "CellTemplate", (RenderFragment<CellContext<IndividualPlayerRoleStatisticsDto>>)(context => (__builder3) =>
            {
                __builder3.OpenComponent<MudText>(25);
                // GetCellColor receives every row's value for this column plus this row's own
                // value, and its return value becomes the text's CSS class. Because the list is
                // rebuilt inside the template, the class is computed for each cell at render time
                // from the rows currently in Statistics.
                __builder3.AddComponentParameter(26, "Class", GetCellColor(Statistics.Select(v => v.PlayerStrength).ToList(), context.Item.PlayerStrength, false));
                __builder3.AddAttribute(27, "ChildContent", (RenderFragment)((__builder4) =>
                {
                    // F2 prints two decimals using the current culture's separator, so 12.3456
                    // shows as "12.35" and a culture with a decimal comma shows "12,35".
                    __builder4.AddContent(28, $"{context.Item.PlayerStrength:F2}");
                }));
                __builder3.CloseComponent();
            }
            ));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(29, "\n                    ");
            // The games column is the only integer-typed numeric column, so its PropertyColumn is
            // typed on int.
            __builder2.OpenComponent<PropertyColumn<IndividualPlayerRoleStatisticsDto, int>>(30);
            __builder2.AddComponentParameter(31, "Property", (Expression<Func<IndividualPlayerRoleStatisticsDto, int>>)(v => v.GamesCount));
            __builder2.AddComponentParameter(32, "Title", "Игр");
            __builder2.AddComponentParameter(33, "Sortable", true);
            __builder2.AddComponentParameter(34, "AggregateDefinition", (AggregateDefinition<IndividualPlayerRoleStatisticsDto>)gamesCountAggregation);
            __builder2.AddComponentParameter(35, "CellClass", "p-0");
            // Each link cell wraps its colored text in a MudLink. The d-block class makes the link
            // take the full cell width, so clicking anywhere across the cell follows it.
            __builder2.AddAttribute(36, "CellTemplate", (RenderFragment<CellContext<IndividualPlayerRoleStatisticsDto>>)(context => (__builder3) =>
            {
                __builder3.OpenComponent<MudLink>(37);
                __builder3.AddComponentParameter(38, "Class", "d-block");
                // Target _blank opens the search in a new browser tab, which leaves the statistics
                // page in place.
                __builder3.AddComponentParameter(39, "Target", "_blank");
                // BuildSearchGamesUrl gets only the player id here. Every other link column passes
                // at least one filter argument after it.
                __builder3.AddComponentParameter(40, "Href", BuildSearchGamesUrl(context.Item.Player.PlayerId));
                // Links are underlined only on hover, so the table reads as plain numbers until
                // the pointer is over a cell.
                __builder3.AddComponentParameter(41, "Underline", Underline.Hover);
                __builder3.AddAttribute(42, "ChildContent", (RenderFragment)((__builder4) =>
                {
                    __builder4.OpenComponent<MudText>(43);
                    // Each count is cast to double so this int column can share the same
                    // list-of-double form that GetCellColor receives from the double columns.
                    __builder4.AddComponentParameter(44, "Class", GetCellColor(Statistics.Select(v => (double)v.GamesCount).ToList(), context.Item.GamesCount, false));
                    __builder4.AddAttribute(45, "ChildContent", (RenderFragment)((__builder5) =>
                    {
                        // The count is interpolated with no format, so it prints as a plain
                        // integer.
                        __builder5.AddContent(46, $"{context.Item.GamesCount}");
                    }));
                    __builder4.CloseComponent();
                }));
                __builder3.CloseComponent();
            }
            ));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(47, "\n                    ");
            // The win-rate column is typed on double like all remaining columns.
            __builder2.OpenComponent<PropertyColumn<IndividualPlayerRoleStatisticsDto, double>>(48);
            __builder2.AddComponentParameter(49, "Property", (Expression<Func<IndividualPlayerRoleStatisticsDto, double>>)(v => v.WinRate));
            __builder2.AddComponentParameter(50, "Title", "Винрейт");
            __builder2.AddComponentParameter(51, "Sortable", true);
            __builder2.AddComponentParameter(52, "AggregateDefinition", (AggregateDefinition<IndividualPlayerRoleStatisticsDto>)winRateAggregation);
            __builder2.AddComponentParameter(53, "CellClass", "p-0");
            __builder2.AddAttribute(54, "CellTemplate", (RenderFragment<CellContext<IndividualPlayerRoleStatisticsDto>>)(context => (__builder3) =>
            {
                __builder3.OpenComponent<MudLink>(55);
                __builder3.AddComponentParameter(56, "Class", "d-block");
                __builder3.AddComponentParameter(57, "Target", "_blank");
                // The named argument gameWon: true is the only filter added to the player id for
                // this link.
                __builder3.AddComponentParameter(58, "Href", BuildSearchGamesUrl(context.Item.Player.PlayerId, gameWon: true));
                __builder3.AddComponentParameter(59, "Underline", Underline.Hover);
                __builder3.AddAttribute(60, "ChildContent", (RenderFragment)((__builder4) =>
                {
                    __builder4.OpenComponent<MudText>(61);
                    __builder4.AddComponentParameter(62, "Class", GetCellColor(Statistics.Select(v => v.WinRate).ToList(), context.Item.WinRate, false));
                    __builder4.AddAttribute(63, "ChildContent", (RenderFragment)((__builder5) =>
                    {
                        // The rate is printed as stored with a percent sign appended, with no
                        // scaling. A stored 53.8 shows as "53.80%", so values are expected on a
                        // 0–100 scale; a stored 0.538 would show as "0.54%". Every column below
                        // that appends % follows the same rule.
                        __builder5.AddContent(64, $"{context.Item.WinRate:F2}%");
                    }));
                    __builder4.CloseComponent();
                }));
                __builder3.CloseComponent();
            }
            ));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(65, "\n                    ");
            __builder2.OpenComponent<PropertyColumn<IndividualPlayerRoleStatisticsDto, double>>(66);
            // The average-bonus column links to the same search as the games-with-add-points rate
            // column further down.
            __builder2.AddComponentParameter(67, "Property", (Expression<Func<IndividualPlayerRoleStatisticsDto, double>>)(v => v.AverageBonus));
            __builder2.AddComponentParameter(68, "Title", "Ср. доп");
            __builder2.AddComponentParameter(69, "Sortable", true);
            __builder2.AddComponentParameter(70, "AggregateDefinition", (AggregateDefinition<IndividualPlayerRoleStatisticsDto>)averageBonusAggregation);
            __builder2.AddComponentParameter(71, "CellClass", "p-0");
            __builder2.AddAttribute(72, "CellTemplate", (RenderFragment<CellContext<IndividualPlayerRoleStatisticsDto>>)(context => (__builder3) =>
            {
                __builder3.OpenComponent<MudLink>(73);
                __builder3.AddComponentParameter(74, "Class", "d-block");
                __builder3.AddComponentParameter(75, "Target", "_blank");
                // AddPointsFilterEnum.NotNull and 0.1 are passed positionally after the player id.
                // The same pair recurs in the won and lost variants below, each adding gameWon.
                __builder3.AddComponentParameter(76, "Href", BuildSearchGamesUrl(context.Item.Player.PlayerId, AddPointsFilterEnum.NotNull, 0.1));
                __builder3.AddComponentParameter(77, "Underline", Underline.Hover);
                __builder3.AddAttribute(78, "ChildContent", (RenderFragment)((__builder4) =>
                {
                    __builder4.OpenComponent<MudText>(79);
                    __builder4.AddComponentParameter(80, "Class", GetCellColor(Statistics.Select(v => v.AverageBonus).ToList(), context.Item.AverageBonus, false));
                    __builder4.AddAttribute(81, "ChildContent", (RenderFragment)((__builder5) =>
                    {
                        __builder5.AddContent(82, $"{context.Item.AverageBonus:F2}");
                    }));
                    __builder4.CloseComponent();
                }));
                __builder3.CloseComponent();
            }
            ));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(83, "\n                    ");
            __builder2.OpenComponent<PropertyColumn<IndividualPlayerRoleStatisticsDto, double>>(84);
            // The average bonus in won games links with the same arguments as the
            // add-points-when-winning rate column.
            __builder2.AddComponentParameter(85, "Property", (Expression<Func<IndividualPlayerRoleStatisticsDto, double>>)(v => v.AverageBonusWon));
            __builder2.AddComponentParameter(86, "Title", "Ср. доп побед.");
            __builder2.AddComponentParameter(87, "Sortable", true);
            __builder2.AddComponentParameter(88, "AggregateDefinition", (AggregateDefinition<IndividualPlayerRoleStatisticsDto>)averageBonusWonAggregation);
            __builder2.AddComponentParameter(89, "CellClass", "p-0");
            __builder2.AddAttribute(90, "CellTemplate", (RenderFragment<CellContext<IndividualPlayerRoleStatisticsDto>>)(context => (__builder3) =>
            {
                __builder3.OpenComponent<MudLink>(91);
                __builder3.AddComponentParameter(92, "Class", "d-block");
                __builder3.AddComponentParameter(93, "Target", "_blank");
                // This call matches the NotNull and 0.1 filter from the average-bonus link and
                // narrows it with gameWon: true.
                __builder3.AddComponentParameter(94, "Href", BuildSearchGamesUrl(context.Item.Player.PlayerId, AddPointsFilterEnum.NotNull, 0.1, gameWon: true));
                __builder3.AddComponentParameter(95, "Underline", Underline.Hover);
                __builder3.AddAttribute(96, "ChildContent", (RenderFragment)((__builder4) =>
                {
                    __builder4.OpenComponent<MudText>(97);
                    __builder4.AddComponentParameter(98, "Class", GetCellColor(Statistics.Select(v => v.AverageBonusWon).ToList(), context.Item.AverageBonusWon, false));
                    __builder4.AddAttribute(99, "ChildContent", (RenderFragment)((__builder5) =>
                    {
                        __builder5.AddContent(100, $"{context.Item.AverageBonusWon:F2}");
                    }));
                    __builder4.CloseComponent();
                }));
                __builder3.CloseComponent();
            }
            ));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(101, "\n                    ");
            __builder2.OpenComponent<PropertyColumn<IndividualPlayerRoleStatisticsDto, double>>(102);
            // The average bonus in lost games shares its link arguments with the
            // add-points-when-losing rate column.
            __builder2.AddComponentParameter(103, "Property", (Expression<Func<IndividualPlayerRoleStatisticsDto, double>>)(v => v.AverageBonusLost));
            __builder2.AddComponentParameter(104, "Title", "Ср. доп проигр.");
            __builder2.AddComponentParameter(105, "Sortable", true);
            __builder2.AddComponentParameter(106, "AggregateDefinition", (AggregateDefinition<IndividualPlayerRoleStatisticsDto>)averageBonusLostAggregation);
            __builder2.AddComponentParameter(107, "CellClass", "p-0");
            __builder2.AddAttribute(108, "CellTemplate", (RenderFragment<CellContext<IndividualPlayerRoleStatisticsDto>>)(context => (__builder3) =>
            {
                __builder3.OpenComponent<MudLink>(109);
                __builder3.AddComponentParameter(110, "Class", "d-block");
                __builder3.AddComponentParameter(111, "Target", "_blank");
                // Here gameWon: false is passed explicitly. Omitting it, as the plain games and
                // average-bonus links do, leaves whatever default BuildSearchGamesUrl declares,
                // which this code does not show.
                __builder3.AddComponentParameter(112, "Href", BuildSearchGamesUrl(context.Item.Player.PlayerId, AddPointsFilterEnum.NotNull, 0.1, gameWon: false));
                __builder3.AddComponentParameter(113, "Underline", Underline.Hover);
                __builder3.AddAttribute(114, "ChildContent", (RenderFragment)((__builder4) =>
                {
                    __builder4.OpenComponent<MudText>(115);
                    __builder4.AddComponentParameter(116, "Class", GetCellColor(Statistics.Select(v => v.AverageBonusLost).ToList(), context.Item.AverageBonusLost, false));
                    __builder4.AddAttribute(117, "ChildContent", (RenderFragment)((__builder5) =>
                    {
                        __builder5.AddContent(118, $"{context.Item.AverageBonusLost:F2}");
                    }));
                    __builder4.CloseComponent();
                }));
                __builder3.CloseComponent();
            }
            ));
            __builder2.CloseComponent();
            // Only the role of the first row is checked. This block is skipped for Don and Mafia
            // and rendered for every other role value. Its frames keep their own sequence numbers,
            // 119 to 147, so Blazor can add or drop the two columns cleanly when the condition
            // flips between renders.
            if (Statistics[0].Role != MafiaRolesEnum.Don && Statistics[0].Role != MafiaRolesEnum.Mafia)
            {
                __builder2.OpenComponent<PropertyColumn<IndividualPlayerRoleStatisticsDto, double>>(119);
                // The first-blood rate column links to a search. The lx-rate column that follows
                // in this block has no link.
                __builder2.AddComponentParameter(120, "Property", (Expression<Func<IndividualPlayerRoleStatisticsDto, double>>)(v => v.FirstBloodRate));
                __builder2.AddComponentParameter(121, "Title", "ПУ");
                __builder2.AddComponentParameter(122, "Sortable", true);
                __builder2.AddComponentParameter(123, "AggregateDefinition", (AggregateDefinition<IndividualPlayerRoleStatisticsDto>)firstBloodRateAggregation);
                __builder2.AddComponentParameter(124, "CellClass", "p-0");
                __builder2.AddAttribute(125, "CellTemplate", (RenderFragment<CellContext<IndividualPlayerRoleStatisticsDto>>)(context => (__builder3) =>
                {
                    __builder3.OpenComponent<MudLink>(126);
                    __builder3.AddComponentParameter(127, "Class", "d-block");
                    __builder3.AddComponentParameter(128, "Target", "_blank");
                    // The positional arguments put true in the fifth parameter of
                    // BuildSearchGamesUrl, with null, 0 and null filling the slots before it. If
                    // that method's parameter list is reordered, this call and the sheriff-kill
                    // call must be updated by position.
                    __builder3.AddComponentParameter(129, "Href", BuildSearchGamesUrl(context.Item.Player.PlayerId, null, 0, null, true));
                    __builder3.AddComponentParameter(130, "Underline", Underline.Hover);
                    __builder3.AddAttribute(131, "ChildContent", (RenderFragment)((__builder4) =>
                    {
                        __builder4.OpenComponent<MudText>(132);
                        __builder4.AddComponentParameter(133, "Class", GetCellColor(Statistics.Select(v => v.FirstBloodRate).ToList(), context.Item.FirstBloodRate, false));
                        __builder4.AddAttribute(134, "ChildContent", (RenderFragment)((__builder5) =>
                        {
                            // Like the other rates, the value is shown as stored with two decimals
                            // and a trailing percent sign.
                            __builder5.AddContent(135, $"{context.Item.FirstBloodRate:F2}%");
                        }));
                        __builder4.CloseComponent();
                    }));
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(136, "\n                        ");
                __builder2.OpenComponent<PropertyColumn<IndividualPlayerRoleStatisticsDto, double>>(137);
                // The LxRate column shows text only. It has no link and, unlike the rates, no
                // percent sign.
                __builder2.AddComponentParameter(138, "Property", (Expression<Func<IndividualPlayerRoleStatisticsDto, double>>)(v => v.LxRate));
                __builder2.AddComponentParameter(139, "Title", "Ср. ЛХ");
                __builder2.AddComponentParameter(140, "Sortable", true);
                __builder2.AddComponentParameter(141, "AggregateDefinition", (AggregateDefinition<IndividualPlayerRoleStatisticsDto>)lxRateAggregation);
                __builder2.AddComponentParameter(142, "CellClass", "p-0");
                __builder2.AddAttribute(143, "CellTemplate", (RenderFragment<CellContext<IndividualPlayerRoleStatisticsDto>>)(context => (__builder3) =>
                {
                    __builder3.OpenComponent<MudText>(144);
                    __builder3.AddComponentParameter(145, "Class", GetCellColor(Statistics.Select(v => v.LxRate).ToList(), context.Item.LxRate, false));
                    __builder3.AddAttribute(146, "ChildContent", (RenderFragment)((__builder4) =>
                    {
                        __builder4.AddContent(147, $"{context.Item.LxRate:F2}");
                    }));
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
            }
            // This second check is independent of the first. For Citizen and Sheriff it hides the
            // sheriff-kill column, for Don or Mafia it shows that column while the first block is
            // hidden, and a role outside both pairs renders both blocks.
            if (Statistics[0].Role != MafiaRolesEnum.Citizen && Statistics[0].Role != MafiaRolesEnum.Sheriff)
            {
                __builder2.OpenComponent<PropertyColumn<IndividualPlayerRoleStatisticsDto, double>>(148);
                // The sheriff-kill column nests its link inside a tooltip. That makes it one level
                // deeper than the other cells, which is why it has a sixth builder level.
                __builder2.AddComponentParameter(149, "Property", (Expression<Func<IndividualPlayerRoleStatisticsDto, double>>)(v => v.SheriffKillRate));
                __builder2.AddComponentParameter(150, "Title", "Шер ПУ");
                __builder2.AddComponentParameter(151, "Sortable", true);
                __builder2.AddComponentParameter(152, "AggregateDefinition", (AggregateDefinition<IndividualPlayerRoleStatisticsDto>)sheriffKilledRateAggregation);
                __builder2.AddComponentParameter(153, "CellClass", "p-0");
                __builder2.AddAttribute(154, "CellTemplate", (RenderFragment<CellContext<IndividualPlayerRoleStatisticsDto>>)(context => (__builder3) =>
                {
                    __builder3.OpenComponent<MudTooltip>(155);
                    // The tooltip text places SheriffKillCount and BlackGamesCount around a fixed
                    // word. Each is formatted with F0, so a count of 3 out of 17 prints as whole
                    // numbers with no decimals.
                    __builder3.AddComponentParameter(156, "Text", $"{context.Item.SheriffKillCount:F0} из {context.Item.BlackGamesCount:F0}");
                    __builder3.AddAttribute(157, "ChildContent", (RenderFragment)((__builder4) =>
                    {
                        // Because the link sits inside the tooltip's child content, hovering shows
                        // the counts and clicking still opens the search.
                        __builder4.OpenComponent<MudLink>(158);
                        __builder4.AddComponentParameter(159, "Class", "d-block");
                        __builder4.AddComponentParameter(160, "Target", "_blank");
                        // Here true lands in the sixth positional parameter, one slot after the
                        // first-blood link's flag, and null fills the fifth.
                        __builder4.AddComponentParameter(161, "Href", BuildSearchGamesUrl(context.Item.Player.PlayerId, null, 0, null, null, true));
                        __builder4.AddComponentParameter(162, "Underline", Underline.Hover);
                        __builder4.AddAttribute(163, "ChildContent", (RenderFragment)((__builder5) =>
                        {
                            __builder5.OpenComponent<MudText>(164);
                            __builder5.AddComponentParameter(165, "Class", GetCellColor(Statistics.Select(v => v.SheriffKillRate).ToList(), context.Item.SheriffKillRate, false));
                            __builder5.AddAttribute(166, "ChildContent", (RenderFragment)((__builder6) =>
                            {
                                __builder6.AddContent(167, $"{context.Item.SheriffKillRate:F2}%");
                            }));
                            __builder5.CloseComponent();
                        }));
                        __builder4.CloseComponent();
                    }));
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
            }
            // This and every following column render for all roles, after the role-specific ones.
            __builder2.OpenComponent<PropertyColumn<IndividualPlayerRoleStatisticsDto, double>>(168);
            __builder2.AddComponentParameter(169, "Property", (Expression<Func<IndividualPlayerRoleStatisticsDto, double>>)(v => v.GamesWithAddPointsRate));
            __builder2.AddComponentParameter(170, "Title", "Игр с допом");
            __builder2.AddComponentParameter(171, "Sortable", true);
            __builder2.AddComponentParameter(172, "AggregateDefinition", (AggregateDefinition<IndividualPlayerRoleStatisticsDto>)gamesWithAddPointsRateAggregation);
            __builder2.AddComponentParameter(173, "CellClass", "p-0");
            __builder2.AddAttribute(174, "CellTemplate", (RenderFragment<CellContext<IndividualPlayerRoleStatisticsDto>>)(context => (__builder3) =>
            {
                __builder3.OpenComponent<MudLink>(175);
                __builder3.AddComponentParameter(176, "Class", "d-block");
                __builder3.AddComponentParameter(177, "Target", "_blank");
                // These link arguments are identical to the average-bonus column's, so both cells
                // open the same search.
                __builder3.AddComponentParameter(178, "Href", BuildSearchGamesUrl(context.Item.Player.PlayerId, AddPointsFilterEnum.NotNull, 0.1));
                __builder3.AddComponentParameter(179, "Underline", Underline.Hover);
                __builder3.AddAttribute(180, "ChildContent", (RenderFragment)((__builder4) =>
                {
                    __builder4.OpenComponent<MudText>(181);
                    __builder4.AddComponentParameter(182, "Class", GetCellColor(Statistics.Select(v => v.GamesWithAddPointsRate).ToList(), context.Item.GamesWithAddPointsRate, false));
                    __builder4.AddAttribute(183, "ChildContent", (RenderFragment)((__builder5) =>
                    {
                        __builder5.AddContent(184, $"{context.Item.GamesWithAddPointsRate:F2}%");
                    }));
                    __builder4.CloseComponent();
                }));
                __builder3.CloseComponent();
            }
            ));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(185, "\n                    ");
            __builder2.OpenComponent<PropertyColumn<IndividualPlayerRoleStatisticsDto, double>>(186);
            __builder2.AddComponentParameter(187, "Property", (Expression<Func<IndividualPlayerRoleStatisticsDto, double>>)(v => v.GamesWithHighAddPointsRate));
            // The high add-points rate column uses a different filter value than NotNull.
            __builder2.AddComponentParameter(188, "Title", "Игр с выс. допом");
            __builder2.AddComponentParameter(189, "Sortable", true);
            __builder2.AddComponentParameter(190, "AggregateDefinition", (AggregateDefinition<IndividualPlayerRoleStatisticsDto>)gamesWithHighAddPointsRateAggregation);
            __builder2.AddComponentParameter(191, "CellClass", "p-0");
            __builder2.AddAttribute(192, "CellTemplate", (RenderFragment<CellContext<IndividualPlayerRoleStatisticsDto>>)(context => (__builder3) =>
            {
                __builder3.OpenComponent<MudLink>(193);
                __builder3.AddComponentParameter(194, "Class", "d-block");
                __builder3.AddComponentParameter(195, "Target", "_blank");
                // HighPositive is passed without the 0.1 argument that the NotNull links add.
                __builder3.AddComponentParameter(196, "Href", BuildSearchGamesUrl(context.Item.Player.PlayerId, AddPointsFilterEnum.HighPositive));
                __builder3.AddComponentParameter(197, "Underline", Underline.Hover);
                __builder3.AddAttribute(198, "ChildContent", (RenderFragment)((__builder4) =>
                {
                    __builder4.OpenComponent<MudText>(199);
                    __builder4.AddComponentParameter(200, "Class", GetCellColor(Statistics.Select(v => v.GamesWithHighAddPointsRate).ToList(), context.Item.GamesWithHighAddPointsRate, false));
                    __builder4.AddAttribute(201, "ChildContent", (RenderFragment)((__builder5) =>
                    {
                        __builder5.AddContent(202, $"{context.Item.GamesWithHighAddPointsRate:F2}%");
                    }));
                    __builder4.CloseComponent();
                }));
                __builder3.CloseComponent();
            }
            ));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(203, "\n                    ");
            __builder2.OpenComponent<PropertyColumn<IndividualPlayerRoleStatisticsDto, double>>(204);
            // The add-points-when-winning rate column pairs with the average bonus in won games.
            __builder2.AddComponentParameter(205, "Property", (Expression<Func<IndividualPlayerRoleStatisticsDto, double>>)(v => v.GamesWithAddPointsWinRate));
            __builder2.AddComponentParameter(206, "Title", "Игр с допом при победе");
            __builder2.AddComponentParameter(207, "Sortable", true);
            __builder2.AddComponentParameter(208, "AggregateDefinition", (AggregateDefinition<IndividualPlayerRoleStatisticsDto>)gamesWithAddPointsWinRateAggregation);
            __builder2.AddComponentParameter(209, "CellClass", "p-0");
            __builder2.AddAttribute(210, "CellTemplate", (RenderFragment<CellContext<IndividualPlayerRoleStatisticsDto>>)(context => (__builder3) =>
            {
                __builder3.OpenComponent<MudLink>(211);
                __builder3.AddComponentParameter(212, "Class", "d-block");
                __builder3.AddComponentParameter(213, "Target", "_blank");
                // This link is identical to the one in the average-bonus-won column.
                __builder3.AddComponentParameter(214, "Href", BuildSearchGamesUrl(context.Item.Player.PlayerId, AddPointsFilterEnum.NotNull, 0.1, gameWon: true));
                __builder3.AddComponentParameter(215, "Underline", Underline.Hover);
                __builder3.AddAttribute(216, "ChildContent", (RenderFragment)((__builder4) =>
                {
                    __builder4.OpenComponent<MudText>(217);
                    __builder4.AddComponentParameter(218, "Class", GetCellColor(Statistics.Select(v => v.GamesWithAddPointsWinRate).ToList(), context.Item.GamesWithAddPointsWinRate, false));
                    __builder4.AddAttribute(219, "ChildContent", (RenderFragment)((__builder5) =>
                    {
                        __builder5.AddContent(220, $"{context.Item.GamesWithAddPointsWinRate:F2}%");
                    }));
                    __builder4.CloseComponent();
                }));
                __builder3.CloseComponent();
            }
            ));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(221, "\n                    ");
            __builder2.OpenComponent<PropertyColumn<IndividualPlayerRoleStatisticsDto, double>>(222);
            // The add-points-when-losing rate column pairs with the average bonus in lost games
            // and shares its explicit gameWon: false.
            __builder2.AddComponentParameter(223, "Property", (Expression<Func<IndividualPlayerRoleStatisticsDto, double>>)(v => v.GamesWithAddPointsLostRate));
            __builder2.AddComponentParameter(224, "Title", "Игр с допом при поражении");
            __builder2.AddComponentParameter(225, "Sortable", true);
            __builder2.AddComponentParameter(226, "AggregateDefinition", (AggregateDefinition<IndividualPlayerRoleStatisticsDto>)gamesWithAddPointsLostRateAggregation);
            __builder2.AddComponentParameter(227, "CellClass", "p-0");
            __builder2.AddAttribute(228, "CellTemplate", (RenderFragment<CellContext<IndividualPlayerRoleStatisticsDto>>)(context => (__builder3) =>
            {
                __builder3.OpenComponent<MudLink>(229);
                __builder3.AddComponentParameter(230, "Class", "d-block");
                __builder3.AddComponentParameter(231, "Target", "_blank");
                __builder3.AddComponentParameter(232, "Href", BuildSearchGamesUrl(context.Item.Player.PlayerId, AddPointsFilterEnum.NotNull, 0.1, gameWon: false));
                __builder3.AddComponentParameter(233, "Underline", Underline.Hover);
                __builder3.AddAttribute(234, "ChildContent", (RenderFragment)((__builder4) =>
                {
                    __builder4.OpenComponent<MudText>(235);
                    __builder4.AddComponentParameter(236, "Class", GetCellColor(Statistics.Select(v => v.GamesWithAddPointsLostRate).ToList(), context.Item.GamesWithAddPointsLostRate, false));
                    __builder4.AddAttribute(237, "ChildContent", (RenderFragment)((__builder5) =>
                    {
                        __builder5.AddContent(238, $"{context.Item.GamesWithAddPointsLostRate:F2}%");
                    }));
                    __builder4.CloseComponent();
                }));
                __builder3.CloseComponent();
            }
            ));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(239, "\n                    ");
            __builder2.OpenComponent<PropertyColumn<IndividualPlayerRoleStatisticsDto, double>>(240);
            // The negative-points rate column links with the HasNegativePoints filter alone.
            __builder2.AddComponentParameter(241, "Property", (Expression<Func<IndividualPlayerRoleStatisticsDto, double>>)(v => v.GamesWithNegativePointsRate));
            __builder2.AddComponentParameter(242, "Title", "Игр с минусом");
            __builder2.AddComponentParameter(243, "Sortable", true);
            __builder2.AddComponentParameter(244, "AggregateDefinition", (AggregateDefinition<IndividualPlayerRoleStatisticsDto>)gamesWithNegativePointsRateAggregation);
            __builder2.AddComponentParameter(245, "CellClass", "p-0");
            __builder2.AddAttribute(246, "CellTemplate", (RenderFragment<CellContext<IndividualPlayerRoleStatisticsDto>>)(context => (__builder3) =>
            {
                __builder3.OpenComponent<MudLink>(247);
                __builder3.AddComponentParameter(248, "Class", "d-block");
                __builder3.AddComponentParameter(249, "Target", "_blank");
                __builder3.AddComponentParameter(250, "Href", BuildSearchGamesUrl(context.Item.Player.PlayerId, AddPointsFilterEnum.HasNegativePoints));
                __builder3.AddComponentParameter(251, "Underline", Underline.Hover);
                __builder3.AddAttribute(252, "ChildContent", (RenderFragment)((__builder4) =>
                {
                    __builder4.OpenComponent<MudText>(253);
                    // This is the only GetCellColor call whose third argument is true. Every other
                    // column passes false.
                    __builder4.AddComponentParameter(254, "Class", GetCellColor(Statistics.Select(v => v.GamesWithNegativePointsRate).ToList(), context.Item.GamesWithNegativePointsRate, true));
                    __builder4.AddAttribute(255, "ChildContent", (RenderFragment)((__builder5) =>
                    {
                        __builder5.AddContent(256, $"{context.Item.GamesWithNegativePointsRate:F2}%");
                    }));
                    __builder4.CloseComponent();
                }));
                __builder3.CloseComponent();
            }
            ));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(257, "\n                    ");
            __builder2.OpenComponent<PropertyColumn<IndividualPlayerRoleStatisticsDto, double>>(258);
            // The last column, the average negative bonus, is plain colored text with no link. It
            // passes false to GetCellColor, unlike the negative-points rate column before it.
            __builder2.AddComponentParameter(259, "Property", (Expression<Func<IndividualPlayerRoleStatisticsDto, double>>)(v => v.AverageNegativeBonus));
            __builder2.AddComponentParameter(260, "Title", "Ср. минус");
            __builder2.AddComponentParameter(261, "Sortable", true);
            __builder2.AddComponentParameter(262, "AggregateDefinition", (AggregateDefinition<IndividualPlayerRoleStatisticsDto>)averageNegativeBonusAggregation);
            __builder2.AddComponentParameter(263, "CellClass", "p-0");
            __builder2.AddAttribute(264, "CellTemplate", (RenderFragment<CellContext<IndividualPlayerRoleStatisticsDto>>)(context => (__builder3) =>
            {
                __builder3.OpenComponent<MudText>(265);
                __builder3.AddComponentParameter(266, "Class", GetCellColor(Statistics.Select(v => v.AverageNegativeBonus).ToList(), context.Item.AverageNegativeBonus, false));
                __builder3.AddAttribute(267, "ChildContent", (RenderFragment)((__builder4) =>
                {
                    __builder4.AddContent(268, $"{context.Item.AverageNegativeBonus:F2}");
                }));
                __builder3.CloseComponent();
            }
            ));
            __builder2.CloseComponent();
        }));
        // The footer fragment is the same for every role: centered italic body2 text.
        __builder.AddAttribute(269, "FooterContent", (RenderFragment)((__builder2) =>
        {
            __builder2.OpenComponent<MudText>(270);
            __builder2.AddComponentParameter(271, "Typo", Typo.body2);
            __builder2.AddComponentParameter(272, "Style", "font-style: italic;");
            __builder2.AddComponentParameter(273, "Align", Align.Center);
            __builder2.AddAttribute(274, "ChildContent", (RenderFragment)((__builder3) =>
            {
                // AddMarkupContent inserts its string as raw markup without encoding. Any angle
                // brackets added to this hint would be parsed as HTML. The surrounding newlines
                // and indentation collapse as ordinary HTML whitespace.
                __builder3.AddMarkupContent(275, "\n            Посмотреть игры по каждой метрике можно кликнув на значение в соответствующей колонке.\n        ");
            }));
            __builder2.CloseComponent();
        }));
        // This closes the table opened at the start of the method. Every OpenComponent must be
        // matched by a CloseComponent at the same nesting level, or the render tree is malformed.
        __builder.CloseComponent();
    }
}
