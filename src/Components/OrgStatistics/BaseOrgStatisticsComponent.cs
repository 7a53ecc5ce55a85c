/*
 * Restores an organization list and a date range from the page query string, loads statistics for
 * them from an API, and turns the result into arrays for donut and bar charts. On init it reads
 * the query, waits for auth headers, and loads at once only if some organizations were chosen.
 * LoadOrgStatistics writes the current filters back into the address, posts them, stores the
 * returned DTO and ranks cities and countries by game count to give each a palette color. The
 * donut helpers sort by descending Data, so labels, values and colors at the same index describe
 * the same item.
 */
using System.Net.Http.Json;
using CalnoLix.Models;
using CalnoLix.WebUI.Components.Common;
using Microsoft.AspNetCore.Components;
using MudBlazor;
using CalnoLix.WebUI.Pages;
using MudBlazor.Utilities;
using Microsoft.AspNetCore.WebUtilities;
using CalnoLix.Utils;
using CalnoLix.Models.DTOs.PlayerStatistics;
using CalnoLix.Models.DTOs.Base;
using CalnoLix.WebUI.Components.PlayerStatistics.New;

namespace CalnoLix.WebUI.Components.OrgStatistics;

public class BaseOrgStatisticsComponent : BaseViewComponent
{
    private const string DefaultOrgStatisticsBarColor = "#00E396";

    public bool Loading { get; set; } = false;
    public IEnumerable<MafiaOrganizations> OrganizationsFilter { get; set; }
    public DateRange DateFilterRange { get; set; }
    public MafiaOrgStatisticsDto OrgStatistics { get; set; }

    /// <summary>
    /// Filled only by LoadOrgStatistics: entries ranked by descending Data get palette color i
    /// modulo the palette size, so with five palette colors the sixth-ranked city reuses the first
    /// color.
    /// </summary>
    protected Dictionary<Cities, string> ColorsByCities { get; set; }
    protected Dictionary<Countries, string> ColorsByCountries { get; set; }

    protected string OrgStatisticsBarColor => DefaultOrgStatisticsBarColor;

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();

        // Query keys are the property names, so they match what LoadOrgStatistics writes into the
        // address.
        var uri = new Uri(NavManager.Uri);
        var parameters = QueryHelpers.ParseQuery(uri.Query);

        if (parameters.ContainsKey(nameof(OrganizationsFilter)))
        {
            // Each comma-separated name must exactly match a MafiaOrganizations member; other
            // entries are skipped.
            OrganizationsFilter = parameters[nameof(OrganizationsFilter)].ToString().Split(',').Where(x => Enum.TryParse<MafiaOrganizations>(x, out _)).Select(x => Enum.Parse<MafiaOrganizations>(x));
        }

        if (parameters.ContainsKey(nameof(DateRange)))
        {
            // Expects "start,end"; each part goes through DateTime.Parse and only the first two
            // entries are used.
            var range = parameters[nameof(DateRange)].ToString().Split(',').Select(DateTime.Parse).ToArray();
            DateFilterRange = new DateRange ()
            {
                Start = range[0],
                End = range[1]
            };
        }

