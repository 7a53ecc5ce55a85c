// Part of the backend stand-in: the game data of its in-memory store (reviews, playlists, videos,
// timecodes, parsing requests, nickname issues), seeded under the game keys of seed.json.
using CalnoLix.Models.DTOs;
using CalnoLix.Models.DTOs.GameRating;

namespace CalnoLix.Api;

/// <summary>
/// The Game area's data in the stand-in's store: game reviews, playlists and their videos,
/// timecode requests, tournament parsing requests and nickname-registry issues (seed keys
/// gameReviews, playlists, videos, parsingRequests, nicknameIssues).
/// </summary>
public partial class Store
{
    public List<MafiaGameReviewDto> GameReviews { get; set; } = new();

    public List<MafiaPlaylistDto> Playlists { get; set; } = new();

    public List<MafiaVideoDto> Videos { get; set; } = new();

    /// <summary>
    /// Every timecode change asked for; the stand-in applies each to its game at once.
    /// </summary>
    public List<MafiaGameNewTimecodesRequestDto> TimecodeRequests { get; set; } = new();

    public List<MafiaTournamentParsingRequestDto> ParsingRequests { get; set; } = new();

    public List<NicknameRegistryIssueDto> NicknameIssues { get; set; } = new();

    /// <summary>
    /// Names of players created or renamed on the nickname-registry page, by PlayerId.
    /// </summary>
    public Dictionary<int, string> PlayerNames { get; set; } = new();

    public static int NextId(IEnumerable<int> ids) => ids.DefaultIfEmpty(0).Max() + 1;
}
