namespace CalnoLix.Models.Queries;

/// <summary>
/// A query whose result the server builds in the background; the client polls until it is ready.
/// </summary>
public abstract class PendingQuery : IQuery
{
}
