// Part of the backend stand-in: the tournament-page data of its in-memory store (registrations,
// seatings, promos, excused places and their proof files).
using CalnoLix.Models.DTOs;
using CalnoLix.Models.DTOs.PaidRequests;

namespace CalnoLix.Api;

/// <summary>
/// The stand-in's tournament-page data (area Tournament): registrations and published seatings of
/// upcoming tournaments, tournaments whose places are not published yet, promos already built and
/// excused tournament places.
/// </summary>
public partial class Store
{
    /// <summary>
    /// Players registered for a tournament that has no games yet, by the account (player info Id)
    /// they registered with, so a moved account takes its registration along.
    /// </summary>
    public Dictionary<int, List<int>> TournamentRegistrations { get; set; } = new();

    /// <summary>
    /// Published seating of a tournament that has no games yet: per game, the ten players by account
    /// (player info Id) in slot order (the games of one table, in order).
    /// </summary>
    public Dictionary<int, List<List<int>>> TournamentSeatings { get; set; } = new();

    /// <summary>The player who holds the account now.</summary>
    public int PlayerOfAccount(int playerInfoId) => PlayerInfos.FirstOrDefault(i => i.Id == playerInfoId)?.PlayerId ?? 0;

    /// <summary>
    /// Past tournaments whose organiser has not published the places: the page shows the closed table
    /// built from their games instead of the results.
    /// </summary>
    public List<int> UnpublishedPlacesTournamentIds { get; set; } = new();

    /// <summary>
    /// Tournament promos that are already built (anyone may open them; building a new one is paid).
    /// </summary>
    public List<MafiaTournamentPromoFilterDto> TournamentPromos { get; set; } = new();

    /// <summary>
    /// Excused places; the seed names tournament by Id and player account by Id only.
    /// </summary>
    public List<IgnoreTournamentPlaceDto> IgnoreTournamentPlaces { get; set; } = new();

    /// <summary>
    /// Proof files uploaded with excused places, by the address the entry gives out (its FileUrl);
    /// the seed gives the seeded entry's file (seed key ignoreTournamentPlaceFiles, base64).
    /// </summary>
    public Dictionary<string, byte[]> IgnoreTournamentPlaceFiles { get; set; } = new();
}
