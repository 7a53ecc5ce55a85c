/*
 * Shows one fantasy-league team and, for its owner, lets them change its roster, artifacts and
 * advisor. When parameters are set, LoadAllDataAsync fetches the league, the approved players,
 * artifacts and advisors, the team, the player regions and the members' log records, filling the
 * lookup dictionaries before building the display items that read them. Per-member statistics are
 * then recomputed from the log records, and ownership is decided by a second team query made with
 * the user's email. Edit handlers open an overlay and remember the member being edited in
 * currentEditingMember; the selection handlers send a command and patch the local state on
 * success. isMutationInProgress blocks overlapping edits, and BuildRenderTree draws the whole page
 * by hand.
 */
using CalnoLix.Models.DTOs;
using CalnoLix.Models.DTOs.Fantasy;
using CalnoLix.Models.Queries.Elo;
using CalnoLix.Models.Queries.Fantasy;
using CalnoLix.Utils;
using CalnoLix.WebUI.Components;
using CalnoLix.WebUI.Components.FantasyLeague;
using CalnoLix.WebUI.Components.FantasyLeague.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace CalnoLix.WebUI.Pages;

/// <summary>
/// Both route segments carry an int constraint, so a non-numeric id never reaches this page; zero
/// and negative ids do match and are redirected in OnParametersSetAsync.
/// </summary>
[Route("/fantasy-team-details/{LeagueId:int}/{TeamId:int}")]
public class FantasyTeamDetailsPage : BaseViewPage
{
    /// <summary>
    /// League id from the route; it scopes every query made during loading.
    /// </summary>
    [Parameter]
    public int LeagueId { get; set; }

    /// <summary>
    /// Id of the team record being shown; a change of this value is what triggers a reload.
    /// </summary>
    [Parameter]
    public int TeamId { get; set; }

    // Handlers для логов
    [Inject]
    private Services.Interfaces.IBrowserQueryHandler<SelectLeagueLogRecordsQuery, List<FantasyLeagueLogRecordDto>> SelectLeagueLogRecordsQueryHandler { get; set; }

    /// <summary>
    /// Takes the distinct player ids of the team's members and returns a map of player id to
    /// region, which CachePlayerRegionsAsync copies into playerRegions.
    /// </summary>
    [Inject]
    private Services.Interfaces.IBrowserQueryHandler<GetPlayerEloRegionQuery, CalnoLix.Models.QueryResults.GetPlayerEloRegionQueryResult> GetPlayerEloRegionQueryHandler { get; set; }

    /// <summary>
    /// Returns every advisor of the league; only the active ones are kept for display and lookup.
    /// </summary>
    [Inject]
    private Services.Interfaces.IBrowserQueryHandler<SelectLeagueApprovedAdvisorsQuery, List<FantasyLeagueAdvisorDto>> SelectLeagueApprovedAdvisorsQueryHandler { get; set; }

    /// <summary>
    /// Returns every artifact of the league; only the active ones reach approvedArtifactsList and
    /// artifactById.
    /// </summary>
    [Inject]
    private Services.Interfaces.IBrowserQueryHandler<SelectLeagueApprovedArtifactsQuery, List<FantasyLeagueArtifactDto>> SelectLeagueApprovedArtifactsQueryHandler { get; set; }

    /// <summary>
    /// Returns the league's player pool, the source both for member cards and for the owner's card
    /// pools.
    /// </summary>
    [Inject]
    private Services.Interfaces.IBrowserQueryHandler<SelectLeagueApprovedPlayersQuery, List<FantasyLeagueApprovedPlayerDto>> SelectLeagueApprovedPlayersQueryHandler { get; set; }

    /// <summary>
    /// Used twice per load: once by league and team id to fetch the shown team, and once by league
    /// id and the user's email to find the user's own team for the ownership check.
    /// </summary>
    [Inject]
    private Services.Interfaces.IBrowserQueryHandler<SelectLeagueUserTeamQuery, FantasyLeagueUserTeamDto> SelectLeagueUserTeamQueryHandler { get; set; }

    /// <summary>
    /// A null result stops the load with a "league not found" error.
    /// </summary>
    [Inject]
    private Services.Interfaces.IBrowserQueryHandler<GetLeagueQuery, FantasyLeagueDto> GetLeagueQueryHandler { get; set; }

    /// <summary>
    /// Returns the id of the stored team member; HandleCardSelected treats only a positive value as
    /// success.
    /// </summary>
    [Inject]
    public required Services.Interfaces.IBrowserCommandHandler<Models.Commands.FantasyAddPlayerToTeamCommand, int> FantasyAddPlayerToTeamCommandHandler { get; set; }

    /// <summary>
    /// Its returned int is ignored; success is taken to be the absence of an exception.
    /// </summary>
    [Inject]
    public required Services.Interfaces.IBrowserCommandHandler<Models.Commands.FantasyAddArtifactToTeamMemberCommand, int> FantasyAddArtifactToTeamMemberCommandHandler { get; set; }

    /// <summary>
    /// As with the artifact command, only an exception counts as failure.
    /// </summary>
    [Inject]
    public required Services.Interfaces.IBrowserCommandHandler<Models.Commands.FantasyAddAdvisorToTeamCommand, int> FantasyAddAdvisorToTeamCommandHandler { get; set; }

    /// <summary>
    /// Keyed by team member record id, not player id. Each list is ordered newest first, and after
    /// a successful log query every member id has an entry, possibly empty.
    /// </summary>
    private readonly Dictionary<int, List<FantasyLeagueLogRecordDto>> logCache = new();
    /// <summary>
    /// Holds only active artifacts. Member artifacts whose id is missing here are dropped from
    /// display, and trigger counts divide event points by the artifact's Points found here.
    /// </summary>
    private readonly Dictionary<int, FantasyLeagueArtifactDto> artifactById = new();
    /// <summary>
    /// Holds only active advisors; GetTeamAdvisor and the advisor trigger count both resolve
    /// through it.
    /// </summary>
    private readonly Dictionary<int, FantasyLeagueAdvisorDto> advisorById = new();
    /// <summary>
    /// Keyed by player id. If the same player appears twice in the pool, the later entry overwrites
    /// the earlier one.
    /// </summary>
    private readonly Dictionary<int, FantasyLeagueApprovedPlayerDto> approvedPlayersByPlayerId = new();
    /// <summary>
    /// Player id to region. A missing key and a stored null both end up as a null EloRegion on the
    /// card.
    /// </summary>
    private readonly Dictionary<int, Regions?> playerRegions = new();

    /// <summary>
    /// Starts as true so that the first render shows the spinner before any data arrives.
    /// </summary>
    private bool isLoading = true;
    private FantasyLeagueDto? currentLeague;
    private string? loadError;
    /// <summary>
    /// Remembers which team id was last loaded, so that re-setting the same parameters does not
    /// fetch everything again.
    /// </summary>
    private int? lastLoadedTeamId;
    /// <summary>
    /// Null until the load succeeds. When a new member is added, the whole object is replaced
    /// rather than edited in place.
    /// </summary>
    private TeamDisplayItem? team;
    /// <summary>
    /// A single value for the whole page, passed to every member component, so only one tournament
    /// log is open at a time.
    /// </summary>
    private PlayerTournamentLogItem? openedLog;

    // Состояние для выбора карточки игрока
    private bool isCardSelectionVisible;

