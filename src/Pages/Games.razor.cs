using CalnoLix.Models.DTOs.User;
using CalnoLix.WebUI.Components;
using CalnoLix.WebUI.Components.Games;
using Microsoft.AspNetCore.Components;

namespace CalnoLix.WebUI.Pages
{
    public partial class Games {
    }
}
