/*
 * Maps a MafiaColor value to a color string asynchronously.
 */
using CalnoLix.WebUI.Helpers;

namespace CalnoLix.WebUI.Services.Interfaces;

public interface IColorResolver
{
    Task<string> ResolveColor(MafiaColor mafiaColor);
}
