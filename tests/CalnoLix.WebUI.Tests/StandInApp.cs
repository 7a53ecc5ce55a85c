using Bunit;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;

namespace CalnoLix.WebUI.Tests;

/// <summary>
/// A bUnit context (dispose it with await using) with the services the app's Program registers, whose HttpClient goes to the
/// backend stand-in running in-process.
/// </summary>
public class StandInApp : BunitContext
{
    private static readonly WebApplicationFactory<global::Program> Backend = new();

    public StandInApp()
    {
        JSInterop.Mode = JSRuntimeMode.Loose;
        CalnoLix.WebUI.Program.ConfigureServices(Services, "http://127.0.0.1/");
        Services.AddScoped(_ => NewBackendClient());
    }

    public static HttpClient NewBackendClient()
    {
        var client = Backend.CreateClient();
        client.BaseAddress = new Uri(client.BaseAddress!, "/");
        return client;
    }
}
