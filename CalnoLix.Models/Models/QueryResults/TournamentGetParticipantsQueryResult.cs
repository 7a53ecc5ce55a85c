using CalnoLix.Models.DTOs;

namespace CalnoLix.Models.QueryResults;

/// <summary>
/// The registered participants of a tournament.
/// </summary>
public class TournamentGetParticipantsQueryResult : List<MafiaPlayerInfoDto>
{
}
