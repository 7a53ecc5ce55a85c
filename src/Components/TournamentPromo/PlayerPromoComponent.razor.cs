/*
 * Renders a player's personal statistics card in one of two layouts, chosen by the Compact
 * parameter. BuildRenderTree takes the current rating from AllRolesStatistics, maps it to a status
 * and then to a colour, and passes that colour to either CompactCard or FullCard. Each card builds
 * nested RenderFragment lambdas, and each nested builder numbers its sequences again from 0. Both
 * layouts read every statistics parameter through the tooltip properties, so all five statistics
 * DTOs must be set before the first render. The repeated row and field markup comes from two
 * static helpers, CompactRow and StatField.
 */
using System.Globalization;
using System.Linq;
using CalnoLix.Models.DTOs.PlayerStatistics;
using CalnoLix.Models.DTOs;
using CalnoLix.WebUI.Components.Common;
using CalnoLix.WebUI.Components.Players;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace CalnoLix.WebUI.Components.TournamentPromo;

/// <summary>
/// Derives from BaseViewComponent, which supplies the CurrentBreakpoint value used to pick the root
/// width.
/// </summary>
public class PlayerPromoComponent : BaseViewComponent
{
    /// <summary>
    /// Both layouts show this title as their heading.
    /// </summary>
    private const string PersonalStatisticsTitle = "Личная статистика";
    /// <summary>
    /// Every read-only field that StatField creates gets this inline style.
    /// </summary>
    private const string FieldStyle = "font-size:small; margin-top: 0px;";

    /// <summary>
    /// These constants hold inner SVG markup, not icon names. StatField passes them as
    /// AdornmentIcon, and only the full layout uses them.
    /// </summary>
    private const string LxIcon = "<path d=\"M.01 0h24v24h-24z\" fill=\"none\"/><path d=\"M19.01 3h-14c-1.1 0-2 .9-2 2v14c0 1.1.9 2 2 2h14c1.1 0 2-.9 2-2V5c0-1.1-.9-2-2-2zm-4 7.5c0 .83-.67 1.5-1.5 1.5.83 0 1.5.67 1.5 1.5V15c0 1.11-.9 2-2 2h-4v-2h4v-2h-2v-2h2V9h-4V7h4c1.1 0 2 .89 2 2v1.5z\"/>";
    private const string SheriffKillIcon = "<g><g><path d=\"M0,0h24v24H0V0z\" fill=\"none\"/></g></g><g><path d=\"M12,8.89L12.94,12h2.82l-2.27,1.62l0.93,3.01L12,14.79l-2.42,1.84l0.93-3.01L8.24,12h2.82L12,8.89 M12,2l-2.42,8H2 l6.17,4.41L5.83,22L12,17.31L18.18,22l-2.35-7.59L22,10h-7.58L12,2L12,2z\"/></g>";
    private const string AllRolesIcon = "<rect fill=\"none\" height=\"24\" width=\"24\"/><g><path d=\"M12,12.75c1.63,0,3.07,0.39,4.24,0.9c1.08,0.48,1.76,1.56,1.76,2.73L18,18H6l0-1.61c0-1.18,0.68-2.26,1.76-2.73 C8.93,13.14,10.37,12.75,12,12.75z M4,13c1.1,0,2-0.9,2-2c0-1.1-0.9-2-2-2s-2,0.9-2,2C2,12.1,2.9,13,4,13z M5.13,14.1 C4.76,14.04,4.39,14,4,14c-0.99,0-1.93,0.21-2.78,0.58C0.48,14.9,0,15.620,16.430,16.43V18l4.5,0v-1.61C4.5,15.56,4.73,14.78,5.13,14.1z M20,13c1.1,0,2-0.9,2-2c0-1.1-0.9-2-2-2s-2,0.9-2,2C18,12.1,18.9,13,20,13z M24,16.43c0-0.81-0.48-1.53-1.22-1.85 C21.93,14.21,20.99,14,20,14c-0.39,0-0.76,0.04-1.13,0.1c0.4,0.68,0.63,1.46,0.63,2.29V18l4.5,0V16.43z M12,6c1.66,0,3,1.34,3,3 c0,1.66-1.34,3-3,3s-3-1.34-3-3C9,7.34,10.34,6,12,6z\"/></g>";
    private const string CitizenIcon = "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M1 21h4V9H1v12zm22-11c0-1.1-.9-2-2-2h-6.31l.95-4.57.03-.32c0-.41-.17-.79-.44-1.06L14.17 1 7.59 7.59C7.22 7.95 7 8.45 7 9v10c0 1.1.9 2 2 2h9c.83 0 1.54-.5 1.84-1.22l3.02-7.05c.09-.23.14-.47.14-.73v-2z\"/>";
    private const string AddPointsIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 13h-6v6h-2v-6H5v-2h6V5h2v6h6v2z\"/>";
    private const string SheriffIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 17.27 18.18 21l-1.64-7.03L22 9.24l-7.19-.61L12 2 9.19 8.63 2 9.24l5.46 4.73L5.82 21z\"/>";
    private const string MafiaIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M15 3H6c-.83 0-1.54.5-1.84 1.22l-3.02 7.05c-.09.23-.14.47-.14.73v2c0 1.1.9 2 2 2h6.31l-.95 4.57-.03.32c0 .41.17.79.44 1.06L9.83 23l6.59-6.59c.36-.36.58-.86.58-1.41V5c0-1.1-.9-2-2-2zm4 0v12h4V3h-4z\"/>";
    private const string DonIcon = "<path d=\"M18,3A2,2 0 0,1 20,5C20,5.81 19.5,6.5 18.83,6.82L17,13.15V18H7V13.15L5.17,6.82C4.5,6.5 4,5.81 4,5A2,2 0 0,1 6,3A2,2 0 0,1 8,5C8,5.5 7.82,5.95 7.5,6.3L10.3,9.35L10.83,5.62C10.33,5.26 10,4.67 10,4A2,2 0 0,1 12,2A2,2 0 0,1 14,4C14,4.67 13.67,5.26 13.17,5.62L13.7,9.35L16.47,6.29C16.18,5.94 16,5.5 16,5A2,2 0 0,1 18,3M5,20H19V22H5V20Z\"/>";

