/*
 * Loads and shows a tournament's Elo ratings, picking the tournament id and Elo type from the
 * query string. Initialization parses both values, then calls the shared loader, which needs a
 * stored email, fetches the ratings, sorts them by place and takes the tournament details from the
 * first entry. Changing the Elo type later clears the list and runs the same loader.
 */
using System.Text.Json;
using CalnoLix.Models;
using CalnoLix.Models.DTOs;
using CalnoLix.Models.DTOs.User;
using CalnoLix.WebUI.Components;
using CalnoLix.WebUI.Components.Common;
using CalnoLix.WebUI.Components.Players;
using CalnoLix.WebUI.Components.PlayerStatistics.New.Elo;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.WebUtilities;
using MudBlazor;

namespace CalnoLix.WebUI.Pages;

[Route( "/eloTournament" )]
public partial class EloTournament : BaseViewPage
{
    protected MafiaTournamentDto? Tournament { get; set; }
    protected List<EloRatingByTournamentDto> EloRatings = new();
    protected int TournamentId { get; set; }
    protected bool Loading { get; set; }

    protected MafiaEloType EloType { get; set; }

    /// <summary>
    /// Stays false only when tournamentId is absent, so OnEloTypeChanged ignores type changes until
    /// initialization has reached the first load.
    /// </summary>
    private bool _isInitialized;

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        var uri = new Uri( NavManager.Uri );
        var queryParams = QueryHelpers.ParseQuery( uri.Query );
        EloType = MafiaEloType.Pure;

        // A missing or non-integer value leaves Pure, while any integer is cast even if no enum
        // member matches it.
        if ( queryParams.ContainsKey( "eloType" ) && int.TryParse( queryParams[ "eloType" ], out var eloTypeValue ) )
        {
            EloType = (MafiaEloType)eloTypeValue;
        }
        
        if ( queryParams.ContainsKey( "tournamentId" ) )
        {
            TournamentId = int.Parse( queryParams[ "tournamentId" ]! );
        }
        else
        {
            Snackbar.Add( "Не указан идентификатор турнира", Severity.Error );

            return;
        }

        await LoadEloRatings();

        _isInitialized = true;
    }

    private async Task OnEloTypeChanged( MafiaEloType eloType )
    {
        if ( !_isInitialized )
        {
            return;
        }
        
        EloType = eloType;
        EloRatings.Clear();
        await LoadEloRatings();
    }

    private async Task LoadEloRatings()
    {
        if ( TournamentId == 0 )
        {
            return;
        }

        if ( !await LocalStorage.ContainKeyAsync( "email" ) )
        {
            Snackbar.Add( "Нужно пройти авторизацию. Кнопка входа справа вверху.", Severity.Warning );

            return;
        }

        var url = PageRoutes.BuildTournamentEloUrl( TournamentId, EloType );

        NavManager.NavigateTo( url, false, false );

        Loading = true;

        // Renders the loading state before the request is awaited.
        StateHasChanged();

        try
        {
            var data = await HttpClient.SelectEloRatingByTournament( TournamentId, Array.Empty<int>(), EloType );

            EloRatings = data.OrderBy( v => v.Place ).ToList();
            // With no ratings returned, Tournament becomes null.
            Tournament = EloRatings.FirstOrDefault()?.Tournament;

            StateHasChanged();
        }
        finally
        {
            // Runs even when the request throws, so Loading does not stay set.
            Loading = false;
        }
    }
}
