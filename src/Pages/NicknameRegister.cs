/*
 * Backs a page for working through nickname registry issues by comparing two players side by side.
 * Issues are loaded once on start and filtered in memory by the selected issue types. Clicking an
 * issue fills slot 1 with the issue's player, and for add-or-clarify issues it also fills slot 2
 * with the player found from the account URL. Player info rows are fetched over HTTP together with
 * each row's last played tournament, which is cached in a shared dictionary keyed by info id. Rows
 * can then be dragged between players, and players can be created, renamed or deleted after a
 * confirmation dialog.
 */
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Net.Http.Json;
using CalnoLix.Models;
using CalnoLix.Models.Commands;
using CalnoLix.Models.DTOs;
using CalnoLix.Models.QueryResults;
using CalnoLix.Models.Queries;
using CalnoLix.Models.Queries.NicknameRegistry;
using CalnoLix.Models.Queries.Players;
using CalnoLix.Utils;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace CalnoLix.WebUI.Pages;

[Route("/nicknameRegister")]
public partial class NicknameRegister
{
    // Регулярные выражения для парсинга URL организаций
    private static readonly Regex ImafiaPattern = 
        new(@"^https?://imafia\.org/u/(\d+)$", RegexOptions.Compiled | RegexOptions.IgnoreCase);
    /// <summary>
    /// Each pattern is anchored at both ends, accepts http or https, ignores case, and captures the
    /// numeric player id in group 1, so extra query text or a trailing slash makes the match fail.
    /// </summary>
    private static readonly Regex MafgamePattern = 
        new(@"^https?://mafgame\.org/user/(\d+)/view$", RegexOptions.Compiled | RegexOptions.IgnoreCase);
    private static readonly Regex MafiaWorldTourPattern = 
        new(@"^https?://mafiaworldtour\.com/user/(\d+)/show$", RegexOptions.Compiled | RegexOptions.IgnoreCase);
    private static readonly Regex EmotionGamesPattern = 
        new(@"^https?://tournament\.emotion\.games/players/(\d+)$", RegexOptions.Compiled | RegexOptions.IgnoreCase);
    private static readonly Regex MafiaRatingsPattern = 
        new(@"^https?://mafiaratings\.com/user_info\.php\?id=(\d+)$", RegexOptions.Compiled | RegexOptions.IgnoreCase);
    /// <summary>
    /// Unlike the other patterns, this one also accepts a single trailing slash after the id.
    /// </summary>
    private static readonly Regex ClmPattern = 
        new(@"^https?://clmfederation\.com/players/(\d+)(?:/)?$", RegexOptions.Compiled | RegexOptions.IgnoreCase);

    // ==================== СОСТОЯНИЕ: ЗАЯВКИ ====================
    
    private List<NicknameRegistryIssueDto> issues = new();
    /// <summary>
    /// Holds the subset of issues shown in the list, rebuilt from issues whenever the data or the
    /// type filter changes.
    /// </summary>
    private List<NicknameRegistryIssueDto> filteredIssues = new();
    /// <summary>
    /// Both types are selected by default, so every issue of either type is visible until the user
    /// narrows the filter.
    /// </summary>
    private IEnumerable<NicknameRegistryIssueType> selectedIssueTypes = [NicknameRegistryIssueType.AddOrClarify, NicknameRegistryIssueType.DeleteOrClarify];
    private bool isLoadingIssues;

    // ==================== СОСТОЯНИЕ: ИГРОКИ ====================
    
    private int? PlayerId1 { get; set; }
    private int? PlayerId2 { get; set; }
    private string? Player1Name { get; set; }
    private string? Player2Name { get; set; }
    private List<MafiaPlayerInfoDto> PlayerInfos1 { get; set; } = new();
    private List<MafiaPlayerInfoDto> PlayerInfos2 { get; set; } = new();
    private List<MafiaPlayerInfoDto> PlayerInfos { get; set; } = new();
    /// <summary>
    /// Maps a player info id to its last played tournament; a null value means the server answered
    /// successfully but returned no tournament.
    /// </summary>
    private Dictionary<int, MafiaTournamentDto?> LastPlayedTournaments { get; set; } = new();

