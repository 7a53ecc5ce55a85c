/*
 * Shows one fantasy advisor as a card, with an optional description built from the advisor's
 * points and description text by FantasyCardDescriptionFormatter. When description display is not
 * requested, it is switched on once during initialization for narrow screens.
 */
using CalnoLix.Models.DTOs.Fantasy;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;

namespace CalnoLix.WebUI.Components.FantasyLeague;

public partial class FantasyAdvisorCardComponent : BaseViewControl
{
    [Parameter] public FantasyLeagueAdvisorDto? Advisor { get; set; }
    [Parameter] public bool ShowDescription { get; set; }

    private bool IsCyprus => Advisor != null && CyprusFantasyHelper.IsCyprusAdvisor(Advisor.AdvisorType);

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        if (!ShowDescription)
        {
            // Runs only at initialization, so a later breakpoint change does not hide or show the
            // description again.
            ShowDescription = CurrentBreakpoint < MudBlazor.Breakpoint.Md;
        }
    }
    
    private MarkupString GetAdvisorDescriptionMarkup()
    {
        if (Advisor == null)
        {
            return new MarkupString(string.Empty);
        }

        // The text is formatted first and then turned into markup.
        var descriptionText = FantasyCardDescriptionFormatter.BuildDescriptionText(
            Advisor.Points,
            Advisor.AdvisorDescription);

        return FantasyCardDescriptionFormatter.BuildDescriptionMarkup(descriptionText);
    }
}
