/*
 * Fetches a pairwise poll's details once, when the dialog initializes, using the poll id and the
 * current user's email, then keeps only the leaderboard entries and builds a one-line summary for
 * each.
 */
using CalnoLix.Models;
using CalnoLix.Models.DTOs.Pairwise;
using CalnoLix.Models.Queries.Pairwise;
using CalnoLix.WebUI.Services.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace CalnoLix.WebUI.Components.Pairwise;

public partial class PairwisePoolDialog : BaseViewComponent
{
    [CascadingParameter] private IMudDialogInstance MudDialog { get; set; }

    [Parameter] public int PollId { get; set; }
    [Parameter] public string PollName { get; set; }
    [Parameter] public string CurrentUserEmail { get; set; }

    [Inject] private IBrowserQueryHandler<GetPairwisePollDetailsQuery, PairwisePollDetailsDto> DetailsQueryHandler { get; set; } = null!;

    private List<PairwiseLeaderboardEntryDto> players = [];
    private bool loading = true;

    protected override async Task OnInitializedAsync()
    {
        var details = await DetailsQueryHandler.Handle(new GetPairwisePollDetailsQuery
        {
            PollId = PollId,
            CurrentUserEmail = CurrentUserEmail,
        });

        // A null result becomes an empty list, so the player list is never null once loading is
        // cleared.
        players = details?.Leaderboard ?? [];
        loading = false;
    }

    /// <summary>
    /// Always starts with the seed rank and appends ELO and global rank only when present, joined
    /// by " · "; e.g. Rank 3, CurrentElo 1512.6, no GlobalRank gives "Посев #3 · ELO 1513".
    /// </summary>
    private string BuildMeta(PairwiseLeaderboardEntryDto entry)
    {
        var parts = new List<string>
        {
            $"Посев #{entry.Rank}",
        };

        if (entry.Player.CurrentElo.HasValue)
            parts.Add($"ELO {entry.Player.CurrentElo.Value:F0}");

        if (entry.Player.GlobalRank.HasValue)
            parts.Add($"#{entry.Player.GlobalRank} в общем");

        return string.Join(" · ", parts);
    }
}
