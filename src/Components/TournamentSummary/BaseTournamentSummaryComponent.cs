/*
 * Backs a tournament summary page. URL parameters supply the tournament id and an optional tab.
 * Initialization picks the starting tab, loads the summary, and then starts loading the games
 * without awaiting them, so the page renders before they arrive. Tab switches are written back
 * into the URL. Player filter toggles and the copy-to-clipboard action work on the same shared
 * state: TournamentSummary, Games, ActiveTab and the Loading, GamesLoading and IsCopying flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CalnoLix.Models;
using CalnoLix.Models.DTOs;
using CalnoLix.Models.DTOs.TournamentSummary;
using CalnoLix.Models.QueryResults;
using CalnoLix.Models.Queries;
using CalnoLix.Models.Queries.Tournaments;
using CalnoLix.WebUI.Services.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Primitives;
using NetcodeHub.Packages.Extensions.Clipboard;

namespace CalnoLix.WebUI.Components.TournamentSummary;

public class BaseTournamentSummaryComponent : BaseViewComponent
{
    [Inject] private IBrowserQueryHandler<GetTournamentSummaryQuery, GetTournamentSummaryQueryResult> GetTournamentSummaryQueryHandler { get; set; }

    [Inject] private IBrowserQueryHandler<SelectGamesQuery, SelectGamesQueryResult> SelectGamesQueryHandler { get; set; }

    [Inject] private ClipboardService ClipboardService { get; set; }

    public List<PlayerFilterDto> SelectedPlayers { get; set; } = new();
    
    public MafiaEloType SelectedTournamentEloType { get; set; } = MafiaEloType.Ending;
    protected TournamentSummaryTab ActiveTab = TournamentSummaryTab.Results;
    public bool IsCopying { get; set; } = false;

    public int TournamentId { get; set; }
    public bool Loading { get; set; }
    public bool GamesLoading { get; set; }
    public TournamentSummaryDto TournamentSummary { get; set; }
    public List<MafiaGameDto> Games { get; set; }
    /// <summary>
    /// Set only from the "tab" URL parameter; a non-null value also stops RefreshSummary from
    /// switching future tournaments to Preview.
    /// </summary>
    public string InitialTab { get; set; }

    /// <summary>
    /// Copying stays disabled until games and a non-empty places list are both loaded, and while a
    /// copy is running, so a second click cannot start an overlapping copy.
    /// </summary>
    protected bool CopyingDisabled =>
        Games is null
        || !Games.Any()
        || TournamentSummary is null
        || !TournamentSummary.Places.Any()
        || IsCopying;

    /// <summary>
    /// Compares UTC calendar dates, so a tournament dated today qualifies. A null summary or null
    /// date makes the lifted comparison false, and the places check is then never reached.
    /// </summary>
    protected bool ShouldShowClosedTableTab => TournamentSummary?.Tournament.Date?.Date <= DateTime.UtcNow.Date 
                                               && !TournamentSummary.Places.Any();
    
    /// <summary>
    /// Works as a toggle keyed on PlayerId: an existing player is removed, along with any
    /// duplicates, and the filter arguments are ignored. Example: lxFilter 2 and addPointIsGreater
    /// 0.5 add LXFilter [2], FirstBloodFilter true, IsGreater and AddPointsFilter 0.5; with the
    /// defaults, all three filters stay null and AddPointsFilter is 0.
    /// </summary>
    protected void AddRemovePlayerToFilter(MafiaPlayerInfoDto playerInfo, byte? lxFilter = null, decimal addPointIsGreater = 0)
    {
        byte[] lxFilterArray = lxFilter != null ? [lxFilter.Value] : null;
        AddPointsFilterEnum? addPointsFilter = addPointIsGreater != 0 ? AddPointsFilterEnum.IsGreater : null;
        if (SelectedPlayers.Any(v => v.PlayerInfo.PlayerId == playerInfo.PlayerId))
        {
            SelectedPlayers.RemoveAll(v => v.PlayerInfo.PlayerId == playerInfo.PlayerId);
        }
        else
        {
            SelectedPlayers.Add(new()
            {
                PlayerInfo = playerInfo,
                LXFilter = lxFilterArray,
                FirstBloodFilter = lxFilterArray != null ? true : null,
                AddPointsFilterIsGreater = addPointsFilter,
                AddPointsFilter = addPointIsGreater,
            });
        }
        StateHasChanged();
    }

    protected override async Task OnInitializedAsync()
    {
        Loading = true;
        await base.OnInitializedAsync();
        
        // InvokeAsync runs the re-render on the component's dispatcher, because the breakpoint
        // event handler is not awaited by the renderer.
        BreakpointChanged = (_, _) =>
        {
            InvokeAsync(StateHasChanged);
            return;
        };
        // Parsing ignores case, and Enum.TryParse also accepts numeric strings, so "2" selects
        // Statistics.
        if (!string.IsNullOrEmpty(InitialTab) && Enum.TryParse<TournamentSummaryTab>(InitialTab, true, out var tab))
        {
            ActiveTab = tab;
        }

        await RefreshSummary();
        Loading = false;
    }

    protected override Task<bool> HandleUrlParameters(Dictionary<string, StringValues> parameters)
    {
        // A missing or non-integer id leaves TournamentId unchanged. The method always reports
        // true.
        if (parameters is not null && parameters.TryGetValue(nameof(TournamentId), out StringValues tournamentIdString) && int.TryParse(tournamentIdString.ToString(), out int tournamentId))
        {
            TournamentId = tournamentId;
        }

        if (parameters is not null && parameters.TryGetValue("tab", out StringValues tabValue) && !string.IsNullOrEmpty(tabValue))
        {
            InitialTab = tabValue.ToString();
        }

        return Task.FromResult(true);
    }

    protected async Task RefreshSummary()
    {
        // Returns before touching Loading or starting the games load, so no data requests are made
        // for anonymous users.
        if (!LoggedIn)
        {
            Snackbar.Add("Нужно пройти авторизацию. Кнопка входа справа вверху.", MudBlazor.Severity.Warning);
            return;
        }
        Loading = true;
        try
        {
            // Cleared first so a stale summary is never shown. If the handler returns null, the
            // summary stays null, no games load starts, and finally still resets Loading and
            // re-renders.
            TournamentSummary = null;
            GetTournamentSummaryQuery getTournamentSummaryQuery = new(TournamentId);
            GetTournamentSummaryQueryResult queryResult =
                await GetTournamentSummaryQueryHandler.Handle(getTournamentSummaryQuery);

            if (queryResult is null)
            {
                Snackbar.Add("Ошибка при загрузке данных", MudBlazor.Severity.Error);
                return;
            }

            TournamentSummary = queryResult.Summary;

            if (TournamentSummary != null)
            {
                // Places below 1 are sent to the end. Example: values 3, 0, 1 become 1, 3, 0, and
                // OrderBy keeps the original order among ties.
                TournamentSummary.Places = TournamentSummary.Places.OrderBy(v => v.Value < 1 ? int.MaxValue : v.Value).ToList();
                
                // The first branch moves the default Results tab to ClosedTable once the date has
                // arrived without places. The second leaves ClosedTable when it no longer applies.
                // The third defaults to Preview for tournaments without places, but only when the
                // URL named no tab.
                if (ShouldShowClosedTableTab && ActiveTab == TournamentSummaryTab.Results)
                {
                    ActiveTab = TournamentSummaryTab.ClosedTable;
                }
                else if (ActiveTab == TournamentSummaryTab.ClosedTable && !ShouldShowClosedTableTab)
                {
                    ActiveTab = IsFutureTournament ? TournamentSummaryTab.Preview : TournamentSummaryTab.Results; 
                }
                else if (IsFutureTournament && InitialTab == null)
                {
                    ActiveTab = TournamentSummaryTab.Preview;
                }
            }
            
            // Загружаем игры в фоне без блокировки основного контента
            _ = RefreshGamesInBackground();
        }
        finally
        {
            Loading = false;
            StateHasChanged();
        }
    }

    protected async Task RefreshGames()
    {
        GamesLoading = true;
        StateHasChanged();

        SelectGamesQuery selectGamesQuery = new()
        {
            TournamentId = TournamentId,
            WithParticipants = true,

            Count = -1,
            Offset = -1
        };

        var gamesResult = await SelectGamesQueryHandler.Handle(selectGamesQuery);
        // A null result leaves Games null, which keeps copying disabled. An exception escapes with
        // GamesLoading still true and is handled by RefreshGamesInBackground.
        Games = gamesResult?.Games.ToList();

        GamesLoading = false;
        StateHasChanged();
    }

    /// <summary>
    /// Wraps the unawaited games load so that any exception is swallowed, Games is cleared, and the
    /// loading flag is reset rather than left spinning.
    /// </summary>
    private async Task RefreshGamesInBackground()
    {
        try
        {
            await RefreshGames();
            StateHasChanged();
        }
        catch (Exception)
        {
            Games = null;
            GamesLoading = false;
            StateHasChanged();
        }
    }

    /// <summary>
    /// Does nothing for the current tab, which skips the URL update and the render.
    /// </summary>
    protected void SetActiveTab(TournamentSummaryTab tab)
    {
        if (ActiveTab != tab)
        {
            ActiveTab = tab;
            UpdateTabUrlParameter();
            StateHasChanged();
        }
    }

    /// <summary>
    /// Writes both keys, so the URL read back by HandleUrlParameters restores the same tournament
    /// and tab.
    /// </summary>
    protected void UpdateTabUrlParameter()
    {
        Dictionary<string, string> parameters = new()
        {
            [nameof(TournamentId)] = TournamentId.ToString(),
            ["tab"] = ActiveTab.ToString()
        };
        UpdateUrlParameters(parameters, pushToHistory: false);
    }

    protected async Task CopySummaryToClipboard()
    {
        IsCopying = true;
        try
        {
            // Captured before the awaits because RefreshSummary may set TournamentSummary to null
            // meanwhile. Both game queries still run when the summary is null, but nothing is
            // copied in that case.
            var summary = TournamentSummary;
            
            var interestingGamesToCopy = await SelectInterestingGames();
            var topEloOnlyGames = await SelectTopEloGames();

            if (summary != null)
            {
                var summaryText = TournamentSummaryTextBuilder.BuildTextSummary(summary, interestingGamesToCopy, topEloOnlyGames);

                await ClipboardService.CopyAsync(summaryText);
                Snackbar.Add("Краткий обзор турнира скопирован в буфер обмена", MudBlazor.Severity.Success);
            }
        }
        finally
        {
            // Reset even when a query or the clipboard call throws, which re-enables copying.
            IsCopying = false;
        }
    }

    private async Task<List<MafiaGameDto>> SelectInterestingGames()
    {
        // Asks for at most five games flagged as interesting, latest round first and then by game
        // number. A null result gives an empty list.
        var result = await SelectGamesQueryHandler.Handle(new SelectGamesQuery
        {
            TournamentId = TournamentId,
            InterestingGame = true,
            SortingFields = new[]
            {
                SelectGamesQuery.SortingFieldsEnum.RoundNumberDesc,
                SelectGamesQuery.SortingFieldsEnum.GameNumberAsc
            },
            Count = 5,
            Offset = 0
        });
        return result?.Games.ToList() ?? new List<MafiaGameDto>();
    }

    private async Task<List<MafiaGameDto>> SelectTopEloGames()
    {
        var result = await SelectGamesQueryHandler.Handle(new SelectGamesQuery
        {
            TournamentId = TournamentId,
            SortingFields = new[]
            {
                SelectGamesQuery.SortingFieldsEnum.AvgElo,
                SelectGamesQuery.SortingFieldsEnum.GameNumberAsc
            },
            Count = 5,
            Offset = 0
        });
        // Re-sorted locally by AverageEloRating, highest first, so the copied order does not
        // depend on the direction of the server-side AvgElo sort.
        return result?.Games.OrderByDescending(v => v.AverageEloRating).ToList() ?? new List<MafiaGameDto>();
    }

    /// <summary>
    /// True when the summary is null or has no places, so it also holds before loading finishes.
    /// </summary>
    protected bool IsFutureTournament =>
        TournamentSummary?.Places == null ||
        !TournamentSummary.Places.Any();
        
    /// <summary>
    /// Names double as "tab" URL values through ToString and case-insensitive parsing, so renaming
    /// a member changes existing links.
    /// </summary>
    public enum TournamentSummaryTab
    {
        Results,
        ClosedTable,
        Statistics,
        Appeals,
        Elo,
        Games,
        Preview,
        Intersections,
        Calculator
    }
}
