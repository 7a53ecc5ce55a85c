/*
 * Shows a MudBlazor dialog that collects a tournament, one of its participants, a reason and an
 * uploaded file, then submits them as a CreateIgnoreTournamentPlaceCommand. OpenCreateDialog
 * passes the user email and any preset ids as dialog parameters. OnInitializedAsync copies those
 * presets into fixed fields, which then lock the tournament and player pickers. Choosing a
 * tournament reloads its participant list over HTTP, and the player search reads from that list.
 * The chosen file is held as base64 until submit decodes it to bytes for the command handler,
 * whose positive result closes the dialog with that value.
 */
using Microsoft.AspNetCore.Components;
using MudBlazor;
using CalnoLix.Models.Commands;
using CalnoLix.WebUI.Services.Interfaces;
using Microsoft.AspNetCore.Components.Forms;
using CalnoLix.WebUI.Components.Tournaments;
using CalnoLix.Models.DTOs;
using System.Net.Http.Json;

namespace CalnoLix.WebUI.Components.IgnoreTournamentPlaces
{
    public partial class CreateIgnoreTournamentPlaceDialog : BaseViewComponent
    {
        [CascadingParameter]
        private IMudDialogInstance MudDialog { get; set; } = null!;

        [Parameter] public string UserEmail { get; set; } = string.Empty;
        [Parameter] public int? TournamentId { get; set; }
        [Parameter] public int? PlayerInfoId { get; set; }
        private int? SelectedTournamentId { get; set; }
        private int? SelectedPlayerInfoId { get; set; }
        private string Reason { get; set; } = null!;
        private string FileBase64 { get; set; } = string.Empty;
        private string FileName { get; set; } = string.Empty;
        private MudBlazor.MudForm form = null!;
        /// <summary>
        /// Snapshots of the preset parameters taken once at initialization; when a snapshot has a
        /// value, the matching change handler ignores user picks.
        /// </summary>
        private int? fixedTournamentId;
        private int? fixedPlayerInfoId;
        /// <summary>
        /// Participants of the selected tournament; both the player search and the initial player
        /// lookup read only this list.
        /// </summary>
        private List<MafiaPlayerInfoDto> TournamentParticipants { get; set; } = new();
        private MafiaPlayerInfoDto? SelectedPlayer { get; set; }

        public static async Task<DialogResult?> OpenCreateDialog(
            IDialogService dialogService,
            string userEmail,
            int? tournamentId = null,
            int? playerInfoId = null)
        {
            var parameters = new DialogParameters
            {
                { "UserEmail", userEmail }
            };

            // Only ids that have values are added, so an absent one stays null in the dialog and
            // its picker stays editable.
            if (tournamentId.HasValue)
            {
                parameters.Add("TournamentId", tournamentId.Value);
            }
            if (playerInfoId.HasValue)
            {
                parameters.Add("PlayerInfoId", playerInfoId.Value);
            }

            var dialog = await dialogService.ShowAsync<CreateIgnoreTournamentPlaceDialog>(
                "Добавить игнорируемое место", parameters);
            // Waits until the dialog closes; on success the result carries the id returned by the
            // command handler in OnCreateSubmit.
            return await dialog.Result;
        }

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            // Copied before any await so the locks hold from the first render.
            fixedTournamentId = TournamentId;
            fixedPlayerInfoId = PlayerInfoId;

            if (TournamentId.HasValue)
            {
                SelectedTournamentId = TournamentId.Value;
                await LoadTournamentParticipants(TournamentId.Value);
            }

            // Preselecting the player needs loaded participants, so if there is no tournament
            // preset or the load came back empty, nothing is selected. If the id is not among the
            // participants, SelectedPlayer is null while SelectedPlayerInfoId is still set.
            if (PlayerInfoId.HasValue && TournamentParticipants.Any())
            {
                SelectedPlayer = TournamentParticipants.FirstOrDefault(p => p.Id == PlayerInfoId.Value);
                SelectedPlayerInfoId = PlayerInfoId.Value;
            }
        }

        private async Task OnTournamentChanged(MafiaTournamentDto tournament)
        {
            // A preset tournament cannot be switched.
            if (fixedTournamentId.HasValue) return;
            SelectedTournamentId = tournament?.Id;
            // Resetting the player here stops a player from the previous tournament from being
            // submitted with the new one.
            SelectedPlayer = null;
            SelectedPlayerInfoId = null;
            TournamentParticipants.Clear();

            if (tournament?.Id is not null)
            {
                await LoadTournamentParticipants(tournament.Id);
                // Re-renders after the awaited load so the new participants appear.
                StateHasChanged();
            }
        }

