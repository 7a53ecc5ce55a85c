/*
 * Renders an organization picker as a MudBlazor select built in code. BuildRenderTree passes the
 * inherited caption, selection mode, current value, filter set and disabled flag into the select,
 * and sends both single-value and multi-value changes to the base class handlers. RenderItems
 * supplies the options: five always, plus two more only when WithAml is set. ToStringFunc chooses
 * how a chosen value is shown, based on the current breakpoint.
 */
using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace CalnoLix.WebUI.Components.Common;

public class SelectOrganizationDropdownComponent : BaseSelectOrganizationComponent
{
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudBlazor.MudSelect<Models.MafiaOrganizations>>(0);
        builder.AddComponentParameter(1, "Label", Caption);
        // One component serves both modes, so Value and SelectedValues are both passed and each
        // mode finds its state.
        builder.AddComponentParameter(2, "MultiSelection", SelectionMode == MudBlazor.SelectionMode.MultiSelection);
        builder.AddComponentParameter(3, "Value", Organization);
        builder.AddComponentParameter(4, "SelectedValues", OrganizationsFilter);
        // Creating the callbacks with this component as receiver makes it re-render after each
        // change is handled.
        builder.AddComponentParameter(5, "SelectedValuesChanged",
            EventCallback.Factory.Create<IEnumerable<Models.MafiaOrganizations>>(this, async values => await OnValuesChanged(values)));
        builder.AddComponentParameter(6, "ValueChanged",
            EventCallback.Factory.Create<Models.MafiaOrganizations>(this, async value => await OnValueChanged(value)));
        builder.AddComponentParameter(7, "ToStringFunc", new Func<Models.MafiaOrganizations, string>(ToStringFunc));
        builder.AddComponentParameter(8, "Variant", MudBlazor.Variant.Outlined);
        builder.AddComponentParameter(9, "Disabled", Disabled);
        builder.AddComponentParameter(10, "AnchorOrigin", MudBlazor.Origin.BottomCenter);
        builder.AddComponentParameter(11, "Required", true);
        builder.AddAttribute(12, "ChildContent", (RenderFragment)RenderItems);
        builder.CloseComponent();
    }

    private void RenderItems(RenderTreeBuilder builder)
    {
        // Sequence numbers are fixed per item, so AML and MafClub keep 5 and 6 whether or not they
        // render, and diffs stay stable when WithAml toggles.
        RenderItem(builder, 0, Models.MafiaOrganizations.IMAF, "mafia-text-imafia", "iMafia");
        RenderItem(builder, 1, Models.MafiaOrganizations.FIIM, "mafia-text-fiim", "FIIM");
        RenderItem(builder, 2, Models.MafiaOrganizations.EG, "mafia-text-eg", "EmotionGames");
        RenderItem(builder, 3, Models.MafiaOrganizations.MAFG, "mafia-text-mafgame", "MafGame");
        RenderItem(builder, 4, Models.MafiaOrganizations.CLM, "mafia-text-clm", "CLM");

        if (WithAml)
        {
            RenderItem(builder, 5, Models.MafiaOrganizations.AML, null, "AML");
            RenderItem(builder, 6, Models.MafiaOrganizations.MAFC, null, "MafClub");
        }
    }

    private static void RenderItem(RenderTreeBuilder builder, int sequence, Models.MafiaOrganizations org, string? cssClass, string caption)
    {
        // The region gives each item its own sequence space, so every call can reuse the same
        // inner numbers without clashing.
        builder.OpenRegion(sequence);
        builder.OpenComponent<MudBlazor.MudSelectItem<Models.MafiaOrganizations>>(0);
        builder.AddComponentParameter(1, "Value", org);
        // Items without a colour class omit Class; skipping sequence 2 is fine because sequence
        // numbers need only increase.
        if (cssClass != null)
        {
            builder.AddComponentParameter(2, "Class", cssClass);
        }
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenElement(0, "img");
            content.AddAttribute(1, "src", CalnoLix.Utils.MafiaHelpers.GetOrganizationLogo((int)org));
            content.AddAttribute(2, "height", "16");
            content.AddAttribute(3, "class", "mr-2");
            content.AddAttribute(4, "style", "vertical-align: middle;");
            content.CloseElement();
            content.AddContent(5, " " + caption);
        }));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    private string ToStringFunc(Models.MafiaOrganizations arg)
    {
        // At Xl and wider the full enum name is shown, for example MAFG; narrower screens get
        // GetShortOrgName, which turns MAFG into MG.
        if (CurrentBreakpoint >= MudBlazor.Breakpoint.Xl)
        {
            return arg.ToString();
        }

        return GetShortOrgName(arg);
    }

    /// <summary>
    /// Any unlisted value falls back to its enum name.
    /// </summary>
    private string GetShortOrgName(Models.MafiaOrganizations org) => org switch
    {
        Models.MafiaOrganizations.IMAF => "iMafia",
        Models.MafiaOrganizations.FIIM => "FIIM",
        Models.MafiaOrganizations.EG => "EG",
        Models.MafiaOrganizations.MAFG => "MG",
        Models.MafiaOrganizations.CLM => "CLM",
        Models.MafiaOrganizations.AML => "AML",
        Models.MafiaOrganizations.MAFC => "MafClub",
        _ => org.ToString()
    };
}
