/*
 * Backs a paid-feature dialog whose title, icon and price text come from the caller; submitting
 * leaves for an external contact page and cancelling closes the hosting dialog.
 */
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace CalnoLix.WebUI.Components.Common;

public partial class PaidFeatureDialog() : BaseViewComponent
{
    [CascadingParameter] IMudDialogInstance MudDialog { get; set; }
    [Parameter] public string Title { get; set; }
    [Parameter] public string TitleShort { get; set; }
    [Parameter] public string TitleIcon { get; set; }
    [Parameter] public Color TitleIconColor { get; set; }
    [Parameter] public string Description { get; set; }
    [Parameter] public string PriceDescription { get; set; }

    private void Submit()
    {
        // Passing true forces a full browser load, since the target lies outside the app's own
        // routes.
        NavManager.NavigateTo("https://t.me/example_contact", true);
    }

    private void Cancel() => MudDialog.Cancel();
}
