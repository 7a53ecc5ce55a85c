/*
 * Fetches tournament statistics for a player by posting the query to the
 * tournament_get_statistics_for_player function through the HttpClient held by the base handler.
 * Unlike the snackbar-based handlers, it throws on failure, so the error reaches the caller.
 */
using CalnoLix.Models.Queries;
using CalnoLix.Models.QueryResults;
using CalnoLix.WebUI.Services.Interfaces;
using System.Net.Http.Json;

namespace CalnoLix.WebUI.Services.QueryHandlers;

/// <summary>
/// Обработчик запроса BrowserQuery<GetTournamentStatisticsForPlayerQueryResult>, GetTournamentStatisticsForPlayerQuery>
/// - работает на стороне WebUI (не сервер)
/// - отправляет запрос HTTP-функции api/tournament_get_statistics_for_player
/// - получает от функции результат
/// </summary>
public class GetTournamentStatisticsForPlayerBrowserQueryHandler(HttpClient httpClient) : 
    BaseBrowserCqrsHandler(httpClient),
    IBrowserQueryHandler<GetTournamentStatisticsForPlayerQuery ,GetTournamentStatisticsForPlayerQueryResult>
{
    public async Task<GetTournamentStatisticsForPlayerQueryResult> Handle(GetTournamentStatisticsForPlayerQuery query, bool forceRefresh = false, CancellationToken? token = null)
    {        
        var response = await HttpClient.PostAsJsonAsync("/api/tournament_get_statistics_for_player", query, token ?? CancellationToken.None);        
        // Any non-2xx status throws an Exception that carries the player id, status code and
        // reason phrase.
        if (!response.IsSuccessStatusCode)
        {
            throw new Exception($"Failed to fetch tournament statistics for player {query.PlayerId}. Status code: {response.StatusCode}. Reason: {response.ReasonPhrase}");
        }
        // The deserialized result is returned without a null check.
        return (await response.Content.ReadFromJsonAsync<GetTournamentStatisticsForPlayerQueryResult>())!;
    }
}
