using CalnoLix.Models;
using CalnoLix.Models.Queries;

namespace CalnoLix.WebUI.Components.VideoArchive;

/// <summary>
/// The archive's own filters in the games query: the chosen tournament and players (any role,
/// any seat), the viewed (rated) toggle, only games that have a video, with their participants.
/// Without this the archive sent only the base filters, so choosing a player, a tournament or
/// the viewed toggle changed nothing.
/// </summary>
public partial class BaseVideoArchiveComponent
{
    protected override SelectGamesQuery BuildDtoFilter(int skip, int take)
    {
        var query = base.BuildDtoFilter(skip, take);
        query.TournamentId = TournamentId;
        query.Viewed = Viewed;
        query.WithVideo = true;
        query.WithParticipants = true;
        query.PlayersFilter = PlayersToFilter
            .Select(p => new PlayerFilterDto { PlayerInfo = p, Roles = [.. ConstantSQLs.AllRolesList] })
            .ToArray();
        return query;
    }
}
