/*
 * Fetches a player's statistics by posting the filter to the players_get_statistics_by_id
 * function. Problems are reported to the user through snackbars instead of being thrown.
 */
using System.Net;
using System.Net.Http.Json;
using CalnoLix.Models.DTOs.PlayerStatistics;
using CalnoLix.WebUI.Services.Interfaces;
using MudBlazor;

namespace CalnoLix.WebUI.Services.QueryHandlers;

public class GetPlayerStatisticsBrowserQueryHandler(
    HttpClient httpClient,
    ISnackbar snackbar
    ) : IBrowserQueryHandler<GetPlayerStatisticsFilter, PlayerStatisticsDto>
{
    
    public async Task<PlayerStatisticsDto?> Handle(GetPlayerStatisticsFilter query, bool forceRefresh = false, CancellationToken? token = null)
    {
        // A PlayerId of 0 is treated as no player, so no request is sent.
        if(query.PlayerId == 0)
        {
            snackbar.Add("Игрок не найден", Severity.Error);
            return null;
        }
        var playerStatisticsResponse = await httpClient.PostAsJsonAsync("/api/players_get_statistics_by_id", query, token ?? CancellationToken.None);
        // Only 200 counts as success. Any other status, including other 2xx codes, shows the
        // reason phrase, then the response body in a second snackbar kept visible for 10000 ms
        // when the body is not empty, and returns null.
        if (playerStatisticsResponse.StatusCode != HttpStatusCode.OK)
        {
            var error = await playerStatisticsResponse.Content.ReadAsStringAsync();
            snackbar.Add($"Ошибка при загрузке данных:{playerStatisticsResponse.ReasonPhrase}", Severity.Error);      
            if(!string.IsNullOrEmpty(error))
            {                    
                snackbar.Add($"{error}", Severity.Error, option => option.VisibleStateDuration = 10000);
            }
            return null;
        }
        var playerStatistics = await playerStatisticsResponse.Content.ReadFromJsonAsync<PlayerStatisticsDto>();
        return playerStatistics;
    }
    
}
