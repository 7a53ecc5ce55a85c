/*
 * Moves game search filters between a page's query string and a BaseSearchGamesComponent.
 * InitUrlParams reads parameters from an absolute URI and writes them onto the component, and
 * GetUrlString builds a query string from the component's current values. Only parameters that
 * appear in the query overwrite component state, so values missing from the URL keep what the
 * component already held. Both methods are virtual, so a derived initializer can extend them for
 * its own component type.
 */
using Microsoft.AspNetCore.WebUtilities;
using MudBlazor;

namespace CalnoLix.WebUI.Components.Common;

/// <summary>
/// Non-generic form fixed to the base component type; it adds nothing of its own.
/// </summary>
public class SearchGamesUrlParametersInitializer :
    SearchGamesUrlParametersInitializer<BaseSearchGamesComponent>
{
    
}

public class SearchGamesUrlParametersInitializer<T>
    where T : BaseSearchGamesComponent
{
    public virtual Task InitUrlParams(T baseGamesComponent, string uriString)
    {
        // Requires an absolute URI; for a relative string the Uri constructor throws.
        var uri = new Uri(uriString);
        var query = uri.Query;
        var queryParameters = QueryHelpers.ParseQuery(query);

        string? onlineFilterParam = null;
        string? withVideoFilterParam = null;
        if (queryParameters.ContainsKey("OnlineFilter"))
        {
            onlineFilterParam = queryParameters["OnlineFilter"];
        }

        if (queryParameters.ContainsKey("WithVideo"))
        {
            withVideoFilterParam = queryParameters["WithVideo"];
        }

        if (queryParameters.ContainsKey("OrganizationsFilter"))
        {
            // Names that are not organizations are skipped. The DateTime.Parse and int.Parse calls
            // below throw on malformed values, unlike the TryParse helpers in UrlParametersExtensions.
            baseGamesComponent.OrganizationsFilter = queryParameters["OrganizationsFilter"]
                .ToString().Split(',', StringSplitOptions.RemoveEmptyEntries).Where(x => Enum.TryParse<CalnoLix.Models.MafiaOrganizations>(x, out _)).Select(x => Enum.Parse<CalnoLix.Models.MafiaOrganizations>(x));
        }

        if (!string.IsNullOrEmpty(queryParameters.GetValueOrDefault("DateFromFilter")))
        {
            // Only the start is replaced and the end is kept from the current range, so the
            // DateToFilter step below, which runs later, reads this new start.
            baseGamesComponent.FilterRange = new DateRange(DateTime.Parse(queryParameters["DateFromFilter"]), baseGamesComponent.FilterRange.End);
        }
        
        if (!string.IsNullOrEmpty(queryParameters.GetValueOrDefault("DateToFilter")))
        {
            baseGamesComponent.FilterRange = new DateRange(baseGamesComponent.FilterRange.Start, DateTime.Parse(queryParameters["DateToFilter"]));
        }

        if (queryParameters.ContainsKey("RatingFilter"))
        {
            baseGamesComponent.RatingFilter = int.Parse(queryParameters["RatingFilter"]);
        }

        if (queryParameters.ContainsKey("RefereeFilter"))
        {
            baseGamesComponent.RefereeFilter = int.Parse(queryParameters["RefereeFilter"]);
        }

        if (!string.IsNullOrEmpty(onlineFilterParam))
        {
            // Only the exact text True enables the filter; any other non-empty value, such as
            // lowercase true, sets it to false.
            baseGamesComponent.OnlineFilter = onlineFilterParam == "True";
        }

        if (!string.IsNullOrEmpty(withVideoFilterParam))
        {
            baseGamesComponent.WithVideoFilter = withVideoFilterParam == "True";
        }

        return Task.CompletedTask;
    }

    public virtual string GetUrlString(T baseGamesComponent, string defaultUrl)
    {
        var url = defaultUrl;
        if (baseGamesComponent.OnlineFilter != null)
        {
            if (url == defaultUrl)
            {
                url += "?";
            }
            else
            {
                url += "&";
            }
            // The bool is written as True or False, which matches the exact comparison
            // InitUrlParams makes when it reads the value back.
            url += $"OnlineFilter={baseGamesComponent.OnlineFilter.Value}";
        }
        if (url == defaultUrl)
        {
            url += "?";
        }
        else
        {
            url += "&";
        }
        if (baseGamesComponent.RefereeFilter != null)
        {
            url += $"RefereeFilter={baseGamesComponent.RefereeFilter.Value}";
        }
        // Organizations, both dates (as yyyy-MM-dd) and the rating are always written, while
        // WithVideo is added only when it is true.
        url += $"&OrganizationsFilter={string.Join(",", baseGamesComponent.OrganizationsFilter)}";
        url += $"&DateFromFilter={baseGamesComponent.FilterRange.Start:yyyy-MM-dd}";
        url += $"&DateToFilter={baseGamesComponent.FilterRange.End:yyyy-MM-dd}";
        url += $"&RatingFilter={baseGamesComponent.RatingFilter}";
        if (baseGamesComponent.WithVideoFilter)
        {
            url += $"&WithVideo={baseGamesComponent.WithVideoFilter}";
        }

        return url;
    }
}
