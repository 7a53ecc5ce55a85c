using CalnoLix.Models.Serialization;

namespace CalnoLix.Models.DTOs.PaidRequests;

/// <summary>
/// The filters a tournament promo is built with. Stored in
/// <see cref="PaidRequestModelDto.RequestFilter"/> as JSON (<see cref="ToString"/> / <see cref="FromString"/>).
/// </summary>
public class MafiaTournamentPromoFilterDto
{
    public int TournamentId { get; set; }

    public IEnumerable<MafiaOrganizations> Organizations { get; set; } = [];

    public DateTime? From { get; set; }

    public DateTime? To { get; set; }

    /// <summary>true: online games only, false: offline only, null: both.</summary>
    public bool? OnlineFilter { get; set; }

    /// <summary>Build the promo again even if one with these filters exists.</summary>
    public bool Recreate { get; set; }

    public override string ToString() => JsonSerializationOptions.Serialize(this);

    public static MafiaTournamentPromoFilterDto FromString(string value) =>
        JsonSerializationOptions.Deserialize<MafiaTournamentPromoFilterDto>(value) ?? new MafiaTournamentPromoFilterDto();
}
