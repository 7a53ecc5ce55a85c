/*
 * Supplies the code-behind for a card that shows one mafia game. It tells whether citizens won,
 * which players to list, and a CSS class and icon for each role. When highlight ids are given, the
 * list narrows to those players, and blank names are filled in from the game's participants.
 */
using Blazored.LocalStorage;
using CalnoLix.Models;
using CalnoLix.Models.DTOs;
using Microsoft.AspNetCore.Components;

namespace CalnoLix.WebUI.Components.Common;

public partial class GameCardComponent : ComponentBase
{
    [Parameter]
    public required MafiaGameDto Game { get; set; }

    [Parameter]
    public int[] HighlightPlayerIds { get; set; }

    private bool IsCityWin => Game.GameResult == MafiaGameResult.CitizenWin;

    /// <summary>
    /// If the ids are null or empty, or match no player, the full Game.Players is returned, so the
    /// card is never left empty. For example, ids [3,7] where only 7 played yield one entry.
    /// </summary>
    private IEnumerable<MafiaPlayerInGameDto> DisplayPlayers
    {
        get
        {
            if (HighlightPlayerIds != null && HighlightPlayerIds.Length > 0)
            {
                var highlightedPlayers = Game.Players
                    .Where(p => HighlightPlayerIds.Contains(p.Player.PlayerId))
                    .ToList();
                // The assignment replaces Player on the entry object that Game.Players also holds,
                // so a filled-in name stays after this getter returns. With no matching
                // participant, the old Player is kept.
                foreach (var highlightedPlayer in highlightedPlayers.Where(v => string.IsNullOrEmpty(v.Player.Name)))
                {
                    highlightedPlayer.Player = Game.GameParticipants
                        .FirstOrDefault(v => v.Player.PlayerId == highlightedPlayer.Player.PlayerId)?.Player
                    ?? highlightedPlayer.Player;
                }
                return highlightedPlayers.Count > 0 ? highlightedPlayers : Game.Players;
            }
            return Game.Players;
        }
    }

    /// <summary>
    /// Roles not listed get an empty class here, and a question-mark icon from GetRoleIcon.
    /// </summary>
    private string GetRoleClass(MafiaRolesEnum role) => role switch
    {
        MafiaRolesEnum.Сitizen => "citizen",
        MafiaRolesEnum.Sheriff => "sheriff",
        MafiaRolesEnum.Mafia => "mafia",
        MafiaRolesEnum.Don => "don",
        _ => ""
    };

    private string GetRoleIcon(MafiaRolesEnum role) => role switch
    {
        MafiaRolesEnum.Сitizen => "🔴",
        MafiaRolesEnum.Sheriff => "⭐",
        MafiaRolesEnum.Mafia => "⚫",
        MafiaRolesEnum.Don => "👑",
        _ => "❓"
    };
}
