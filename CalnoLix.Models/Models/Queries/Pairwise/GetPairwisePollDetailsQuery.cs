/*
 * Names one poll by PollId; CurrentUserEmail may stay null.
 */
namespace CalnoLix.Models.Queries.Pairwise;

public class GetPairwisePollDetailsQuery : IQuery
{
    public int PollId { get; set; }

    public string? CurrentUserEmail { get; set; }
}
