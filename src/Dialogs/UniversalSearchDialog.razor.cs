/*
 * Renders a MudBlazor dialog whose body hosts a search component and whose action area holds one
 * button. Picking a non-null search result closes the dialog with that result as its data, while
 * the button cancels the dialog instead. Both paths go through the cascaded dialog instance.
 */
using System;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using CalnoLix.WebUI.Components.Common;

namespace CalnoLix.WebUI.Dialogs;

public class UniversalSearchDialog : ComponentBase
{
    /// <summary>
    /// Supplied by the enclosing dialog host. The close and cancel calls below depend on it being
    /// set.
    /// </summary>
    [CascadingParameter] private IMudDialogInstance MudDialog { get; set; } = null!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers are fixed literals so the renderer can match frames between renders, so
        // keep each one unique and unchanged when editing.
        builder.OpenComponent<MudBlazor.MudDialog>(0);

        RenderFragment dialogContent = content =>
        {
            content.OpenComponent<UniversalSearchComponent>(2);
            content.AddComponentParameter(3, "NavigateOnSelect", true);
            content.AddComponentParameter(4, "Label", "");
            content.AddComponentParameter(5, "Variant", Variant.Text);
            content.AddComponentParameter(6, "ItemSelected",
                (Action<UniversalSearchComponent.UniversalSearchResult>)ItemSelected);
            content.CloseComponent();
        };
        builder.AddAttribute(1, "DialogContent", dialogContent);

        RenderFragment dialogActions = actions =>
        {
            actions.OpenComponent<MudButton>(8);
            actions.AddComponentParameter(9, "OnClick",
                EventCallback.Factory.Create<MouseEventArgs>(this, Cancel));
            RenderFragment buttonText = text => text.AddMarkupContent(11, "Отмена");
            actions.AddAttribute(10, "ChildContent", buttonText);
            actions.CloseComponent();
        };
        builder.AddAttribute(7, "DialogActions", dialogActions);

        builder.CloseComponent();
    }

    private void ItemSelected(UniversalSearchComponent.UniversalSearchResult item)
    {
        // A null selection leaves the dialog open.
        if (item != null)
        {
            MudDialog.Close(DialogResult.Ok(item));
        }
    }

    private void Cancel() => MudDialog.Cancel();
}
