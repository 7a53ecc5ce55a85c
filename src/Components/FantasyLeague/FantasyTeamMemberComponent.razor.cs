/*
 * Renders one fantasy-team member as a hand-built render tree: a loading skeleton while Member is
 * null, otherwise a profile made of a headline (avatar popover with multiplier badge, name, rank
 * title, total points and artifact tags), a grid of stat cards with tooltips, and a tournament
 * activity log. The numbers shown are read from Member and formatted here. The rank coefficient
 * comes from FantasyLeagueSettings.GetRankCoef, using SlotMultipliers or the default set. The
 * component keeps no state of its own: the parent decides which log popover is open through
 * OpenedLog, and clicks only raise OpenLogRequested, CloseLogRequested or the edit callbacks.
 */
#nullable disable
#pragma warning disable BL0007

using CalnoLix.Models.DTOs.Fantasy;
using CalnoLix.WebUI.Components.FantasyLeague.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using System.Globalization;

namespace CalnoLix.WebUI.Components.FantasyLeague;

/// <summary>
/// Overrides BuildRenderTree directly instead of using Razor markup, so each element, component and
/// attribute below carries a literal sequence number. Blazor's diff matches frames across renders
/// by these numbers, so keep them constant per call site and unique within one builder rather than
/// computing them.
/// </summary>
public class FantasyTeamMemberComponent : ComponentBase
{
    [Parameter]
    public TeamMemberDisplayItem? Member { get; set; }

    /// <summary>
    /// Marks the log whose popover is open. IsPopoverOpen compares it by reference, so the parent
    /// must pass back the very instance raised by OpenLogRequested (an item of Member.Logs), not an
    /// equal copy. Null means no popover is open.
    /// </summary>
    [Parameter]
    public PlayerTournamentLogItem? OpenedLog { get; set; }

    /// <summary>
    /// Raised with the clicked log when its entry is clicked while closed. The popover opens only
    /// once the parent feeds that same log back through OpenedLog.
    /// </summary>
    [Parameter]
    public EventCallback<PlayerTournamentLogItem?> OpenLogRequested { get; set; }

    /// <summary>
    /// Raised both by clicking an entry whose popover is already open and by the popover's close
    /// button. The component never clears OpenedLog itself.
    /// </summary>
    [Parameter]
    public EventCallback CloseLogRequested { get; set; }

    /// <summary>
    /// Optional multipliers passed to GetRankCoef together with the card rank. When null,
    /// GetMultipliers falls back to FantasyLeagueSettings.DefaultSlotMultipliers.
    /// </summary>
    [Parameter]
    public decimal[]? SlotMultipliers { get; set; }

    /// <summary>
    /// Controls the edit overlay on the avatar, the editable styling on artifact tags, the
    /// empty-artifact hint, and whether the popover edit callbacks are wired at all (see
    /// CreateEditCallback).
    /// </summary>
    [Parameter]
    public bool IsEditable { get; set; }

    /// <summary>
    /// Receives the current Member when the avatar popover's edit button is used. It is raised only
    /// through HandlePlayerClickAsync.
    /// </summary>
    [Parameter]
    public EventCallback<TeamMemberDisplayItem?> OnPlayerEditRequested { get; set; }

    [Parameter]
    public EventCallback<TeamMemberDisplayItem?> OnArtifactEditRequested { get; set; }

    /// <summary>
    /// Resolved on every call with no caching, so a new SlotMultipliers value takes effect on the
    /// next render.
    /// </summary>
    private decimal[] GetMultipliers() => SlotMultipliers ?? FantasyLeagueSettings.DefaultSlotMultipliers;

	/// <summary>
	/// The checks run at click time, so a click that arrives after the parent turned IsEditable off
	/// or cleared Member is ignored. HasDelegate skips the call when the parent bound nothing.
	/// </summary>
	private async Task HandlePlayerClickAsync()
	{
		if (!IsEditable || Member is null)
			return;

		if (OnPlayerEditRequested.HasDelegate)
			await OnPlayerEditRequested.InvokeAsync(Member);
	}

	/// <summary>
	/// Uses the same guard as HandlePlayerClickAsync. It serves every artifact tag's edit button
	/// and the empty-artifact hint alike, and it passes Member rather than a particular artifact,
	/// so the parent can't tell which tag was clicked.
	/// </summary>
	private async Task HandleArtifactClickAsync()
	{
		if (!IsEditable || Member is null)
			return;

		if (OnArtifactEditRequested.HasDelegate)
			await OnArtifactEditRequested.InvokeAsync(Member);
	}

