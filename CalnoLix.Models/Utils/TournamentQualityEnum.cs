namespace CalnoLix.Utils;

/// <summary>Strength of a tournament's field, from weakest to strongest.</summary>
public enum TournamentQualityEnum
{
    Minimal = 0,
    Low,
    BelowAverage,
    Average,
    AboveAverage,
    High,
    VeryHigh,
    Maximal,
}
