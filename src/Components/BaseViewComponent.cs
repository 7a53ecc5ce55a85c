/*
 * Adds the features shared by the app's Blazor pages on top of BaseViewControl: login and admin
 * flags, lock visuals that depend on the subscription check, reading and writing the URL query
 * string, and resetting server and local caches. On initialization it parses the current address's
 * query and passes it to HandleUrlParameters, which derived components override to react to URL
 * state. UpdateUrlParameters writes state back by navigating. The cache-reset helpers post to
 * server endpoints one request at a time and report each outcome through the snackbar, so a non-OK
 * response for one name does not stop the names after it.
 */
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using MudBlazor;
using CalnoLix.Models;
using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using CalnoLix.WebUI.Services.Interfaces;
using System.Web;
using CalnoLix.Models.Queries;
using CalnoLix.WebUI.Services.QueryHandlers;
using System.Net.Http;

namespace CalnoLix.WebUI.Components;

public class BaseViewComponent : BaseViewControl
{
    /// <summary>
    /// Used in this class only by ResetBrowserCache, which clears the local cache without
    /// contacting the server.
    /// </summary>
    [Inject]
    ICacheCleaner CacheCleaner { get; set; } = null!;

    /// <summary>
    /// Backing field for BreakpointChanged, kept so the setter can detach the previous handler.
    /// </summary>
    private EventHandler<Breakpoint>? breakpointChanged;

    /// <summary>
    /// Shared by LoggedIn and CascadingLoggedIn, so a direct parameter and a cascading value are
    /// not kept apart: whichever Blazor assigns last is what both return.
    /// </summary>
    private bool loggedIn = false;

    /// <summary>
    /// Shared by IsAdmin and CascadingIsAdmin in the same way as loggedIn.
    /// </summary>
    private bool isAdmin = false;

    [Parameter]
    public bool LoggedIn
    {
        get => loggedIn;
        set => loggedIn = value;
    }

    [Parameter]
    public bool IsAdmin
    {
        get => isAdmin;
        set => isAdmin = value;
    }

    [CascadingParameter(Name = "CascadingLoggedIn")]
    public bool CascadingLoggedIn
    {
        get => loggedIn;
        set => loggedIn = value;
    }

    [CascadingParameter(Name = "CascadingIsAdmin")]
    public bool CascadingIsAdmin
    {
        get => isAdmin;
        set => isAdmin = value;
    }

    /// <summary>
    /// Returns one of two SVG path markups, chosen by CheckSubscribed and evaluated again on every
    /// read, so the icon follows the current subscription state.
    /// </summary>
    protected string LockIcon
    {
        get
        {
            if (!CheckSubscribed())
            {
                return @"<path d=""M0 0h24v24H0z"" fill=""none""/><path d=""M18 8h-1V6c0-2.76-2.24-5-5-5S7 3.24 7 6v2H6c-1.1 0-2 .9-2 2v10c0 1.1.9 2 2 2h12c1.1 0 2-.9 2-2V10c0-1.1-.9-2-2-2zm-6 9c-1.1 0-2-.9-2-2s.9-2 2-2 2 .9 2 2-.9 2-2 2zm3.1-9H8.9V6c0-1.71 1.39-3.1 3.1-3.1 1.71 0 3.1 1.39 3.1 3.1v2z""/>";
            }
            else
            {
                return @"<path d=""M0 0h24v24H0z"" fill=""none""/><path d=""M12 17c1.1 0 2-.9 2-2s-.9-2-2-2-2 .9-2 2 .9 2 2 2zm6-9h-1V6c0-2.76-2.24-5-5-5S7 3.24 7 6h1.9c0-1.71 1.39-3.1 3.1-3.1 1.71 0 3.1 1.39 3.1 3.1v2H6c-1.1 0-2 .9-2 2v10c0 1.1.9 2 2 2h12c1.1 0 2-.9 2-2V10c0-1.1-.9-2-2-2zm0 12H6V10h12v10z""/>";
            }
        }
    }

    /// <summary>
    /// Uses the same condition as LockIcon, so the badge class always matches the icon shown.
    /// </summary>
    protected string LockBadgeClass
    {
        get
        {
            if (!CheckSubscribed())
            {
                return "badge-lock-closed";
            }
            else
            {
                return "badge-lock-open";
            }
        }
    }

    protected EventHandler<Breakpoint> BreakpointChanged
    {
        get
        {
            // Returns null until a handler has been assigned, despite the non-nullable type.
            return breakpointChanged!;
        }
        set
        {
            // Detaching the old handler first keeps only one handler from this component attached
            // to ViewportService. Without it, assigning twice would leave both subscribed and both
            // would fire.
            if (breakpointChanged != null)
            {
                ViewportService.BreakpointChanged -= breakpointChanged;
            }
            breakpointChanged = value;
            ViewportService.BreakpointChanged += breakpointChanged;
        }
    }

    protected override async Task OnInitializedAsync()
    {
        // Base initialization finishes before the URL parameters are handled.
        await base.OnInitializedAsync();

        var uri = new Uri(NavManager.Uri);
        // ParseQuery groups repeated keys into one StringValues, so ?tag=a&tag=b yields tag mapped
        // to a and b. The bool returned by HandleUrlParameters is ignored here.
        var query = Microsoft.AspNetCore.WebUtilities.QueryHelpers.ParseQuery(uri.Query);
        await HandleUrlParameters(query);
    }

