/*
 * Desktop page layout: once the page data has loaded it fetches per-city tournament aggregates for
 * the map. On the first render that reaches OnAfterRenderAsync it starts the script that drives
 * the two resize handles. Picking a city in the list only stores the selection. Picking a city on
 * the map also fetches that city's tournaments, or the online ones when the city is null, and
 * hands them to the map component.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CalnoLix.Models.DTOs;
using CalnoLix.Models.Queries.Tournaments;
using CalnoLix.Models.QueryResults;
using CalnoLix.Utils;
using CalnoLix.WebUI.Services.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

namespace CalnoLix.WebUI.Components.TournamentsNew;

/// <summary>
/// Desktop layout component for the TournamentsNew page: sidebar + list + map.
/// </summary>
public partial class TournamentsNewDesktop : TournamentsNewBase
{
    /// <summary>
    /// Width bounds and the two key strings are not used in C#; they are only passed to the resize
    /// script during initialisation.
    /// </summary>
    private const double SidebarMinWidth = 280;
    private const double SidebarMaxWidth = 600;
    private const double CenterMinWidth = 400;
    private const double CenterMaxWidth = 1000;
    private const string SidebarWidthKey = "tn-sidebar-width";
    private const string CenterWidthKey = "tn-center-width";

    [Inject] private IJSRuntime JsRuntime { get; set; } = null!;
    [Inject] private IBrowserQueryHandler<SelectTournamentCityAggregatesQuery, SelectTournamentCityAggregatesQueryResult> CityAggregatesHandler { get; set; } = null!;

    private TournamentsNewList? tournamentList;
    private TournamentsNewMap? mapComponent;
    private List<TournamentCityAggregateDto> cityAggregates = [];

    private ElementReference layoutRef;
    private ElementReference leftHandleRef;
    private ElementReference rightHandleRef;
    /// <summary>
    /// Set before the script call is awaited, so a render that finishes during that await does not
    /// start the script a second time.
    /// </summary>
    private bool resizeInitialized;

    protected override async Task OnAfterDataLoadedAsync()
    {
        await LoadMapDataAsync();
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        // Base handling runs first, so anything it does after render comes before the resize
        // setup.
        await base.OnAfterRenderAsync(firstRender);
        if (!resizeInitialized)
        {
            resizeInitialized = true;
            // Element references are only filled in after a render, which is why this runs here
            // and not during initialisation.
            await JsRuntime.InvokeVoidAsync("tournamentsDesktopResize.init",
                layoutRef, leftHandleRef, rightHandleRef,
                SidebarMinWidth, SidebarMaxWidth, SidebarWidthKey,
                CenterMinWidth, CenterMaxWidth, CenterWidthKey);
        }
    }

    private async Task LoadMapDataAsync()
    {
        var query = BuildCityAggregatesQuery();
        var result = await CityAggregatesHandler.Handle(query);
        // A null result becomes an empty list, so cityAggregates is never null.
        cityAggregates = result?.Aggregates ?? [];
    }

    /// <summary>
    /// List selection just re-renders with the new city; nothing is fetched for the map.
    /// </summary>
    private void OnCitySelectedFromList(Cities? city)
    {
        state.SelectedCity = city;
        StateHasChanged();
    }

    private async Task OnCitySelectedFromMap(Cities? city)
    {
        state.SelectedCity = city;
        StateHasChanged();

        // Without a captured map reference the selection is still stored, but no tournaments are
        // fetched.
        if (mapComponent != null)
        {
            if (city != null)
            {
                var tournaments = await FetchCityTournamentsAsync(city, false);
                await mapComponent.ShowCityTournamentsAsync((int)city.Value, tournaments);
            }
            else
            {
                // A null city means online tournaments, which the map receives under id 0.
                var onlineTournaments = await FetchCityTournamentsAsync(null, true);
                await mapComponent.ShowCityTournamentsAsync(0, onlineTournaments);
            }
        }
    }

    private async Task<List<MafiaTournamentDto>> FetchCityTournamentsAsync(Cities? city, bool isOnline)
    {
        var query = BuildCityTournamentsQuery(city, isOnline);
        // A null handler result becomes an empty list for the map.
        return await TournamentsHandler.Handle(query) ?? [];
    }
}
