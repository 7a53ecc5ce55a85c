/*
 * A Blazor dialog component that either creates a fantasy league or edits one, depending on
 * whether the League parameter is null. In create mode, choosing a tournament loads its
 * participants through the query handler. The league name follows the tournament name until the
 * user types one. Submitting opens a payment dialog, sends the prepare command, reports the new id
 * through LeaguePrepared and closes the dialog. In edit mode, OnParametersSet copies the league's
 * values into local fields, and SaveChangesAsync sends them back as an edit command before raising
 * LeagueUpdated. Both modes share the slot, pricing and image fields and the isProcessing guard.
 */
using MudBlazor;
using CalnoLix.Models.DTOs;
using CalnoLix.Models.DTOs.Fantasy;
using CalnoLix.Models.Queries.Tournaments;
using CalnoLix.Models.Queries.Players;
using CalnoLix.Models.Commands;
using CalnoLix.Models.QueryResults;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using CalnoLix.WebUI.Components.Tournaments;
using CalnoLix.WebUI.Services.Interfaces;
using System.Globalization;

namespace CalnoLix.WebUI.Components.FantasyLeague;

public partial class FantasyLeagueEditorComponent : BaseViewComponent
{
    /// <summary>
    /// Null when the component is not hosted inside a MudBlazor dialog, which is why every Close
    /// call uses the null-conditional operator.
    /// </summary>
    [CascadingParameter] private IMudDialogInstance? MudDialog { get; set; }

    // --- Параметры: режим определяется наличием League ---
    [Parameter] public FantasyLeagueDto? League { get; set; }

    // Создание: EventCallback для ID подготовленной лиги
    [Parameter] public EventCallback<int> LeaguePrepared { get; set; }

    // Редактирование: EventCallback при обновлении
    [Parameter] public EventCallback<bool> LeagueUpdated { get; set; }

    // --- Create-mode state ---
    private bool withArtifacts = true;
    private MafiaTournamentDto? selectedTournament;
    private List<MafiaPlayerInfoDto>? participants;
    private string? leagueName;
    private string? participantsLoadError;
    private bool isLoadingParticipants;
    /// <summary>
    /// Set during both prepare and save; in edit mode it is the only condition CanSubmit checks.
    /// </summary>
    private bool isProcessing;

    // --- Edit-mode state ---
    private bool locked;
    /// <summary>
    /// A league flag copied from League.Processing and sent back in the edit command; it is
    /// separate from isProcessing, which only tracks a running request.
    /// </summary>
    private bool processing;
    private bool hidden;
    /// <summary>
    /// Becomes true on the first user edit and is never reset here, so later tournament changes no
    /// longer overwrite the typed name.
    /// </summary>
    private bool isLeagueNameDirty;

    // --- Slots & Pricing state ---
    private byte slotsCount = 4;
    /// <summary>
    /// The collection expression copies the defaults into a new array, so editing a slot never
    /// changes the shared defaults. The array length limits how many slots can hold a multiplier;
    /// commands send only the first slotsCount values.
    /// </summary>
    private decimal[] slotMultipliers = [.. FantasyLeagueSettings.DefaultSlotMultipliers];
    private int? price = 0;
    private int? prizePool = 0;
    private decimal placePointsMultiplier = 1m;

    /// <summary>
    /// Null means no image is chosen; both commands pass these fields through unchanged.
    /// </summary>
    private byte[]? imageContent;
    private string? imageFileName;
    private byte[]? mobileImageContent;
    private string? mobileImageFileName;

    [Inject] public IBrowserCommandHandler<PrepareFantasyLeagueCommand, int> PrepareFantasyLeagueCommandHandler { get; set; }
    [Inject] public IBrowserCommandHandler<EditFantasyLeagueMetadataCommand, bool> EditFantasyLeagueMetadataCommandHandler { get; set; }
    [Inject] public IBrowserQueryHandler<TournamentGetParticipantsQuery, TournamentGetParticipantsQueryResult> TournamentGetParticipantsQueryHandler { get; set; }

    private bool IsCreateMode => League == null;

    private bool CanSubmit => IsCreateMode ? CanPrepareLeague : !isProcessing;

    /// <summary>
    /// Every condition must hold. For example, a tournament with Id 0, an empty participant list,
    /// or a participant load still in progress disables creation.
    /// </summary>
    private bool CanPrepareLeague =>
        selectedTournament != null
        && selectedTournament.Id > 0
        && !string.IsNullOrWhiteSpace(leagueName)
        && participants is { Count: > 0 }
        && !isLoadingParticipants
        && !isProcessing;

    /// <summary>
    /// Runs each time parameters are set, so a new League value overwrites any unsaved local edits.
    /// Null flags become false. Multipliers are copied only up to the shorter of the two arrays;
    /// slots beyond the league's values keep their current numbers.
    /// </summary>
    protected override void OnParametersSet()
    {
        base.OnParametersSet();

        if (League != null)
        {
            leagueName = League.Name;
            locked = League.Locked ?? false;
            processing = League.Processing ?? false;
            hidden = League.Hidden ?? false;
            price = (int?)League.Price;
            prizePool = (int?)League.PrizePool;
            placePointsMultiplier = League.PlacePointsMultiplier;
            slotsCount = League.SlotsCount;
            var mults = League.GetSlotMultipliers();
            for (var i = 0; i < Math.Min(mults.Length, slotMultipliers.Length); i++)
                slotMultipliers[i] = mults[i];
        }
    }

