/*
 * Tournament picker that searches tournaments by name on the server and reports the chosen one to
 * the parent. When the parent supplies TournamentId, each parameter update loads that tournament
 * so it shows as selected. A user choice updates both the selection and TournamentId before
 * raising TournamentChanged.
 */
using System.Net.Http.Json;
using CalnoLix.Models.DTOs;

using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace CalnoLix.WebUI.Components.Tournaments;

public partial class SearchTournamentComponent
{
  [Parameter] public string Label { get; set; } = "Выбрать турнир";
  [Parameter] public EventCallback<MafiaTournamentDto> TournamentChanged { get; set; }
  [Parameter] public int? TournamentId { get; set; }

  [Parameter] public bool Clearable { get; set; } = true;
  [Parameter] public string? Class { get; set; }
  [Parameter] public string? PopoverClass { get; set; }
  [Parameter] public Variant Variant { get; set; }
  [Parameter] public bool Required { get; set; }
  [Parameter] public bool Disabled { get; set; }
  private MafiaTournamentDto? SelectedValue { get; set; }

  private async Task SelectedTournamentChanged(MafiaTournamentDto? tournament)
  {
    SelectedValue = tournament;
    TournamentId = tournament?.Id;
    await TournamentChanged.InvokeAsync(tournament);
  }

  protected override async Task OnParametersSetAsync()
  {
    await base.OnParametersSetAsync();
    // With no id the current selection is left as is; a failed or null response also keeps it.
    if (TournamentId != null)
    {
      var res = await HttpClient.PostAsJsonAsync("api/tournaments_get_by_id", TournamentId);
      if (res.IsSuccessStatusCode)
      {
        var tournament = await res.Content.ReadFromJsonAsync<MafiaTournamentDto>();
        if (tournament != null)
        {
          SelectedValue = tournament;
        }
      }
    }
  }

  private async Task<IEnumerable<MafiaTournamentDto>> SearchTournamentFunc(string arg, CancellationToken token)
  {
    // Filters by the typed text only and returns at most the first 30 matches, passing the
    // cancellation token through; a null body becomes an empty list.
    var response = await HttpClient.PostAsJsonAsync("/api/tournaments_select_all_filter",
      SelectTournamentsFilterDto.CreateDefaultForGrid(arg, null, null, null, null, null, null, 0, 30), cancellationToken: token);
    return await response.Content.ReadFromJsonAsync<List<MafiaTournamentDto>>(cancellationToken: token) ?? [];
  }
}