        private void OnPlayerChanged(MafiaPlayerInfoDto? player)
        {
            if (!fixedPlayerInfoId.HasValue)
            {
                SelectedPlayer = player;
                SelectedPlayerInfoId = player?.Id;
            }
        }

        private async Task LoadTournamentParticipants(int tournamentId)
        {
            try
            {
                // The tournament id alone is posted as the JSON body.
                var response = await HttpClient.PostAsJsonAsync("/api/tournament_participants_select_all_by_tournament_id", tournamentId);
                // On a non-success status the list is left as it was; after OnTournamentChanged
                // that is the just-cleared empty list.
                if (response.IsSuccessStatusCode)
                {
                    var participants = await response.Content.ReadFromJsonAsync<List<MafiaPlayerInfoDto>>();
                    TournamentParticipants = participants ?? new();
                }
            }
            catch
            {
                TournamentParticipants = new();
            }
        }

        private Task<IEnumerable<MafiaPlayerInfoDto>> SearchPlayerFunc(string searchText, CancellationToken cancellationToken)
        {
            if (string.IsNullOrWhiteSpace(searchText))
            {
                // Empty or whitespace text lists every participant.
                return Task.FromResult(TournamentParticipants.AsEnumerable());
            }

            // Case-insensitive substring match on Name; participants with a null Name never match.
            return Task.FromResult(TournamentParticipants
                .Where(p => p.Name?.Contains(searchText, StringComparison.OrdinalIgnoreCase) == true));
        }

        private async Task OnFileSelected(InputFileChangeEventArgs e)
        {
            var file = e.File;
            using var ms = new MemoryStream();
            try
            {
                // Reading is capped at 10 * 1024 * 1024 bytes.
                await using var stream = file.OpenReadStream(maxAllowedSize: 10 * 1024 * 1024);
                await stream.CopyToAsync(ms);
            }
            catch (IOException)
            {
                // An IOException while reading leaves the previously chosen file's name and
                // content unchanged.
                return;
            }
            FileBase64 = Convert.ToBase64String(ms.ToArray());
            FileName = file.Name;
        }

        private bool IsFormValid()
        {
            // Reason is not part of this check, so a record can be submitted without one.
            return SelectedTournamentId.HasValue &&
                   SelectedPlayerInfoId.HasValue &&
                   !string.IsNullOrWhiteSpace(FileBase64) &&
                   !string.IsNullOrWhiteSpace(FileName);
        }

        private async Task OnCreateSubmit()
        {
            if (!IsFormValid())
            {
                Snackbar.Add("Поля Id турнира, Id игрока и файл обязательны", Severity.Warning);
                return;
            }

            byte[] fileBytes;
            try
            {
                // If decoding fails, the error is reported and submission stops before any command
                // is built.
                fileBytes = Convert.FromBase64String(FileBase64);
            }
            catch
            {
                Snackbar.Add("Файл должен быть в формате base64", Severity.Error);
                return;
            }

            var command = new CreateIgnoreTournamentPlaceCommand
            {
                TournamentId = SelectedTournamentId!.Value,
                PlayerInfoId = SelectedPlayerInfoId!.Value,
                Reason = Reason,
                FileContent = fileBytes,
                FileName = FileName,
                DateCreated = DateTime.UtcNow,
                Author = UserEmail
            };

            // A result above zero counts as success. Zero or less keeps the dialog open so the
            // user can retry.
            var result = await CreateCommandHandler.Handle(command);

            if (result > 0)
            {
                Snackbar.Add("Запись успешно создана", Severity.Success);
                MudDialog.Close(DialogResult.Ok(result));
            }
            else
            {
                Snackbar.Add("Ошибка при создании записи", Severity.Error);
            }
        }

        private void Cancel()
        {
            MudDialog.Cancel();
        }

        /// <summary>
        /// Supplied by dependency injection; it runs the command and returns an int result.
        /// </summary>
        [Inject]
        private IBrowserCommandHandler<CreateIgnoreTournamentPlaceCommand, int> CreateCommandHandler { get; set; } = null!;
    }
}
