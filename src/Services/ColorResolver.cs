/*
 * Maps each listed MafiaColor to a fixed CSS color string, using a dictionary built in the
 * constructor, and returns the string as an already-completed task. Any color missing from the map
 * resolves to "none", the value stored for MafiaColor.None.
 */
using CalnoLix.WebUI.Helpers;
using CalnoLix.WebUI.Services.Interfaces;

namespace CalnoLix.WebUI.Services;

public class ColorResolver : IColorResolver
{
    private readonly Dictionary<MafiaColor, string> colorValues;

    public ColorResolver()
    {
        // Several keys share a value, such as Red and TextAccent or Gray and TextSecondary, so
        // changing one entry does not change the other.
        colorValues = new Dictionary<MafiaColor, string>
        {
            { MafiaColor.Dark, "#23262b" },
            { MafiaColor.Dark2, "#181a1f" },
            { MafiaColor.Light, "#ffffff" },
            { MafiaColor.Light2, "#f5f5f5" },
            { MafiaColor.TextPrimary, "#ffffff" },
            { MafiaColor.TextSecondary, "#95a5a6" },
            { MafiaColor.TextAccent, "#e94f6b" },
            { MafiaColor.LightGray, "#B0B8C1" },
            { MafiaColor.Red, "#e94f6b" },
            { MafiaColor.Blue, "#3498db" },
            { MafiaColor.Green, "#2ecc71" },
            { MafiaColor.Yellow, "#f1c40f" },
            { MafiaColor.Orange, "#e67e22" },
            { MafiaColor.Purple, "#9b59b6" },
            { MafiaColor.Pink, "#ff6b81" },
            { MafiaColor.Teal, "#1abc9c" },
            { MafiaColor.Cyan, "#00cec9" },
            { MafiaColor.Indigo, "#6c5ce7" },
            { MafiaColor.Black, "#000000" },
            { MafiaColor.Lime, "#a3cb38" },
            { MafiaColor.Amber, "#ffb142" },
            { MafiaColor.Brown, "#795548" },
            { MafiaColor.Gray, "#95a5a6" },
            { MafiaColor.Slate, "#7f8c8d" },
            { MafiaColor.Navy, "#2c3e50" },
            { MafiaColor.Olive, "#6ab04c" },
            { MafiaColor.Maroon, "#8e44ad" },
            { MafiaColor.Coral, "#ff7f50" },
            { MafiaColor.Turquoise, "#48dbfb" },
            { MafiaColor.None, "none" }
        };
    }

    public Task<string> ResolveColor(MafiaColor mafiaColor)
    {
        if (colorValues.TryGetValue(mafiaColor, out var color))
        {
            return Task.FromResult(color);
        }
        // A value absent from the table, such as an undefined enum value cast from an integer,
        // yields "none" instead of throwing.
        return Task.FromResult(colorValues[MafiaColor.None]);
    }
}
