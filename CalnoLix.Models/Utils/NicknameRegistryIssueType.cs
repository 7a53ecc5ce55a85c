namespace CalnoLix.Utils;

public enum NicknameRegistryIssueType
{
}
