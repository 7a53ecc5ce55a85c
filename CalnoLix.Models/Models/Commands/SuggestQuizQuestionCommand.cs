namespace CalnoLix.Models.Commands;

public class SuggestQuizQuestionCommand : ICommand
{
}
