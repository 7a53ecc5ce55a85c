/*
 * Code-behind for a MudBlazor dialog that returns a chosen player: a non-null selection closes it
 * with that player as an Ok result, and Cancel dismisses it.
 */
using Microsoft.AspNetCore.Components;
using MudBlazor;
using CalnoLix.Models.DTOs;
using CalnoLix.Models;

namespace CalnoLix.WebUI.Dialogs;

public partial class SearchPlayerDialog : ComponentBase
{
    [CascadingParameter] private IMudDialogInstance MudDialog { get; set; } = default!;

    private void PlayerSelected(MafiaPlayerInfoDto? player)
    {
        // A null selection is ignored, so the dialog stays open.
        if (player is not null)
        {
            MudDialog.Close(DialogResult.Ok(player));
        }
    }

    private void Cancel()
    {
        MudDialog.Cancel();
    }
} 