    /// <summary>
    /// When true, the compact layout renders; otherwise the full fixed-width layout renders.
    /// </summary>
    [Parameter] public bool Compact { get; set; }
    /// <summary>
    /// Both layouts pass this to the avatar. The compact layout also reads its Name directly, so it
    /// must not be null there.
    /// </summary>
    [Parameter] public MafiaPlayerInfoDto PlayerInfo { get; set; }
    /// <summary>
    /// The win rate, rating, ЛХ, ПУ and sheriff-kill figures all come from this object, and both
    /// layouts read it.
    /// </summary>
    [Parameter] public IndividualPlayerRoleStatisticsDto AllRolesStatistics { get; set; }
    [Parameter] public IndividualPlayerRoleStatisticsDto CitizenStatistics { get; set; }
    [Parameter] public IndividualPlayerRoleStatisticsDto SheriffStatistics { get; set; }
    [Parameter] public IndividualPlayerRoleStatisticsDto MafiaStatistics { get; set; }
    [Parameter] public IndividualPlayerRoleStatisticsDto DonStatistics { get; set; }

    /// <summary>
    /// Tooltip texts are rebuilt on every access and use the current culture. For example, Wins 12
    /// and GamesCount 30 give "(12 раз из 30 игр)".
    /// </summary>
    private string AllRolesTooltip => $"Винрейт за все роли ({AllRolesStatistics.Wins} раз из {AllRolesStatistics.GamesCount} игр)";
    private string CitizenTooltip => $"Винрейт мирным ({CitizenStatistics.Wins} раз из {CitizenStatistics.GamesCount} игр)";
    private string CitizenAddPointsTooltip => $"Игр с допом мирным ({CitizenStatistics.GamesWithAddPointsCount} раз из {CitizenStatistics.GamesCount} игр)";
    private string SheriffTooltip => $"Винрейт шерифом ({SheriffStatistics.Wins} раз из {SheriffStatistics.GamesCount} игр)";
    private string MafiaTooltip => $"Винрейт мафией ({MafiaStatistics.Wins} раз из {MafiaStatistics.GamesCount} игр)";
    private string DonTooltip => $"Винрейт доном ({DonStatistics.Wins} раз из {DonStatistics.GamesCount} игр)";
    /// <summary>
    /// Aggregate joins each LxCounts entry as LxString, "-", Count and "шт.; ", keeping the
    /// separator after the last entry. Entries ("X",2) and ("Y",1) give "Средний ЛХ (X-2шт.;
    /// Y-1шт.; )". An empty list gives "Средний ЛХ ()".
    /// </summary>
    private string LxTooltip => "Средний ЛХ (" + AllRolesStatistics.LxCounts.Aggregate("", (t, c) => t + c.LxString + "-" + c.Count.ToString() + "шт.; ") + ")";
    private string FirstBloodTooltip => $"Частота ПУ ({AllRolesStatistics.CountOfFirstBlood} раз)";
    /// <summary>
    /// The denominator here is BlackGamesCount rather than GamesCount, unlike the other tooltips.
    /// </summary>
    private string SheriffKillTooltip => $"Частота убийств шерифа в первую ночь ({AllRolesStatistics.SheriffKillCount} раз из {AllRolesStatistics.BlackGamesCount} черных карт)";

