/*
 * Edits an existing quiz league or creates a new one inside a MudBlazor dialog. The name and
 * description fields start from the League parameter when it is present. SaveAsync sends an upsert
 * command that carries the league id, which is null for a new league, and closes the dialog with
 * the returned id. If saving throws, a snackbar shows the error and the dialog stays open.
 */
using System;
using System.Threading.Tasks;
using CalnoLix.Models.Commands;
using CalnoLix.Models.DTOs.Quiz;
using CalnoLix.WebUI.Services.Interfaces;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace CalnoLix.WebUI.Components.Quiz;

public partial class QuizLeagueEditorDialog : BaseViewComponent
{
    [CascadingParameter] private IMudDialogInstance MudDialog { get; set; } = null!;
    [Parameter] public QuizLeagueDto? League { get; set; }
    [Parameter] public string? CurrentUserEmail { get; set; }
    [Inject] private IBrowserCommandHandler<UpsertQuizLeagueCommand, int> UpsertQuizLeagueCommandHandler { get; set; } = null!;

    private string name = string.Empty;
    private string? description;
    private bool isSaving;

    /// <summary>
    /// Saving is blocked while the name is empty or whitespace, but the description may stay null.
    /// </summary>
    private bool CanSave => !string.IsNullOrWhiteSpace(name);

    protected override void OnInitialized()
    {
        name = League?.Name ?? string.Empty;
        description = League?.Description;
    }

    private async Task SaveAsync()
    {
        if (!CanSave) return;

        // isSaving is reset in finally, so a failed save leaves the form usable again.
        isSaving = true;
        try
        {
            var command = new UpsertQuizLeagueCommand
            {
                Id = League?.Id,
                Name = name,
                Description = description,
                CurrentUserEmail = CurrentUserEmail,
                IsAdmin = IsAdmin
            };
            var leagueId = await UpsertQuizLeagueCommandHandler.Handle(command);
            // This runs only when Handle returns without throwing, and the caller gets the league
            // id as the dialog's Ok data.
            MudDialog.Close(DialogResult.Ok(leagueId));
        }
        catch (Exception e)
        {
            Snackbar.Add($"Не удалось сохранить лигу: {e.Message}", Severity.Error);
        }
        finally
        {
            isSaving = false;
        }
    }

    private void Cancel() => MudDialog.Cancel();
}
