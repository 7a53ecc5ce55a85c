/*
 * Renders a sortable, aggregated table of per-player statistics for one role by building the
 * Blazor render tree in code. BuildRenderTree passes the inherited Statistics and Loading values
 * to a GroupStatisticsTable, along with a column fragment and a fixed footer. BuildColumns adds
 * the name column directly and each metric column through AddColumn, which places every column in
 * its own region. Most metric cells nest ColoredText inside SearchLink, and one also inside
 * WithTooltip, so the value is colored against the whole list and opens a game search in a new
 * tab. The role of the first row decides which role-specific columns appear.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using CalnoLix.Models;
using CalnoLix.Models.DTOs.PlayerStatistics;
using CalnoLix.Models.Queries;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace CalnoLix.WebUI.Components.GroupStatistics;

public class PlayersGroupRoleStatisticsComponentLg : BaseGroupRoleStatisticsComponent
{
    /// <summary>
    /// Header for the strength column: a Σ symbol with a tooltip placed above it. The lambda
    /// ignores its header context, so this one static fragment serves every render and every
    /// instance.
    /// </summary>
    private static readonly RenderFragment<HeaderContext<IndividualPlayerRoleStatisticsDto>> PlayerStrengthHeader = _ => builder =>
    {
        builder.OpenComponent<MudTooltip>(0);
        builder.AddComponentParameter(1, "Text", "Взвешенная сумма всех метрик. Условная сила игрока.");
        builder.AddComponentParameter(2, "Placement", Placement.Top);
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(tooltipBuilder =>
        {
            tooltipBuilder.OpenComponent<MudText>(0);
            tooltipBuilder.AddAttribute(1, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(0, "Σ")));
            tooltipBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    };

    /// <summary>
    /// Centered italic footer telling users that clicking a value in a column opens the games for
    /// that metric. It is static, so it is built once and shared.
    /// </summary>
    private static readonly RenderFragment FooterContent = builder =>
    {
        builder.OpenComponent<MudText>(0);
        builder.AddComponentParameter(1, "Typo", Typo.body2);
        builder.AddComponentParameter(2, "Style", "font-style: italic;");
        builder.AddComponentParameter(3, "Align", Align.Center);
        builder.AddAttribute(4, "ChildContent", (RenderFragment)(textBuilder =>
            textBuilder.AddContent(0, "Посмотреть игры по каждой метрике можно кликнув на значение в соответствующей колонке.")));
        builder.CloseComponent();
    };

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<GroupStatisticsTable<IndividualPlayerRoleStatisticsDto>>(0);
        builder.AddComponentParameter(1, "Items", Statistics);
        builder.AddComponentParameter(2, "Loading", Loading);
        // BuildColumns is handed over as a delegate rather than run here, so it reads Statistics
        // only when the table renders its columns.
        builder.AddAttribute(3, "Columns", (RenderFragment)BuildColumns);
        builder.AddAttribute(4, "FooterContent", FooterContent);
        builder.CloseComponent();
    }

    private void BuildColumns(RenderTreeBuilder builder)
    {
        // The name column has no aggregate and no coloring. StickyLeft keeps it in view while the
        // many metric columns scroll sideways.
        builder.OpenComponent<PropertyColumn<IndividualPlayerRoleStatisticsDto, string>>(0);
        builder.AddComponentParameter(1, "Property", (Expression<Func<IndividualPlayerRoleStatisticsDto, string>>)(v => v.Player.Name));
        builder.AddComponentParameter(2, "Title", "Игрок");
        builder.AddComponentParameter(3, "Sortable", (bool?)true);
        builder.AddComponentParameter(4, "StickyLeft", true);
        builder.AddComponentParameter(5, "CellClass", "p-0");
        builder.CloseComponent();

        // Outer sequence numbers step by 10 and each opens a region in AddColumn. The inner 0–7
        // can therefore repeat per column, and skipped conditional columns do not shift the
        // others. The title is null because PlayerStrengthHeader supplies the header, and this
        // cell has no search link.
        AddColumn(builder, 10, v => v.PlayerStrength, null, playerStrengthAggregation,
            context => ColoredText(v => v.PlayerStrength, context.Item.PlayerStrength, $"{context.Item.PlayerStrength:F2}"),
            PlayerStrengthHeader);

        // The games-count and win-rate links call BuildSearchGamesUrl with the same arguments
        // except the fourth, which is null here and true for win rate.
        AddColumn(builder, 20, v => v.GamesCount, "Игр", gamesCountAggregation,
            context => SearchLink(BuildSearchGamesUrl(context.Item.Player.PlayerId, null, 0, null, null, null),
                ColoredText(v => v.GamesCount, context.Item.GamesCount, $"{context.Item.GamesCount}")));

        AddColumn(builder, 30, v => v.WinRate, "Винрейт", winRateAggregation,
            context => SearchLink(BuildSearchGamesUrl(context.Item.Player.PlayerId, null, 0, true, null, null),
                ColoredText(v => v.WinRate, context.Item.WinRate, $"{context.Item.WinRate:F2}%")));

        // All three bonus links use AddPointsFilterEnum.NonZero with 0.1; the won and lost
        // variants differ only by true or false in the fourth argument.
        AddColumn(builder, 40, v => v.AverageBonus, "Ср. доп", averageBonusAggregation,
            context => SearchLink(BuildSearchGamesUrl(context.Item.Player.PlayerId, AddPointsFilterEnum.NonZero, 0.1, null, null, null),
                ColoredText(v => v.AverageBonus, context.Item.AverageBonus, $"{context.Item.AverageBonus:F2}")));

        AddColumn(builder, 50, v => v.AverageBonusWon, "Ср. доп побед.", averageBonusWonAggregation,
            context => SearchLink(BuildSearchGamesUrl(context.Item.Player.PlayerId, AddPointsFilterEnum.NonZero, 0.1, true, null, null),
                ColoredText(v => v.AverageBonusWon, context.Item.AverageBonusWon, $"{context.Item.AverageBonusWon:F2}")));

        AddColumn(builder, 60, v => v.AverageBonusLost, "Ср. доп проигр.", averageBonusLostAggregation,
            context => SearchLink(BuildSearchGamesUrl(context.Item.Player.PlayerId, AddPointsFilterEnum.NonZero, 0.1, false, null, null),
                ColoredText(v => v.AverageBonusLost, context.Item.AverageBonusLost, $"{context.Item.AverageBonusLost:F2}")));

        // The first row's role decides the extra columns for the whole table, so Statistics must
        // hold at least one row when columns are built. The first-blood and LX columns are left
        // out for Civilian and Sheriff.
        if (Statistics[0].Role is not (MafiaRolesEnum.Civilian or MafiaRolesEnum.Sheriff))
        {
            AddColumn(builder, 70, v => v.FirstBloodRate, "ПУ", firstBloodRateAggregation,
                context => SearchLink(BuildSearchGamesUrl(context.Item.Player.PlayerId, null, 0, null, true, null),
                    ColoredText(v => v.FirstBloodRate, context.Item.FirstBloodRate, $"{context.Item.FirstBloodRate:F2}%")));

            AddColumn(builder, 80, v => v.LxRate, "Ср. ЛХ", lxRateAggregation,
                context => ColoredText(v => v.LxRate, context.Item.LxRate, $"{context.Item.LxRate:F2}"));
        }

        // The sheriff-kill column is left out for Black and Don. Its tooltip shows raw counts with
        // F0, so 3 kills in 12 black games reads "3 из 12", while the cell shows the percentage.
        if (Statistics[0].Role is not (MafiaRolesEnum.Black or MafiaRolesEnum.Don))
        {
            AddColumn(builder, 90, v => v.SheriffKillRate, "Шер ПУ", sheriffKilledRateAggregation,
                context => WithTooltip($"{context.Item.SheriffKillCount:F0} из {context.Item.BlackGamesCount:F0}",
                    SearchLink(BuildSearchGamesUrl(context.Item.Player.PlayerId, null, 0, null, null, true),
                        ColoredText(v => v.SheriffKillRate, context.Item.SheriffKillRate, $"{context.Item.SheriffKillRate:F2}%"))));
        }

        AddColumn(builder, 100, v => v.GamesWithAddPointsRate, "Игр с допом", gamesWithAddPointsRateAggregation,
            context => SearchLink(BuildSearchGamesUrl(context.Item.Player.PlayerId, AddPointsFilterEnum.NonZero, 0.1, null, null, null),
                ColoredText(v => v.GamesWithAddPointsRate, context.Item.GamesWithAddPointsRate, $"{context.Item.GamesWithAddPointsRate:F2}%")));

        // Unlike the other add-point columns, this one uses the High filter with a threshold of 0
        // rather than NonZero with 0.1.
        AddColumn(builder, 110, v => v.GamesWithHighAddPointsRate, "Игр с выс. допом", gamesWithHighAddPointsRateAggregation,
            context => SearchLink(BuildSearchGamesUrl(context.Item.Player.PlayerId, AddPointsFilterEnum.High, 0, null, null, null),
                ColoredText(v => v.GamesWithHighAddPointsRate, context.Item.GamesWithHighAddPointsRate, $"{context.Item.GamesWithHighAddPointsRate:F2}%")));

        AddColumn(builder, 120, v => v.GamesWithAddPointsWinRate, "Игр с допом при победе", gamesWithAddPointsWinRateAggregation,
            context => SearchLink(BuildSearchGamesUrl(context.Item.Player.PlayerId, AddPointsFilterEnum.NonZero, 0.1, true, null, null),
                ColoredText(v => v.GamesWithAddPointsWinRate, context.Item.GamesWithAddPointsWinRate, $"{context.Item.GamesWithAddPointsWinRate:F2}%")));

        AddColumn(builder, 130, v => v.GamesWithAddPointsLostRate, "Игр с допом при поражении", gamesWithAddPointsLostRateAggregation,
            context => SearchLink(BuildSearchGamesUrl(context.Item.Player.PlayerId, AddPointsFilterEnum.NonZero, 0.1, false, null, null),
                ColoredText(v => v.GamesWithAddPointsLostRate, context.Item.GamesWithAddPointsLostRate, $"{context.Item.GamesWithAddPointsLostRate:F2}%")));

        // This is the only ColoredText call that passes true for isReverse. It also uses the Low
        // filter with a threshold of 0.
        AddColumn(builder, 140, v => v.GamesWithNegativePointsRate, "Игр с минусом", gamesWithNegativePointsRateAggregation,
            context => SearchLink(BuildSearchGamesUrl(context.Item.Player.PlayerId, AddPointsFilterEnum.Low, 0, null, null, null),
                ColoredText(v => v.GamesWithNegativePointsRate, context.Item.GamesWithNegativePointsRate, $"{context.Item.GamesWithNegativePointsRate:F2}%", true)));

        // Like strength and LX, the average negative bonus is shown colored but without a search
        // link.
        AddColumn(builder, 150, v => v.AverageNegativeBonus, "Ср. минус", averageNegativeBonusAggregation,
            context => ColoredText(v => v.AverageNegativeBonus, context.Item.AverageNegativeBonus, $"{context.Item.AverageNegativeBonus:F2}"));
    }

    /// <summary>
    /// Adds one sortable, aggregated metric column whose cells have no padding. The property
    /// expression drives sorting and aggregation, while cellTemplate alone decides what the cell
    /// shows.
    /// </summary>
    private static void AddColumn<TValue>(
        RenderTreeBuilder builder,
        int sequence,
        Expression<Func<IndividualPlayerRoleStatisticsDto, TValue>> property,
        string? title,
        AggregateDefinition<IndividualPlayerRoleStatisticsDto> aggregate,
        RenderFragment<CellContext<IndividualPlayerRoleStatisticsDto>> cellTemplate,
        RenderFragment<HeaderContext<IndividualPlayerRoleStatisticsDto>>? headerTemplate = null)
    {
        // The region scopes the fixed inner sequence numbers below, so every column can reuse 1–7
        // without clashing in the diff.
        builder.OpenRegion(sequence);
        builder.OpenComponent<PropertyColumn<IndividualPlayerRoleStatisticsDto, TValue>>(0);
        builder.AddComponentParameter(1, "Property", property);
        // When title is null, Title is not set at all rather than set to null; only the strength
        // column takes this path.
        if (title != null)
        {
            builder.AddComponentParameter(2, "Title", title);
        }
        builder.AddComponentParameter(3, "Sortable", (bool?)true);
        builder.AddComponentParameter(4, "AggregateDefinition", aggregate);
        builder.AddComponentParameter(5, "CellClass", "p-0");
        // Only the strength column passes a header template.
        if (headerTemplate != null)
        {
            builder.AddAttribute(6, "HeaderTemplate", headerTemplate);
        }
        builder.AddAttribute(7, "CellTemplate", cellTemplate);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Each cell projects every row of Statistics through selector into a new list and hands it,
    /// with this cell's value, to GetCellColor, which picks the CSS class. For example, 20 rows
    /// across 14 colored columns build 280 lists of 20 values each render. The selector is a plain
    /// Func, separate from the column's Expression.
    /// </summary>
    private RenderFragment ColoredText(Func<IndividualPlayerRoleStatisticsDto, double> selector, double value, string text, bool isReverse = false) => builder =>
    {
        builder.OpenComponent<MudText>(0);
        builder.AddComponentParameter(1, "Class", GetCellColor(Statistics.Select(selector).ToList(), value, isReverse));
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(0, text)));
        builder.CloseComponent();
    };

    /// <summary>
    /// Wraps content in a link that opens href in a new tab. The link is underlined only on hover,
    /// and d-block makes it fill the cell so the whole cell is clickable.
    /// </summary>
    private static RenderFragment SearchLink(string href, RenderFragment content) => builder =>
    {
        builder.OpenComponent<MudLink>(0);
        builder.AddComponentParameter(1, "Class", "d-block");
        builder.AddComponentParameter(2, "Target", "_blank");
        builder.AddComponentParameter(3, "Href", href);
        builder.AddComponentParameter(4, "Underline", Underline.Hover);
        builder.AddAttribute(5, "ChildContent", content);
        builder.CloseComponent();
    };

    /// <summary>
    /// Wraps content in a tooltip with MudTooltip's default placement, unlike the header tooltip,
    /// which sets Top.
    /// </summary>
    private static RenderFragment WithTooltip(string text, RenderFragment content) => builder =>
    {
        builder.OpenComponent<MudTooltip>(0);
        builder.AddComponentParameter(1, "Text", text);
        builder.AddAttribute(2, "ChildContent", content);
        builder.CloseComponent();
    };
}
