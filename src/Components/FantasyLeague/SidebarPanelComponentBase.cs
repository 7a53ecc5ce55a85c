/*
 * Base for a sidebar listing fantasy cards and artifacts, filtered by rank or ordered by the
 * current artifact tab. The setters change the selection and request a re-render, and the filtered
 * lists are recomputed from the parameters on each call. Clicks are passed straight to the
 * parent's callbacks.
 */
using CalnoLix.Models.DTOs.Fantasy;
using Microsoft.AspNetCore.Components;

namespace CalnoLix.WebUI.Components.FantasyLeague;

public class SidebarPanelComponentBase : BaseViewComponent
{
    [Parameter] public List<PlayerFantasyCard>? AvailableCards { get; set; }
    [Parameter] public List<FantasyLeagueArtifactDto>? AvailableArtifacts { get; set; }
    [Parameter] public EventCallback<PlayerFantasyCard> OnCardClick { get; set; }
    [Parameter] public EventCallback<FantasyLeagueArtifactDto> OnArtifactClick { get; set; }

    protected string selectedRankFilter = "ALL";
    public string selectedArtifactTab = "LEVEL";

    public List<PlayerFantasyCard> GetFilteredCards()
    {
        if (AvailableCards == null) return new List<PlayerFantasyCard>();
        // "ALL" and any unrecognised filter return the parameter list itself rather than a copy.
        if (selectedRankFilter == "ALL") return AvailableCards;
        if (selectedRankFilter == "LEGENDARY") return AvailableCards.Where(c => c.Rank == FantasyCardRank.LEGENDARY).ToList();
        if (selectedRankFilter == "RARE") return AvailableCards.Where(c => c.Rank == FantasyCardRank.RARE).ToList();
        return AvailableCards;
    }

    protected List<FantasyLeagueArtifactDto> GetFilteredArtifacts()
    {
        if (AvailableArtifacts == null) return new List<FantasyLeagueArtifactDto>();
        // The default tab "LEVEL" falls through to the SortOrder ordering.
        return selectedArtifactTab switch
        {
            "ALPHA" => AvailableArtifacts.OrderBy(a => a.ArtifactName).ToList(),
            "POWER" => AvailableArtifacts.OrderByDescending(a => a.Points).ToList(),
            _ => AvailableArtifacts.OrderBy(a => a.SortOrder ?? 0).ToList()
        };
    }

    public void SetRankFilter(string rank) { selectedRankFilter = rank; StateHasChanged(); }
    public void SetArtifactTab(string tab) { selectedArtifactTab = tab; StateHasChanged(); }

    public async Task HandleCardClick(PlayerFantasyCard card) => await OnCardClick.InvokeAsync(card);
    public async Task HandleArtifactClick(FantasyLeagueArtifactDto artifact) => await OnArtifactClick.InvokeAsync(artifact);
}
