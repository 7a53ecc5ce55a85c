/*
 * Renders the tournament promo page, but only after initialization. TournamentPromoComponentXl
 * sits inside a CascadingValue that publishes CurrentUser under the name CascadingCurrentUser, and
 * it receives the login state, email and admin flag as ordinary parameters.
 */
using CalnoLix.WebUI.Components;
using CalnoLix.WebUI.Components.TournamentPromo;
using CalnoLix.Models.DTOs.User;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace CalnoLix.WebUI.Pages;

/// <summary>
/// Страница промо турнира
/// </summary>
[Route("/tournamentPromo")]
public class TournamentPromo : BaseViewPage
{
    protected override string PageTitle => "Промо турнира";
    protected override string PageDescription => "Статистика по участникам предстоящего турнира";

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // While initialized is false the render tree stays empty, so no child component is
        // created.
        if (!initialized)
            return;

        builder.OpenComponent<CascadingValue<UserDto>>(0);
        // Descendants read the user through a cascading parameter with this exact name, so
        // renaming it on one side only breaks the link.
        builder.AddComponentParameter(1, "Name", "CascadingCurrentUser");
        builder.AddComponentParameter(2, "Value", CurrentUser);
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<TournamentPromoComponentXl>(0);
            content.AddComponentParameter(1, "LoggedIn", loggedIn);
            content.AddComponentParameter(2, "UserEmail", userEmail);
            content.AddComponentParameter(3, "IsAdmin", isAdmin);
            content.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
