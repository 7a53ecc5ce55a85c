/*
 * Attaches an approved advisor, by its id, to a fantasy team.
 */
namespace CalnoLix.Models.Commands;

public class FantasyAddAdvisorToTeamCommand : ICommand
{
    public int TeamId { get; set; }

    public int ApprovedAdvisorId { get; set; }
}
