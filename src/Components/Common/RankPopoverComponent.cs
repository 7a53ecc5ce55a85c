/*
 * Renders a trigger button around the caller's content that opens a modal listing rank principle
 * lines, each styled by its line id and optionally showing up to three sample players. Opening and
 * closing go through ToggleAsync and CloseAsync, which flip IsOpen; the overlay and modal exist
 * only while it is true. Inside the modal, each player avatar toggles a small details popover.
 * ActivePlayerId is shared by the avatars, the text container and CloseAsync, and keeps at most
 * one popover open. Player lists come from RankRandomPlayers, keyed by the value
 * RankingHelper.TryGetRankPercentile derives from each line id.
 */
using CalnoLix.Models.DTOs.GlobalStatistics;
using CalnoLix.WebUI.Components.PlayerStatistics.New;
using CalnoLix.WebUI.Helpers;
using CalnoLix.WebUI.Pages;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace CalnoLix.WebUI.Components.Common;

/// <summary>
/// Displays a click-to-open modal with the full list of rank principle lines.
/// </summary>
public class RankPopoverComponent : BaseViewComponent
{
    /// <summary>
    /// Added to most HTML elements below so that scoped stylesheet selectors match; the avatar
    /// image and the initials fallback are written without it.
    /// </summary>
    private const string ScopeAttribute = "b-zt941illur";

    [Parameter]
    public string? Title { get; set; }

    [Parameter]
    public IReadOnlyList<RankingHelper.RankPrincipleLine>? Lines { get; set; }

    [Parameter]
    public string? ActiveLineId { get; set; }

    /// <summary>
    /// Applied to the modal root so border/glow colors follow the rank.
    /// </summary>
    [Parameter]
    public string? RankCssClass { get; set; }

    [Parameter]
    public Dictionary<GlobalStatisticsTopEnum, List<MafiaPlayerMetricInfoDto>>? RankRandomPlayers { get; set; }

    [Parameter]
    public string? TriggerClass { get; set; }

    [Parameter]
    public string? TriggerAriaLabel { get; set; }

    [Parameter]
    public string? MetricValueSuffix { get; set; }

    [Parameter]
    public bool? IsMetricValuePercent { get; set; }

    [Parameter]
    public string? MetricCountLabel { get; set; }

    [Parameter]
    public RenderFragment? ChildContent { get; set; }

    /// <summary>
    /// Controls whether the overlay and modal are rendered at all; closing removes both from the
    /// render tree.
    /// </summary>
    private bool IsOpen { get; set; } = false;
    /// <summary>
    /// Id of the single player whose details popover is open; null means none, so opening another
    /// player's popover closes the previous one.
    /// </summary>
    private int? ActivePlayerId { get; set; }
    private bool HasLines => Lines is { Count: > 0 };
    private string ResolvedTriggerAriaLabel =>
        !string.IsNullOrWhiteSpace(TriggerAriaLabel)
            ? TriggerAriaLabel
            : "Как рассчитывается ранг";

    /// <summary>
    /// Trims the caller's class and makes sure rank-trigger is present. For example, null gives
    /// rank-trigger and ' my-btn ' gives 'my-btn rank-trigger'. The check is an ordinal substring
    /// test, so a class such as rank-trigger-big also counts as present and is returned unchanged.
    /// </summary>
    private string ResolvedTriggerClass
    {
        get
        {
            var cssClass = string.IsNullOrWhiteSpace(TriggerClass) ? string.Empty : TriggerClass.Trim();
            if (string.IsNullOrWhiteSpace(cssClass))
            {
                return "rank-trigger";
            }

            return cssClass.Contains("rank-trigger", StringComparison.Ordinal)
                ? cssClass
                : $"{cssClass} rank-trigger";
        }
    }

