namespace CalnoLix.Models.DTOs;

public enum PremiumBackgroundVariant
{
}
