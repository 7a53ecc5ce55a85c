/*
 * Renders a player's per-role statistics view: a filter bar, a stack of five role panels (all
 * roles, citizen, sheriff, mafia, don) and a metric history drawer host. When the base class
 * accepts the URL parameters, global statistics are loaded and then the player's role statistics
 * are fetched; a later filter change refetches only the player's statistics. Each role panel shows
 * a skeleton until both its player data and its global data exist. Player data can arrive in parts
 * through a callback, and each new fetch cancels and disposes the previous token source.
 */
using CalnoLix.Models;
using CalnoLix.Models.DTOs.GlobalStatistics;
using CalnoLix.Models.DTOs.PlayerStatistics;
using CalnoLix.Models.Queries;
using CalnoLix.Models.QueryResults;
using CalnoLix.WebUI.Components.Common;
using CalnoLix.WebUI.Components.PlayerStatistics.New.Common;
using CalnoLix.WebUI.Pages;
using CalnoLix.WebUI.Services.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Primitives;
using MudBlazor;

namespace CalnoLix.WebUI.Components.PlayerStatistics.New.Roles;

public class RolesContainerStatisticsComponent : BaseFilterableComponent
{
	/// <summary>
	/// Rebuilt from the current filters on every read, so each role panel gets a games-search link
	/// that matches the active filter.
	/// </summary>
	private string BaseSearchGamesUrl => PageRoutes.BuildSearchGamesUrl(OrganizationsFilter, Range.Start, Range.End, PlayerId, Online, GetEffectiveGamesStatuses());

	/// <summary>
	/// With exactly one organization selected this yields that organization; with two or more it
	/// yields null.
	/// </summary>
	private MafiaOrganizations? SingleSelectedOrganization => OrganizationsFilter.Length <= 1 ? OrganizationsFilter.FirstOrDefault() : null;

	protected override Dictionary<string, string> CustomUrlParameters => new()
	{
		{ "tab", PlayerStatisticsTab.RoleStatistics.ToString() }
	};

	/// <summary>
	/// Reset to null at the start of each refresh so the role panels fall back to skeletons.
	/// </summary>
	private GetIndividualPlayerFullRolesStatisticsQueryResult? fullRolesStatistics;

	private GlobalStatisticsDto? globalStatistics;

	private Dictionary<string, Dictionary<GlobalStatisticsTopEnum, List<MafiaPlayerMetricInfoDto>>>? percentileRankRandomPlayers;

	/// <summary>
	/// Token source of the fetch in progress, replaced on every refresh so an earlier fetch can be
	/// cancelled.
	/// </summary>
	private CancellationTokenSource? filterCts;

	/// <summary>
	/// Passed to the filter component and true from the start of a refresh until its fetch returns.
	/// </summary>
	private bool isFilterExecuting;

	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		builder.OpenComponent<ReusableFilterComponent>(0);
		builder.AddComponentParameter(1, "OrganizationsFilter", OrganizationsFilter);
		builder.AddComponentParameter(2, "Online", Online);
		builder.AddComponentParameter(3, "Range", Range);
		builder.AddComponentParameter(4, "GamesStatusFilter", GamesStatusFilter);
		builder.AddComponentParameter(5, "IsFilterExecuting", isFilterExecuting);
		builder.AddComponentParameter(6, "FilterChanged",
			EventCallback.Factory.Create<(DateRange Range, bool? Online, IEnumerable<MafiaOrganizations> Organizations, IEnumerable<GamesStatus>? GamesStatus)>(this, OnFilterChanged));
		builder.CloseComponent();
		builder.AddMarkupContent(7, "\n\n");

		builder.OpenComponent<MudStack>(8);
		builder.AddAttribute(9, "ChildContent", (RenderFragment)(stackBuilder =>
		{
			// Each call opens its own region, so the inner sequence numbers (0 to 13) can repeat
			// across panels; the outer values 10, 24, 38, 52 and 66 keep the regions apart.
			AddRoleStatistics<AllRoleStatisticsComponent>(stackBuilder, 10,
				fullRolesStatistics?.AllRoleStatistics, globalStatistics?.AllRolesGlobalStatisticsDto);
			AddRoleStatistics<CitizenRoleStatisticsComponent>(stackBuilder, 24,
				fullRolesStatistics?.CitizenRoleStatistics, globalStatistics?.CitizenGlobalStatisticsDto);
			AddRoleStatistics<SheriffRoleStatisticsComponent>(stackBuilder, 38,
				fullRolesStatistics?.SheriffRoleStatistics, globalStatistics?.SheriffGlobalStatisticsDto);
			AddRoleStatistics<MafiaRoleStatisticsComponent>(stackBuilder, 52,
				fullRolesStatistics?.MafiaRoleStatistics, globalStatistics?.MafiaGlobalStatisticsDto);
			AddRoleStatistics<DonRoleStatisticsComponent>(stackBuilder, 66,
				fullRolesStatistics?.DonRoleStatistics, globalStatistics?.DonGlobalStatisticsDto);
		}));
		builder.CloseComponent();
		builder.AddMarkupContent(80, "\n\n");

