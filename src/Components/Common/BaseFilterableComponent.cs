/*
 * Keeps a player-statistics filter (player id, organizations, date range, online flag, game
 * statuses) in step with the page's URL query parameters. HandleUrlParameters reads the filter
 * from the URL only when a playerId is present. OnFilterChanged takes a filter tuple from the UI.
 * Both then call the private UpdateUrlParameters, which runs ValidateUrlParameters first, builds
 * the parameter dictionary and merges in any subclass CustomUrlParameters.
 * GetEffectiveGamesStatuses lets query code treat the full set of statuses as no status filter at
 * all.
 */
using CalnoLix.Models;
using CalnoLix.Models.DTOs.PlayerStatistics;
using Microsoft.AspNetCore.Components.WebAssembly.Http;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Extensions.Primitives;
using MudBlazor;
using System.Linq;
using System.Net.Http;

namespace CalnoLix.WebUI.Components.Common;

public class BaseFilterableComponent : BaseViewComponent
{
    /// <summary>
    /// Filled through the out argument of TryGetIntParameter in HandleUrlParameters.
    /// </summary>
    protected int PlayerId;
    /// <summary>
    /// The defaults here and below put no limit on results: all organizations, earliest game date
    /// to today, any online mode (null) and every status.
    /// </summary>
    protected MafiaOrganizations[] OrganizationsFilter = ConstantSQLs.AllOrganizationsList.ToArray();
    protected DateTime DateFromFilter = ConstantSQLs.MinPossibleGameDate;
    protected DateTime DateToFilter = DateTime.Today;
    protected bool? Online = null;
    protected GamesStatus[] GamesStatusFilter = Enum.GetValues<GamesStatus>();

    /// <summary>
    /// Rebuilt from the two date fields on every read, so it always matches their current values.
    /// </summary>
    protected DateRange Range => new(DateFromFilter, DateToFilter);

    /// <summary>
    /// Subclasses return extra keys here. These are merged after the base keys, so a matching key
    /// replaces the base value.
    /// </summary>
    protected virtual Dictionary<string, string>? CustomUrlParameters => null;

    protected override async Task<bool> HandleUrlParameters(Dictionary<string, StringValues> parameters)
    {
        await base.HandleUrlParameters(parameters);

        // When parameters is null or has no playerId, the method returns false and the filter
        // fields keep their values.
        if (parameters != null && parameters.TryGetIntParameter("playerId", out PlayerId))
        {
            OrganizationsFilter = parameters.GetEnumArrayParameter<MafiaOrganizations>("organizationsFilter", ConstantSQLs.AllOrganizationsList.ToArray());
            DateFromFilter = parameters.GetDateTimeParameter("dateFromFilter") ?? ConstantSQLs.MinPossibleGameDate;
            DateToFilter = parameters.GetDateTimeParameter("dateToFilter") ?? DateTime.Today;
            Online = parameters.GetBoolParameter("online");
            var gamesStatusFilter = (parameters.GetEnumArrayParameter<GamesStatus>("gamesStatus", Enum.GetValues<GamesStatus>()));
            // An empty status list falls back to all statuses, so the filter never excludes every
            // game.
            GamesStatusFilter = gamesStatusFilter is not null && gamesStatusFilter.Length > 0 ? gamesStatusFilter : Enum.GetValues<GamesStatus>();

            // Writes the parsed values back so the URL holds the normalized form. For example, a
            // missing dateToFilter appears as today's date.
            UpdateUrlParameters(reset: true);

            return true;
        }

        return false;
    }

    private void UpdateUrlParameters(bool forceLoad = false, bool reset = false)
    {
        ValidateUrlParameters();

        // Dates are written as yyyy-MM-dd and organizations by name. Statuses are written as
        // integer values, so statuses with values 0 and 2 give "0,2".
        var parameters = new Dictionary<string, string>
        {
            { "playerId", PlayerId.ToString() },
            { "organizationsFilter", string.Join(',', OrganizationsFilter.Select(o => o.ToString())) },
            { "dateFromFilter", DateFromFilter.ToString("yyyy-MM-dd") },
            { "dateToFilter", DateToFilter.ToString("yyyy-MM-dd") },
            { "online", Online?.ToString() },
            { "gamesStatus", string.Join(',', GamesStatusFilter.Select(status => ((int)status).ToString())) }
        };

        if (CustomUrlParameters is not null)
        {
            foreach (var kvp in CustomUrlParameters)
            {
                parameters[kvp.Key] = kvp.Value;
            }
        }

        UpdateUrlParameters(parameters, forceLoad, reset);
    }

    protected virtual Task OnFilterChanged((DateRange, bool?, IEnumerable<MafiaOrganizations>, IEnumerable<GamesStatus>) filter)
    {
        // An open start or end of the picked range is replaced by the same defaults the fields
        // start with.
        DateFromFilter = filter.Item1.Start ?? ConstantSQLs.MinPossibleGameDate;
        DateToFilter = filter.Item1.End ?? DateTime.Today;
        Online = filter.Item2;
        OrganizationsFilter = filter.Item3?.ToArray() ?? ConstantSQLs.AllOrganizationsList.ToArray();
        var gamesStatusFilter = filter.Item4?.ToArray();
        GamesStatusFilter = gamesStatusFilter is not null && gamesStatusFilter.Length > 0 ? gamesStatusFilter : Enum.GetValues<GamesStatus>();

        UpdateUrlParameters();

        return Task.CompletedTask;
    }

    /// <summary>
    /// Compares only the array length with the number of enum values. A full-length filter returns
    /// null, so the caller can leave statuses out of the query.
    /// </summary>
    protected GamesStatus[]? GetEffectiveGamesStatuses()
    {
        var totalGamesStatuses = Enum.GetValues<GamesStatus>().Length;

        if (GamesStatusFilter.Length != totalGamesStatuses)
        {
            return GamesStatusFilter;
        }

        return null;
    }

    /// <summary>
    /// Runs only when CheckSubscribed returns false. The date range survives only if it equals the
    /// lifetime or last-year range, otherwise it becomes the lifetime range. Online, organizations
    /// and statuses are reset to their defaults.
    /// </summary>
    private void ValidateUrlParameters()
    {
        if (!CheckSubscribed())
        {
            if (Range != SelectTimePeriodComponent.LifetimeRange && Range != SelectTimePeriodComponent.LastYearRange)
            {
                DateFromFilter = SelectTimePeriodComponent.LifetimeRange.Start ?? ConstantSQLs.MinPossibleGameDate;
                DateToFilter = SelectTimePeriodComponent.LifetimeRange.End ?? DateTime.Today;
            }
            Online = null;
            OrganizationsFilter = ConstantSQLs.AllOrganizationsList.ToArray();
            GamesStatusFilter = Enum.GetValues<GamesStatus>();
        }
    }
}
