/*
 * Shows the suggested quiz questions supplied by the parent. Delete requests go back to the parent
 * through DeleteRequested, which carries the chosen question, and the parent performs the
 * deletion.
 */
using CalnoLix.Models.DTOs.Quiz;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace CalnoLix.WebUI.Components.Quiz;

public partial class QuizSuggestedQuestionsReview : ComponentBase
{
    #region Parameters

    [Parameter]
    public List<QuizSuggestedQuestionDto> SuggestedQuestions { get; set; } = new();

    [Parameter]
    public EventCallback<QuizSuggestedQuestionDto> DeleteRequested { get; set; }

    #endregion Parameters
}
