/*
 * Parameters for one advisor slot, which may be empty, a click callback that receives the slot
 * component itself, and a busy flag.
 */
using CalnoLix.Models.DTOs.Fantasy;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;

namespace CalnoLix.WebUI.Components.FantasyLeague;

public partial class FantasyAdvisorSlotComponent : BaseViewControl
{
    [Parameter] public FantasyLeagueAdvisorDto? AdvisorInSlot { get; set; }
    [Parameter] public EventCallback<FantasyAdvisorSlotComponent> OnSlotClick { get; set; }
    [Parameter] public bool IsBusy { get; set; }
}
