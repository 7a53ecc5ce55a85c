using CalnoLix.Utils;

namespace CalnoLix.Models.DTOs;

/// <summary>
/// Filter of the tournament list. Null filters mean no restriction. <see cref="IgnoreFields"/>
/// names tournament fields the server may leave empty to keep the answer small.
/// </summary>
public class SelectTournamentsFilterDto
{
    /// <summary>
    /// Part of the tournament name.
    /// </summary>
    public string? NameFilter { get; set; }

    /// <summary>
    /// true: only tournaments with a video playlist; false: only those without.
    /// </summary>
    public bool? PlaylistAssigned { get; set; }

    /// <summary>
    /// true: only tournaments already started; false: only future ones.
    /// </summary>
    public bool? Past { get; set; }

    public int[]? Years { get; set; }

    public MafiaOrganizations[]? Organizations { get; set; }

    public Regions[]? Regions { get; set; }

    public Cities[]? Cities { get; set; }

    public int? MembersCountFrom { get; set; }

    public int? MembersCountTo { get; set; }

    /// <summary>
    /// Only tournaments this player is registered for.
    /// </summary>
    public int? ParticipantPlayerId { get; set; }

    public int? Offset { get; set; }

    public int? Count { get; set; }

    public List<string> IgnoreFields { get; set; } = new();

    /// <summary>
    /// The tournament grid and the tournament searches: the participant lists are left out of the
    /// answer; the links stay, as the grid, the search's logos and the promo order read them.
    /// </summary>
    public static SelectTournamentsFilterDto CreateDefaultForGrid(
        string? nameFilter,
        bool? playlistAssigned,
        bool? past,
        int[]? years,
        MafiaOrganizations[]? organizations,
        int? membersCountFrom,
        int? membersCountTo,
        int? offset,
        int? count,
        Cities[]? cities = null,
        Regions[]? regions = null)
        => new()
        {
            NameFilter = nameFilter,
            PlaylistAssigned = playlistAssigned,
            Past = past,
            Years = years,
            Organizations = organizations,
            MembersCountFrom = membersCountFrom,
            MembersCountTo = membersCountTo,
            Offset = offset,
            Count = count,
            Cities = cities,
            Regions = regions,
            IgnoreFields = [nameof(MafiaTournamentDto.Participants)]
        };

    /// <summary>
    /// The calendar: every tournament of the given years (no paging), with all fields.
    /// </summary>
    public static SelectTournamentsFilterDto CreateDefaultForCalendar(
        MafiaOrganizations[]? organizations,
        Regions[]? regions,
        Cities[]? cities,
        int[]? years,
        int? memberCountFrom = null,
        int? memberCountTo = null,
        int? participantPlayerId = null)
        => new()
        {
            Organizations = organizations,
            Regions = regions,
            Cities = cities,
            Years = years,
            MembersCountFrom = memberCountFrom,
            MembersCountTo = memberCountTo,
            ParticipantPlayerId = participantPlayerId
        };
}
