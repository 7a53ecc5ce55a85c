using CalnoLix.WebUI.Components;
using Microsoft.AspNetCore.Components;

namespace CalnoLix.WebUI.Pages;

[Route( "/fantasy-alt-dev" )]
public partial class AlternativeFantasyTeamDevPage : BaseViewPage
{
}