    /// <summary>
    /// The returned task is not awaited, so the selection callback returns at once while the load
    /// continues on the renderer's dispatcher.
    /// </summary>
    private void HandleTournamentSelection(MafiaTournamentDto tournament) => InvokeAsync(() => OnTournamentChangedAsync(tournament));

    private async Task OnTournamentChangedAsync(MafiaTournamentDto tournament)
    {
        selectedTournament = tournament;
        // Cleared before loading so the previous tournament's participants can never be submitted
        // for the new one.
        participants = null;
        participantsLoadError = null;

        if (!isLeagueNameDirty)
        {
            // A null tournament also clears the name while it is not dirty.
            leagueName = tournament?.Name;
        }

        // For a null tournament the lifted comparison is false, so control takes the else branch
        // and only re-renders.
        if (tournament?.Id > 0)
        {
            await LoadParticipantsAsync(tournament.Id);
        }
        else
        {
            isLoadingParticipants = false;
            StateHasChanged();
        }
    }

    /// <summary>
    /// Marks loading and renders first so the UI can show progress, then runs the query. A null
    /// result becomes an empty list. Null players are dropped, and players are sorted by name, with
    /// null names treated as empty so they sort first. On failure participants stays null, which
    /// keeps CanPrepareLeague false, and the error text is kept for display.
    /// </summary>
    private async Task LoadParticipantsAsync(int tournamentId)
    {
        isLoadingParticipants = true;
        participantsLoadError = null;
        participants = null;
        StateHasChanged();

        try
        {
            var query = new TournamentGetParticipantsQuery(tournamentId);
            var result = await TournamentGetParticipantsQueryHandler.Handle(query);
            participants = result?
                .Where(player => player != null)
                .OrderBy(player => player.Name ?? string.Empty)
                .Select(player => player)
                .ToList() ?? new List<MafiaPlayerInfoDto>();

            if (participants.Count == 0)
            {
                Snackbar.Add("Не найдено участников для выбранного турнира.", Severity.Warning);
            }
        }
        catch (Exception ex)
        {
            participantsLoadError = $"Не удалось загрузить участников: {ex.Message}";
            Snackbar.Add(participantsLoadError, Severity.Error);
        }
        finally
        {
            // Runs on success and failure alike, so the loading state cannot stay stuck.
            isLoadingParticipants = false;
            StateHasChanged();
        }
    }

    private async Task SubmitAsync()
    {
        if (IsCreateMode)
        {
            // The result pattern below is false for a null dialog result as well as for a
            // cancelled one, so only an explicit confirmation reaches PrepareLeagueAsync.
            var donateDialog = await OpenDonateDialog(50, "Создание фентези-лиги", "Поддержать проект", "Для создания фентези-лиги требуется оплата.", "Выполните оплату самостоятельно, после чего нажмите Я ЗАПЛАТИЛ внизу окна.");

            if (donateDialog is { Canceled: false })
                await PrepareLeagueAsync();
        }
        else
        {
            await SaveChangesAsync();
        }
    }

    private async Task PrepareLeagueAsync()
    {
        // Repeats the CanSubmit checks because this runs after the awaited dialog, during which
        // state may have changed.
        if (!CanPrepareLeague || selectedTournament == null || participants == null)
        {
            Snackbar.Add("Заполните все данные перед созданием лиги.", Severity.Info);
            return;
        }

        // Only positive, distinct ids are sent; for example, participant ids 5, 5, 0, 7 become [5,
        // 7].
        var playerIds = participants
            .Select(player => player.PlayerId)
            .Where(playerId => playerId > 0)
            .Distinct()
            .ToList();

        if (playerIds.Count == 0)
        {
            Snackbar.Add("Не удалось подготовить список игроков.", Severity.Error);
            return;
        }

        var normalizedLeagueName = leagueName?.Trim();
        if (string.IsNullOrWhiteSpace(normalizedLeagueName))
        {
            Snackbar.Add("Название лиги не может быть пустым.", Severity.Warning);
            return;
        }

        isProcessing = true;
        StateHasChanged();

        try
        {
            var command = new PrepareFantasyLeagueCommand
            {
                TournamentId = selectedTournament.Id,
                WithArtifacts = withArtifacts,
                LeagueName = normalizedLeagueName,
                LeagueStart = selectedTournament.Date,
                LeagueEnd = selectedTournament.DateEnd,
                PlayerIds = playerIds,
                SlotsCount = slotsCount,
                SlotMultipliers = slotMultipliers.Take(slotsCount).ToList(),
                Price = price,
                PrizePool = prizePool,
                PlacePointsMultiplier = placePointsMultiplier,
                ImageContent = imageContent,
                ImageFileName = imageFileName,
                MobileImageContent = mobileImageContent,
                MobileImageFileName = mobileImageFileName
            };

            var preparedLeagueId = await PrepareFantasyLeagueCommandHandler.Handle(command);

            // Only a positive id counts as success. Any other value leaves the dialog open with no
            // message. The callback runs before Close so the parent receives the id first.
            if (preparedLeagueId > 0)
            {
                Snackbar.Add("Фентези-лига подготовлена.", Severity.Success);
                if (LeaguePrepared.HasDelegate)
                    await LeaguePrepared.InvokeAsync(preparedLeagueId);
                MudDialog?.Close();
            }
        }
        catch (Exception ex)
        {
            Snackbar.Add($"Ошибка при подготовке лиги: {ex.Message}", Severity.Error);
        }
        finally
        {
            isProcessing = false;
            StateHasChanged();
        }
    }

