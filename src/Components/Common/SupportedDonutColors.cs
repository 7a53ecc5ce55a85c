/*
 * Supplies a fixed palette of hex color strings held in one static list.
 */
namespace CalnoLix.WebUI.Components.Common;

public class SupportedDonutColors
{
    /// <summary>
    /// Holds 35 #RRGGBB strings in a mutable static List created once per process, so any change a
    /// caller makes is seen by every other caller.
    /// </summary>
    public static List<string> Colors = new()
    {
        "#008FFB",
        "#00E396",
        "#FEB019",
        "#FF4560",
        "#775DD0",
        "#FF5733",
        "#33FF57",
        "#3357FF",
        "#FF33A1",
        "#33FFF5",
        "#F5FF33",
        "#FF8C33",
        "#8C33FF",
        "#33FF8C",
        "#FF3333",
        "#3333FF",
        "#33A1FF",
        "#A1FF33",
        "#FF33F5",
        "#F533FF",
        "#33FF33",
        "#FF5733",
        "#5733FF",
        "#33FF57",
        "#FF3357",
        "#FFD700",
        "#00FF7F",
        "#4682B4",
        "#D2691E",
        "#FF4500",
        "#DA70D6",
        "#7FFF00",
        "#DC143C",
        "#00CED1",
        "#9400D3"
    };
}
