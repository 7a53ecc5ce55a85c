namespace CalnoLix.WebUI.Services.Payments;

/// <summary>
/// Kind, UserEmail and PayloadJson are required; the checkout flow rejects the request when any of
/// them is empty or whitespace.
/// </summary>
public class StripeCheckoutPaymentStartRequest
{
    /// <summary>
    /// Вид оплаты, например league.team_registration.
    /// </summary>
    public string Kind { get; set; } = null!;

    public string UserEmail { get; set; } = null!;
    public string? UserUid { get; set; }

    /// <summary>
    /// JSON payload заказа (строка).
    /// </summary>
    public string PayloadJson { get; set; } = null!;

    /// <summary>
    /// Куда вернуться после успешной оплаты. Если не задано — возвращаем пользователя на текущую страницу.
    /// </summary>
    public string? ReturnUrl { get; set; }

    /// <summary>
    /// Куда вернуться при отмене. Если не задано — собирается как returnUrl + query(?key=value).
    /// </summary>
    public string? CancelUrl { get; set; }

    /// <summary>
    /// Used only when CancelUrl is empty; blank values fall back to "payment" and "cancel".
    /// </summary>
    public string? CancelQueryKey { get; set; } = null;
    public string? CancelQueryValue { get; set; } = null;
}
