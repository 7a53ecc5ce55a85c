// Part of the backend stand-in: its in-memory store (users, accounts, tournaments, games, Elo rows),
// loaded once from seed.json.
using System.Text.Json;
using System.Text.Json.Serialization;
using CalnoLix.Models;
using CalnoLix.Models.DTOs;
using CalnoLix.Models.DTOs.User;
using CalnoLix.Models.Serialization;

namespace CalnoLix.Api;

/// <summary>
/// The stand-in's in-memory data, loaded once from seed.json; commands change it for the life of
/// the process.
/// </summary>
public partial class Store
{
    public SiteSettings Site { get; set; } = new();

    public List<UserDto> Users { get; set; } = new();

    /// <summary>
    /// Every account of every player; a player's accounts share PlayerId, one of them IsMain.
    /// </summary>
    public List<MafiaPlayerInfoDto> PlayerInfos { get; set; } = new();

    public List<MafiaTournamentDto> Tournaments { get; set; } = new();

    /// <summary>
    /// Games with each player's slot, role, result and points, and the referee; the seed names each
    /// seat's and referee's account by Id (the one the game was played under) beside its PlayerId.
    /// Seats and referees hold the same account objects as PlayerInfos, so a moved account takes its
    /// games along.
    /// </summary>
    public List<MafiaGameDto> Games { get; set; } = new();

    /// <summary>
    /// One row per player, tournament and Elo type; the seed names player and tournament by id only.
    /// </summary>
    public List<EloRatingByTournamentDto> EloRows { get; set; } = new();

    public MafiaPlayerInfoDto MainInfo(int playerId) =>
        PlayerInfos.FirstOrDefault(i => i.PlayerId == playerId && i.IsMain == true)
        ?? PlayerInfos.FirstOrDefault(i => i.PlayerId == playerId)
        ?? MafiaPlayerInfoDto.NullPlayerDto;

    public MafiaTournamentDto? Tournament(int id) => Tournaments.FirstOrDefault(t => t.Id == id);

    /// <summary>
    /// The stored account a seed reference names by Id, else its player's main account.
    /// </summary>
    private MafiaPlayerInfoDto Account(MafiaPlayerInfoDto seeded) =>
        PlayerInfos.FirstOrDefault(i => i.Id == seeded.Id) ?? MainInfo(seeded.PlayerId);

    /// <summary>
    /// Fills the references the seed gives by id, so every answer carries whole objects.
    /// </summary>
    private Store Resolve()
    {
        foreach (var game in Games)
        {
            var tournament = Tournament(game.TournamentId);
            game.TournamentName = tournament?.Name ?? string.Empty;
            game.TournamentUrl = tournament?.Url;
            game.Organization = tournament?.Org ?? MafiaOrganizations.None;
            foreach (var player in game.Players)
            {
                player.Player = Account(player.Player);
            }

            if (game.Referee != null)
            {
                game.Referee = Account(game.Referee);
            }
        }

        foreach (var row in EloRows)
        {
            row.PlayerInfo = MainInfo(row.PlayerInfo.PlayerId);
            row.Tournament = Tournament(row.Tournament.Id) ?? row.Tournament;
        }

        return this;
    }

    public int SupportUsOpenCount { get; set; }

    /// <summary>
    /// The seed names enum values by name, which the shared options don't read.
    /// It opens with a comment.
    /// </summary>
    public static Store Load(string path) =>
        JsonSerializer.Deserialize<Store>(File.ReadAllText(path),
            new JsonSerializerOptions(JsonSerializationOptions.CaseInsensitive) { Converters = { new JsonStringEnumConverter() }, ReadCommentHandling = JsonCommentHandling.Skip })!.Resolve();

    public class SiteSettings
    {
        public bool IsUpdating { get; set; }

        public string? CurrentFantasyUrl { get; set; }
    }
}
