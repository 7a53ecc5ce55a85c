/*
 * Extends the player statistics page so that each refresh also loads fifteen top-3 partner lists
 * into the loaded Statistics object. The queries run one after another and the component
 * re-renders after each, so tables fill in gradually. Every query repeats the current Filter
 * values and changes only the two role lists and the two nullable flags. When Statistics is null,
 * no pair query is sent.
 */
using CalnoLix.Models;
using CalnoLix.Models.DTOs.PlayerStatistics;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace CalnoLix.WebUI.Components.Players
{
    public class BasePlayerStatisticsOldComponent : BasePlayerStatisticsComponent
    {
        /// <summary>
        /// Renders the same fixed heading as the base class.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<h3>PlayerStatisticsComponent</h3>");
        }

        /// <summary>
        /// The base call runs first so that Statistics holds the fresh result. If it throws, no
        /// pair lists load. If it returns early while an earlier result is still held, the pair
        /// lists are reloaded into that earlier object.
        /// </summary>
        protected override async Task RefreshStatistics()
        {
            await base.RefreshStatistics();
            await LoadPairsStatistics();
        }

        public async Task LoadPairsStatistics()
        {
            // Matching the arguments against the property names: the two arrays are role lists,
            // empty here for any role; the first flag is true for Win, false for Loose and null
            // for either; the second flag is true for SameTeam, false for DifTeam and null for
            // either; 3 matches the Top3 in each name.
            SelectPlayerPairStatisticsQuery filterTop3 = SelectPlayerPairStatisticsQuery.Create(Filter.PlayerId, [], [], null, null, 3, Filter.MinGamesPlayed, Filter.Online, Filter.OrganizationsFilter, Filter.DateFromFilter, Filter.DateToFilter, Filter.GamesStatusFilter);
            // The pattern copies the reference, so results keep going to this object even if
            // Statistics is replaced during the awaits below.
            if (Statistics is not { } statistics)
            {
                StateHasChanged();
                return;
            }
            // A failing query throws here and leaves this list and every later list with their
            // previous values.
            statistics.Top3Games = await SelectPlayersPairStatistics(filterTop3);
            StateHasChanged();


            SelectPlayerPairStatisticsQuery filterTop3Win = SelectPlayerPairStatisticsQuery.Create(Filter.PlayerId, [], [], true, null, 3, Filter.MinGamesPlayed, Filter.Online, Filter.OrganizationsFilter, Filter.DateFromFilter, Filter.DateToFilter, Filter.GamesStatusFilter);
            statistics.Top3Win = await SelectPlayersPairStatistics(filterTop3Win);
            StateHasChanged();

            SelectPlayerPairStatisticsQuery filterTop3Loose = SelectPlayerPairStatisticsQuery.Create(Filter.PlayerId, [], [], false, null, 3, Filter.MinGamesPlayed, Filter.Online, Filter.OrganizationsFilter, Filter.DateFromFilter, Filter.DateToFilter, Filter.GamesStatusFilter);
            statistics.Top3Loose = await SelectPlayersPairStatistics(filterTop3Loose);
            StateHasChanged();

            SelectPlayerPairStatisticsQuery filterTop3WinSameTeam = SelectPlayerPairStatisticsQuery.Create(Filter.PlayerId, [], [], true, true, 3, Filter.MinGamesPlayed, Filter.Online, Filter.OrganizationsFilter, Filter.DateFromFilter, Filter.DateToFilter, Filter.GamesStatusFilter);
            statistics.Top3WinSameTeam = await SelectPlayersPairStatistics(filterTop3WinSameTeam);
            StateHasChanged();

            SelectPlayerPairStatisticsQuery filterTop3LooseSameTeam = SelectPlayerPairStatisticsQuery.Create(Filter.PlayerId, [], [], false, true, 3, Filter.MinGamesPlayed, Filter.Online, Filter.OrganizationsFilter, Filter.DateFromFilter, Filter.DateToFilter, Filter.GamesStatusFilter);
            statistics.Top3LooseSameTeam = await SelectPlayersPairStatistics(filterTop3LooseSameTeam);
            StateHasChanged();

            SelectPlayerPairStatisticsQuery filterTop3WinDifTeam = SelectPlayerPairStatisticsQuery.Create(Filter.PlayerId, [], [], true, false, 3, Filter.MinGamesPlayed, Filter.Online, Filter.OrganizationsFilter, Filter.DateFromFilter, Filter.DateToFilter, Filter.GamesStatusFilter);
            statistics.Top3WinDifTeam = await SelectPlayersPairStatistics(filterTop3WinDifTeam);
            StateHasChanged();

            SelectPlayerPairStatisticsQuery filterTop3LooseDifTeam = SelectPlayerPairStatisticsQuery.Create(Filter.PlayerId, [], [], false, false, 3, Filter.MinGamesPlayed, Filter.Online, Filter.OrganizationsFilter, Filter.DateFromFilter, Filter.DateToFilter, Filter.GamesStatusFilter);
            statistics.Top3LooseDifTeam = await SelectPlayersPairStatistics(filterTop3LooseDifTeam);
            StateHasChanged();

            // The first role list goes with the first colour in the property name. Red pairs
            // UnKnown with RedRole and Black pairs BlackRole with DonRole, so this query restricts
            // both roles to the red side.
            SelectPlayerPairStatisticsQuery filterTop3RedRedWin = SelectPlayerPairStatisticsQuery.Create(Filter.PlayerId, [MafiaRolesEnum.UnKnown, MafiaRolesEnum.RedRole], [MafiaRolesEnum.UnKnown, MafiaRolesEnum.RedRole], true, null, 3, Filter.MinGamesPlayed, Filter.Online, Filter.OrganizationsFilter, Filter.DateFromFilter, Filter.DateToFilter, Filter.GamesStatusFilter);
            statistics.Top3RedRedWin = await SelectPlayersPairStatistics(filterTop3RedRedWin);
            StateHasChanged();

            SelectPlayerPairStatisticsQuery filterTop3RedRedLoose = SelectPlayerPairStatisticsQuery.Create(Filter.PlayerId, [MafiaRolesEnum.UnKnown, MafiaRolesEnum.RedRole], [MafiaRolesEnum.UnKnown, MafiaRolesEnum.RedRole], false, null, 3, Filter.MinGamesPlayed, Filter.Online, Filter.OrganizationsFilter, Filter.DateFromFilter, Filter.DateToFilter, Filter.GamesStatusFilter);
            statistics.Top3RedRedLoose = await SelectPlayersPairStatistics(filterTop3RedRedLoose);
            StateHasChanged();

            // First list red-side roles, second list black-side roles; only the win flag differs
            // from the next query.
            SelectPlayerPairStatisticsQuery filterTop3RedBlackWin = SelectPlayerPairStatisticsQuery.Create(Filter.PlayerId, [MafiaRolesEnum.UnKnown, MafiaRolesEnum.RedRole], [MafiaRolesEnum.BlackRole, MafiaRolesEnum.DonRole], true, null, 3, Filter.MinGamesPlayed, Filter.Online, Filter.OrganizationsFilter, Filter.DateFromFilter, Filter.DateToFilter, Filter.GamesStatusFilter);
            statistics.Top3RedBlackWin = await SelectPlayersPairStatistics(filterTop3RedBlackWin);
            StateHasChanged();

            SelectPlayerPairStatisticsQuery filterTop3RedBlackLoose = SelectPlayerPairStatisticsQuery.Create(Filter.PlayerId, [MafiaRolesEnum.UnKnown, MafiaRolesEnum.RedRole], [MafiaRolesEnum.BlackRole, MafiaRolesEnum.DonRole], false, null, 3, Filter.MinGamesPlayed, Filter.Online, Filter.OrganizationsFilter, Filter.DateFromFilter, Filter.DateToFilter, Filter.GamesStatusFilter);
            statistics.Top3RedBlackLoose = await SelectPlayersPairStatistics(filterTop3RedBlackLoose);
            StateHasChanged();

            // Both role lists hold black-side roles.
            SelectPlayerPairStatisticsQuery filterTop3BlackBlackWin = SelectPlayerPairStatisticsQuery.Create(Filter.PlayerId, [MafiaRolesEnum.BlackRole, MafiaRolesEnum.DonRole], [MafiaRolesEnum.BlackRole, MafiaRolesEnum.DonRole], true, null, 3, Filter.MinGamesPlayed, Filter.Online, Filter.OrganizationsFilter, Filter.DateFromFilter, Filter.DateToFilter, Filter.GamesStatusFilter);
            statistics.Top3BlackBlackWin = await SelectPlayersPairStatistics(filterTop3BlackBlackWin);
            StateHasChanged();

            SelectPlayerPairStatisticsQuery filterTop3BlackBlackLoose = SelectPlayerPairStatisticsQuery.Create(Filter.PlayerId, [MafiaRolesEnum.BlackRole, MafiaRolesEnum.DonRole], [MafiaRolesEnum.BlackRole, MafiaRolesEnum.DonRole], false, null, 3, Filter.MinGamesPlayed, Filter.Online, Filter.OrganizationsFilter, Filter.DateFromFilter, Filter.DateToFilter, Filter.GamesStatusFilter);
            statistics.Top3BlackBlackLoose = await SelectPlayersPairStatistics(filterTop3BlackBlackLoose);
            StateHasChanged();

            // The reverse of the RedBlack pair: black-side roles first, red-side roles second.
            SelectPlayerPairStatisticsQuery filterTop3BlackRedWin = SelectPlayerPairStatisticsQuery.Create(Filter.PlayerId, [MafiaRolesEnum.BlackRole, MafiaRolesEnum.DonRole], [MafiaRolesEnum.UnKnown, MafiaRolesEnum.RedRole], true, null, 3, Filter.MinGamesPlayed, Filter.Online, Filter.OrganizationsFilter, Filter.DateFromFilter, Filter.DateToFilter, Filter.GamesStatusFilter);
            statistics.Top3BlackRedWin = await SelectPlayersPairStatistics(filterTop3BlackRedWin);
            StateHasChanged();

            SelectPlayerPairStatisticsQuery filterTop3BlackRedLoose = SelectPlayerPairStatisticsQuery.Create(Filter.PlayerId, [MafiaRolesEnum.BlackRole, MafiaRolesEnum.DonRole], [MafiaRolesEnum.UnKnown, MafiaRolesEnum.RedRole], false, null, 3, Filter.MinGamesPlayed, Filter.Online, Filter.OrganizationsFilter, Filter.DateFromFilter, Filter.DateToFilter, Filter.GamesStatusFilter);
            statistics.Top3BlackRedLoose = await SelectPlayersPairStatistics(filterTop3BlackRedLoose);


            // The final query gets its render here, after the last assignment.
            StateHasChanged();
        }
    }
}
