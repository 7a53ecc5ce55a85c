/*
 * Finishes a WayForPay payment after the provider redirects the browser back, then sends the user
 * on to a return address taken from the query string. OnInitializedAsync runs the base setup first
 * and then ProcessAsync. ProcessAsync checks the query and the user's email, calls the injected
 * finalize handler with a short retry loop, and either does a full navigation to the return URL or
 * sets errorText. BuildRenderTree reads the shared fields initialized, isProcessing and errorText
 * to pick one of four views. ResolveSafeReturnUrl turns the raw returnUrl into a same-host path,
 * and the error view's button reuses that result through NavigateBack.
 */
namespace CalnoLix.WebUI.Pages.Payments
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    using CalnoLix.Models.Commands.Payments;
    using CalnoLix.Models.DTOs.Payments;
    using CalnoLix.WebUI.Components;
    using CalnoLix.WebUI.Services.Interfaces;

    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.WebUtilities;

    using MudBlazor;

    /// <summary>
    /// The page answers only this fixed path. Everything it needs (returnUrl, orderReference) comes
    /// from that address's query string, so the redirect back from WayForPay must carry both
    /// values.
    /// </summary>
    [Route("/payments/wayforpay/return")]
    public class WayForPayReturnPage : BaseViewPage
    {
        /// <summary>
        /// Starts true so the confirming spinner shows, not the error or returning view, until
        /// ProcessAsync has run. Every exit from ProcessAsync sets it to false, either directly or
        /// in its finally block.
        /// </summary>
        private bool isProcessing = true;
        /// <summary>
        /// Holds the message for the error view. A null or whitespace value means no error, so the
        /// view falls through to the returning branch.
        /// </summary>
        private string errorText;
        /// <summary>
        /// Set only through ResolveSafeReturnUrl. It stays null if returnUrl was missing, and
        /// NavigateBack then goes to the root.
        /// </summary>
        private string safeReturnUrl;

        /// <summary>
        /// Performs the real confirmation. The catch filter in ProcessAsync matches the text of the
        /// exception it throws while the payment is not yet confirmed, so that message text acts as
        /// part of the retry logic.
        /// </summary>
        [Inject]
        private IBrowserCommandHandler<FinalizeWayForPayPaymentCommand, FinalizeWayForPayPaymentResultDto> FinalizeWayForPayPaymentCommandHandler { get; set; }

        /// <summary>
        /// The base call must finish first, because ProcessAsync reads CurrentUser and the
        /// inherited userEmail that the base page may set up.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            await this.ProcessAsync();
        }

        /// <summary>
        /// Picks exactly one view in this order: not yet initialized shows the preparing spinner,
        /// isProcessing shows the confirming spinner, a non-blank errorText shows an alert with a
        /// back button, and anything else shows the returning message. The integer sequence numbers
        /// must stay unique and fixed for each position so Blazor's diffing can match elements
        /// between renders. Renumbering or reusing them would make updates unreliable.
        /// </summary>
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "class", "wayforpay-return-root");
            __builder.AddAttribute(2, "b-tfnmsmdimf");
            __builder.OpenElement(3, "div");
            __builder.AddAttribute(4, "class", "wayforpay-return-shell");
            __builder.AddAttribute(5, "b-tfnmsmdimf");
            // initialized comes from BaseViewPage. While it is false, this spinner shows no matter
            // what the payment state is.
            if (!initialized)
            {
                __builder.OpenComponent<MudBlazor.MudStack>(6);
                __builder.AddComponentParameter(7, "AlignItems", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Nullable<MudBlazor.AlignItems>>(new System.Nullable<MudBlazor.AlignItems>(MudBlazor.AlignItems.Center)));
                __builder.AddComponentParameter(8, "Justify", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Nullable<MudBlazor.Justify>>(new System.Nullable<MudBlazor.Justify>(MudBlazor.Justify.Center)));
                __builder.AddComponentParameter(9, "Spacing", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(2));
                __builder.AddComponentParameter(10, "Class", "wayforpay-return-stack wayforpay-return-loading");
                __builder.AddAttribute(11, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
                {
                    __builder2.OpenComponent<MudBlazor.MudProgressCircular>(12);
                    __builder2.AddComponentParameter(13, "Color", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Color>(MudBlazor.Color.Primary));
                    __builder2.AddComponentParameter(14, "Size", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Size>(MudBlazor.Size.Large));
                    __builder2.AddComponentParameter(15, "Indeterminate", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
                    __builder2.CloseComponent();
                    __builder2.AddMarkupContent(16, "\n                ");
                    __builder2.OpenComponent<MudBlazor.MudText>(17);
                    __builder2.AddComponentParameter(18, "Typo", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Typo>(MudBlazor.Typo.h6));
                    __builder2.AddAttribute(19, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                    {
                        __builder3.AddMarkupContent(20, "Подготавливаем оплату…");
                    }
                    ));
                    __builder2.CloseComponent();
                }
                ));
                __builder.CloseComponent();
            }
            else if (isProcessing) {
                // Shown while ProcessAsync is waiting on the handler or on the delay between
                // retries.
                __builder.OpenComponent<MudBlazor.MudStack>(21);
                __builder.AddComponentParameter(22, "AlignItems", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Nullable<MudBlazor.AlignItems>>(new System.Nullable<MudBlazor.AlignItems>(MudBlazor.AlignItems.Center)));
                __builder.AddComponentParameter(23, "Justify", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Nullable<MudBlazor.Justify>>(new System.Nullable<MudBlazor.Justify>(MudBlazor.Justify.Center)));
                __builder.AddComponentParameter(24, "Spacing", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(2));
                __builder.AddComponentParameter(25, "Class", "wayforpay-return-stack wayforpay-return-loading");
                __builder.AddAttribute(26, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
                {
                    __builder2.OpenComponent<MudBlazor.MudProgressCircular>(27);
                    __builder2.AddComponentParameter(28, "Color", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Color>(MudBlazor.Color.Primary));
                    __builder2.AddComponentParameter(29, "Size", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Size>(MudBlazor.Size.Large));
                    __builder2.AddComponentParameter(30, "Indeterminate", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
                    __builder2.CloseComponent();
                    __builder2.AddMarkupContent(31, "\n                ");
                    __builder2.OpenComponent<MudBlazor.MudText>(32);
                    __builder2.AddComponentParameter(33, "Typo", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Typo>(MudBlazor.Typo.h6));
                    __builder2.AddAttribute(34, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                    {
                        __builder3.AddMarkupContent(35, "Подтверждаем оплату…");
                    }
                    ));
                    __builder2.CloseComponent();
                }
                ));
                __builder.CloseComponent();
            }
            else if (!string.IsNullOrWhiteSpace(errorText)) {
                // Reached once processing is done with a message set. This covers missing query
                // values, no signed-in email, and any handler failure.
                __builder.OpenComponent<MudBlazor.MudStack>(36);
                __builder.AddComponentParameter(37, "AlignItems", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Nullable<MudBlazor.AlignItems>>(new System.Nullable<MudBlazor.AlignItems>(MudBlazor.AlignItems.Center)));
                __builder.AddComponentParameter(38, "Justify", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Nullable<MudBlazor.Justify>>(new System.Nullable<MudBlazor.Justify>(MudBlazor.Justify.Center)));
                __builder.AddComponentParameter(39, "Spacing", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(2));
                __builder.AddComponentParameter(40, "Class", "wayforpay-return-stack wayforpay-return-error");
                __builder.AddAttribute(41, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
                {
                    __builder2.OpenComponent<MudBlazor.MudAlert>(42);
                    __builder2.AddComponentParameter(43, "Severity", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Severity>(MudBlazor.Severity.Error));
                    __builder2.AddComponentParameter(44, "Dense", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
                    __builder2.AddAttribute(45, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                    {
                        // AddContent writes errorText as encoded text, so exception messages
                        // placed in it are not parsed as markup.
                        __builder3.AddContent(46, errorText);
                    }
                    ));
                    __builder2.CloseComponent();
                    __builder2.AddMarkupContent(47, "\n                ");
                    __builder2.OpenComponent<MudBlazor.MudButton>(48);
                    __builder2.AddComponentParameter(49, "Variant", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Variant>(MudBlazor.Variant.Outlined));
                    __builder2.AddComponentParameter(50, "Color", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Color>(MudBlazor.Color.Primary));
                    // The button calls NavigateBack, which goes to safeReturnUrl if one was
                    // resolved and to the root otherwise.
                    __builder2.AddComponentParameter(51, "OnClick", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, new System.Action(this.NavigateBack))));
                    __builder2.AddAttribute(52, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                    {
                        __builder3.AddMarkupContent(53, "Вернуться");
                    }
                    ));
                    __builder2.CloseComponent();
                }
                ));
                __builder.CloseComponent();
            }
            else {
                // Shown after a successful finalize. NavigateTo with forceLoad has started a full
                // page load, and this message stays visible until the browser replaces the page.
                __builder.OpenComponent<MudBlazor.MudStack>(54);
                __builder.AddComponentParameter(55, "AlignItems", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Nullable<MudBlazor.AlignItems>>(new System.Nullable<MudBlazor.AlignItems>(MudBlazor.AlignItems.Center)));
                __builder.AddComponentParameter(56, "Justify", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Nullable<MudBlazor.Justify>>(new System.Nullable<MudBlazor.Justify>(MudBlazor.Justify.Center)));
                __builder.AddComponentParameter(57, "Spacing", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(2));
                __builder.AddComponentParameter(58, "Class", "wayforpay-return-stack wayforpay-return-loading");
                __builder.AddAttribute(59, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
                {
                    __builder2.OpenComponent<MudBlazor.MudProgressCircular>(60);
                    __builder2.AddComponentParameter(61, "Color", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Color>(MudBlazor.Color.Primary));
                    __builder2.AddComponentParameter(62, "Size", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Size>(MudBlazor.Size.Large));
                    __builder2.AddComponentParameter(63, "Indeterminate", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
                    __builder2.CloseComponent();
                    __builder2.AddMarkupContent(64, "\n                ");
                    __builder2.OpenComponent<MudBlazor.MudText>(65);
                    __builder2.AddComponentParameter(66, "Typo", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Typo>(MudBlazor.Typo.h6));
                    __builder2.AddAttribute(67, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                    {
                        __builder3.AddMarkupContent(68, "Возвращаем вас обратно…");
                    }
                    ));
                    __builder2.CloseComponent();
                }
                ));
                __builder.CloseComponent();
            }
            __builder.CloseElement();
            __builder.CloseElement();
        }

        /// <summary>
        /// Validates inputs in order: returnUrl, then orderReference, then the user's email. Each
        /// failure sets errorText and clears isProcessing before returning early. returnUrl is
        /// resolved before the other checks, so the back button works even when a later check
        /// fails.
        /// </summary>
        private async Task ProcessAsync()
        {
            // ParseQuery gives StringValues per key. A key repeated in the URL yields several
            // values, which ToString later joins with commas.
            var queryParameters = QueryHelpers.ParseQuery(NavManager.ToAbsoluteUri(NavManager.Uri).Query);

            // Only a missing key stops here. A present but empty returnUrl passes and
            // ResolveSafeReturnUrl turns it into the root.
            if (!queryParameters.TryGetValue("returnUrl", out var returnUrlValue))
            {
                this.errorText = "Не указан returnUrl.";
                this.isProcessing = false;
                return;
            }

            this.safeReturnUrl = this.ResolveSafeReturnUrl(returnUrlValue.ToString());

            if (!queryParameters.TryGetValue("orderReference", out var orderReferenceValue))
            {
                this.errorText = "WayForPay не вернул orderReference.";
                this.isProcessing = false;
                return;
            }

            var orderReference = orderReferenceValue.ToString();
            // A present but blank value, as in "?orderReference=", is rejected here, separately
            // from the key being absent.
            if (string.IsNullOrWhiteSpace(orderReference))
            {
                this.errorText = "WayForPay не вернул корректный orderReference. Попробуйте оплатить ещё раз.";
                this.isProcessing = false;
                return;
            }

            // Prefers the signed-in user's email and falls back to the inherited userEmail field.
            // If both are null or whitespace, the user is asked to sign in.
            var userEmail = this.CurrentUser?.Email ?? this.userEmail;
            if (string.IsNullOrWhiteSpace(userEmail))
            {
                this.errorText = "Для подтверждения оплаты нужно войти в аккаунт.";
                this.isProcessing = false;
                return;
            }

            try
            {
                // Up to 4 handler calls with a 1500 ms pause between them. Only attempts 1 to 3
                // can be retried, so the waiting adds up to at most 4.5 s.
                const int maxAttempts = 4;
                int lastAttempt = 0;

                for (var attempt = 1; attempt <= maxAttempts; attempt++)
                {
                    lastAttempt = attempt;

                    try
                    {
                        // The same orderReference and email are sent on every attempt.
                        var result = await this.FinalizeWayForPayPaymentCommandHandler.Handle(new FinalizeWayForPayPaymentCommand
                        {
                            OrderReference = orderReference,
                            UserEmail = userEmail,
                        });

                        // Adds payment=success plus the handler's kind, status and fulfillment
                        // reference to the resolved return path. For example, "/account?tab=1"
                        // gains these as extra "&" parameters after the existing query. The
                        // null-conditional reads keep a null result from throwing here.
                        var nextUrl = QueryHelpers.AddQueryString(this.safeReturnUrl, new Dictionary<string, string>
                        {
                            ["payment"] = "success",
                            ["paymentKind"] = result?.Kind,
                            ["paymentStatus"] = result?.Status,
                            ["fulfillmentReference"] = result?.FulfillmentReference,
                        });

                        // forceLoad makes the browser load the return page from scratch instead of
                        // routing inside the running app. The return then skips the retry loop,
                        // and the finally block still clears isProcessing.
                        NavManager.NavigateTo(nextUrl, forceLoad: true);
                        return;
                    }
                    catch (Exception ex) when (attempt < maxAttempts &&
                                               (ex.Message.Contains("Оплата не подтверждена", StringComparison.OrdinalIgnoreCase)))
                    {
                        // Runs only when the message contains the not-yet-confirmed text and
                        // attempts remain. On the fourth attempt the filter fails, so that
                        // exception goes to the outer catch like any other error.
                        await Task.Delay(TimeSpan.FromMilliseconds(1500));
                    }
                }

                this.errorText = $"Оплата ещё подтверждается. Попыток: {lastAttempt} из {maxAttempts}. " +
                                 "Подождите 10-20 секунд и обновите страницу или вернитесь позже.";
            }
            catch (Exception ex)
            {
                // Any other handler exception, or the last unconfirmed one, ends up here, and its
                // message is shown to the user as is.
                this.errorText = $"Не удалось подтвердить оплату: {ex.Message}";
            }
            finally
            {
                // Runs after success, error or the retry message alike, so the render switches
                // away from the confirming spinner.
                this.isProcessing = false;
            }
        }

        /// <summary>
        /// Uses in-app navigation without forceLoad, unlike the success path. It falls back to the
        /// root when no return URL was resolved.
        /// </summary>
        private void NavigateBack()
        {
            if (string.IsNullOrWhiteSpace(this.safeReturnUrl))
            {
                NavManager.NavigateTo("/", false, replace: false);
                return;
            }

            NavManager.NavigateTo(this.safeReturnUrl, forceLoad: false, replace: false);
        }

        /// <summary>
        /// Reduces the raw returnUrl to a local path, using "/" as the fallback. Blank input gives
        /// "/".
        /// </summary>
        private string ResolveSafeReturnUrl(string returnUrl)
        {
            if (string.IsNullOrWhiteSpace(returnUrl))
            {
                return "/";
            }

            // Only strings that do not start with "/" are tried as absolute URIs, so "/account"
            // skips this branch and is handled by the relative-path checks below.
            if (!returnUrl.StartsWith("/", StringComparison.Ordinal) && Uri.TryCreate(returnUrl, UriKind.Absolute, out var absoluteUri))
            {
                var currentUri = NavManager.ToAbsoluteUri(NavManager.Uri);
                if (!string.Equals(absoluteUri.Host, currentUri.Host, StringComparison.OrdinalIgnoreCase))
                {
                    return "/";
                }

                return absoluteUri.PathAndQuery + absoluteUri.Fragment;
            }

            // A relative URL must start with "/", but not "//" or "/\", which browsers read as
            // another host. Anything else, such as "account" or "javascript:x", falls back to the
            // root.
            if (!returnUrl.StartsWith("/", StringComparison.Ordinal) || returnUrl.StartsWith("//", StringComparison.Ordinal) || returnUrl.StartsWith("/\\", StringComparison.Ordinal))
            {
                return "/";
            }

            // Reached only by strings that start with a single "/" not followed by "\", and they
            // are returned unchanged.
            return returnUrl;
        }
    }
}
