/*
 * Converts between the page's query string and TournamentsNewState in both directions. Parse
 * starts from the default state and overrides a field only when its parameter is present and
 * readable; most unreadable values keep the default. BuildUrl writes only the parameters that
 * differ from what Parse would assume, so a default state yields the bare base URL. The parameter
 * names below are shared by both methods and must stay in step with each other.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalnoLix.Models;
using CalnoLix.Utils;
using CalnoLix.WebUI.Components.TournamentsCalendar;
using Microsoft.AspNetCore.WebUtilities;

namespace CalnoLix.WebUI.Components.TournamentsNew;

/// <summary>
/// Parses and builds URL query parameters for the TournamentsNew page.
/// </summary>
public static class TournamentsNewUrlState
{
    private const string ParamOrgs = "orgs";
    private const string ParamRegions = "regions";
    private const string ParamMode = "mode";
    private const string ParamRange = "range";
    private const string ParamYears = "years";
    private const string ParamPeriod = "period";
    private const string ParamVideo = "video";
    private const string ParamSearch = "q";
    private const string ParamPage = "page";
    private const string ParamCity = "city";
    private const string ParamParticipants = "p";

    /// <summary>
    /// Parses a URI into a new TournamentsNewState.
    /// </summary>
    public static TournamentsNewState Parse(string uri)
    {
        var state = TournamentsNewState.CreateDefault();
        var query = new Uri(uri).Query;
        var queryParams = QueryHelpers.ParseQuery(query);

        if (queryParams.TryGetValue(ParamOrgs, out var orgsValue))
        {
            // Organizations are packed as single digit characters, one per organization; only '1'
            // to '7' count and everything else is skipped. For example "1x35" gives {1, 3, 5}.
            var orgs = orgsValue.ToString()
                .Where(c => c >= '1' && c <= '7')
                .Select(c => (MafiaOrganizations)int.Parse(c.ToString()))
                .Distinct()
                .ToHashSet();
            // An empty result, such as "orgs=abc", leaves the default organizations in place
            // instead of selecting none.
            if (orgs.Count > 0)
                state.Organizations = orgs;
        }

        if (queryParams.TryGetValue(ParamRegions, out var regionsValue))
        {
            // Comma-separated integers; entries that fail to parse are dropped, so "3,x,5" gives
            // {3, 5}. Numbers are cast to Regions without checking that they match a defined
            // member.
            var regions = regionsValue.ToString()
                .Split(',', StringSplitOptions.RemoveEmptyEntries)
                .Select(s => int.TryParse(s, out var id) ? (Regions?)id : null)
                .Where(r => r.HasValue)
                .Select(r => r!.Value)
                .Distinct()
                .ToHashSet();
            if (regions.Count > 0)
                state.Regions = regions;
        }

        if (queryParams.TryGetValue(ParamMode, out var modeValue))
        {
            // Only "past" is recognised; any other value leaves the default time mode.
            if (modeValue == "past")
                state.TimeMode = TournamentsTimeMode.Past;
        }

        if (queryParams.TryGetValue(ParamRange, out var rangeValue))
        {
            // An unrecognised range keeps whatever range the default state already had.
            state.FutureRange = rangeValue.ToString() switch
            {
                "week" => FutureRangePreset.Week,
                "month" => FutureRangePreset.Month,
                "6m" => FutureRangePreset.SixMonths,
                "year" => FutureRangePreset.Year,
                _ => state.FutureRange
            };
        }

        if (queryParams.TryGetValue(ParamYears, out var yearsValue))
        {
            var years = yearsValue.ToString()
                .Split(',', StringSplitOptions.RemoveEmptyEntries)
                .Select(s => int.TryParse(s, out var y) ? (int?)y : null)
                .Where(y => y.HasValue)
                .Select(y => y!.Value)
                .Distinct()
                .ToHashSet();
            if (years.Count > 0)
                state.SelectedYears = years;
        }

        if (queryParams.TryGetValue(ParamPeriod, out var periodValue))
        {
            // Unlike range, an unrecognised period resets to None rather than keeping the default.
            state.PastPeriod = periodValue.ToString() switch
            {
                "week" => PastPeriodPreset.LastWeek,
                "month" => PastPeriodPreset.LastMonth,
                _ => PastPeriodPreset.None
            };
        }

        if (queryParams.TryGetValue(ParamVideo, out var videoValue))
        {
            // Unrecognised video values fall back to All.
            state.Video = videoValue.ToString() switch
            {
                "with" => VideoFilter.With,
                "without" => VideoFilter.Without,
                _ => VideoFilter.All
            };
        }

        // ParseQuery has already decoded the value, so the text is stored as the user typed it.
        if (queryParams.TryGetValue(ParamSearch, out var searchValue))
            state.SearchText = searchValue.ToString();

        if (queryParams.TryGetValue(ParamPage, out var pageValue))
        {
            // Any integer is accepted here, including zero and negative numbers.
            if (int.TryParse(pageValue, out var page))
                state.Page = page;
        }

        if (queryParams.TryGetValue(ParamParticipants, out var participantsValue))
        {
            // The number is cast directly, so values with no matching mode pass through unchanged.
            if (int.TryParse(participantsValue, out var participants))
                state.ParticipantsMode = (TournamentParticipantsMode)participants;
        }

        if (queryParams.TryGetValue(ParamCity, out var cityValue))
        {
            // Same direct cast for the city id; a non-numeric value leaves no city selected.
            if (int.TryParse(cityValue, out var cityId))
                state.SelectedCity = (Cities)cityId;
        }

        return state;
    }

    /// <summary>
    /// Builds a URL from the given base path and TournamentsNewState.
    /// </summary>
    public static string BuildUrl(string baseUrl, TournamentsNewState state)
    {
        // Each entry is a finished "name=value" pair; they are joined with '&' at the end.
        var parameters = new List<string>();

        // Organizations
        if (state.Organizations.Count() != TournamentsNewState.DefaultOrganizations.Length)
        {
            // Written only when the set's size differs from the default list's size. Each
            // organization becomes the first character of its number, matching Parse, so {1, 3}
            // becomes "orgs=13".
            var orgs = string.Concat(state.Organizations.Select(o => ((int)o).ToString()[0]));
            parameters.Add($"{ParamOrgs}={orgs}");
        }

        // Regions
        if (state.Regions.Count() != TournamentsNewState.DefaultRegions.Length)
        {
            // Also compared by size only; ids are joined with commas, e.g. {2, 7} becomes
            // "regions=2,7".
            var regions = string.Join(",", state.Regions.Select(r => (int)r));
            parameters.Add($"{ParamRegions}={regions}");
        }

        // Mode
        if (state.TimeMode == TournamentsTimeMode.Past)
        {
            // Future mode is the default and Parse assumes it when "mode" is absent, so only past
            // mode is written.
            parameters.Add($"{ParamMode}=past");
        }

        // Range (future)
        if (state.TimeMode == TournamentsTimeMode.Future)
        {
            // In future mode the range is always written, even for the default preset; any
            // unlisted preset is written as "6m".
            var range = state.FutureRange switch
            {
                FutureRangePreset.Week => "week",
                FutureRangePreset.Month => "month",
                FutureRangePreset.SixMonths => "6m",
                FutureRangePreset.Year => "year",
                _ => "6m"
            };
            parameters.Add($"{ParamRange}={range}");
        }

        // Years (past mode)
        if (state.TimeMode == TournamentsTimeMode.Past && state.SelectedYears.Count > 0)
        {
            // Years are sorted so that the same selection always gives the same URL: {2024, 2022}
            // becomes "years=2022,2024".
            var years = string.Join(",", state.SelectedYears.OrderBy(y => y));
            parameters.Add($"{ParamYears}={years}");
        }

        // Period (past mode)
        if (state.TimeMode == TournamentsTimeMode.Past && state.PastPeriod != PastPeriodPreset.None)
        {
            // Presets with no URL word map to null and are not written.
            var period = state.PastPeriod switch
            {
                PastPeriodPreset.LastWeek => "week",
                PastPeriodPreset.LastMonth => "month",
                _ => null
            };
            // This guard skips any preset that has no URL word.
            if (period != null)
                parameters.Add($"{ParamPeriod}={period}");
        }

        // Video
        if (state.Video != VideoFilter.All)
        {
            // All was already excluded above, so the "all" arm is only a fallback.
            var video = state.Video switch
            {
                VideoFilter.With => "with",
                VideoFilter.Without => "without",
                _ => "all"
            };
            parameters.Add($"{ParamVideo}={video}");
        }

        // Search
        if (!string.IsNullOrWhiteSpace(state.SearchText))
            parameters.Add($"{ParamSearch}={Uri.EscapeDataString(state.SearchText)}");

        // Page
        if (state.Page > 0)
            parameters.Add($"{ParamPage}={state.Page}");

        // Participants mode
        if (state.ParticipantsMode != TournamentParticipantsMode.Off)
            parameters.Add($"{ParamParticipants}={(int)state.ParticipantsMode}");

        // City
        if (state.SelectedCity.HasValue)
            parameters.Add($"{ParamCity}={(int)state.SelectedCity.Value}");

        // With nothing to encode, no '?' is appended.
        if (parameters.Count == 0)
            return baseUrl;

        return $"{baseUrl}?{string.Join("&", parameters)}";
    }
}
