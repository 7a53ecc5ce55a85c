/*
 * Shows one game video from the given game, user email, role visibility, tournament URL template
 * and player size, and links to the gameVideo page by the game's video id.
 */
using CalnoLix.Utils;
using CalnoLix.Models.DTOs;
using CalnoLix.WebUI.Components.Common;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace CalnoLix.WebUI.Components.VideoArchive;

/// <inheritdoc />
public partial class GameVideoComponent: BaseViewComponent
{
    [Parameter]
    public MafiaGameDto Game { get; set; }

    [Parameter]
    public string CurrentUserEmail { get; set; }
    [Parameter]
    public bool RolesVisible { get; set; }

    [Parameter]
    public string TournamentUrlTemplate { get; set; }

    /// <summary>
    /// Game must be set before this is read.
    /// </summary>
    public string GameVideoUrl =>
        $"{NavManager.BaseUri}gameVideo" +
        $"?gameVideoId={Game.GameVideoId}";

    [Parameter]
    public Size PlayerSize { get; set; } = Size.Large;
}
