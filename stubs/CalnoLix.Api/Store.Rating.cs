// Part of the backend stand-in: the rating data of its in-memory store (memorial, custom TOP
// ratings, customizations, the derived Elo tables).
using CalnoLix.Models;
using CalnoLix.Models.Commands;
using CalnoLix.Models.DTOs;
using CalnoLix.Models.Queries.CustomTopRatings;
using CalnoLix.Utils;

namespace CalnoLix.Api;

/// <summary>
/// Rating data of the stand-in: the memorial (seed key "memorialEntries"), the saved custom TOP
/// ratings (seed key "customTopRatings") and the Elo tables of the types the core seed lacks, which
/// are worked out from the seeded tournament places with a plain formula.
/// </summary>
public partial class Store
{
    /// <summary>Players who stopped playing, with their career figures (seeded: their games predate the seed's).</summary>
    public List<MemorialEntry> MemorialEntries { get; set; } = new();

    /// <summary>Saved custom TOP ratings; creating one through the viewer adds an entry.</summary>
    public List<CustomTopRatingEntry> CustomTopRatings { get; set; } = new();

    /// <summary>The users' player customizations as SetPlayerForCurrentUserCommand sent them, one per CurrentUserEmail.</summary>
    public List<SetPlayerForCurrentUserCommand> PlayerCustomizations { get; set; } = new();

    private readonly Dictionary<MafiaEloType, List<EloRatingByTournamentDto>> eloTables = new();

    /// <summary>
    /// Every row of one Elo table, oldest tournament first, each with its running tournament count.
    /// The core seed holds the tables 10 and 12; any other table is derived from table 10's places:
    /// start at 1000, and per tournament of the table's period gain K * (N + 1 - 2 * place) / N
    /// (K = 24 for the classic tables 0-6, 16 for Elo 2.0). The year tables (3-6, 13-16) take only
    /// offline ("rating") tournaments.
    /// </summary>
    public List<EloRatingByTournamentDto> EloTable(MafiaEloType eloType)
    {
        if (eloTables.TryGetValue(eloType, out var table))
        {
            return table;
        }

        var seeded = EloRows.Where(r => r.EloType == eloType).ToList();
        table = seeded.Count > 0 ? seeded : DeriveEloTable(eloType);
        table = table.OrderBy(r => r.Tournament.Date).ThenBy(r => r.Tournament.Id).ToList();
        foreach (var group in table.GroupBy(r => r.PlayerInfo.PlayerId))
        {
            var count = 0;
            foreach (var row in group)
            {
                row.TotalTournamentsCount = ++count;
            }
        }

        eloTables[eloType] = table;
        return table;
    }

    private List<EloRatingByTournamentDto> DeriveEloTable(MafiaEloType eloType)
    {
        var number = (int)eloType;
        var isV2 = number >= 10;
        var period = isV2 ? number - 10 : number;
        if (period is < 0 or > 6)
        {
            return [];
        }

        var today = DateTime.Today;
        bool InPeriod(MafiaTournamentDto t) => period switch
        {
            0 => true,
            1 => t.Date >= new DateTime(2022, 1, 1),
            2 => t.Date >= today.AddYears(-1),
            _ => t.Date?.Year == 2020 + period && t.Offline != false
        };

        var k = isV2 ? 16m : 24m;
        var result = new List<EloRatingByTournamentDto>();
        var current = new Dictionary<int, decimal>();
        var source = EloRows
            .Where(r => r.EloType == MafiaEloType.AllTimeV2 && r.Tournament.Date is not null && InPeriod(r.Tournament))
            .OrderBy(r => r.Tournament.Date).ThenBy(r => r.Tournament.Id).ThenBy(r => r.Place);
        foreach (var row in source)
        {
            var playerId = row.PlayerInfo.PlayerId;
            var before = current.GetValueOrDefault(playerId, 1000m);
            var n = Math.Max(row.PlayersCount, 1);
            var after = Math.Round(before + k * (n + 1 - 2 * row.Place) / n, 2);
            current[playerId] = after;
            result.Add(new EloRatingByTournamentDto
            {
                PlayerInfo = row.PlayerInfo,
                Tournament = row.Tournament,
                EloType = eloType,
                Region = row.Region,
                EloBefore = before,
                EloAfter = after,
                Place = row.Place,
                PlayersCount = row.PlayersCount
            });
        }

        return result;
    }

    /// <summary>
    /// The rows of a table that a rating of the region counts: every row for the global rating (null
    /// or Unknown), the online or offline tournaments for those two filters, else the region's players.
    /// </summary>
    public IEnumerable<EloRatingByTournamentDto> EloRowsIn(MafiaEloType eloType, Regions? region) =>
        EloTable(eloType).Where(r => region switch
        {
            null or Regions.Unknown => true,
            Regions.Online => r.Tournament.Offline == false,
            Regions.Offline => r.Tournament.Offline != false,
            _ => r.Region == region
        });

    /// <summary>
    /// The Elo top of a table and region: each player's latest row, highest rating first, as rows of
    /// that rating (Region null for the global one).
    /// </summary>
    public List<EloRatingByTournamentDto> EloTop(MafiaEloType eloType, Regions? region) =>
        EloRowsIn(eloType, region)
            .GroupBy(r => r.PlayerInfo.PlayerId)
            .Select(g => AsRatingRow(g.Last(), region))
            .OrderByDescending(r => r.EloAfter)
            .ThenBy(r => r.PlayerInfo.Name, StringComparer.Ordinal)
            .ToList();

    /// <summary>A copy of a row labelled with the rating it is shown in.</summary>
    public static EloRatingByTournamentDto AsRatingRow(EloRatingByTournamentDto row, Regions? region) => new()
    {
        Id = row.Id,
        PlayerInfo = row.PlayerInfo,
        Tournament = row.Tournament,
        EloType = row.EloType,
        Region = region is null or Regions.Unknown ? null : region,
        EloBefore = row.EloBefore,
        EloAfter = row.EloAfter,
        Place = row.Place,
        PlayersCount = row.PlayersCount,
        TotalTournamentsCount = row.TotalTournamentsCount
    };

    public class MemorialEntry
    {
        public int PlayerId { get; set; }
        public string Name { get; set; } = string.Empty;
        public string? AvatarUrl { get; set; }
        public decimal? MaxElo { get; set; }
        public int TotalGames { get; set; }
        public DateTime FirstGameDate { get; set; }
        public DateTime LastGameDate { get; set; }
        public string? MostPopularCity { get; set; }
    }

    /// <summary>
    /// A custom TOP rating: its query (with author), when it was made, how often it was opened, and
    /// how far the stand-in's "background build" has got (answers until it is ready).
    /// </summary>
    public class CustomTopRatingEntry
    {
        public CustomTopRatingQuery Query { get; set; } = new();
        public DateTime CreatedAtUtc { get; set; }
        public int TimesUsed { get; set; }

        /// <summary>Answers still to give before the result is ready; seeded ratings are ready.</summary>
        public int PendingPolls { get; set; }
    }
}
