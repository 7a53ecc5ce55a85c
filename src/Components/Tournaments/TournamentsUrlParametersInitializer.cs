/*
 * Converts the tournament filter state between the query string and the properties of
 * BaseTournamentsComponent. InitUrlParams reads the known keys and assigns only non-empty values
 * through the component's setters, leaving the defaults otherwise. GetUrlString writes the state
 * back. Both use the same encodings: organizations as one digit per entry, years separated by
 * commas, and booleans as True or False.
 */
using System.Web;

using CalnoLix.Models;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Extensions.Primitives;

namespace CalnoLix.WebUI.Components.Tournaments;

public class TournamentsUrlParametersInitializer
{
  public static void InitUrlParams(BaseTournamentsComponent baseTournamentsComponent, string uriString)
  {
    var uri = new Uri(uriString);
    var queryParams = QueryHelpers.ParseQuery(uri.Query);

    string? nameFilter = null;
    if (queryParams.ContainsKey("TournamentName"))
    {
      // StringValues converts to a single string, and repeated keys are joined with commas.
      nameFilter = queryParams["TournamentName"];
    }

    string? organizationsFilter = null;
    if (queryParams.ContainsKey("Orgs"))
    {
      organizationsFilter = queryParams["Orgs"];
    }

    string? yearsFilter = null;
    if (queryParams.ContainsKey("Years"))
    {
      yearsFilter = queryParams["Years"];
    }

    string? membersCountFrom = null;
    if (queryParams.ContainsKey("MembersCountFrom"))
    {
      membersCountFrom = queryParams["MembersCountFrom"];
    }

    string? membersCountTo = null;
    if (queryParams.ContainsKey("MembersCountTo"))
    {
      membersCountTo = queryParams["MembersCountTo"];
    }

    string? playlistAssigned = null;
    if (queryParams.ContainsKey("WithPlaylist"))
    {
      playlistAssigned = queryParams["WithPlaylist"];
    }

    string? past = null;
    if (queryParams.ContainsKey("Past"))
    {
      past = queryParams["Past"];
    }

    if (!string.IsNullOrEmpty(nameFilter))
      baseTournamentsComponent.NameFilter = nameFilter;
    // Each character is one organization value; for example, Orgs=013 gives organizations 0, 1 and
    // 3.
    if (!string.IsNullOrEmpty(organizationsFilter))
      baseTournamentsComponent.OrganizationsFilter =
        organizationsFilter!.Select(c => (MafiaOrganizations)int.Parse(c.ToString())).ToArray();
    if (!string.IsNullOrEmpty(yearsFilter))
      baseTournamentsComponent.YearsFilter = yearsFilter!.Split(",").Select(int.Parse).ToArray();
    if (!string.IsNullOrEmpty(membersCountFrom))
      baseTournamentsComponent.MembersCountFromFilter = int.Parse(membersCountFrom);
    if (!string.IsNullOrEmpty(membersCountTo))
      baseTournamentsComponent.MembersCountToFilter = int.Parse(membersCountTo);
    // Only the exact text True yields true; any other non-empty value yields false.
    if (!string.IsNullOrEmpty(playlistAssigned))
      baseTournamentsComponent.PlaylistAssigned = playlistAssigned == "True";
    if (!string.IsNullOrEmpty(past))
      baseTournamentsComponent.Past = past == "True";
  }

  public static string GetUrlString(BaseTournamentsComponent baseTournamentsComponent, string defaultUrl)
  {
    var url = defaultUrl;
    if (!string.IsNullOrEmpty(baseTournamentsComponent.NameFilter))
    {
      // The name is the only value that is escaped. It comes first, so the later parameters are
      // appended with &.
      url = url + "?" + "TournamentName=" + Uri.EscapeDataString(baseTournamentsComponent.NameFilter);
    }

    if (url.Contains("?"))
    {
      url += "&";
    }
    else
    {
      url += "?";
    }

    // Orgs and Years are always written, even when empty; for example, Orgs=12&Years=2023.
    url =
      url + "Orgs=" +
      new string(baseTournamentsComponent.OrganizationsFilter.Select(c => ((int)c).ToString()[0]).ToArray());
    url = url + "&Years=" + new string(string.Join(',', baseTournamentsComponent.YearsFilter));
    // Unset nullable filters are left out, so InitUrlParams keeps their defaults when the URL is
    // read back.
    if (baseTournamentsComponent.MembersCountFromFilter != null)
    {
      url = url + $"&MembersCountFrom={baseTournamentsComponent.MembersCountFromFilter.Value}";
    }

    if (baseTournamentsComponent.MembersCountToFilter != null)
    {
      url = url + $"&MembersCountTo={baseTournamentsComponent.MembersCountToFilter.Value}";
    }

    if (baseTournamentsComponent.PlaylistAssigned != null)
    {
      // bool prints as True or False, the form InitUrlParams compares against.
      url = url + $"&WithPlaylist={baseTournamentsComponent.PlaylistAssigned.Value}";
    }

    if (baseTournamentsComponent.Past != null)
    {
      url = url + $"&Past={baseTournamentsComponent.Past.Value}";
    }

    return url;
  }
}
