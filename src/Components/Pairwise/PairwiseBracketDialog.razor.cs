/*
 * Code-behind for a MudBlazor dialog that takes a bracket and its list of decisions as parameters,
 * and holds the cascaded dialog instance.
 */
using CalnoLix.Models.DTOs.Pairwise;
using Microsoft.AspNetCore.Components;
using MudBlazor;
using System.Collections.Generic;

namespace CalnoLix.WebUI.Components.Pairwise
{
    public partial class PairwiseBracketDialog
    {
        [CascadingParameter]
        private IMudDialogInstance MudDialog { get; set; } = default!;

        [Parameter]
        public PairwiseBracketDto Bracket { get; set; } = default!;

        [Parameter]
        public List<PairwiseDecisionDto> Decisions { get; set; } = new();
    }
}
