namespace CalnoLix.EloFormulas;

/// <summary>
/// The forecast for finishing at one place: the mean gain over all arrangements of the other
/// players on the remaining places, and the worst and best of those arrangements.
/// </summary>
public sealed record TournamentEloPlaceExpectation(int Place, double AverageGain, double RangeStartGain, double RangeEndGain);
