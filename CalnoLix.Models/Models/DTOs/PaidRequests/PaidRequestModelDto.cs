namespace CalnoLix.Models.DTOs.PaidRequests;

/// <summary>
/// A user's order of a paid report. <see cref="RequestFilter"/> holds the serialized filter or query
/// the report is built from. Compared by reference: pages key dictionaries by the instance and
/// update <see cref="Status"/> and <see cref="Message"/> in place.
/// </summary>
public class PaidRequestModelDto
{
    public PaidRequestModelDto()
    {
    }

    public PaidRequestModelDto(
        string Requestor,
        string RequestFilter,
        PaidRequestTypes RequestType,
        PaidRequestStatus RequestStatus,
        DateTime RequestTime,
        PaymentType PaymentType,
        double RequestValue)
    {
        Author = Requestor;
        this.RequestFilter = RequestFilter;
        this.RequestType = RequestType;
        Status = RequestStatus;
        Created = RequestTime;
        this.PaymentType = PaymentType;
        this.RequestValue = RequestValue;
    }

    /// <summary>E-mail of the user who ordered.</summary>
    public string Author { get; set; } = string.Empty;

    public string RequestFilter { get; set; } = string.Empty;

    public PaidRequestTypes RequestType { get; set; }

    public PaidRequestStatus Status { get; set; }

    /// <summary>Why the request failed, when it did.</summary>
    public string? Message { get; set; }

    public DateTime Created { get; set; }

    public PaymentType PaymentType { get; set; }

    /// <summary>The price of the order.</summary>
    public double RequestValue { get; set; }
}