    // Состояние для выбора артефакта и советника
    private bool isArtifactSelectionVisible;
    private bool isAdvisorSelectionVisible;
    /// <summary>
    /// Set by the player and artifact edit handlers and read by the matching selection handlers. It
    /// is cleared in their finally blocks and when an overlay closes. For an empty slot it is a
    /// placeholder whose Member.Id is 0.
    /// </summary>
    private TeamMemberDisplayItem? currentEditingMember;
    /// <summary>
    /// Filled from the league during loading and handed unchanged to both member and empty-slot
    /// components.
    /// </summary>
    private decimal[] slotMultipliers;
    /// <summary>
    /// Chooses which card pool GetCardsForCurrentRank returns and which rank the artifact overlay
    /// is given.
    /// </summary>
    private FantasyCardRank currentSlotRank = FantasyCardRank.Captain;
    /// <summary>
    /// Filled by BuildCardPools only when the user owns the team, so for other viewers it stays
    /// empty.
    /// </summary>
    private Dictionary<FantasyCardRank, List<PlayerFantasyCard>> cardsByRank = new();
    /// <summary>
    /// The raw, unfiltered player pool; BuildCardPools reads it to build the card pools.
    /// </summary>
    private List<FantasyLeagueApprovedPlayerDto> approvedPlayers = new();
    /// <summary>
    /// Active artifacts, ordered by SortOrder and then by name; this is the list the artifact
    /// overlay shows.
    /// </summary>
    private List<FantasyLeagueArtifactDto> approvedArtifactsList = new();
    /// <summary>
    /// Active advisors in the same order; an empty list blocks advisor editing with a warning.
    /// </summary>
    private List<FantasyLeagueAdvisorDto> approvedAdvisorsList = new();
    /// <summary>
    /// Four palette entries matched to the rarity colours, handed to the overview component for its
    /// pie chart.
    /// </summary>
    private ChartOptions pieChartOptions = new()
    {
        ChartPalette =
        [
            "var(--fantasy-legendary-color)",
            "var(--fantasy-epic-color)",
            "var(--fantasy-rare-color)",
            "var(--fantasy-common-color)"
        ],
        ShowLegend = true,
        ShowLabels = true,
        ShowLegendLabels = true
    };

    /// <summary>
    /// A two-colour palette for the players-versus-artifacts chart in the overview component.
    /// </summary>
    private ChartOptions playerVsArtifactChartOptions = new()
    {
        ChartPalette =
        [
            "#4CAF50",  // зеленый для игроков
            "#9C27B0"   // фиолетовый для артефактов
        ],
        ShowLegend = true,
        ShowLabels = true,
        ShowLegendLabels = true
    };

    // Флаг: является ли текущий пользователь владельцем этой команды
    private bool isOwner;


    // Можно редактировать состав/артефакты: пользователь — владелец И лига не заблокирована И нет незавершённой мутации
    private bool CanEdit => isOwner && currentLeague?.Locked != true && !isMutationInProgress;
    /// <summary>
    /// True while a command is running. Because CanEdit reads it, every edit request and selection
    /// handler returns early until the finally block resets it.
    /// </summary>
    private bool isMutationInProgress;

    /// <summary>
    /// Validates the route ids in order, league first and then team, before any data is loaded.
    /// </summary>
    protected override async Task OnParametersSetAsync()
    {
        await base.OnParametersSetAsync();

        // A non-positive league id leaves for the league list, and replace: true keeps the bad URL
        // out of history.
        if (LeagueId <= 0)
        {
            NavManager.NavigateTo("/fantasy-leagues-list", forceLoad: false, replace: true);
            return;
        }

        // A valid league with a non-positive team id falls back to that league's page.
        if (TeamId <= 0)
        {
            NavManager.NavigateTo(PageRoutes.BuildFantasyLeagueUrl(LeagueId), forceLoad: false, replace: true);
            return;
        }

        // Skipping here means that parameter updates with an unchanged TeamId cause no new fetch.
        if (lastLoadedTeamId == TeamId)
        {
            return;
        }

        // Set before the await, so a second parameter pass during loading does not start another
        // load. A failed load is also not retried until TeamId changes.
        lastLoadedTeamId = TeamId;

        await LoadAllDataAsync();
    }

    /// <summary>
    /// Runs the loads one after another because later steps read what earlier steps stored. Every
    /// early return still passes through finally, which ends the loading state.
    /// </summary>
    private async Task LoadAllDataAsync()
    {
        isLoading = true;
        loadError = null;
        // Renders right away so the spinner is visible during the awaits that follow.
        StateHasChanged();

        try
        {
            currentLeague = await GetLeagueQueryHandler.Handle(new GetLeagueQuery(LeagueId));

            // A missing league stops everything, and the error branch of the render shows this
            // message.
            if (currentLeague == null)
            {
                loadError = "Лига не найдена.";
                return;
            }

            // Taken from the league before any member is built, because the roster components
            // receive it.
            slotMultipliers = currentLeague.GetSlotMultipliers();

            // A null response is treated as an empty list, so the sorting and caches below never
            // see null.
            var approvedPlayers = await SelectLeagueApprovedPlayersQueryHandler.Handle(new SelectLeagueApprovedPlayersQuery(LeagueId))
                                  ?? new List<FantasyLeagueApprovedPlayerDto>();
            var artifacts = await SelectLeagueApprovedArtifactsQueryHandler.Handle(new SelectLeagueApprovedArtifactsQuery(LeagueId))
                            ?? new List<FantasyLeagueArtifactDto>();
            var advisors = await SelectLeagueApprovedAdvisorsQueryHandler.Handle(new SelectLeagueApprovedAdvisorsQuery(LeagueId))
                           ?? new List<FantasyLeagueAdvisorDto>();

            // The local variable shadows the field, so this. is needed to store it.
            this.approvedPlayers = approvedPlayers;
            // Items with a null SortOrder sort last through int.MaxValue, and ties fall back to
            // the name. For example, sort orders 2, null, 1 become 1, 2, null.
            this.approvedArtifactsList = artifacts
                .Where(a => a is { Active: true })
                .OrderBy(a => a.SortOrder ?? int.MaxValue)
                .ThenBy(a => a.ArtifactName)
                .ToList();
            this.approvedAdvisorsList = advisors
                .Where(a => a.Active == true)
                .OrderBy(a => a.SortOrder ?? int.MaxValue)
                .ThenBy(a => a.AdvisorName)
                .ToList();

            // The caches receive the unfiltered lists and apply their own Active filters, except
            // the player cache, which keeps every player.
            InitializeArtifactCache(artifacts);
            InitializeAdvisorCache(advisors);
            InitializeApprovedPlayersCache(approvedPlayers);

            // Queries by team id, so any team of the league can be viewed, not only the user's
            // own.
            var selectTeamQuery = new SelectLeagueUserTeamQuery
            {
                LeagueId = LeagueId,
                TeamId = TeamId
            };

            var teamDto = await SelectLeagueUserTeamQueryHandler.Handle(selectTeamQuery);

            if (teamDto == null)
            {
                loadError = "Команда не найдена.";
                return;
            }

            // Must run before BuildTeamMembers, because creating a member card reads
            // playerRegions.
            await CachePlayerRegionsAsync([teamDto]);

            // Depends on the approved-player and artifact caches filled above; members whose
            // player is not in the pool are left out.
            var members = BuildTeamMembers(teamDto);

            var advisor = GetTeamAdvisor(teamDto);

            // Rank stays 0, which hides the subtitle. TotalPoints comes from the stored team value
            // and is not recomputed from the logs.
            team = new TeamDisplayItem
            {
                Team = teamDto,
                Members = members,
                Rank = 0,
                TotalPoints = teamDto.TotalPoints ?? 0,
                Advisor = advisor
            };

            // Runs after team is assigned, because it reads team.Members and overwrites their
            // statistics.
            await LoadTeamLogsAsync();

            // Определяем, является ли текущий пользователь владельцем этой команды
            if (!string.IsNullOrWhiteSpace(CurrentUser?.Email))
            {
                // Looks up the signed-in user's own team in this league; the user owns the shown
                // team only when its id equals TeamId.
                var myTeam = await SelectLeagueUserTeamQueryHandler.Handle(
                    new SelectLeagueUserTeamQuery(LeagueId, CurrentUser.Email));
                isOwner = myTeam != null && myTeam.Id == TeamId;
            }

            if (isOwner)
            {
                // Card pools are needed only for replacing players, so they are built just for the
                // owner.
                BuildCardPools();
            }

            return;
        }
        catch (Exception exception)
        {
            // Any failure in the steps above becomes a message with the exception text; the
            // finally block still clears loading.
            loadError = $"Не удалось загрузить данные команды: {exception.Message}";
            return;
        }
        finally
        {
            // Always runs, so the page leaves the spinner whether the load succeeded, failed or
            // returned early.
            isLoading = false;
            StateHasChanged();
        }
    }

