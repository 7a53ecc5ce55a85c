/*
 * Declares the dialog's parameters, a bracket and its decisions, and the cascaded MudBlazor dialog
 * instance that hosts it.
 */
using Microsoft.AspNetCore.Components;
using MudBlazor;
using CalnoLix.Models.DTOs.Pairwise;
using CalnoLix.Models.Pairwise;

namespace CalnoLix.WebUI.Components.Pairwise;

public partial class PairwiseBracketDialog
{
    #region Parameters

    [Parameter, EditorRequired] public PairwiseBracketDto? Bracket { get; set; }
    [Parameter, EditorRequired] public List<PairwiseDecisionDto> Decisions { get; set; } = new();
    [CascadingParameter] private IMudDialogInstance? MudDialog { get; set; }

    #endregion
}
