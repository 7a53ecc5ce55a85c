/*
 * Loads memorial data once, when the component initializes, through an injected query handler, and
 * keeps the list, a loading flag and an error message for the markup to render. LoadData sets the
 * flag, awaits the handler, then clears it in finally.
 */
using Microsoft.AspNetCore.Components;
using MudBlazor;
using CalnoLix.Models.QueryResults;
using CalnoLix.Models.Queries;
using CalnoLix.WebUI.Services.Interfaces;
using CalnoLix.WebUI.Components.PlayerStatistics.New;
using CalnoLix.WebUI.Pages;

namespace CalnoLix.WebUI.Components.Players
{
    public partial class MemorialDataComponent : ComponentBase
    {
        [Inject] private ISnackbar Snackbar { get; set; } = null!;
        [Inject] private IBrowserQueryHandler<MemorialDataQuery, List<MemorialDataQueryResult>> MemorialDataQueryHandler { get; set; } = null!;

        /// <summary>
        /// Stays null until a load succeeds; a null response becomes an empty list.
        /// </summary>
        private List<MemorialDataQueryResult>? Items { get; set; }
        private bool loading = false;
        private string? errorMessage;

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            await LoadData();
        }

        private async Task LoadData()
        {
            loading = true;
            // Re-renders before the await so the loading state shows while the query runs.
            StateHasChanged();
            try
            {
                var memorialDataQuery = new MemorialDataQuery(200);

                var response = await MemorialDataQueryHandler.Handle(
                    memorialDataQuery,
                    forceRefresh: false);

                Items = response ?? [];
            }
            catch (Exception)
            {
                // Only this fixed message is kept, and Items keeps its previous value.
                errorMessage = "Failed to load memorial data";
            }
            finally
            {
                // Runs after both success and failure, so the loading flag is always cleared.
                loading = false;
                StateHasChanged();
            }
        }
    }
}