    /// <summary>
    /// Fetches the log records of all shown members in one query and recomputes each member's
    /// statistics from them.
    /// </summary>
    private async Task LoadTeamLogsAsync()
    {
        if (team == null)
        {
            // With no team there is nothing to attach logs to.
            return;
        }

        // These are team member record ids, matching the log records' MemberId.
        var memberIds = team.Members.Select(m => m.Member.Id).ToList();
        if (memberIds.Count == 0)
        {
            // An empty roster skips the query, and the statistics keep the values they were
            // created with.
            return;
        }

        try
        {
            // One query for all members instead of one query per member.
            var query = new SelectLeagueLogRecordsQuery(memberIds.ToArray());
            var logs = await SelectLeagueLogRecordsQueryHandler.Handle(query) ?? new List<FantasyLeagueLogRecordDto>();

            foreach (var grp in logs.GroupBy(l => l.MemberId))
            {
                // Newest first by DateCalculated; a null date counts as the oldest, so those
                // records sort to the end.
                logCache[grp.Key] = grp.OrderByDescending(l => l.DateCalculated ?? DateTime.MinValue).ToList();
            }

            // Gives members without records an empty list, so the loop below finds an entry for
            // each of them.
            foreach (var id in memberIds.Where(id => !logCache.ContainsKey(id)))
            {
                logCache[id] = new List<FantasyLeagueLogRecordDto>();
            }
        }
        catch (Exception exception)
        {
            // A failure is only reported. The statistics loop still runs, and members without a
            // cached entry fall back to an empty list.
            Snackbar.Add($"Не удалось загрузить логи команды: {exception.Message}", Severity.Error);
        }

        // Every member is recomputed, including those with empty logs, which get the reset branch
        // of UpdateMemberStatistics.
        foreach (var member in team.Members)
        {
            var logs = logCache.TryGetValue(member.Member.Id, out var memberLogs)
                ? memberLogs
                : new List<FantasyLeagueLogRecordDto>();
            UpdateMemberStatistics(member, logs);
        }
    }

    /// <summary>
    /// The property pattern also excludes null entries. The indexer overwrites, so a repeated id
    /// keeps the last one.
    /// </summary>
    private void InitializeArtifactCache(IEnumerable<FantasyLeagueArtifactDto> artifacts)
    {
        foreach (var artifact in artifacts.Where(a => a is { Active: true }))
        {
            artifactById[artifact.Id] = artifact;
        }
    }

    /// <summary>
    /// Only advisors whose Active is true are cached; the others cannot be resolved as a team's
    /// advisor.
    /// </summary>
    private void InitializeAdvisorCache(IEnumerable<FantasyLeagueAdvisorDto> advisors)
    {
        foreach (var advisor in advisors.Where(v => v.Active == true))
        {
            advisorById[advisor.Id] = advisor;
        }
    }

    /// <summary>
    /// Every player is kept whatever their state. A duplicate player id keeps the later entry.
    /// </summary>
    private void InitializeApprovedPlayersCache(IEnumerable<FantasyLeagueApprovedPlayerDto> players)
    {
        foreach (var player in players)
        {
            approvedPlayersByPlayerId[player.PlayerInfo.PlayerId] = player;
        }
    }

    /// <summary>
    /// Загружает и кэширует регионы игроков для всех участников команд.
    /// </summary>
    private async Task CachePlayerRegionsAsync(IEnumerable<FantasyLeagueUserTeamDto> teams)
    {
        // Collects each distinct player id across the given teams; for example, two teams that
        // both hold player 7 produce a single 7.
        var playerIds = teams
            .SelectMany(team => team.Members)
            .Select(member => member.PlayerInfo.PlayerId)
            .Distinct()
            .ToArray();

        // With no players, no region query is sent.
        if (playerIds.Length == 0)
        {
            return;
        }

        var result = await GetPlayerEloRegionQueryHandler.Handle(new GetPlayerEloRegionQuery(playerIds));
        // A null result or a null map leaves the cache as it was.
        if (result?.PlayerEloRegions == null)
        {
            return;
        }

        foreach (var kvp in result.PlayerEloRegions)
        {
            // Overwrites existing keys, so the latest query's region wins.
            playerRegions[kvp.Key] = kvp.Value;
        }
    }

    /// <summary>
    /// Создаёт список <see cref="TeamMemberDisplayItem"/> для участников команды,
    /// отсортированный по позиции слота (Slot).
    /// </summary>
    private List<TeamMemberDisplayItem> BuildTeamMembers(FantasyLeagueUserTeamDto teamDto)
    {
        // Sorts by slot first. Members whose player is missing from the pool map to null, and
        // OfType removes them. For slots 3 and 1, where the slot-1 player is no longer approved,
        // the list holds only the slot-3 member, and the roster shows slot 1 as empty.
        return teamDto.Members
            .OrderBy(member => member.Slot)
            .Select(CreateTeamMemberDisplayItem)
            .OfType<TeamMemberDisplayItem>()
            .ToList();
    }

    /// <summary>
    /// Создаёт элемент отображения одного участника фэнтези-команды с карточкой игрока и артефактами.
    /// </summary>
    private TeamMemberDisplayItem? CreateTeamMemberDisplayItem(FantasyLeagueUserTeamMemberDto member)
    {
        // Without a pool entry there are no starting stats to show, so the member is skipped.
        if (!approvedPlayersByPlayerId.TryGetValue(member.PlayerInfo.PlayerId, out var approvedPlayer))
        {
            return null;
        }

        // The rank comes from the member's slot, not from the player's PossibleSlot, so the card
        // shows the slot it currently fills.
        var playerCard = new PlayerFantasyCard
        {
            PlayerInfo = approvedPlayer.PlayerInfo,
            Rank = FantasyLeagueSettings.ResolveRankBySlot(member.Slot),
            StartingElo = approvedPlayer.StartingElo,
            StartingEloPosition = approvedPlayer.StartingEloPosition,
            StartingWinRate = approvedPlayer.StartingWinRate,
            StartingTop3 = approvedPlayer.StartingTop3,
            StartingTop10 = approvedPlayer.StartingTop10,
            StartingTournamentsCountLast3Month = approvedPlayer.StartingTournamentsCountLast3Month,
            StartingEloTotal = approvedPlayer.StartingEloTotal,
            StartingEloTotalPosition = approvedPlayer.StartingEloTotalPosition,
            StartingTournamentsCountLast6Month = approvedPlayer.StartingTournamentsCountLast6Month,
            StartingTournamentsCountLast12Month = approvedPlayer.StartingTournamentsCountLast12Month,
            StartingWinRateRed = approvedPlayer.StartingWinRateRed,
            StartingWinRateBlack = approvedPlayer.StartingWinRateBlack,
            StartingFirstKilledRate = approvedPlayer.StartingFirstKilledRate,
            StartingAvgLx = approvedPlayer.StartingAvgLx,
            StartingGamesWithAddPointsRate = approvedPlayer.StartingGamesWithAddPointsRate,
            StartingGamesRedWithAddPointsRate = approvedPlayer.StartingGamesRedWithAddPointsRate,
            StartingGamesBlackWithAddPointsRate = approvedPlayer.StartingGamesBlackWithAddPointsRate,
            EloRegion = playerRegions.TryGetValue(member.PlayerInfo.PlayerId, out var region) ? region : null
        };

        // Resolves through the active-artifact cache. Unknown or inactive artifact ids are dropped
        // without a message.
        var artifacts = member.Artifacts
            .Select(artifactMember => artifactById.TryGetValue(artifactMember.ApprovedArtifactId, out var artifact) ? artifact : null)
            .Where(artifact => artifact != null)
            .Select(artifact => artifact!)
            .ToList();

        // Points start from the stored TotalPoints and the other statistics start at zero;
        // UpdateMemberStatistics later replaces them from the logs.
        return new TeamMemberDisplayItem
        {
            Member = member,
            PlayerCard = playerCard,
            Artifacts = artifacts,
            Points = member.TotalPoints ?? 0,
            PlacePoints = 0,
            ArtifactPoints = 0,
            AdvisorPoints = 0,
            MaxGain = 0,
            Tournaments = 0,
            Games = 0,
            ArtifactTriggers = 0,
            Logs = new List<PlayerTournamentLogItem>()
        };
    }

