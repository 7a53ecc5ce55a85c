/*
 * Code-behind for a paged Elo leaderboard. On initialisation it reads eloType, region, page and
 * playerId from the URL. A playerId sends it to the page that holds that player; otherwise it
 * loads the requested page. Filter and page-size handlers reset the cached totals and rows, then
 * either find the remembered player again or reload page 1. LoadEloRatings pushes the new URL,
 * fetches the page rows, the total count (only while it is zero), per-player customizations and
 * the rating distribution buckets (only while they are null). All of it shares the page's fields,
 * so the handlers must clear the right fields before reloading.
 */
using CalnoLix.Models;
using CalnoLix.Models.DTOs;
using CalnoLix.Models.Queries;
using CalnoLix.Models.Queries.Elo;
using CalnoLix.Models.QueryResults;
using CalnoLix.Utils;
using CalnoLix.WebUI.Components;
using CalnoLix.WebUI.Components.Charts;
using CalnoLix.WebUI.Components.Common;
using CalnoLix.WebUI.Services.Interfaces;
using CalnoLix.WebUI.Services.Tracing;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.WebUtilities;
using MudBlazor;
using static CalnoLix.WebUI.Components.Common.CommonMafiaExtensions;

namespace CalnoLix.WebUI.Pages;

public partial class EloTop : BaseViewPage
{
    private const int SampleTournamentPlayersCount = 80;

    /// <summary>
    /// Used to open a named trace scope around each leaderboard load, tagged with the current URI
    /// and user email.
    /// </summary>
    [Inject] private IOutgoingTraceContextAccessor outgoingTraceContextAccessor { get; set; } = default!;

    [Inject] private IBrowserQueryHandler<SelectEloBucketsQuery, SelectEloBucketsQueryResult>
        SelectEloBucketsQueryHandler { get; set; } = default!;

    [Inject] private IBrowserQueryHandler<GetPlayerCustomizationQuery, List<GetPlayerCustomizationQueryResult>>
        GetPlayerCustomizationQueryHandler { get; set; } = null!;

    [Inject] private IBrowserQueryHandler<GetEloTopCountQuery, int> EloTopCountQueryHandler { get; set; } = default!;

    [Inject] private IBrowserQueryHandler<GetEloTopQuery, List<EloRatingByTournamentDto>> EloTopQueryHandler { get; set; } = null!;
    /// <summary>
    /// Starts at 1, so a first LoadEloRatings(1) still runs: the early-return check also needs
    /// EloRatings to be non-empty.
    /// </summary>
    protected int CurrentPage { get; set; } = 1;
    /// <summary>
    /// Drives both the skip offset of each page query and TotalPagesCount.
    /// </summary>
    protected int PageSize = 10;
    private static readonly int[] PageSizeOptions = [10, 20, 30, 40, 50];

    protected List<EloRatingByTournamentDto> EloRatings = new();
    /// <summary>
    /// These per-player dictionaries are keyed by player id and filled from customization results.
    /// Entries are overwritten, not cleared, so ids from earlier pages stay in them.
    /// </summary>
    protected Dictionary<int, PremiumRatingBarVariant> BorderVariants = new();
    protected Dictionary<int, PremiumAvatarBorderVariant> AvatarBorderVariants = new();

    protected Dictionary<int, string> Telegrams = new Dictionary<int, string>();
    protected Dictionary<int, string> Twitches = new Dictionary<int, string>();
    protected Dictionary<int, string> Instagrams = new Dictionary<int, string>();
    protected Dictionary<int, string> YouTubes = new Dictionary<int, string>();

    bool IsElo2Mode => true;

    /// <summary>
    /// Derived from EloType through GetBaseOrDefault, with FullTime passed as the fallback
    /// argument.
    /// </summary>
    protected MafiaEloType BaseEloType => EloType.GetBaseOrDefault(MafiaEloType.FullTime);
    /// <summary>
    /// Фильтры
    /// </summary>
    protected MafiaEloType EloType { get; set; }
    protected Regions? Region { get; set; }
    /// <summary>
    /// Set to 1.1 times the highest EloAfter on the current page; for a top value of 2000 it
    /// becomes 2200.
    /// </summary>
    protected double MaxElo { get; set; }
    /// <summary>
    /// Ceiling of total over PageSize: 95 players at size 10 gives 10 pages.
    /// </summary>
    protected int TotalPagesCount;
    protected int TotalPlayersCount;
    /// <summary>
    /// Remembered after a successful player lookup so that filter changes reopen the page
    /// containing that player.
    /// </summary>
    protected int? FoundPlayerId { get; set; } = null;
    /// <summary>
    /// Rebuilt on every access from the current rows and filters.
    /// </summary>
    protected List<EloRatingItem> RatingItems => EloRatings
        .Select(r => new EloRatingItem(r, EloType, Region))
        .ToList();
    protected bool Loading { get; set; } = false;

