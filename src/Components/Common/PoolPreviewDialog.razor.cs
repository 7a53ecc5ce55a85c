/*
 * Shows a preview of a player pool in a dialog and lets the user mark players as excluded.
 * OnInitializedAsync first seeds an id set from the ExcludedPlayers parameter, then loads the
 * pool. Load errors become a message instead of a list. Toggle keeps the id set and the
 * caller-supplied ExcludedPlayers list in step, up to a limit of MaxExcluded.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CalnoLix.Models;
using CalnoLix.Models.DTOs;
using CalnoLix.Models.DTOs.Pairwise;
using CalnoLix.Models.Queries.Pairwise;
using CalnoLix.WebUI.Services.Interfaces;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace CalnoLix.WebUI.Components.Common;

public partial class PoolPreviewDialog
{
    [CascadingParameter] private IMudDialogInstance MudDialog { get; set; } = null!;

    [Inject] private IBrowserQueryHandler<GetPoolPreviewQuery, PoolPreviewDto> PoolPreviewQueryHandler { get; set; } = null!;

    [Parameter]
    public GetPoolPreviewQuery Query { get; set; } = new();

    /// <summary>Игроки, уже исключённые ранее — предзаполняют набор в диалоге.</summary>
    [Parameter]
    public List<MafiaPlayerInfoDto> ExcludedPlayers { get; set; } = new();

    [Parameter]
    public int MaxExcluded { get; set; } = 200;

    private PoolPreviewDto? preview;
    private string? error;
    private List<PoolPreviewPlayerDto> players = new();
    /// <summary>
    /// Holds the same ids as ExcludedPlayers for fast lookups by ActiveCount and Toggle.
    /// </summary>
    private readonly HashSet<int> excludedIds = new();
    private bool loading = true;

    /// <summary>Сколько игроков реально попадёт в пул (с учётом исключений).</summary>
    private int ActiveCount => players.Count(player => !excludedIds.Contains(player.PlayerId));

    protected override async Task OnInitializedAsync()
    {
        // Seeding happens before the load, so players excluded earlier already show as excluded.
        foreach (var excluded in ExcludedPlayers)
        {
            excludedIds.Add(excluded.PlayerId);
        }

        try
        {
            var result = await PoolPreviewQueryHandler.Handle(Query, true);
            preview = result;
            // A null result gives an empty list, so ActiveCount is 0.
            players = preview?.Players ?? new List<PoolPreviewPlayerDto>();
        }
        catch (System.Exception exception)
        {
            error = $"Не удалось загрузить пул: {exception.Message}";
        }
        finally
        {
            // Runs on both success and failure, so the loading state always ends.
            loading = false;
        }
    }

    private void Toggle(PoolPreviewPlayerDto player)
    {
        if (excludedIds.Contains(player.PlayerId))
        {
            excludedIds.Remove(player.PlayerId);
            // RemoveAll drops every entry with this id, including any duplicates.
            ExcludedPlayers.RemoveAll(existing => existing.PlayerId == player.PlayerId);
        }
        else
        {
            // The limit counts list entries. With MaxExcluded at 200 and 200 entries, a further
            // exclusion is refused with a warning and nothing changes.
            if (ExcludedPlayers.Count >= MaxExcluded)
            {
                Snackbar.Add($"Нельзя исключить больше {MaxExcluded} игроков.", Severity.Warning);
                return;
            }

            excludedIds.Add(player.PlayerId);
            ExcludedPlayers.Add(ToInfo(player));
        }

        StateHasChanged();
    }

    private MafiaPlayerInfoDto ToInfo(PoolPreviewPlayerDto player) => new()
    {
        PlayerId = player.PlayerId,
        Name = player.Name,
        AvatarUrl = player.AvatarUrl,
        PremiumAvatarBorderVariant = (PremiumAvatarBorderVariant?)player.PremiumAvatarBorderVariant,
    };
}
