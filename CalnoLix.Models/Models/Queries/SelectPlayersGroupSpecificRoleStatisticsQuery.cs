using System.Text.Json;
using CalnoLix.Models.Serialization;

namespace CalnoLix.Models.Queries;

/// <summary>
/// A private rating: statistics of a named group of players for one role (all roles when
/// RoleFilter is null). Stored in paid requests as JSON (ToString / Deserialize).
/// </summary>
public class SelectPlayersGroupSpecificRoleStatisticsQuery : IQuery
{
    public string Name { get; set; } = string.Empty;
    public List<int> Players { get; set; } = new();
    public bool? Online { get; set; }
    public MafiaOrganizations[] OrganizationsFilter { get; set; } = [];
    public DateTime? DateFromFilter { get; set; }
    public DateTime? DateToFilter { get; set; }
    public MafiaRolesEnum? RoleFilter { get; set; }

    public override string ToString() => JsonSerializer.Serialize(this, JsonSerializationOptions.CaseInsensitive);

    /// <summary>
    /// Reads a query written by ToString; an empty or "null" text gives an empty query.
    /// </summary>
    public static SelectPlayersGroupSpecificRoleStatisticsQuery Deserialize(string value)
    {
        if (string.IsNullOrWhiteSpace(value))
        {
            return new SelectPlayersGroupSpecificRoleStatisticsQuery();
        }

        return JsonSerializer.Deserialize<SelectPlayersGroupSpecificRoleStatisticsQuery>(value, JsonSerializationOptions.CaseInsensitive)
               ?? new SelectPlayersGroupSpecificRoleStatisticsQuery();
    }
}
