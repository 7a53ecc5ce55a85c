/*
 * Reads and writes the video archive's filter state in the page URL, extending the shared games
 * search initializer. InitUrlParams lets the base class apply its parameters first, then sets
 * players, the viewed flag, the tournament and the page on the component. GetUrlString builds the
 * base URL and appends the same keys, so a URL it produces can be read back by InitUrlParams.
 */
using System.Linq;
using CalnoLix.Models.DTOs;
using CalnoLix.WebUI.Components.Common;
using Microsoft.Extensions.Primitives;
using Microsoft.AspNetCore.WebUtilities;

namespace CalnoLix.WebUI.Components.VideoArchive;

public class VideosUrlParametersInitializer : SearchGamesUrlParametersInitializer<BaseVideoArchiveComponent>
{
    public override async Task InitUrlParams(BaseVideoArchiveComponent baseGamesComponent, string uriString)
    {
        var uri = new Uri(uriString);
        var queryParameters = QueryHelpers.ParseQuery(uri.Query);

        await base.InitUrlParams(baseGamesComponent, uriString);

        //PlayersToFilter
        if (queryParameters.ContainsKey("PlayersToFilter"))
        {
            var playersToFilter = queryParameters["PlayersToFilter"];
            var values = playersToFilter.ToString().Split(',');
            // Ids are split on commas and fetched one after another. Entries that are not
            // integers, or that return no player, are skipped without error.
            foreach (var val in values)
            {
                if (int.TryParse(val, out int playerId))
                {
                    var player = await baseGamesComponent.HttpClient.GetMafiaPlayerInfoByPlayerId(playerId);
                    if (player != null)
                        baseGamesComponent.AddPlayerToFilter(player);
                }
            }
        }
        //end PlayersToFilter

        //ViewedFilter
        string? viewedFilter = null;
        if (queryParameters.ContainsKey("ViewedFilter"))
        {
            viewedFilter = queryParameters["ViewedFilter"];
        }
        if (!string.IsNullOrEmpty(viewedFilter))
        {
            // Only the exact text "True" means viewed; any other non-empty value sets false. This
            // matches how GetUrlString formats the flag.
            baseGamesComponent.Viewed = viewedFilter == "True";
        }
        //end ViewedFilter

        //TournamentId
        string? tournamentId = null;
        if (queryParameters.ContainsKey("TournamentId"))
        {
            tournamentId = queryParameters["TournamentId"];
        }
        if (!string.IsNullOrEmpty(tournamentId))
        {
            // int.Parse throws on a non-numeric value, and so does the Page parsing below.
            baseGamesComponent.TournamentId = int.Parse(tournamentId);
        }
        //end TournamentId

        if (queryParameters.ContainsKey("Page"))
        {
            baseGamesComponent.CurrentPage = int.Parse(queryParameters["Page"]);
        }
    }

    public override string GetUrlString(BaseVideoArchiveComponent baseGamesComponent, string defaultUrl)
    {
        var newUrl = base.GetUrlString(baseGamesComponent, defaultUrl);

        //PlayersToFilter
        if (baseGamesComponent.PlayersToFilter.Any())
        {
            // For players 5 and 12 this appends "&PlayersToFilter=5,12", the comma list that
            // InitUrlParams splits.
            newUrl += $"&PlayersToFilter={string.Join(",", baseGamesComponent.PlayersToFilter.Select(x => x.PlayerId))}";
        }
        //end PlayersToFilter

        //ViewedFilter
        if (baseGamesComponent.Viewed != null)
        {
            // A nullable bool prints as "True" or "False"; when it is null the key is omitted, so
            // the filter stays unset on reload.
            newUrl += $"&ViewedFilter={baseGamesComponent.Viewed}";
        }
        //end ViewedFilter

        //TournamentId
        if (baseGamesComponent.TournamentId != null)
        {
            newUrl += $"&TournamentId={baseGamesComponent.TournamentId}";
        }
        //end TournamentId

        newUrl += $"&Page={baseGamesComponent.CurrentPage}";

        // Page is always appended, so every URL built here carries it.
        return newUrl;
    }
}
