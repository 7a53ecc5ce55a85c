/*
 * Loads a tournament's achievements for a Blazor results tab and provides static lookups that map
 * each achievement metric to a category, icon, title, CSS class and sort key. Each time parameters
 * are set, OnParametersSetAsync calls RefreshAchievementsAsync. That method queries the injected
 * handler only when the tournament id has changed, and it writes the outcome only while that id is
 * still the latest one requested. Achievements and AchievementsLoading hold the state this
 * produces. The lookup helpers are pure switches with no shared state.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CalnoLix.Models;
using CalnoLix.Models.DTOs;
using CalnoLix.Models.DTOs.TournamentSummary;
using CalnoLix.Models.Queries.Tournaments;
using CalnoLix.Models.QueryResults;
using CalnoLix.WebUI.Components.Players;
using CalnoLix.WebUI.Services.Interfaces;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace CalnoLix.WebUI.Components.TournamentSummary;

public partial class ResultsTab : BaseViewComponent
{
    [Parameter]
    public TournamentSummaryDto TournamentSummary { get; set; } = null!;

    [Parameter]
    public int TournamentId { get; set; }

    [Parameter]
    public List<MafiaGameDto>? Games { get; set; }

    [Parameter]
    public bool GamesLoading { get; set; }
    /// <summary>
    /// Resolved by injection. RefreshAchievementsAsync still checks it for null and treats a
    /// missing handler like an invalid id.
    /// </summary>
    [Inject] public IBrowserQueryHandler<SelectTournamentAchievementsQuery, SelectTournamentAchievementsQueryResult> SelectTournamentAchievementsQueryHandler { get; set; } = null!;

    // Achievements data
    private List<TournamentAchievementDto>? achievements;
    /// <summary>
    /// True from the start of a fetch until the request for that same id finishes.
    /// </summary>
    private bool achievementsLoading;
    /// <summary>
    /// Id of the most recently started fetch. It is null until the first valid id arrives.
    /// </summary>
    private int? lastAchievementsTournamentId;

    public List<TournamentAchievementDto>? Achievements { get => achievements; set => achievements = value; }
    public bool AchievementsLoading { get => achievementsLoading; set => achievementsLoading = value; }

    /// <summary>
    /// Runs on every parameter update, including changes to Games or GamesLoading. The id guard in
    /// RefreshAchievementsAsync keeps those extra calls from re-querying.
    /// </summary>
    protected override async Task OnParametersSetAsync()
    {
        await base.OnParametersSetAsync();
        await RefreshAchievementsAsync();
    }

    private async Task RefreshAchievementsAsync()
    {
        // An id of zero or below means there is no tournament, so the list is cleared.
        // AchievementsLoading is left as it was.
        if (TournamentId <= 0 || SelectTournamentAchievementsQueryHandler == null)
        {
            Achievements = null;
            return;
        }

        // The guard is set before the query runs, so each tournament id is fetched once; a failed
        // load is not retried for the same id, and a response for an id that is no longer current
        // is discarded.
        if (lastAchievementsTournamentId == TournamentId) return; lastAchievementsTournamentId = TournamentId;
        // Captured before the await because TournamentId can change while the query is in flight.
        // The later checks compare against this copy.
        var requestedTournamentId = TournamentId;

        // Set before the await so a render during the query can show a loading state.
        AchievementsLoading = true;

        try
        {
            var query = new SelectTournamentAchievementsQuery(requestedTournamentId);
            var result = await SelectTournamentAchievementsQueryHandler.Handle(query);
            // A null result also yields a null list. Example: a fetch for id 5 starts, then the
            // parameter becomes 7. The guard now holds 7, so the reply for 5 is dropped.
            if (lastAchievementsTournamentId == requestedTournamentId) Achievements = result?.Achievements;
        }
        catch
        {
            // Any exception is swallowed, and only the current request clears the list.
            if (lastAchievementsTournamentId == requestedTournamentId) Achievements = null;
        }
        finally
        {
            // Only the current request clears the flag. A stale request that finishes late
            // therefore cannot hide the loading state of a newer one.
            if (lastAchievementsTournamentId == requestedTournamentId) AchievementsLoading = false;
        }
    }

    /// <summary>
    /// Groups metrics into three display sections.
    /// </summary>
    private enum AchievementCategory
    {
        Places,       // 🏆
        AddPoints,    // ⭐
        Lx            // 👑
    }

    /// <summary>
    /// Only the Lx and TopByPlace values are mapped explicitly. Every other metric falls into
    /// AddPoints, including the Best variants, Mvp and any value added later.
    /// </summary>
    private static AchievementCategory GetAchievementCategory(TournamentAchievementMetric metric)
    {
        return metric switch
        {
            TournamentAchievementMetric.LxRelative or
            TournamentAchievementMetric.LxAbsolute => AchievementCategory.Lx,
            TournamentAchievementMetric.TopByPlace or
            TournamentAchievementMetric.TopByPlace2 or
            TournamentAchievementMetric.TopByPlace3 or
            TournamentAchievementMetric.TopByPlace10 => AchievementCategory.Places,
            _ => AchievementCategory.AddPoints
        };
    }

    /// <summary>
    /// Ascending sort key for sections. The 99 fallback places a value outside the three named
    /// members after all of them.
    /// </summary>
    private static int GetCategoryOrder(AchievementCategory category)
    {
        return category switch
        {
            AchievementCategory.Places => 0,
            AchievementCategory.AddPoints => 1,
            AchievementCategory.Lx => 2,
            _ => 99
        };
    }

    /// <summary>
    /// Only values outside the three enum members reach the fallback icon, for example an int cast
    /// to the enum.
    /// </summary>
    private static string GetCategoryIcon(AchievementCategory category)
    {
        return category switch
        {
            AchievementCategory.Places => "🏆",
            AchievementCategory.AddPoints => "⭐",
            AchievementCategory.Lx => "👑",
            _ => "📊"
        };
    }

    /// <summary>
    /// The fallback title covers the same out-of-range case as the icon fallback.
    /// </summary>
    private static string GetCategoryTitle(AchievementCategory category)
    {
        return category switch
        {
            AchievementCategory.Places => "Призовые места",
            AchievementCategory.AddPoints => "Лучшие",
            AchievementCategory.Lx => "ТОП по ПУ",
            _ => "Прочее"
        };
    }

    /// <summary>
    /// Absolute and relative variants of a role share one icon, and both Lx metrics share one as
    /// well.
    /// </summary>
    private static string GetMetricIcon(TournamentAchievementMetric metric)
    {
        return metric switch
        {
            TournamentAchievementMetric.TopByPlace => "🥇",
            TournamentAchievementMetric.TopByPlace2 => "🥈",
            TournamentAchievementMetric.TopByPlace3 => "🥉",
            TournamentAchievementMetric.TopByPlace10 => "🔟",
            TournamentAchievementMetric.BestCitizen or
            TournamentAchievementMetric.BestCitizenRelative => "🔴",
            TournamentAchievementMetric.BestSheriff or
            TournamentAchievementMetric.BestSheriffRelative => "⭐",
            TournamentAchievementMetric.BestMafia or
            TournamentAchievementMetric.BestMafiaRelative => "⚫",
            TournamentAchievementMetric.BestDon or
            TournamentAchievementMetric.BestDonRelative => "🎩",
            TournamentAchievementMetric.Mvp => "💎",
            TournamentAchievementMetric.LxAbsolute => "💀",
            TournamentAchievementMetric.LxRelative => "💀",
            _ => "📊"
        };
    }

    /// <summary>
    /// Returned as MarkupString so the embedded line break renders as markup instead of escaped
    /// text. The fallback also emits the enum name without escaping.
    /// </summary>
    private static MarkupString GetMetricTitle(TournamentAchievementMetric metric)
    {
        return metric switch
        {
            TournamentAchievementMetric.TopByPlace => (MarkupString)"1 место",
            TournamentAchievementMetric.TopByPlace2 => (MarkupString)"2 место",
            TournamentAchievementMetric.TopByPlace3 => (MarkupString)"3 место",
            TournamentAchievementMetric.TopByPlace10 => (MarkupString)"Топ-10",
            TournamentAchievementMetric.BestCitizen => (MarkupString)"Лучший Мирный<br/>(абсолютно)",
            TournamentAchievementMetric.BestSheriff => (MarkupString)"Лучший Шериф<br/>(абсолютно)",
            TournamentAchievementMetric.BestMafia => (MarkupString)"Лучший Мафия<br/>(абсолютно)",
            TournamentAchievementMetric.BestDon => (MarkupString)"Лучший Дон<br/>(абсолютно)",
            TournamentAchievementMetric.BestCitizenRelative => (MarkupString)"Лучший Мирный<br/>(относительно)",
            TournamentAchievementMetric.BestSheriffRelative => (MarkupString)"Лучший Шериф<br/>(относительно)",
            TournamentAchievementMetric.BestMafiaRelative => (MarkupString)"Лучший Мафия<br/>(относительно)",
            TournamentAchievementMetric.BestDonRelative => (MarkupString)"Лучший Дон<br/>(относительно)",
            TournamentAchievementMetric.Mvp => (MarkupString)"MVP",
            TournamentAchievementMetric.LxAbsolute => (MarkupString)"ПУ (абсолютно)",
            TournamentAchievementMetric.LxRelative => (MarkupString)"ПУ (относительно)",
            _ => (MarkupString)metric.ToString()
        };
    }

    /// <summary>
    /// CSS class per metric family. Mvp, and any metric not listed, gets the default class.
    /// </summary>
    private static string GetMetricColorClass(TournamentAchievementMetric metric)
    {
        return metric switch
        {
            TournamentAchievementMetric.BestCitizen or TournamentAchievementMetric.BestCitizenRelative => "ts-metric-citizen",
            TournamentAchievementMetric.BestSheriff or TournamentAchievementMetric.BestSheriffRelative => "ts-metric-sheriff",
            TournamentAchievementMetric.BestMafia or TournamentAchievementMetric.BestMafiaRelative => "ts-metric-mafia",
            TournamentAchievementMetric.BestDon or TournamentAchievementMetric.BestDonRelative => "ts-metric-don",
            TournamentAchievementMetric.LxAbsolute or TournamentAchievementMetric.LxRelative => "ts-metric-lx",
            TournamentAchievementMetric.TopByPlace or
            TournamentAchievementMetric.TopByPlace2 or
            TournamentAchievementMetric.TopByPlace3 or
            TournamentAchievementMetric.TopByPlace10 => "ts-metric-place",
            _ => "ts-metric-default"
        };
    }

    /// <summary>
    /// Index is zero-based. The first three get medals, and later ones get a one-based number, so
    /// index 3 gives "#4".
    /// </summary>
    private static string GetRankEmoji(int index)
    {
        return index switch
        {
            0 => "🥇",
            1 => "🥈",
            2 => "🥉",
            _ => $"#{index + 1}"
        };
    }

    /// <summary>
    /// Sort key spaced so each role family occupies its own hundred and absolute sorts before
    /// relative. For example, BestSheriff 201 comes after BestCitizenRelative 102 and before
    /// BestSheriffRelative 202. Place metrics come first and unlisted metrics last at 1000.
    /// </summary>
    private static int GetMetricOrder(TournamentAchievementMetric metric)
    {
        return metric switch
        {
            TournamentAchievementMetric.TopByPlace => 10,
            TournamentAchievementMetric.TopByPlace2 => 20,
            TournamentAchievementMetric.TopByPlace3 => 30,
            TournamentAchievementMetric.TopByPlace10 => 40,
            TournamentAchievementMetric.BestCitizen => 101,
            TournamentAchievementMetric.BestCitizenRelative => 102,
            TournamentAchievementMetric.BestSheriff => 201,
            TournamentAchievementMetric.BestSheriffRelative => 202,
            TournamentAchievementMetric.BestMafia => 301,
            TournamentAchievementMetric.BestMafiaRelative => 302,
            TournamentAchievementMetric.BestDon => 401,
            TournamentAchievementMetric.BestDonRelative => 402,
            TournamentAchievementMetric.Mvp => 500,
            TournamentAchievementMetric.LxAbsolute => 601,
            TournamentAchievementMetric.LxRelative => 602,
            _ => 1000
        };
    }
}