    #region New Rating System

    /// <summary>
    /// Distribution data, loaded at most once per filter combination; the region and type handlers
    /// set it back to null.
    /// </summary>
    protected SelectEloBucketsQueryResult? EloBucketsResult { get; set; }

    private bool ShowBuckets { get; set; } = false;

    /// <summary>
    /// Set only after the first load finishes, so filter events raised earlier are ignored.
    /// </summary>
    private bool _isInitialized = false;
    #endregion

    #region Инициализация и загрузка данных

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();

        // Парсим параметры из URL
        var uri = new Uri(NavManager.Uri);
        var query = QueryHelpers.ParseQuery(uri.Query);

        // Elo type
        EloType = MafiaEloType.RebuiltTimeBased;
        // The default type is RebuiltTimeBased; any parsed integer is cast straight to the enum.
        if (query.ContainsKey("eloType") && int.TryParse(query["eloType"], out var eloTypeInt))
        {
            EloType = (MafiaEloType)eloTypeInt;
        }

        // Region
        Region = null;
        if (query.ContainsKey("region") && int.TryParse(query["region"], out var regionInt))
        {
            Region = (Regions)regionInt;
        }

        // Page
        int page = 1;
        if (query.ContainsKey("page"))
        {
            int.TryParse(query["page"], out page);
        }

        // A valid playerId takes precedence over the page parameter.
        if (query.ContainsKey("playerId"))
        {
            if (int.TryParse(query["playerId"], out var playerIdInt))
            {
                await NavigateToPlayerPage(playerIdInt);
            }
        }
        // Загружаем данные
        else
        {
            await LoadEloRatings(page);
        }

