/*
 * Renders a player's pair statistics: a filter bar on top and a grid of fifteen ranked pair tiles
 * below it. Every tile reads one of the fifteen result arrays, and a single overview query fills
 * all of them through ApplyOverview. A filter change first clears all arrays and re-renders, then
 * reloads. A load triggered by URL parameters skips the clearing step. LoadAllPairsStatistics uses
 * isFilterExecuting to drop overlapping loads, and it also passes that flag to the filter bar. The
 * URL templates keep a literal "<0>" placeholder, which the tile component receives unfilled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using CalnoLix.Models;
using CalnoLix.Models.DTOs;
using CalnoLix.Models.DTOs.PlayerStatistics;
using CalnoLix.Models.QueryResults;
using CalnoLix.WebUI.Services.Interfaces;
using CalnoLix.WebUI.Components.Common;
using CalnoLix.WebUI.Components.Players;
using CalnoLix.WebUI.Components.PlayerStatistics.New.Roles;
using CalnoLix.WebUI.Pages;
using CalnoLix.WebUI.Helpers;
using Microsoft.Extensions.Primitives;
using MudBlazor;

namespace CalnoLix.WebUI.Components.PlayerStatistics.New.Pairs;

public class PlayerPairsInfoComponent : BaseFilterableComponent
{
    /// <summary>
    /// CSS classes for tile titles. The first three tiles use the primary class, the four team
    /// tiles use the secondary class, and the role-combination tiles use the citizen or mafia class
    /// by their first player's colour.
    /// </summary>
    private const string PrimaryTitleClass = "dark-text primary-background";
    private const string SecondaryTitleClass = "dark-text secondary-background";
    private const string CitizenTitleClass = "dark-text mafia-citizen-background";
    private const string MafiaTitleClass = "mafia-mafia-background";

    /// <summary>
    /// Three-entry size sets passed to each tile as Sizes. MediumSizes is the PairTile default.
    /// LeaderSizes keeps the first entry medium and shrinks the other two.
    /// </summary>
    private static readonly Size[] MediumSizes = { Size.Medium, Size.Medium, Size.Medium };
    private static readonly Size[] LeaderSizes = { Size.Medium, Size.Small, Size.Small };
    /// <summary>
    /// Passed to Explicit-mode tiles as Player1Roles and Player2Roles. For example, the red-black
    /// tiles pair RedRoles for player 1 with BlackRoles for player 2.
    /// </summary>
    private static readonly MafiaRolesEnum[] RedRoles = { MafiaRolesEnum.Citizen, MafiaRolesEnum.Sheriff };
    private static readonly MafiaRolesEnum[] BlackRoles = { MafiaRolesEnum.Mafia, MafiaRolesEnum.Don };

    /// <summary>
    /// Opens the trace scope that wraps each overview query in LoadAllPairsStatistics.
    /// </summary>
    [Inject]
    private CalnoLix.WebUI.Services.Tracing.IOutgoingTraceContextAccessor outgoingTraceContextAccessor { get; set; } = null!;
    /// <summary>
    /// Runs the single overview query whose result feeds all fifteen tiles.
    /// </summary>
    [Inject]
    private IBrowserQueryHandler<GetPlayerPairsOverviewQuery, SelectPlayerPairsOverviewQueryResult> getPlayerPairsOverviewQueryHandler { get; set; } = null!;

    /// <summary>
    /// Each array backs exactly one tile in GetPairTiles. Each is null before the first load, after
    /// ResetTop3Blocks, and whenever the query result carries null. Despite the names, an array can
    /// hold up to 10 entries when CheckSubscribed is true.
    /// </summary>
    private PlayersPairCustomResultDto[] top3Games;
    private PlayersPairCustomResultDto[] top3Win;
    private PlayersPairCustomResultDto[] top3Loose;
    private PlayersPairCustomResultDto[] top3WinSameTeam;
    private PlayersPairCustomResultDto[] top3LooseSameTeam;
    private PlayersPairCustomResultDto[] top3WinDifTeam;
    private PlayersPairCustomResultDto[] top3LooseDifTeam;
    private PlayersPairCustomResultDto[] top3RedRedWin;
    private PlayersPairCustomResultDto[] top3RedRedLoose;
    private PlayersPairCustomResultDto[] top3RedBlackWin;
    private PlayersPairCustomResultDto[] top3RedBlackLoose;
    private PlayersPairCustomResultDto[] top3BlackBlackWin;
    private PlayersPairCustomResultDto[] top3BlackBlackLoose;
    private PlayersPairCustomResultDto[] top3BlackRedWin;
    private PlayersPairCustomResultDto[] top3BlackRedLoose;
    /// <summary>
    /// Set only for the duration of LoadAllPairsStatistics, which clears it in a finally block.
    /// While it is set, further load calls return at once. It is also forwarded to the filter bar.
    /// </summary>
    private bool isFilterExecuting = false;

    /// <summary>
    /// Above the Sm breakpoint tile titles use h6, otherwise subtitle2. Because it is read at
    /// render time, titles follow breakpoint changes on the next render.
    /// </summary>
    private Typo PairTitleFont => CurrentBreakpoint > Breakpoint.Sm ? Typo.h6 : Typo.subtitle2;

    /// <summary>
    /// Base URL for clicking a pair row, on the pair-statistics tab. Each tile appends its
    /// RolesQuery, so general tiles get this string unchanged. This one is built without a
    /// games-status argument, unlike the two templates below.
    /// </summary>
    protected string Top3GamesUrlTemplate => PageRoutes.BuildPlayerGeneralStatisticsUrl("<0>", OrganizationsFilter, DateFromFilter, DateToFilter, Online, PlayerStatisticsTab.PairStatistics);
    /// <summary>
    /// Links a listed player's name to that player's general-info tab under the current filters and
    /// effective game statuses.
    /// </summary>
    protected string PlayerStatisticsUrlTemplate => PageRoutes.BuildPlayerGeneralStatisticsUrl("<0>", OrganizationsFilter, DateFromFilter, DateToFilter, Online, PlayerStatisticsTab.GeneralInfo, GetEffectiveGamesStatuses());
    /// <summary>
    /// Builds a compare link with PlayerId as player 1. The "&amp;player2Id=&lt;0&gt;" suffix
    /// starts with "&amp;", so it extends the built URL as one more query parameter.
    /// </summary>
    protected string CompareUrlTemplate => PageRoutes.BuildComparePlayersUrl(playerId1: PlayerId,
        organizations: OrganizationsFilter,
        dateFrom: DateFromFilter,
        dateTo: DateToFilter,
        online: Online,
        gamesStatuses: GetEffectiveGamesStatuses()) + "&player2Id=<0>";

    /// <summary>
    /// A new dictionary is created on every read. Its one entry is "tab", set to the
    /// pair-statistics tab name.
    /// </summary>
    protected override Dictionary<string, string> CustomUrlParameters => new()
    {
        { "tab", PlayerStatisticsTab.PairStatistics.ToString() },
    };

    /// <summary>
    /// Sequence numbers 0–11 are fixed per source position, so Blazor can diff the filter bar and
    /// grid across renders.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");

        builder.OpenComponent<ReusableFilterComponent>(1);
        builder.AddComponentParameter(2, "OrganizationsFilter", OrganizationsFilter);
        builder.AddComponentParameter(3, "Online", Online);
        builder.AddComponentParameter(4, "Range", Range);
        builder.AddComponentParameter(5, "GamesStatusFilter", GamesStatusFilter);
        builder.AddComponentParameter(6, "IsFilterExecuting", isFilterExecuting);
        // The callback is typed on the same four-part tuple that OnFilterChanged accepts: date
        // range, online flag, organizations and game statuses.
        builder.AddComponentParameter(7, "FilterChanged",
            EventCallback.Factory.Create<(MudBlazor.DateRange, bool?, IEnumerable<MafiaOrganizations>, IEnumerable<GamesStatus>)>(this, OnFilterChanged));
        builder.CloseComponent();

        builder.OpenComponent<MudGrid>(8);
        builder.AddComponentParameter(9, "Spacing", 3);
        builder.AddComponentParameter(10, "Class", "pairs-grid-overlay");
        // GetPairTiles is called inside the grid's content on each render, so tiles always read
        // the array fields as they stand at that moment. Null arrays after a reset are passed
        // straight through.
        builder.AddAttribute(11, "ChildContent", (RenderFragment)(gridBuilder =>
        {
            foreach (var tile in GetPairTiles())
            {
                RenderPairTile(gridBuilder, tile);
            }
        }));
        builder.CloseComponent();

        builder.CloseElement();
    }

    /// <summary>
    /// Builds a fresh array of tile descriptions on each call. The array order is the on-screen
    /// order. The first three tiles are IsGeneral, and only the first sets ShowPercentage to false.
    /// Only the two black-black tiles lower GamesThreshold to 5; the rest keep the default 10.
    /// Every tile after the first three sets RolesMode. The eight tiles that set RolesQuery also
    /// use Explicit mode with role arrays. Properties left unset keep the defaults declared in
    /// PairTile.
    /// </summary>
    private PairTile[] GetPairTiles() => new[]
    {
        new PairTile
        {
            IsGeneral = true,
            TopN = top3Games,
            Title = "ТОП 3 по совместным играм",
            TitleClass = PrimaryTitleClass,
            PlayerAvatarClass = "primary-border",
            ShowPercentage = false,
        },
        new PairTile
        {
            IsGeneral = true,
            TopN = top3Win,
            Title = "ТОП 3 по победам за одним столом",
            TitleClass = PrimaryTitleClass,
            PlayerAvatarClass = "primary-border",
            TitleIcon = MafiaIcon.Happy,
            PlayerAvatarIcon = MafiaIcon.Happy,
        },
        new PairTile
        {
            IsGeneral = true,
            TopN = top3Loose,
            Title = "ТОП 3 по поражениям за одним столом",
            TitleClass = PrimaryTitleClass,
            PlayerAvatarClass = "primary-border",
            TitleIcon = MafiaIcon.Sad,
            PlayerAvatarIcon = MafiaIcon.Sad,
        },
        new PairTile
        {
            TopN = top3WinSameTeam,
            Title = "ТОП 3 по победам в одноцвете",
            TitleClass = SecondaryTitleClass,
            PlayerAvatarClass = "primary-border",
            TitleIcon = MafiaIcon.Happy,
            PlayerAvatarIcon = MafiaIcon.Happy,
            TooltipSuffixText = "в одноцвете",
            RolesMode = PairGamesRolesMode.SameTeam,
        },
        new PairTile
        {
            TopN = top3LooseSameTeam,
            Title = "ТОП 3 по поражениям в одноцвете",
            TitleClass = SecondaryTitleClass,
            PlayerAvatarClass = "primary-border",
            TitleIcon = MafiaIcon.Sad,
            PlayerAvatarIcon = MafiaIcon.Sad,
            TooltipSuffixText = "в одноцвете",
            RolesMode = PairGamesRolesMode.SameTeam,
        },
        new PairTile
        {
            TopN = top3WinDifTeam,
            Title = "ТОП 3 по победам в разноцвете",
            TitleClass = SecondaryTitleClass,
            PlayerAvatarClass = "primary-border",
            TitleIcon = MafiaIcon.Happy,
            PlayerAvatarIcon = MafiaIcon.Sad,
            TooltipSuffixText = "в разноцвете",
            RolesMode = PairGamesRolesMode.DifferentTeam,
        },
        new PairTile
        {
            TopN = top3LooseDifTeam,
            Title = "ТОП 3 по поражениям в разноцвете",
            TitleClass = SecondaryTitleClass,
            PlayerAvatarClass = "primary-border",
            TitleIcon = MafiaIcon.Sad,
            PlayerAvatarIcon = MafiaIcon.Happy,
            TooltipSuffixText = "в разноцвете",
            RolesMode = PairGamesRolesMode.DifferentTeam,
        },
        new PairTile
        {
            TopN = top3RedRedWin,
            Title = "ТОП 3 по % побед вместе красными",
            TitleClass = CitizenTitleClass,
            PlayerAvatarClass = "red-border",
            OuterPaperClass = "red-border",
            TitleIcon = MafiaIcon.Happy,
            PlayerAvatarIcon = MafiaIcon.Happy,
            TooltipSuffixText = "вместе красными",
            RolesQuery = "&Player1Roles=01&Player2Roles=01",
            Sizes = LeaderSizes,
            RolesMode = PairGamesRolesMode.Explicit,
            Player1Roles = RedRoles,
            Player2Roles = RedRoles,
        },
        new PairTile
        {
            TopN = top3RedRedLoose,
            Title = "ТОП 3 по % поражений вместе красными",
            TitleClass = CitizenTitleClass,
            PlayerAvatarClass = "red-border",
            OuterPaperClass = "red-border",
            TitleIcon = MafiaIcon.Sad,
            PlayerAvatarIcon = MafiaIcon.Sad,
            TooltipSuffixText = "вместе красными",
            RolesQuery = "&Player1Roles=01&Player2Roles=01",
            Sizes = LeaderSizes,
            RolesMode = PairGamesRolesMode.Explicit,
            Player1Roles = RedRoles,
            Player2Roles = RedRoles,
        },
        new PairTile
        {
            TopN = top3RedBlackWin,
            Title = "ТОП 3 по % побед красный-чёрный",
            TitleClass = CitizenTitleClass,
            PlayerAvatarClass = "black-border",
            OuterPaperClass = "red-border",
            TitleIcon = MafiaIcon.Happy,
            PlayerAvatarIcon = MafiaIcon.Sad,
            TooltipSuffixText = "красный-черный",
            RolesQuery = "&Player1Roles=01&Player2Roles=23",
            Sizes = LeaderSizes,
            RolesMode = PairGamesRolesMode.Explicit,
            Player1Roles = RedRoles,
            Player2Roles = BlackRoles,
        },
        new PairTile
        {
            TopN = top3RedBlackLoose,
            Title = "ТОП 3 по % поражений красный-чёрный",
            TitleClass = CitizenTitleClass,
            PlayerAvatarClass = "black-border",
            OuterPaperClass = "red-border",
            TitleIcon = MafiaIcon.Sad,
            PlayerAvatarIcon = MafiaIcon.Happy,
            TooltipSuffixText = "красный-черный",
            RolesQuery = "&Player1Roles=01&Player2Roles=23",
            Sizes = LeaderSizes,
            RolesMode = PairGamesRolesMode.Explicit,
            Player1Roles = RedRoles,
            Player2Roles = BlackRoles,
        },
        new PairTile
        {
            TopN = top3BlackBlackWin,
            Title = "ТОП 3 по % побед вместе чёрными",
            TitleClass = MafiaTitleClass,
            PlayerAvatarClass = "black-border",
            OuterPaperClass = "black-border",
            TitleIcon = MafiaIcon.Happy,
            PlayerAvatarIcon = MafiaIcon.Happy,
            TooltipSuffixText = "вместе черными",
            GamesThreshold = 5,
            RolesQuery = "&Player1Roles=23&Player2Roles=23",
            Sizes = LeaderSizes,
            RolesMode = PairGamesRolesMode.Explicit,
            Player1Roles = BlackRoles,
            Player2Roles = BlackRoles,
        },
        new PairTile
        {
            TopN = top3BlackBlackLoose,
            Title = "ТОП 3 по % поражений вместе чёрными",
            TitleClass = MafiaTitleClass,
            PlayerAvatarClass = "black-border",
            OuterPaperClass = "black-border",
            TitleIcon = MafiaIcon.Sad,
            PlayerAvatarIcon = MafiaIcon.Sad,
            TooltipSuffixText = "вместе черными",
            GamesThreshold = 5,
            RolesQuery = "&Player1Roles=23&Player2Roles=23",
            Sizes = LeaderSizes,
            RolesMode = PairGamesRolesMode.Explicit,
            Player1Roles = BlackRoles,
            Player2Roles = BlackRoles,
        },
        new PairTile
        {
            TopN = top3BlackRedWin,
            Title = "ТОП 3 по % побед чёрный-красный",
            TitleClass = MafiaTitleClass,
            PlayerAvatarClass = "red-border",
            OuterPaperClass = "black-border",
            TitleIcon = MafiaIcon.Happy,
            PlayerAvatarIcon = MafiaIcon.Sad,
            TooltipSuffixText = "черный-красный",
            RolesQuery = "&Player1Roles=23&Player2Roles=01",
            Sizes = LeaderSizes,
            RolesMode = PairGamesRolesMode.Explicit,
            Player1Roles = BlackRoles,
            Player2Roles = RedRoles,
        },
        new PairTile
        {
            TopN = top3BlackRedLoose,
            Title = "ТОП 3 по % поражений чёрный-красный",
            TitleClass = MafiaTitleClass,
            PlayerAvatarClass = "red-border",
            OuterPaperClass = "black-border",
            TitleIcon = MafiaIcon.Sad,
            PlayerAvatarIcon = MafiaIcon.Happy,
            TooltipSuffixText = "черный-красный",
            RolesQuery = "&Player1Roles=23&Player2Roles=01",
            Sizes = LeaderSizes,
            RolesMode = PairGamesRolesMode.Explicit,
            Player1Roles = BlackRoles,
            Player2Roles = RedRoles,
        },
    };

    /// <summary>
    /// Wraps one tile in a grid item: full width at xs, half at sm and md. General tiles add lg 4,
    /// giving three per row. The others add xl 3, giving four per row. The two branches use
    /// different sequence numbers, 4 and 5, because each is a separate source position.
    /// </summary>
    private void RenderPairTile(RenderTreeBuilder builder, PairTile tile)
    {
        builder.OpenComponent<MudItem>(0);
        builder.AddComponentParameter(1, "xs", 12);
        builder.AddComponentParameter(2, "sm", 6);
        builder.AddComponentParameter(3, "md", 6);
        if (tile.IsGeneral)
        {
            builder.AddComponentParameter(4, "lg", 4);
        }
        else
        {
            builder.AddComponentParameter(5, "xl", 3);
        }
        builder.AddAttribute(6, "ChildContent", (RenderFragment)(itemBuilder => RenderTopNPlayers(itemBuilder, tile)));
        builder.CloseComponent();
    }

    /// <summary>
    /// Optional tile settings are added only when set, so TopNPlayersComponent keeps its own
    /// defaults for the rest. The filter values, effective game statuses and three URL templates
    /// are the same for every tile. Only tile-specific fields differ.
    /// </summary>
    private void RenderTopNPlayers(RenderTreeBuilder builder, PairTile tile)
    {
        builder.OpenComponent<TopNPlayersComponent>(0);
        if (tile.TitleIcon.HasValue)
        {
            builder.AddComponentParameter(1, "TitleIcon", tile.TitleIcon);
        }
        if (tile.PlayerAvatarIcon.HasValue)
        {
            builder.AddComponentParameter(2, "PlayerAvatarIcon", tile.PlayerAvatarIcon);
        }
        if (tile.TooltipSuffixText != null)
        {
            builder.AddComponentParameter(3, "TooltipSuffixText", tile.TooltipSuffixText);
        }
        builder.AddComponentParameter(4, "PlayerAvatarClass", tile.PlayerAvatarClass);
        if (tile.OuterPaperClass != null)
        {
            builder.AddComponentParameter(5, "OuterPaperClass", tile.OuterPaperClass);
        }
        builder.AddComponentParameter(6, "TitleClass", tile.TitleClass);
        builder.AddComponentParameter(7, "TopN", tile.TopN);
        builder.AddComponentParameter(8, "GamesThreshold", tile.GamesThreshold);
        builder.AddComponentParameter(9, "Title", tile.Title);
        // Concatenates the shared template with the tile's role suffix. For example, the red-red
        // tiles get Top3GamesUrlTemplate + "&Player1Roles=01&Player2Roles=01", while general tiles
        // get the template alone because RolesQuery defaults to an empty string.
        builder.AddComponentParameter(10, "ClickUrlTemplate", Top3GamesUrlTemplate + tile.RolesQuery);
        builder.AddComponentParameter(11, "TitleTypo", PairTitleFont);
        builder.AddComponentParameter(12, "Sizes", tile.Sizes);
        if (tile.ShowPercentage.HasValue)
        {
            builder.AddComponentParameter(13, "ShowPercentage", tile.ShowPercentage.Value);
        }
        builder.AddComponentParameter(14, "PlayerStatisticsUrlTemplate", PlayerStatisticsUrlTemplate);
        builder.AddComponentParameter(15, "CompareUrlTemplate", CompareUrlTemplate);
        builder.AddComponentParameter(16, "MainPlayerId", PlayerId);
        builder.AddComponentParameter(17, "OrganizationsFilter", OrganizationsFilter);
        builder.AddComponentParameter(18, "DateFromFilter", DateFromFilter);
        builder.AddComponentParameter(19, "DateToFilter", DateToFilter);
        builder.AddComponentParameter(20, "OnlineFilter", Online);
        builder.AddComponentParameter(21, "GamesStatusFilter", GetEffectiveGamesStatuses());
        if (tile.RolesMode.HasValue)
        {
            builder.AddComponentParameter(22, "RolesMode", tile.RolesMode.Value);
        }
        if (tile.Player1Roles != null)
        {
            builder.AddComponentParameter(23, "Player1Roles", tile.Player1Roles);
        }
        if (tile.Player2Roles != null)
        {
            builder.AddComponentParameter(24, "Player2Roles", tile.Player2Roles);
        }
        builder.CloseComponent();
    }

    /// <summary>
    /// Order matters here. The base handler runs first. Then every array is nulled and a render is
    /// forced, so the old tiles are not shown under the new filter. Only then does the reload
    /// start.
    /// </summary>
    protected override async Task OnFilterChanged((MudBlazor.DateRange, bool?, IEnumerable<MafiaOrganizations>, IEnumerable<GamesStatus>) filter)
    {
        await base.OnFilterChanged(filter);
        ResetTop3Blocks();
        StateHasChanged();
        await LoadAllPairsStatistics();
    }

    /// <summary>
    /// Covers all fifteen arrays. A tile array added to GetPairTiles and ApplyOverview must also be
    /// cleared here, or it will survive a filter change.
    /// </summary>
    private void ResetTop3Blocks()
    {
        top3Games = null;
        top3Win = null;
        top3Loose = null;
        top3WinSameTeam = null;
        top3LooseSameTeam = null;
        top3WinDifTeam = null;
        top3LooseDifTeam = null;
        top3RedRedWin = null;
        top3RedRedLoose = null;
        top3RedBlackWin = null;
        top3RedBlackLoose = null;
        top3BlackBlackWin = null;
        top3BlackBlackLoose = null;
        top3BlackRedWin = null;
        top3BlackRedLoose = null;
    }

    /// <summary>
    /// Loads data only when the base handler returns true, and returns that same result to the
    /// caller.
    /// </summary>
    protected override async Task<bool> HandleUrlParameters(Dictionary<string, StringValues> queryParameters)
    {
        if (await base.HandleUrlParameters(queryParameters))
        {
            await LoadAllPairsStatistics();
            return true;
        }
        return false;
    }

    /// <summary>
    /// The whole load is one query round-trip. The flag check and set happen before the first
    /// await, so a second call arriving while this one is awaiting sees the flag and returns
    /// without querying.
    /// </summary>
    private async Task LoadAllPairsStatistics()
    {
        if (isFilterExecuting)
        {
            return;
        }

        isFilterExecuting = true;
        // Forces a render so the filter bar receives IsFilterExecuting = true before the query
        // starts.
        StateHasChanged();

        try
        {
            // Refreshed before the trace scope is opened, so CurrentUser?.Email reflects the
            // refreshed user. A null user passes a null email.
            await InvalidateCurrentUser();
            var requestUrl = await GetCurrentUriForTracing();
            using (
                var traceScope = await outgoingTraceContextAccessor.BeginScope(
                    "PlayerPairs.Statistics",
                    requestUrl,
                    CurrentUser?.Email
                )
            )
            {
                try
                {
                    // TopCount is 10 for subscribed users and 3 otherwise. Null organization or
                    // status filters become empty arrays, so the query never holds null for
                    // either. ToArray also turns any other enumerable into an array.
                    var overviewQuery = new GetPlayerPairsOverviewQuery
                    {
                        MainPlayerId = PlayerId,
                        TopCount = CheckSubscribed() ? 10 : 3,
                        Online = Online,
                        Organizations = (OrganizationsFilter ?? Array.Empty<MafiaOrganizations>()).ToArray(),
                        From = DateFromFilter,
                        To = DateToFilter,
                        GamesStatuses = (GetEffectiveGamesStatuses() ?? Array.Empty<GamesStatus>()).ToArray()
                    };

                    var overview = await getPlayerPairsOverviewQueryHandler.Handle(overviewQuery);
                    ApplyOverview(overview);
                }
                catch (Exception exception)
                {
                    traceScope.MarkError(exception);
                    throw;
                }
            }
        }
        finally
        {
            isFilterExecuting = false;
            StateHasChanged();
        }
    }

    /// <summary>
    /// Copies each result array into its matching field one-to-one. A null overview returns early
    /// and leaves the fields unchanged; after a filter change that means all null.
    /// </summary>
    private void ApplyOverview(SelectPlayerPairsOverviewQueryResult overview)
    {
        if (overview == null)
        {
            return;
        }

        top3Games = overview.Top3Games;
        top3Win = overview.Top3Win;
        top3Loose = overview.Top3Loose;
        top3WinSameTeam = overview.Top3WinSameTeam;
        top3LooseSameTeam = overview.Top3LooseSameTeam;
        top3WinDifTeam = overview.Top3WinDifTeam;
        top3LooseDifTeam = overview.Top3LooseDifTeam;
        top3RedRedWin = overview.Top3RedRedWin;
        top3RedRedLoose = overview.Top3RedRedLoose;
        top3RedBlackWin = overview.Top3RedBlackWin;
        top3RedBlackLoose = overview.Top3RedBlackLoose;
        top3BlackBlackWin = overview.Top3BlackBlackWin;
        top3BlackBlackLoose = overview.Top3BlackBlackLoose;
        top3BlackRedWin = overview.Top3BlackRedWin;
        top3BlackRedLoose = overview.Top3BlackRedLoose;
    }

    /// <summary>
    /// Immutable description of one tile, built by GetPairTiles and read only by RenderPairTile and
    /// RenderTopNPlayers.
    /// </summary>
    private sealed class PairTile
    {
        public bool IsGeneral { get; init; }
        public PlayersPairCustomResultDto[] TopN { get; init; }
        public string Title { get; init; }
        public string TitleClass { get; init; }
        public string PlayerAvatarClass { get; init; }
        public string OuterPaperClass { get; init; }
        public MafiaIcon? TitleIcon { get; init; }
        public MafiaIcon? PlayerAvatarIcon { get; init; }
        public string TooltipSuffixText { get; init; }
        public int GamesThreshold { get; init; } = 10;
        public string RolesQuery { get; init; } = string.Empty;
        public Size[] Sizes { get; init; } = MediumSizes;
        /// <summary>
        /// A null value leaves ShowPercentage off the component's parameters. Likewise, null
        /// RolesMode, Player1Roles, Player2Roles, icons, tooltip suffix and outer class each omit
        /// their parameter.
        /// </summary>
        public bool? ShowPercentage { get; init; }
        public PairGamesRolesMode? RolesMode { get; init; }
        public MafiaRolesEnum[] Player1Roles { get; init; }
        public MafiaRolesEnum[] Player2Roles { get; init; }
    }
}
