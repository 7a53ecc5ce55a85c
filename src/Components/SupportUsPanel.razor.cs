/*
 * Shows a support panel whose CSS size class follows the Breakpoint parameter; closing it stores a
 * hide-until timestamp one hour ahead in browser local storage and then notifies the parent, and
 * the donate action closes the panel before opening the donation dialog.
 */
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace CalnoLix.WebUI.Components;

public partial class SupportUsPanel : BaseViewComponent
{
    [Inject] private Blazored.LocalStorage.ILocalStorageService localStorage { get; set; }

    [Parameter] public Breakpoint Breakpoint { get; set; } = Breakpoint.Sm;
    [Parameter] public EventCallback OnPanelClosed { get; set; }

    /// <summary>
    /// Xs and Sm share the small class, Md and Lg the medium one, and any other value gets large.
    /// </summary>
    private string PanelSizeClass =>
        Breakpoint switch
        {
            Breakpoint.Xs => "support-us-panel-sm",
            Breakpoint.Sm => "support-us-panel-sm",
            Breakpoint.Md => "support-us-panel-md",
            Breakpoint.Lg => "support-us-panel-md",
            _ => "support-us-panel-lg"
        };

    private async Task CloseSupportUsPanel()
    {
        var hideUntil = DateTime.Now.AddHours(1);
        // The round-trip "o" format keeps the local offset, so closing at 14:00 stores 15:00 in a
        // parseable form.
        await localStorage.SetItemAsync("hideSupportUsPanelUntil", hideUntil.ToString("o"));
        if (OnPanelClosed.HasDelegate)
        {
            await OnPanelClosed.InvokeAsync();
        }
    }

    private async Task OpenDonateDialog()
    {
        // Closing first saves the timestamp and tells the parent before the dialog opens.
        await CloseSupportUsPanel();
        await OpenDonateDialog(title: "Поддержать проект",
            description: "Спасибо за вашу поддержку! Выберите удобный способ перевода.",
            subDescription: "Выполните оплату самостоятельно, после чего нажмите Я ЗАПЛАТИЛ внизу окна.");
    }
}