    /// <summary>
    /// Works as a toggle. A click on the entry whose popover is already open asks the parent to
    /// close it. Any other click asks to open this log, which replaces the one already open because
    /// OpenedLog holds a single item.
    /// </summary>
    private async Task OpenLogPopoverAsync(PlayerTournamentLogItem log)
    {
        if (IsPopoverOpen(log))
        {
            await CloseLogRequested.InvokeAsync();
            return;
        }

        await OpenLogRequested.InvokeAsync(log);
    }

    private async Task CloseLogPopoverAsync()
    {
        await CloseLogRequested.InvokeAsync();
    }

    /// <summary>
    /// Null-safe at every step so it can also feed the avatar alt text. It yields an empty string
    /// when any link in the chain is null.
    /// </summary>
    private string GetPlayerName() => Member?.PlayerCard?.PlayerInfo?.Name ?? string.Empty;

    /// <summary>
    /// Maps the card rank to its title text, and any rank other than the three named ones gets the
    /// last label. Returns empty when there is no card, whereas GetRankClass falls back to the Boss
    /// style.
    /// </summary>
    private string GetPlayerRankText()
    {
        if (Member?.PlayerCard is null)
        {
            return string.Empty;
        }

        return Member.PlayerCard.Rank switch
        {
            FantasyCardRank.Boss => "⚜БОСС⚜",
            FantasyCardRank.Consigliere => "◆КОНСИЛЬЕРИ◆",
            FantasyCardRank.Underboss => "★ПОДРУЧНЫЙ★",
            _ => "•КАПИТАН•"
        };
    }

    /// <summary>
    /// Builds the six stat cards in the order BuildStatsGrid shows them, or none when there is no
    /// card. The table-points tooltip shows the total split into base points times the rank
    /// coefficient: with PlacePoints 12 and coefficient 1.5 it reads "12.00 = 8.00 * 1.50". The
    /// coefficient must be nonzero, since decimal division by zero throws. The leading value uses
    /// invariant culture, but the interpolated parts follow the current culture.
    /// </summary>
    private IEnumerable<MiniStat> GetMiniStats()
    {
        if (Member?.PlayerCard is null)
        {
            return [];
        }

        // The same lookup is repeated in GetMultiplierText and for each log event, so the badge,
        // tooltip and event breakdown all depend on the same rank and multipliers.
        var rankCoef = FantasyLeagueSettings.GetRankCoef(Member.PlayerCard.Rank, GetMultipliers());

        return [
            new MiniStat("За таблицу", GetPlayerPlacePoints(), "metric-value--table", $"{GetPlayerPlacePoints()} = {Member.PlacePoints / rankCoef:F2} * {rankCoef:F2}"),
            new MiniStat("За артефакты", GetPlayerArtifactPoints(), "metric-value--artifact", $"Очки, заработанные за использование артефактов. Срабатываний: {Member?.ArtifactTriggers ?? 0}."),
            new MiniStat("За советника", GetPlayerAdvisorPoints(), "metric-value--advisor", $"Очки, заработанные за события назначенного советника. Срабатываний: {Member?.AdvisorTriggers ?? 0}."),
            new MiniStat("Турниры", GetPlayerTournaments().ToString(CultureInfo.InvariantCulture), "metric-value", "Количество сыгранных турниров"),
            new MiniStat("Игры", GetPlayerGames().ToString(CultureInfo.InvariantCulture), "metric-value", "Количество сыгранных игр"),
            new MiniStat("Макс прирост", GetPlayerMaxGain(), "metric-value", "Максимальный прирост очков в одном турнире"),
        ];
    }

    /// <summary>
    /// The point getters all format with two decimals and invariant culture, so the separator is a
    /// dot whatever the user's locale. When Member is null they show 0.00.
    /// </summary>
    private string GetPlayerPoints() => Member?.Points.ToString("F2", CultureInfo.InvariantCulture) ?? "0.00";

    private string GetPlayerPlacePoints() => Member?.PlacePoints.ToString("F2", CultureInfo.InvariantCulture) ?? "0.00";

    private string GetPlayerArtifactPoints() => Member?.ArtifactPoints.ToString("F2", CultureInfo.InvariantCulture) ?? "0.00";

    private string GetPlayerAdvisorPoints() => Member?.AdvisorPoints.ToString("F2", CultureInfo.InvariantCulture) ?? "0.00";

