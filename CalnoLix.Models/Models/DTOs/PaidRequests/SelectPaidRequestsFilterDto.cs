namespace CalnoLix.Models.DTOs.PaidRequests;

/// <summary>
/// Selects the paid requests of one author, optionally only the one with the given request filter.
/// </summary>
public record SelectPaidRequestsFilterDto(string Author)
{
    public string? Filter { get; init; }
}
