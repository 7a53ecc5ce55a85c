namespace CalnoLix.WebUI.Services.QueryHandlers;

/// <summary>
/// Base of the browser-side handlers: holds the HttpClient that sends each query or command to
/// the backend's /api functions.
/// </summary>
public abstract class BaseBrowserCqrsHandler(HttpClient httpClient)
{
    protected HttpClient HttpClient { get; } = httpClient;
}
