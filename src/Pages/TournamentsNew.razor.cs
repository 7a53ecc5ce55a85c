/*
 * Renders the tournaments search and map page inside a div with class tn-page-shell. A pair of
 * MudHidden wrappers on the MdAndDown breakpoint, one of them inverted, chooses between the
 * desktop and mobile components. Neither child gets parameters, and rendering does not check the
 * initialized flag.
 */
using CalnoLix.WebUI.Components;
using CalnoLix.WebUI.Components.TournamentsNew;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace CalnoLix.WebUI.Pages;

/// <summary>
/// Страница "Новые турниры"
/// </summary>
[Route("/tournaments")]
public class TournamentsNew : BaseViewPage
{
    /// <summary>
    /// These overrides supply the page metadata to the base class.
    /// </summary>
    protected override string PageTitle => "Турниры";
    protected override string PageDescription => "Поиск и карта турниров по мафии";

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "tn-page-shell");

        builder.OpenComponent<MudHidden>(2);
        builder.AddComponentParameter(3, "Breakpoint", Breakpoint.MdAndDown);
        builder.AddComponentParameter(4, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<TournamentsNewDesktop>(0);
            content.CloseComponent();
        }));
        builder.CloseComponent();

        // Sequence numbers are fixed literals that are unique within this builder, so the diff can
        // match frames between renders. Adding a frame means choosing a new number rather than
        // reusing one.
        builder.AddMarkupContent(5, "\n    ");

        builder.OpenComponent<MudHidden>(6);
        builder.AddComponentParameter(7, "Breakpoint", Breakpoint.MdAndDown);
        // With Invert set, the mobile branch appears only at MdAndDown widths, where the desktop
        // branch is hidden.
        builder.AddComponentParameter(8, "Invert", true);
        builder.AddComponentParameter(9, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<TournamentsNewMobile>(0);
            content.CloseComponent();
        }));
        builder.CloseComponent();

        builder.CloseElement();
    }
}
