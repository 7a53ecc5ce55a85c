/*
 * Renders a paged list of tournament cards and sends every user action back to the parent through
 * callbacks, so the component keeps no state of its own beyond its parameters. Per card it builds
 * a CSS class string and a date label from the tournament's city, organisation and dates.
 */
using CalnoLix.Models;
using CalnoLix.Models.DTOs;
using CalnoLix.Utils;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;

namespace CalnoLix.WebUI.Components.TournamentsNew;

public partial class TournamentsNewList : ComponentBase
{
    [Parameter]
    public List<MafiaTournamentDto> Tournaments { get; set; } = new();

    [Parameter]
    public bool IsLoading { get; set; } = false;

    [Parameter]
    public Cities? SelectedCity { get; set; }

    [Parameter]
    public EventCallback<Cities?> CitySelected { get; set; }

    [Parameter]
    public EventCallback<MafiaTournamentDto> TournamentClicked { get; set; }

    [Parameter]
    public int Page { get; set; } = 0;

    [Parameter]
    public int TotalPages { get; set; } = 0;

    [Parameter]
    public int TotalCount { get; set; } = 0;

    [Parameter]
    public EventCallback<int> PageChanged { get; set; }

    private async Task OnPageChange(int page)
    {
        await PageChanged.InvokeAsync(page);
    }

    /// <summary>
    /// The class string starts as "tn-card", adds a highlight when the card's city equals the
    /// selected city, then appends one organisation modifier; an unlisted organisation adds
    /// nothing. Example: a FIIM card in the selected city gives "tn-card tn-card--highlighted
    /// tn-card--org-fiim".
    /// </summary>
    private string GetCardClass(MafiaTournamentDto tournament)
    {
        var classes = "tn-card";

        if (SelectedCity.HasValue && tournament.CityCode == SelectedCity.Value)
        {
            classes += " tn-card--highlighted";
        }

        classes += tournament.Org switch
        {
            MafiaOrganizations.iMafia => " tn-card--org-imafia",
            MafiaOrganizations.FIIM => " tn-card--org-fiim",
            MafiaOrganizations.Mafgame => " tn-card--org-mafgame",
            MafiaOrganizations.EG => " tn-card--org-eg",
            MafiaOrganizations.CLM => " tn-card--org-clm",
            _ => ""
        };

        return classes;
    }

    private string FormatDate(MafiaTournamentDto tournament)
    {
        // A range is shown only when an end date exists and differs from the start, so a same-day
        // end prints one date; with no start date the label is "—".
        if (tournament.DateEnd.HasValue && tournament.DateEnd.Value != tournament.Date)
        {
            return $"{tournament.Date:dd.MM.yyyy} – {tournament.DateEnd:dd.MM.yyyy}";
        }
        return tournament.Date?.ToString("dd.MM.yyyy") ?? "—";
    }

    private async Task OnCardClick(MafiaTournamentDto tournament)
    {
        await TournamentClicked.InvokeAsync(tournament);
    }

    private async Task OnCityClick(Cities city)
    {
        // Clicking the city that is already selected sends null, so a second click turns the city
        // filter off.
        Cities? newCity = SelectedCity == city ? null : city;
        await CitySelected.InvokeAsync(newCity);
    }
}
