/*
 * Takes per-country and per-city visit counts from the parent as required parameters and supplies
 * two fixed palettes of twelve hex colour strings, one for countries and one for cities.
 */
using CalnoLix.Utils;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace CalnoLix.WebUI.Components.PlayerStatistics.New.GeneralInfo {
    public partial class NewVisitedLocationsComponent {
        [Parameter] public required Dictionary<Countries, int> CountriesVisits { get; set; }
        [Parameter] public required Dictionary<Cities, int> CitiesVisits { get; set; }

        /// <summary>
        /// The collection expression builds a new array on each call, so a caller can change the
        /// result without affecting later calls.
        /// </summary>
        private string[] GetColorsForCountries() {
            return ["#594AE2", "#ABE5A1", "#0065ff", "#39539E", "#0077B5", "#FF0000", "#00CC66", "#FFC107", "#9C27B0", "#607D8B", "#4CAF50", "#FF5722"];
        }

        private string[] GetColorsForCities() {
            return ["#FF5722", "#4CAF50", "#FFC107", "#9C27B0", "#607D8B", "#00BCD4", "#E91E63", "#3F51B5", "#8BC34A", "#FF9800", "#795548", "#009688"];
        }
    }
}