    private string GetPlayerMaxGain() => Member?.MaxGain.ToString("F2", CultureInfo.InvariantCulture) ?? "0.00";

    private int GetPlayerTournaments() => Member?.Tournaments ?? 0;

    private int GetPlayerGames() => Member?.Games ?? 0;

    private string GetArtifactLabel(FantasyLeagueArtifactDto artifact) => artifact.ArtifactName;

    /// <summary>
    /// Maps the rank to the CSS class shared by the photo frame, name, title line, multiplier
    /// circle and artifact tags. With no card it returns the Boss style, and any unnamed rank gets
    /// rank-common.
    /// </summary>
    private string GetRankClass()
    {
        if (Member?.PlayerCard is null)
        {
            return "rank-legendary";
        }

        return Member.PlayerCard.Rank switch
        {
            FantasyCardRank.Boss => "rank-legendary",
            FantasyCardRank.Consigliere => "rank-epic",
            FantasyCardRank.Underboss => "rank-rare",
            _ => "rank-common"
        };
    }

    /// <summary>
    /// Uses string interpolation with one decimal, which follows the current culture. So 1.5 can
    /// render as 1,5 under a comma-decimal locale, unlike the invariant point values.
    /// </summary>
    private string GetMultiplierText()
    {
        if (Member?.PlayerCard is null)
        {
            return string.Empty;
        }

        var rankCoef = FantasyLeagueSettings.GetRankCoef(Member.PlayerCard.Rank, GetMultipliers());
        return $"{rankCoef:F1}";
    }

    /// <summary>
    /// Prefixes the rank class with the base circle class. The null branch returns what
    /// GetRankClass would give for a card-less member.
    /// </summary>
    private string GetMultiplierCircleClass()
    {
        if (Member?.PlayerCard is null)
        {
            return "multiplier-circle rank-legendary";
        }

        return $"multiplier-circle {GetRankClass()}";
    }

    /// <summary>
    /// Reached only after HasPlayerLogs returned true, so the empty branch is just a fallback.
    /// </summary>
    private IEnumerable<PlayerTournamentLogItem> GetPlayerLogs()
    {
        return Member is null
            ? []
            : Member.Logs;
    }

    /// <summary>
    /// Compares with true because the null-conditional yields bool?, so a null Member counts as no
    /// logs. Logs must be non-null whenever Member is set, since Enumerable.Any throws on a null
    /// source.
    /// </summary>
    private bool HasPlayerLogs() => Member?.Logs.Any() == true;

    /// <summary>
    /// Because of reference equality, two log items with identical data are still separate
    /// popovers.
    /// </summary>
    private bool IsPopoverOpen(PlayerTournamentLogItem log) => ReferenceEquals(OpenedLog, log);

    /// <summary>
    /// When not editable, returns a default EventCallback with no delegate, so the popover gets
    /// nothing to invoke. When editable, binds the handler to this component, so the component
    /// re-renders after the handler completes.
    /// </summary>
    private EventCallback CreateEditCallback(Func<Task> handler) =>
        IsEditable ? EventCallback.Factory.Create(this, handler) : default;

    /// <summary>
    /// Always emits one outer div, so the root frame is the same in the loading and loaded states.
    /// Inside it goes either a fixed-height skeleton or the profile, built in headline, stats, log
    /// order. The helpers write into this same builder, which is why their sequence numbers use
    /// separate ranges.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");

        if (Member is null)
        {
            builder.OpenComponent<MudSkeleton>(2);
            builder.AddComponentParameter(3, "Height", "260px");
            builder.AddComponentParameter(4, "Animation", Animation.Wave);
            builder.AddComponentParameter(5, "Class", "member-skeleton");
            builder.CloseComponent();
        }
        else
        {
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "player-profile");

            BuildHeadline(builder);
            BuildStatsGrid(builder);
            BuildActivityLog(builder);

