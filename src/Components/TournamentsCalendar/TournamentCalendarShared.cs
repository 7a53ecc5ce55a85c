/*
 * Shared filter rules for the tournament calendar: region matching, the region list sent to the
 * server, and participant-count bounds. A city whose region maps to Unknown matches only when
 * every visible region is selected. ExpandRegionsForServerFilter adds Unknown to the request in
 * that same case, so server results agree with MatchesRegionFilter. Participant modes split at
 * MiniTournamentMembersUpperBound: Mini means fewer than 20 members and TwentyPlus means 20 or
 * more.
 */
using CalnoLix.Utils;
using CalnoLix.Models;

namespace CalnoLix.WebUI.Components.TournamentsCalendar;

public class TournamentCalendarExtendedFiltersResult
{
    public CalnoLix.WebUI.Components.TournamentsNew.TournamentsTimeMode TimeMode { get; set; }
    public CalnoLix.WebUI.Components.TournamentsNew.FutureRangePreset FutureRange { get; set; }
    public HashSet<int> SelectedYears { get; set; }
    public CalnoLix.WebUI.Components.TournamentsNew.VideoFilter Video { get; set; }
}

public static partial class TournamentCalendarShared
{
    public const int MiniTournamentMembersUpperBound = 20;

    public static MafiaOrganizations[] DefaultOrganizations { get; } =
    [
        MafiaOrganizations.ClubMafia,
        MafiaOrganizations.MafiaWorld,
        MafiaOrganizations.MafiaTimes,
        MafiaOrganizations.Federal,
        MafiaOrganizations.Championship
    ];

    public static Regions[] VisibleRegions { get; } =
    [
        Regions.Moscow,
        Regions.Nsk,
        Regions.Ural,
        Regions.Kazan,
        Regions.Mahachkala,
        Regions.Spb,
        Regions.RostovOnDon
    ];

    public static Regions[] DefaultRegions => VisibleRegions;

    /// <summary>
    /// A null city fails even when all regions are selected. A city mapped to Unknown passes only
    /// if the filter covers all seven visible regions.
    /// </summary>
    public static bool MatchesRegionFilter(Cities? cityCode, IEnumerable<Regions> regionsFilter)
    {
        if (cityCode == null)
        {
            return false;
        }

        Regions region = RegionsLibrary.GetRegion(cityCode.Value);

        if (regionsFilter.Contains(region))
        {
            return true;
        }

        return region == Regions.Unknown && AllVisibleRegionsSelected(regionsFilter);
    }

    public static Regions[] ExpandRegionsForServerFilter(IEnumerable<Regions> regionsFilter)
    {
        // The input is materialised once because it is enumerated twice below, first by
        // AllVisibleRegionsSelected and then by the copy.
        ICollection<Regions> selectedRegions = regionsFilter as ICollection<Regions> ?? regionsFilter.ToArray();

        if (AllVisibleRegionsSelected(selectedRegions))
        {
            // Unknown is appended so the server also returns tournaments in unmapped cities, as
            // the client-side check allows.
            return
            [
                .. selectedRegions,
                Regions.Unknown
            ];
        }

        return selectedRegions.ToArray();
    }

    /// <summary>
    /// Extra regions in the filter don't affect the result, and an empty filter gives false because
    /// VisibleRegions is non-empty.
    /// </summary>
    public static bool AllVisibleRegionsSelected(IEnumerable<Regions> regionsFilter)
        => VisibleRegions.All(regionsFilter.Contains);

    public static int? GetMembersCountFromFilter(TournamentParticipantsMode participantsMode)
    {
        return participantsMode == TournamentParticipantsMode.TwentyPlus
            ? MiniTournamentMembersUpperBound
            : null;
    }

    public static int? GetMembersCountToFilter(TournamentParticipantsMode participantsMode)
    {
        // The inclusive upper bound is 19 for Mini, which sits next to the inclusive lower bound
        // of 20 for TwentyPlus, so the two ranges neither overlap nor leave a gap.
        return participantsMode == TournamentParticipantsMode.Mini
            ? MiniTournamentMembersUpperBound - 1
            : null;
    }

    public static bool MatchesParticipantsFilter(int? membersCount, TournamentParticipantsMode participantsMode)
    {
        if (participantsMode == TournamentParticipantsMode.All)
        {
            return true;
        }

        // A tournament with an unknown member count is excluded from every mode except All.
        if (membersCount == null)
        {
            return false;
        }

        // Any mode other than All and TwentyPlus falls to the Mini comparison, so 19 members
        // passes and 20 fails.
        return participantsMode == TournamentParticipantsMode.TwentyPlus
            ? membersCount.Value >= MiniTournamentMembersUpperBound
            : membersCount.Value < MiniTournamentMembersUpperBound;
    }
}
