using CalnoLix.Models.Serialization;

namespace CalnoLix.Models.DTOs.PaidRequests;

/// <summary>
/// The filter of a tournament assistant order: one player at one tournament. Stored in
/// <see cref="PaidRequestModelDto.RequestFilter"/> as JSON (<see cref="ToString"/> / <see cref="FromString"/>).
/// </summary>
public class TournamentAssistantFilterDto
{
    public int PlayerId { get; set; }

    public int TournamentId { get; set; }

    public override string ToString() => JsonSerializationOptions.Serialize(this);

    public static TournamentAssistantFilterDto FromString(string value) =>
        JsonSerializationOptions.Deserialize<TournamentAssistantFilterDto>(value) ?? new TournamentAssistantFilterDto();
}
