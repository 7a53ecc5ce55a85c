/*
 * Opens a dialog that shows how one tournament's Elo rating changed. It passes the record to
 * EloGainDescriptionDialog under the parameter name MainPlayerTournamentRating. The dialog is
 * large and full-width, and it fills the screen when CurrentBreakpoint is below Sm.
 */
using Blazored.LocalStorage;
using CalnoLix.Models.DTOs;
using CalnoLix.WebUI.Services;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace CalnoLix.WebUI.Components.Common;

public partial class ShowEloGainDescriptionComponent
{
    [Parameter]
    public required EloRatingByTournamentDto EloRecord { get; set; }

    [Parameter]
    public Size Size { get; set; }

    [Parameter]
    public string Class { get; set; }



    public async Task OpenEloGainDialog(EloRatingByTournamentDto eloRecord)
    {
        // A record without PlayerInfo opens no dialog, and the method returns at once.
        if (eloRecord.PlayerInfo == null) return;
        var dialogParameters = new DialogParameters
        {
            { "MainPlayerTournamentRating", eloRecord }
        };

        var options = new DialogOptions()
        {
            MaxWidth = MaxWidth.Large,
            FullWidth = true,
            FullScreen = CurrentBreakpoint < MudBlazor.Breakpoint.Sm
        };
        await DialogService.ShowAsync<Dialogs.EloGainDescriptionDialog>($"Детализация изменения ELO", dialogParameters, options);
    }
}
