namespace CalnoLix.Models.DTOs;

public class NicknameRegistryIssueDto
{
}
