/*
 * Code-behind for the dialog that shows one fantasy team's details and lets the team's owner swap
 * players, artifacts and the advisor. Parameters supply the team, the approved players, artifacts
 * and advisors, and the lock and ownership flags. For owners, the approved players are grouped
 * once into card pools keyed by rank. An edit request records the member being edited and opens a
 * picker. The picker's selection handler sends a browser command and then patches the displayed
 * team in place. The shared isMutationInProgress flag switches CanEdit off, so only one command
 * runs at a time.
 */
using System.Globalization;
using CalnoLix.Models.Commands;
using CalnoLix.Models.DTOs.Fantasy;
using CalnoLix.Utils;
using CalnoLix.WebUI.Components.FantasyLeague.Models;
using CalnoLix.WebUI.Services.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace CalnoLix.WebUI.Components.FantasyLeague;

public partial class FantasyTeamDetailsDialog
{
    /// <summary>
    /// Log entry shown in the nested log view; null means no log is open.
    /// </summary>
    private PlayerTournamentLogItem? openedLog;
    /// <summary>
    /// Set from just before a command is sent until its finally block, which switches CanEdit off
    /// and makes the selection handlers return early.
    /// </summary>
    private bool isMutationInProgress;

    [Parameter]
    public TeamDisplayItem? Team { get; set; }

    [Parameter]
    public ChartOptions? PieChartOptions { get; set; }

    [Parameter]
    public ChartOptions? PlayerVsArtifactChartOptions { get; set; }

    [Parameter]
    public decimal[]? SlotMultipliers { get; set; }

    [Parameter]
    public bool IsOwner { get; set; }

    [Parameter]
    public bool? LeagueLocked { get; set; }

    [Parameter]
    public int LeagueId { get; set; }

    [Parameter]
    public List<FantasyLeagueApprovedPlayerDto>? ApprovedPlayers { get; set; }

    [Parameter]
    public List<FantasyLeagueArtifactDto>? ApprovedArtifacts { get; set; }

    [Parameter]
    public List<FantasyLeagueAdvisorDto>? ApprovedAdvisors { get; set; }

    [Parameter]
    public Dictionary<int, Regions?>? PlayerRegions { get; set; }

    [CascadingParameter]
    public IMudDialogInstance? MudDialog { get; set; }

    [Parameter]
    public byte SlotsCount { get; set; } = 4;

    [Inject]
    public required IBrowserCommandHandler<FantasyAddPlayerToTeamCommand, int> FantasyAddPlayerToTeamCommandHandler { get; set; }

    [Inject]
    public required IBrowserCommandHandler<FantasyAddArtifactToTeamMemberCommand, int> FantasyAddArtifactToTeamMemberCommandHandler { get; set; }

    [Inject]
    public required IBrowserCommandHandler<FantasyAddAdvisorToTeamCommand, int> FantasyAddAdvisorToTeamCommandHandler { get; set; }

    /// <summary>
    /// A null LeagueLocked counts as unlocked, so editing needs ownership, a league not known to be
    /// locked, and no command in flight.
    /// </summary>
    private bool CanEdit => IsOwner && !(LeagueLocked ?? false) && !isMutationInProgress;

    /// <summary>
    /// Rank whose card pool the player picker lists; each edit request sets it from the member's
    /// current card.
    /// </summary>
    private FantasyCardRank currentSlotRank = FantasyCardRank.Strong;

    /// <summary>
    /// Card pools keyed by rank, each ordered by starting Elo from highest to lowest; filled only
    /// by BuildCardPools.
    /// </summary>
    private Dictionary<FantasyCardRank, List<PlayerFantasyCard>> cardsByRank = new();

    protected override void OnParametersSet()
    {
        base.OnParametersSet();

        // Pools are built once, for owners only. When SlotsCount is at least 1, the dictionary
        // gets a key for every slot even if its list is empty, so it is not rebuilt on later
        // parameter sets. When SlotsCount is 0, the dictionary stays empty and this check runs
        // again each time.
        if (IsOwner && ApprovedPlayers != null && cardsByRank.Count == 0)
        {
            BuildCardPools();
        }
    }

    private void BuildCardPools()
    {
        cardsByRank.Clear();
        if (ApprovedPlayers == null)
        {
            return;
        }

        // Slots are 1-based and capped at 4. For example, SlotsCount 3 visits slots 1, 2 and 3,
        // and SlotsCount 6 still stops at 4. If two slots resolve to the same rank, the later
        // slot's list replaces the earlier one.
        for (int slot = 1; slot <= SlotsCount && slot <= 4; slot++)
        {
            var rank = FantasyLeagueSettings.ResolveRankBySlot((byte)slot);
            // Only players whose PossibleSlot equals this slot and who have PlayerInfo go into the
            // pool. The null filter is what makes the null-forgiving PlayerInfo access in
            // CreatePlayerCard hold.
            var cards = ApprovedPlayers
                .Where(player => player.PlayerInfo != null && player.PossibleSlot == slot)
                .OrderByDescending(player => player.StartingElo)
                .Select(player => CreatePlayerCard(player, rank))
                .ToList();

            cardsByRank[rank] = cards;
        }
    }