    /// <summary>
    /// Merges the new values into the current query string and navigates. A null or empty value
    /// removes that key. With reset, all existing keys are dropped first, so only the new non-empty
    /// values remain. Without pushToHistory the current history entry is replaced.
    /// </summary>
    protected void UpdateUrlParameters(IDictionary<string, string> newParameters, bool forceLoad = false, bool reset = false, bool pushToHistory = true)
    {
        var uriBuilder = new UriBuilder(NavManager.Uri);

        var existingParameters = HttpUtility.ParseQueryString(uriBuilder.Query);
        if (reset)
        {
            existingParameters.Clear();
        }

        // Example: the current query is ?page=2&sort=name and the new values are page "3" and sort
        // "". Page is overwritten and sort is removed, giving ?page=3. With reset, the same input
        // also gives ?page=3, but any other keys are dropped as well.
        foreach (var parameter in newParameters)
        {
            if (string.IsNullOrEmpty(parameter.Value))
            {
                existingParameters.Remove(parameter.Key);
            }
            else
            {
                existingParameters[parameter.Key] = parameter.Value;
            }
        }

        // The collection from ParseQueryString renders itself back as an encoded query string.
        uriBuilder.Query = existingParameters.ToString();
        NavManager.NavigateTo(uriBuilder.Uri.ToString(), forceLoad, replace: !pushToHistory);
    }

    protected async Task ResetBrowserCache()
    {
        await CacheCleaner.ClearCacheAsync();
        Snackbar.Add($"Локальный кеш очищен. Обновите страницу по необходимости.", Severity.Success);
    }

    protected async Task ResetCache(string functionName, object filter, bool showSnackbar = true)
    {
        // The key is functionName and the filter's ToString text joined by a colon. An empty
        // functionName sends an empty key, whatever the filter.
        var key = string.IsNullOrEmpty(functionName) ? string.Empty : $"{functionName}:{filter}";
        var response = await HttpClient.PostAsJsonAsync("api/reset_cache", key);

        // Only 200 counts as success, so any other status, including other 2xx codes, takes this
        // path. It shows the reason phrase and any response body in a longer-lived snackbar, then
        // returns before the success message.
        if (response.StatusCode != HttpStatusCode.OK)
        {
            var stringResult = await response.Content.ReadAsStringAsync();
            Snackbar.Add("Ошибка при сбросе кеша:" + response.ReasonPhrase, Severity.Error);
            if (!String.IsNullOrEmpty(stringResult))
            {
                Snackbar.Add(stringResult, Severity.Error, options => {options.VisibleStateDuration = 10000; });
            }
            return;
        }

        if (showSnackbar)
        {
            Snackbar.Add($"Кеш {functionName} сброшен. Обновите страницу по необходимости.", Severity.Success);
        }
    }

    protected async Task ResetCacheForElo()
    {
        // Each name is reset in list order by a separate request, and each one shows its own
        // snackbar.
        var eloFunctions = FunctionNames.ListOfEloFunctions;

        foreach (var eloFunction in eloFunctions)
        {
            await ResetCacheForFunction(eloFunction);
        }
    }

    /// <summary>
    /// The group methods below await fixed names in sequence, one request and one snackbar per
    /// name.
    /// </summary>
    protected async Task ResetCacheForHomePage()
    {
        await ResetCacheForFunction("tournaments_select_last_for_each_org");
        await ResetCacheForFunction("games_select_by_filter");
        await ResetCacheForFunction("elo_select_by_filter");
    }

    protected async Task ResetCacheForTournamentsSearch()
    {
        await ResetCacheForFunction("tournaments_select_all_filter");
        await ResetCacheForFunction("tournament_get_statistics_for_player");
        await ResetCacheForFunction("tournaments_get_summary_by_id");
        await ResetCacheForFunction("tournaments_get_by_id");
    }

    protected async Task ResetCacheForPromo()
    {
        await ResetCacheForFunction("tournaments_get_best_pairs_promo_by_id");
        await ResetCacheForFunction("tournaments_get_promo_by_id");
        await ResetCacheForFunction("tournaments_get_promo_future_games_by_id");
    }

    protected async Task ResetCacheForAssistant()
    {
        await ResetCacheForFunction("tournament_get_player_assistant_by_filter");
    }

    protected async Task ResetCacheForOrgStatistics()
    {
        await ResetCacheForFunction("get_org_statistics_by_filter");
    }

    protected async Task ResetCacheForFunction(string functionName)
    {
        // Posts the bare function name as a JSON string, with no filter part. Errors are handled
        // as in ResetCache, and the success snackbar always appears.
        var response = await HttpClient.PostAsJsonAsync("api/reset_cache_for_function", functionName);

        if (response.StatusCode != HttpStatusCode.OK)
        {
            var stringResult = await response.Content.ReadAsStringAsync();
            Snackbar.Add("Ошибка при сбросе кеша:" + response.ReasonPhrase, Severity.Error);
            if (!String.IsNullOrEmpty(stringResult))
            {
                Snackbar.Add(stringResult, Severity.Error, options => { options.VisibleStateDuration = 10000; });
            }
            return;
        }

        Snackbar.Add($"Кеш сброшен для {functionName}. Обновите страницу по необходимости.", Severity.Success);
    }

    /// <summary>
    /// By default this does nothing and reports true. Overrides receive the query parsed in
    /// OnInitializedAsync.
    /// </summary>
    protected virtual async Task<bool> HandleUrlParameters(Dictionary<string, Microsoft.Extensions.Primitives.StringValues> parameters)
    {
        return await Task.FromResult(true);
    }
}
