using System.Net.Http.Json;
using CalnoLix.Models.Queries;
using CalnoLix.Models.Serialization;
using CalnoLix.WebUI.Services.Interfaces;

namespace CalnoLix.WebUI.Services.QueryHandlers;

/// <summary>
/// Универсальный IBrowserQueryHandler для выполнения Cqrs-запросов с сервера (WebUI)
/// Работает на стороне WebUI (не на сервере)
/// Отправляет запрос HTTP-функции api/{{queryName}}
/// Получает от функции результат
/// </summary>
public class UniversalBrowserQueryHandler<TQuery, TResponse>(HttpClient httpClient, string functionName) :
    BaseBrowserCqrsHandler(httpClient),
    IBrowserQueryHandler<TQuery, TResponse> where TQuery : IQuery
{
    

    /// <summary>
    /// Posts the query to /api/{functionName}; for functionName "elo_x" the request goes to
    /// /api/elo_x.
    /// </summary>
    public async Task<TResponse?> Handle(TQuery query, bool forceRefresh = false, CancellationToken? token = null)
    {
        var cancelToken = token ?? CancellationToken.None;
        var uri = $"/api/{functionName}";
        // The request and the response are both disposed when the method returns, so the body must
        // be fully read before then.
        using var request = new HttpRequestMessage(HttpMethod.Post, uri)
        {
            Content = JsonContent.Create(query, mediaType: default, JsonSerializationOptions.CaseInsensitive)
        };
        using var response = await HttpClient.SendAsync(request, cancelToken);
        // Case-insensitive options are used both ways so property-name casing differences between
        // client and server do not lose fields.
        return response.IsSuccessStatusCode ? 
            await response.Content.ReadFromJsonAsync<TResponse>(JsonSerializationOptions.CaseInsensitive, cancelToken) : 
            default;
    }
}
