namespace CalnoLix.EloFormulas;

public sealed class TournamentEloCalculatorResult
{
    public int ParticipantsCount { get; init; }

    /// <summary>The main player's place if everyone finishes in rating order.</summary>
    public int IdealPlace { get; init; }

    /// <summary>The main player's gain if everyone finishes in rating order.</summary>
    public double IdealPlaceGain { get; init; }

    /// <summary>The last place whose average gain is not negative; null when every place loses.</summary>
    public int? BreakEvenPlace { get; init; }

    /// <summary>One entry per place, 1 to <see cref="ParticipantsCount"/>.</summary>
    public IReadOnlyList<TournamentEloPlaceExpectation> PlaceExpectations { get; init; } = [];
}
