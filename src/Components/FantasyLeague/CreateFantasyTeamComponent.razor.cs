/*
 * Builds and edits a user's fantasy team for one league. On load it fetches the league's approved
 * players, artifacts and advisors, groups player cards into one pool per rank, attaches Elo
 * regions, then restores any saved team by matching its members to those pools. Slot clicks open a
 * picker and record the rank in currentSlotRank, and the selection handlers read that rank back,
 * send a save command and update the per-rank dictionaries only after the command returns.
 * isMutationInProgress makes every mutating handler a no-op while a save is in flight. teamId
 * starts from the parameter and is replaced by the loaded team or by a saved team name.
 */
using CalnoLix.Models.Commands;
using CalnoLix.Models.DTOs;
using CalnoLix.Models.DTOs.Fantasy;
using CalnoLix.Models.Queries;
using CalnoLix.Models.Queries.Elo;
using CalnoLix.Models.Queries.Fantasy;
using CalnoLix.Models.QueryResults;
using CalnoLix.WebUI.Services.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace CalnoLix.WebUI.Components.FantasyLeague
{
    public partial class CreateFantasyTeamComponent
    {
        #region Fields

        /// <summary>
        /// Card pools keyed by rank, filled once by BuildCardPools. Restored selections and picker
        /// lists hand out these same card objects, so Elo regions set on them show everywhere.
        /// </summary>
        private readonly Dictionary<FantasyCardRank, List<PlayerFantasyCard>> cardsByRank = [];
        private List<FantasyLeagueArtifactDto> approvedArtifacts;
        private List<FantasyLeagueAdvisorDto> approvedAdvisors;
        private bool isCardSelectionVisible = false;
        private bool isArtifactSelectionVisible = false;
        private bool isAdvisorSelectionVisible = false;
        /// <summary>
        /// Set by a slot click and read later by HandleCardSelected and HandleArtifactSelected, so
        /// it must not change between opening a picker and picking from it.
        /// </summary>
        private FantasyCardRank currentSlotRank = FantasyCardRank.Common;
        /// <summary>
        /// At most one card per rank, and a player may hold only one rank across the team; both the
        /// picker filter and HandleCardSelected keep this rule.
        /// </summary>
        private Dictionary<FantasyCardRank, PlayerFantasyCard> selectedCardsByRank = [];
        /// <summary>
        /// Server-side team member id per rank, needed to attach an artifact. A missing rank reads
        /// as 0 through GetValueOrDefault, which HandleArtifactSelected rejects.
        /// </summary>
        private Dictionary<FantasyCardRank, int> teamMemberIdByRank = [];
        private Dictionary<FantasyCardRank, FantasyLeagueArtifactDto> selectedArtifactsByRank = [];
        private FantasyLeagueAdvisorDto selectedAdvisor = null;
        private bool isEditingTeamName = false;
        private string editableTeamName;
        /// <summary>
        /// Save handlers use teamId ?? TeamId. It is overwritten by the loaded team's id and by the
        /// id SaveTeamName gets back.
        /// </summary>
        private int? teamId = null;
        private bool isLoading = true;
        private int currentCarouselIndex = 0;
        /// <summary>
        /// Vertical touch coordinates; only the Y axis drives carousel swipes.
        /// </summary>
        private double touchStartY = 0;
        private double touchEndY = 0;
        /// <summary>
        /// Set before awaiting a save command and cleared in a finally block, so a double click
        /// cannot send two commands and the flag is reset even if the command throws.
        /// </summary>
        private bool isMutationInProgress = false;

        #endregion Fields

        #region Parameters

        [Parameter]
        public required string TeamName { get; set; }

        [Parameter]
        public required int TeamId { get; set; }

        [Parameter]
        public bool? LeagueLocked { get; set; }

        [Parameter]
        public required int LeagueId { get; set; }

        [Inject]
        public required IBrowserQueryHandler<SelectLeagueApprovedAdvisorsQuery, List<FantasyLeagueAdvisorDto>> SelectLeagueApprovedAdvisorsQueryHandler { get; set; }

        [Inject]
        public required IBrowserCommandHandler<FantasyAddAdvisorToTeamCommand, int> FantasyAddAdvisorToTeamCommandHandler { get; set; }

        /// <summary>
        /// Also drives TotalSlides; BuildRankToSlotMap uses at most 4 slots no matter how large
        /// this is.
        /// </summary>
        [Parameter]
        public byte SlotsCount { get; set; } = 4;

        /// <summary>
        /// Коэффициенты слотов команды. Если null, используется стандартный набор.
        /// </summary>
        [Parameter]
        public decimal[] SlotMultipliers { get; set; }

        /// <summary>
        /// Falls back to the settings' default set whenever the parameter is null.
        /// </summary>
        private decimal[] GetMultipliers() => SlotMultipliers ?? FantasyLeagueSettings.DefaultSlotMultipliers;

        #endregion Parameters

        /// <summary>
        /// A null LeagueLocked counts as unlocked.
        /// </summary>
        public bool IsLeagueLocked => LeagueLocked == true;

        private bool HasApprovedArtifacts => approvedArtifacts != null && approvedArtifacts.Count > 0;

        private bool HasApprovedAdvisors => approvedAdvisors != null && approvedAdvisors.Count > 0;

        protected override async Task OnInitializedAsync()
        {
            // Copied before any early return, so the name and id are set even when loading stops
            // early.
            editableTeamName = TeamName;
            teamId = TeamId;

            // With no valid league nothing is fetched. All lists stay null, so
            // HasApprovedArtifacts and HasApprovedAdvisors are false and the carousel has no
            // advisor slide.
            if (LeagueId <= 0)
            {
                isLoading = false;
                return;
            }

            // forceRefresh: true on every load, so the picker always reflects the league's current
            // approved players, artifacts and advisors.
            var approvedPlayers = await SelectLeagueApprovedPlayersQueryHandler.Handle(
                new SelectLeagueApprovedPlayersQuery(LeagueId),
                forceRefresh: true)
                ?? [];

            // Load approved artifacts for the league
            approvedArtifacts = (await SelectLeagueApprovedArtifactsQueryHandler.Handle(
                new SelectLeagueApprovedArtifactsQuery(LeagueId),
                forceRefresh: true))?
                .Where(a => a.Active == true)
                .OrderBy(a => a.SortOrder ?? int.MaxValue)
                .ThenBy(a => a.ArtifactName)
                .ToList();

            // Load approved advisors for the league
            approvedAdvisors = (await SelectLeagueApprovedAdvisorsQueryHandler.Handle(
                new SelectLeagueApprovedAdvisorsQuery(LeagueId),
                forceRefresh: true))?
                .Where(a => a.Active == true)
                .OrderBy(a => a.SortOrder ?? int.MaxValue)
                .ThenBy(a => a.AdvisorName)
                .ToList();

            // Returning here skips team restoration, so a saved team's members are not shown.
            // Artifacts and advisors are already loaded at this point.
            if (approvedPlayers.Count == 0)
            {
                isLoading = false;
                Snackbar.Add("Нет одобренных игроков для выбора.", Severity.Warning);
                return;
            }

            // Must come before restoring members, because matching searches cardsByRank.
            BuildCardPools(approvedPlayers);

            // Cards without PlayerInfo are skipped, and Distinct keeps one id per player for the
            // region query.
            var playerIds = approvedPlayers
                .Where(x => x.PlayerInfo != null)
                .Select(x => x.PlayerInfo.PlayerId)
                .Distinct()
                .ToArray();

            if (playerIds.Length != 0)
            {
                var eloRegionResult = await GetPlayerEloRegionQueryHandler.Handle(
                    new GetPlayerEloRegionQuery(playerIds),
                    forceRefresh: true);

                // Writes regions onto the pooled cards, so every view that holds those cards sees
                // them.
                AssignEloRegions(eloRegionResult);
            }

            // A non-positive TeamId is sent as null, and a missing user is sent as an empty email.
            var userTeam = await SelectLeagueUserTeamQueryHandler.Handle(new SelectLeagueUserTeamQuery
            {
                TeamId = TeamId <= 0 ? (int?)null : TeamId,
                LeagueId = LeagueId,
                UserEmail = CurrentUser?.Email ?? string.Empty
            }, forceRefresh: true);

            if (userTeam is not null)
            {
                editableTeamName = userTeam.TeamName;
                // The advisor is restored only if it is still among the active approved advisors;
                // otherwise selectedAdvisor stays null.
                if (userTeam.Advisor is not null)
                    selectedAdvisor = approvedAdvisors?.FirstOrDefault(a => a.Id == userTeam.Advisor.ApprovedAdvisorId);
                teamId = userTeam.Id;

                foreach (var member in userTeam.Members ?? [])
                {
                    var slot = member.Slot;
                    var playerId = member.PlayerInfo.PlayerId;
                    // The stored slot is mapped to a rank and the player must exist in that rank's
                    // pool. A member whose player is no longer in the pool is skipped along with
                    // its member id, so its artifact slot reports a missing team member.
                    var rank = FantasyLeagueSettings.ResolveRankBySlot(slot);

                    var matchingCard = cardsByRank.TryGetValue(rank, out var rankCards)
                        ? rankCards.FirstOrDefault(c => c.PlayerInfo.PlayerId == playerId)
                        : null;

                    if (matchingCard != null)
                    {
                        selectedCardsByRank[rank] = matchingCard;
                        teamMemberIdByRank[rank] = member.Id;

                        // Load artifact if it was already selected for this team member
                        var activeArtifact = member.Artifacts?.FirstOrDefault(a => a.Active == true);
                        if (activeArtifact is not null)
                        {
                            var matchingArtifact = approvedArtifacts?.FirstOrDefault(a => a.Id == activeArtifact.ApprovedArtifactId);
                            if (matchingArtifact != null)
                            {
                                selectedArtifactsByRank[rank] = matchingArtifact;
                            }
                        }
                    }
                }
            }

            isLoading = false;
        }

        /// <summary>
        /// One slide for the team header, one for advisors when any exist, and one per slot. For
        /// example, with advisors and SlotsCount 4 this gives 1 + 1 + 4 = 6 slides, indices 0 to 5.
        /// </summary>
        private int TotalSlides => 1 + (HasApprovedAdvisors ? 1 : 0) + SlotsCount;

        private void NavigateToSlide(int index)
        {
            currentCarouselIndex = index;
            StateHasChanged();
        }

        /// <summary>
        /// Returns true after showing the message when the league is locked; callers return
        /// immediately on true.
        /// </summary>
        private bool ShowLeagueLockedError(string message)
        {
            if (LeagueLocked != true)
            {
                return false;
            }

            Snackbar.Add(message, Severity.Error);
            return true;
        }

        private void HandleTouchStart(TouchEventArgs e)
        {
            if (e.Touches.Length > 0)
            {
                touchStartY = e.Touches[0].ClientY;
            }
        }

        private void HandleTouchEnd(TouchEventArgs e)
        {
            if (e.ChangedTouches.Length > 0)
            {
                touchEndY = e.ChangedTouches[0].ClientY;
                // Positive diff means the finger moved up. A start of 400 and an end of 320 give
                // 80, which passes the threshold and advances one slide; a 30px move is ignored.
                // The index is clamped to the range 0 to TotalSlides - 1.
                var diff = touchStartY - touchEndY;

                // Swipe threshold is 50px
                if (Math.Abs(diff) > 50)
                {
                    if (diff > 0)
                    {
                        // Swipe Up -> Next slide
                        if (currentCarouselIndex < TotalSlides - 1)
                            currentCarouselIndex++;
                    }
                    else
                    {
                        // Swipe Down -> Previous slide
                        if (currentCarouselIndex > 0)
                            currentCarouselIndex--;
                    }
                    StateHasChanged();
                }
            }
        }

        /// <summary>
        /// Returns null when the current rank has no pool. Players chosen in any slot, including
        /// the current one, are left out, so the slot's own player does not reappear in its list.
        /// When nothing is chosen yet, the pool list itself is returned rather than a copy.
        /// </summary>
        private List<PlayerFantasyCard> GetCardsForCurrentRank()
        {
            // Единая логика выбора: каждый игрок может быть в любом слоте 1 раз.
            // Выбираем любые доступные карточки текущего ранга,
            // исключая игроков, уже выбранных в слотах.
            if (!cardsByRank.TryGetValue(currentSlotRank, out var rankCards))
            {
                return null;
            }

            var usedPlayerIds = new HashSet<int>();
            foreach (var card in selectedCardsByRank.Values)
            {
                var playerId = card?.PlayerInfo?.PlayerId;
                if (playerId.HasValue)
                {
                    usedPlayerIds.Add(playerId.Value);
                }
            }

            if (usedPlayerIds.Count == 0)
            {
                return rankCards;
            }

            return [.. rankCards.Where(c => c.PlayerInfo != null && !usedPlayerIds.Contains(c.PlayerInfo.PlayerId))];
        }

        /// <summary>
        /// Collects the ids of artifacts assigned across all slots; the same artifact in two slots
        /// yields one id.
        /// </summary>
        private HashSet<int> GetUsedArtifactIds()
        {
            var used = new HashSet<int>();
            foreach (var artifact in selectedArtifactsByRank.Values)
            {
                used.Add(artifact.Id);
            }
            return used;
        }

        private void HandleSlotClick(FantasyCardSlotComponent slot)
        {
            if (isMutationInProgress)
            {
                return;
            }

            if (ShowLeagueLockedError("Изменение состава недоступно: лига заблокирована."))
            {
                return;
            }

            // The clicked slot's rank decides which pool the picker shows and which rank the next
            // selection is saved under.
            currentSlotRank = slot.Rank;
            isCardSelectionVisible = true;
            StateHasChanged();
        }

        private async Task HandleCardSelected(PlayerFantasyCard card)
        {
            if (isMutationInProgress)
            {
                return;
            }

            if (ShowLeagueLockedError("Изменение состава недоступно: лига заблокирована."))
            {
                return;
            }

            // A player already held by another rank is refused; re-picking within the same rank is
            // allowed and replaces that slot.
            if (selectedCardsByRank.Any(x => x.Key != currentSlotRank && x.Value?.PlayerInfo is not null && x.Value.PlayerInfo.PlayerId == card.PlayerInfo.PlayerId))
            {
                Snackbar.Add($"{card.PlayerInfo.Name} уже выбран в другом слоте.", Severity.Warning);
                return;
            }

            // The picker closes before the team id check, so it is closed even when the save is
            // refused.
            isCardSelectionVisible = false;

            var saveTeamId = teamId ?? TeamId;
            if (saveTeamId <= 0)
            {
                Snackbar.Add("Ошибка: команда не создана.", Severity.Error);
                return;
            }

            try
            {
                isMutationInProgress = true;
                StateHasChanged();

                // Slot is sent as the card rank's numeric value. The command returns the new team
                // member id. There is no catch here, so an exception propagates after the finally
                // block clears the flag.
                var teamMemberId = await FantasyAddPlayerToTeamCommandHandler.Handle(new FantasyAddPlayerToTeamCommand
                {
                    PlayerId = card.PlayerInfo.PlayerId,
                    Slot = (byte)card.Rank,
                    TeamId = saveTeamId
                });

                // A non-positive result is treated as not saved. The slot keeps its previous card
                // and member id, and no success message is shown.
                if (teamMemberId > 0)
                {
                    selectedCardsByRank[currentSlotRank] = card;
                    // The member id is keyed by the card's rank, while the card is keyed by
                    // currentSlotRank.
                    teamMemberIdByRank[card.Rank] = teamMemberId;
                    var slotName = FantasyLeagueSettings.ResolveSlotName(card.Rank);
                    Snackbar.Add($"{card.PlayerInfo.Name} занял позицию {slotName}.", Severity.Success);
                    Snackbar.Add("Изменения автоматически сохранены.", Severity.Success);
                }
            }
            finally
            {
                isMutationInProgress = false;
                StateHasChanged();
            }
        }

        private void OnCardSelectionClosed()
        {
            isCardSelectionVisible = false;
        }

        /// <summary>
        /// An artifact attaches to a team member, so a player must already occupy the slot before
        /// an artifact can be chosen.
        /// </summary>
        private void HandleArtifactSlotClick(FantasyArtifactSlotComponent slot)
        {
            if (isMutationInProgress)
            {
                return;
            }

            if (ShowLeagueLockedError("Изменение состава недоступно: лига заблокирована."))
            {
                return;
            }

            currentSlotRank = slot.Rank;

            // Check if player is selected for this slot
            if (!selectedCardsByRank.ContainsKey(currentSlotRank))
            {
                Snackbar.Add("Необходимо сначала выбрать игрока для этого слота.", Severity.Info);
                return;
            }

            // Check if there are approved artifacts for the league
            if (approvedArtifacts == null || approvedArtifacts.Count == 0)
            {
                Snackbar.Add("Нет одобренных артефактов для выбора.", Severity.Warning);
                return;
            }

            isArtifactSelectionVisible = true;
            StateHasChanged();
        }

        private async Task HandleArtifactSelected(FantasyLeagueArtifactDto artifact)
        {
            if (isMutationInProgress)
            {
                return;
            }

            if (ShowLeagueLockedError("Изменение состава недоступно: лига заблокирована."))
            {
                return;
            }

            isArtifactSelectionVisible = false;

            // Zero when no member id is recorded for this rank, for example when the restored
            // member did not match any card.
            var teamMemberId = teamMemberIdByRank.GetValueOrDefault(currentSlotRank);
            if (teamMemberId <= 0)
            {
                Snackbar.Add("Ошибка: не найден участник команды для выбранного слота.", Severity.Error);
                return;
            }

            try
            {
                isMutationInProgress = true;
                StateHasChanged();

                // State is updated only after the command returns. If it throws, the message below
                // is shown and the slot keeps its previous artifact.
                await FantasyAddArtifactToTeamMemberCommandHandler.Handle(new FantasyAddArtifactToTeamMemberCommand
                {
                    TeamMemberId = teamMemberId,
                    ApprovedArtifactId = artifact.Id
                });

                // Relies on the slot still holding a card, which HandleArtifactSlotClick checked
                // when the picker opened.
                var cardName = selectedCardsByRank[currentSlotRank].PlayerInfo.Name;
                Snackbar.Add($"\"{artifact.ArtifactName}\" назначен игроку {cardName}.", Severity.Success);
                Snackbar.Add("Изменения автоматически сохранены.", Severity.Success);
                selectedArtifactsByRank[currentSlotRank] = artifact;
            }
            catch (Exception ex)
            {
                Snackbar.Add($"Ошибка при добавлении артефакта: {ex.Message}", Severity.Error);
            }
            finally
            {
                isMutationInProgress = false;
                StateHasChanged();
            }
        }

        private void HandleAdvisorSlotClick(FantasyAdvisorSlotComponent slot)
        {
            if (isMutationInProgress)
            {
                return;
            }

            if (ShowLeagueLockedError("Изменение состава недоступно: лига заблокирована."))
            {
                return;
            }

            // Also covers a league id that was never loaded, when approvedAdvisors is still null.
            if (approvedAdvisors == null || approvedAdvisors.Count == 0)
            {
                Snackbar.Add("Нет доступных советников для выбора.", Severity.Warning);
                return;
            }

            isAdvisorSelectionVisible = true;
            StateHasChanged();
        }

        private async Task HandleAdvisorSelected(FantasyLeagueAdvisorDto advisor)
        {
            if (isMutationInProgress)
            {
                return;
            }

            if (ShowLeagueLockedError("Изменение состава недоступно: лига заблокирована."))
            {
                return;
            }

            // Unlike the card flow, the team id is checked before the picker closes, so the picker
            // stays open on this error.
            var saveTeamId = teamId ?? TeamId;
            if (saveTeamId <= 0)
            {
                Snackbar.Add("Ошибка: команда не создана.", Severity.Error);
                return;
            }

            isAdvisorSelectionVisible = false;

            try
            {
                isMutationInProgress = true;
                StateHasChanged();

                // selectedAdvisor changes only after the command succeeds; a failure keeps the
                // previous advisor and shows the exception message.
                await FantasyAddAdvisorToTeamCommandHandler.Handle(new FantasyAddAdvisorToTeamCommand
                {
                    TeamId = saveTeamId,
                    ApprovedAdvisorId = advisor.Id
                });

                selectedAdvisor = advisor;
                Snackbar.Add($"Советник \"{advisor.AdvisorName}\" назначен.", Severity.Success);
                Snackbar.Add("Изменения автоматически сохранены.", Severity.Success);
            }
            catch (Exception ex)
            {
                Snackbar.Add($"Ошибка при назначении советника: {ex.Message}", Severity.Error);
            }
            finally
            {
                isMutationInProgress = false;
                StateHasChanged();
            }
        }

        private void OnAdvisorSelectionClosed()
        {
            isAdvisorSelectionVisible = false;
        }

        private void OnArtifactSelectionClosed()
        {
            isArtifactSelectionVisible = false;
        }

        private void StartEditingTeamName()
        {
            if (isMutationInProgress)
            {
                return;
            }

            if (ShowLeagueLockedError("Изменение названия команды недоступно: лига заблокирована."))
            {
                return;
            }

            // Only switches to edit mode; nothing is saved until SaveTeamName runs.
            isEditingTeamName = true;
        }

        private async Task SaveTeamName()
        {
            if (isMutationInProgress)
            {
                return;
            }

            if (ShowLeagueLockedError("Изменение названия команды недоступно: лига заблокирована."))
            {
                return;
            }

            // These checks run before the flag is set, so their early returns need no reset.
            if (string.IsNullOrEmpty(CurrentUser?.Email))
            {
                Snackbar.Add("Ошибка: пользователь не аутентифицирован.", Severity.Error);
                return;
            }

            if (string.IsNullOrWhiteSpace(editableTeamName))
            {
                Snackbar.Add("Название команды не может быть пустым.", Severity.Warning);
                return;
            }

            isMutationInProgress = true;
            StateHasChanged();

            try
            {
                // One command registers the user and the team with the given name and returns the
                // team id. The email also serves as the user name.
                var saveTeamId = await FantasyRegisterUserAndTeamCommandHandler.Handle(new FantasyRegisterUserAndTeamCommand
                {
                    UserEmail = CurrentUser.Email,
                    UserName = CurrentUser.Email,
                    TeamName = editableTeamName,
                    FantasyLeagueId = LeagueId
                });

                if (saveTeamId <= 0)
                {
                    Snackbar.Add("Ошибка при сохранении названия команды.", Severity.Error);
                    return;
                }

                // Later card and advisor saves use this id through teamId ?? TeamId. Edit mode
                // closes only on a positive id, so a failed save leaves the editor open.
                teamId = saveTeamId;
                isEditingTeamName = false;
            }
            finally
            {
                isMutationInProgress = false;
                StateHasChanged();
            }
        }

        /// <summary>
        /// Picks the bullet colour class for the current carousel slide.
        /// </summary>
        private string GetCurrentSlideClass()
        {
            if (currentCarouselIndex == 0)
            {
                return "";
            }

            if (HasApprovedAdvisors && currentCarouselIndex == 1)
            {
                return "bullet-color-advisor";
            }

            // The advisor slide shifts the slot slides by one. With advisors, index 3 gives
            // slotIndex 2, which is epic; without advisors, index 3 is rare. Any index past the
            // fourth slot gets no class.
            var slotIndex = currentCarouselIndex - (HasApprovedAdvisors ? 1 : 0);

            return slotIndex switch
            {
                1 => "bullet-color-legendary",
                2 => "bullet-color-epic",
                3 => "bullet-color-rare",
                4 => "bullet-color-common",
                _ => ""
            };
        }

        /// <summary>
        /// Each configured rank takes the players whose PossibleSlot equals its slot, strongest
        /// StartingElo first. Players without PlayerInfo are filtered out before CreatePlayerCard,
        /// so it does not throw here. Clearing first lets a rebuild replace the old pools.
        /// </summary>
        private void BuildCardPools(IEnumerable<FantasyLeagueApprovedPlayerDto> approvedPlayers)
        {
            cardsByRank.Clear();
            foreach (var (rank, slot) in BuildRankToSlotMap())
            {
                var rankCards = approvedPlayers
                    .Where(player => player.PlayerInfo != null && player.PossibleSlot == slot)
                    .OrderByDescending(player => player.StartingElo)
                    .Select(player => CreatePlayerCard(player, rank))
                    .ToList();

                cardsByRank[rank] = rankCards;
            }
        }

        /// <summary>
        /// Maps each slot from 1 up to min(SlotsCount, 4) to its configured rank, then inverts the
        /// map. If two slots resolve to the same rank, the slot enumerated later overwrites the
        /// earlier one. With SlotsCount 2 only two ranks get pools, and GetCardsForCurrentRank
        /// returns null for the rest.
        /// </summary>
        private Dictionary<FantasyCardRank, int> BuildRankToSlotMap()
        {
            var slotsToRanks = new Dictionary<int, FantasyCardRank>();
            for (var slot = 1; slot <= SlotsCount && slot <= 4; slot++)
            {
                var configuredRank = FantasyLeagueSettings.ResolveRankBySlot((byte)slot);
                slotsToRanks[slot] = configuredRank;
            }

            var rankToSlot = new Dictionary<FantasyCardRank, int>();
            foreach (var (slot, configuredRank) in slotsToRanks)
            {
                rankToSlot[configuredRank] = slot;
            }

            return rankToSlot;
        }

        private void AssignEloRegions(GetPlayerEloRegionQueryResult eloRegionResult)
        {
            // A missing result leaves every card's region as it was.
            if (eloRegionResult?.PlayerEloRegions == null)
            {
                return;
            }

            foreach (var card in cardsByRank.Values.SelectMany(cards => cards))
            {
                // Players absent from the result get the default value for the region's type.
                card.EloRegion = eloRegionResult.PlayerEloRegions.GetValueOrDefault(card.PlayerInfo.PlayerId);
            }
        }

        /// <summary>
        /// Copies the player's starting statistics onto a new card tagged with the pool's rank, and
        /// throws when PlayerInfo is null.
        /// </summary>
        private static PlayerFantasyCard CreatePlayerCard(FantasyLeagueApprovedPlayerDto player, FantasyCardRank rank)
        {
            if (player.PlayerInfo == null)
            {
                throw new InvalidOperationException("Player information is required to create a fantasy card.");
            }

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
                Rank = rank
            };
        }
    }
}
