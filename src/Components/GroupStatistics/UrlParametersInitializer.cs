/*
 * Converts between a page URL's query string and a SelectPlayersGroupSpecificRoleStatisticsQuery
 * in both directions. InitUrlParams starts from a query with an empty name, player list and
 * organization list, then overwrites each field only when its key is present and its value parses,
 * so malformed values are dropped without error. GetUrlString writes back the same keys that
 * InitUrlParams reads, emitting PlayersToCompare and OrganizationsFilter every time and the other
 * keys only when they are set.
 */
using CalnoLix.Models;
using CalnoLix.Models.Queries;
using Microsoft.AspNetCore.WebUtilities;

namespace CalnoLix.WebUI.Components.GroupStatistics
{
    public class UrlParametersInitializer
    {
        public static SelectPlayersGroupSpecificRoleStatisticsQuery InitUrlParams(string uriString)
        {
            var uri = new Uri(uriString);
            var queryParams = QueryHelpers.ParseQuery(uri.Query);

            var query = new SelectPlayersGroupSpecificRoleStatisticsQuery
            {
                Name = string.Empty,
                Players = [],
                OrganizationsFilter = []
            };

            if (queryParams.ContainsKey("Name"))
            {
                // StringValues.ToString joins repeated keys with commas, so "Name=a&Name=b" yields
                // "a,b".
                query.Name = queryParams["Name"].ToString() ?? string.Empty;
            }

            if (queryParams.ContainsKey("Online") && bool.TryParse(queryParams["Online"], out var online))
            {
                query.Online = online;
            }

            if (queryParams.ContainsKey("OrganizationsFilter"))
            {
                var organizationsString = queryParams["OrganizationsFilter"].ToString();
                if (!string.IsNullOrEmpty(organizationsString))
                {
                    // Entries that are not a known organization name are skipped.
                    query.OrganizationsFilter = organizationsString.Split(',')
                        .Where(x => !string.IsNullOrWhiteSpace(x))
                        .Select(x => Enum.TryParse<MafiaOrganizations>(x.Trim(), out var org) ? (MafiaOrganizations?)org : null)
                        .Where(x => x.HasValue)
                        .Select(x => x.Value)
                        .ToArray();
                }
            }

            // DateTime.TryParse uses the current culture, which matters for formats other than the
            // ISO form that GetUrlString writes.
            if (queryParams.ContainsKey("DateFromFilter") && DateTime.TryParse(queryParams["DateFromFilter"], out var dateFrom))
            {
                query.DateFromFilter = dateFrom;
            }

            if (queryParams.ContainsKey("DateToFilter") && DateTime.TryParse(queryParams["DateToFilter"], out var dateTo))
            {
                query.DateToFilter = dateTo;
            }

            if (queryParams.ContainsKey("RoleFilter") && Enum.TryParse<MafiaRolesEnum>(queryParams["RoleFilter"], out var role))
            {
                query.RoleFilter = role;
            }

            if (queryParams.ContainsKey("PlayersToCompare"))
            {
                var playersString = queryParams["PlayersToCompare"].ToString();
                if (!string.IsNullOrEmpty(playersString))
                {
                    // Entries that fail to parse become 0 and are then removed along with
                    // non-positive ids, so "3, x,-2,7" yields [3, 7]; duplicates are kept.
                    query.Players = playersString.Split(',')
                        .Where(x => !string.IsNullOrWhiteSpace(x))
                        .Select(x => int.TryParse(x.Trim(), out var id) ? id : 0)
                        .Where(x => x > 0)
                        .ToList();
                }
            }

            return query;
        }

        public static string GetUrlString(SelectPlayersGroupSpecificRoleStatisticsQuery query, string defaultUrl)
        {
            // PlayersToCompare is written first so that every later key can begin with "&"; an
            // empty list writes an empty value, which InitUrlParams ignores.
            var url = defaultUrl + "?PlayersToCompare=" + string.Join(",", query.Players);

            if (!string.IsNullOrEmpty(query.Name))
            {
                url += "&Name=" + Uri.EscapeDataString(query.Name);
            }

            if (query.Online != null)
            {
                url += $"&Online={query.Online.Value}";
            }

            // Organization names are written unescaped with their enum names, matching what
            // Enum.TryParse reads back; an empty list writes an empty value, which the parser
            // ignores.
            url += "&OrganizationsFilter=" + string.Join(",", query.OrganizationsFilter);

            if (query.DateFromFilter.HasValue)
            {
                // Only the date part is written, so any time of day is lost when the URL is parsed
                // again.
                url += $"&DateFromFilter={query.DateFromFilter.Value:yyyy-MM-dd}";
            }

            if (query.DateToFilter.HasValue)
            {
                url += $"&DateToFilter={query.DateToFilter.Value:yyyy-MM-dd}";
            }

            if (query.RoleFilter.HasValue)
            {
                url += $"&RoleFilter={query.RoleFilter.Value}";
            }

            return url;
        }
    }
}