		builder.OpenComponent<MetricHistoryDrawerHostComponent>(81);
		builder.CloseComponent();
	}

	private void AddRoleStatistics<TComponent>(RenderTreeBuilder builder, int sequence, IndividualPlayerRoleStatisticsDto? statistics, object? roleGlobalStatistics)
		where TComponent : IComponent
	{
		builder.OpenRegion(sequence);
		// Both parts are needed: missing player data (during a refresh) or missing global data
		// gives a 90px rectangle skeleton instead.
		if (statistics is not null && roleGlobalStatistics is not null)
		{
			builder.OpenComponent<TComponent>(0);
			builder.AddComponentParameter(1, "BaseSearchGamesUrl", BaseSearchGamesUrl);
			builder.AddComponentParameter(2, "Statistics", statistics);
			builder.AddComponentParameter(3, "GlobalStatistics", roleGlobalStatistics);
			builder.AddComponentParameter(4, "SelectedOrganization", SingleSelectedOrganization);
			builder.AddComponentParameter(5, "PercentileRankRandomPlayers", percentileRankRandomPlayers);
			builder.AddComponentParameter(6, "Organizations", OrganizationsFilter);
			builder.AddComponentParameter(7, "DateFrom", DateFromFilter);
			builder.AddComponentParameter(8, "DateTo", DateToFilter);
			builder.AddComponentParameter(9, "Online", Online);
			builder.AddComponentParameter(10, "GamesStatuses", GetEffectiveGamesStatuses());
			builder.CloseComponent();
		}
		else
		{
			builder.OpenComponent<MudSkeleton>(11);
			builder.AddComponentParameter(12, "SkeletonType", SkeletonType.Rectangle);
			builder.AddComponentParameter(13, "Height", "90px");
			builder.CloseComponent();
		}

		builder.CloseRegion();
	}

	protected override async Task<bool> HandleUrlParameters(Dictionary<string, StringValues> parameters)
	{
		// The loading work runs only when the base class reports that it handled the parameters;
		// otherwise false is passed on.
		if (await base.HandleUrlParameters(parameters))
		{
			// Renders the new filter state before the awaited global-statistics load.
			StateHasChanged();
			var globalStatisticsResult = await GetGlobalStatisticsQueryHandler.Handle(new GetGlobalStatisticsQuery(), false);
			// Null-conditional reads leave both fields null if the handler returns no result,
			// which keeps all panels as skeletons.
			globalStatistics = globalStatisticsResult?.GlobalStatistics;
			percentileRankRandomPlayers = globalStatisticsResult?.PercentileRankRandomPlayers;
			await RefreshData();
			return true;
		}

		return false;
	}

	protected override async Task OnFilterChanged((DateRange, bool?, IEnumerable<MafiaOrganizations>, IEnumerable<GamesStatus>) filter)
	{
		// The base call updates the filter state first, so the refresh builds its query from the
		// new values.
		await base.OnFilterChanged(filter);
		await RefreshData();
	}

	private async Task RefreshData()
	{
		isFilterExecuting = true;
		fullRolesStatistics = null;
		// Rendering here shows the busy filter and the skeletons before the cancel and the fetch
		// are awaited.
		StateHasChanged();
		if (filterCts is not null)
		{
			// Cancels the earlier fetch before disposing it, so its token is signalled before a
			// new source takes its place.
			await filterCts.CancelAsync();
			filterCts.Dispose();
		}

		filterCts = new CancellationTokenSource();
		var query = new GetIndividualPlayerFullRolesStatisticsQuery(
			PlayerId,
			Online,
			OrganizationsFilter,
			DateFromFilter,
			DateToFilter,
			GetEffectiveGamesStatuses());
		// Each partial result replaces the field and re-renders, so panels can fill in as data
		// arrives; the awaited final result then overwrites the field.
		fullRolesStatistics = await GetIndividualPlayerFullRolesStatisticsQueryHandler.Handle(query,
			partialResult =>
			{
				fullRolesStatistics = partialResult;
				StateHasChanged();
			},
			false,
			filterCts.Token);
		// Clears the busy flag and renders once the final result has been stored.
		isFilterExecuting = false;
		StateHasChanged();
	}

	[Inject]
	private IPendingBrowserQueryHandler<GetIndividualPlayerFullRolesStatisticsQuery, GetIndividualPlayerFullRolesStatisticsQueryResult> GetIndividualPlayerFullRolesStatisticsQueryHandler
	{
		get;
		set;
	} = null!;

	[Inject]
	private IBrowserQueryHandler<GetGlobalStatisticsQuery, GetGlobalStatisticsQueryResult> GetGlobalStatisticsQueryHandler { get; set; } = null!;
}
