/*
 * Checks pure helper rules without rendering anything: percentile interpolation and rank letters
 * from a threshold map, the pairwise Elo gain and weight, two validators, and cache key prefix
 * resolution. Each test calls a static helper or a new validator directly, so no app context or
 * backend is involved.
 */
using CalnoLix.EloFormulas;
using CalnoLix.Models.Cache;
using CalnoLix.Models.Commands.Payments;
using CalnoLix.Models.DTOs.GlobalStatistics;
using CalnoLix.Models.Validators;
using CalnoLix.Utils;
using CalnoLix.WebUI.Helpers;

namespace CalnoLix.WebUI.Tests;

public class HelperRuleTests
{
    /// <summary>
    /// Ratings fall as the top widens, from 1800 for Top1 to 1100 for Top90, so this map is
    /// higher-is-better input.
    /// </summary>
    private static readonly Dictionary<GlobalStatisticsTopEnum, double> EloThresholds = new()
    {
        [GlobalStatisticsTopEnum.Top1] = 1800,
        [GlobalStatisticsTopEnum.Top5] = 1600,
        [GlobalStatisticsTopEnum.Top10] = 1500,
        [GlobalStatisticsTopEnum.Top25] = 1400,
        [GlobalStatisticsTopEnum.Top50] = 1300,
        [GlobalStatisticsTopEnum.Top75] = 1200,
        [GlobalStatisticsTopEnum.Top90] = 1100
    };

    [Fact]
    public void RankingInterpolatesBetweenThresholdsWhicheverWayTheyRun()
    {
        // 1350 lies halfway between the Top50 and Top25 thresholds (1300 and 1400), and the
        // expected 62.5 lies halfway between 50 and 75.
        Assert.Equal(62.5, RankingHelper.GetInterpolatedPercentile(1350d, EloThresholds), 3);

        // Mirroring every threshold around 3000 makes the values rise toward Top90; getting the
        // same 62.5 for the mirrored rating shows the helper reads the direction from the map
        // itself.
        var lessIsBetter = EloThresholds.ToDictionary(p => p.Key, p => 3000 - p.Value);
        Assert.Equal(62.5, RankingHelper.GetInterpolatedPercentile(3000 - 1350d, lessIsBetter), 3);
    }

    [Fact]
    public void RankLetterFollowsTheThresholdBandAndIsEmptyWithoutARating()
    {
        // 1650 clears Top5 (1600) but not Top1 (1800); 900 is below every threshold; a null rating
        // yields a dash.
        Assert.Equal("S", RankingHelper.GetRankLetter(1650m, EloThresholds));
        Assert.Equal("F", RankingHelper.GetRankLetter(900m, EloThresholds));
        Assert.Equal("—", RankingHelper.GetRankLetter(null, EloThresholds));
    }

    [Fact]
    public void EloPairGainIsWhatTheLoserLosesAndGrowsWithThePlaceDistance()
    {
        var winnerGain = Elo2TauFormula.CalculatePairGain(1200, 1000, 1, 2, 10);
        var loserLoss = Elo2TauFormula.CalculatePairGain(1000, 1200, 2, 1, 10);

        // Places 1 and 2 are one apart, so the winner gets the distance-1 weight scaled by loser
        // over winner rating, 1000/1200, about 0.833 of that weight.
        Assert.Equal(Elo2TauFormula.CalculatePairWeight(1, 10) * 1000 / 1200, winnerGain, 6);
        Assert.Equal(-winnerGain, loserLoss, 6);
        Assert.True(Elo2TauFormula.CalculatePairWeight(1, 10) < Elo2TauFormula.CalculatePairWeight(5, 10));
        // A distance of 9 in a field of 10 is the largest possible and carries the full weight of
        // 1; equal places give no gain at all.
        Assert.Equal(1d, Elo2TauFormula.CalculatePairWeight(9, 10));
        Assert.Equal(0d, Elo2TauFormula.CalculatePairGain(1000, 1000, 3, 3, 10));
    }

    [Fact]
    public void AccountUrlValidatorTakesProfileLinksOnly()
    {
        var validator = new PlayerAccountUrlValidator();

        Assert.True(validator.Validate("https://imafia.org/u/123").IsValid);
        Assert.False(validator.Validate("https://imafia.org/tournament/5").IsValid);
        Assert.False(validator.Validate("imafia.org/u/123").IsValid);
    }

    [Fact]
    public void PaymentValidatorRefusesACheckoutWithoutPayerOrReturnAddress()
    {
        var validator = new StartStripePaymentCommandValidator();
        var command = new StartStripePaymentCommand { Kind = "subscription", UserEmail = "anna@mail.example", SuccessUrl = "http://x/ok", CancelUrl = "http://x/no" };

        Assert.True(validator.Validate(command).IsValid);
        command.UserEmail = "";
        command.AmountCents = 0;
        Assert.Equal(2, validator.Validate(command).Errors.Count);
    }

    [Fact]
    public void CachePrefixOfOneFunctionDoesNotCoverAnotherThatExtendsItsName()
    {
        var teams = CacheKeyPrefixResolver.Resolve("fantasy_select_league_teams");
        var teamsCountKey = CacheKeyPrefixResolver.Resolve("Fantasy_Select_League_Teams_Count") + ":{}";

        // Surrounding spaces and letter case do not change the prefix, yet a name that merely
        // extends another gets a key the shorter prefix does not match.
        Assert.StartsWith(teams, CacheKeyPrefixResolver.Resolve(" FANTASY_SELECT_LEAGUE_TEAMS ") + ":{}");
        Assert.False(teamsCountKey.StartsWith(teams));
        Assert.Equal(string.Empty, CacheKeyPrefixResolver.Resolve(" "));
    }
}
