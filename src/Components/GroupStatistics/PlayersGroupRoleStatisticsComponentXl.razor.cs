/*
 * Renders a per-player role statistics table by passing the inherited Statistics and Loading
 * values to GroupStatisticsTable, with the columns and footer supplied as render fragments.
 * BuildColumns adds a name column, then a run of metric columns through AddColumn. Each metric
 * cell is built by ValueText, which picks a colour class by comparing the cell's value with that
 * metric across all rows, and is usually wrapped by ValueLink in a link to a game search. The Role
 * of the first row decides which role-specific columns appear.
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

public class PlayersGroupRoleStatisticsComponentXl : BaseGroupRoleStatisticsComponent
{
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        // Both fragment attributes need an explicit RenderFragment cast, because AddAttribute
        // takes object and a bare method group has no type to convert to.
        __builder.OpenComponent<GroupStatisticsTable<IndividualPlayerRoleStatisticsDto>>(0);
        __builder.AddComponentParameter(1, "Items", Statistics);
        __builder.AddComponentParameter(2, "Loading", Loading);
        __builder.AddAttribute(3, "Columns", (RenderFragment)BuildColumns);
        __builder.AddAttribute(4, "FooterContent", (RenderFragment)BuildFooter);
        __builder.CloseComponent();
    }

    private void BuildColumns(RenderTreeBuilder builder)
    {
        // The name column is added directly rather than through AddColumn because it has no
        // aggregate or cell template and is pinned left with StickyLeft. The expression cast gives
        // the lambda the concrete type that the Property parameter expects.
        builder.OpenComponent<PropertyColumn<IndividualPlayerRoleStatisticsDto, string>>(10);
        builder.AddComponentParameter(11, "Property", (Expression<Func<IndividualPlayerRoleStatisticsDto, string>>)(v => v.Player.Name));
        builder.AddComponentParameter(12, "Title", "Игрок");
        builder.AddComponentParameter(13, "Sortable", (bool?)true);
        builder.AddComponentParameter(14, "StickyLeft", true);
        builder.CloseComponent();

        // This column passes a null title, so its heading comes only from
        // BuildPlayerStrengthHeader. Its value is plain text with no search link.
        AddColumn(builder, 20, v => v.PlayerStrength, null, playerStrengthAggregation, "p-0",
            context => ValueText(v => v.PlayerStrength, context.Item.PlayerStrength, $"{context.Item.PlayerStrength:F2}"),
            BuildPlayerStrengthHeader);

        AddColumn(builder, 30, v => v.GamesCount, "Игр", gamesCountAggregation, null,
            context => ValueLink(
                BuildSearchGamesUrl(context.Item.Player.PlayerId),
                ValueText(v => v.GamesCount, context.Item.GamesCount, $"{context.Item.GamesCount}")));

        // The arguments after the player id are passed to the inherited BuildSearchGamesUrl. Each
        // column supplies the combination that matches its metric, so the link opens the games
        // behind that value.
        AddColumn(builder, 40, v => v.WinRate, "Винрейт", winRateAggregation, null,
            context => ValueLink(
                BuildSearchGamesUrl(context.Item.Player.PlayerId, null, 0, true),
                ValueText(v => v.WinRate, context.Item.WinRate, $"{context.Item.WinRate:F2}%")));

        AddColumn(builder, 50, v => v.AverageBonus, "Средний доп", averageBonusAggregation, "p-0",
            context => ValueLink(
                BuildSearchGamesUrl(context.Item.Player.PlayerId, AddPointsFilterEnum.HavePoints, 0.1),
                ValueText(v => v.AverageBonus, context.Item.AverageBonus, $"{context.Item.AverageBonus:F2}")));

        AddColumn(builder, 60, v => v.AverageBonusWon, "Средний доп из победившей", averageBonusWonAggregation, "p-0",
            context => ValueLink(
                BuildSearchGamesUrl(context.Item.Player.PlayerId, AddPointsFilterEnum.HavePoints, 0.1, true),
                ValueText(v => v.AverageBonusWon, context.Item.AverageBonusWon, $"{context.Item.AverageBonusWon:F2}")));

        AddColumn(builder, 70, v => v.AverageBonusLost, "Средний доп из проигравшей", averageBonusLostAggregation, "p-0",
            context => ValueLink(
                BuildSearchGamesUrl(context.Item.Player.PlayerId, AddPointsFilterEnum.HavePoints, 0.1, false),
                ValueText(v => v.AverageBonusLost, context.Item.AverageBonusLost, $"{context.Item.AverageBonusLost:F2}")));

        // The role is read from the first row only, so the rows are expected to share one role.
        // For an empty Statistics the role is null, both checks below pass, and every optional
        // column is rendered.
        var role = Statistics.FirstOrDefault()?.Role;

        // For example, when the role is Don, sequences 80 and 90 are skipped and the next column
        // still uses its own fixed sequence of 100.
        if (role != MafiaRolesEnum.MafBlack && role != MafiaRolesEnum.Don)
        {
            AddColumn(builder, 80, v => v.FirstBloodRate, "ПУ", firstBloodRateAggregation, "p-0",
                context => ValueLink(
                    BuildSearchGamesUrl(context.Item.Player.PlayerId, null, 0, null, true),
                    ValueText(v => v.FirstBloodRate, context.Item.FirstBloodRate, $"{context.Item.FirstBloodRate:F2}%")));

            AddColumn(builder, 90, v => v.LxRate, "Средний ЛХ", lxRateAggregation, "p-0",
                context => ValueText(v => v.LxRate, context.Item.LxRate, $"{context.Item.LxRate:F2}"));
        }

        // Citizen and Sheriff rows omit this column. Every other role, and null, keeps it.
        if (role != MafiaRolesEnum.Citizen && role != MafiaRolesEnum.Sheriff)
        {
            // This cell template returns a fragment that wraps the link in a tooltip. The tooltip
            // shows the raw counts formatted with F0. Its sequence numbers restart at 0 because a
            // nested fragment has its own sequence space.
            AddColumn(builder, 100, v => v.SheriffKillRate, "Шер ПУ", sheriffKilledRateAggregation, "p-0",
                context => tooltipBuilder =>
                {
                    tooltipBuilder.OpenComponent<MudTooltip>(0);
                    tooltipBuilder.AddComponentParameter(1, "Text", $"{context.Item.SheriffKillCount:F0} из {context.Item.BlackGamesCount:F0}");
                    tooltipBuilder.AddAttribute(2, "ChildContent", ValueLink(
                        BuildSearchGamesUrl(context.Item.Player.PlayerId, null, 0, null, null, true),
                        ValueText(v => v.SheriffKillRate, context.Item.SheriffKillRate, $"{context.Item.SheriffKillRate:F2}%")));
                    tooltipBuilder.CloseComponent();
                });
        }

        AddColumn(builder, 110, v => v.GamesWithAddPointsRate, "Игр с допом", gamesWithAddPointsRateAggregation, "p-0",
            context => ValueLink(
                BuildSearchGamesUrl(context.Item.Player.PlayerId, AddPointsFilterEnum.HavePoints, 0.1),
                ValueText(v => v.GamesWithAddPointsRate, context.Item.GamesWithAddPointsRate, $"{context.Item.GamesWithAddPointsRate:F2}%")));

        AddColumn(builder, 120, v => v.GamesWithHighAddPointsRate, "Игр с высоким допом", gamesWithHighAddPointsRateAggregation, "p-0",
            context => ValueLink(
                BuildSearchGamesUrl(context.Item.Player.PlayerId, AddPointsFilterEnum.HaveHighPoints),
                ValueText(v => v.GamesWithHighAddPointsRate, context.Item.GamesWithHighAddPointsRate, $"{context.Item.GamesWithHighAddPointsRate:F2}%")));

        AddColumn(builder, 130, v => v.GamesWithAddPointsWinRate, "Игр с допом при победе", gamesWithAddPointsWinRateAggregation, "p-0",
            context => ValueLink(
                BuildSearchGamesUrl(context.Item.Player.PlayerId, AddPointsFilterEnum.HavePoints, 0.1, true),
                ValueText(v => v.GamesWithAddPointsWinRate, context.Item.GamesWithAddPointsWinRate, $"{context.Item.GamesWithAddPointsWinRate:F2}%")));

        AddColumn(builder, 140, v => v.GamesWithAddPointsLostRate, "Игр с допом при поражении", gamesWithAddPointsLostRateAggregation, "p-0",
            context => ValueLink(
                BuildSearchGamesUrl(context.Item.Player.PlayerId, AddPointsFilterEnum.HavePoints, 0.1, false),
                ValueText(v => v.GamesWithAddPointsLostRate, context.Item.GamesWithAddPointsLostRate, $"{context.Item.GamesWithAddPointsLostRate:F2}%")));

        // This is the only cell that calls ValueText with inverted set to true.
        AddColumn(builder, 150, v => v.GamesWithNegativePointsRate, "Игр с минусом", gamesWithNegativePointsRateAggregation, "p-0",
            context => ValueLink(
                BuildSearchGamesUrl(context.Item.Player.PlayerId, AddPointsFilterEnum.HaveNegative),
                ValueText(v => v.GamesWithNegativePointsRate, context.Item.GamesWithNegativePointsRate, $"{context.Item.GamesWithNegativePointsRate:F2}%", true)));

        AddColumn(builder, 160, v => v.AverageNegativeBonus, "Средний минус", averageNegativeBonusAggregation, "p-0",
            context => ValueText(v => v.AverageNegativeBonus, context.Item.AverageNegativeBonus, $"{context.Item.AverageNegativeBonus:F2}"));
    }

    /// <summary>
    /// Each call uses sequence numbers from sequence to sequence+7, which is why callers step by
    /// 10. Optional parameters are skipped without renumbering the rest, so each attribute keeps a
    /// fixed sequence number, which the renderer's diff depends on. The generic TProperty lets int
    /// and double properties share one helper.
    /// </summary>
    private static void AddColumn<TProperty>(
        RenderTreeBuilder builder,
        int sequence,
        Expression<Func<IndividualPlayerRoleStatisticsDto, TProperty>> property,
        string? title,
        AggregateDefinition<IndividualPlayerRoleStatisticsDto> aggregation,
        string? cellClass,
        RenderFragment<CellContext<IndividualPlayerRoleStatisticsDto>> cellTemplate,
        RenderFragment<HeaderContext<IndividualPlayerRoleStatisticsDto>>? headerTemplate = null)
    {
        builder.OpenComponent<PropertyColumn<IndividualPlayerRoleStatisticsDto, TProperty>>(sequence);
        builder.AddComponentParameter(sequence + 1, "Property", property);
        if (title != null)
        {
            builder.AddComponentParameter(sequence + 2, "Title", title);
        }
        // Sortable is boxed as bool? so the value matches the nullable type of the column's
        // parameter.
        builder.AddComponentParameter(sequence + 3, "Sortable", (bool?)true);
        builder.AddComponentParameter(sequence + 4, "AggregateDefinition", aggregation);
        if (cellClass != null)
        {
            builder.AddComponentParameter(sequence + 5, "CellClass", cellClass);
        }
        if (headerTemplate != null)
        {
            builder.AddAttribute(sequence + 6, "HeaderTemplate", headerTemplate);
        }
        builder.AddAttribute(sequence + 7, "CellTemplate", cellTemplate);
        builder.CloseComponent();
    }

    /// <summary>
    /// Replaces the text heading with a sigma glyph. The tooltip carries the description above the
    /// column.
    /// </summary>
    private RenderFragment BuildPlayerStrengthHeader(HeaderContext<IndividualPlayerRoleStatisticsDto> context) => builder =>
    {
        builder.OpenComponent<MudTooltip>(0);
        builder.AddComponentParameter(1, "Text", "Взвешенная сумма всех метрик. Условная сила игрока.");
        builder.AddComponentParameter(2, "Placement", Placement.Top);
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(textBuilder =>
        {
            textBuilder.OpenComponent<MudText>(4);
            // AddMarkupContent is used so that the HTML entity renders as a symbol instead of
            // literal text.
            textBuilder.AddAttribute(5, "ChildContent", (RenderFragment)(contentBuilder => contentBuilder.AddMarkupContent(6, "&Sigma;")));
            textBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    };

    /// <summary>
    /// The colour class is computed by projecting the selector over every row and passing that full
    /// list, this cell's value and the inverted flag to the inherited GetCellColor. With 20 rows,
    /// each cell builds a 20-item list on every render. Integer properties such as GamesCount reach
    /// this method through an implicit conversion to double inside the selector.
    /// </summary>
    private RenderFragment ValueText(Func<IndividualPlayerRoleStatisticsDto, double> selector, double value, string text, bool inverted = false) => builder =>
    {
        builder.OpenComponent<MudText>(0);
        // The selector and the value must refer to the same property, or the cell would be
        // compared against the wrong column.
        builder.AddComponentParameter(1, "Class", GetCellColor(Statistics.Select(selector).ToList(), value, inverted));
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(contentBuilder => contentBuilder.AddContent(3, text)));
        builder.CloseComponent();
    };

    /// <summary>
    /// The link opens in a new tab, and the d-block class makes it render as a block element.
    /// </summary>
    private static RenderFragment ValueLink(string href, RenderFragment content) => builder =>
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
    /// Static footer text that tells users the values can be clicked. It reads no component state,
    /// so it is declared static.
    /// </summary>
    private static void BuildFooter(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudText>(0);
        builder.AddComponentParameter(1, "Typo", Typo.body2);
        builder.AddComponentParameter(2, "Style", "font-style: italic;");
        builder.AddComponentParameter(3, "Align", Align.Center);
        builder.AddAttribute(4, "ChildContent", (RenderFragment)(contentBuilder =>
            contentBuilder.AddMarkupContent(5, "Посмотреть игры по каждой метрике можно кликнув на значение в соответствующей колонке.")));
        builder.CloseComponent();
    }
}
