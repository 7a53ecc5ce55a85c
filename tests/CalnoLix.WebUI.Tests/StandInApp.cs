using System.Collections.Concurrent;
using Bunit;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.JSInterop.Infrastructure;

namespace CalnoLix.WebUI.Tests;

/// <summary>
/// A bUnit context (dispose it with await using) with the services the app's Program registers,
/// whose HttpClient goes to the backend stand-in running in-process, and whose browser local
/// storage is a dictionary (values are JSON, as Blazored stores them).
/// </summary>
public class StandInApp : BunitContext
{
    private static readonly WebApplicationFactory<global::Program> Backend = new();

    public ConcurrentDictionary<string, string> Storage { get; } = new();

    public StandInApp()
    {
        JSInterop.Mode = JSRuntimeMode.Loose;
        JSInterop.AddInvocationHandler(new StorageHandler<string?>("localStorage.getItem", (s, a) => s.GetValueOrDefault((string)a[0]!), Storage));
        JSInterop.AddInvocationHandler(new StorageHandler<bool>("localStorage.hasOwnProperty", (s, a) => s.ContainsKey((string)a[0]!), Storage));
        JSInterop.AddInvocationHandler(new StorageHandler<IJSVoidResult>("localStorage.setItem", (s, a) => s[(string)a[0]!] = (string)a[1]!, Storage));
        JSInterop.AddInvocationHandler(new StorageHandler<IJSVoidResult>("localStorage.removeItem", (s, a) => s.TryRemove((string)a[0]!, out _), Storage));
        CalnoLix.WebUI.Program.ConfigureServices(Services, "http://127.0.0.1/");
        Services.AddScoped(_ => NewBackendClient());
    }

    /// <summary>
    /// Signs a seeded user in the way the app keeps a session: e-mail and uid in local storage.
    /// </summary>
    public void SignIn(string email, string uid)
    {
        Storage["email"] = $"\"{email}\"";
        Storage["uid"] = $"\"{uid}\"";
    }

    public static HttpClient NewBackendClient()
    {
        var client = Backend.CreateClient();
        client.BaseAddress = new Uri(client.BaseAddress!, "/");
        return client;
    }

    private sealed class StorageHandler<TResult>(string identifier, Func<ConcurrentDictionary<string, string>, object?[], object?> action, ConcurrentDictionary<string, string> storage)
        : JSRuntimeInvocationHandlerBase<TResult>(InvocationMatcher(identifier), false)
    {
        private static Bunit.InvocationMatcher InvocationMatcher(string identifier) => invocation => invocation.Identifier == identifier;

        protected override Task<TResult> HandleAsync(JSRuntimeInvocation invocation) =>
            Task.FromResult(action(storage, invocation.Arguments.ToArray()) is TResult result ? result : default!);
    }
}