    /// <summary>
    /// Получает советника, назначенного на данную команду, из соответствующего кэша.
    /// </summary>
    private FantasyLeagueAdvisorDto? GetTeamAdvisor(FantasyLeagueUserTeamDto teamDto)
    {
        // A team with no advisor record, or one without an advisor id, has no advisor.
        if (teamDto.Advisor?.ApprovedAdvisorId == null)
        {
            return null;
        }

        // An advisor missing from the active cache is shown as no advisor.
        return advisorById.TryGetValue(teamDto.Advisor.ApprovedAdvisorId.Value, out var advisor) ? advisor : null;
    }

    /// <summary>
    /// Folds a member's log records into totals, a breakdown by event kind, trigger counts and
    /// display rows, then writes them onto the member.
    /// </summary>
    private void UpdateMemberStatistics(TeamMemberDisplayItem member, List<FantasyLeagueLogRecordDto> logs)
    {
        if (logs.Count == 0)
        {
            // With no records, the points fall back to the stored total and every counter returns
            // to zero.
            member.Points = member.Member.TotalPoints ?? 0;
            member.PlacePoints = 0;
            member.ArtifactPoints = 0;
            member.AdvisorPoints = 0;
            member.MaxGain = 0;
            member.Tournaments = 0;
            member.Games = 0;
            member.ArtifactTriggers = 0;
            member.Logs = new List<PlayerTournamentLogItem>();
            return;
        }

        decimal totalPoints = 0;
        decimal placePoints = 0;
        decimal artifactPoints = 0;
        decimal advisorPoints = 0;
        decimal maxGain = 0;
        var artifactTriggerCount = 0;
        var advisorTriggerCount = 0;
        // Counts distinct tournaments, not records; records with tournament ids 5, 5 and 8 give 2.
        var tournaments = logs.Select(l => l.TournamentId).Distinct().Count();

        var games = 0;
        foreach (var log in logs)
        {
            // Totals come from each record's Points, not from the sum of its events. maxGain
            // starts at 0, so for points of −3, 4.5 and 2 the total is 3.5 and maxGain is 4.5,
            // while all-negative records leave maxGain at 0.
            var points = log.Points;
            totalPoints += points;
            if (points > maxGain)
            {
                maxGain = points;
            }

            // Games are counted before the events check, so records without events still add their
            // games.
            games += log.Games;

            // Records with no events add to the totals but to none of the breakdown sums.
            if (log.Events is not { Count: > 0 })
            {
                continue;
            }

            foreach (var evt in log.Events)
            {
                // An event is classified by the first id present, checked in order: artifact, then
                // advisor, then event type. An event with none of the three goes into no
                // breakdown.
                var evtPoints = evt.CalculatePoints();
                if (evt.ApprovedArtifactId.HasValue)
                {
                    artifactPoints += evtPoints;
                    if (artifactById.TryGetValue(evt.ApprovedArtifactId.Value, out var artifact) && artifact.Points > 0)
                    {
                        // The trigger count is event points divided by the artifact's points,
                        // truncated toward zero; 7.5 / 2.5 gives 3 and 6 / 4 gives 1. The Points >
                        // 0 check guards against division by zero.
                        artifactTriggerCount += (int)(evtPoints / artifact.Points);
                    }
                }
                else if (evt.ApprovedAdvisorId.HasValue)
                {
                    advisorPoints += evtPoints;
                    if (advisorById.TryGetValue(evt.ApprovedAdvisorId.Value, out var advisor) && advisor.Points > 0)
                    {
                        // The same truncated division as for artifacts, applied to the advisor's
                        // points.
                        advisorTriggerCount += (int)(evtPoints / advisor.Points);
                    }
                }
                else if (evt.EventTypeId.HasValue)
                {
                    // Placement points are events tied to an event type rather than to an artifact
                    // or advisor.
                    placePoints += evtPoints;
                }
            }
        }

        // Writes the computed values back onto the display item that the member component reads.
        member.Points = totalPoints;
        member.PlacePoints = placePoints;
        member.ArtifactPoints = artifactPoints;
        member.AdvisorPoints = advisorPoints;
        member.MaxGain = maxGain;
        member.Tournaments = tournaments;
        member.Games = games;
        member.ArtifactTriggers = artifactTriggerCount;
        member.AdvisorTriggers = advisorTriggerCount;
        member.Logs = BuildPlayerTournamentLogs(logs);
        // Also rewrites the member record's TotalPoints and LogRecords, so anything reading Member
        // sees totals derived from the logs.
        member.Member.TotalPoints = totalPoints;
        member.Member.LogRecords = logs;
    }

    /// <summary>
    /// Turns records into display rows, newest first by tournament date and falling back to the
    /// calculation date; a record with neither sorts last.
    /// </summary>
    private List<PlayerTournamentLogItem> BuildPlayerTournamentLogs(IEnumerable<FantasyLeagueLogRecordDto> logs)
    {
        var items = new List<PlayerTournamentLogItem>();

        foreach (var log in logs
                     .OrderByDescending(l => l.TournamentDate ?? l.DateCalculated ?? DateTime.MinValue))
        {
            // The table and artifact columns come from the record's own calculations, while the
            // total column is the stored Points.
            var tablePoints = log.CalculateTablePoints();
            var artifactPoints = log.CalculateArtifactPoints();

            items.Add(new PlayerTournamentLogItem
            {
                TournamentDate = (log.TournamentDate ?? log.DateCalculated)?.ToString("dd.MM.yyyy", CultureInfo.InvariantCulture) ?? string.Empty,
                TournamentName = string.IsNullOrWhiteSpace(log.TournamentName) ? $"Турнир #{log.TournamentId}" : log.TournamentName,
                Participants = log.Participants ?? 0,
                Place = log.Place ?? 0,
                TablePoints = tablePoints.ToString("F2", CultureInfo.InvariantCulture),
                ArtifactPoints = artifactPoints.ToString("F2", CultureInfo.InvariantCulture),
                TotalPoints = log.Points.ToString("F2", CultureInfo.InvariantCulture),
                Games = log.Games,
                Events = log.Events?.Select(v => new PlayerTournamentLogEventItem
                {
                    IsArtifactEvent = v.ApprovedArtifactId.HasValue,
                    IsAdvisorEvent = v.ApprovedAdvisorId.HasValue,
                    EventName = v.EventName,
                    EventPoints = v.Points ?? 0,
                    Notes = v.Notes
                }).ToList() ?? []
            });
        }

        return items;
    }