    /// <summary>
    /// Wraps whichever card is chosen in a single div whose width class depends on the breakpoint.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The null-conditional chain yields null when Elo or CurrentElo is missing, so elo is
        // nullable from here on.
        var elo = AllRolesStatistics.Elo?.CurrentElo?.EloAfter;
        // A missing rating counts as 0 only when choosing the status and colour. The compact meta
        // line still shows "-" for it.
        var eloStatus = EloRatingByTournamentDto.GetEloStatus(elo ?? 0);
        var eloColor = CommonMafiaExtensions.GetColorByEloStatus(eloStatus);
        // Breakpoints at or below Sm in enum order get the full-width class; larger ones get half
        // width.
        var rootClass = CurrentBreakpoint <= Breakpoint.Sm ? "player-promo-root w-100" : "player-promo-root w-50";

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", rootClass);
        // The two branches use distinct sequence numbers, 2 and 3, so the diff treats a switch
        // between layouts as replacing the content rather than updating it.
        if (Compact)
        {
            builder.AddContent(2, CompactCard(elo, eloColor));
        }
        else
        {
            builder.AddContent(3, FullCard(eloColor));
        }
        builder.CloseElement();
    }

    /// <summary>
    /// The returned fragment captures elo and eloColor and runs only when rendered. It lays out the
    /// header, then the avatar with name and rating, then the overall win rate inside a tooltip,
    /// then seven tooltip rows.
    /// </summary>
    private RenderFragment CompactCard(decimal? elo, string eloColor) => builder =>
    {
        builder.OpenComponent<MudCard>(0);
        builder.AddComponentParameter(1, "Class", "player-promo-card--compact mafia-card-light");
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(card =>
        {
            card.OpenElement(0, "div");
            card.AddAttribute(1, "class", "player-promo-card__header");
            card.OpenComponent<MudText>(2);
            card.AddComponentParameter(3, "Typo", Typo.caption);
            card.AddComponentParameter(4, "Class", "player-promo-card__title");
            card.AddAttribute(5, "ChildContent", (RenderFragment)(text => text.AddContent(0, PersonalStatisticsTitle)));
            card.CloseComponent();
            card.CloseElement();

            card.OpenElement(6, "div");
            card.AddAttribute(7, "class", "player-promo-card__identity");
            card.OpenElement(8, "div");
            card.AddAttribute(9, "class", "player-promo-card__avatar-shell");
            card.OpenComponent<PlayerAvatarComponent>(10);
            card.AddComponentParameter(11, "OpponentPlayer", PlayerInfo);
            card.AddComponentParameter(12, "Size", Size.Large);
            // The avatar border uses the colour derived from the rating status, so the ring
            // matches the player's rating band.
            card.AddComponentParameter(13, "BorderColor", eloColor);
            // The avatar's own name label is turned off because the name is rendered separately in
            // the identity-copy block beside it.
            card.AddComponentParameter(14, "ShowPlayerName", false);
            card.AddComponentParameter(15, "AvatarClass", "player-promo-card__avatar-image");
            card.CloseComponent();
            card.CloseElement();
            card.OpenElement(16, "div");
            card.AddAttribute(17, "class", "player-promo-card__identity-copy");
            card.OpenComponent<MudText>(18);
            card.AddComponentParameter(19, "Typo", Typo.subtitle2);
            card.AddComponentParameter(20, "Class", "player-promo-card__name");
            card.AddAttribute(21, "ChildContent", (RenderFragment)(text => text.AddContent(0, PlayerInfo.Name)));
            card.CloseComponent();
            card.OpenComponent<MudText>(22);
            card.AddComponentParameter(23, "Typo", Typo.caption);
            card.AddComponentParameter(24, "Class", "player-promo-card__meta");
            card.AddAttribute(25, "ChildContent", (RenderFragment)(text =>
                text.AddContent(0, $"ELO {elo?.ToString("F0", CultureInfo.InvariantCulture) ?? "-"} · {AllRolesStatistics.GamesCount} игр")));
            card.CloseComponent();
            card.CloseElement();
            card.CloseElement();

            card.OpenComponent<MudTooltip>(26);
            card.AddComponentParameter(27, "Text", AllRolesTooltip);
            card.AddAttribute(28, "ChildContent", (RenderFragment)(tooltip =>
            {
                tooltip.OpenElement(0, "div");
                tooltip.AddAttribute(1, "class", "player-promo-card__hero");
                tooltip.AddMarkupContent(2, "<span class=\"player-promo-card__hero-label\">Винрейт</span>");
                tooltip.OpenElement(3, "span");
                tooltip.AddAttribute(4, "class", "player-promo-card__hero-value");
                // WinRate is printed to two decimals in the current culture with "%" appended and
                // no scaling, so 56.666 becomes "56.67%".
                tooltip.AddContent(5, $"{AllRolesStatistics.WinRate:F2}%");
                tooltip.CloseElement();
                tooltip.CloseElement();
            }));
            card.CloseComponent();

            card.OpenElement(29, "div");
            card.AddAttribute(30, "class", "player-promo-card__stats");
            // The second argument becomes a CSS modifier suffix. Citizen and sheriff rows share
            // "red", mafia and don share "dark", and the last three rows share "utility".
            card.AddContent(31, CompactRow(CitizenTooltip, "red", "Мирный", $"{CitizenStatistics.WinRate:F2}%"));
            card.AddContent(32, CompactRow(SheriffTooltip, "red", "Шериф", $"{SheriffStatistics.WinRate:F2}%"));
            card.AddContent(33, CompactRow(MafiaTooltip, "dark", "Мафия", $"{MafiaStatistics.WinRate:F2}%"));
            card.AddContent(34, CompactRow(DonTooltip, "dark", "Дон", $"{DonStatistics.WinRate:F2}%"));
            // LxRate is the only compact value shown without a "%" suffix.
            card.AddContent(35, CompactRow(LxTooltip, "utility", "ЛХ", $"{AllRolesStatistics.LxRate:F2}"));
            card.AddContent(36, CompactRow(FirstBloodTooltip, "utility", "ПУ", $"{AllRolesStatistics.FirstBloodRate:F2}%"));
            card.AddContent(37, CompactRow(SheriffKillTooltip, "utility", "Шериф ПУ", $"{AllRolesStatistics.SheriffKillRate:F2}%"));
            card.CloseElement();
        }));
        builder.CloseComponent();
    };

    /// <summary>
    /// The method is static and depends only on its arguments. It wraps a label/value pair in a
    /// tooltip, and the modifier is appended to the row class, so "red" yields
    /// "player-promo-card__row--red".
    /// </summary>
    private static RenderFragment CompactRow(string tooltipText, string modifier, string label, string value) => builder =>
    {
        builder.OpenComponent<MudTooltip>(0);
        builder.AddComponentParameter(1, "Text", tooltipText);
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(tooltip =>
        {
            tooltip.OpenElement(0, "div");
            tooltip.AddAttribute(1, "class", $"player-promo-card__row player-promo-card__row--{modifier}");
            tooltip.OpenElement(2, "span");
            tooltip.AddAttribute(3, "class", "player-promo-card__row-label");
            tooltip.AddContent(4, label);
            tooltip.CloseElement();
            tooltip.OpenElement(5, "span");
            tooltip.AddAttribute(6, "class", "player-promo-card__row-value");
            tooltip.AddContent(7, value);
            tooltip.CloseElement();
            tooltip.CloseElement();
        }));
        builder.CloseComponent();
    };

    /// <summary>
    /// Builds a 150px-wide card with a title over a centred row of two columns. The left column
    /// holds the avatar and the ЛХ, ПУ and sheriff-kill fields. The right column holds the six
    /// per-role win-rate fields. Here eloColor affects only the avatar border.
    /// </summary>
    private RenderFragment FullCard(string eloColor) => builder =>
    {
        builder.OpenComponent<MudCard>(0);
        builder.AddComponentParameter(1, "Class", "p-1 mafia-card-light");
        builder.AddComponentParameter(2, "Style", "width: 150px;");
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(card =>
        {
            card.OpenComponent<MudText>(0);
            card.AddComponentParameter(1, "Typo", Typo.subtitle2);
            card.AddComponentParameter(2, "Align", Align.Center);
            card.AddAttribute(3, "ChildContent", (RenderFragment)(text => text.AddContent(0, PersonalStatisticsTitle)));
            card.CloseComponent();

            card.OpenComponent<MudStack>(4);
            card.AddComponentParameter(5, "Row", true);
            card.AddComponentParameter(6, "AlignItems", (AlignItems?)AlignItems.Center);
            card.AddComponentParameter(7, "Justify", (Justify?)Justify.Center);
            // Spacing 0 keeps the stacked fields packed tightly inside the narrow fixed-width
            // card.
            card.AddComponentParameter(8, "Spacing", 0);
            card.AddAttribute(9, "ChildContent", (RenderFragment)(row =>
            {
                row.OpenComponent<MudStack>(0);
                row.AddComponentParameter(1, "AlignItems", (AlignItems?)AlignItems.Center);
                row.AddComponentParameter(2, "Justify", (Justify?)Justify.FlexStart);
                row.AddComponentParameter(3, "Spacing", 0);
                row.AddAttribute(4, "ChildContent", (RenderFragment)(column =>
                {
                    column.OpenComponent<PlayerAvatarComponent>(0);
                    column.AddComponentParameter(1, "OpponentPlayer", PlayerInfo);
                    column.AddComponentParameter(2, "Size", Size.Large);
                    column.AddComponentParameter(3, "BorderColor", eloColor);
                    column.CloseComponent();
                    column.AddContent(4, StatField(LxTooltip, $"{AllRolesStatistics.LxRate:F2}", LxIcon, null, Color.Error));
                    // This field passes a text adornment instead of an icon. StatField then omits
                    // AdornmentIcon and sets AdornmentText to "ПУ".
                    column.AddContent(5, StatField(FirstBloodTooltip, $"{AllRolesStatistics.FirstBloodRate:F2}%", null, "ПУ", Color.Error));
                    column.AddContent(6, StatField(SheriffKillTooltip, $"{AllRolesStatistics.SheriffKillRate:F2}%", SheriffKillIcon, null, Color.Dark));
                }));
                row.CloseComponent();

                row.OpenComponent<MudStack>(5);
                row.AddComponentParameter(6, "AlignItems", (AlignItems?)AlignItems.Center);
                row.AddComponentParameter(7, "Justify", (Justify?)Justify.FlexStart);
                row.AddComponentParameter(8, "Spacing", 0);
                row.AddAttribute(9, "ChildContent", (RenderFragment)(column =>
                {
                    column.AddContent(0, StatField(AllRolesTooltip, $"{AllRolesStatistics.WinRate:F2}%", AllRolesIcon, null, Color.Primary));
                    column.AddContent(1, StatField(CitizenTooltip, $"{CitizenStatistics.WinRate:F2}%", CitizenIcon, null, Color.Error));
                    // This field shows GamesWithAddPointsRate, which uses the separate
                    // CitizenAddPointsTooltip, rather than a win rate.
                    column.AddContent(2, StatField(CitizenAddPointsTooltip, $"{CitizenStatistics.GamesWithAddPointsRate:F2}%", AddPointsIcon, null, Color.Error));
                    column.AddContent(3, StatField(SheriffTooltip, $"{SheriffStatistics.WinRate:F2}%", SheriffIcon, null, Color.Warning));
                    column.AddContent(4, StatField(MafiaTooltip, $"{MafiaStatistics.WinRate:F2}%", MafiaIcon, null, Color.Dark));
                    column.AddContent(5, StatField(DonTooltip, $"{DonStatistics.WinRate:F2}%", DonIcon, null, Color.Info));
                }));
                row.CloseComponent();
            }));
            card.CloseComponent();
        }));
        builder.CloseComponent();
    };

    /// <summary>
    /// Uses a read-only MudTextField as a labelled display value inside a tooltip. Either
    /// adornmentIcon or adornmentText may be null, and a null one is not passed at all, so the
    /// field keeps its own default for that parameter.
    /// </summary>
    private static RenderFragment StatField(string tooltipText, string text, string adornmentIcon, string adornmentText, Color adornmentColor) => builder =>
    {
        builder.OpenComponent<MudTooltip>(0);
        builder.AddComponentParameter(1, "Text", tooltipText);
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(tooltip =>
        {
            tooltip.OpenComponent<MudTextField<string>>(0);
            tooltip.AddComponentParameter(1, "Margin", Margin.None);
            tooltip.AddComponentParameter(2, "Class", "mt-0");
            tooltip.AddComponentParameter(3, "Text", text);
            tooltip.AddComponentParameter(4, "DisableUnderLine", "true");
            // Adornment.Start puts the icon or text before the value.
            tooltip.AddComponentParameter(5, "Adornment", Adornment.Start);
            // The sequence numbers 6 and 7 stay fixed whether or not these optional parameters are
            // emitted, which keeps diffing stable between renders.
            if (adornmentIcon != null)
            {
                tooltip.AddComponentParameter(6, "AdornmentIcon", adornmentIcon);
            }
            if (adornmentText != null)
            {
                tooltip.AddComponentParameter(7, "AdornmentText", adornmentText);
            }
            // The colour is passed unconditionally, so it applies to whichever adornment was
            // supplied.
            tooltip.AddComponentParameter(8, "AdornmentColor", adornmentColor);
            tooltip.AddComponentParameter(9, "Variant", Variant.Text);
            // ReadOnly together with the Text variant makes the field act as styled static text
            // that the user cannot edit.
            tooltip.AddComponentParameter(10, "ReadOnly", true);
            tooltip.AddComponentParameter(11, "Style", FieldStyle);
            tooltip.CloseComponent();
        }));
        builder.CloseComponent();
    };
}
