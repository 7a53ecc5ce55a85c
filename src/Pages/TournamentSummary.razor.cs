/*
 * Renders the tournament summary page once initialized. TournamentSummaryComponent is nested in a
 * CascadingValue carrying CurrentUser under the name CascadingCurrentUser, and it receives the
 * admin and login flags.
 */
using CalnoLix.WebUI.Components;
using CalnoLix.Models.DTOs.User;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using CalnoLix.WebUI.Components.TournamentSummary;

namespace CalnoLix.WebUI.Pages;

/// <summary>
/// Страница итогов турнира
/// </summary>
[Route("/tournament")]
public class TournamentSummary : BaseViewPage
{
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (!initialized)
            return;

        builder.OpenComponent<CascadingValue<UserDto>>(0);
        builder.AddComponentParameter(1, "Name", "CascadingCurrentUser");
        builder.AddComponentParameter(2, "Value", CurrentUser);
        // The child content is a separate fragment, so its sequence numbers start again at 0
        // without clashing with the outer ones.
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<TournamentSummaryComponent>(0);
            content.AddComponentParameter(1, "IsAdmin", isAdmin);
            content.AddComponentParameter(2, "LoggedIn", loggedIn);
            content.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
