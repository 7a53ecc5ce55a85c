using CalnoLix.WebUI.Components;
using Microsoft.AspNetCore.Components;

namespace CalnoLix.WebUI.Pages {
    public partial class GameVideo {
    }
}