    // ==================== ЖИЗНЕННЫЙ ЦИКЛ ====================

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        // Issues are loaded only once here; later reloads happen after an issue is resolved.
        await LoadIssues();
    }

    // ==================== ЗАЯВКИ: ЗАГРУЗКА И ФИЛЬТРАЦИЯ ====================

    private async Task LoadIssues()
    {
        isLoadingIssues = true;
        // The first render call shows the loading state before the await, and the second one shows
        // the results.
        StateHasChanged();

        var query = new SelectNicknameRegistryIssuesQuery(null, null);
        var result = await NicknameRegistryIssuesQueryHandler.Handle(query);

        // A null result is treated as an empty list, so the page shows no issues rather than
        // failing.
        issues = result?.Issues ?? new();
        UpdateFilteredIssues();

        isLoadingIssues = false;
        StateHasChanged();
    }

    private void UpdateFilteredIssues()
    {
        // Types not in the selection are dropped, so an empty selection hides every issue.
        filteredIssues = issues
            .Where(i => selectedIssueTypes.Contains(i.IssueType))
            .ToList();
    }

    private void OnFilterChanged(IEnumerable<NicknameRegistryIssueType> values)
    {
        // Stores the new selection before rebuilding, because the filter reads selectedIssueTypes.
        selectedIssueTypes = values;
        UpdateFilteredIssues();
    }

    private string GetIssueItemClass(NicknameRegistryIssueDto issue)
    {
        return issue.IssueType == NicknameRegistryIssueType.AddOrClarify
            ? "nickname-issue-item-add"
            : "nickname-issue-item-delete";
    }

    private string GetDropZoneClass(int? playerId)
    {
        // A slot with no player id gets the empty drop zone style.
        return playerId == null ? "nickname-dropzone-empty" : "nickname-dropzone-active";
    }

    /// <summary>
    /// Парсит URL организации и извлекает ID игрока и организации
    /// </summary>
    private (int playerId, MafiaOrganizations organization)? ExtractIdAndOrgFromUrl(string url)
    {
        // Null, empty or whitespace input returns null before any pattern is tried.
        if (string.IsNullOrWhiteSpace(url))
            return null;

        // Trimming lets pasted links with surrounding spaces still match the anchored patterns.
        url = url.Trim();

        // imafia.org/u/{id}
        if (url.Contains("imafia.org", StringComparison.OrdinalIgnoreCase))
        {
            var match = ImafiaPattern.Match(url);
            // An id too large for int fails TryParse, so the URL falls through to the other checks
            // and ends up as null.
            if (match.Success && int.TryParse(match.Groups[1].Value, out var id))
                return (id, MafiaOrganizations.IMafiaLab);
        }

        // mafgame.org/user/{id}/view
        if (url.Contains("mafgame.org", StringComparison.OrdinalIgnoreCase))
        {
            var match = MafgamePattern.Match(url);
            if (match.Success && int.TryParse(match.Groups[1].Value, out var id))
                return (id, MafiaOrganizations.MafGameRu);
        }

        // mafiaworldtour.com/user/{id}/show
        if (url.Contains("mafiaworldtour.com", StringComparison.OrdinalIgnoreCase))
        {
            var match = MafiaWorldTourPattern.Match(url);
            if (match.Success && int.TryParse(match.Groups[1].Value, out var id))
                return (id, MafiaOrganizations.MafiaWorldTour);
        }

        // tournament.emotion.games/players/{id}
        if (url.Contains("emotion.games", StringComparison.OrdinalIgnoreCase))
        {
            // The host check uses just "emotion.games", but the pattern still requires the
            // tournament subdomain.
            var match = EmotionGamesPattern.Match(url);
            if (match.Success && int.TryParse(match.Groups[1].Value, out var id))
                return (id, MafiaOrganizations.TournamentEmotionGames);
        }

        // mafiaratings.com/user_info.php?id={id}
        if (url.Contains("mafiaratings.com", StringComparison.OrdinalIgnoreCase))
        {
            var match = MafiaRatingsPattern.Match(url);
            if (match.Success && int.TryParse(match.Groups[1].Value, out var id))
                return (id, MafiaOrganizations.MafiaRatings);
        }

        // clmfederation.com/players/{id}
        if (url.Contains("clmfederation.com", StringComparison.OrdinalIgnoreCase))
        {
            var match = ClmPattern.Match(url);
            if (match.Success && int.TryParse(match.Groups[1].Value, out var id))
                return (id, MafiaOrganizations.CrazyMafiaClub);
        }

        // Reached for unknown hosts and for known hosts whose path does not fit the pattern.
        return null;
    }

    // ==================== ЗАЯВКИ: ПОИСК ИГРОКОВ ====================

    private async Task OnIssueClicked(NicknameRegistryIssueDto issue)
    {
        // Clearing first drops the cached tournaments of the previous pair, because ClearPlayers
        // reads the old info lists before it replaces them.
        ClearPlayers();

        // Игрок 1: уже найден по PlayerId в основной базе
        var selectPlayerQuery = new SelectPlayerInfosByIdsQuery([issue.PlayerId]);
        var playerResult = await SelectPlayerInfosByIdsQueryHandler.Handle(selectPlayerQuery);
        // If no player is found for the issue's id, slot 1 stays empty, and slot 2 can still be
        // filled below.
        if (playerResult?.PlayerInfos.Count > 0)
        {
            var player = playerResult.PlayerInfos.First();
            PlayerId1 = player.PlayerId;
            Player1Name = player.Name;
            PlayerInfos1 = await SelectInfosByPlayerId(player.PlayerId);
        }

        // Игрок 2: для заявок типа 1 - ищем по URL
        if (issue.IssueType == NicknameRegistryIssueType.AddOrClarify)
        {
            // Only add-or-clarify issues look for a second player; an unparsable URL leaves slot 2
            // empty.
            var parsed = ExtractIdAndOrgFromUrl(issue.AccountUrl);
            if (parsed.HasValue)
            {
                // The parsed value is an id inside the organization, not a main player id, so it
                // goes into PlayerIdsInOrg with that organization.
                var selectQuery = new SelectPlayerInfosByIdsQuery
                {
                    PlayerIdsInOrg = [parsed.Value.playerId],
                    PreferOrganizationInfo = parsed.Value.organization
                };
                var result = await SelectPlayerInfosByIdsQueryHandler.Handle(selectQuery);
                if (result?.PlayerInfos.Count > 0)
                {
                    var found = result.PlayerInfos.First();
                    // When the URL leads back to the same player as slot 1, slot 2 is left empty
                    // so one player is not shown in both zones.
                    if (found.PlayerId != PlayerId1)
                    {
                        PlayerId2 = found.PlayerId;
                        Player2Name = found.Name;
                        PlayerInfos2 = await SelectInfosByPlayerId(found.PlayerId);
                    }
                }
            }
        }

        // The combined list has to be rebuilt after both slots are set, because the drop zones
        // read PlayerInfos.
        UpdatePlayerInfos();
        StateHasChanged();
    }

    private void ClearPlayers()
    {
        // These removals must run before the lists are reset below, or the cached tournaments of
        // the old rows could no longer be found.
        foreach (var p in PlayerInfos1)
            LastPlayedTournaments.Remove(p.Id);
        foreach (var p in PlayerInfos2)
            LastPlayedTournaments.Remove(p.Id);

        PlayerId1 = null; PlayerId2 = null;
        Player1Name = null; Player2Name = null;
        PlayerInfos1 = []; PlayerInfos2 = []; PlayerInfos = [];
    }

    // ==================== ЗАЯВКИ: ДЕЙСТВИЯ ====================

    private async Task ResolveIssue(NicknameRegistryIssueDto issue)
    {
        var confirm = await DialogService.ShowMessageBox(
            "Подтверждение",
            $"Отметить заявку #{issue.Id} как решённую?",
            "Да", null, "Отмена");
        
        // The dialog returns null when cancelled, so only an explicit yes resolves the issue.
        if (confirm == true)
        {
            var command = new ResolveNicknameRegistryIssueCommand { Id = issue.Id };
            await ResolveNicknameRegistryIssueCommandHandler.Handle(command);
            
            Snackbar.Add("Заявка отмечена как решённая", Severity.Success);
            // Reloading refreshes the issue list and reapplies the current type filter.
            await LoadIssues();
        }
    }

    // ==================== ИГРОКИ: ПОЛУЧЕНИЕ ДАННЫХ ====================

    protected string TournamentUrlTemplate => $"{NavigationManager.BaseUri}tournament?TournamentId=<0>";

    /// <summary>
    /// Fetches every info row for a player, then asks for each row's last tournament one request at
    /// a time, writing each answer into LastPlayedTournaments as a side effect.
    /// </summary>
    private async Task<List<MafiaPlayerInfoDto>> SelectInfosByPlayerId(int playerId)
    {
        var httpResponseMessage = await HttpClient.PostAsJsonAsync(
            "/api/players_select_infos_by_player_id",
            new SelectPlayerInfosByPlayerIdQuery(playerId));

        var playerInfos = await httpResponseMessage.Content.ReadFromJsonAsync<List<MafiaPlayerInfoDto>>();
        // The assertion only applies in debug builds.
        Debug.Assert(playerInfos != null, nameof(playerInfos) + " != null");

        foreach (var playerInfo in playerInfos)
        {
            var tournamentResponse = await HttpClient.PostAsJsonAsync(
                "/api/tournament_get_last_by_player_info_id", playerInfo.Id);

            // A failed tournament request leaves no dictionary entry for that row, unlike a
            // successful empty answer, which stores null.
            if (tournamentResponse.IsSuccessStatusCode)
            {
                var tournamentInfo = await tournamentResponse.Content.ReadFromJsonAsync<MafiaTournamentDto>();
                LastPlayedTournaments[playerInfo.Id] = tournamentInfo;
            }
        }

        return playerInfos;
    }

    private void UpdatePlayerInfos()
    {
        // Slot 1 rows come first, followed by slot 2 rows.
        PlayerInfos = PlayerInfos1.Concat(PlayerInfos2).ToList();
    }

    // ==================== ИГРОКИ: DRAG & DROP ====================

    private async Task OnItemDropped(MudItemDropInfo<MafiaPlayerInfoDto> dropItem)
    {
        // The drop zone identifier carries the target player id as text, and assigning it here
        // moves the row to that player before it is saved; a non-numeric identifier makes
        // int.Parse throw.
        dropItem.Item.PlayerId = int.Parse(dropItem.DropzoneIdentifier);

        var response = await HttpClient.PostAsJsonAsync("/api/player_info_add_or_update", dropItem.Item);
        if (response.IsSuccessStatusCode)
            Snackbar.Add("Информация о игроке успешно обновлена", Severity.Success);
        else
            Snackbar.Add("Ошибка при обновлении информации о игроке", Severity.Error);
        
        StateHasChanged();
    }

    // ==================== ИГРОКИ: ОПЕРАЦИИ ====================

    private async Task<int> UpdatePlayer(int playerId, string playerName)
    {
        // Player id 0 means a new player, which picks both the prompt text and the confirm button
        // label.
        var actionText = playerId == 0 ? "Создать игрока" : "Обновить игрока";
        var confirm = await DialogService.ShowMessageBox(
            "Warning", $"{actionText} {playerName}?",
            playerId == 0 ? "Создать." : "Обновить.", null, "Отмена");
        
        // A cancelled dialog returns the given id unchanged.
        if (confirm != true) return playerId;

        var response = await HttpClient.PostAsJsonAsync("/api/player_add_or_update", new { PlayerId = playerId, PlayerName = playerName });
        if (response.IsSuccessStatusCode)
        {
            Snackbar.Add("Игрок успешно обновлен", Severity.Success);
            // On success the server's id is returned, so a call with 0 yields the id of the newly
            // created player.
            return await response.Content.ReadFromJsonAsync<int>();
        }
        
        Snackbar.Add("Ошибка при обновлении игрока", Severity.Error);
        // On a failed request the caller gets back the id it passed in.
        return playerId;
    }

    private async Task DeletePlayer(int? playerId, string? playerName)
    {
        // Returns early only when both values are null; a name without an id still shows the
        // dialog.
        if (playerId == null && playerName == null) return;

        var confirm = await DialogService.ShowMessageBox(
            "Warning", $"Удалить игрока {playerName}?", "Удалить!", null, "Отмена");
        
        if (confirm != true) return;

        var response = await HttpClient.PostAsJsonAsync("/api/player_delete_by_id", playerId);
        if (response.IsSuccessStatusCode)
            Snackbar.Add("Игрок успешно удален", Severity.Success);
        else
            Snackbar.Add("Ошибка при удалении игрока", Severity.Error);
    }

    private async Task DeletePlayer1()
    {
        // After the call, the slot's id and name are reset to null.
        await DeletePlayer(PlayerId1, Player1Name);
        PlayerId1 = null; Player1Name = null;
    }

    private async Task DeletePlayer2()
    {
        await DeletePlayer(PlayerId2, Player2Name);
        PlayerId2 = null; Player2Name = null;
    }

    // ==================== ИГРОКИ: ВЫБОР ИЗ ПОИСКА ====================

    private async void Player1Changed(MafiaPlayerInfoDto? dto)
    {
        if (dto != null)
        {
            // Rejects the player already held by slot 2, keeping the two slots distinct.
            if (PlayerId2 == dto.PlayerId)
            {
                Snackbar.Add("Игрок уже выбран", Severity.Info);
                return;
            }

            PlayerId1 = dto.PlayerId;
            Player1Name = dto.Name;

            // Drops the cached tournaments of slot 1's old rows before new rows are loaded.
            foreach (var p in PlayerInfos1)
                LastPlayedTournaments.Remove(p.Id);

            PlayerInfos1 = await SelectInfosByPlayerId(dto.PlayerId);
            // Slot 2's rows are fetched again too, so both lists are refreshed before they are
            // combined.
            if (PlayerId2 != null)
                PlayerInfos2 = await SelectInfosByPlayerId(PlayerId2.Value);

            UpdatePlayerInfos();
            StateHasChanged();
        }
        else
        {
            PlayerId1 = null; Player1Name = null;
            // Clears the list in place and rebuilds the combined list so slot 1's rows disappear
            // from the drop zones.
            PlayerInfos1.Clear(); UpdatePlayerInfos();
            StateHasChanged();
        }
    }

    private async void Player2Changed(MafiaPlayerInfoDto? dto)
    {
        if (dto != null)
        {
            // Mirrors Player1Changed with the slots swapped: a player already in slot 1 is
            // rejected.
            if (PlayerId1 == dto.PlayerId)
            {
                Snackbar.Add("Игрок уже выбран", Severity.Info);
                return;
            }

            PlayerId2 = dto.PlayerId;
            Player2Name = dto.Name;

            foreach (var p in PlayerInfos2)
                LastPlayedTournaments.Remove(p.Id);

            PlayerInfos2 = await SelectInfosByPlayerId(dto.PlayerId);
            // Slot 1's rows are refetched as well before both lists are combined.
            if (PlayerId1 != null)
                PlayerInfos1 = await SelectInfosByPlayerId(PlayerId1.Value);

            UpdatePlayerInfos();
            StateHasChanged();
        }
        else
        {
            PlayerId2 = null; Player2Name = null;
            PlayerInfos2.Clear(); UpdatePlayerInfos();
            StateHasChanged();
        }
    }

    // ==================== СЕРВИСЫ И ИНЪЕКЦИИ ====================

    [Inject] 
    private Services.Interfaces.IBrowserQueryHandler<SelectPlayerInfosByIdsQuery, SelectPlayerInfosByIdsQueryResult> 
        SelectPlayerInfosByIdsQueryHandler { get; set; } = null!;
    
    /// <summary>
    /// Marks an issue as resolved, and is used by ResolveIssue.
    /// </summary>
    [Inject]
    private Services.Interfaces.IBrowserCommandHandler<ResolveNicknameRegistryIssueCommand, int> ResolveNicknameRegistryIssueCommandHandler { get; set; } = null!;
    
    /// <summary>
    /// Supplies the full issue list; LoadIssues passes null for both query arguments.
    /// </summary>
    [Inject]
    private Services.Interfaces.IBrowserQueryHandler<SelectNicknameRegistryIssuesQuery, NicknameRegistryIssuesQueryResult> 
        NicknameRegistryIssuesQueryHandler { get; set; } = null!;
    
    /// <summary>
    /// Supplies the base URI used by TournamentUrlTemplate, which leaves a literal &lt;0&gt; as the
    /// TournamentId value.
    /// </summary>
    [Inject] private NavigationManager NavigationManager { get; set; } = null!;
    [Inject] private IDialogService DialogService { get; set; } = null!;
}
