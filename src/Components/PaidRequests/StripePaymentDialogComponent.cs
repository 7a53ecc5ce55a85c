/*
 * Renders a MudBlazor dialog body that shows a payment summary and starts a Stripe checkout. The
 * parent passes the texts, the payment data and the return URLs as parameters. The dialog instance
 * comes from the surrounding MudDialog as a cascading value. When the user clicks the pay button,
 * PayAsync sends all of these to the injected command handler. If the handler returns a checkout
 * URL, the dialog closes and the browser is sent to that URL. The isProcessing flag is read by the
 * render tree and blocks repeat clicks while a request is running.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using CalnoLix.Models.Commands.Payments;
using CalnoLix.Models.DTOs.Payments;
using CalnoLix.WebUI.Services.Interfaces;
using MudBlazor;

namespace CalnoLix.WebUI.Components.PaidRequests;

public class StripePaymentDialogComponent : ComponentBase
{
    /// <summary>
    /// Null when the component is rendered outside a MudDialog. Both handlers use null-conditional
    /// calls on it, so closing or cancelling then does nothing.
    /// </summary>
    [CascadingParameter] private IMudDialogInstance? MudDialog { get; set; }

    [Parameter] public string? DialogTitle { get; set; }
    [Parameter] public string? Description { get; set; }

    /// <summary>
    /// Of these parameters, PayAsync only requires Kind and UserEmail, together with SuccessUrl and
    /// CancelUrl. The rest are passed through to the command as they are, even when null.
    /// </summary>
    [Parameter] public string? Kind { get; set; }
    [Parameter] public string? UserEmail { get; set; }
    [Parameter] public string? UserUid { get; set; }
    [Parameter] public string? PayloadJson { get; set; }
    [Parameter] public int? AmountCents { get; set; }
    [Parameter] public string? Currency { get; set; }
    [Parameter] public string? PaymentTitle { get; set; }

    [Parameter] public string? SuccessUrl { get; set; }
    [Parameter] public string? CancelUrl { get; set; }

    [Inject] private ISnackbar Snackbar { get; set; } = default!;
    [Inject] private NavigationManager NavManager { get; set; } = default!;
    [Inject] private IBrowserCommandHandler<StartStripePaymentCommand, StartStripePaymentResultDto> StartStripePaymentCommandHandler { get; set; } = default!;

    /// <summary>
    /// Set only by PayAsync. It disables both buttons and shows the spinner. It also stops a second
    /// PayAsync call while one is in progress.
    /// </summary>
    private bool isProcessing;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "stripe-payment-dialog-root");

        builder.OpenComponent<MudStack>(3);
        builder.AddComponentParameter(4, "Spacing", 2);
        builder.AddComponentParameter(5, "Class", "stripe-payment-dialog-content");
        builder.AddAttribute(6, "ChildContent", (RenderFragment)(content =>
        {
            if (!string.IsNullOrWhiteSpace(DialogTitle))
            {
                content.OpenComponent<MudText>(7);
                content.AddComponentParameter(8, "Typo", Typo.h6);
                content.AddAttribute(9, "ChildContent", (RenderFragment)(text => text.AddContent(10, DialogTitle)));
                content.CloseComponent();
            }

            if (!string.IsNullOrWhiteSpace(Description))
            {
                content.OpenComponent<MudText>(11);
                content.AddComponentParameter(12, "Typo", Typo.body2);
                content.AddComponentParameter(13, "Color", Color.Secondary);
                content.AddAttribute(14, "ChildContent", (RenderFragment)(text => text.AddContent(15, Description)));
                content.CloseComponent();
            }

            // A null AmountCents makes this comparison false, so the amount line is hidden both
            // when the amount is missing and when it is zero or negative.
            if (AmountCents > 0)
            {
                content.OpenComponent<MudText>(16);
                content.AddComponentParameter(17, "Typo", Typo.body1);
                content.AddAttribute(18, "ChildContent", (RenderFragment)(text =>
                {
                    text.AddMarkupContent(19, "Сумма: ");
                    // Converts cents to units with two decimals, for example 1999 becomes 19.99.
                    // The decimal separator follows the current culture.
                    text.AddContent(20, (AmountCents.Value / 100d).ToString("0.00"));
                    text.AddContent(21, " ");
                    text.AddContent(22, Currency);
                }));
                content.CloseComponent();
            }

            if (!string.IsNullOrWhiteSpace(PaymentTitle))
            {
                content.OpenComponent<MudText>(23);
                content.AddComponentParameter(24, "Typo", Typo.body2);
                content.AddComponentParameter(25, "Color", Color.Secondary);
                content.AddAttribute(26, "ChildContent", (RenderFragment)(text => text.AddContent(27, PaymentTitle)));
                content.CloseComponent();
            }

            content.OpenComponent<MudStack>(28);
            content.AddComponentParameter(29, "Row", true);
            content.AddComponentParameter(30, "Justify", (Justify?)Justify.FlexEnd);
            content.AddComponentParameter(31, "Spacing", 1);
            content.AddComponentParameter(32, "Class", "stripe-payment-dialog-actions");
            content.AddAttribute(33, "ChildContent", (RenderFragment)(actions =>
            {
                actions.OpenComponent<MudButton>(34);
                actions.AddComponentParameter(35, "Variant", Variant.Text);
                actions.AddComponentParameter(36, "Color", Color.Default);
                actions.AddComponentParameter(37, "Disabled", isProcessing);
                // Both callbacks are created with this component as the receiver. Blazor therefore
                // re-renders it after each handler, and also at PayAsync's first await, which is
                // how the spinner and the disabled state appear.
                actions.AddComponentParameter(38, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, CancelAsync));
                actions.AddAttribute(39, "ChildContent", (RenderFragment)(text => text.AddMarkupContent(40, "Отмена")));
                actions.CloseComponent();

                actions.OpenComponent<MudButton>(42);
                actions.AddComponentParameter(43, "Variant", Variant.Filled);
                actions.AddComponentParameter(44, "Color", Color.Primary);
                actions.AddComponentParameter(45, "Disabled", isProcessing);
                actions.AddComponentParameter(46, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, PayAsync));
                actions.AddAttribute(47, "ChildContent", (RenderFragment)(text =>
                {
                    if (isProcessing)
                    {
                        text.OpenComponent<MudProgressCircular>(48);
                        text.AddComponentParameter(49, "Indeterminate", true);
                        text.AddComponentParameter(50, "Size", Size.Small);
                        text.AddComponentParameter(51, "Class", "stripe-payment-dialog-spinner");
                        text.CloseComponent();
                    }

                    text.AddMarkupContent(52, "Перейти к оплате");
                }));
                actions.CloseComponent();
            }));
            content.CloseComponent();
        }));
        builder.CloseComponent();

        builder.CloseElement();
    }

    /// <summary>
    /// Dismisses the dialog as cancelled without calling the payment handler.
    /// </summary>
    private Task CancelAsync()
    {
        MudDialog?.Cancel();
        return Task.CompletedTask;
    }

    private async Task PayAsync()
    {
        // Protects against a second click that arrives before the re-render has disabled the
        // button.
        if (isProcessing)
        {
            return;
        }

        // Only these four values are checked. If any of them is blank, the user sees an error and
        // nothing is sent.
        if (string.IsNullOrWhiteSpace(Kind)
            || string.IsNullOrWhiteSpace(UserEmail)
            || string.IsNullOrWhiteSpace(SuccessUrl)
            || string.IsNullOrWhiteSpace(CancelUrl))
        {
            Snackbar.Add("Не хватает параметров для оплаты.", Severity.Error);
            return;
        }

        try
        {
            // Set inside the try so that the finally block always clears it. This covers the early
            // return, a thrown exception and success alike.
            isProcessing = true;

            var response = await StartStripePaymentCommandHandler.Handle(new StartStripePaymentCommand
            {
                Kind = Kind,
                UserEmail = UserEmail,
                UserUid = UserUid,
                PayloadJson = PayloadJson,
                AmountCents = AmountCents,
                Currency = Currency,
                Title = PaymentTitle,
                SuccessUrl = SuccessUrl,
                CancelUrl = CancelUrl
            });

            // A null response or a blank URL counts as failure. The dialog stays open so the user
            // can retry.
            if (string.IsNullOrWhiteSpace(response?.CheckoutUrl))
            {
                Snackbar.Add("Не удалось создать ссылку на оплату.", Severity.Error);
                return;
            }

            // The dialog is closed with an Ok(true) result before navigating, so the caller's
            // awaited dialog result is set first.
            MudDialog?.Close(DialogResult.Ok(true));
            // forceLoad makes a full browser load, which leaves the Blazor app for the external
            // checkout page.
            NavManager.NavigateTo(response.CheckoutUrl, forceLoad: true);
        }
        catch (Exception ex)
        {
            // Any exception from the handler is shown to the user with its message instead of
            // being rethrown.
            Snackbar.Add($"Не удалось открыть оплату: {ex.Message}", Severity.Error);
        }
        finally
        {
            isProcessing = false;
        }
    }
}
