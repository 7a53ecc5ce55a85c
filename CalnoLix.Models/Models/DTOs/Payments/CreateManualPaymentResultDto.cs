namespace CalnoLix.Models.DTOs.Payments;

public class CreateManualPaymentResultDto
{
    /// <summary>The payment was recorded and awaits an admin's confirmation.</summary>
    public bool Success { get; set; }

    /// <summary>Why it was not recorded.</summary>
    public string? Message { get; set; }
}