    /// <summary>
    /// Распределяет кандидатов-игроков по рангам (визуальным слотам от Rookie до Captain).
    /// </summary>
    private void BuildCardPools()
    {
        // Clears first, so calling this again rebuilds the pools instead of adding to them.
        cardsByRank.Clear();

        if (approvedPlayers == null)
        {
            return;
        }

        // The league's slot count defaults to 4, and the loop is capped at 4 ranks. SlotsCount 3
        // builds pools for slots 1 to 3; SlotsCount 6 still builds four.
        var slotsCount = currentLeague?.SlotsCount ?? 4;

        for (var i = 1; i <= slotsCount && i <= 4; i++)
        {
            var rank = FantasyLeagueSettings.ResolveRankBySlot((byte)i);
            // A player enters a rank's pool only when their PossibleSlot equals that slot, with
            // the highest StartingElo listed first.
            var cards = approvedPlayers
                .Where(player => player.PlayerInfo != null && player.PossibleSlot == i)
                .OrderByDescending(player => player.StartingElo)
                .Select(player => CreatePlayerCard(player, rank))
                .ToList();

            cardsByRank[rank] = cards;
        }
    }

    /// <summary>
    /// Copies the starting statistics from a pool entry onto a card of the given rank; a missing
    /// region becomes null.
    /// </summary>
    private PlayerFantasyCard CreatePlayerCard(FantasyLeagueApprovedPlayerDto player, FantasyCardRank rank)
    {
        return new PlayerFantasyCard
        {
            PlayerInfo = player.PlayerInfo,
            StartingElo = player.StartingElo,
            StartingEloPosition = player.StartingEloPosition,
            StartingTop10 = player.StartingTop10,
            StartingTop3 = player.StartingTop3,
            StartingTournamentsCountLast3Month = player.StartingTournamentsCountLast3Month,
            StartingWinRate = player.StartingWinRate,
            StartingEloTotal = player.StartingEloTotal,
            StartingEloTotalPosition = player.StartingEloTotalPosition,
            StartingTournamentsCountLast6Month = player.StartingTournamentsCountLast6Month,
            StartingTournamentsCountLast12Month = player.StartingTournamentsCountLast12Month,
            StartingWinRateRed = player.StartingWinRateRed,
            StartingWinRateBlack = player.StartingWinRateBlack,
            StartingFirstKilledRate = player.StartingFirstKilledRate,
            StartingAvgLx = player.StartingAvgLx,
            StartingGamesWithAddPointsRate = player.StartingGamesWithAddPointsRate,
            StartingGamesRedWithAddPointsRate = player.StartingGamesRedWithAddPointsRate,
            StartingGamesBlackWithAddPointsRate = player.StartingGamesBlackWithAddPointsRate,
            Rank = rank,
            EloRegion = playerRegions?.GetValueOrDefault(player.PlayerInfo.PlayerId)
        };
    }

    /// <summary>
    /// Falls back to a generic title while the team is not loaded.
    /// </summary>
    private string GetPageTitle() => team?.Team.TeamName ?? "Детали команды";

    /// <summary>
    /// Rank is set to 0 at load and copied unchanged when members are added, so on this page the
    /// subtitle stays empty.
    /// </summary>
    private string GetPageSubtitle() =>
        team == null || team.Rank == 0 ? string.Empty : $"Место #{team.Rank}";

    /// <summary>
    /// Points with two invariant decimals; 12.5 gives "12.50" followed by the points word.
    /// </summary>
    private string GetPagePoints() =>
        team == null ? string.Empty : $"{team.TotalPoints.ToString("F2", CultureInfo.InvariantCulture)} очков";

    /// <summary>
    /// Returns a completed task so it fits the async EventCallback; the render after the callback
    /// shows the log.
    /// </summary>
    private Task HandleOpenLogAsync(PlayerTournamentLogItem log)
    {
        openedLog = log;
        return Task.CompletedTask;
    }

    /// <summary>
    /// Clearing the field closes whichever log any member component had open.
    /// </summary>
    private Task HandleCloseLogAsync()
    {
        openedLog = null;
        return Task.CompletedTask;
    }

    /// <summary>
    /// Начинает замену игрока в слоте. Показывает оверлей с карточками игроков нужного ранга.
    /// </summary>
    private void HandlePlayerEditRequested(TeamMemberDisplayItem member)
    {
        // Ignored unless the user owns the team, the league is unlocked and no command is running.
        if (!CanEdit)
        {
            return;
        }

        currentEditingMember = member;
        // The card's rank picks the pool, so only players eligible for this slot are offered.
        currentSlotRank = member.PlayerCard.Rank;
        isCardSelectionVisible = true;
        StateHasChanged();
    }

    /// <summary>
    /// Builds a placeholder member with Id 0 for an empty slot, so the same card overlay and
    /// HandleCardSelected serve both replacing and adding.
    /// </summary>
    private void HandleEmptySlotClicked(FantasyCardSlotComponent slotComponent)
    {
        if (!CanEdit || team == null)
        {
            return;
        }

        var rank = slotComponent.Rank;
        // Converts the slot component's rank back into the slot number that the add command needs.
        var slot = ResolveSlotByRank(rank);
        var emptyMember = new TeamMemberDisplayItem
        {
            Member = new FantasyLeagueUserTeamMemberDto
            {
                Id = 0,
                TeamId = team.Team.Id,
                Slot = slot,
                PlayerInfo = new MafiaPlayerInfoDto { PlayerId = 0, Name = string.Empty }
            },
            PlayerCard = new PlayerFantasyCard
            {
                PlayerInfo = new MafiaPlayerInfoDto { PlayerId = 0, Name = string.Empty },
                Rank = rank
            },
            Artifacts = [],
            Points = 0,
            PlacePoints = 0,
            ArtifactPoints = 0,
            AdvisorPoints = 0,
            MaxGain = 0,
            Tournaments = 0,
            Games = 0,
            ArtifactTriggers = 0,
            Logs = []
        };

        currentEditingMember = emptyMember;
        currentSlotRank = rank;
        isCardSelectionVisible = true;
        StateHasChanged();
    }

    /// <summary>
    /// Rookie, Starter and Main map to 1, 2 and 3; any other rank, Captain included, maps to 4.
    /// </summary>
    private byte ResolveSlotByRank(FantasyCardRank rank)
    {
        return rank switch
        {
            FantasyCardRank.Rookie => 1,
            FantasyCardRank.Starter => 2,
            FantasyCardRank.Main => 3,
            _ => 4
        };
    }

    /// <summary>
    /// Null means the slot is empty, which makes RenderRoster draw an empty-slot component.
    /// </summary>
    private TeamMemberDisplayItem? GetMemberForSlot(byte slot)
    {
        return team?.Members.FirstOrDefault(m => m.Member.Slot == slot);
    }

    /// <summary>
    /// Uses the same default of 4 as BuildCardPools, so the roster and the pools agree when the
    /// league gives no count.
    /// </summary>
    private byte GetSlotsCount() => currentLeague?.SlotsCount ?? 4;

    /// <summary>
    /// Начинает замену артефакта у игрока в слоте. Показывает оверлей с артефактами текущего ранга.
    /// </summary>
    private void HandleArtifactEditRequested(TeamMemberDisplayItem member)
    {
        if (!CanEdit)
        {
            return;
        }

        // With no active artifacts the overlay would be empty, so the user gets a warning instead.
        if (approvedArtifactsList == null || approvedArtifactsList.Count == 0)
        {
            Snackbar.Add("Нет одобренных артефактов для выбора.", Severity.Warning);
            return;
        }

        currentEditingMember = member;
        currentSlotRank = member.PlayerCard.Rank;
        isArtifactSelectionVisible = true;
        StateHasChanged();
    }

    /// <summary>
    /// The advisor belongs to the team, so no currentEditingMember is set here.
    /// </summary>
    private void HandleAdvisorEditRequested()
    {
        if (!CanEdit)
        {
            return;
        }

        if (approvedAdvisorsList == null || approvedAdvisorsList.Count == 0)
        {
            Snackbar.Add("Нет доступных советников для выбора.", Severity.Warning);
            return;
        }

        isAdvisorSelectionVisible = true;
        StateHasChanged();
    }

