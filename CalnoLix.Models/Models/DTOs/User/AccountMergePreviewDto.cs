namespace CalnoLix.Models.DTOs.User;

public class AccountMergePreviewDto
{
}
