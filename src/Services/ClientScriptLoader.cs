/*
 * Imports browser JavaScript modules on demand through JS interop and keeps at most one import per
 * module path. Each of the three Ensure methods awaits the shared import task for its fixed path,
 * so repeated or concurrent callers share a single import. On disposal the cached tasks are taken
 * out under the lock, and each module that imported successfully is disposed.
 */
using CalnoLix.WebUI.Services.Interfaces;
using Microsoft.JSInterop;

namespace CalnoLix.WebUI.Services;

public sealed class ClientScriptLoader : IClientScriptLoader, IAsyncDisposable
{
    private const string JSImportIdentifier = "import";
    private const string ChartRuntimeModulePath = @"/js/chartRuntime.js";
    private const string AuthRuntimeModulePath = @"/js/authRuntime.js";
    private const string SvgLineChartModulePath = @"/js/svgLineChart.js";

    private readonly IJSRuntime jsRuntime;
    private readonly object syncRoot = new();
    /// <summary>
    /// Import tasks are keyed by exact path, so callers that arrive during an import share the
    /// pending task; a faulted task stays in the cache and is returned again.
    /// </summary>
    private readonly Dictionary<string, Task<IJSObjectReference>> moduleTasks = new(StringComparer.Ordinal);

    public ClientScriptLoader(IJSRuntime jsRuntime)
    {
        ArgumentNullException.ThrowIfNull(jsRuntime);

        this.jsRuntime = jsRuntime;
    }

    public async Task EnsureChartRuntimeAsync()
    {
        await GetOrImportModuleAsync(ChartRuntimeModulePath);
    }

    public async Task EnsureAuthRuntimeAsync()
    {
        await GetOrImportModuleAsync(AuthRuntimeModulePath);
    }

    public async Task EnsureSvgLineChartAsync()
    {
        await GetOrImportModuleAsync(SvgLineChartModulePath);
    }

    private Task<IJSObjectReference> GetOrImportModuleAsync(string modulePath)
    {
        lock (syncRoot)
        {
            if (moduleTasks.TryGetValue(modulePath, out var existingTask))
            {
                return existingTask;
            }

            var importTask = jsRuntime.InvokeAsync<IJSObjectReference>(JSImportIdentifier, modulePath).AsTask();
            moduleTasks[modulePath] = importTask;
            return importTask;
        }
    }

    public async ValueTask DisposeAsync()
    {
        Task<IJSObjectReference>[] tasks;

        lock (syncRoot)
        {
            tasks = moduleTasks.Values.ToArray();
            moduleTasks.Clear();
        }

        foreach (var task in tasks)
        {
            // Pending or failed imports hold no module reference to release.
            if (!task.IsCompletedSuccessfully)
            {
                continue;
            }

            await task.Result.DisposeAsync();
        }
    }
}
