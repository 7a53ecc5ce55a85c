namespace CalnoLix.Models.DTOs;

public enum PaidRequestTypes
{
}
