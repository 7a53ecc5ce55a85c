/*
 * A quiz league, identified by Id, with a name and optional description.
 */
namespace CalnoLix.Models.DTOs.Quiz;

public class QuizLeagueDto
{
    public int Id { get; set; }

    public string Name { get; set; } = string.Empty;

    public string? Description { get; set; }
}
