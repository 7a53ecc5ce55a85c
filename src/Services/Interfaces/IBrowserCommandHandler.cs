/*
 * Asynchronous handler taking a contravariant command that must implement ICommand.
 */
using CalnoLix.Models.Commands;

namespace CalnoLix.WebUI.Services.Interfaces;

public interface IBrowserCommandHandler<in TCommand, TResponse> where TCommand : ICommand
{
    Task<TResponse> Handle(TCommand command);
}
