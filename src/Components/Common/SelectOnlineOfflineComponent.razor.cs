/*
 * Keeps a nullable Online value with two toggles, each setting one non-null value or, if the value
 * already holds it, clearing it to null, then reporting it through OnlineChanged.
 */
using Microsoft.AspNetCore.Components;

namespace CalnoLix.WebUI.Components.Common;

public partial class SelectOnlineOfflineComponent : BaseViewComponent
{
    [Parameter] public bool? Online { get; set; }
    [Parameter] public EventCallback<bool?> OnlineChanged { get; set; }

    private async Task ToggleOnline()
    {
        if (!CheckSubscribed()) return;
        // From true, ToggleOnline gives false, and a second call gives null.
        Online = Online switch
        {
            null or true => false,
            false => null
        };
        await OnlineChanged.InvokeAsync(Online);
        StateHasChanged();
    }

    private async Task ToggleOffline()
    {
        if (!CheckSubscribed()) return;
        Online = Online switch
        {
            null or false => true,
            true => null
        };
        await OnlineChanged.InvokeAsync(Online);
        StateHasChanged();
    }
}
