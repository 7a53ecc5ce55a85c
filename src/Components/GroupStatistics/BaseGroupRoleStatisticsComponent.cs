/*
 * Base Blazor component for tables of per-player statistics on a role. It takes rows from the
 * parent, gets each cell's highlight class from GroupStatisticsHighlightHelper by comparing it
 * with the whole column, and builds a link to the search for a player's games. The search's role
 * filter is read from the first row only. The MudBlazor aggregate fields below each turn a column
 * into an "Avg:" footer text.
 */
using System.Net.Http.Json;
using CalnoLix.Models;
using CalnoLix.Models.DTOs.PlayerStatistics;
using CalnoLix.Models.Queries;
using CalnoLix.WebUI.Pages;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace CalnoLix.WebUI.Components.GroupStatistics;

public class BaseGroupRoleStatisticsComponent : ComponentBase
{
	/// <summary>
	/// Read once for the type; used as the search filter when no role can be taken from Statistics.
	/// </summary>
	public static MafiaRolesEnum[] AllRoles = typeof(MafiaRolesEnum).GetEnumValues<MafiaRolesEnum>();

	[Parameter] public List<IndividualPlayerRoleStatisticsDto>? Statistics { get; set; }

	[Parameter] public string? SearchPlayerGamesUrlPrefix { get; set; }

	[Parameter] public bool Loading { get; set; } = false;

	/// <summary>
	/// The caller passes every value in the column, so the class returned for one cell depends on
	/// where it sits among the rest; inverted is passed through unchanged.
	/// </summary>
	protected string GetCellColor(IList<double> allValues, double value, bool inverted = false)
	{
		var result = GroupStatisticsHighlightHelper.GetHighlightClass(allValues, value, inverted);
		return result;
	}

	/// <summary>
	/// The prefix must already hold a query string, because "&amp;Player1Id=" is appended straight
	/// after it: prefix "/games?x=1" and player 7 give "/games?x=1&amp;Player1Id=7". A null prefix
	/// becomes an empty string, so the URL then starts at "&amp;".
	/// </summary>
	public string BuildSearchGamesUrl(
		int playerId,
		AddPointsFilterEnum? addPointsFilterEnum = null,
		double addPoints = 0,
		bool? gameWon = null,
		bool? lx = null,
		bool? sheriffKilled = null)
	{
		// Only the first row is read, so a mixed-role list filters every link by that row's role;
		// the result is null for a null or empty list or a null Role.
		var role = Statistics?.FirstOrDefault()?.Role;
		// An unknown role widens the search to every role rather than leaving the role filter
		// empty.
		var rolesToAdd = role == null ? AllRoles : [role.Value];
		return PageRoutes.BuildSearchGamesUrl(
			$"{SearchPlayerGamesUrlPrefix}&Player1Id={playerId}",
			addPointsFilterEnum,
			rolesToAdd.ToList(),
			addPoints,
			gameWon,
			lx,
			sheriffKilled);
	}

	#region Aggregations
	
	/// <summary>
	/// The ?. chain makes the selector nullable, so Average skips rows without Elo, and an empty
	/// set gives null, which prints just "Avg:".
	/// </summary>
	protected AggregateDefinition<IndividualPlayerRoleStatisticsDto> playerCurrentEloAggregation =
		new()
		{
			Type = AggregateType.Custom,
			CustomAggregate = e => $"Avg:{e.Average(x => x.Elo?.CurrentElo?.EloAfter):F0}",
		};

	protected AggregateDefinition<IndividualPlayerRoleStatisticsDto> playerMaxEloAggregation =
		new()
		{
			Type = AggregateType.Custom,
			CustomAggregate = e => $"Avg:{e.Average(x => x.Elo?.MaxElo?.EloAfter):F0}",
		};

	protected AggregateDefinition<IndividualPlayerRoleStatisticsDto> playerStrengthAggregation =
		new()
		{
			Type = AggregateType.Custom,
			CustomAggregate = e => $"Avg:{e.Average(x => x.PlayerStrength):F0}",
		};

	/// <summary>
	/// F0 rounds the average to a whole number: counts 3, 4 and 6 average about 4.33 and show
	/// "Avg:4".
	/// </summary>
	protected AggregateDefinition<IndividualPlayerRoleStatisticsDto> gamesCountAggregation =
		new()
		{
			Type = AggregateType.Custom,
			CustomAggregate = e => $"Avg:{e.Average(x => x.GamesCount):F0}",
		};

