/*
 * Renders the video archive page as four MudHidden branches that pick one archive component per
 * screen width: Xl at XlAndUp, Lg at Lg and again at Md, and S below Md. Two of the branches nest
 * a second MudHidden to bound a single breakpoint from both sides.
 */
using CalnoLix.WebUI.Components;
using CalnoLix.WebUI.Components.VideoArchive;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace CalnoLix.WebUI.Pages;

/// <summary>
/// Страница архива видео
/// </summary>
[Route("/videos")]
public class Videos : BaseViewPage
{
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        AddHidden(builder, 0, Breakpoint.LgAndDown, VideoArchive<VideosComponentXl>());
        builder.AddMarkupContent(1, "\n");
        AddHidden(builder, 2, Breakpoint.XlAndUp, Hidden(Breakpoint.MdAndDown, VideoArchive<VideosComponentLg>()));
        builder.AddMarkupContent(3, "\n");
        // At Md, neither LgAndUp nor SmAndDown matches, so VideosComponentLg shows; at Sm the
        // inner rule hides it and the last branch takes over.
        AddHidden(builder, 4, Breakpoint.LgAndUp, Hidden(Breakpoint.SmAndDown, VideoArchive<VideosComponentLg>()));
        builder.AddMarkupContent(5, "\n");
        AddHidden(builder, 6, Breakpoint.MdAndUp, VideoArchive<VideosComponentS>());
    }

    private RenderFragment VideoArchive<TComponent>() where TComponent : IComponent => content =>
    {
        content.OpenComponent<TComponent>(0);
        content.AddComponentParameter(1, "CurrentUserEmail", userEmail);
        content.CloseComponent();
    };

    private static RenderFragment Hidden(Breakpoint breakpoint, RenderFragment childContent) =>
        content => AddHidden(content, 0, breakpoint, childContent);

    private static void AddHidden(RenderTreeBuilder builder, int sequence, Breakpoint breakpoint, RenderFragment childContent)
    {
        // The region gives the helper its own sequence-number space, so its fixed numbers 0 to 2
        // cannot collide with the caller's sequence on any call.
        builder.OpenRegion(sequence);
        builder.OpenComponent<MudHidden>(0);
        builder.AddComponentParameter(1, "Breakpoint", breakpoint);
        builder.AddComponentParameter(2, "ChildContent", childContent);
        builder.CloseComponent();
        builder.CloseRegion();
    }
}
