/*
 * Twenty-four icon values, and Skull is the default zero value.
 */
namespace CalnoLix.WebUI.Helpers;

public enum MafiaIcon
{
    Skull,
    Percent,
    Biceps,
    Top3,
    Hourglass,
    SheriffTokenWithHole,
    Revolut,
    PayPal,
    Usdt,
    Eur,
    Usd,
    Sad,
    Happy,
    Eyes,
    Team,
    Star,
    Trophy,
    Artifact,
    Calendar,
    Dice,
    Lightning,
    PieChart,
    DonutChart,
    UkraineFlag
}
