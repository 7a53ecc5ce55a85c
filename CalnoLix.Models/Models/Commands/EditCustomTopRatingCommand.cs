namespace CalnoLix.Models.Commands;

public class EditCustomTopRatingCommand : ICommand
{
}
