namespace CalnoLix.Models.Queries;

/// <summary>
/// Marker for a request that reads data from the server.
/// </summary>
public interface IQuery
{
}
