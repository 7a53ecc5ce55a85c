namespace CalnoLix.Models.Commands;

public class UpsertQuizQuestionCommand : ICommand
{
}
