/*
 * Reads up to three per-player game filters from a games page URL and writes them back, so the
 * filter list in BaseGamesComponent.Filters can be restored from a link and turned into one.
 * InitUrlParams lets the base initializer handle its own parameters first, then parses the PlayerN
 * parameters for N = 1 to 3, looks each player up through the component's HttpClient and appends
 * one PlayerFilterDto per player found. GetUrlString does the reverse, appending each filter in
 * list order after the base URL, and both methods rely on the same value spellings.
 */
using CalnoLix.Models;
using CalnoLix.Models.Queries;
using CalnoLix.WebUI.Components.Common;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Extensions.Primitives;
using System.Globalization;

namespace CalnoLix.WebUI.Components.Games;

public class GamesUrlParametersInitializer : SearchGamesUrlParametersInitializer<BaseGamesComponent>
{
    /// <summary>
    /// Fills baseGamesComponent.Filters from the query string of uriString, which must be absolute
    /// because new Uri throws on a relative string; this method only appends to Filters, so running
    /// it twice on one component adds the filters again.
    /// </summary>
    public async override Task InitUrlParams(BaseGamesComponent baseGamesComponent, string uriString)
    {
        Uri uri = new Uri(uriString);
        // Parsed once up front and every lookup below reads from it; a repeated key such as
        // Player1Slots=1&Player1Slots=2 comes back as one StringValues holding both entries.
        var queryParameters = QueryHelpers.ParseQuery(uri.Query);

        // Base parameters are handled before any player filter is added, so they are set even when
        // every player lookup below returns null.
        await base.InitUrlParams(baseGamesComponent, uriString);

        // An Id that is missing or not an integer leaves Player1Id null, and the whole Player1
        // block below is then skipped even if its other parameters are present.
        int? Player1Id = null;
        if (queryParameters.ContainsKey("Player1Id"))
        {
            StringValues Player1IdStr = queryParameters["Player1Id"];
            if(int.TryParse(Player1IdStr.ToString(), out int p1Id))
            {
                Player1Id = p1Id;
            }
        }
        
        // Kept as raw text; the format is only checked when the filter is built, for example
        // Player1Slots=3,7.
        string? Player1Roles = null;
        if (queryParameters.ContainsKey("Player1Roles"))
        {
            StringValues player1RolesStr = queryParameters["Player1Roles"];
            Player1Roles = player1RolesStr;
        }

        string? Player1Slots = null;
        if (queryParameters.ContainsKey("Player1Slots"))
        {
            StringValues player1SlotsStr = queryParameters["Player1Slots"];
            Player1Slots = player1SlotsStr;
        }

        // Empty or missing means no first-blood filter; only the exact text True gives true.
        string? Player1FirstBlood = null;
        if (queryParameters.ContainsKey("Player1FirstBlood"))
        {
            StringValues player1FirstBloodStr = queryParameters["Player1FirstBlood"];
            Player1FirstBlood = player1FirstBloodStr;
        }

        // Unlike FirstBlood, an empty Player1Win= is not treated as missing and reaches the filter
        // as false.
        string? Player1Win = null;
        if (queryParameters.ContainsKey("Player1Win"))
        {
            StringValues player1WinStr = queryParameters["Player1Win"];
            Player1Win = player1WinStr;
        }


        string? Player1AddPointsIsGreater = null;
        if (queryParameters.ContainsKey("Player1AddPointsIsGreater"))
        {
            StringValues player1AddPointsIsGreaterStr = queryParameters["Player1AddPointsIsGreater"];
            Player1AddPointsIsGreater = player1AddPointsIsGreaterStr;
        }

        string? Player1AddPoints = null;
        if (queryParameters.ContainsKey("Player1AddPoints"))
        {
            StringValues player1AddPointsStr = queryParameters["Player1AddPoints"];
            Player1AddPoints = player1AddPointsStr;
        }



        int? Player2Id = null;
        if (queryParameters.ContainsKey("Player2Id"))
        {
            StringValues Player2IdStr = queryParameters["Player2Id"];
            if (int.TryParse(Player2IdStr.ToString(), out int p2Id))
            {
                Player2Id = p2Id;
            }
        }

        string? Player2Roles = null;
        if (queryParameters.ContainsKey("Player2Roles"))
        {
            StringValues player2RolesStr = queryParameters["Player2Roles"];
            Player2Roles = player2RolesStr;
        }

        string? Player2Slots = null;
        if (queryParameters.ContainsKey("Player2Slots"))
        {
            StringValues player2SlotsStr = queryParameters["Player2Slots"];
            Player2Slots = player2SlotsStr;
        }

        string? Player2FirstBlood = null;
        if (queryParameters.ContainsKey("Player2FirstBlood"))
        {
            StringValues player2FirstBloodStr = queryParameters["Player2FirstBlood"];
            Player2FirstBlood = player2FirstBloodStr;
        }

        string? Player2Win = null;
        if (queryParameters.ContainsKey("Player2Win"))
        {
            StringValues player2WinStr = queryParameters["Player2Win"];
            Player2Win = player2WinStr;
        }
       
        string? Player2AddPointsIsGreater = null;
        if (queryParameters.ContainsKey("Player2AddPointsIsGreater"))
        {
            StringValues player2AddPointsIsGreaterStr = queryParameters["Player2AddPointsIsGreater"];
            Player2AddPointsIsGreater = player2AddPointsIsGreaterStr;
        }
       
        string? Player2AddPoints = null;
        if (queryParameters.ContainsKey("Player2AddPoints"))
        {
            StringValues player2AddPointsStr = queryParameters["Player2AddPoints"];
            Player2AddPoints = player2AddPointsStr;
        }




        int? Player3Id = null;
        if (queryParameters.ContainsKey("Player3Id"))
        {
            StringValues Player3IdStr = queryParameters["Player3Id"];
            if (int.TryParse(Player3IdStr.ToString(), out int p3Id))
            {
                Player3Id = p3Id;
            }
        }

        string? Player3Roles = null;
        if (queryParameters.ContainsKey("Player3Roles"))
        {
            StringValues player3RolesStr = queryParameters["Player3Roles"];
            Player3Roles = player3RolesStr;
        }

        string? Player3Slots = null;
        if (queryParameters.ContainsKey("Player3Slots"))
        {
            StringValues player3SlotsStr = queryParameters["Player3Slots"];
            Player3Slots = player3SlotsStr;
        }

        string? Player3FirstBlood = null;
        if (queryParameters.ContainsKey("Player3FirstBlood"))
        {
            StringValues player3FirstBloodStr = queryParameters["Player3FirstBlood"];
            Player3FirstBlood = player3FirstBloodStr;
        }

        string? Player3Win = null;
        if (queryParameters.ContainsKey("Player3Win"))
        {
            StringValues player3WinStr = queryParameters["Player3Win"];
            Player3Win = player3WinStr;
        }
        
        string? Player3AddPointsIsGreater = null;
        if (queryParameters.ContainsKey("Player3AddPointsIsGreater"))
        {
            StringValues player3AddPointsIsGreaterStr = queryParameters["Player3AddPointsIsGreater"];
            Player3AddPointsIsGreater = player3AddPointsIsGreaterStr;
        }
       
        string? Player3AddPoints = null;
        if (queryParameters.ContainsKey("Player3AddPoints"))
        {
            StringValues player3AddPointsStr = queryParameters["Player3AddPoints"];
            Player3AddPoints = player3AddPointsStr;
        }
        
        // Shared by the three player blocks; each block sets it in its own switch before using it,
        // so a value never carries over from one player to the next.
        AddPointsFilterEnum? addPointsGreaterValue;


        if (Player1Id != null)
        {
            // A missing or empty role list means all four roles 0 to 3; each character is one role
            // digit, so "02" selects roles 0 and 2.
            if (string.IsNullOrEmpty(Player1Roles))
            {
                Player1Roles = "0123";
            }

            // Case-sensitive match on the enum names written by GetUrlString; "less" or an absent
            // parameter gives null, which GetUrlString treats as no points comparison and then
            // omits AddPoints.
            switch (Player1AddPointsIsGreater)
            {
                case "GreaterOrEqual":
                    addPointsGreaterValue = AddPointsFilterEnum.GreaterOrEqual;
                    break;
                case "Less":
                    addPointsGreaterValue = AddPointsFilterEnum.Less;
                    break;
                case "High":
                    addPointsGreaterValue = AddPointsFilterEnum.High;
                    break;
                default:
                    addPointsGreaterValue = null;
                    break;
            }


            // When the lookup returns null no filter is added and later players move up, so a
            // found Player2 becomes the first entry and is written back as Player1 by
            // GetUrlString.
            var playerInfo1 = await baseGamesComponent.HttpClient.GetMafiaPlayerInfoByPlayerId(Player1Id.Value);
            if (playerInfo1 is not null)
            {
                // Each role character goes through int.Parse, so a non-digit throws
                // FormatException; Slots "3,7" becomes [3, 7]; AddPoints uses the invariant
                // culture, so "1.5" is 1.5 and a missing value is 0; WinFilter is null only when
                // the parameter is absent.
                baseGamesComponent.Filters.Add(new PlayerFilterDto
                {
                    PlayerInfo = playerInfo1,
                    Roles = Player1Roles.Select(c => (MafiaRolesEnum)int.Parse(c.ToString())).ToArray(),
                    Slots = string.IsNullOrEmpty(Player1Slots) ? Array.Empty<int>() : Player1Slots.Split(',').Select(int.Parse).ToArray(),
                    FirstBloodFilter = string.IsNullOrEmpty(Player1FirstBlood) ? null : Player1FirstBlood == "True",
                    AddPointsFilterIsGreater = addPointsGreaterValue,
                    AddPointsFilter = decimal.Parse(Player1AddPoints ?? "0", CultureInfo.InvariantCulture),
                    WinFilter = Player1Win != null ? Player1Win == "True" : null
                });
            }
        }




        if (Player2Id != null)
        {
            if (string.IsNullOrEmpty(Player2Roles))
            {
                Player2Roles = "0123";
            }

            switch (Player2AddPointsIsGreater)
            {
                case "GreaterOrEqual":
                    addPointsGreaterValue = AddPointsFilterEnum.GreaterOrEqual;
                    break;
                case "Less":
                    addPointsGreaterValue = AddPointsFilterEnum.Less;
                    break;
                case "High":
                    addPointsGreaterValue = AddPointsFilterEnum.High;
                    break;
                default:
                    addPointsGreaterValue = null;
                    break;
            }


            var playerInfo2 = await baseGamesComponent.HttpClient.GetMafiaPlayerInfoByPlayerId(Player2Id.Value);
            if (playerInfo2 is not null)
            {
                baseGamesComponent.Filters.Add(new PlayerFilterDto
                {
                    PlayerInfo = playerInfo2,
                    Roles = Player2Roles.Select(c => (MafiaRolesEnum)int.Parse(c.ToString())).ToArray(),
                    Slots = string.IsNullOrEmpty(Player2Slots) ? Array.Empty<int>() : Player2Slots.Split(',').Select(int.Parse).ToArray(),
                    FirstBloodFilter = string.IsNullOrEmpty(Player2FirstBlood) ? null : Player2FirstBlood == "True",
                    AddPointsFilterIsGreater = addPointsGreaterValue,
                    AddPointsFilter = decimal.Parse(Player2AddPoints ?? "0", CultureInfo.InvariantCulture),
                    WinFilter = Player2Win != null ? Player2Win == "True" : null
                });
            }
        }



        if (Player3Id != null)
        {
            if (string.IsNullOrEmpty(Player3Roles))
            {
                Player3Roles = "0123";
            }
            
            switch (Player3AddPointsIsGreater)
            {
                case "GreaterOrEqual":
                    addPointsGreaterValue = AddPointsFilterEnum.GreaterOrEqual;
                    break;
                case "Less":
                    addPointsGreaterValue = AddPointsFilterEnum.Less;
                    break;
                case "High":
                    addPointsGreaterValue = AddPointsFilterEnum.High;
                    break;
                default:
                    addPointsGreaterValue = null;
                    break;
            }

            var playerInfo3 = await baseGamesComponent.HttpClient.GetMafiaPlayerInfoByPlayerId(Player3Id.Value);
            if (playerInfo3 is not null)
            {
                baseGamesComponent.Filters.Add(new PlayerFilterDto
                {
                    PlayerInfo = playerInfo3,
                    Roles = Player3Roles.Select(c => (MafiaRolesEnum)int.Parse(c.ToString())).ToArray(),
                    Slots = string.IsNullOrEmpty(Player3Slots) ? Array.Empty<int>() : Player3Slots.Split(',').Select(int.Parse).ToArray(),
                    FirstBloodFilter = string.IsNullOrEmpty(Player3FirstBlood) ? null : Player3FirstBlood == "True",
                    AddPointsFilterIsGreater = addPointsGreaterValue,
                    AddPointsFilter = decimal.Parse(Player3AddPoints ?? "0", CultureInfo.InvariantCulture),
                    WinFilter = Player3Win != null ? Player3Win == "True" : null
                });
            }
        }
    } 

