/*
 * Builds the display model for one player's Elo forecast in a tournament. Create turns the
 * participants into calculator inputs, runs TournamentEloExpectationCalculator with an
 * Elo2TauFormula, and maps its per-place expectations into rows flagged for the ideal and
 * break-even places. For a tournament that ended before today, it also pairs the player's recorded
 * place with that place's forecast row and the actual Elo change. The three classes at the end are
 * init-only containers that the factory fills.
 */
using CalnoLix.EloFormulas;
using CalnoLix.Models;
using CalnoLix.Models.DTOs;
using CalnoLix.Models.DTOs.TournamentSummary;

namespace CalnoLix.WebUI.Components.TournamentSummary;

public sealed class TournamentEloCalculatorViewModelFactory
{
    /// <summary>
    /// Number of decimal places kept by RoundDisplayedGain.
    /// </summary>
    private const int EloDisplayPrecision = 1;

    public TournamentEloCalculatorViewModel Create(
        IReadOnlyCollection<ParticipantEloDto> participants,
        int mainPlayerId,
        MafiaEloType eloType,
        TournamentSummaryDto? tournamentSummary,
        EloRatingByTournamentDto? actualEloRating)
    {
        List<TournamentEloCalculatorParticipant> calculatorParticipants = CreateCalculatorParticipants(participants);
        // Throws InvalidOperationException when no participant with player info has mainPlayerId.
        ParticipantEloDto mainParticipant = participants.First(v => v.PlayerInfo != null && v.PlayerInfo.PlayerId == mainPlayerId);
        TournamentEloCalculatorParticipant mainCalculatorParticipant = calculatorParticipants
            .First(v => v.PlayerId == mainPlayerId);
        // Averages the deduplicated list with ratings already defaulted, so one unrated entrant
        // counts as 1000.
        double averageTournamentElo = calculatorParticipants.Average(v => v.Elo);
        TournamentEloCalculatorResult result = calculator.Calculate(
            calculatorParticipants,
            mainPlayerId,
            CreateFormula(eloType));
        // Rows keep the calculator's unrounded gains; only the values copied into the actual
        // result are rounded.
        List<TournamentEloCalculatorPlaceRowViewModel> placeRows = result.PlaceExpectations
            .Select(v => new TournamentEloCalculatorPlaceRowViewModel
            {
                Place = v.Place,
                AverageGain = v.AverageGain,
                RangeStartGain = v.RangeStartGain,
                RangeEndGain = v.RangeEndGain,
                IsIdealPlace = v.Place == result.IdealPlace,
                IsBreakEvenPlace = v.Place == result.BreakEvenPlace
            })
            .ToList();

        TournamentEloCalculatorActualResultViewModel? actualResult = CreateActualResult(
            placeRows,
            tournamentSummary,
            mainPlayerId,
            actualEloRating);

        return new TournamentEloCalculatorViewModel
        {
            PlayerId = mainPlayerId,
            PlayerName = mainParticipant.PlayerInfo?.Name ?? "Игрок",
            EloType = eloType,
            PlayerElo = RoundDisplayedGain(mainCalculatorParticipant.Elo),
            AverageTournamentElo = RoundDisplayedGain(averageTournamentElo),
            ParticipantsCount = result.ParticipantsCount,
            IdealPlace = result.IdealPlace,
            IdealGain = result.IdealPlaceGain,
            BreakEvenPlace = result.BreakEvenPlace,
            PlaceRows = placeRows,
            ActualResult = actualResult
        };
    }

    private List<TournamentEloCalculatorParticipant> CreateCalculatorParticipants(
        IReadOnlyCollection<ParticipantEloDto> participants)
    {
        // Participants without PlayerInfo are dropped. For a repeated PlayerId, DistinctBy keeps
        // only the first entry.
        return participants
            .Where(v => v.PlayerInfo != null)
            .Select(v => new TournamentEloCalculatorParticipant(
                v.PlayerInfo!.PlayerId,
                GetEffectiveElo(v.CurrentElo)))
            .DistinctBy(v => v.PlayerId)
            .ToList();
    }

    private double GetEffectiveElo(decimal? currentElo)
    {
        // Missing, zero and negative ratings all count as unrated. For example, null and -5 both
        // give 1000.0, while 1523.4m gives 1523.4.
        if (!currentElo.HasValue || currentElo.Value <= 0m)
        {
            return 1000.0;
        }

        return decimal.ToDouble(currentElo.Value);
    }