    /// <summary>
    /// Copies the starting statistics onto a card. EloRegion is null when PlayerRegions is null or
    /// has no entry for the player.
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
            EloRegion = PlayerRegions?.GetValueOrDefault(player.PlayerInfo!.PlayerId),
            Rank = rank
        };
    }

    private string GetDialogTitle()
    {
        return Team?.Team.TeamName ?? "Детали команды";
    }

    private string GetDialogSubtitle()
    {
        if (Team == null)
        {
            return string.Empty;
        }

        return $"Место #{Team.Rank}";
    }

    /// <summary>
    /// Invariant culture fixes the decimal separator as a dot, so 12.5 points shows as "12.50"
    /// whatever the browser's culture is.
    /// </summary>
    private string GetDialogPoints()
    {
        if (Team == null)
        {
            return string.Empty;
        }

        return Team.TotalPoints.ToString("F2", CultureInfo.InvariantCulture) + " очков";
    }

    private Task HandleOpenLogAsync(PlayerTournamentLogItem log)
    {
        openedLog = log;
        return Task.CompletedTask;
    }

    private Task HandleCloseLogAsync()
    {
        openedLog = null;
        return Task.CompletedTask;
    }

    private void CloseDialog()
    {
        MudDialog?.Close();
    }

    private bool isCardSelectionVisible;
    private bool isArtifactSelectionVisible;
    private bool isAdvisorSelectionVisible;
    private TeamMemberDisplayItem? currentEditingMember;

    /// <summary>
    /// Stores the member and its rank so that GetCardsForCurrentRank and HandleCardSelected both
    /// work on the same slot.
    /// </summary>
    private void HandlePlayerEditRequested(TeamMemberDisplayItem member)
    {
        if (!CanEdit)
        {
            return;
        }

        currentEditingMember = member;
        currentSlotRank = member.PlayerCard.Rank;
        isCardSelectionVisible = true;
        StateHasChanged();
    }

    private void HandleArtifactEditRequested(TeamMemberDisplayItem member)
    {
        if (!CanEdit)
        {
            return;
        }

        // Warns and stops before opening the picker when nothing can be chosen, so
        // currentEditingMember is not left set.
        if (ApprovedArtifacts == null || ApprovedArtifacts.Count == 0)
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
    /// The advisor belongs to the whole team, so no member is recorded here.
    /// </summary>
    private void HandleAdvisorEditRequested()
    {
        if (!CanEdit)
        {
            return;
        }

        if (ApprovedAdvisors == null || ApprovedAdvisors.Count == 0)
        {
            Snackbar.Add("Нет доступных советников для выбора.", Severity.Warning);
            return;
        }

        isAdvisorSelectionVisible = true;
        StateHasChanged();
    }

    /// <summary>
    /// Returns null when no pool exists for the rank. For example, if members hold players 7 and 9
    /// in other ranks, those two are removed from the pool. Players in slots of the current rank
    /// stay listed. When no player is excluded, the cached list itself is returned, not a copy.
    /// </summary>
    private List<PlayerFantasyCard>? GetCardsForCurrentRank()
    {
        if (!cardsByRank.TryGetValue(currentSlotRank, out var allCards))
        {
            return null;
        }

        var usedPlayerIds = new HashSet<int>();
        if (Team != null)
        {
            foreach (var m in Team.Members)
            {
                if (m.PlayerCard.Rank != currentSlotRank)
                {
                    usedPlayerIds.Add(m.PlayerCard.PlayerInfo.PlayerId);
                }
            }
        }

        return usedPlayerIds.Count > 0
            ? allCards.Where(c => c.PlayerInfo != null && !usedPlayerIds.Contains(c.PlayerInfo.PlayerId)).ToList()
            : allCards;
    }

    /// <summary>
    /// Collects the ids of artifacts held by any member, so the picker can tell which ones are
    /// already in use. An empty set is returned when there is no team.
    /// </summary>
    private HashSet<int> GetUsedArtifactIds()
    {
        var ids = new HashSet<int>();
        if (Team == null)
        {
            return ids;
        }

        foreach (var member in Team.Members)
        {
            foreach (var artifact in member.Artifacts)
            {
                ids.Add(artifact.Id);
            }
        }

        return ids;
    }

    private async Task HandleCardSelected(PlayerFantasyCard card)
    {
        if (isMutationInProgress || Team == null || currentEditingMember == null)
        {
            return;
        }

        // Compares by reference to skip the member being replaced, so picking the same player
        // again for the same slot is not blocked.
        if (Team.Members.Any(m => m != currentEditingMember && m.PlayerCard.PlayerInfo.PlayerId == card.PlayerInfo.PlayerId))
        {
            Snackbar.Add($"{card.PlayerInfo!.Name} уже выбран в другом слоте.", Severity.Warning);
            return;
        }

        // The picker is hidden and the busy flag rendered before the await, so further clicks see
        // CanEdit as false during the request.
        isCardSelectionVisible = false;
        isMutationInProgress = true;
        StateHasChanged();

        try
        {
            var newMemberId = await FantasyAddPlayerToTeamCommandHandler.Handle(new FantasyAddPlayerToTeamCommand
            {
                PlayerId = card.PlayerInfo!.PlayerId,
                Slot = currentEditingMember.Member.Slot,
                TeamId = Team.Team.Id
            });

            // The local team is changed only when the command returns a positive member id. With
            // any other result, the dialog keeps showing the old player and shows no message.
            if (newMemberId > 0)
            {
                currentEditingMember.PlayerCard = card;
                // The member DTO is rebuilt with the new id and player, while the slot, artifacts
                // and points carry over from the old one.
                currentEditingMember.Member = new FantasyLeagueUserTeamMemberDto
                {
                    Id = newMemberId,
                    TeamId = Team.Team.Id,
                    Slot = currentEditingMember.Member.Slot,
                    PlayerInfo = card.PlayerInfo,
                    Artifacts = currentEditingMember.Member.Artifacts,
                    TotalPoints = currentEditingMember.Member.TotalPoints
                };

                var slotName = FantasyLeagueSettings.ResolveSlotName(card.Rank);
                Snackbar.Add($"{card.PlayerInfo!.Name} занял позицию {slotName}.", Severity.Success);
            }
        }
        catch (Exception ex)
        {
            Snackbar.Add("Ошибка при замене игрока: " + ex.Message, Severity.Error);
        }
        finally
        {
            // Clears the edit target on success, on failure and on an early non-positive result
            // alike, so the next edit request starts clean.
            currentEditingMember = null;
            isMutationInProgress = false;
            StateHasChanged();
        }
    }

    private async Task HandleArtifactSelected(FantasyLeagueArtifactDto artifact)
    {
        if (isMutationInProgress || currentEditingMember == null)
        {
            return;
        }

        isArtifactSelectionVisible = false;
        isMutationInProgress = true;
        StateHasChanged();

        try
        {
            await FantasyAddArtifactToTeamMemberCommandHandler.Handle(new FantasyAddArtifactToTeamMemberCommand
            {
                TeamMemberId = currentEditingMember.Member.Id,
                ApprovedArtifactId = artifact.Id
            });

            // The displayed artifacts become a list holding only the chosen artifact.
            currentEditingMember.Artifacts = new List<FantasyLeagueArtifactDto> { artifact };
            Snackbar.Add($"\"{artifact.ArtifactName}\" назначен игроку {currentEditingMember.PlayerCard.PlayerInfo.Name}.", Severity.Success);
        }
        catch (Exception ex)
        {
            Snackbar.Add("Ошибка при добавлении артефакта: " + ex.Message, Severity.Error);
        }
        finally
        {
            currentEditingMember = null;
            isMutationInProgress = false;
            StateHasChanged();
        }
    }

    /// <summary>
    /// Depends only on Team, not on currentEditingMember, so its finally block has no edit target
    /// to clear.
    /// </summary>
    private async Task HandleAdvisorSelected(FantasyLeagueAdvisorDto advisor)
    {
        if (isMutationInProgress || Team == null)
        {
            return;
        }

        isAdvisorSelectionVisible = false;
        isMutationInProgress = true;
        StateHasChanged();

        try
        {
            await FantasyAddAdvisorToTeamCommandHandler.Handle(new FantasyAddAdvisorToTeamCommand
            {
                TeamId = Team.Team.Id,
                ApprovedAdvisorId = advisor.Id
            });

            Team.Advisor = advisor;
            Snackbar.Add($"Советник \"{advisor.AdvisorName}\" назначен.", Severity.Success);
        }
        catch (Exception ex)
        {
            Snackbar.Add("Ошибка при назначении советника: " + ex.Message, Severity.Error);
        }
        finally
        {
            isMutationInProgress = false;
            StateHasChanged();
        }
    }

    /// <summary>
    /// Closing a picker without a selection resets the same state that the selection handlers reset
    /// in their finally blocks.
    /// </summary>
    private void OnCardSelectionClosed()
    {
        isCardSelectionVisible = false;
        currentEditingMember = null;
    }

    private void OnArtifactSelectionClosed()
    {
        isArtifactSelectionVisible = false;
        currentEditingMember = null;
    }

    private void OnAdvisorSelectionClosed()
    {
        isAdvisorSelectionVisible = false;
    }
}
