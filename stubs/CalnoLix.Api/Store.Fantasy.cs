// Part of the backend stand-in: the fantasy data of its in-memory store (leagues, approved players,
// artifacts, advisors, teams), seeded under the fantasy keys of seed.json.
using CalnoLix.Models.DTOs.Fantasy;

namespace CalnoLix.Api;

/// <summary>
/// The Fantasy area's data in the stand-in's store (seed keys fantasyLeagues,
/// fantasyApprovedPlayers, fantasyArtifacts, fantasyAdvisors, fantasyTeams). A league names its
/// tournament by id only; approved players keep just their slot (their starting figures are
/// counted from the seeded games before the league starts); teams keep their members by player id.
/// Points are never stored: they are counted from the seeded games whenever they are asked for.
/// </summary>
public partial class Store
{
    public List<FantasyLeagueDto> FantasyLeagues { get; set; } = new();

    public List<FantasyApprovedPlayerRow> FantasyApprovedPlayers { get; set; } = new();

    /// <summary>Each artifact carries its LeagueId.</summary>
    public List<FantasyLeagueArtifactDto> FantasyArtifacts { get; set; } = new();

    public List<FantasyAdvisorRow> FantasyAdvisors { get; set; } = new();

    public List<FantasyTeamRow> FantasyTeams { get; set; } = new();

    public class FantasyApprovedPlayerRow
    {
        public int LeagueId { get; set; }

        public int PlayerId { get; set; }

        public byte PossibleSlot { get; set; }
    }

    public class FantasyAdvisorRow : FantasyLeagueAdvisorDto
    {
        public int LeagueId { get; set; }
    }

    /// <summary>A league user's registration and team (the stand-in keeps one team per user and league).</summary>
    public class FantasyTeamRow
    {
        public int Id { get; set; }

        /// <summary>Id of the league user (registration); DeleteFantasyLeagueUserCommand names it.</summary>
        public int UserId { get; set; }

        public int LeagueId { get; set; }

        public string UserEmail { get; set; } = string.Empty;

        public string UserName { get; set; } = string.Empty;

        public string TeamName { get; set; } = string.Empty;

        public int? AdvisorId { get; set; }

        public List<FantasyMemberRow> Members { get; set; } = new();
    }

    public class FantasyMemberRow
    {
        public int Id { get; set; }

        public byte Slot { get; set; }

        public int PlayerId { get; set; }

        public List<int> ArtifactIds { get; set; } = new();
    }
}
