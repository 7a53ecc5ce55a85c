namespace CalnoLix.Models.Queries;

/// <summary>
/// Which sign-in providers are linked to the signed-in user's account.
/// </summary>
public class GetAccountLinkStatusQuery : IQuery
{
}
