/*
 * Base class for Blazor components that show a player's promo statistics: it takes the tournament
 * promo, the top-5 metric list, a loading flag and the period badge text as parameters, and it can
 * copy one player's promo text to the clipboard.
 */
using CalnoLix.Models.DTOs.PlayerStatistics;
using CalnoLix.Models.DTOs.TournamentPromo;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace CalnoLix.WebUI.Components.TournamentPromo
{
    public class BaseIndividualStatisticsPromoComponent : BaseViewComponent
    {
        [Parameter]
        public required MafiaTournamentPromoDto MafiaTournamentPromo { get; set; }
        [Parameter]
        public Top5MetricsList Top5MetricsList { get; set; } = new Top5MetricsList();
        [Parameter]
        public bool Loading { get; set; }
        [Parameter]
        public string FilterPeriodBadgeText { get; set; } = string.Empty;

        [Inject]
        private NetcodeHub.Packages.Extensions.Clipboard.ClipboardService ClipboardService { get; set; } = null!;

        /// <summary>
        /// The text comes from TournamentPromoTextBuilder using the list passed in, which need not
        /// be the Top5MetricsList parameter, and the inherited NavManager supplies the base URL for
        /// game links; the success snackbar appears only after the clipboard copy has been awaited.
        /// </summary>
        protected async Task CopyPlayerCardToClipboard(IndividualPlayerStatisticsDto playerStatistics, Top5MetricsList top5MetricsList)
        {
            var promoText = TournamentPromoTextBuilder.BuildIndividualPlayerPromoText(playerStatistics, top5MetricsList, NavManager);
            await ClipboardService.CopyAsync(promoText);
            Snackbar.Add("Промо игрока скопировано в буфер обмена", Severity.Success);
        }
    }
}
