/*
 * Describes a user for the client: identifier, email, role, and an optional subscription start,
 * finish and payment type. The parameterless constructor chains to the full one with empty strings
 * and the User role.
 */
using CalnoLix.Models.DTOs.PaidRequests;

namespace CalnoLix.Models.DTOs.User;

public class UserDto
{
    public UserDto() : this(string.Empty, string.Empty, UserRoles.User)
    {
    }

    public UserDto(
        string uid,
        string? email,
        UserRoles role,
        DateTime? subscriptionStartDate = null,
        DateTime? subscriptionFinishDate = null,
        PaymentType? subscriptionType = null)
    {
        // A null uid or email becomes an empty string, so both properties start out non-null.
        Uid = uid ?? string.Empty;
        Email = email ?? string.Empty;
        Role = role;
        SubscriptionStartDate = subscriptionStartDate;
        SubscriptionFinishDate = subscriptionFinishDate;
        SubscriptionType = subscriptionType;
    }

    public string Uid { get; set; }

    public string Email { get; set; }

    public UserRoles Role { get; set; }

    public DateTime? SubscriptionStartDate { get; set; }

    public DateTime? SubscriptionFinishDate { get; set; }

    public PaymentType? SubscriptionType { get; set; }
}
