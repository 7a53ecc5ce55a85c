/*
 * Serves the /playersGroup route by rendering the group statistics component inside the same three
 * named cascading values as the player statistics page (logged-in flag, admin flag, current user).
 * It also sets its own page title. The tree stays empty until the inherited initialized flag is
 * true.
 */
using CalnoLix.Models.DTOs;
using CalnoLix.Models.DTOs.User;
using CalnoLix.WebUI.Components;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace CalnoLix.WebUI.Pages;

[Route("/playersGroup")]
public class PlayersGroup : BaseViewPage
{
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        if (!initialized) return;
        // Sequence numbers 0 to 12 are tied to source positions so the renderer can diff
        // successive trees; they must stay constant and unique when the markup is edited.
        __builder.OpenComponent<CascadingValue<bool>>(0);
        __builder.AddAttribute(1, "Value", loggedIn);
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
                    __builder4.OpenComponent<CalnoLix.WebUI.Components.GroupStatistics.PlayersGroupStatisticsComponentXlAndXxl>(12);
                    __builder4.CloseComponent();
                }));
                __builder3.CloseComponent();
            }));
            __builder2.CloseComponent();
        }));
        __builder.CloseComponent();
    }

    /// <summary>
    /// Overrides the inherited title for this route only.
    /// </summary>
    protected override string PageTitle => "Закрытый рейтинг";
}