    private async Task SaveChangesAsync()
    {
        if (League == null)
        {
            Snackbar.Add("Лига не найдена", Severity.Error);
            return;
        }

        isProcessing = true;
        StateHasChanged();

        try
        {
            // The name is sent untrimmed, and no slot count is sent. The multiplier list length
            // follows slotsCount, which came from League in OnParametersSet.
            var command = new EditFantasyLeagueMetadataCommand
            {
                Id = League.Id,
                Name = leagueName,
                Locked = locked,
                Processing = processing,
                Hidden = hidden,
                Price = price,
                PrizePool = prizePool,
                PlacePointsMultiplier = placePointsMultiplier,
                SlotMultipliers = slotMultipliers.Take(slotsCount).ToList(),
                ImageContent = imageContent,
                ImageFileName = imageFileName,
                MobileImageContent = mobileImageContent,
                MobileImageFileName = mobileImageFileName
            };

            var success = await EditFantasyLeagueMetadataCommandHandler.Handle(command);
            if (success)
            {
                Snackbar.Add("Изменения сохранены", Severity.Success);
                if (LeagueUpdated.HasDelegate)
                    await LeagueUpdated.InvokeAsync(true);
                MudDialog?.Close();
            }
            else
            {
                Snackbar.Add("Не удалось сохранить изменения", Severity.Warning);
            }
        }
        catch (Exception ex)
        {
            Snackbar.Add($"Ошибка при сохранении: {ex.Message}", Severity.Error);
        }
        finally
        {
            isProcessing = false;
            StateHasChanged();
        }
    }

    private void HandleLeagueNameChanged(string obj)
    {
        // Marks the name as user-owned so OnTournamentChangedAsync stops replacing it.
        isLeagueNameDirty = true;
        leagueName = obj;
    }

    private void HandleSlotsCountChanged(byte count)
    {
        slotsCount = count;
        // Re-renders so the number of multiplier inputs matches the new count.
        StateHasChanged();
    }

    private void HandleMultiplierChanged(int slotIndex, decimal value)
    {
        // Indexes outside the array are ignored rather than throwing.
        if (slotIndex >= 0 && slotIndex < slotMultipliers.Length)
            slotMultipliers[slotIndex] = value;
    }

    private async Task OnImageFileSelected(IBrowserFile? file)
    {
        if (file == null) return;
        try
        {
            // Reading more than 10 MiB makes the stream throw. The catch then clears any
            // previously chosen image as well.
            await using var stream = file.OpenReadStream(10 * 1024 * 1024);
            using var ms = new MemoryStream();
            await stream.CopyToAsync(ms);
            imageContent = ms.ToArray();
            imageFileName = file.Name;
            StateHasChanged();
        }
        catch (Exception ex)
        {
            Snackbar.Add($"Ошибка при загрузке изображения: {ex.Message}", Severity.Error);
            imageContent = null;
            imageFileName = null;
        }
    }

    /// <summary>
    /// After clearing, the commands send null image content and file name.
    /// </summary>
    private void ClearImageFile()
    {
        imageContent = null;
        imageFileName = null;
        StateHasChanged();
    }

    private async Task OnMobileImageFileSelected(IBrowserFile? file)
    {
        if (file == null) return;
        try
        {
            // Same 10 MiB limit and failure handling as the main image, applied to the mobile
            // image fields.
            await using var stream = file.OpenReadStream(10 * 1024 * 1024);
            using var ms = new MemoryStream();
            await stream.CopyToAsync(ms);
            mobileImageContent = ms.ToArray();
            mobileImageFileName = file.Name;
            StateHasChanged();
        }
        catch (Exception ex)
        {
            Snackbar.Add($"Ошибка при загрузке мобильного изображения: {ex.Message}", Severity.Error);
            mobileImageContent = null;
            mobileImageFileName = null;
        }
    }

    private void ClearMobileImageFile()
    {
        mobileImageContent = null;
        mobileImageFileName = null;
        StateHasChanged();
    }

    /// <summary>
    /// Invariant culture keeps the day.month.year format fixed regardless of the browser's locale;
    /// a null date shows placeholder text.
    /// </summary>
    private string FormatDate(DateTime? date)
        => date?.ToString("dd.MM.yyyy", CultureInfo.InvariantCulture) ?? "Не указано";
}
