/*
 * Names one tier list by TierListId; CurrentUserEmail may stay null.
 */
namespace CalnoLix.Models.Queries.TierList;

public class GetTierListDetailsQuery : IQuery
{
    public int TierListId { get; set; }

    public string? CurrentUserEmail { get; set; }
}
