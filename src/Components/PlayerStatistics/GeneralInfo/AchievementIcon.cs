/*
 * Ten achievement values, and BestCivilian is the default zero value.
 */
namespace CalnoLix.WebUI.Components.PlayerStatistics.GeneralInfo;

public enum AchievementIcon
{
    BestCivilian,
    BestDon,
    BestMafia,
    BestSheriff,
    FirstPlace,
    MafiaTarget,
    Mvp,
    SecondPlace,
    ThirdPlace,
    Top10
}