    private TournamentEloCalculatorActualResultViewModel? CreateActualResult(
        IReadOnlyList<TournamentEloCalculatorPlaceRowViewModel> placeRows,
        TournamentSummaryDto? tournamentSummary,
        int mainPlayerId,
        EloRatingByTournamentDto? actualEloRating)
    {
        // The end date takes precedence, and the start date is used when no end date is set.
        DateTime? tournamentDate = tournamentSummary?.Tournament?.DateEnd ?? tournamentSummary?.Tournament?.Date;

        // The date is compared with today's UTC date. A tournament dated today or later has no
        // actual result yet.
        if (!tournamentDate.HasValue || tournamentDate.Value.Date >= DateTime.UtcNow.Date)
        {
            return null;
        }

        // Entries with a place of zero or less are ignored, so only a recorded place is used.
        PlayerTournamentResultsDto? mainPlayerResult = tournamentSummary?.Places?
            .FirstOrDefault(v => v.Player?.PlayerId == mainPlayerId && v.Value > 0);

        if (mainPlayerResult == null)
        {
            return null;
        }

        // Math.Round uses banker's rounding by default, so 2.5 becomes 2 and 3.5 becomes 4.
        int place = (int)Math.Round(mainPlayerResult.Value);
        // A place outside the calculator's rows yields no actual result.
        TournamentEloCalculatorPlaceRowViewModel? placeRow = placeRows.FirstOrDefault(v => v.Place == place);

        if (placeRow == null)
        {
            return null;
        }

        return new TournamentEloCalculatorActualResultViewModel
        {
            Place = place,
            ActualEloGain = actualEloRating == null ? null : (double)actualEloRating.EloDiff,
            ForecastAverageGain = RoundDisplayedGain(placeRow.AverageGain),
            ForecastRangeStartGain = RoundDisplayedGain(placeRow.RangeStartGain),
            ForecastRangeEndGain = RoundDisplayedGain(placeRow.RangeEndGain)
        };
    }

    private double RoundDisplayedGain(double gain)
    {
        // Rounds half away from zero through decimal, so 2.25 becomes 2.3 and -2.25 becomes -2.3.
        // NaN, or a value outside decimal's range, throws OverflowException.
        return decimal.ToDouble(decimal.Round((decimal)gain, EloDisplayPrecision, MidpointRounding.AwayFromZero));
    }

    private ITournamentRatingFormula CreateFormula(MafiaEloType eloType)
    {
        return Formula;
    }

    /// <summary>
    /// One calculator per factory instance, used by every Create call.
    /// </summary>
    private readonly TournamentEloExpectationCalculator calculator = new();
    private const decimal DefaultUnratedElo = 1000m;
    private static readonly Elo2TauFormula Formula = new();
}

/// <summary>
/// Forecast summary for the main player. PlayerElo and AverageTournamentElo are rounded to one
/// decimal place, and IdealGain is passed through unrounded.
/// </summary>
public sealed class TournamentEloCalculatorViewModel
{
    public required int PlayerId { get; init; }
    public required string PlayerName { get; init; }
    public required MafiaEloType EloType { get; init; }
    public required double PlayerElo { get; init; }
    public required double AverageTournamentElo { get; init; }
    public required int ParticipantsCount { get; init; }
    public required int IdealPlace { get; init; }
    public required double IdealGain { get; init; }
    public required int? BreakEvenPlace { get; init; }
    public required IReadOnlyList<TournamentEloCalculatorPlaceRowViewModel> PlaceRows { get; init; }
    public required TournamentEloCalculatorActualResultViewModel? ActualResult { get; init; }
}

/// <summary>
/// One forecast row per place, as returned by the calculator. At most one row carries each flag.
/// </summary>
public sealed class TournamentEloCalculatorPlaceRowViewModel
{
    public required int Place { get; init; }
    public required double AverageGain { get; init; }
    public required double RangeStartGain { get; init; }
    public required double RangeEndGain { get; init; }
    public required bool IsIdealPlace { get; init; }
    public required bool IsBreakEvenPlace { get; init; }
}

/// <summary>
/// Compares the player's recorded place with its forecast. The forecast values are rounded to one
/// decimal place.
/// </summary>
public sealed class TournamentEloCalculatorActualResultViewModel
{
    public required int Place { get; init; }
    public required double? ActualEloGain { get; init; }
    public required double ForecastAverageGain { get; init; }
    public required double ForecastRangeStartGain { get; init; }
    public required double ForecastRangeEndGain { get; init; }
}
