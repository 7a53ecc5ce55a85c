/*
 * Loads one player's statistics for a page whose filter comes from the URL query string, and
 * builds the links and cell colours that page uses. OnInitializedAsync copies query values into
 * Filter, yields once to the base class, waits for auth headers, then calls RefreshStatistics,
 * which sends Filter to the injected statistics handler and stores the result in Statistics.
 * Loading is raised and lowered around that work. The URL properties are recomputed from the
 * shared Filter on every read, so they always reflect its current values. Subclasses override
 * RefreshStatistics to load more data after the base call fills Statistics.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MudBlazor;
using CalnoLix.Models;
using CalnoLix.Models.DTOs.PlayerStatistics;
using CalnoLix.Models.QueryResults;
using CalnoLix.WebUI.Pages;
using CalnoLix.WebUI.Services.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.WebUtilities;
using CalnoLix.Utils;

namespace CalnoLix.WebUI.Components.Players
{
    public class BasePlayerStatisticsComponent : BaseViewComponent
    {
        /// <summary>
        /// Null until a RefreshStatistics call succeeds; derived code checks it before writing pair
        /// results into it.
        /// </summary>
        protected PlayerStatisticsDto? Statistics { get; set; } = null;
        [Inject]
        private IBrowserQueryHandler<SelectPlayerPairStatisticsQuery, SelectPlayerPairStatisticsQueryResult> SelectPlayerPairStatisticsQueryHandler { get; set; } = null!;

        [Inject]
        private IBrowserQueryHandler<GetPlayerStatisticsFilter, PlayerStatisticsDto> GetPlayerStatisticsQueryHandler { get; set; } = null!;

        // графики
        public List<ChartSeries> Series { get; } = new();
        public List<string> XAxisLabels { get; } = [];
        public ChartOptions ChartOptions { get; } = new()
        {
            YAxisTicks = 1,
            MaxNumYAxisTicks = 1
        };
        public bool Loading { get; set; } = false;
        /// <summary>
        /// Default filter: at least 5 games, from the start of the month one year back to the end
        /// of the current month, every organization and every game status. DateTime.Now is read
        /// once, when the component instance is created.
        /// </summary>
        public GetPlayerStatisticsFilter Filter { get; set; } = new GetPlayerStatisticsFilter()
        {
            MinGamesPlayed = 5,
            DateFromFilter = DateTime.Now.AddYears(-1).StartOfMonth(),
            DateToFilter = DateTime.Now.EndOfMonth(),
            OrganizationsFilter = ConstantSQLs.AllOrganizationsList.ToArray(),
            WithBestGameByRole = true,
            GamesStatusFilter = Enum.GetValues<GamesStatus>(),
        };
        protected virtual string PageName { get => "player"; }
        /// <summary>
        /// Leaves the literal &lt;0&gt; where the second player's id goes. Null dates format as
        /// empty text, OnlineFilter appears only when Online is set, and statuses are added as
        /// integers only when GetEffectiveGamesStatuses returns a subset. For example, statuses 0
        /// and 2 give "&amp;GamesStatusFilter=0,2".
        /// </summary>
        protected string Top3GamesUrlTemplate => $"{NavManager.BaseUri}comparePlayers?playerId={Filter.PlayerId}&player2Id=<0>&OrganizationsFilter={string.Join(",", Filter.OrganizationsFilter)}&DateFromFilter={Filter.DateFromFilter:yyyy-MM-dd}&DateToFilter={Filter.DateToFilter:yyyy-MM-dd}" + (Filter.Online.HasValue ? $"&OnlineFilter={Filter.Online.Value}" : string.Empty) + (GetEffectiveGamesStatuses() is { Length: > 0 } gamesStatuses
                                                                                            ? $"&GamesStatusFilter={string.Join(",", gamesStatuses.Select(status => (int)status))}"
                                                                                            : string.Empty);
        protected string TournamentUrlTemplate => $"{NavManager.BaseUri}tournament?TournamentId=<0>";
        /// <summary>
        /// Passes null for statuses when all of them are selected, so the search link carries no
        /// status restriction.
        /// </summary>
        public string SearchPlayerGamesUrlPrefix => PageRoutes.BuildSearchGamesUrl(Filter.OrganizationsFilter, Filter.DateFromFilter, Filter.DateToFilter, Filter.PlayerId, Filter.Online, GetEffectiveGamesStatuses());

        /// <summary>
        /// Renders only a fixed heading unless a subclass overrides it.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<h3>PlayerStatisticsComponent</h3>");
        }

        /// <summary>
        /// Query values override the defaults one key at a time. A malformed PlayerId, Online or date
        /// throws here, because Parse is used rather than TryParse; an unknown club name is skipped.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            // Set before any await so the first render already shows the loading state.
            Loading = true;
            Uri uri = new Uri(NavManager.Uri);
            Dictionary<string, Microsoft.Extensions.Primitives.StringValues> queryParameters = QueryHelpers.ParseQuery(uri.Query);
            if (queryParameters.ContainsKey("PlayerId"))
            {
                Filter.PlayerId = int.Parse(queryParameters["PlayerId"]!);
            }
            if (queryParameters.ContainsKey("Online"))
            {
                Filter.Online = bool.Parse(queryParameters["Online"]!);
            }
            if (queryParameters.ContainsKey("OrganizationsFilter"))
            {
                Filter.OrganizationsFilter = queryParameters["OrganizationsFilter"].ToString().Split(',').Where(x => Enum.TryParse<MafiaOrganizations>(x, out _)).Select(x => Enum.Parse<MafiaOrganizations>(x)).ToArray();
            }
            if (queryParameters.ContainsKey("DateFromFilter"))
            {
                Filter.DateFromFilter = DateTime.Parse(queryParameters["DateFromFilter"]!);
            }
            if (queryParameters.ContainsKey("DateToFilter"))
            {
                Filter.DateToFilter = DateTime.Parse(queryParameters["DateToFilter"]!);
            }
            // The key was present but no token parsed, so the filter falls back to all statuses
            // instead of an empty set.
            if (TryGetGamesStatuses(queryParameters, out var queryGamesStatuses))
            {
                Filter.GamesStatusFilter = queryGamesStatuses.Length > 0
                    ? queryGamesStatuses
                    : Enum.GetValues<GamesStatus>();
            }

            // The link is applied before the first await: the filter bar takes its values from
            // Filter once, at the first render, which that await lets happen.
            await base.OnInitializedAsync();

            await WaitForAuthHeadersAsync();
            await RefreshStatistics();
            // Reached also when RefreshStatistics returned early without loading anything.
            Loading = false;
        }

        protected virtual async Task RefreshStatistics()
        {
            // PlayerId stays at its default unless the query or the filter bar set it; no request
            // and no message are sent then.
            if (Filter.PlayerId <= 0)
                return;
            if (!LoggedIn)
            {
                Snackbar.Add("Нужно пройти авторизацию. Кнопка входа справа вверху.", Severity.Error);
                return;
            }
            Loading = true;

            // The finally block lowers Loading even when the handler throws; the exception still
            // propagates and Statistics keeps its previous value.
            try
            {
                PlayerStatisticsDto statisticsDto = await GetPlayerStatisticsQueryHandler.Handle(Filter);
                Statistics = statisticsDto;
                // Re-renders right away so the main figures appear before any follow-up loading a
                // subclass does after this method.
                StateHasChanged();
            }
            finally
            {
                Loading = false;
            }
        }

        protected async Task<PlayersPairCustomResultDto[]> SelectPlayersPairStatistics(SelectPlayerPairStatisticsQuery filter)
        {
            var data = await SelectPlayerPairStatisticsQueryHandler.Handle(filter);
            // A null result or a null list both become an empty array, so callers can bind the
            // value directly.
            return data?.PlayersPairStatistics ?? [];
        }


        // стили
        protected string GetPlaceCellStyle(int place, int playersCount, bool? ignore)
        {
            if(ignore ?? false)
            {
                return "background:rgb(255, 255, 255);";
            }
            // pl is the share of players below this place, clamped to 0..1; tt maps the midpoint
            // 0.5 to 0, where the colour is pure yellow (255, 255, 0). For place 1 of 10, pl = 0.9
            // and tt = 0.8, giving R = 255·0.2 + 87·0.8 → 120, G → 200, B → 110.
            double pl = 1.0 - (1.0 * place / playersCount);
            pl = Math.Clamp(pl, 0, 1);
            (int, int, int) c1 = (255, 255, 0);
            (int, int, int) c2 = (87, 187, 138);
            double tt = (pl - 0.5) * 2;
            int R = (int)(c1.Item1 * (1 - tt) + c2.Item1 * tt);
            int G = (int)(c1.Item2 * (1 - tt) + c2.Item2 * tt);
            int B = (int)(c1.Item3 * (1 - tt) + c2.Item3 * tt);
            string style = $"background:rgb({R}, {G}, {B}); color: #000000;";
            // The bold rule depends only on the absolute place, not on playersCount.
            if (place <= 10)
            {
                style += "font-weight: bold;";
            }
            return style;
        }

        /// <summary>
        /// Three key spellings are tried in this order and the first one found is used. Each
        /// comma-separated token is first read as an integer that must be a defined GamesStatus,
        /// then as a name ignoring case; tokens that parse neither way are dropped. It returns true
        /// whenever a key exists, even if no token parsed.
        /// </summary>
        bool TryGetGamesStatuses(IDictionary<string, Microsoft.Extensions.Primitives.StringValues> queryParameters, out GamesStatus[] statuses)
        {
            if (queryParameters.TryGetValue("GamesStatus", out var gamesStatusValues)
                || queryParameters.TryGetValue("gamesStatus", out gamesStatusValues)
                || queryParameters.TryGetValue("GamesStatusFilter", out gamesStatusValues))
            {
                var parsedStatuses = new List<GamesStatus>();
                var rawValues = gamesStatusValues.ToString().Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);

                foreach (var rawValue in rawValues)
                {
                    if (int.TryParse(rawValue, out var numericStatus)
                        && Enum.IsDefined(typeof(GamesStatus), numericStatus))
                    {
                        parsedStatuses.Add((GamesStatus)numericStatus);
                        continue;
                    }

                    if (Enum.TryParse<GamesStatus>(rawValue, ignoreCase: true, out var enumStatus))
                    {
                        parsedStatuses.Add(enumStatus);
                    }
                }

                statuses = parsedStatuses.ToArray();
                return true;
            }

            statuses = [];
            return false;
        }

        /// <summary>
        /// Returns null when the selection holds as many entries as the enum has values, which the
        /// URL builders treat as no status restriction.
        /// </summary>
        GamesStatus[]? GetEffectiveGamesStatuses()
        {
            var gamesStatuses = Filter.GamesStatusFilter ?? [];
            return gamesStatuses.Length != Enum.GetValues<GamesStatus>().Length
                ? gamesStatuses
                : null;
        }
    }
}
