/*
 * Shows a tournament status level, branching on Organization. For MafiaRedBull it shows one 50×50
 * image that GetIMafiaTournamentStatusImage picks from the status number. Other organizations get
 * a row of identical icons, one per status unit, coloured Error. A null or zero Status shows a
 * fixed text label instead. Both parameters are required when the component is used.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using static CalnoLix.Utils.MafiaHelpers;

namespace CalnoLix.WebUI.Components.Common;

public class TournamentStatusComponent : ComponentBase
{
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        // Status is a byte, so it cannot be negative; this test sends null and zero to the text
        // label.
        if (Status != null && Status > 0)
        {
            if (Organization == CalnoLix.Models.MafiaOrganizations.MafiaRedBull)
            {
                // This repeats the outer test, so it always passes here.
                if (Status != null && Status > 0)
                {
                    __builder.OpenComponent<MudImage>(0);
                    __builder.AddComponentParameter(1, "Elevation", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(25));
                    // The byte is cast to int, so a Status of 3 asks for the image for level 3.
                    __builder.AddComponentParameter(2, "Src", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(GetIMafiaTournamentStatusImage((int)Status.Value)));
                    __builder.AddComponentParameter(3, "Height", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int?>(50));
                    __builder.AddComponentParameter(4, "Width", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int?>(50));
                    __builder.CloseComponent();
                }
            }
            else
            {
                __builder.OpenComponent<MudStack>(5);
                __builder.AddComponentParameter(6, "Row", true);
                __builder.AddComponentParameter(7, "Spacing", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(0));
                __builder.AddComponentParameter(8, "AlignItems", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<AlignItems?>(AlignItems.Center));
                __builder.AddAttribute(9, "ChildContent", (RenderFragment)(__builder2 =>
                {
                    // A Status of 3 draws three icons, and 255 draws 255. Here Status is known to
                    // be non-null, so the lifted comparison works like a plain one.
                    for (int i = 0; i < Status; i++)
                    {
                        // Each icon in the loop reuses sequence numbers 10 to 12, and with no keys
                        // Blazor matches them by order.
                        __builder2.OpenComponent<MudIcon>(10);
                        __builder2.AddComponentParameter(11, "Icon", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>("<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 17.27 18.18 21l-1.64-7.03L22 9.24l-7.19-.61L12 2 9.19 8.63 2 9.24l5.46 4.73L5.82 21z\"/>"));
                        __builder2.AddComponentParameter(12, "Color", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Color>(Color.Error));
                        __builder2.CloseComponent();
                    }
                }));
                __builder.CloseComponent();
            }
        }
        else
        {
            __builder.OpenComponent<MudText>(13);
            __builder.AddComponentParameter(14, "Typo", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Typo>(Typo.body2));
            __builder.AddAttribute(15, "ChildContent", (RenderFragment)(__builder2 =>
            {
                __builder2.AddMarkupContent(16, "Без статуса");
            }));
            __builder.CloseComponent();
        }
    }

    #pragma warning disable 1998
    /// <summary>
    /// This holds a range of 0 to 255, and null; only values above zero count as a status.
    /// </summary>
    [Parameter] public required byte? Status { get; set; }
    [Parameter] public required CalnoLix.Models.MafiaOrganizations Organization { get; set; }
}