    /// <summary>
    /// Null when the current rank has no pool, for example when the league has fewer slots. Players
    /// holding other ranks on this team are removed, while the current slot's player stays. With
    /// player 10 as Rookie and player 20 as Captain, editing Captain hides 10 and keeps 20.
    /// </summary>
    private List<PlayerFantasyCard>? GetCardsForCurrentRank()
    {
        if (!cardsByRank.TryGetValue(currentSlotRank, out var cards))
        {
            return null;
        }

        var usedPlayerIds = new HashSet<int>();
        if (team != null)
        {
            foreach (var member in team.Members)
            {
                if (member.PlayerCard.Rank != currentSlotRank)
                {
                    usedPlayerIds.Add(member.PlayerCard.PlayerInfo.PlayerId);
                }
            }
        }

        // Returns the cached list itself when nothing needs to be excluded, so no copy is made.
        return usedPlayerIds.Count == 0
            ? cards
            : cards.Where(c => c.PlayerInfo != null && !usedPlayerIds.Contains(c.PlayerInfo.PlayerId)).ToList();
    }

    /// <summary>
    /// Gathers the artifact ids held by every member; the artifact overlay receives them as
    /// UsedArtifactIds.
    /// </summary>
    private HashSet<int> GetUsedArtifactIds()
    {
        var used = new HashSet<int>();
        if (team == null)
        {
            return used;
        }

        foreach (var member in team.Members)
        {
            foreach (var artifact in member.Artifacts)
            {
                used.Add(artifact.Id);
            }
        }

        return used;
    }

    /// <summary>
    /// Срабатывает при выборе карточки игрока. Проверяет, не занят ли игрок в другом слоте.
    /// </summary>
    private async Task HandleCardSelected(PlayerFantasyCard card)
    {
        // A second click during a running command, or a selection without a pending edit, is
        // ignored.
        if (isMutationInProgress || team == null || currentEditingMember == null)
        {
            return;
        }

        // Compares by reference to skip the slot being edited, so choosing the same player again
        // for that slot is allowed.
        var usedPlayer = team.Members.FirstOrDefault(m =>
            m != currentEditingMember && m.PlayerCard.PlayerInfo.PlayerId == card.PlayerInfo.PlayerId);
        if (usedPlayer != null)
        {
            Snackbar.Add($"{card.PlayerInfo.Name} уже выбран в другом слоте.", Severity.Warning);
            return;
        }

        // Hides the overlay and marks the mutation before awaiting, so the UI reflects the change
        // while the command runs.
        isCardSelectionVisible = false;
        isMutationInProgress = true;
        StateHasChanged();

        try
        {
            // The slot comes from the member being edited, and for a placeholder from the empty
            // slot that was clicked.
            var teamMemberId = await FantasyAddPlayerToTeamCommandHandler.Handle(new Models.Commands.FantasyAddPlayerToTeamCommand
            {
                PlayerId = card.PlayerInfo.PlayerId,
                Slot = currentEditingMember.Member.Slot,
                TeamId = team.Team.Id,
            });

            // A zero or negative id leaves local state untouched, and no message is shown.
            if (teamMemberId > 0)
            {
                // Id 0 marks the placeholder created by HandleEmptySlotClicked, which is not yet
                // part of team.Members.
                var isNewMember = currentEditingMember.Member.Id == 0;

                currentEditingMember.PlayerCard = card;
                // Replaces the member record with the new id and player but keeps the slot's
                // artifacts and stored points.
                currentEditingMember.Member = new FantasyLeagueUserTeamMemberDto
                {
                    Id = teamMemberId,
                    TeamId = team.Team.Id,
                    Slot = currentEditingMember.Member.Slot,
                    PlayerInfo = card.PlayerInfo,
                    Artifacts = currentEditingMember.Member.Artifacts,
                    TotalPoints = currentEditingMember.Member.TotalPoints
                };

                if (isNewMember)
                {
                    // A new member is appended and the list is sorted by slot again, so
                    // GetMemberForSlot finds it; the team object is rebuilt with the other fields
                    // copied.
                    team = new TeamDisplayItem
                    {
                        Team = team.Team,
                        Members = team.Members.Append(currentEditingMember).OrderBy(m => m.Member.Slot).ToList(),
                        Rank = team.Rank,
                        TotalPoints = team.TotalPoints,
                        Advisor = team.Advisor
                    };
                }

                // The slot name comes from the card's rank.
                var slotName = FantasyLeagueSettings.ResolveSlotName(card.Rank);
                Snackbar.Add($"{card.PlayerInfo.Name} занял позицию {slotName}.", Severity.Success);
            }

            return;
        }
        catch (Exception exception)
        {
            Snackbar.Add($"Ошибка при замене игрока: {exception.Message}", Severity.Error);
            return;
        }
        finally
        {
            // Runs on success, on failure and on a non-positive id alike, which unblocks editing
            // and closes any pending edit.
            currentEditingMember = null;
            isMutationInProgress = false;
            StateHasChanged();
        }
    }

    /// <summary>
    /// Срабатывает при выборе артефакта.
    /// </summary>
    private async Task HandleArtifactSelected(FantasyLeagueArtifactDto artifact)
    {
        // Requires a pending member from HandleArtifactEditRequested; any other state ignores the
        // click.
        if (isMutationInProgress || currentEditingMember == null)
        {
            return;
        }

        isArtifactSelectionVisible = false;
        isMutationInProgress = true;
        StateHasChanged();

        try
        {
            // Assigns by team member record id and the chosen artifact's id.
            var command = new Models.Commands.FantasyAddArtifactToTeamMemberCommand
            {
                TeamMemberId = currentEditingMember.Member.Id,
                ApprovedArtifactId = artifact.Id
            };

            await FantasyAddArtifactToTeamMemberCommandHandler.Handle(command);

            // Locally the member ends up with just this one artifact, replacing whatever was shown
            // before.
            currentEditingMember.Artifacts = [artifact];
            Snackbar.Add($"\"{artifact.ArtifactName}\" назначен игроку {currentEditingMember.PlayerCard.PlayerInfo.Name}.", Severity.Success);

            return;
        }
        catch (Exception exception)
        {
            Snackbar.Add($"Ошибка при добавлении артефакта: {exception.Message}", Severity.Error);
            return;
        }
        finally
        {
            currentEditingMember = null;
            isMutationInProgress = false;
            StateHasChanged();
        }
    }

    /// <summary>
    /// Assigns an advisor to the whole team; no member state is involved.
    /// </summary>
    private async Task HandleAdvisorSelected(FantasyLeagueAdvisorDto advisor)
    {
        if (isMutationInProgress || team == null)
        {
            return;
        }

        isAdvisorSelectionVisible = false;
        isMutationInProgress = true;
        StateHasChanged();

        try
        {
            var command = new Models.Commands.FantasyAddAdvisorToTeamCommand
            {
                TeamId = team.Team.Id,
                ApprovedAdvisorId = advisor.Id
            };

            await FantasyAddAdvisorToTeamCommandHandler.Handle(command);

            // Changed in place, so the advisor tag shows the new advisor on the next render.
            team.Advisor = advisor;
            Snackbar.Add($"Советник \"{advisor.AdvisorName}\" назначен.", Severity.Success);

            return;
        }
        catch (Exception exception)
        {
            Snackbar.Add($"Ошибка при назначении советника: {exception.Message}", Severity.Error);
            return;
        }
        finally
        {
            // No editing member needs clearing here, unlike the player and artifact handlers.
            isMutationInProgress = false;
            StateHasChanged();
        }
    }

    /// <summary>
    /// Called by the overlay's auto-close and by the scroll area's close button; it drops the
    /// pending edit.
    /// </summary>
    private void OnCardSelectionClosed()
    {
        isCardSelectionVisible = false;
        currentEditingMember = null;
    }

    /// <summary>
    /// Closing without a choice drops the pending member, so a later selection cannot reach a stale
    /// one.
    /// </summary>
    private void OnArtifactSelectionClosed()
    {
        isArtifactSelectionVisible = false;
        currentEditingMember = null;
    }

