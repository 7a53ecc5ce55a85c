namespace CalnoLix.Models.DTOs;

/// <summary>
/// What a tournament achievement was given for. The player card uses the first group of names,
/// the tournament page the second; the second group are other names for the same values, so both
/// pages read the same data.
/// </summary>
public enum TournamentAchievementMetric
{
    Winner = 0,
    Second = 1,
    Third = 2,
    /// <summary>Reached the final (top 10).</summary>
    Top10 = 3,
    /// <summary>Most extra points of the tournament.</summary>
    MostTournamentPoints = 4,
    MostCivilianTournamentPoints = 5,
    /// <summary>Extra points as a civilian divided by civilian cards dealt.</summary>
    MostCivilianCardRelativeTournamentPoints = 6,
    MostMafiaTournamentPoints = 7,
    MostMafiaCardRelativeTournamentPoints = 8,
    /// <summary>Points for killing at night (the morning "shoot") as mafia.</summary>
    MostMafiaTournamentMorningShootPoints = 9,
    MostMafiaCardRelativeTournamentMorningShootPoints = 10,
    MostSheriffTournamentPoints = 11,
    MostSheriffCardRelativeTournamentPoints = 12,
    MostDonTournamentPoints = 13,
    MostDonCardRelativeTournamentPoints = 14,
    /// <summary>Most best-move (first killed) points.</summary>
    LxAbsolute = 15,
    /// <summary>Best-move points divided by the times killed first.</summary>
    LxRelative = 16,

    TopByPlace = Winner,
    TopByPlace2 = Second,
    TopByPlace3 = Third,
    TopByPlace10 = Top10,
    IWanaFinalist = Top10,
    Mvp = MostTournamentPoints,
    BestCitizen = MostCivilianTournamentPoints,
    BestCitizenRelative = MostCivilianCardRelativeTournamentPoints,
    BestMafia = MostMafiaTournamentPoints,
    BestMafiaRelative = MostMafiaCardRelativeTournamentPoints,
    BestSheriff = MostSheriffTournamentPoints,
    BestSheriffRelative = MostSheriffCardRelativeTournamentPoints,
    BestDon = MostDonTournamentPoints,
    BestDonRelative = MostDonCardRelativeTournamentPoints
}
