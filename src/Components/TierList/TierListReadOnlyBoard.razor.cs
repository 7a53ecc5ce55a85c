/*
 * Shows a tier-list board that cannot be edited, with each player in the tier named by its
 * placement or in a tray of unplaced players. OnParametersSet rebuilds the item list from the
 * three parameters. The render helpers filter that list for each tier, pick a tier color and form
 * an initial for the player's avatar.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalnoLix.Models.DTOs.Pairwise;
using CalnoLix.Models.DTOs.TierList;
using CalnoLix.WebUI.Services.Interfaces;
using Microsoft.AspNetCore.Components;

namespace CalnoLix.WebUI.Components.TierList;

public partial class TierListReadOnlyBoard : BaseViewComponent
{
    private static readonly string[] DefaultPalette =
    {
        "#ff7f7f", "#ffb27f", "#ffd97f", "#ffff7f", "#bfff7f", "#7fe08a", "#7fd4ff", "#b39dff"
    };

    [Parameter]
    public List<TierListTierDto> Tiers { get; set; } = new();

    [Parameter]
    public List<PairwisePlayerCardDto> Players { get; set; } = new();

    [Parameter]
    public List<TierListPlacementDto> Placements { get; set; } = new();

    private sealed class Item
    {
        public int? TierOrder { get; set; }
        public int Position { get; set; }
        public PairwisePlayerCardDto Player { get; set; } = new();
    }

    private List<Item> items = new();

    private List<Item> TrayItems =>
        items.Where(item => !item.TierOrder.HasValue).ToList();

    protected override void OnParametersSet()
    {
        var validOrders = Tiers.Select(tier => tier.TierOrder).ToHashSet();
        // When a player has several placements, the first one in input order is used.
        var placementByPlayer = Placements
            .GroupBy(placement => placement.PlayerId)
            .ToDictionary(group => group.Key, group => group.First());

        items = Players
            .Select(player =>
            {
                placementByPlayer.TryGetValue(player.PlayerId, out var placement);
                var tierOrder = placement?.TierOrder;
                // A placement that points at a tier order missing from Tiers sends the player to
                // the tray, so the player is still shown.
                if (tierOrder.HasValue && !validOrders.Contains(tierOrder.Value))
                {
                    tierOrder = null;
                }

                return new Item
                {
                    Player = player,
                    TierOrder = tierOrder,
                    Position = placement?.Position ?? int.MaxValue
                };
            })
            .OrderBy(item => item.Position)
            .ToList();
    }

    private IEnumerable<Item> ItemsInTier(int tierOrder) =>
        items.Where(item => item.TierOrder == tierOrder);

    /// <summary>
    /// A blank ColorHex falls back to the palette by tier order. For example, order 9 picks index 9
    /// % 8 = 1, "#ffb27f", and Math.Abs maps order -3 to index 3.
    /// </summary>
    private string TierColor(TierListTierDto tier) =>
        !string.IsNullOrWhiteSpace(tier.ColorHex)
            ? tier.ColorHex!
            : DefaultPalette[Math.Abs(tier.TierOrder) % DefaultPalette.Length];

    /// <summary>
    /// A blank name gives "?", and any other name gives its first non-space character in upper
    /// case.
    /// </summary>
    private static string Initial(string name) =>
        string.IsNullOrWhiteSpace(name) ? "?" : name.Trim()[..1].ToUpperInvariant();
}
