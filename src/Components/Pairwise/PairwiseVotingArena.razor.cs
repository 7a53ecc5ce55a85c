/*
 * Razor code-behind for a pairwise voting view. It derives round and bracket progress labels and
 * percentages from the bound Pair. It forwards a pick or "don't know" choice to the parent through
 * callbacks, and drops the choice while Disabled is set or when no handler is bound.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using CalnoLix.Models.DTOs.Pairwise;

namespace CalnoLix.WebUI.Components.Pairwise;

public partial class PairwiseVotingArena : BaseViewComponent
{
    [Parameter] public bool Disabled { get; set; }
    [Parameter] public int? PreviousWinnerPlayerId { get; set; }
    [Parameter] public string CurrentUserEmail { get; set; } = null!;
    [Parameter] public EventCallback<int> OnPick { get; set; }
    [Parameter] public EventCallback<int> OnDontKnow { get; set; }

    [Parameter, EditorRequired]
    public PairwisePairDto Pair { get; set; } = new();

    private const int PercentBase = 100;

    /// <summary>
    /// A pair counts as a playoff match whenever StageLabel is non-empty.
    /// </summary>
    private bool IsPlayoff => !string.IsNullOrEmpty(Pair.StageLabel);

    private string ProgressLabel =>
        $"Раунд {Pair.RoundNumber} из {Pair.TotalRounds}";

    /// <summary>
    /// With one round or fewer, only the stage label is shown, without a round counter.
    /// </summary>
    private string StageProgressLabel =>
        Pair.TotalRounds <= 1
            ? Pair.StageLabel ?? string.Empty
            : $"{Pair.StageLabel} · раунд {Pair.RoundNumber} из {Pair.TotalRounds}";

    /// <summary>
    /// Zero or negative totals give 0, and the result is capped at 100, so round 3 of 4 gives 75.
    /// </summary>
    private double ProgressValue =>
        Pair.TotalRounds <= 0
            ? 0
            : Math.Min(PercentBase, (double)Pair.RoundNumber / Pair.TotalRounds * PercentBase);

    /// <summary>
    /// Same percentage rule, applied to bracket matches instead of rounds.
    /// </summary>
    private double BracketProgressValue =>
        Pair.BracketTotalMatches <= 0
            ? 0
            : Math.Min(PercentBase,
                (double)Pair.BracketMatchNumber / Pair.BracketTotalMatches * PercentBase);

    private async Task PickAsync(int winnerPlayerId)
    {
        // Returning here means the click is silently ignored, and the parent never sees it.
        if (Disabled || !OnPick.HasDelegate)
        {
            return;
        }

        await OnPick.InvokeAsync(winnerPlayerId);
    }

    private async Task DontKnowAsync(int playerId)
    {
        if (Disabled || !OnDontKnow.HasDelegate)
        {
            return;
        }

        await OnDontKnow.InvokeAsync(playerId);
    }
}
