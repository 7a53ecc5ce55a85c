/*
 * Serves the organization statistics page by passing the inherited loggedIn and isAdmin flags to
 * OrgStatisticsComponentXl, which renders everything else. The page supplies only its title and an
 * empty description.
 */
using CalnoLix.WebUI.Components;
using CalnoLix.WebUI.Components.OrgStatistics;
using Microsoft.AspNetCore.Components;

namespace CalnoLix.WebUI.Pages;

[Route("/orgStatistics")]
public class OrgStatistics : BaseViewPage
{
    protected override string PageTitle => "Статистика организаций";
    protected override string PageDescription => string.Empty;

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<OrgStatisticsComponentXl>(0);
        __builder.AddComponentParameter(1, "LoggedIn", (object) this.loggedIn);
        __builder.AddComponentParameter(2, "IsAdmin", (object) this.isAdmin);
        __builder.CloseComponent();
    }
}
