/*
 * Shows a titled panel listing the players around a given rank. The caller supplies the full
 * rank-to-player dictionary and a filter function. BuildPlayers applies the filter and renders one
 * PlayerRankCard per remaining entry, coloured by its position relative to CurrentRank. It shows a
 * skeleton while the data or rank is missing, and falls back to EmptyMessage when the filter
 * leaves fewer than two entries.
 */
using System.Linq;
using CalnoLix.Models;
using CalnoLix.Models.DTOs;
using CalnoLix.Utils;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace CalnoLix.WebUI.Components.PlayerStatistics.New.Elo;

public class PlayerRankGroup : ComponentBase
{
	[Parameter, EditorRequired]
	public required string Title { get; set; }

	[Parameter, EditorRequired]
	public required Dictionary<int, EloRatingByTournamentDto> NearbyPlayersRank { get; set; }

	[Parameter, EditorRequired]
	public required int? CurrentRank { get; set; }

	/// <summary>
	/// Receives the whole dictionary and decides both which entries appear and in what order; the
	/// cards are rendered in the order it yields them.
	/// </summary>
	[Parameter, EditorRequired]
	public required Func<Dictionary<int, EloRatingByTournamentDto>, IEnumerable<KeyValuePair<int, EloRatingByTournamentDto>>> FilterPlayersFunc { get; set; }

	[Parameter, EditorRequired]
	public required MafiaEloType EloType { get; set; }

	[Parameter]
	public Regions? Region { get; set; }

	[Parameter]
	public string EmptyMessage { get; set; } = "Нет игроков";

	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		builder.OpenComponent<MudStack>(0);
		builder.AddComponentParameter(1, "Class", "pa-3 mafia-paper-light flex-grow-1 h-100");
		builder.AddComponentParameter(2, "Spacing", 2);
		builder.AddComponentParameter(3, "AlignItems", (AlignItems?)AlignItems.Center);
		builder.AddAttribute(4, "ChildContent", (RenderFragment)(stackBuilder =>
		{
			stackBuilder.OpenComponent<MudText>(5);
			stackBuilder.AddComponentParameter(6, "Align", Align.Center);
			stackBuilder.AddComponentParameter(7, "Typo", Typo.h6);
			stackBuilder.AddComponentParameter(8, "Class", "mafia-text-primary");
			stackBuilder.AddAttribute(9, "ChildContent", (RenderFragment)(titleBuilder =>
			{
				titleBuilder.AddContent(10, Title);
			}));
			stackBuilder.CloseComponent();
			stackBuilder.AddMarkupContent(11, "\n    ");

			stackBuilder.OpenComponent<MudStack>(12);
			stackBuilder.AddComponentParameter(13, "Spacing", 5);
			stackBuilder.AddComponentParameter(14, "AlignItems", (AlignItems?)AlignItems.Center);
			// Passed as a method group, so the player list is rebuilt from the current parameters
			// each time the inner stack renders.
			stackBuilder.AddAttribute(15, "ChildContent", (RenderFragment)BuildPlayers);
			stackBuilder.CloseComponent();
		}));
		builder.CloseComponent();
	}

	private void BuildPlayers(RenderTreeBuilder builder)
	{
		// The lifted comparison CurrentRank > 0 is false for null, zero or a negative rank, so any
		// of these shows the skeleton instead of the list, just as a null dictionary does.
		if (NearbyPlayersRank == null || !(CurrentRank > 0))
		{
			builder.OpenComponent<MudSkeleton>(29);
			builder.AddComponentParameter(30, "SkeletonType", SkeletonType.Rectangle);
			builder.AddComponentParameter(31, "Height", "200px");
			builder.CloseComponent();
			return;
		}

		var players = FilterPlayersFunc(NearbyPlayersRank).ToList();
		// A single remaining entry is treated like none and falls through to EmptyMessage.
		if (players.Count > 1)
		{
			foreach (var player in players)
			{
				var pointsBadgeColor = Color.Success;
				var nameBadgeColor = Color.Success;
				// Colour follows the rank number: with CurrentRank 5, key 5 gets Warning, key 7 (a
				// lower placing) gets Info, and key 3 keeps Success.
				if (player.Key == CurrentRank)
				{
					pointsBadgeColor = Color.Warning;
					nameBadgeColor = Color.Warning;
				}
				else if (player.Key > CurrentRank)
				{
					pointsBadgeColor = Color.Info;
					nameBadgeColor = Color.Info;
				}

				builder.OpenComponent<PlayerRankCard>(16);
				builder.AddComponentParameter(17, "Rank", player.Key);
				builder.AddComponentParameter(18, "Player", player.Value);
				builder.AddComponentParameter(19, "EloType", EloType);
				builder.AddComponentParameter(20, "Region", Region);
				builder.AddComponentParameter(21, "PointsBadgeColor", pointsBadgeColor);
				builder.AddComponentParameter(22, "NameBadgeColor", nameBadgeColor);
				builder.CloseComponent();
			}
			return;
		}

		builder.OpenComponent<MudText>(23);
		builder.AddComponentParameter(24, "Align", Align.Center);
		builder.AddComponentParameter(25, "Typo", Typo.body2);
		builder.AddComponentParameter(26, "Class", "mafia-text-secondary");
		builder.AddAttribute(27, "ChildContent", (RenderFragment)(emptyBuilder =>
		{
			emptyBuilder.AddContent(28, EmptyMessage);
		}));
		builder.CloseComponent();
	}
}
