/*
 * Serves the /playerStatistics route by wrapping one statistics component in three nested named
 * cascading values taken from the base page: the logged-in flag, the admin flag and the current
 * user. Nothing is rendered until the inherited initialized flag is true.
 */
using CalnoLix.Models.DTOs;
using CalnoLix.Models.DTOs.User;
using CalnoLix.WebUI.Components;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace CalnoLix.WebUI.Pages;

[Route("/playerStatistics")]
public class PlayerStatistics : BaseViewPage
{
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        // While initialized is false an empty tree is produced, so the child component and its
        // cascaded values are not created at all.
        if (!initialized) return;
        __builder.OpenComponent<CascadingValue<bool>>(0);
        __builder.AddAttribute(1, "Value", loggedIn);
        // The name lets descendants tell this bool apart from the admin bool below, since matching
        // by type alone could not separate them; a [CascadingParameter] must use the same Name
        // string to receive it.
        __builder.AddAttribute(2, "Name", "CascadingLoggedIn");
        __builder.AddAttribute(3, "ChildContent", (RenderFragment)(__builder2 =>
        {
            __builder2.OpenComponent<CascadingValue<bool>>(4);
            __builder2.AddAttribute(5, "Value", isAdmin);
            __builder2.AddAttribute(6, "Name", "CascadingIsAdmin");
            __builder2.AddAttribute(7, "ChildContent", (RenderFragment)(__builder3 =>
            {
                __builder3.OpenComponent<CascadingValue<UserDto>>(8);
                __builder3.AddAttribute(9, "Value", CurrentUser);
                __builder3.AddAttribute(10, "Name", "CascadingCurrentUser");
                __builder3.AddAttribute(11, "ChildContent", (RenderFragment)(__builder4 =>
                {
                    __builder4.OpenComponent<CalnoLix.WebUI.Components.PlayerStatistics.New.PlayerStatisticsNewDesktopComponent>(12);
                    __builder4.CloseComponent();
                }));
                __builder3.CloseComponent();
            }));
            __builder2.CloseComponent();
        }));
        __builder.CloseComponent();
    }
}
