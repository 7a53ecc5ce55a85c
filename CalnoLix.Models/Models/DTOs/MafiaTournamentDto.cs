using CalnoLix.Utils;

namespace CalnoLix.Models.DTOs;

public class MafiaTournamentDto
{
    public MafiaTournamentDto()
    {
    }

    public MafiaTournamentDto(int id, string name, DateTime? date, MafiaOrganizations org, DateTime? dateEnd)
    {
        Id = id;
        Name = name;
        Date = date;
        Org = org;
        DateEnd = dateEnd;
    }

    public int Id { get; set; }

    public string Name { get; set; } = string.Empty;

    /// <summary>
    /// Start date; null while the organiser has not announced it.
    /// </summary>
    public DateTime? Date { get; set; }

    /// <summary>
    /// Last day of a multi-day tournament; null for one-day events.
    /// </summary>
    public DateTime? DateEnd { get; set; }

    public MafiaOrganizations Org { get; set; }

    /// <summary>
    /// The tournament's page on the organisation's site.
    /// </summary>
    public string? Url { get; set; }

    public Cities? CityCode { get; set; }

    public decimal? Price { get; set; }

    public string? PriceCurrencyCode { get; set; }

    public MafiaTournamentType TournamentType { get; set; }

    /// <summary>
    /// Declared number of participants.
    /// </summary>
    public int? MembersCount { get; set; }

    /// <summary>
    /// Players already registered.
    /// </summary>
    public List<MafiaPlayerInfoDto> Participants { get; set; } = new();

    public bool? Offline { get; set; }

    public bool? Canceled { get; set; }

    public bool? HardCanceled { get; set; }

    /// <summary>
    /// Spread of the participants' ratings; smaller is a more even line-up.
    /// </summary>
    public double? MatchQuality { get; set; }

    /// <summary>
    /// Status level of the tournament in its organisation (0 or null: none).
    /// </summary>
    public byte? Status { get; set; }
}
