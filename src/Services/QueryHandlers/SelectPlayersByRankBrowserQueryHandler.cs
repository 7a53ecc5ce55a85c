/*
 * Posts a rank-selection query to the elo_select_players_by_ranks function and returns the
 * deserialized result. Any non-success status returns null with no user message.
 */
using CalnoLix.Models.Queries.Elo;
using CalnoLix.Models.QueryResults;
using CalnoLix.WebUI.Services.Interfaces;
using System.Net.Http.Json;

namespace CalnoLix.WebUI.Services.QueryHandlers;

public class SelectPlayersByRankBrowserQueryHandler(HttpClient httpClient) : IBrowserQueryHandler<SelectPlayersByRankQuery, PlayersByRankQueryResult>
{
    private readonly HttpClient httpClient = httpClient;
    public async Task<PlayersByRankQueryResult?> Handle(SelectPlayersByRankQuery query, bool forceRefresh = false, CancellationToken? token = null)
    {
        // The token defaults to CancellationToken.None when the caller passes none.
        var response = await httpClient.PostAsJsonAsync("/api/elo_select_players_by_ranks", query, token ?? CancellationToken.None);
        if(!response.IsSuccessStatusCode)
        {
            return null;
        }
        return await response.Content.ReadFromJsonAsync<PlayersByRankQueryResult>();
    }
}
