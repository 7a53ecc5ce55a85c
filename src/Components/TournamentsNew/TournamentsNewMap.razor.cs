/*
 * Bridges Blazor and the JavaScript object window.tournamentsMap. After the first render it waits
 * for that object and registers two JS-to-.NET callbacks through a DotNetObjectReference. After
 * every render it hashes the city aggregates and pushes bubble data to the map only when the hash
 * has changed. Tournament lists for a city are sent later through ShowCityTournamentsAsync, which
 * also caches them by Id so that a tournament click coming back from JS can be turned into a full
 * DTO. Dispose releases the reference JS holds.
 */
using CalnoLix.Models;
using CalnoLix.Models.DTOs;
using CalnoLix.Utils;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

namespace CalnoLix.WebUI.Components.TournamentsNew;

public partial class TournamentsNewMap : ComponentBase, IDisposable
{
    [Inject]
    private IJSRuntime JsRuntime { get; set; } = null!;

    [Parameter]
    public List<TournamentCityAggregateDto> CityAggregates { get; set; } = new();

    [Parameter]
    public Cities? SelectedCity { get; set; }

    [Parameter]
    public EventCallback<Cities?> CitySelected { get; set; }

    [Parameter]
    public EventCallback<MafiaTournamentDto> TournamentClicked { get; set; }

    /// <summary>
    /// Created once in SetupMapCallbacksAsync and handed to JS so it can call the JSInvokable
    /// methods; released in Dispose.
    /// </summary>
    private DotNetObjectReference<TournamentsNewMap>? dotNetRef;
    /// <summary>
    /// Filled by ShowCityTournamentsAsync keyed by Id, with a repeated Id overwriting the older
    /// entry; it is never cleared here.
    /// </summary>
    private readonly Dictionary<int, MafiaTournamentDto> lazyTournaments = new();
    /// <summary>
    /// An empty aggregate list hashes to its seed 0, equal to this start value, so no update is
    /// sent while there are no aggregates.
    /// </summary>
    private int lastAggregatesHash = 0;

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        // Callbacks are registered before the data update in the same pass, so on first render the
        // handlers exist before updateData is called.
        if (firstRender)
        {
            await SetupMapCallbacksAsync();
        }

        // Cities, counts and per-organisation counts are hashed, so any change of the aggregates
        // refreshes the map.
        var currentHash = CityAggregates.Aggregate(CityAggregates.Count, (hash, a) => HashCode.Combine(hash, a.CityCode,
            a.IsOnline, a.TournamentCount, a.OrgBreakdown.Aggregate(0, (h, o) => HashCode.Combine(h, o.Key, o.Value))));
        if (currentHash != lastAggregatesHash)
        {
            lastAggregatesHash = currentHash;
            await UpdateMapDataAsync();
        }
    }

    private async Task SetupMapCallbacksAsync()
    {
        dotNetRef = DotNetObjectReference.Create(this);

        // Wait for map instance to be ready
        for (int i = 0; i < 30; i++)
        {
            // Polls up to 30 times with a 200 ms pause, about 6 seconds in all; if the map never
            // appears the loop just ends and the registration calls still run.
            var ready = await JsRuntime.InvokeAsync<bool>("eval",
                "(typeof window.tournamentsMap !== 'undefined' && window.tournamentsMap !== null)");
            if (ready) break;
            await Task.Delay(200);
        }

        await JsRuntime.InvokeVoidAsync("tournamentsMap.setOnCityClick", dotNetRef, "OnCityClick");
        await JsRuntime.InvokeVoidAsync("tournamentsMap.setOnTournamentClick", dotNetRef, "OnTournamentClick");
    }

    private async Task UpdateMapDataAsync()
    {
        // Online tournaments get one separate bubble instead of a city bubble; only the first
        // online aggregate is used. Tournament arrays stay empty because lists are sent per city
        // on demand.
        var onlineAggregate = CityAggregates.FirstOrDefault(a => a.IsOnline);
        var cityBubbles = CityAggregates
            .Where(a => !a.IsOnline)
            .Select(a => new
            {
                cityCode = (int)a.CityCode,
                cityName = a.CityName,
                tournamentCount = a.TournamentCount,
                orgBreakdown = a.OrgBreakdown,
                tournaments = Array.Empty<object>()
            })
            .ToList();

        var onlineBubble = onlineAggregate != null ? new
        {
            tournamentCount = onlineAggregate.TournamentCount,
            orgBreakdown = onlineAggregate.OrgBreakdown,
            tournaments = Array.Empty<object>()
        } : null;

        // The selected city is sent as its integer code, or null when none is chosen.
        int? selectedCityCode = SelectedCity.HasValue ? (int)SelectedCity.Value : null;

        await JsRuntime.InvokeVoidAsync("tournamentsMap.updateData", cityBubbles, selectedCityCode, onlineBubble);
    }

    public async Task ShowCityTournamentsAsync(int cityCode, List<MafiaTournamentDto> tournaments)
    {
        foreach (var t in tournaments)
        {
            lazyTournaments[t.Id] = t;
        }

        // Null names and dates become empty strings and a null member count becomes 0; dates go
        // out as yyyy-MM-dd and the organisation as an int together with its logo.
        var data = tournaments.Select(t => new
        {
            name = t.Name ?? "",
            date = t.Date?.ToString("yyyy-MM-dd") ?? "",
            org = (int)t.Org,
            id = t.Id,
            members = t.MembersCount ?? 0,
            logo = MafiaHelpers.GetOrganizationLogo((int)t.Org)
        }).ToList();

        await JsRuntime.InvokeVoidAsync("tournamentsMap.showCityTournaments", cityCode, data);
    }

    [JSInvokable]
    public async Task OnCityClick(int cityCode)
    {
        // Code 0 from JS clears the selection; any other integer is cast to Cities without
        // checking that it is a defined value.
        if (cityCode == 0)
        {
            await CitySelected.InvokeAsync(null);
            return;
        }
        var city = (Cities)cityCode;
        await CitySelected.InvokeAsync(city);
    }

    [JSInvokable]
    public async Task OnTournamentClick(int tournamentId)
    {
        // Ids that were never sent through ShowCityTournamentsAsync are ignored and raise no
        // callback.
        if (lazyTournaments.TryGetValue(tournamentId, out var tournament))
        {
            await TournamentClicked.InvokeAsync(tournament);
        }
    }

    public void Dispose()
    {
        dotNetRef?.Dispose();
    }
}
