/*
 * Lets a user propose a quiz question for a league from a dialog. The form fills questionText and
 * suggestedAnswerText, and SaveAsync builds a SuggestQuizQuestionCommand from them and the
 * LeagueId and CurrentUserEmail parameters. It sends the command through the injected handler and
 * closes the dialog with the returned id. On failure the dialog stays open and shows the exception
 * message in an error snackbar.
 */
using CalnoLix.Models.Commands;
using CalnoLix.WebUI.Services.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace CalnoLix.WebUI.Components.Quiz;

public partial class QuizQuestionSuggestionDialog : BaseViewComponent
{
    #region Parameters

    [CascadingParameter]
    private IMudDialogInstance? MudDialog { get; set; }

    [Parameter]
    public int LeagueId { get; set; }

    [Parameter]
    public string? CurrentUserEmail { get; set; }

    #endregion Parameters

    #region Services

    [Inject]
    private IBrowserCommandHandler<SuggestQuizQuestionCommand, int> SuggestQuizQuestionCommandHandler { get; set; } = default!;

    #endregion Services

    #region Fields

    private string questionText = string.Empty;
    private string? suggestedAnswerText;
    private bool isSaving;

    #endregion Fields

    #region Computed properties

    /// <summary>
    /// A league id of 0 or less, or question text that is empty or only whitespace (for example "
    /// "), blocks saving.
    /// </summary>
    private bool CanSave => LeagueId > 0 && !string.IsNullOrWhiteSpace(questionText);

    #endregion Computed properties

    #region Useful methods

    private async Task SaveAsync()
    {
        if (!CanSave)
        {
            return;
        }

        // The finally block clears isSaving after both success and failure.
        isSaving = true;

        try
        {
            // A null CurrentUserEmail is sent as an empty string.
            var command = new SuggestQuizQuestionCommand
            {
                LeagueId = LeagueId,
                QuestionText = questionText,
                SuggestedAnswerText = suggestedAnswerText,
                CurrentUserEmail = CurrentUserEmail ?? string.Empty,
            };

            var id = await SuggestQuizQuestionCommandHandler.Handle(command);
            // The caller receives the new id as the dialog result. When no dialog instance is
            // cascaded, nothing closes.
            MudDialog?.Close(DialogResult.Ok(id));
        }
        catch (Exception ex)
        {
            Snackbar.Add($"Не удалось отправить вопрос: {ex.Message}", Severity.Error);
        }
        finally
        {
            isSaving = false;
        }
    }

    private void Cancel()
    {
        MudDialog?.Cancel();
    }

    #endregion Useful methods
}
