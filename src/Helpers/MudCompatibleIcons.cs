/*
 * Holds SVG path markup as a string constant, the same form MudIcon accepts for its Icon
 * parameter.
 */
namespace CalnoLix.WebUI.Helpers;

public static class MudCompatibleIcons
{
    public const string Twitch =
        "<path d=\"M4 2L2 6v12h4v4l4-4h6l6-6V2H4zm16 8l-3.5 3.5h-6L8 17v-3.5H6V4h14v6zM15 6h2v5h-2V6zm-5 0h2v5h-2V6z\"/>";
}
