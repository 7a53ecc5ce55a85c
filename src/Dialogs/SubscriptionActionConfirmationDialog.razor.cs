/*
 * Code-behind for a MudBlazor confirmation dialog whose caller supplies title, message and button
 * text; confirming closes it with an Ok result saying whether to notify the user, and cancelling
 * dismisses it.
 */
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace CalnoLix.WebUI.Dialogs;

public partial class SubscriptionActionConfirmationDialog : ComponentBase
{
    [CascadingParameter]
    private IMudDialogInstance? MudDialog { get; set; }

    [Parameter]
    public string Title { get; set; } = string.Empty;

    [Parameter]
    public string Message { get; set; } = string.Empty;

    [Parameter]
    public string ConfirmButtonText { get; set; } = "Подтвердить";

    [Parameter]
    public bool NotifyUserByDefault { get; set; } = true;

    [Parameter]
    public bool ShowUserNotificationToggle { get; set; }

    private bool sendUserNotification = true;

    protected override void OnParametersSet()
    {
        // This runs whenever parameters are set, so a new parameter pass resets the toggle to the
        // default and discards the user's choice.
        sendUserNotification = NotifyUserByDefault;
    }

    private void Confirm()
    {
        // If no dialog instance is cascaded, the null-conditional call makes confirming do
        // nothing.
        MudDialog?.Close(DialogResult.Ok(new SubscriptionActionConfirmationDialogResult
        {
            SendNotificationToUser = sendUserNotification
        }));
    }

    private void Cancel()
    {
        MudDialog?.Cancel();
    }

    public sealed class SubscriptionActionConfirmationDialogResult
    {
        public bool SendNotificationToUser { get; set; }
    }
} 