        // The API call in LoadOrgStatistics is made only after the auth headers are ready.
        await WaitForAuthHeadersAsync();
        if ( OrganizationsFilter.Any())
            await LoadOrgStatistics();
    }


    public async Task LoadOrgStatistics()
    {
        // Clearing the old result and rendering before the request lets the page show its loading
        // state at once.
        OrgStatistics = null;
        Loading = true;
        StateHasChanged();
        try
        {

            // This early return still passes through the finally block, so Loading is reset.
            if (!OrganizationsFilter.Any())
            {
                Snackbar.Add("Не выбрана организация.", Severity.Error);
                OrgStatistics = null;
                return;
            }
            try
            {
                // Same key names and comma-joined format that OnInitializedAsync parses, so
                // reloading this address restores the filters.
                var url = "/orgStatistics" +
                              $"?{nameof(OrganizationsFilter)}=" +
                              $"{string.Join<MafiaOrganizations>(",", OrganizationsFilter)}";

                // Dates are written as yyyy-MM-dd, without the time part.
                url += $"&{nameof(DateRange)}={DateFilterRange.Start:yyyy-MM-dd},{DateFilterRange.End:yyyy-MM-dd}";
                NavManager.NavigateTo(url);

                var response = await HttpClient.PostAsJsonAsync("/api/get_org_statistics_by_filter",
                    new GetMafiaOrgStatisticsFilter()
                    {
                        Organizations = [.. OrganizationsFilter],
                        DateFrom = DateFilterRange.Start,
                        DateTo = DateFilterRange.End,
                    });
                // On a non-success status the reason phrase and response body are shown and
                // OrgStatistics stays null.
                if (!response.IsSuccessStatusCode)
                {
                    var error = await response.Content.ReadAsStringAsync();
                    Snackbar.Add(
                        "Ошибка при загрузке статистики организации. " + response.ReasonPhrase + ". " +
                        error, Severity.Error);
                    return;
                }

                OrgStatistics = await response.Content.ReadFromJsonAsync<MafiaOrgStatisticsDto>();

                // Both color maps are rebuilt only when city data exists, so a result with no
                // cities keeps the earlier maps.
                if (OrgStatistics is not null && OrgStatistics.GamesByCities.Any())
                {
                    ColorsByCities = OrgStatistics.GamesByCities.OrderByDescending(v => v.Data)
                                                                .Select((x, i) => new {x.City, Color = SupportedDonutColors.Colors[i % SupportedDonutColors.Colors.Count]})
                                                                .ToDictionary(x => x.City, x => x.Color);

                    ColorsByCountries = OrgStatistics.GamesByCountries.OrderByDescending(v => v.Data)
                                                                      .Select((x, i) => new { x.Country, Color = SupportedDonutColors.Colors[i % SupportedDonutColors.Colors.Count] })
                                                                      .ToDictionary(x => x.Country, x => x.Color);
                }
                StateHasChanged();

            }
            catch (Exception e)
            {
                // Network and deserialization errors land here and are shown as a snackbar
                // message.
                Snackbar.Add(
                    "Ошибка при загрузке статистики организации. " + e.Message, Severity.Error);
            }
        }
        finally
        {
            // Runs after success, an early return or a caught error alike.
            Loading = false;
            StateHasChanged();
        }
    }


    /// <summary>
    /// Labels, values and colors all sort by descending Data, so a chart can pair them by index.
    /// </summary>
    protected string[] SelectCountryLabels(IEnumerable<DataByCountryDto> items)
    {
        return [.. items.OrderByDescending(v => v.Data).Select(v => v.Country.ToString())];
    }
    protected double[] SelectCountryValues(IEnumerable<DataByCountryDto> items)
    {
        return [.. items.OrderByDescending(v => v.Data).Select(v => Convert.ToDouble(v.Data))];
    }
    protected string[] SelectCountryColors(IEnumerable<DataByCountryDto> items)
    {
        // A country missing from ColorsByCountries gets the palette color for its position in this
        // list, for example index 7 with five colors gives color 2.
        return [.. items.OrderByDescending(v => v.Data)
                                                    .ToList()
                                                    .Select((item, index) => ColorsByCountries.TryGetValue(item.Country, out var color)
                                                        ? color
                                                        : SupportedDonutColors.Colors[index % SupportedDonutColors.Colors.Count])];
    }

    protected string[] SelectCityLabels(IEnumerable<DataByCityDto<int>> items)
    {
        return [.. items.OrderByDescending(v => v.Data).Select(v => v.City.ToString())];
    }
    protected double[] SelectCityValues(IEnumerable<DataByCityDto<int>> items)
    {
        return [.. items.OrderByDescending(v => v.Data).Select(v => Convert.ToDouble(v.Data))];
    }
    protected string[] SelectCityColors(IEnumerable<DataByCityDto<int>> items)
    {
        // Uses the colors from the last load first, so a city keeps the same color across charts
        // built from different lists.
        return [.. items.OrderByDescending(v => v.Data)
                                                    .ToList()
                                                    .Select((item, index) => ColorsByCities.TryGetValue(item.City, out var color)
                                                        ? color
                                                        : SupportedDonutColors.Colors[index % SupportedDonutColors.Colors.Count])];
    }

    /// <summary>
    /// Bar helpers keep the input order and do no sorting.
    /// </summary>
    protected string[] SelectBarCategories(IEnumerable<TwoValuesDto<string, int>> items) =>
        [.. items.Select(v => v.Item1)];

    protected double[] SelectBarValues(IEnumerable<TwoValuesDto<string, int>> items) =>
        [.. items.Select(v => Convert.ToDouble(v.Item2))];

    /// <summary>
    /// Sums every Item2 as double, giving the total of the bar chart.
    /// </summary>
    protected double SelectBarTotal(IEnumerable<TwoValuesDto<string, int>> items) =>
        items.Sum(v => Convert.ToDouble(v.Item2));

    /// <summary>
    /// Link to player statistics with the current organization and date filters and the role
    /// statistics tab, built with a fixed "&lt;0&gt;" first argument.
    /// </summary>
    protected string PlayerStatisticsUrlTemplate
        => PageRoutes.BuildPlayerGeneralStatisticsUrl("<0>", OrganizationsFilter, DateFilterRange.Start, DateFilterRange.End, default, PlayerStatisticsTab.RoleStatistics, null);




}