    /// <summary>
    /// The advisor flow keeps no per-member state, so only visibility is reset.
    /// </summary>
    private void OnAdvisorSelectionClosed()
    {
        isAdvisorSelectionVisible = false;
    }

    /// <summary>
    /// Normal navigation that adds a history entry, unlike the replace-style redirects used for bad
    /// ids.
    /// </summary>
    private Task NavigateBackToLeague()
    {
        NavManager.NavigateTo(PageRoutes.BuildFantasyLeagueUrl(LeagueId));
        return Task.CompletedTask;
    }

    /// <summary>
    /// Sequence numbers are fixed per call site so that Blazor's diff can match frames between
    /// renders. The branches are exclusive: loading, then error, then missing team, then the team
    /// itself.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.OpenElement(1, "div");
        builder.AddAttribute(2, "class", "fantasy-team-details-page-root");

        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "fantasy-team-details-actions");
        // The back button is outside the branches, so it shows in every state, including loading
        // and error.
        builder.OpenComponent<MudButton>(5);
        builder.AddAttribute(6, "Variant", Variant.Text);
        builder.AddAttribute(7, "StartIcon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M20 11H7.83l5.59-5.59L12 4l-8 8 8 8 1.41-1.41L7.83 13H20v-2z\"/>");
        builder.AddAttribute(8, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, NavigateBackToLeague));
        builder.AddAttribute(9, "Class", "fantasy-team-page-back-button");
        builder.AddAttribute(10, "ChildContent", (RenderFragment)(content => content.AddContent(11, "Назад к лиге")));
        builder.CloseComponent();
        builder.CloseElement();

        // Checked first, so a stale loadError or team is hidden while a reload runs.
        if (isLoading)
        {
            builder.OpenComponent<MudStack>(20);
            builder.AddAttribute(21, "AlignItems", AlignItems.Center);
            builder.AddAttribute(22, "Justify", Justify.Center);
            builder.AddAttribute(23, "Spacing", 2);
            builder.AddAttribute(24, "Class", "fantasy-team-details-loading");
            builder.AddAttribute(25, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<MudProgressCircular>(26);
                content.AddAttribute(27, "Color", Color.Primary);
                content.AddAttribute(28, "Size", Size.Large);
                content.AddAttribute(29, "Indeterminate", true);
                content.CloseComponent();

                content.OpenComponent<MudText>(30);
                content.AddAttribute(31, "Typo", Typo.subtitle1);
                content.AddAttribute(32, "ChildContent", (RenderFragment)(text => text.AddContent(33, "Загружаем команду...")));
                content.CloseComponent();
            }));
            builder.CloseComponent();
        }
        else if (!string.IsNullOrWhiteSpace(loadError))
        {
            // Shows whichever message LoadAllDataAsync stored, including the exception text.
            builder.OpenComponent<MudAlert>(40);
            builder.AddAttribute(41, "Severity", Severity.Error);
            builder.AddAttribute(42, "Dense", true);
            builder.AddAttribute(43, "ChildContent", (RenderFragment)(content => content.AddContent(44, loadError)));
            builder.CloseComponent();
        }
        else if (team == null)
        {
            // Reached only when loading has finished without an error but no team was set.
            builder.OpenComponent<MudText>(50);
            builder.AddAttribute(51, "Typo", Typo.body1);
            builder.AddAttribute(52, "ChildContent", (RenderFragment)(content => content.AddContent(53, "Не удалось загрузить данные команды.")));
            builder.CloseComponent();
        }
        else
        {
            RenderTeam(builder);
        }

        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Draws the title block, the overview panel and the roster, plus the edit overlays when
    /// editing is allowed.
    /// </summary>
    private void RenderTeam(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudStack>(100);
        builder.AddAttribute(101, "Row", true);
        builder.AddAttribute(102, "Class", "fantasy-team-dialog-title-block");
        builder.AddAttribute(103, "Spacing", 0);
        builder.AddAttribute(104, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<MudText>(105);
            content.AddAttribute(106, "Typo", Typo.h5);
            content.AddAttribute(107, "Class", "fantasy-team-dialog-title");
            content.AddAttribute(108, "ChildContent", (RenderFragment)(text => text.AddContent(109, GetPageTitle())));
            content.CloseComponent();

            // The subtitle and points lines are added only when their text is not blank.
            if (!string.IsNullOrWhiteSpace(GetPageSubtitle()))
            {
                content.OpenComponent<MudText>(110);
                content.AddAttribute(111, "Typo", Typo.subtitle1);
                content.AddAttribute(112, "Class", "fantasy-team-dialog-subtitle");
                content.AddAttribute(113, "ChildContent", (RenderFragment)(text => text.AddContent(114, GetPageSubtitle())));
                content.CloseComponent();
            }

            if (!string.IsNullOrWhiteSpace(GetPagePoints()))
            {
                content.OpenComponent<MudText>(115);
                content.AddAttribute(116, "Typo", Typo.subtitle1);
                content.AddAttribute(117, "Class", "fantasy-team-dialog-points");
                content.AddAttribute(118, "ChildContent", (RenderFragment)(text => text.AddContent(119, GetPagePoints())));
                content.CloseComponent();
            }
        }));
        builder.CloseComponent();

        // team is not null here, since BuildRenderTree calls this method only in that case. An
        // empty roster ends the page for viewers, but an owner still gets the empty slots to fill.
        if (team!.Members.Count == 0 && !CanEdit)
        {
            builder.OpenComponent<MudText>(120);
            builder.AddAttribute(121, "Typo", Typo.body2);
            builder.AddAttribute(122, "Align", Align.Center);
            builder.AddAttribute(123, "Class", "empty-roster");
            builder.AddAttribute(124, "ChildContent", (RenderFragment)(content => content.AddContent(125, "Нет данных о составе команды.")));
            builder.CloseComponent();
            return;
        }

        builder.OpenElement(130, "div");
        builder.AddAttribute(131, "class", "team-dialog-body");
        builder.OpenElement(132, "div");
        builder.AddAttribute(133, "class", "team-dialog-layout");

        builder.OpenElement(134, "div");
        builder.AddAttribute(135, "class", "team-dialog-overview-panel");
        builder.OpenComponent<FantasyTeamItemOverviewComponent>(136);
        builder.AddAttribute(137, "Team", team);
        builder.AddAttribute(138, "PieChartOptions", pieChartOptions);
        builder.AddAttribute(139, "PlayerVsArtifactChartOptions", playerVsArtifactChartOptions);
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(140, "div");
        builder.AddAttribute(141, "class", "team-dialog-members-panel section");

        builder.OpenElement(142, "div");
        builder.AddAttribute(143, "class", "section-heading members-heading");
        // Added as raw markup, so the span is rendered as HTML rather than as text.
        builder.AddMarkupContent(144, "<span>🤠 Члены Организации</span>");
        RenderAdvisorTag(builder);
        builder.CloseElement();

        builder.OpenElement(145, "div");
        builder.AddAttribute(146, "class", "roster");
        RenderRoster(builder);
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        // The overlays exist in the tree only while CanEdit is true.
        if (CanEdit)
        {
            RenderEditOverlays(builder);
        }
    }

    /// <summary>
    /// With an advisor, shows a popover tag whose edit action is wired only for editors; without
    /// one, editors get a clickable hint, provided any advisors exist.
    /// </summary>
    private void RenderAdvisorTag(RenderTreeBuilder builder)
    {
        if (!string.IsNullOrWhiteSpace(team?.Advisor?.AdvisorName))
        {
            builder.OpenComponent<MobilePopoverComponent>(200);
            builder.AddAttribute(201, "TooltipClass", "bg-transparent");
            // Non-editors get a default callback, which does nothing.
            builder.AddAttribute(202, "OnEditClick", CanEdit ? EventCallback.Factory.Create(this, HandleAdvisorEditRequested) : default);
            builder.AddAttribute(203, "EditButtonText", "Заменить советника");
            builder.AddAttribute(204, "TriggerContent", (RenderFragment)(trigger =>
            {
                trigger.OpenComponent<MudText>(205);
                trigger.AddAttribute(206, "Class", "team-advisor-tag" + (CanEdit ? " editable-tag" : string.Empty));
                trigger.AddAttribute(207, "ChildContent", (RenderFragment)(text =>
                {
                    text.AddContent(208, "(Советник: ");
                    text.AddContent(209, team.Advisor.AdvisorName);
                    text.AddContent(210, ")");
                }));
                trigger.CloseComponent();
            }));
            builder.AddAttribute(211, "Content", (RenderFragment)(content =>
            {
                content.OpenComponent<FantasyAdvisorCardComponent>(212);
                content.AddAttribute(213, "Advisor", team.Advisor);
                content.AddAttribute(214, "ShowDescription", true);
                content.CloseComponent();
            }));
            builder.CloseComponent();
        }
        else if (CanEdit && approvedAdvisorsList != null && approvedAdvisorsList.Count > 0)
        {
            builder.OpenComponent<MudText>(220);
            builder.AddAttribute(221, "Class", "team-advisor-tag editable-tag empty-slot-hint");
            builder.AddAttribute(222, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleAdvisorEditRequested));
            builder.AddAttribute(223, "ChildContent", (RenderFragment)(content => content.AddContent(224, "(Назначить советника)")));
            builder.CloseComponent();
        }
    }

    /// <summary>
    /// Walks every slot from 1 to the slot count, drawing a member component for a filled slot and
    /// an empty-slot component otherwise, so gaps stay visible.
    /// </summary>
    private void RenderRoster(RenderTreeBuilder builder)
    {
        for (byte slot = 1; slot <= GetSlotsCount(); slot++)
        {
            var member = GetMemberForSlot(slot);
            if (member != null)
            {
                builder.OpenComponent<FantasyTeamMemberComponent>(300);
                builder.AddAttribute(301, "Member", member);
                builder.AddAttribute(302, "OpenedLog", openedLog);
                builder.AddAttribute(303, "OpenLogRequested", EventCallback.Factory.Create<PlayerTournamentLogItem>(this, HandleOpenLogAsync));
                builder.AddAttribute(304, "CloseLogRequested", EventCallback.Factory.Create(this, HandleCloseLogAsync));
                builder.AddAttribute(305, "SlotMultipliers", slotMultipliers);
                builder.AddAttribute(306, "IsEditable", CanEdit);
                builder.AddAttribute(307, "OnPlayerEditRequested", EventCallback.Factory.Create<TeamMemberDisplayItem>(this, HandlePlayerEditRequested));
                builder.AddAttribute(308, "OnArtifactEditRequested", EventCallback.Factory.Create<TeamMemberDisplayItem>(this, HandleArtifactEditRequested));
                builder.CloseComponent();
            }
            else
            {
                var rank = FantasyLeagueSettings.ResolveRankBySlot(slot);
                builder.OpenComponent<FantasyCardSlotComponent>(310);
                builder.AddAttribute(311, "Rank", rank);
                builder.AddAttribute(312, "CardInSlot", (PlayerFantasyCard?)null);
                builder.AddAttribute(313, "SlotMultipliers", slotMultipliers);
                // Passes the negation of CanEdit as IsBusy, so the empty slot is marked busy for
                // anyone who cannot edit.
                builder.AddAttribute(314, "IsBusy", (bool?)!CanEdit);
                builder.AddAttribute(315, "OnSlotClick", EventCallback.Factory.Create<FantasyCardSlotComponent>(this, HandleEmptySlotClicked));
                builder.CloseComponent();
            }
        }
    }

    /// <summary>
    /// Stacks the card, artifact and advisor overlays at z-index 5, 6 and 7, with AutoClose routing
    /// outside clicks to their close handlers. The mutation overlay has no AutoClose, so it stays
    /// up until the command finishes.
    /// </summary>
    private void RenderEditOverlays(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudOverlay>(400);
        builder.AddAttribute(401, "Visible", isCardSelectionVisible);
        builder.AddAttribute(402, "DarkBackground", true);
        builder.AddAttribute(403, "AutoClose", true);
        builder.AddAttribute(404, "ZIndex", 5);
        builder.AddAttribute(405, "OnClosed", EventCallback.Factory.Create(this, OnCardSelectionClosed));
        builder.AddAttribute(406, "Class", "cards-overlay");
        builder.AddAttribute(407, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<FantasyCardsScrollAreaComponent>(408);
            // Evaluated on each render, so the cards follow the current currentSlotRank and team
            // members.
            content.AddAttribute(409, "PlayerCards", GetCardsForCurrentRank());
            content.AddAttribute(410, "OnCardClick", EventCallback.Factory.Create<PlayerFantasyCard>(this, HandleCardSelected));
            content.AddAttribute(411, "OnClose", EventCallback.Factory.Create(this, OnCardSelectionClosed));
            content.AddAttribute(412, "Rank", currentSlotRank);
            content.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<MudOverlay>(420);
        builder.AddAttribute(421, "Visible", isArtifactSelectionVisible);
        builder.AddAttribute(422, "DarkBackground", true);
        builder.AddAttribute(423, "AutoClose", true);
        builder.AddAttribute(424, "ZIndex", 6);
        builder.AddAttribute(425, "OnClosed", EventCallback.Factory.Create(this, OnArtifactSelectionClosed));
        builder.AddAttribute(426, "Class", "artifacts-overlay");
        builder.AddAttribute(427, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<FantasyArtifactsScrollAreaComponent>(428);
            content.AddAttribute(429, "Artifacts", approvedArtifactsList);
            content.AddAttribute(430, "Rank", currentSlotRank);
            // Recomputed on each render from the team's current artifacts.
            content.AddAttribute(431, "UsedArtifactIds", GetUsedArtifactIds());
            content.AddAttribute(432, "OnArtifactClick", EventCallback.Factory.Create<FantasyLeagueArtifactDto>(this, HandleArtifactSelected));
            content.AddAttribute(433, "OnClose", EventCallback.Factory.Create(this, OnArtifactSelectionClosed));
            content.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<MudOverlay>(440);
        builder.AddAttribute(441, "Visible", isAdvisorSelectionVisible);
        builder.AddAttribute(442, "DarkBackground", true);
        builder.AddAttribute(443, "AutoClose", true);
        builder.AddAttribute(444, "ZIndex", 7);
        builder.AddAttribute(445, "OnClosed", EventCallback.Factory.Create(this, OnAdvisorSelectionClosed));
        builder.AddAttribute(446, "Class", "artifacts-overlay");
        builder.AddAttribute(447, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<FantasyAdvisorsScrollAreaComponent>(448);
            content.AddAttribute(449, "Advisors", approvedAdvisorsList);
            content.AddAttribute(450, "OnAdvisorClick", EventCallback.Factory.Create<FantasyLeagueAdvisorDto>(this, HandleAdvisorSelected));
            content.AddAttribute(451, "OnClose", EventCallback.Factory.Create(this, OnAdvisorSelectionClosed));
            content.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<MudOverlay>(460);
        // Bound directly to the mutation flag, so the spinner shows for as long as a command is
        // running.
        builder.AddAttribute(461, "Visible", isMutationInProgress);
        builder.AddAttribute(462, "DarkBackground", true);
        builder.AddAttribute(463, "Class", "fantasy-global-loading-overlay");
        builder.AddAttribute(464, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<MudProgressCircular>(465);
            content.AddAttribute(466, "Indeterminate", true);
            content.AddAttribute(467, "Size", Size.Large);
            content.AddAttribute(468, "Color", Color.Primary);
            content.AddAttribute(469, "Class", "global-loading-spinner");
            content.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
