namespace CalnoLix.Models.Commands;

public class DeleteCustomTopRatingCacheCommand : ICommand
{
}
