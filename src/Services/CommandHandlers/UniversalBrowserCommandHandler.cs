/*
 * Sends any command to the server as a JSON POST to /api/ followed by the function name given at
 * construction, and reads the JSON response body back as the response type.
 */
using System.Net.Http.Json;
using CalnoLix.Models.Commands;
using CalnoLix.WebUI.Services.Interfaces;
using CalnoLix.WebUI.Services.QueryHandlers;

namespace CalnoLix.WebUI.Services.CommandHandlers;

public class UniversalBrowserCommandHandler<TCommand, TResponse> : BaseBrowserCqrsHandler, IBrowserCommandHandler<TCommand, TResponse>
    where TCommand : ICommand
{
    private readonly string functionName;

    public UniversalBrowserCommandHandler(HttpClient httpClient, string functionName) : base(httpClient)
    {
        this.functionName = functionName;
    }

    public async Task<TResponse> Handle(TCommand command)
    {
        using var request = new HttpRequestMessage(HttpMethod.Post, $"/api/{functionName}")
        {
            Content = JsonContent.Create(command)
        };
        using var response = await HttpClient.SendAsync(request);

        // A non-success status becomes an InvalidOperationException whose message is the raw
        // response body, so decorators above can show the server's text.
        if (!response.IsSuccessStatusCode)
        {
            throw new InvalidOperationException(await response.Content.ReadAsStringAsync() ?? "");
        }

        // A body of JSON null yields the default value despite the null-forgiving operator.
        return (await response.Content.ReadFromJsonAsync<TResponse>())!;
    }
}