    /// <summary>
    /// Starts from the base result for defaultUrl and appends one group of PlayerN parameters per
    /// filter, numbering by position in Filters from 1, including any filters past the third.
    /// </summary>
    public override string GetUrlString(BaseGamesComponent baseGamesComponent, string defaultUrl)
    {
        string urlString = base.GetUrlString(baseGamesComponent, defaultUrl);

        for (int i = 0; i < baseGamesComponent.Filters.Count; i++)
        {
            var rolesInt = baseGamesComponent.Filters[i].Roles;
            var slots = baseGamesComponent.Filters[i].Slots;

            // Each group begins with & because it follows parameters already in the base string.
            urlString += $"&";
            // Id and Roles are always written; each role becomes the first character of its
            // number, so roles [0, 2] give Player1Roles=02, the one-digit-per-role form
            // InitUrlParams parses.
            urlString += $"Player{i + 1}Id={baseGamesComponent.Filters[i].PlayerInfo.PlayerId}&Player{i + 1}Roles={new string(rolesInt.Select( c => ((int)c).ToString()[0]).ToArray())}";

            // An empty slot list is left out, which InitUrlParams reads back as an empty array.
            if (slots.Length > 0)
            {
                urlString += $"&Player{i + 1}Slots={string.Join(",", slots)}";
            }

            var firstBloodValue = baseGamesComponent.Filters[i].FirstBloodFilter;
            if(firstBloodValue != null)
            {
                // bool formats as True or False, the capitalised spelling InitUrlParams compares
                // against.
                urlString += $"&Player{i + 1}FirstBlood={firstBloodValue.Value}";
            }


            var winValue = baseGamesComponent.Filters[i].WinFilter;
            if (winValue != null)
            {
                urlString += $"&Player{i + 1}Win={winValue.Value}";
            }

            var addPointsIsGreaterValue = baseGamesComponent.Filters[i].AddPointsFilterIsGreater;
            // AddPoints is written only together with a comparison, so without one the points
            // value is dropped and reads back as 0; the enum formats as its name such as
            // GreaterOrEqual, and the invariant culture keeps 1.5 as 1.5 in any UI culture.
            if (addPointsIsGreaterValue != null)
            {
                urlString += $"&Player{i + 1}AddPointsIsGreater={addPointsIsGreaterValue.Value}&Player{i + 1}AddPoints={baseGamesComponent.Filters[i].AddPointsFilter.ToString(CultureInfo.InvariantCulture)}";
            }
        }

        return urlString;
    }
}
