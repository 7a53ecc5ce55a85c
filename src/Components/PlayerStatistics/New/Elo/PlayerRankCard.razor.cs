/*
 * Renders one leaderboard entry as a link that opens the player's rating page in a new tab, built
 * from the player's id, the rating type and the optional region. Inside, a MudGrid splits the row
 * 2/8/2: the rank number on the left, the avatar in the middle and an empty column on the right.
 * The avatar is wrapped in two nested badges. The outer badge shows the name above it and the
 * inner one shows the post-tournament rating below it, each coloured by a parameter the caller
 * sets. The card keeps no state and renders only from its parameters.
 */
using CalnoLix.Models;
using CalnoLix.Models.DTOs;
using CalnoLix.Utils;
using CalnoLix.WebUI.Pages;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace CalnoLix.WebUI.Components.PlayerStatistics.New.Elo;

public class PlayerRankCard : ComponentBase
{
	[Parameter, EditorRequired]
	public required int Rank { get; set; }

	[Parameter, EditorRequired]
	public required EloRatingByTournamentDto Player { get; set; }

	[Parameter, EditorRequired]
	public required MafiaEloType EloType { get; set; }

	/// <summary>
	/// Nullable yet required: a caller must set it explicitly, and a null is passed on unchanged to
	/// the URL builder.
	/// </summary>
	[Parameter, EditorRequired]
	public required Regions? Region { get; set; }

	/// <summary>
	/// These defaults apply only when the caller omits the colours; PlayerRankGroup always supplies
	/// both.
	/// </summary>
	[Parameter]
	public Color PointsBadgeColor { get; set; } = Color.Info;

	[Parameter]
	public Color NameBadgeColor { get; set; } = Color.Dark;

	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		builder.OpenComponent<MudLink>(0);
		builder.AddComponentParameter(1, "Href", PageRoutes.BuildPlayerEloUrl(Player.PlayerInfo.PlayerId, EloType, Region));
		builder.AddComponentParameter(2, "Target", "_blank");
		builder.AddAttribute(3, "ChildContent", (RenderFragment)(linkBuilder =>
		{
			linkBuilder.OpenComponent<MudGrid>(4);
			linkBuilder.AddAttribute(5, "ChildContent", (RenderFragment)(gridBuilder =>
			{
				gridBuilder.OpenComponent<MudItem>(6);
				gridBuilder.AddComponentParameter(7, "xs", 2);
				gridBuilder.AddComponentParameter(8, "Class", "align-content-center");
				gridBuilder.AddAttribute(9, "ChildContent", (RenderFragment)(rankItemBuilder =>
				{
					rankItemBuilder.OpenComponent<MudText>(10);
					rankItemBuilder.AddComponentParameter(11, "Typo", Typo.subtitle1);
					rankItemBuilder.AddComponentParameter(12, "Class", "mafia-text-primary");
					rankItemBuilder.AddComponentParameter(13, "Align", Align.Left);
					rankItemBuilder.AddAttribute(14, "ChildContent", (RenderFragment)(textBuilder =>
					{
						// The rank is followed by a literal dot, so rank 3 shows as "3.".
						textBuilder.AddContent(15, Rank);
						textBuilder.AddContent(16, ".");
					}));
					rankItemBuilder.CloseComponent();
				}));
				gridBuilder.CloseComponent();
				gridBuilder.AddMarkupContent(17, "\n        ");

				gridBuilder.OpenComponent<MudItem>(18);
				gridBuilder.AddComponentParameter(19, "xs", 8);
				gridBuilder.AddComponentParameter(20, "Class", "align-content-center");
				gridBuilder.AddAttribute(21, "ChildContent", (RenderFragment)(playerItemBuilder =>
				{
					playerItemBuilder.OpenComponent<MudBadge>(22);
					playerItemBuilder.AddComponentParameter(23, "Origin", Origin.TopCenter);
					playerItemBuilder.AddComponentParameter(24, "Content", (object)Player.PlayerInfo.Name);
					playerItemBuilder.AddComponentParameter(25, "Bordered", true);
					playerItemBuilder.AddComponentParameter(26, "Overlap", true);
					playerItemBuilder.AddComponentParameter(27, "Color", NameBadgeColor);
					playerItemBuilder.AddAttribute(28, "ChildContent", (RenderFragment)(nameBadgeBuilder =>
					{
						nameBadgeBuilder.OpenComponent<MudBadge>(29);
						nameBadgeBuilder.AddComponentParameter(30, "Origin", Origin.BottomCenter);
						// EloAfter is rounded to one decimal using the current culture's
						// separator, so 1523.46 becomes "1523.5".
						nameBadgeBuilder.AddComponentParameter(31, "Content", (object)Player.EloAfter.ToString("F1"));
						nameBadgeBuilder.AddComponentParameter(32, "Bordered", true);
						nameBadgeBuilder.AddComponentParameter(33, "Overlap", true);
						nameBadgeBuilder.AddComponentParameter(34, "Color", PointsBadgeColor);
						nameBadgeBuilder.AddComponentParameter(35, "Max", int.MaxValue);
						nameBadgeBuilder.AddAttribute(36, "ChildContent", (RenderFragment)(pointsBadgeBuilder =>
						{
							pointsBadgeBuilder.OpenComponent<MudAvatar>(37);
							pointsBadgeBuilder.AddComponentParameter(38, "Size", Size.Large);
							// The inline size fixes the avatar at 96 by 96 pixels, whatever the
							// Large preset would give.
							pointsBadgeBuilder.AddComponentParameter(39, "Style", "height: 96px; width: 96px;");
							pointsBadgeBuilder.AddComponentParameter(40, "Variant", Variant.Outlined);
							pointsBadgeBuilder.AddAttribute(41, "ChildContent", (RenderFragment)(avatarBuilder =>
							{
								avatarBuilder.OpenComponent<MudImage>(42);
								avatarBuilder.AddComponentParameter(43, "Src", Player.PlayerInfo.AvatarUrl);
								avatarBuilder.AddComponentParameter(44, "Alt", Player.PlayerInfo.Name);
								avatarBuilder.CloseComponent();
							}));
							pointsBadgeBuilder.CloseComponent();
						}));
						nameBadgeBuilder.CloseComponent();
					}));
					playerItemBuilder.CloseComponent();
				}));
				gridBuilder.CloseComponent();
				gridBuilder.AddMarkupContent(45, "\n        ");

				// This empty 2-column item mirrors the rank column, so the 8-column player block
				// stays centred in the 12-column row.
				gridBuilder.OpenComponent<MudItem>(46);
				gridBuilder.AddComponentParameter(47, "xs", 2);
				gridBuilder.CloseComponent();
			}));
			linkBuilder.CloseComponent();
		}));
		builder.CloseComponent();
	}
}
