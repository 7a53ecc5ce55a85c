namespace CalnoLix.Models.DTOs.PaidRequests;

/// <summary>
/// How a user paid: a manual transfer by one of the payment dialog's channels, or nothing at all.
/// The dialog lists the channels in the order of their values.
/// </summary>
public enum PaymentType
{
    Free = 0,
    Revolut = 1,
    PayPal = 2,
    Eur = 3,
    Usdt = 4,
    Usd = 5,
    Uah = 6
}
