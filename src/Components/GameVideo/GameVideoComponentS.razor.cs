using CalnoLix.Models.DTOs.PlayerStatistics;
using CalnoLix.WebUI.Components.Common;
using CalnoLix.WebUI.Components.Players;
using CalnoLix.WebUI.Components.VideoArchive;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace CalnoLix.WebUI.Components.GameVideo;

public partial class GameVideoComponentS : BaseGameVideoComponent
{
}
