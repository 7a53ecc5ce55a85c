namespace CalnoLix.Models.Queries;

/// <summary>
/// Records that the support dialog was opened; the answer is a count.
/// </summary>
public class SupportUsOpenQuery : IQuery
{
}