            builder.CloseElement();
        }

        builder.CloseElement();
    }

    /// <summary>
    /// The avatar is the trigger of a MobilePopoverComponent whose content is the full player card,
    /// and the edit button text travels with the callback from CreateEditCallback. The name, rank
    /// title, points and artifacts sit in a separate MudStack next to it.
    /// </summary>
    private void BuildHeadline(RenderTreeBuilder builder)
    {
        builder.OpenElement(9, "div");
        builder.AddAttribute(10, "class", "player-headline");

        builder.OpenComponent<MobilePopoverComponent>(12);
        builder.AddComponentParameter(13, "TooltipClass", "bg-transparent");
        builder.AddComponentParameter(14, "OnEditClick", CreateEditCallback(HandlePlayerClickAsync));
        builder.AddComponentParameter(15, "EditButtonText", "Заменить игрока");
        // Passed as RenderFragments that run later inside the child component's render, so they
        // read Member and IsEditable as they are at that moment.
        builder.AddAttribute(16, "TriggerContent", (RenderFragment)BuildPlayerPhoto);
        builder.AddAttribute(39, "Content", (RenderFragment)(content =>
        {
            content.OpenComponent<PlayerFantasyCardComponent>(40);
            // Member.PlayerCard is handed to the card component as it is, with no null check here.
            content.AddComponentParameter(41, "PlayerCard", Member.PlayerCard);
            content.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<MudStack>(43);
        builder.AddComponentParameter(44, "Spacing", 0);
        builder.AddComponentParameter(45, "Class", "player-id");
        builder.AddAttribute(46, "ChildContent", (RenderFragment)BuildPlayerIdentity);
        builder.CloseComponent();

        builder.CloseElement();
    }

    /// <summary>
    /// Dereferences Member.PlayerCard.PlayerInfo without null checks, so a loaded Member must carry
    /// a card with player info. The multiplier circle is a sibling of the framed photo inside the
    /// wrapper, not inside the frame, so the rank-colored frame and the circle are styled
    /// separately.
    /// </summary>
    private void BuildPlayerPhoto(RenderTreeBuilder photo)
    {
        photo.OpenElement(17, "div");
        photo.AddAttribute(18, "class", "player-photo-wrap");

        photo.OpenElement(20, "div");
        photo.AddAttribute(21, "class", "player-photo " + GetRankClass() + (IsEditable ? " editable-photo" : string.Empty));

        photo.OpenElement(23, "img");
        photo.AddAttribute(24, "src", Member.PlayerCard.PlayerInfo.AvatarUrl);
        photo.AddAttribute(25, "alt", GetPlayerName());
        photo.AddAttribute(26, "class", "player-avatar");
        photo.CloseElement();

        // The overlay has no click handler of its own. Editing goes through the popover's edit
        // button wired in BuildHeadline.
        if (IsEditable)
        {
            photo.OpenElement(28, "div");
            photo.AddAttribute(29, "class", "edit-overlay");
            photo.OpenComponent<MudIcon>(31);
            photo.AddComponentParameter(32, "Icon", Icons.Material.Filled.Edit);
            photo.AddComponentParameter(33, "Size", Size.Small);
            photo.CloseComponent();
            photo.CloseElement();
        }

        photo.CloseElement();

        photo.OpenElement(35, "div");
        photo.AddAttribute(36, "class", GetMultiplierCircleClass());
        photo.AddContent(38, GetMultiplierText());
        photo.CloseElement();

        photo.CloseElement();
    }

    /// <summary>
    /// Renders the name, then a row with the rank title and total points spread apart, then either
    /// the artifact tags or, when there are none and editing is allowed, a clickable hint. With no
    /// artifacts and no editing, that slot stays empty. Member.Artifacts must be non-null.
    /// </summary>
    private void BuildPlayerIdentity(RenderTreeBuilder identity)
    {
        identity.OpenComponent<MudText>(47);
        identity.AddComponentParameter(48, "Class", "player-name-text " + GetRankClass());
        identity.AddAttribute(49, "ChildContent", (RenderFragment)(text => text.AddContent(50, GetPlayerName())));
        identity.CloseComponent();

        identity.OpenComponent<MudStack>(52);
        identity.AddComponentParameter(53, "Row", true);
        identity.AddComponentParameter(54, "AlignItems", AlignItems.Baseline);
        identity.AddComponentParameter(55, "Spacing", 1);
        identity.AddComponentParameter(56, "Class", "player-title " + GetRankClass());
        identity.AddComponentParameter(57, "Justify", Justify.SpaceBetween);
        identity.AddAttribute(58, "ChildContent", (RenderFragment)(title =>
        {
            title.OpenComponent<MudText>(59);
            title.AddAttribute(60, "ChildContent", (RenderFragment)(text => text.AddContent(61, GetPlayerRankText())));
            title.CloseComponent();

            title.OpenComponent<MudText>(63);
            title.AddComponentParameter(64, "Class", "metric-value");
            title.AddAttribute(65, "ChildContent", (RenderFragment)(text => text.AddContent(66, GetPlayerPoints())));
            title.CloseComponent();
        }));
        identity.CloseComponent();

        if (Member.Artifacts.Count > 0)
        {
            identity.OpenComponent<MudStack>(67);
            identity.AddComponentParameter(68, "Row", true);
            identity.AddComponentParameter(69, "AlignItems", AlignItems.Center);
            identity.AddComponentParameter(70, "Spacing", 1);
            identity.AddAttribute(71, "ChildContent", (RenderFragment)BuildArtifacts);
            identity.CloseComponent();
        }
        else if (IsEditable)
        {
            identity.OpenComponent<MudText>(85);
            identity.AddComponentParameter(86, "Class", "artifact-tag editable-tag empty-slot-hint " + GetRankClass());
            // Binds HandleArtifactClickAsync directly instead of through CreateEditCallback. This
            // branch runs only when IsEditable is true, and the handler checks it again at click
            // time.
            identity.AddComponentParameter(87, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleArtifactClickAsync));
            identity.AddAttribute(88, "ChildContent", (RenderFragment)(text => text.AddContent(89, "+ Артефакт")));
            identity.CloseComponent();
        }
    }

    /// <summary>
    /// Emits one popover per artifact, and every iteration reuses the same sequence numbers.
    /// Without keys the diff matches tags by position, so a reordered list updates the existing
    /// popovers in place instead of moving them.
    /// </summary>
    private void BuildArtifacts(RenderTreeBuilder artifacts)
    {
        foreach (var artifact in Member.Artifacts)
        {
            artifacts.OpenComponent<MobilePopoverComponent>(72);
            artifacts.AddComponentParameter(73, "TooltipClass", "bg-transparent");
            artifacts.AddComponentParameter(74, "OnEditClick", CreateEditCallback(HandleArtifactClickAsync));
            artifacts.AddComponentParameter(75, "EditButtonText", "Заменить артефакт");
            // Each foreach iteration has its own artifact variable, so every trigger and content
            // lambda shows its own artifact.
            artifacts.AddAttribute(76, "TriggerContent", (RenderFragment)(trigger =>
            {
                trigger.OpenComponent<MudText>(77);
                trigger.AddComponentParameter(78, "Class", "artifact-tag " + GetRankClass() + (IsEditable ? " editable-tag" : string.Empty));
                trigger.AddAttribute(79, "ChildContent", (RenderFragment)(text => text.AddContent(80, GetArtifactLabel(artifact))));
                trigger.CloseComponent();
            }));
            artifacts.AddAttribute(81, "Content", (RenderFragment)(content =>
            {
                content.OpenComponent<FantasyArtifactCardComponent>(82);
                content.AddComponentParameter(83, "Artifact", artifact);
                content.AddComponentParameter(84, "ShowDescription", true);
                content.CloseComponent();
            }));
            artifacts.CloseComponent();
        }
    }

    /// <summary>
    /// Each stat becomes a full-width popover trigger, with the value above the label and the
    /// tooltip text as caption content. GetMiniStats is called once per render; with no card it
    /// yields nothing and the grid stays empty.
    /// </summary>
    private void BuildStatsGrid(RenderTreeBuilder builder)
    {
        builder.OpenElement(91, "div");
        builder.AddAttribute(92, "class", "player-stats-grid");

        foreach (var stat in GetMiniStats())
        {
            builder.OpenComponent<MobilePopoverComponent>(94);
            builder.AddComponentParameter(95, "TriggerClass", "mobile-popover-trigger-full");
            builder.AddAttribute(96, "TriggerContent", (RenderFragment)(trigger =>
            {
                trigger.OpenElement(97, "div");
                trigger.AddAttribute(98, "class", "metric-card");

                trigger.OpenComponent<MudText>(100);
                trigger.AddComponentParameter(101, "Class", stat.Class);
                trigger.AddAttribute(102, "ChildContent", (RenderFragment)(text => text.AddContent(103, stat.Value)));
                trigger.CloseComponent();

                trigger.OpenComponent<MudText>(105);
                trigger.AddComponentParameter(106, "Class", "metric-label");
                trigger.AddAttribute(107, "ChildContent", (RenderFragment)(text => text.AddContent(108, stat.Label)));
                trigger.CloseComponent();

                trigger.CloseElement();
            }));
            builder.AddAttribute(109, "Content", (RenderFragment)(content =>
            {
                content.OpenComponent<MudText>(110);
                content.AddComponentParameter(111, "Typo", Typo.caption);
                content.AddAttribute(112, "ChildContent", (RenderFragment)(text => text.AddContent(113, stat.Tooltip)));
                content.CloseComponent();
            }));
            builder.CloseComponent();
        }

        builder.CloseElement();
    }

    /// <summary>
    /// The title always renders. Below it comes either a no-tournaments caption or, for each log in
    /// order, its popover followed by its clickable entry.
    /// </summary>
    private void BuildActivityLog(RenderTreeBuilder builder)
    {
        builder.OpenElement(115, "div");
        builder.AddAttribute(116, "class", "activity-log");

        builder.OpenComponent<MudText>(118);
        builder.AddComponentParameter(119, "Class", "log-title");
        builder.AddAttribute(120, "ChildContent", (RenderFragment)(text => text.AddContent(121, "Журнал турниров")));
        builder.CloseComponent();

        if (!HasPlayerLogs())
        {
            builder.OpenComponent<MudText>(122);
            builder.AddComponentParameter(123, "Typo", Typo.caption);
            builder.AddAttribute(124, "ChildContent", (RenderFragment)(text => text.AddContent(125, "Нет сыгранных турниров.")));
            builder.CloseComponent();
        }
        else
        {
            foreach (var log in GetPlayerLogs())
            {
                // Popover and entry read the same log instance, which is what ties OpenedLog to
                // the right entry.
                BuildLogPopover(builder, log);
                BuildLogEntry(builder, log);
            }
        }

        builder.CloseElement();
    }

    /// <summary>
    /// Every log has a popover in the tree at all times, and only its Open parameter changes, so
    /// opening one is a parameter update rather than an insertion. The body repeats the tournament
    /// name with a close button, then lists the events or shows a no-events caption.
    /// </summary>
    private void BuildLogPopover(RenderTreeBuilder builder, PlayerTournamentLogItem log)
    {
        builder.OpenComponent<MudPopover>(126);
        builder.AddComponentParameter(127, "Open", IsPopoverOpen(log));
        builder.AddComponentParameter(128, "AnchorOrigin", Origin.BottomCenter);
        builder.AddComponentParameter(129, "TransformOrigin", Origin.TopCenter);
        builder.AddComponentParameter(130, "Class", "popover-events");
        builder.AddAttribute(131, "ChildContent", (RenderFragment)(popover =>
        {
            popover.OpenElement(132, "div");
            popover.AddAttribute(133, "class", "log-popover-content");

            popover.OpenComponent<MudStack>(135);
            popover.AddComponentParameter(136, "Spacing", 2);
            popover.AddAttribute(137, "ChildContent", (RenderFragment)(body =>
            {
                body.OpenComponent<MudStack>(138);
                body.AddComponentParameter(139, "Row", true);
                body.AddComponentParameter(140, "Justify", Justify.SpaceBetween);
                body.AddComponentParameter(141, "AlignItems", AlignItems.Center);
                body.AddAttribute(142, "ChildContent", (RenderFragment)(header =>
                {
                    header.OpenComponent<MudText>(143);
                    header.AddComponentParameter(144, "Typo", Typo.subtitle2);
                    header.AddAttribute(145, "ChildContent", (RenderFragment)(text => text.AddContent(146, log.TournamentName)));
                    header.CloseComponent();

                    header.OpenComponent<MudIconButton>(148);
                    header.AddComponentParameter(149, "Icon", Icons.Material.Filled.Close);
                    header.AddComponentParameter(150, "Size", Size.Small);
                    // The close button always asks the parent to close, whichever log is open.
                    header.AddComponentParameter(151, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, CloseLogPopoverAsync));
                    header.CloseComponent();
                }));
                body.CloseComponent();

                if (log.Events.Count > 0)
                {
                    body.OpenComponent<MudStack>(152);
                    body.AddComponentParameter(153, "Spacing", 1);
                    body.AddAttribute(154, "ChildContent", (RenderFragment)(events =>
                    {
                        foreach (var evt in log.Events)
                        {
                            // Artifact and advisor events use coefficient 1, so their points show
                            // unchanged and no multiplier badge appears. Table events are divided
                            // by the rank coefficient to show base points: 3.00 event points at
                            // coefficient 1.5 show 2.00 with an x1.5 badge. Table events need
                            // Member.PlayerCard set and a nonzero coefficient.
                            var isBonusEvent = evt.IsArtifactEvent || evt.IsAdvisorEvent;
                            var rankCoef = isBonusEvent
                                ? 1m
                                : FantasyLeagueSettings.GetRankCoef(Member.PlayerCard.Rank, GetMultipliers());

                            events.OpenComponent<MudStack>(155);
                            events.AddComponentParameter(156, "Spacing", 0);
                            events.AddAttribute(157, "ChildContent", (RenderFragment)(record => BuildLogEvent(record, evt, isBonusEvent, rankCoef)));
                            events.CloseComponent();
                        }
                    }));
                    body.CloseComponent();
                    // Returns only from the body fragment, which skips the no-events caption
                    // below. The enclosing stack and div still close normally.
                    return;
                }

                body.OpenComponent<MudText>(196);
                body.AddComponentParameter(197, "Typo", Typo.caption);
                body.AddAttribute(198, "ChildContent", (RenderFragment)(text => text.AddContent(199, "Нет событий")));
                body.CloseComponent();
            }));
            popover.CloseComponent();

            popover.CloseElement();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Static and driven only by its arguments. It draws a row with the event name on the left and
    /// the points on the right, then an optional notes line under the row. Advisor events get a
    /// prefix and accent class; other events are styled as artifact or table.
    /// </summary>
    private static void BuildLogEvent(RenderTreeBuilder record, PlayerTournamentLogEventItem evt, bool isBonusEvent, decimal rankCoef)
    {
        record.OpenComponent<MudStack>(158);
        record.AddComponentParameter(159, "Row", true);
        record.AddComponentParameter(160, "AlignItems", AlignItems.Center);
        record.AddComponentParameter(161, "Spacing", 1);
        record.AddComponentParameter(162, "Justify", Justify.SpaceBetween);
        record.AddAttribute(163, "ChildContent", (RenderFragment)(line =>
        {
            if (evt.IsAdvisorEvent)
            {
                line.OpenComponent<MudText>(164);
                line.AddComponentParameter(165, "Typo", Typo.caption);
                line.AddComponentParameter(166, "Class", "event-advisor-accent");
                line.AddAttribute(167, "ChildContent", (RenderFragment)(text =>
                {
                    text.AddContent(168, "Советник: ");
                    text.AddContent(169, evt.EventName);
                }));
                line.CloseComponent();
            }
            else
            {
                line.OpenComponent<MudText>(170);
                line.AddComponentParameter(171, "Typo", Typo.caption);
                // Non-advisor events are styled by IsArtifactEvent alone, so anything that is
                // neither artifact nor advisor counts as a table event here.
                line.AddComponentParameter(172, "Class", evt.IsArtifactEvent ? "event-artifact" : "event-table");
                line.AddAttribute(173, "ChildContent", (RenderFragment)(text => text.AddContent(174, evt.EventName)));
                line.CloseComponent();
            }

            line.OpenComponent<MudStack>(175);
            line.AddComponentParameter(176, "Row", true);
            line.AddComponentParameter(177, "AlignItems", AlignItems.Center);
            line.AddComponentParameter(178, "Spacing", 1);
            line.AddComponentParameter(179, "Justify", Justify.FlexEnd);
            line.AddAttribute(180, "ChildContent", (RenderFragment)(points =>
            {
                points.OpenComponent<MudText>(181);
                points.AddComponentParameter(182, "Typo", Typo.caption);
                points.AddAttribute(183, "ChildContent", (RenderFragment)(text =>
                    text.AddContent(184, (evt.EventPoints / rankCoef).ToString("F2", CultureInfo.InvariantCulture))));
                points.CloseComponent();

                if (!isBonusEvent)
                {
                    points.OpenComponent<MudText>(185);
                    points.AddComponentParameter(186, "Typo", Typo.overline);
                    points.AddComponentParameter(187, "Class", "event-table");
                    points.AddAttribute(188, "ChildContent", (RenderFragment)(text =>
                    {
                        text.AddContent(189, "x");
                        // ToString without a culture follows the current culture for the badge,
                        // while the points next to it use invariant culture.
                        text.AddContent(190, rankCoef.ToString("F1"));
                    }));
                    points.CloseComponent();
                }
            }));
            line.CloseComponent();
        }));
        record.CloseComponent();

        // The notes line is skipped for both null and empty text.
        if (!string.IsNullOrEmpty(evt.Notes))
        {
            record.OpenComponent<MudText>(191);
            record.AddComponentParameter(192, "Typo", Typo.overline);
            record.AddComponentParameter(193, "Class", "event-record-notes");
            record.AddAttribute(194, "ChildContent", (RenderFragment)(text => text.AddContent(195, evt.Notes)));
            record.CloseComponent();
        }
    }

    /// <summary>
    /// The whole entry div is clickable and routes to OpenLogPopoverAsync with this log, toggling
    /// its popover. It shows the tournament name and date, then place out of participants and three
    /// point values. These are added as raw content, without the F2 formatting used in the stat
    /// cards.
    /// </summary>
    private void BuildLogEntry(RenderTreeBuilder builder, PlayerTournamentLogItem log)
    {
        builder.OpenElement(201, "div");
        builder.AddAttribute(202, "class", "log-entry");
        // The lambda captures this log, so each entry toggles its own popover. Binding to this
        // re-renders the component after the parent's callback completes.
        builder.AddAttribute(203, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OpenLogPopoverAsync(log)));
        builder.AddAttribute(204, "style", "cursor: pointer;");

        builder.OpenComponent<MudStack>(206);
        builder.AddComponentParameter(207, "Row", true);
        builder.AddComponentParameter(208, "Justify", Justify.SpaceBetween);
        builder.AddComponentParameter(209, "AlignItems", AlignItems.Center);
        builder.AddAttribute(210, "ChildContent", (RenderFragment)(header =>
        {
            header.OpenComponent<MudText>(211);
            header.AddComponentParameter(212, "Typo", Typo.body2);
            header.AddAttribute(213, "ChildContent", (RenderFragment)(text => text.AddContent(214, log.TournamentName)));
            header.CloseComponent();

            header.OpenComponent<MudText>(216);
            header.AddComponentParameter(217, "Typo", Typo.caption);
            header.AddComponentParameter(218, "Class", "log-date");
            header.AddAttribute(219, "ChildContent", (RenderFragment)(text => text.AddContent(220, log.TournamentDate)));
            header.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<MudStack>(222);
        builder.AddComponentParameter(223, "Row", true);
        builder.AddComponentParameter(224, "Justify", Justify.SpaceBetween);
        builder.AddComponentParameter(225, "AlignItems", AlignItems.Center);
        builder.AddComponentParameter(226, "Spacing", 1);
        builder.AddAttribute(227, "ChildContent", (RenderFragment)(summary =>
        {
            summary.OpenComponent<MudText>(228);
            summary.AddComponentParameter(229, "Typo", Typo.caption);
            summary.AddAttribute(230, "ChildContent", (RenderFragment)(text =>
            {
                text.AddContent(231, "Место ");
                text.AddContent(232, log.Place);
                text.AddContent(233, " из ");
                text.AddContent(234, log.Participants);
            }));
            summary.CloseComponent();

            summary.OpenComponent<MudStack>(236);
            summary.AddComponentParameter(237, "Row", true);
            summary.AddComponentParameter(238, "AlignItems", AlignItems.Center);
            summary.AddComponentParameter(239, "Spacing", 1);
            summary.AddAttribute(240, "ChildContent", (RenderFragment)(points =>
            {
                points.OpenComponent<MudText>(241);
                points.AddComponentParameter(242, "Typo", Typo.caption);
                points.AddComponentParameter(243, "Class", "log-points");
                points.AddAttribute(244, "ChildContent", (RenderFragment)(text => text.AddContent(245, log.TotalPoints)));
                points.CloseComponent();

                points.OpenComponent<MudText>(247);
                points.AddComponentParameter(248, "Typo", Typo.caption);
                points.AddComponentParameter(249, "Class", "log-points-table");
                points.AddAttribute(250, "ChildContent", (RenderFragment)(text => text.AddContent(251, log.TablePoints)));
                points.CloseComponent();

                points.OpenComponent<MudText>(253);
                points.AddComponentParameter(254, "Typo", Typo.caption);
                points.AddComponentParameter(255, "Class", "log-points-artifact");
                points.AddAttribute(256, "ChildContent", (RenderFragment)(text => text.AddContent(257, log.ArtifactPoints)));
                points.CloseComponent();
            }));
            summary.CloseComponent();
        }));
        builder.CloseComponent();

        builder.CloseElement();
    }

    /// <summary>
    /// Label and Value are the card's two texts, Class is the CSS class applied to the value, and
    /// Tooltip is the popover caption.
    /// </summary>
    private sealed record MiniStat(string Label, string Value, string Class, string Tooltip);
}
