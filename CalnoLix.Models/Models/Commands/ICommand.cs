/*
 * Marker interface without members, implemented by each command type shown here.
 */
namespace CalnoLix.Models.Commands;

public interface ICommand
{
}
