using CalnoLix.Models.DTOs.User;
using CalnoLix.WebUI.Components;
using Microsoft.AspNetCore.Components;

namespace CalnoLix.WebUI.Pages;

[Route( "/comparePlayers" )]
public partial class ComparePlayers : BaseViewPage
{
}
