namespace CalnoLix.Models.Commands;

public class GenerateShareImageCommand : ICommand
{
}