    /// <summary>
    /// A blank value becomes empty, leaving the modal with only its base class.
    /// </summary>
    private string ResolvedRankCssClass =>
        !string.IsNullOrWhiteSpace(RankCssClass) ? RankCssClass : string.Empty;
    private string ResolvedMetricCountLabel =>
        !string.IsNullOrWhiteSpace(MetricCountLabel)
            ? MetricCountLabel.Trim()
            : "Игр";

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "rank-popover-root");
        builder.AddAttribute(2, ScopeAttribute);

        builder.OpenElement(3, "button");
        builder.AddAttribute(4, "type", "button");
        builder.AddAttribute(5, "class", ResolvedTriggerClass);
        // The trigger is always rendered, but ToggleAsync ignores clicks when there are no lines
        // to show.
        builder.AddAttribute(6, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ToggleAsync));
        builder.AddAttribute(7, "aria-label", ResolvedTriggerAriaLabel);
        builder.AddAttribute(8, ScopeAttribute);
        builder.AddContent(9, ChildContent);
        builder.CloseElement();

        if (IsOpen)
        {
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "rank-popover-overlay");
            // Clicking the overlay closes the modal and any open player popover.
            builder.AddAttribute(12, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CloseAsync));
            builder.AddAttribute(13, ScopeAttribute);
            builder.CloseElement();

            builder.AddMarkupContent(14, "\n        ");

            builder.OpenElement(15, "div");
            builder.AddAttribute(16, "class", "rank-popover-modal " + ResolvedRankCssClass);
            builder.AddAttribute(17, "role", "dialog");
            builder.AddAttribute(18, "aria-modal", "true");
            builder.AddAttribute(19, ScopeAttribute);

            builder.OpenElement(20, "div");
            builder.AddAttribute(21, "class", "rank-popover-modal-header");
            builder.AddAttribute(22, ScopeAttribute);

            builder.OpenElement(23, "div");
            builder.AddAttribute(24, "class", "rank-popover-modal-title");
            builder.AddAttribute(25, ScopeAttribute);
            builder.AddContent(26, Title);
            builder.CloseElement();

            builder.AddMarkupContent(27, "\n                ");

            builder.OpenElement(28, "button");
            builder.AddAttribute(29, "type", "button");
            builder.AddAttribute(30, "class", "rank-popover-modal-close");
            builder.AddAttribute(31, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CloseAsync));
            builder.AddAttribute(32, "aria-label", "Закрыть");
            builder.AddAttribute(33, ScopeAttribute);
            builder.AddMarkupContent(34, "×");
            builder.CloseElement();

            builder.CloseElement();

            builder.AddMarkupContent(35, "\n            ");

            builder.OpenElement(36, "div");
            builder.AddAttribute(37, "class", "rank-popover-modal-text");
            // Clicks inside the text area close the open player popover; clicks within an avatar
            // or its popover never reach here because their wrapper spans stop propagation.
            builder.AddAttribute(38, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ClosePlayerPopover));
            builder.AddAttribute(39, ScopeAttribute);

            builder.OpenElement(40, "div");
            builder.AddAttribute(41, "class", "rank-popover-lines");
            builder.AddAttribute(42, ScopeAttribute);

            if (Lines is not null)
            {
                foreach (var line in Lines)
                {
                    BuildLine(builder, line);
                }
            }

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        builder.CloseElement();
    }

    private void BuildLine(RenderTreeBuilder builder, RankingHelper.RankPrincipleLine line)
    {
        // A line is highlighted only when ActiveLineId is non-blank and matches the line's Id
        // exactly, case included.
        var isActive = !string.IsNullOrWhiteSpace(ActiveLineId) &&
                       string.Equals(line.Id, ActiveLineId, StringComparison.Ordinal);
        var rankCssClass = GetRankPopoverLineRankCssClass(line.Id);
        var lineCssClass = isActive
            ? "rank-popover-line " + rankCssClass + " rank-popover-line--active"
            : "rank-popover-line " + rankCssClass;
        var players = GetRankPlayers(line.Id);

        builder.OpenElement(43, "div");
        builder.AddAttribute(44, "class", lineCssClass);
        builder.AddAttribute(45, ScopeAttribute);

        builder.OpenElement(46, "div");
        builder.AddAttribute(47, "class", "rank-popover-line-text");
        builder.AddAttribute(48, ScopeAttribute);
        builder.AddContent(49, line.Text);
        builder.CloseElement();

        if (players.Count > 0)
        {
            builder.OpenElement(50, "div");
            builder.AddAttribute(51, "class", "rank-popover-line-players");
            builder.AddAttribute(52, ScopeAttribute);

            // At most the first three players of the matched list are shown, however many the
            // dictionary holds.
            foreach (var player in players.Take(3))
            {
                BuildPlayer(builder, player);
            }

            builder.CloseElement();
        }

        builder.CloseElement();
    }

    private void BuildPlayer(RenderTreeBuilder builder, MafiaPlayerMetricInfoDto player)
    {
        var playerName = string.IsNullOrWhiteSpace(player.Name) ? "Неизвестный игрок" : player.Name.Trim();
        var statisticsUrl = BuildPlayerStatisticsUrl(player);
        // Ties the avatar button's aria-controls to its popover through the player id.
        var popoverId = $"rank-popover-avatar-popover-{player.PlayerId}";
        var isPopoverOpen = ActivePlayerId.HasValue && ActivePlayerId.Value == player.PlayerId;
        var linkCssClass = isPopoverOpen
            ? "rank-popover-avatar-link rank-popover-avatar-link--open"
            : "rank-popover-avatar-link";

        builder.OpenElement(53, "span");
        builder.AddAttribute(54, "class", linkCssClass);
        // Stops the click from bubbling to the text container, whose handler would otherwise clear
        // ActivePlayerId right after the button set it.
        builder.AddEventStopPropagationAttribute(55, "onclick", true);
        builder.AddAttribute(56, ScopeAttribute);

        builder.OpenElement(57, "button");
        builder.AddAttribute(58, "type", "button");
        builder.AddAttribute(59, "class", "rank-popover-avatar-action");
        builder.AddAttribute(60, "aria-label", playerName);
        builder.AddAttribute(61, "aria-expanded", isPopoverOpen);
        builder.AddAttribute(62, "aria-controls", popoverId);
        // Each button captures its own player's id, so a click toggles only that player's popover.
        builder.AddAttribute(63, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => TogglePlayerPopover(player.PlayerId)));
        builder.AddAttribute(64, ScopeAttribute);
        builder.AddContent(65, RenderPlayerAvatar(player));
        builder.CloseElement();

        builder.AddMarkupContent(66, "\n                                                ");

        builder.OpenElement(67, "span");
        builder.AddAttribute(68, "class", "rank-popover-avatar-popover");
        builder.AddAttribute(69, "id", popoverId);
        builder.AddAttribute(70, "role", "tooltip");
        builder.AddAttribute(71, "aria-hidden", !isPopoverOpen);
        builder.AddEventStopPropagationAttribute(72, "onclick", true);
        builder.AddAttribute(73, ScopeAttribute);

        builder.OpenElement(74, "span");
        builder.AddAttribute(75, "class", "rank-popover-avatar-popover-name");
        builder.AddAttribute(76, ScopeAttribute);
        builder.AddContent(77, playerName);
        builder.CloseElement();

        if (player.MetricValue.HasValue)
        {
            builder.OpenElement(78, "span");
            builder.AddAttribute(79, "class", "rank-popover-avatar-popover-row");
            builder.AddAttribute(80, ScopeAttribute);
            // The label is raw markup, so the scope attribute is concatenated into the string by
            // hand rather than added through AddAttribute.
            builder.AddMarkupContent(81, "<span class=\"rank-popover-avatar-popover-label\" " + ScopeAttribute + ">Значение</span>\n                                                            ");
            builder.OpenElement(82, "span");
            builder.AddAttribute(83, "class", "rank-popover-avatar-popover-value");
            builder.AddAttribute(84, ScopeAttribute);
            builder.AddContent(85, FormatMetricValue(player.MetricValue));
            builder.CloseElement();
            builder.CloseElement();
        }

        if (player.MetricGamesCount.HasValue)
        {
            builder.OpenElement(86, "span");
            builder.AddAttribute(87, "class", "rank-popover-avatar-popover-row");
            builder.AddAttribute(88, ScopeAttribute);
            builder.OpenElement(89, "span");
            builder.AddAttribute(90, "class", "rank-popover-avatar-popover-label");
            builder.AddAttribute(91, ScopeAttribute);
            builder.AddContent(92, ResolvedMetricCountLabel);
            builder.CloseElement();
            builder.AddMarkupContent(93, "\n                                                            ");
            builder.OpenElement(94, "span");
            builder.AddAttribute(95, "class", "rank-popover-avatar-popover-value");
            builder.AddAttribute(96, ScopeAttribute);
            // Cast to object so the nullable count goes through the general content overload and
            // renders as its number.
            builder.AddContent(97, (object?)player.MetricGamesCount);
            builder.CloseElement();
            builder.CloseElement();
        }

        // The link appears only when a URL was built, which requires a positive player id.
        if (!string.IsNullOrWhiteSpace(statisticsUrl))
        {
            builder.OpenElement(98, "a");
            builder.AddAttribute(99, "href", statisticsUrl);
            builder.AddAttribute(100, "class", "rank-popover-avatar-popover-link");
            builder.AddAttribute(101, "target", "_blank");
            builder.AddAttribute(102, ScopeAttribute);
            builder.AddMarkupContent(103, "Открыть статистику");
            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseElement();
    }

    private async Task ToggleAsync()
    {
        // With no lines the trigger does nothing, so an empty modal never opens.
        if (!HasLines)
        {
            return;
        }

        // A click while open closes through CloseAsync so that the player popover is reset too.
        if (IsOpen)
        {
            await CloseAsync();
            return;
        }

        IsOpen = true;
        await InvokeAsync(StateHasChanged);
    }

    private async Task CloseAsync()
    {
        if (!IsOpen)
        {
            return;
        }

        IsOpen = false;
        // Clearing the player here means reopening the modal starts with all player popovers
        // closed.
        ActivePlayerId = null;
        await InvokeAsync(StateHasChanged);
    }

    /// <summary>
    /// Finds the players for a line in two steps: RankingHelper turns the line id into a
    /// GlobalStatisticsTopEnum key, then that key is looked up in RankRandomPlayers. A missing
    /// dictionary, an id with no key, or a key absent from the dictionary each yields an empty
    /// array, so the line renders its text without a players block.
    /// </summary>
    private IReadOnlyList<MafiaPlayerMetricInfoDto> GetRankPlayers(string lineId)
    {
        if (RankRandomPlayers is null)
        {
            return Array.Empty<MafiaPlayerMetricInfoDto>();
        }

        var percentile = RankingHelper.TryGetRankPercentile(lineId);
        if (percentile is null)
        {
            return Array.Empty<MafiaPlayerMetricInfoDto>();
        }

        if (RankRandomPlayers.TryGetValue(percentile.Value, out var players))
        {
            return players;
        }

        return Array.Empty<MafiaPlayerMetricInfoDto>();
    }

    /// <summary>
    /// Uses the first character of the trimmed name, upper-cased with invariant rules, so ' ivan'
    /// gives I; a null or blank name gives ?.
    /// </summary>
    private string GetPlayerInitials(MafiaPlayerMetricInfoDto player)
    {
        if (string.IsNullOrWhiteSpace(player.Name))
        {
            return "?";
        }

        return player.Name.Trim()[0].ToString().ToUpperInvariant();
    }

    /// <summary>
    /// Builds a separate fragment with its own sequence numbers. A null or empty avatar URL
    /// switches to the initials fallback, and a null name leaves the image's alt text empty.
    /// </summary>
    private RenderFragment RenderPlayerAvatar(MafiaPlayerMetricInfoDto player) => builder =>
    {
        if (!string.IsNullOrEmpty(player.AvatarUrl))
        {
            builder.OpenElement(0, "img");
            builder.AddAttribute(1, "src", player.AvatarUrl);
            builder.AddAttribute(2, "loading", "lazy");
            builder.AddAttribute(3, "class", "rank-popover-avatar-img");
            builder.AddAttribute(4, "alt", player.Name ?? string.Empty);
            builder.CloseElement();
        }
        else
        {
            builder.OpenElement(5, "span");
            builder.AddAttribute(6, "class", "rank-popover-avatar-fallback");
            builder.AddContent(7, GetPlayerInitials(player));
            builder.CloseElement();
        }
    };

    /// <summary>
    /// Percent values are multiplied by 100 before formatting with up to two decimals and no
    /// trailing zeros. With suffix %, 0.4567 gives 45.67%; without percent, 12.5 gives 12.5. The
    /// decimal separator follows the current culture. Only an explicit true scales; null and false
    /// do not.
    /// </summary>
    private string FormatMetricValue(double? metricValue)
    {
        if (metricValue is null)
        {
            return "—";
        }

        var normalized = IsMetricValuePercent == true
            ? metricValue.Value * 100d
            : metricValue.Value;
        var suffix = string.IsNullOrWhiteSpace(MetricValueSuffix) ? string.Empty : MetricValueSuffix;
        return $"{normalized:0.##}{suffix}";
    }

    /// <summary>
    /// A non-positive id clears the selection. Otherwise, clicking the open player closes it and
    /// clicking another switches to that one: with 7 open, 7 gives null and 9 gives 9.
    /// </summary>
    private void TogglePlayerPopover(int playerId)
    {
        if (playerId <= 0)
        {
            ActivePlayerId = null;
            return;
        }

        ActivePlayerId = ActivePlayerId == playerId ? null : playerId;
    }

    private void ClosePlayerPopover()
    {
        if (ActivePlayerId is not null)
        {
            ActivePlayerId = null;
        }
    }

    /// <summary>
    /// Returns null for a null player or a non-positive id, which suppresses the statistics link.
    /// Otherwise it passes the player's dates, its organization as a one-element collection when
    /// present, and the role statistics tab to PageRoutes.
    /// </summary>
    private string? BuildPlayerStatisticsUrl(MafiaPlayerMetricInfoDto player) =>
        player is null || player.PlayerId <= 0
            ? null
            : PageRoutes.BuildPlayerGeneralStatisticsUrl(
                playerId: player.PlayerId.ToString(),
                organizations: player.Organization is null ? null : [player.Organization.Value],
                dateFrom: player.DateFrom,
                dateTo: player.DateTo,
                tab: PlayerStatisticsTab.RoleStatistics);

    /// <summary>
    /// Maps each of the eight single-letter line ids to a matching rank CSS modifier; any other id,
    /// including lowercase letters, falls back to rank--unranked.
    /// </summary>
    private string GetRankPopoverLineRankCssClass(string lineId)
    {
        return lineId switch
        {
            "L" => "rank--l",
            "S" => "rank--s",
            "A" => "rank--a",
            "B" => "rank--b",
            "C" => "rank--c",
            "D" => "rank--d",
            "E" => "rank--e",
            "F" => "rank--f",
            _ => "rank--unranked"
        };
    }
}