        _isInitialized = true;
    }

    #endregion

    #region Обработка событий фильтров

    private async Task OnRegionChanged(Regions? region)
    {
        if (!_isInitialized) return;
        EloBucketsResult = null;
        // Regions.None means no region filter, stored as null.
        Region = region == Regions.None ? null : region;
        TotalPlayersCount = 0;
        EloRatings.Clear();
        if (FoundPlayerId != null)
        {
            await NavigateToPlayerPage(FoundPlayerId);
        }
        else
        {
            await LoadEloRatings(1);
        }
    }

    private async Task OnEloTypeChanged(MafiaEloType eloType)
    {
        if (!_isInitialized) return;
        EloBucketsResult = null;
        // Uses the type's Elo2 counterpart when GetElo2Counterpart returns one, otherwise the
        // chosen type itself.
        EloType = eloType.GetElo2Counterpart() ?? eloType;
        TotalPlayersCount = 0;
        EloRatings.Clear();
        if (FoundPlayerId != null)
        {
            await NavigateToPlayerPage(FoundPlayerId);
        }
        else
        {
            await LoadEloRatings(1);
        }

    }


    private async Task OnPageSizeChanged(int pageSize)
    {
        // Picking the current size again does nothing. The buckets are kept because they do not
        // depend on page size.
        if (!_isInitialized || pageSize == PageSize)
            return;

        PageSize = pageSize;
        TotalPlayersCount = 0;
        EloRatings.Clear();

        if (FoundPlayerId != null)
        {
            await NavigateToPlayerPage(FoundPlayerId);
        }
        else
        {
            await LoadEloRatings(1);
        }
    }

    #endregion

    #region Загрузка Elo рейтингов

    private async Task LoadEloRatings(int page, int? playerId = null)
    {
        // Skips reloading the page already shown. Handlers clear EloRatings first so that page 1
        // still reloads after a filter change.
        if (page == CurrentPage && EloRatings.Any()) return;

        // Обновляем URL с новыми параметрами
        var url = PageRoutes.BuildEloTopUrlWithHighlight(playerId, EloType, Region, page);

        // replace: false adds a browser history entry for each load.
        NavManager.NavigateTo(url, forceLoad: false, replace: false);

        Loading = true;
        StateHasChanged();

        try
        {
            var traceUri = await GetCurrentUriForTracing();
            using var traceScope = await outgoingTraceContextAccessor.BeginScope("EloTop.LoadEloRatings", traceUri, CurrentUser?.Email);

            try
            {
            CurrentPage = page;
            // Page 3 at size 20 gives skip 40.
            var skip = (CurrentPage - 1) * PageSize;

            var query = new GetEloTopQuery(
                eloType: EloType,
                region: Region,
                organization: null,
                skip: skip,
                perChunk: PageSize
            );

            var response = await EloTopQueryHandler.Handle(query);

            EloRatings = response ?? [];
            if (EloRatings.Any())
            {
                MaxElo = 1.1 * (double)EloRatings.Max(x => x.EloAfter);
            }

            // The count is fetched only while TotalPlayersCount is zero; every filter handler
            // resets it to force a recount.
            if (TotalPlayersCount == 0)
            {
                var countQuery = new GetEloTopCountQuery(
                    eloType: EloType,
                    region: Region
                );
                var total = await EloTopCountQueryHandler.Handle(countQuery);

                // A zero total shows an error and returns early, skipping the customization and
                // bucket loads. The finally block still clears Loading.
                if (total == 0)
                {
                    Snackbar.Add("Не удалось получить количество игроков в Elo рейтинге", Severity.Error);
                    return;
                }

                TotalPlayersCount = total;
                // Пересчитываем количество страниц
                TotalPagesCount = (int)Math.Ceiling((double)total / PageSize);
            }

            // Обновляем UI
            StateHasChanged();

            // Customizations are requested only for the players on the current page.
            var playerCustomizationList = await GetPlayerCustomizationQueryHandler.Handle(new GetPlayerCustomizationQuery
            {
                PlayerIds = EloRatings.Select(v => v.PlayerInfo.PlayerId).ToArray()
            });

            if (playerCustomizationList != null)
            {
                foreach (var playerCustomization in playerCustomizationList)
                {
                    // A result without a PlayerId is stored under key 0.
                    BorderVariants[playerCustomization.PlayerId.GetValueOrDefault()] = playerCustomization.RatingBarVariant.GetValueOrDefault();
                    AvatarBorderVariants[playerCustomization.PlayerId.GetValueOrDefault()] = playerCustomization.AvatarBorderVariant.GetValueOrDefault();

                    Telegrams[playerCustomization.PlayerId.GetValueOrDefault()] =
                        playerCustomization.Telegram ?? string.Empty;
                    Twitches[playerCustomization.PlayerId.GetValueOrDefault()] =
                        playerCustomization.Twitch ?? string.Empty;
                    Instagrams[playerCustomization.PlayerId.GetValueOrDefault()] =
                        playerCustomization.Instagram ?? string.Empty;
                    YouTubes[playerCustomization.PlayerId.GetValueOrDefault()] =
                        playerCustomization.YouTube ?? string.Empty;
                }
            }

            // Подгружаем данные для распределения, если не подгружали ранее
            if (EloBucketsResult is null)
            {
                // Requests 50 buckets, counting only players with at least 10 games.
                var bucketsResult = await SelectEloBucketsQueryHandler.Handle(new SelectEloBucketsQuery(EloType, Region, bucketCount: 50, minGamesCount: 10));
                EloBucketsResult = bucketsResult;
            }

            }
            catch (Exception ex)
            {
                // The error is recorded on the trace scope and rethrown. The outer finally still
                // resets Loading.
                traceScope.MarkError(ex);
                throw;
            }
        }
        finally
        {
            Loading = false;
        }
    }

    /// <summary>
    /// Works out which page holds the player's rank and loads that page with the player highlighted
    /// in the URL.
    /// </summary>
    private async Task NavigateToPlayerPage(int? playerId)
    {
        if (playerId == null) return;
        try
        {
            // Cleared first so a failed lookup does not leave the old player remembered.
            FoundPlayerId = null;
            var playerIndex = await HttpClient.GetPlayerRankInElo(playerId.Value, EloType, Region);

            // A rank of 0 means the player is not found, so it falls back to page 1.
            if (playerIndex == 0)
            {
                Snackbar.Add("Игрок не найден", Severity.Error);
                await LoadEloRatings(1);
                return;
            }

            FoundPlayerId = playerId;
            // Rank 23 at size 10 gives page 3.
            var page = (int)Math.Ceiling((double)playerIndex / PageSize);
            await LoadEloRatings(page, playerId);
            StateHasChanged();
        }
        catch (Exception)
        {
            Snackbar.Add("Не удалось найти Ело", Severity.Error);
        }
    }

    #endregion

    private void ToggleBuckets()
    {
        ShowBuckets = !ShowBuckets;
    }

    /// <summary>
    /// Template for the gain-details cell. Sequence numbers 0 to 2 are the fixed render-tree
    /// positions of the component and its two parameters.
    /// </summary>
    private readonly RenderFragment<EloRatingItem> differenceDetailsTemplate = (item) => builder =>
    {
        builder.OpenComponent<ShowEloGainDescriptionComponent>(0);
        builder.AddComponentParameter(1, nameof(ShowEloGainDescriptionComponent.EloRecord), item.GetEloRecord());
        builder.AddComponentParameter(2, nameof(ShowEloGainDescriptionComponent.Size), Size.Small);
        builder.CloseComponent();
    };
}
