/*
 * Holds a list of nickname registry issues, empty by default.
 */
using CalnoLix.Models.DTOs;

namespace CalnoLix.Models.QueryResults;

public class NicknameRegistryIssuesQueryResult
{
    public List<NicknameRegistryIssueDto> Issues { get; set; } = new();
}