	/// <summary>
	/// Rates use F2, so 0.4 and 0.6 show "Avg:0.50"; the decimal separator follows the current
	/// culture.
	/// </summary>
	protected AggregateDefinition<IndividualPlayerRoleStatisticsDto> winRateAggregation =
		new()
		{
			Type = AggregateType.Custom,
			CustomAggregate = e => $"Avg:{e.Average(x => x.WinRate):F2}",
		};

	protected AggregateDefinition<IndividualPlayerRoleStatisticsDto> averageBonusAggregation =
		new()
		{
			Type = AggregateType.Custom,
			CustomAggregate = e => $"Avg:{e.Average(x => x.AverageBonus):F2}",
		};

	protected AggregateDefinition<IndividualPlayerRoleStatisticsDto> averageBonusWonAggregation =
		new()
		{
			Type = AggregateType.Custom,
			CustomAggregate = e => $"Avg:{e.Average(x => x.AverageBonusWon):F2}",
		};

	protected AggregateDefinition<IndividualPlayerRoleStatisticsDto> averageBonusLostAggregation =
		new()
		{
			Type = AggregateType.Custom,
			CustomAggregate = e => $"Avg:{e.Average(x => x.AverageBonusLost):F2}",
		};

	protected AggregateDefinition<IndividualPlayerRoleStatisticsDto> firstBloodRateAggregation =
		new()
		{
			Type = AggregateType.Custom,
			CustomAggregate = e => $"Avg:{e.Average(x => x.FirstBloodRate):F2}",
		};
	
	protected AggregateDefinition<IndividualPlayerRoleStatisticsDto> sheriffKilledRateAggregation =
		new()
		{
			Type = AggregateType.Custom,
			CustomAggregate = e => $"Avg:{e.Average(x => x.SheriffKillRate):F2}",
		};

	protected AggregateDefinition<IndividualPlayerRoleStatisticsDto> lxRateAggregation =
		new()
		{
			Type = AggregateType.Custom,
			CustomAggregate = e => $"Avg:{e.Average(x => x.LxRate):F2}",
		};

	protected AggregateDefinition<IndividualPlayerRoleStatisticsDto> gamesWithAddPointsRateAggregation =
		new()
		{
			Type = AggregateType.Custom,
			CustomAggregate = e => $"Avg:{e.Average(x => x.GamesWithAddPointsRate):F2}",
		};

	protected AggregateDefinition<IndividualPlayerRoleStatisticsDto> gamesWithHighAddPointsRateAggregation =
		new()
		{
			Type = AggregateType.Custom,
			CustomAggregate = e =>
				$"Avg:{e.Average(x => x.GamesWithHighAddPointsRate):F2}",
		};

	protected AggregateDefinition<IndividualPlayerRoleStatisticsDto> gamesWithAddPointsWinRateAggregation =
		new()
		{
			Type = AggregateType.Custom,
			CustomAggregate = e => $"Avg:{e.Average(x => x.GamesWithAddPointsWinRate):F2}",
		};

	protected AggregateDefinition<IndividualPlayerRoleStatisticsDto> gamesWithAddPointsLostRateAggregation =
		new()
		{
			Type = AggregateType.Custom,
			CustomAggregate = e => $"Avg:{e.Average(x => x.GamesWithAddPointsLostRate):F2}",
		};

	protected AggregateDefinition<IndividualPlayerRoleStatisticsDto> gamesWithNegativePointsRateAggregation =
		new()
		{
			Type = AggregateType.Custom,
			CustomAggregate = e => $"Avg:{e.Average(x => x.GamesWithNegativePointsRate):F2}",
		};

	/// <summary>
	/// Same pattern as the other aggregates: a plain mean over all rows, not weighted by
	/// GamesCount.
	/// </summary>
	protected AggregateDefinition<IndividualPlayerRoleStatisticsDto> averageNegativeBonusAggregation =
		new()
		{
			Type = AggregateType.Custom,
			CustomAggregate = e => $"Avg:{e.Average(x => x.AverageNegativeBonus):F2}",
		};
	#endregion
}
