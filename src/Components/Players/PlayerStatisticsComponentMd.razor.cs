/*
 * Renders a desktop player statistics page with MudBlazor components. A filter row sits at the
 * top. Once statistics exist it shows top-three pair tiles, referee tops, the player's own summary
 * and per-tournament table, and one best-game card for each of four roles. All state and helpers
 * come from the BasePlayerStatisticsOldComponent base, apart from MafiaHelpers, and this class
 * only lays them out. The filter row receives Filter and Loading and sends refresh requests back
 * through OnRefresh, which runs RefreshStatistics here. While Statistics is null the body is a
 * progress placeholder instead. Typed data-grid columns are added through TypeInference helpers so
 * each column's property type follows its lambda.
 */
using CalnoLix.DAL.DboModels.DboCustomResults;
using CalnoLix.Models.DTOs.PlayerStatistics;
using CalnoLix.Utils;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace CalnoLix.WebUI.Components.Players;

/// <summary>
/// Holds only render logic. Every member it reads other than MafiaHelpers is inherited, so a change
/// to how statistics are fetched, filtered or styled belongs in the base, and a change here alters
/// layout only.
/// </summary>
public class PlayerStatisticsComponentMd : BasePlayerStatisticsOldComponent
{
    /// <summary>
    /// Builds the whole view on each render. The first integer in each builder call is a sequence
    /// number tied to that position in the markup. The renderer diffs consecutive renders by these
    /// numbers, so they must stay constant, unique and increasing within this method. New elements
    /// need fresh literal numbers, never computed ones. Every Open call needs a matching Close at
    /// the same depth, or the frames end up under the wrong parent.
    /// </summary>
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        // MudGrid is the outer container. Each MudItem below sets its width with xs on MudBlazor's
        // 12-column scale: 12 spans a full row, 6 is half and 3 is a quarter, so items wrap into
        // rows by those widths.
        __builder.OpenComponent<MudBlazor.MudGrid>(0);
        // Child content is passed as RenderFragment lambdas. They run when the child component
        // renders, not at this point, so the Statistics reads inside them see the value current at
        // that moment. Each nesting depth uses its own builder variable (__builder2, __builder3
        // and so on) so frames land in the right parent.
        __builder.AddAttribute(1, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
        {
            // The filter row comes before the Statistics check, so it renders in both the loaded
            // and the placeholder branch and always spans the full width.
            __builder2.OpenComponent<MudBlazor.MudItem>(2);
            __builder2.AddComponentParameter(3, "xs", (int)(12));
            __builder2.AddAttribute(4, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
            {
                __builder3.OpenComponent<CalnoLix.WebUI.Components.Players.PlayerStatisticsFilterComponentDesktop>(5);
                // Filter and Loading are inherited state passed down unchanged. The filter
                // component sees new values each time this view renders, so a refresh that changes
                // Loading is reflected in the filter as well.
                __builder3.AddComponentParameter(6, "Filter", Filter);
                __builder3.AddComponentParameter(7, "Loading", Loading);
                // Creating the callback with this as receiver makes the framework re-render this
                // component after RefreshStatistics finishes, awaiting it if it returns a task.
                // The new Statistics or Loading value therefore appears without an explicit
                // StateHasChanged call.
                __builder3.AddComponentParameter(8, "OnRefresh", Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, RefreshStatistics));
                __builder3.CloseComponent();
            }
                                                                                       ));
            __builder2.CloseComponent();
            // Everything up to the matching else needs Statistics. When it is null, only the
            // filter row and the loading panel render. Inside this branch
            // Statistics.IndividualStatistics and its members are read without further checks, so
            // IndividualStatistics must be set whenever Statistics is.
            if (Statistics != null)
            {
                // Left half-width column holding two stacked papers: overall pair tops above and
                // referee tops below.
                __builder2.OpenComponent<MudBlazor.MudItem>(9);
                __builder2.AddComponentParameter(10, "xs", (int)(6));
                __builder2.AddAttribute(11, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                {
                    __builder3.OpenComponent<MudBlazor.MudStack>(12);
                    // h-100 with Justify.SpaceBetween stretches the stack to the row's height and
                    // pushes its two papers toward the top and bottom edges. Spacing 0 leaves the
                    // gap to the papers' own margins.
                    __builder3.AddComponentParameter(13, "Class", "d-flex flex-wrap h-100");
                    __builder3.AddComponentParameter(14, "Spacing", (int)(0));
                    __builder3.AddComponentParameter(15, "Justify", (MudBlazor.Justify?)MudBlazor.Justify.SpaceBetween);
                    __builder3.AddAttribute(16, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
                    {
                        __builder4.OpenComponent<MudBlazor.MudPaper>(17);
                        // mt-n1 is a negative top-margin class. The first paper of the right-hand
                        // column uses the same class, so the two columns start at the same offset.
                        __builder4.AddComponentParameter(18, "Class", "mt-n1");
                        __builder4.AddComponentParameter(19, "Elevation", (int)(3));
                        __builder4.AddAttribute(20, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) =>
                        {
                            __builder5.OpenComponent<MudBlazor.MudStack>(21);
                            // Spacing 1 puts a small gap between the heading and the two rows of
                            // tiles below it.
                            __builder5.AddComponentParameter(22, "Spacing", (int)(1));
                            __builder5.AddAttribute(23, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) =>
                            {
                                __builder6.OpenComponent<MudBlazor.MudText>(24);
                                __builder6.AddComponentParameter(25, "Class", "align-self-center");
                                __builder6.AddComponentParameter(26, "Typo", MudBlazor.Typo.h6);
                                __builder6.AddComponentParameter(27, "Color", MudBlazor.Color.Primary);
                                __builder6.AddComponentParameter(28, "Align", MudBlazor.Align.Center);
                                __builder6.AddAttribute(29, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder7) =>
                                {
                                    // Heading text reads as overall pair statistics with the total
                                    // number of games in brackets. The number shown is
                                    // IndividualStatistics.AllRoleStatistics.GamesCount. Fixed
                                    // text goes in through AddMarkupContent as raw markup, while
                                    // the value goes through AddContent, which encodes it as text.
                                    __builder7.AddMarkupContent(30, "Общая парная статистика (Всего игр в базе: ");
                                    __builder7.AddContent(31, Statistics.IndividualStatistics.AllRoleStatistics.GamesCount);
                                    __builder7.AddContent(32, ")");
                                }
                                                                                        ));
                                __builder6.CloseComponent();
                                // Whitespace frames between siblings reproduce the markup's
                                // indentation. They carry sequence numbers like any other frame
                                // and add nothing visible between flex items.
                                __builder6.AddMarkupContent(33, "\n                        ");
                                __builder6.OpenComponent<MudBlazor.MudStack>(34);
                                // Row stack lays out three tiles side by side, spread by
                                // justify-space-around with no extra spacing.
                                __builder6.AddComponentParameter(35, "Row", true);
                                __builder6.AddComponentParameter(36, "Class", "justify-space-around");
                                __builder6.AddComponentParameter(37, "Spacing", (int)(0));
                                __builder6.AddAttribute(38, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder7) =>
                                {
                                    // First of three pair tiles. Each TopNPlayersComponent
                                    // receives a list from Statistics, a title, a click URL
                                    // template, title typography and sizes. This title reads as
                                    // top 3 by games played together, and its list is Top3Games.
                                    __builder7.OpenComponent<CalnoLix.WebUI.Components.Players.TopNPlayersComponent>(39);
                                    __builder7.AddComponentParameter(40, "TopN", Statistics.Top3Games);
                                    __builder7.AddComponentParameter(41, "Title", "ТОП 3 по совместным играм:");
                                    // All six tiles in this paper receive Top3GamesUrlTemplate
                                    // with nothing appended. The red and black tiles further down
                                    // add role query values to the same template.
                                    __builder7.AddComponentParameter(42, "ClickUrlTemplate", Top3GamesUrlTemplate);
                                    __builder7.AddComponentParameter(43, "TitleTypo", MudBlazor.Typo.subtitle2);
                                    // The same three-size array, Medium followed by two Small,
                                    // goes to every top-three tile in this view. A new array is
                                    // built per tile on each render, so changing one tile's sizes
                                    // means editing only that copy.
                                    __builder7.AddComponentParameter(44, "Sizes", new MudBlazor.Size[] {
                                MudBlazor.Size.Medium,
                                MudBlazor.Size.Small,
                                MudBlazor.Size.Small});
                                    // ShowPercentage is set, to false, only on this tile. Every
                                    // other TopNPlayersComponent here leaves it at the component's
                                    // own default.
                                    __builder7.AddComponentParameter(45, "ShowPercentage", false);
                                    __builder7.CloseComponent();
                                    __builder7.AddMarkupContent(46, "\n                            ");
                                    __builder7.OpenComponent<CalnoLix.WebUI.Components.Players.TopNPlayersComponent>(47);
                                    // Wins at the same table come from Top3Win. The link template
                                    // is the same as the games tile's.
                                    __builder7.AddComponentParameter(48, "TopN", Statistics.Top3Win);
                                    __builder7.AddComponentParameter(49, "Title", "ТОП 3 по победам за одним столом:");
                                    __builder7.AddComponentParameter(50, "ClickUrlTemplate", Top3GamesUrlTemplate);
                                    __builder7.AddComponentParameter(51, "TitleTypo", MudBlazor.Typo.subtitle2);
                                    __builder7.AddComponentParameter(52, "Sizes", new MudBlazor.Size[] {
                                MudBlazor.Size.Medium,
                                MudBlazor.Size.Small,
                                MudBlazor.Size.Small});
                                    __builder7.CloseComponent();
                                    __builder7.AddMarkupContent(53, "\n                            ");
                                    __builder7.OpenComponent<CalnoLix.WebUI.Components.Players.TopNPlayersComponent>(54);
                                    // Losses at the same table come from Top3Loose. URL,
                                    // typography and sizes match its neighbours.
                                    __builder7.AddComponentParameter(55, "TopN", Statistics.Top3Loose);
                                    __builder7.AddComponentParameter(56, "Title", "ТОП 3 по поражениям за одним столом:");
                                    __builder7.AddComponentParameter(57, "ClickUrlTemplate", Top3GamesUrlTemplate);
                                    __builder7.AddComponentParameter(58, "TitleTypo", MudBlazor.Typo.subtitle2);
                                    __builder7.AddComponentParameter(59, "Sizes", new MudBlazor.Size[] {
                                MudBlazor.Size.Medium,
                                MudBlazor.Size.Small,
                                MudBlazor.Size.Small});
                                    __builder7.CloseComponent();
                                }
                                                                                        ));
                                __builder6.CloseComponent();
                                __builder6.AddMarkupContent(60, "\n                        ");
                                // Second row of four tiles, split by whether the pair played in
                                // the same colour (одноцвет) or in different colours (разноцвет).
                                __builder6.OpenComponent<MudBlazor.MudStack>(61);
                                __builder6.AddComponentParameter(62, "Row", true);
                                __builder6.AddComponentParameter(63, "Class", "justify-space-around");
                                __builder6.AddComponentParameter(64, "Spacing", (int)(0));
                                __builder6.AddAttribute(65, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder7) =>
                                {
                                    __builder7.OpenComponent<CalnoLix.WebUI.Components.Players.TopNPlayersComponent>(66);
                                    // Same-colour wins come from Top3WinSameTeam.
                                    __builder7.AddComponentParameter(67, "TopN", Statistics.Top3WinSameTeam);
                                    __builder7.AddComponentParameter(68, "Title", "ТОП 3 по победам в одноцвете:");
                                    __builder7.AddComponentParameter(69, "ClickUrlTemplate", Top3GamesUrlTemplate);
                                    __builder7.AddComponentParameter(70, "TitleTypo", MudBlazor.Typo.subtitle2);
                                    __builder7.AddComponentParameter(71, "Sizes", new MudBlazor.Size[] {
                                MudBlazor.Size.Medium,
                                MudBlazor.Size.Small,
                                MudBlazor.Size.Small});
                                    __builder7.CloseComponent();
                                    __builder7.AddMarkupContent(72, "\n                            ");
                                    __builder7.OpenComponent<CalnoLix.WebUI.Components.Players.TopNPlayersComponent>(73);
                                    // Same-colour losses come from Top3LooseSameTeam. Its title
                                    // omits the word "по" that the win titles use.
                                    __builder7.AddComponentParameter(74, "TopN", Statistics.Top3LooseSameTeam);
                                    __builder7.AddComponentParameter(75, "Title", "ТОП 3 поражения в одноцвете:");
                                    __builder7.AddComponentParameter(76, "ClickUrlTemplate", Top3GamesUrlTemplate);
                                    __builder7.AddComponentParameter(77, "TitleTypo", MudBlazor.Typo.subtitle2);
                                    __builder7.AddComponentParameter(78, "Sizes", new MudBlazor.Size[] {
                                MudBlazor.Size.Medium,
                                MudBlazor.Size.Small,
                                MudBlazor.Size.Small});
                                    __builder7.CloseComponent();
                                    __builder7.AddMarkupContent(79, "\n                            ");
                                    __builder7.OpenComponent<CalnoLix.WebUI.Components.Players.TopNPlayersComponent>(80);
                                    // Different-colour wins come from Top3WinDifTeam.
                                    __builder7.AddComponentParameter(81, "TopN", Statistics.Top3WinDifTeam);
                                    __builder7.AddComponentParameter(82, "Title", "ТОП 3 по победам в разноцвете:");
                                    __builder7.AddComponentParameter(83, "ClickUrlTemplate", Top3GamesUrlTemplate);
                                    __builder7.AddComponentParameter(84, "TitleTypo", MudBlazor.Typo.subtitle2);
                                    __builder7.AddComponentParameter(85, "Sizes", new MudBlazor.Size[] {
                                MudBlazor.Size.Medium,
                                MudBlazor.Size.Small,
                                MudBlazor.Size.Small});
                                    __builder7.CloseComponent();
                                    __builder7.AddMarkupContent(86, "\n                            ");
                                    __builder7.OpenComponent<CalnoLix.WebUI.Components.Players.TopNPlayersComponent>(87);
                                    // Different-colour losses come from Top3LooseDifTeam and close
                                    // the row.
                                    __builder7.AddComponentParameter(88, "TopN", Statistics.Top3LooseDifTeam);
                                    __builder7.AddComponentParameter(89, "Title", "ТОП 3 поражения в разноцвете:");
                                    __builder7.AddComponentParameter(90, "ClickUrlTemplate", Top3GamesUrlTemplate);
                                    __builder7.AddComponentParameter(91, "TitleTypo", MudBlazor.Typo.subtitle2);
                                    __builder7.AddComponentParameter(92, "Sizes", new MudBlazor.Size[] {
                                MudBlazor.Size.Medium,
                                MudBlazor.Size.Small,
                                MudBlazor.Size.Small});
                                    __builder7.CloseComponent();
                                }
                                                                                        ));
                                __builder6.CloseComponent();
                            }
                                                                       ));
                            __builder5.CloseComponent();
                        }
                                                                   ));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(93, "\n                ");
                        // Second paper of the left column, holding the referee tops. mt-1 gives it
                        // a small top margin below the pair paper.
                        __builder4.OpenComponent<MudBlazor.MudPaper>(94);
                        __builder4.AddComponentParameter(95, "Class", "mt-1");
                        __builder4.AddComponentParameter(96, "Elevation", (int)(3));
                        __builder4.AddAttribute(97, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) =>
                        {
                            __builder5.OpenComponent<MudBlazor.MudStack>(98);
                            __builder5.AddComponentParameter(99, "Class", "d-flex flex-wrap");
                            __builder5.AddComponentParameter(100, "Spacing", (int)(0));
                            __builder5.AddAttribute(101, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) =>
                            {
                                __builder6.OpenComponent<MudBlazor.MudText>(102);
                                __builder6.AddComponentParameter(103, "Class", "align-self-center");
                                // This heading uses h5 while the pair heading above uses h6, and
                                // it sets no Align, unlike that heading.
                                __builder6.AddComponentParameter(104, "Typo", MudBlazor.Typo.h5);
                                __builder6.AddComponentParameter(105, "Color", MudBlazor.Color.Primary);
                                __builder6.AddAttribute(106, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder7) =>
                                {
                                    // Heading reads as statistics by referee.
                                    __builder7.AddMarkupContent(107, "Статистика по судьям");
                                }
                                                                                        ));
                                __builder6.CloseComponent();
                                __builder6.AddMarkupContent(108, "\n                        ");
                                __builder6.OpenComponent<MudBlazor.MudStack>(109);
                                __builder6.AddComponentParameter(110, "Row", true);
                                __builder6.AddComponentParameter(111, "Class", "justify-space-around");
                                __builder6.AddComponentParameter(112, "Spacing", (int)(0));
                                __builder6.AddAttribute(113, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder7) =>
                                {
                                    // TopNRefereesComponent receives no ClickUrlTemplate, so no
                                    // link template is passed to any of the three referee tiles.
                                    // This tile ranks referees by additional points (допы) using
                                    // Top3Referees.
                                    __builder7.OpenComponent<CalnoLix.WebUI.Components.Players.TopNRefereesComponent>(114);
                                    __builder7.AddComponentParameter(115, "TopN", Statistics.Top3Referees);
                                    __builder7.AddComponentParameter(116, "Title", "ТОП 3 судей по допам:");
                                    __builder7.AddComponentParameter(117, "TitleTypo", MudBlazor.Typo.subtitle2);
                                    __builder7.AddComponentParameter(118, "Sizes", new MudBlazor.Size[] {
                                MudBlazor.Size.Medium,
                                MudBlazor.Size.Small,
                                MudBlazor.Size.Small});
                                    __builder7.CloseComponent();
                                    __builder7.AddMarkupContent(119, "\n                            ");
                                    __builder7.OpenComponent<CalnoLix.WebUI.Components.Players.TopNRefereesComponent>(120);
                                    // The same ranking over games the player won, from
                                    // Top3RefereesGameWon.
                                    __builder7.AddComponentParameter(121, "TopN", Statistics.Top3RefereesGameWon);
                                    __builder7.AddComponentParameter(122, "Title", "ТОП 3 судей по допам при победе:");
                                    __builder7.AddComponentParameter(123, "TitleTypo", MudBlazor.Typo.subtitle2);
                                    __builder7.AddComponentParameter(124, "Sizes", new MudBlazor.Size[] {
                                MudBlazor.Size.Medium,
                                MudBlazor.Size.Small,
                                MudBlazor.Size.Small});
                                    __builder7.CloseComponent();
                                    __builder7.AddMarkupContent(125, "\n                            ");
                                    __builder7.OpenComponent<CalnoLix.WebUI.Components.Players.TopNRefereesComponent>(126);
                                    // The same ranking over games the player lost, from
                                    // Top3RefereesGameLost.
                                    __builder7.AddComponentParameter(127, "TopN", Statistics.Top3RefereesGameLost);
                                    __builder7.AddComponentParameter(128, "Title", "ТОП 3 судей по допам при поражении:");
                                    __builder7.AddComponentParameter(129, "TitleTypo", MudBlazor.Typo.subtitle2);
                                    __builder7.AddComponentParameter(130, "Sizes", new MudBlazor.Size[] {
                                MudBlazor.Size.Medium,
                                MudBlazor.Size.Small,
                                MudBlazor.Size.Small});
                                    __builder7.CloseComponent();
                                }
                                                                                        ));
                                __builder6.CloseComponent();
                            }
                                                                       ));
                            __builder5.CloseComponent();
                        }
                                                                   ));
                        __builder4.CloseComponent();
                    }
                                                               ));
                    __builder3.CloseComponent();
                }
                                                           ));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(131, "\n        ");
                // Right half-width column holding the player's avatar, the individual summary and
                // the per-tournament table.
                __builder2.OpenComponent<MudBlazor.MudItem>(132);
                __builder2.AddComponentParameter(133, "xs", (int)(6));
                __builder2.AddAttribute(134, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                {
                    __builder3.OpenComponent<MudBlazor.MudPaper>(135);
                    __builder3.AddComponentParameter(136, "Class", "mt-n1");
                    __builder3.AddComponentParameter(137, "Elevation", (int)(3));
                    __builder3.AddAttribute(138, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
                    {
                        __builder4.OpenComponent<MudBlazor.MudStack>(139);
                        // align-items-center centres the avatar, summary and table across the
                        // stack's width.
                        __builder4.AddComponentParameter(140, "Class", "d-flex flex-wrap align-items-center");
                        __builder4.AddComponentParameter(141, "Spacing", (int)(0));
                        __builder4.AddAttribute(142, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) =>
                        {
                            __builder5.OpenComponent<CalnoLix.WebUI.Components.Players.PlayerAvatarComponent>(143);
                            // The player record goes to the avatar's OpponentPlayer parameter and
                            // is shown at Large size with an h6 label.
                            __builder5.AddComponentParameter(144, "OpponentPlayer", Statistics.Player);
                            __builder5.AddComponentParameter(145, "Size", MudBlazor.Size.Large);
                            __builder5.AddComponentParameter(146, "LabelTypo", MudBlazor.Typo.h6);
                            __builder5.CloseComponent();
                            __builder5.AddMarkupContent(147, "\n                    ");
                            __builder5.OpenComponent<CalnoLix.WebUI.Components.Common.IndividualStatisticsComponent>(148);
                            // IndividualStatisticsComponent receives the whole
                            // IndividualStatistics object together with the inherited
                            // SearchPlayerGamesUrlPrefix.
                            __builder5.AddComponentParameter(149, "SearchPlayerGamesUrlPrefix", SearchPlayerGamesUrlPrefix);
                            __builder5.AddComponentParameter(150, "PlayerStatistics", Statistics.IndividualStatistics);
                            __builder5.CloseComponent();
                            __builder5.AddMarkupContent(151, "\n                    ");
                            // Per-tournament table bound to TournamentsStatistics. Filtering,
                            // grouping and grid-level sorting are switched off, Dense tightens the
                            // rows, and FixedHeader keeps the column titles visible while the body
                            // scrolls.
                            __builder5.OpenComponent<MudBlazor.MudDataGrid<CalnoLix.DAL.DboModels.DboCustomResults.PlayerTournamentStatisticsDto>>(152);
                            // The cast fixes the sequence type to the grid's item type, so
                            // TournamentsStatistics must hold PlayerTournamentStatisticsDto items
                            // for it to succeed.
                            __builder5.AddComponentParameter(153, "Items", (System.Collections.Generic.IEnumerable<CalnoLix.DAL.DboModels.DboCustomResults.PlayerTournamentStatisticsDto>)Statistics.IndividualStatistics.TournamentsStatistics);
                            // The height value is the style fragment 40vh, about 40% of the
                            // viewport's height, which bounds the scroll area.
                            __builder5.AddComponentParameter(154, "Height", "40vh;");
                            __builder5.AddComponentParameter(155, "Dense", true);
                            __builder5.AddComponentParameter(156, "Filterable", false);
                            __builder5.AddComponentParameter(157, "SortMode", MudBlazor.SortMode.None);
                            __builder5.AddComponentParameter(158, "Groupable", false);
                            __builder5.AddComponentParameter(159, "FixedHeader", true);
                            __builder5.AddComponentParameter(160, "Class", "align-self-start");
                            // Width 100% lets the table fill the column. align-self-start keeps it
                            // at the start of the stack's cross axis instead of centring it like
                            // its siblings.
                            __builder5.AddComponentParameter(161, "Style", "Width:100%;");
                            // Columns are added in display order: tournament, date, place, then
                            // three average additional-point values. Each is built by its own
                            // TypeInference helper with the property type passed explicitly.
                            __builder5.AddAttribute(162, "Columns", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) =>
                            {
                                // Tournament column keyed on TournamentUrl and titled Турнир
                                // (tournament). Filterable is false, Sortable is true, and p-1
                                // padding applies to cells and header. The cell template replaces
                                // the raw URL with a logo and a link.
                                __Blazor.CalnoLix.WebUI.Components.Players.PlayerStatisticsComponentMd.TypeInference.CreatePropertyColumn_0<CalnoLix.DAL.DboModels.DboCustomResults.PlayerTournamentStatisticsDto, string>(__builder6, 163, null, 164, (System.Linq.Expressions.Expression<System.Func<CalnoLix.DAL.DboModels.DboCustomResults.PlayerTournamentStatisticsDto, string>>)((x) => x.TournamentUrl), 165, "Турнир", 166, false, 167, true, 168, "p-1", 169, "p-1", 170, ((Microsoft.AspNetCore.Components.RenderFragment<MudBlazor.CellContext<CalnoLix.DAL.DboModels.DboCustomResults.PlayerTournamentStatisticsDto>>)((context) => (__builder7) =>
                                    {
                                        __builder7.OpenComponent<MudBlazor.MudStack>(171);
                                        __builder7.AddComponentParameter(172, "Row", true);
                                        __builder7.AddAttribute(173, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder8) =>
                                        {
                                            __builder8.OpenComponent<MudBlazor.MudImage>(174);
                                            // MafiaHelpers.GetOrganizationLogo chooses the logo
                                            // source from the tournament URL. The image is drawn
                                            // at 25 by 25 with rounded corners.
                                            __builder8.AddComponentParameter(175, "Src", MafiaHelpers.GetOrganizationLogo(context.Item.TournamentUrl));
                                            __builder8.AddComponentParameter(176, "Elevation", (int)(25));
                                            __builder8.AddComponentParameter(177, "Class", "rounded-lg");
                                            __builder8.AddComponentParameter(178, "Width", 25);
                                            __builder8.AddComponentParameter(179, "Height", 25);
                                            __builder8.CloseComponent();
                                            __builder8.AddMarkupContent(180, "\n                                        ");
                                            __builder8.OpenComponent<MudBlazor.MudLink>(181);
                                            // The link is TournamentUrlTemplate with every "<0>"
                                            // replaced by the tournament id. For a template
                                            // "/t/<0>" and id 42 the link is "/t/42". A template
                                            // without the placeholder gives every row the same
                                            // address.
                                            __builder8.AddComponentParameter(182, "Href", TournamentUrlTemplate.Replace("<0>", context.Item.TournamentId.ToString()));
                                            __builder8.AddComponentParameter(183, "Underline", MudBlazor.Underline.Always);
                                            // _blank opens the tournament in a new browser tab or
                                            // window, so the statistics page stays open.
                                            __builder8.AddComponentParameter(184, "Target", "_blank");
                                            __builder8.AddAttribute(185, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder9) =>
                                            {
                                                __builder9.OpenComponent<MudBlazor.MudText>(186);
                                                __builder9.AddComponentParameter(187, "Typo", MudBlazor.Typo.body2);
                                                __builder9.AddAttribute(188, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder10) => {
                                                    // Link text is the tournament name, followed by "
                                                    // (Ignored)" when Ignore is true. GetValueOrDefault
                                                    // treats a null Ignore as false, so only an explicit
                                                    // true adds the suffix.
                                                    __builder10.AddContent(189, context.Item.TournamentName
                                                     + (context.Item.Ignore.GetValueOrDefault() ? " (Ignored)" : string.Empty));
                                                }
                                                                                                                               ));
                                                __builder9.CloseComponent();
                                            }
                                                                                        ));
                                            __builder8.CloseComponent();
                                        }
                                                                                   ));
                                        __builder7.CloseComponent();
                                    }
                                                                                  )));
                                __builder6.AddMarkupContent(190, "\n                            ");
                                // Date column on TournamentDate with Filterable and Sortable both
                                // true. Its format string yyyy-MM-dd gives a four-digit year, then
                                // two-digit month and day, joined by hyphens. Instead of a Title
                                // it uses a header template, and p-2 padding applies to cells and
                                // header.
                                __Blazor.CalnoLix.WebUI.Components.Players.PlayerStatisticsComponentMd.TypeInference.CreatePropertyColumn_1<CalnoLix.DAL.DboModels.DboCustomResults.PlayerTournamentStatisticsDto, System.DateTime>(__builder6, 191, null, 192, (System.Linq.Expressions.Expression<System.Func<CalnoLix.DAL.DboModels.DboCustomResults.PlayerTournamentStatisticsDto, System.DateTime>>)((x) => x.TournamentDate), 193, null, 194, true, 195, "yyyy-MM-dd", 196, "p-2", 197, "p-2", 198, ((Microsoft.AspNetCore.Components.RenderFragment<MudBlazor.HeaderContext<CalnoLix.DAL.DboModels.DboCustomResults.PlayerTournamentStatisticsDto>>)((context) => (__builder7) =>
                                    {
                                        __builder7.OpenComponent<MudBlazor.MudTooltip>(199);
                                        // The tooltip and the visible header both read Дата
                                        // (date).
                                        __builder7.AddComponentParameter(200, "Text", "Дата");
                                        __builder7.AddAttribute(201, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder8) =>
                                        {
                                            __builder8.OpenComponent<MudBlazor.MudText>(202);
                                            __builder8.AddComponentParameter(203, "Typo", MudBlazor.Typo.body2);
                                            __builder8.AddAttribute(204, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder9) =>
                                            {
                                                __builder9.AddMarkupContent(205, "Дата");
                                            }
                                                                        ));
                                            __builder8.CloseComponent();
                                        }
                                                                   ));
                                        __builder7.CloseComponent();
                                    }
                                                                                  )));
                                __builder6.AddMarkupContent(206, "\n                            ");
                                // Place column on Place, with both a custom header and a custom
                                // cell. The cell shows the place and the number of players instead
                                // of the bare property value.
                                __Blazor.CalnoLix.WebUI.Components.Players.PlayerStatisticsComponentMd.TypeInference.CreatePropertyColumn_2<CalnoLix.DAL.DboModels.DboCustomResults.PlayerTournamentStatisticsDto, int>(__builder6, 207, null, 208, (System.Linq.Expressions.Expression<System.Func<CalnoLix.DAL.DboModels.DboCustomResults.PlayerTournamentStatisticsDto, int>>)((x) => x.Place), 209, "p-2", 210, "p-2", 211, ((Microsoft.AspNetCore.Components.RenderFragment<MudBlazor.HeaderContext<CalnoLix.DAL.DboModels.DboCustomResults.PlayerTournamentStatisticsDto>>)((context) => (__builder7) =>
                                    {
                                        __builder7.OpenComponent<MudBlazor.MudTooltip>(212);
                                        // The tooltip reads as place at the tournament, while the
                                        // visible header is shortened to Место (place).
                                        __builder7.AddComponentParameter(213, "Text", "Место на турнире");
                                        __builder7.AddAttribute(214, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder8) =>
                                        {
                                            __builder8.OpenComponent<MudBlazor.MudText>(215);
                                            __builder8.AddComponentParameter(216, "Typo", MudBlazor.Typo.body2);
                                            __builder8.AddAttribute(217, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder9) =>
                                            {
                                                __builder9.AddMarkupContent(218, "Место");
                                            }
                                                                        ));
                                            __builder8.CloseComponent();
                                        }
                                                                   ));
                                        __builder7.CloseComponent();
                                    }
                                                                                  )), 219, ((Microsoft.AspNetCore.Components.RenderFragment<MudBlazor.CellContext<CalnoLix.DAL.DboModels.DboCustomResults.PlayerTournamentStatisticsDto>>)((context) => (__builder7) =>
                                    {
                                        __builder7.OpenComponent<MudBlazor.MudText>(220);
                                        __builder7.AddComponentParameter(221, "Typo", MudBlazor.Typo.button);
                                        // GetPlaceCellStyle receives the place, the player count
                                        // and the nullable Ignore flag together, so the returned
                                        // style can depend on the place relative to the field and
                                        // on whether the tournament is ignored.
                                        __builder7.AddComponentParameter(222, "Style", GetPlaceCellStyle(context.Item.Place, context.Item.PlayersCount, context.Item.Ignore));
                                        __builder7.AddComponentParameter(223, "Align", MudBlazor.Align.Center);
                                        __builder7.AddAttribute(224, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder8) =>
                                        {
                                            // Three content frames build the text: place, a slash,
                                            // then player count. Place 3 of 40 players shows as
                                            // 3/40.
                                            __builder8.AddContent(225, context.Item.Place);
                                            __builder8.AddContent(226, "/");
                                            __builder8.AddContent(227, context.Item.PlayersCount);
                                        }
                                                                   ));
                                        __builder7.CloseComponent();
                                    }
                                                                                  )));
                                __builder6.AddMarkupContent(228, "\n                            ");
                                // Average additional points per game at this tournament, formatted
                                // F2 to two decimals. A value of 0.456 shows as 0.46, with the
                                // current culture's decimal separator.
                                __Blazor.CalnoLix.WebUI.Components.Players.PlayerStatisticsComponentMd.TypeInference.CreatePropertyColumn_3<CalnoLix.DAL.DboModels.DboCustomResults.PlayerTournamentStatisticsDto, double>(__builder6, 229, null, 230, (System.Linq.Expressions.Expression<System.Func<CalnoLix.DAL.DboModels.DboCustomResults.PlayerTournamentStatisticsDto, double>>)((x) => x.AverageBonus), 231, "F2", 232, "p-2", 233, "p-2", 234, ((Microsoft.AspNetCore.Components.RenderFragment<MudBlazor.HeaderContext<CalnoLix.DAL.DboModels.DboCustomResults.PlayerTournamentStatisticsDto>>)((context) => (__builder7) =>
                                    {
                                        __builder7.OpenComponent<MudBlazor.MudTooltip>(235);
                                        // The tooltip reads as average additional points, while
                                        // the header shows Доп.
                                        __builder7.AddComponentParameter(236, "Text", "Средний доп");
                                        __builder7.AddAttribute(237, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder8) =>
                                        {
                                            __builder8.OpenComponent<MudBlazor.MudText>(238);
                                            __builder8.AddComponentParameter(239, "Typo", MudBlazor.Typo.body2);
                                            __builder8.AddAttribute(240, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder9) =>
                                            {
                                                __builder9.AddMarkupContent(241, "Доп");
                                            }
                                                                        ));
                                            __builder8.CloseComponent();
                                        }
                                                                   ));
                                        __builder7.CloseComponent();
                                    }
                                                                                  )));
                                __builder6.AddMarkupContent(242, "\n                            ");
                                // The same F2 format applied to AverageBonusWon. The tooltip reads
                                // as the average from the winning side, and the header is the
                                // short form Доп побед.
                                __Blazor.CalnoLix.WebUI.Components.Players.PlayerStatisticsComponentMd.TypeInference.CreatePropertyColumn_4<CalnoLix.DAL.DboModels.DboCustomResults.PlayerTournamentStatisticsDto, double>(__builder6, 243, null, 244, (System.Linq.Expressions.Expression<System.Func<CalnoLix.DAL.DboModels.DboCustomResults.PlayerTournamentStatisticsDto, double>>)((x) => x.AverageBonusWon), 245, "F2", 246, "p-2", 247, "p-2", 248, ((Microsoft.AspNetCore.Components.RenderFragment<MudBlazor.HeaderContext<CalnoLix.DAL.DboModels.DboCustomResults.PlayerTournamentStatisticsDto>>)((context) => (__builder7) =>
                                    {
                                        __builder7.OpenComponent<MudBlazor.MudTooltip>(249);
                                        __builder7.AddComponentParameter(250, "Text", "Средний доп из победившей");
                                        __builder7.AddAttribute(251, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder8) =>
                                        {
                                            __builder8.OpenComponent<MudBlazor.MudText>(252);
                                            __builder8.AddComponentParameter(253, "Typo", MudBlazor.Typo.body2);
                                            // No-wrap and hidden overflow keep the longer header
                                            // on one line, clipping it rather than letting it
                                            // widen the column.
                                            __builder8.AddComponentParameter(254, "Style", "white-space:nowrap;overflow:hidden;width:100%;");
                                            __builder8.AddAttribute(255, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder9) =>
                                            {
                                                __builder9.AddMarkupContent(256, "Доп побед.");
                                            }
                                                                        ));
                                            __builder8.CloseComponent();
                                        }
                                                                   ));
                                        __builder7.CloseComponent();
                                    }
                                                                                  )));
                                __builder6.AddMarkupContent(257, "\n                            ");
                                // AverageBonusLost is built like the previous column. The tooltip
                                // reads as the average from the losing side, and the header is Доп
                                // пораж.
                                __Blazor.CalnoLix.WebUI.Components.Players.PlayerStatisticsComponentMd.TypeInference.CreatePropertyColumn_5<CalnoLix.DAL.DboModels.DboCustomResults.PlayerTournamentStatisticsDto, double>(__builder6, 258, null, 259, (System.Linq.Expressions.Expression<System.Func<CalnoLix.DAL.DboModels.DboCustomResults.PlayerTournamentStatisticsDto, double>>)((x) => x.AverageBonusLost), 260, "F2", 261, "p-2", 262, "p-2", 263, ((Microsoft.AspNetCore.Components.RenderFragment<MudBlazor.HeaderContext<CalnoLix.DAL.DboModels.DboCustomResults.PlayerTournamentStatisticsDto>>)((context) => (__builder7) =>
                                    {
                                        __builder7.OpenComponent<MudBlazor.MudTooltip>(264);
                                        __builder7.AddComponentParameter(265, "Text", "Средний доп из проигравшей");
                                        __builder7.AddAttribute(266, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder8) =>
                                        {
                                            __builder8.OpenComponent<MudBlazor.MudText>(267);
                                            __builder8.AddComponentParameter(268, "Typo", MudBlazor.Typo.body2);
                                            __builder8.AddComponentParameter(269, "Style", "white-space:nowrap;overflow:hidden;width:100%;");
                                            __builder8.AddAttribute(270, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder9) =>
                                            {
                                                __builder9.AddMarkupContent(271, "Доп пораж.");
                                            }
                                                                        ));
                                            __builder8.CloseComponent();
                                        }
                                                                   ));
                                        __builder7.CloseComponent();
                                    }
                                                                                  )));
                            }
                                                                       ));
                            __builder5.CloseComponent();
                        }
                                                                   ));
                        __builder4.CloseComponent();
                    }
                                                               ));
                    __builder3.CloseComponent();
                }
                                                           ));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(272, "\n        ");
                // Half-width paper with pair percentages for games where the player played red, as
                // its heading Парная статистика красным says.
                __builder2.OpenComponent<MudBlazor.MudItem>(273);
                __builder2.AddComponentParameter(274, "xs", (int)(6));
                __builder2.AddAttribute(275, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                {
                    __builder3.OpenComponent<MudBlazor.MudPaper>(276);
                    __builder3.AddComponentParameter(277, "Class", "p-0");
                    __builder3.AddComponentParameter(278, "Elevation", (int)(3));
                    __builder3.AddAttribute(279, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
                    {
                        __builder4.OpenComponent<MudBlazor.MudStack>(280);
                        __builder4.AddComponentParameter(281, "Class", "d-flex flex-wrap h-100");
                        __builder4.AddComponentParameter(282, "Spacing", (int)(0));
                        __builder4.AddAttribute(283, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) =>
                        {
                            __builder5.OpenComponent<MudBlazor.MudText>(284);
                            __builder5.AddComponentParameter(285, "Class", "align-self-center");
                            __builder5.AddComponentParameter(286, "Typo", MudBlazor.Typo.h5);
                            __builder5.AddComponentParameter(287, "Color", MudBlazor.Color.Primary);
                            __builder5.AddAttribute(288, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) =>
                            {
                                __builder6.AddMarkupContent(289, "Парная статистика красным");
                            }
                                                                   ));
                            __builder5.CloseComponent();
                            __builder5.AddMarkupContent(290, "\n                    ");
                            __builder5.OpenComponent<MudBlazor.MudStack>(291);
                            __builder5.AddComponentParameter(292, "Row", true);
                            __builder5.AddComponentParameter(293, "Spacing", (int)(0));
                            __builder5.AddAttribute(294, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) =>
                            {
                                __builder6.OpenComponent<CalnoLix.WebUI.Components.Players.TopNPlayersComponent>(295);
                                // Each of the four tiles pairs a Statistics list with a title
                                // giving a К or Ч combination. The win and loss tiles of one
                                // combination get the same link.
                                __builder6.AddComponentParameter(296, "TopN", Statistics.Top3RedRedWin);
                                __builder6.AddComponentParameter(297, "Title", "ТОП 3 % побед К+К:");
                                // Role filters are appended as Player1Roles and Player2Roles query
                                // values. Because the appended text starts with an ampersand, it
                                // forms a valid query only when Top3GamesUrlTemplate already
                                // contains a query part.
                                __builder6.AddComponentParameter(298, "ClickUrlTemplate", Top3GamesUrlTemplate + "&Player1Roles=01&Player2Roles=01");
                                __builder6.AddComponentParameter(299, "TitleTypo", MudBlazor.Typo.subtitle2);
                                __builder6.AddComponentParameter(300, "Sizes", new MudBlazor.Size[] {
                                MudBlazor.Size.Medium,
                                MudBlazor.Size.Small,
                                MudBlazor.Size.Small});
                                __builder6.CloseComponent();
                                __builder6.AddMarkupContent(301, "\n                        ");
                                __builder6.OpenComponent<CalnoLix.WebUI.Components.Players.TopNPlayersComponent>(302);
                                // The loss tile for К+К uses exactly the same appended filters as
                                // the win tile before it.
                                __builder6.AddComponentParameter(303, "TopN", Statistics.Top3RedRedLoose);
                                __builder6.AddComponentParameter(304, "Title", "ТОП 3 % поражений К+К:");
                                __builder6.AddComponentParameter(305, "ClickUrlTemplate", Top3GamesUrlTemplate + "&Player1Roles=01&Player2Roles=01");
                                __builder6.AddComponentParameter(306, "TitleTypo", MudBlazor.Typo.subtitle2);
                                __builder6.AddComponentParameter(307, "Sizes", new MudBlazor.Size[] {
                                MudBlazor.Size.Medium,
                                MudBlazor.Size.Small,
                                MudBlazor.Size.Small});
                                __builder6.CloseComponent();
                                __builder6.AddMarkupContent(308, "\n                        ");
                                __builder6.OpenComponent<CalnoLix.WebUI.Components.Players.TopNPlayersComponent>(309);
                                // For К+Ч the first player's filter value stays as in the К+К
                                // tiles and the second player's changes.
                                __builder6.AddComponentParameter(310, "TopN", Statistics.Top3RedBlackWin);
                                __builder6.AddComponentParameter(311, "Title", "ТОП 3 % побед К+Ч:");
                                __builder6.AddComponentParameter(312, "ClickUrlTemplate", Top3GamesUrlTemplate + "&Player1Roles=01&Player2Roles=23");
                                __builder6.AddComponentParameter(313, "TitleTypo", MudBlazor.Typo.subtitle2);
                                __builder6.AddComponentParameter(314, "Sizes", new MudBlazor.Size[] {
                                MudBlazor.Size.Medium,
                                MudBlazor.Size.Small,
                                MudBlazor.Size.Small});
                                __builder6.CloseComponent();
                                __builder6.AddMarkupContent(315, "\n                        ");
                                __builder6.OpenComponent<CalnoLix.WebUI.Components.Players.TopNPlayersComponent>(316);
                                // The loss tile for К+Ч repeats the win tile's filters.
                                __builder6.AddComponentParameter(317, "TopN", Statistics.Top3RedBlackLoose);
                                __builder6.AddComponentParameter(318, "Title", "ТОП 3 % поражений К+Ч:");
                                __builder6.AddComponentParameter(319, "ClickUrlTemplate", Top3GamesUrlTemplate + "&Player1Roles=01&Player2Roles=23");
                                __builder6.AddComponentParameter(320, "TitleTypo", MudBlazor.Typo.subtitle2);
                                __builder6.AddComponentParameter(321, "Sizes", new MudBlazor.Size[] {
                                MudBlazor.Size.Medium,
                                MudBlazor.Size.Small,
                                MudBlazor.Size.Small});
                                __builder6.CloseComponent();
                            }
                                                                       ));
                            __builder5.CloseComponent();
                        }
                                                                   ));
                        __builder4.CloseComponent();
                    }
                                                               ));
                    __builder3.CloseComponent();
                }
                                                           ));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(322, "\n        ");
                // Companion half-width paper for games where the player played black, laid out
                // like the red paper.
                __builder2.OpenComponent<MudBlazor.MudItem>(323);
                __builder2.AddComponentParameter(324, "xs", (int)(6));
                __builder2.AddAttribute(325, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                {
                    __builder3.OpenComponent<MudBlazor.MudPaper>(326);
                    __builder3.AddComponentParameter(327, "Class", "p-0");
                    __builder3.AddComponentParameter(328, "Elevation", (int)(3));
                    __builder3.AddAttribute(329, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
                    {
                        __builder4.OpenComponent<MudBlazor.MudStack>(330);
                        __builder4.AddComponentParameter(331, "Class", "d-flex flex-wrap h-100");
                        __builder4.AddComponentParameter(332, "Spacing", (int)(0));
                        __builder4.AddAttribute(333, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) =>
                        {
                            __builder5.OpenComponent<MudBlazor.MudText>(334);
                            __builder5.AddComponentParameter(335, "Class", "align-self-center");
                            __builder5.AddComponentParameter(336, "Typo", MudBlazor.Typo.h5);
                            __builder5.AddComponentParameter(337, "Color", MudBlazor.Color.Primary);
                            __builder5.AddAttribute(338, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) =>
                            {
                                // Heading reads as pair statistics playing black.
                                __builder6.AddMarkupContent(339, "Парная статистика чёрным");
                            }
                                                                   ));
                            __builder5.CloseComponent();
                            __builder5.AddMarkupContent(340, "\n                    ");
                            __builder5.OpenComponent<MudBlazor.MudStack>(341);
                            __builder5.AddComponentParameter(342, "Row", true);
                            __builder5.AddComponentParameter(343, "Spacing", (int)(0));
                            __builder5.AddAttribute(344, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) =>
                            {
                                __builder6.OpenComponent<CalnoLix.WebUI.Components.Players.TopNPlayersComponent>(345);
                                // Ч+Ч tiles give both players the second filter value used above.
                                __builder6.AddComponentParameter(346, "TopN", Statistics.Top3BlackBlackWin);
                                __builder6.AddComponentParameter(347, "Title", "ТОП 3 % побед Ч+Ч:");
                                __builder6.AddComponentParameter(348, "ClickUrlTemplate", Top3GamesUrlTemplate + "&Player1Roles=23&Player2Roles=23");
                                __builder6.AddComponentParameter(349, "TitleTypo", MudBlazor.Typo.subtitle2);
                                __builder6.AddComponentParameter(350, "Sizes", new MudBlazor.Size[] {
                                MudBlazor.Size.Medium,
                                MudBlazor.Size.Small,
                                MudBlazor.Size.Small});
                                __builder6.CloseComponent();
                                __builder6.AddMarkupContent(351, "\n                        ");
                                __builder6.OpenComponent<CalnoLix.WebUI.Components.Players.TopNPlayersComponent>(352);
                                __builder6.AddComponentParameter(353, "TopN", Statistics.Top3BlackBlackLoose);
                                __builder6.AddComponentParameter(354, "Title", "ТОП 3 % поражений Ч+Ч:");
                                __builder6.AddComponentParameter(355, "ClickUrlTemplate", Top3GamesUrlTemplate + "&Player1Roles=23&Player2Roles=23");
                                __builder6.AddComponentParameter(356, "TitleTypo", MudBlazor.Typo.subtitle2);
                                __builder6.AddComponentParameter(357, "Sizes", new MudBlazor.Size[] {
                                MudBlazor.Size.Medium,
                                MudBlazor.Size.Small,
                                MudBlazor.Size.Small});
                                __builder6.CloseComponent();
                                __builder6.AddMarkupContent(358, "\n                        ");
                                __builder6.OpenComponent<CalnoLix.WebUI.Components.Players.TopNPlayersComponent>(359);
                                // Ч+К reverses the К+Ч filters: the first player takes the value
                                // the red tiles gave the second player, and the second takes the
                                // first.
                                __builder6.AddComponentParameter(360, "TopN", Statistics.Top3BlackRedWin);
                                __builder6.AddComponentParameter(361, "Title", "ТОП 3 % побед Ч+К:");
                                __builder6.AddComponentParameter(362, "ClickUrlTemplate", Top3GamesUrlTemplate + "&Player1Roles=23&Player2Roles=01");
                                __builder6.AddComponentParameter(363, "TitleTypo", MudBlazor.Typo.subtitle2);
                                __builder6.AddComponentParameter(364, "Sizes", new MudBlazor.Size[] {
                                MudBlazor.Size.Medium,
                                MudBlazor.Size.Small,
                                MudBlazor.Size.Small});
                                __builder6.CloseComponent();
                                __builder6.AddMarkupContent(365, "\n                        ");
                                __builder6.OpenComponent<CalnoLix.WebUI.Components.Players.TopNPlayersComponent>(366);
                                // The Ч+К loss tile closes the black row with the same link as its
                                // win tile.
                                __builder6.AddComponentParameter(367, "TopN", Statistics.Top3BlackRedLoose);
                                __builder6.AddComponentParameter(368, "Title", "ТОП 3 % поражений Ч+К:");
                                __builder6.AddComponentParameter(369, "ClickUrlTemplate", Top3GamesUrlTemplate + "&Player1Roles=23&Player2Roles=01");
                                __builder6.AddComponentParameter(370, "TitleTypo", MudBlazor.Typo.subtitle2);
                                __builder6.AddComponentParameter(371, "Sizes", new MudBlazor.Size[] {
                                MudBlazor.Size.Medium,
                                MudBlazor.Size.Small,
                                MudBlazor.Size.Small});
                                __builder6.CloseComponent();
                            }
                                                                       ));
                            __builder5.CloseComponent();
                        }
                                                                   ));
                        __builder4.CloseComponent();
                    }
                                                               ));
                    __builder3.CloseComponent();
                }
                                                           ));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(372, "\n        ");
                // First of four quarter-width cards, one per role. Each shows the player's best
                // game for that role or a not-found message. The cards follow one pattern and
                // differ only in the property read, the wording and the header colour.
                __builder2.OpenComponent<MudBlazor.MudItem>(373);
                __builder2.AddComponentParameter(374, "xs", (int)(3));
                __builder2.AddAttribute(375, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                {
                    __builder3.OpenComponent<MudBlazor.MudPaper>(376);
                    // h-100 makes each card fill the row's height so the four cards line up even
                    // when their contents differ.
                    __builder3.AddComponentParameter(377, "Class", "p-1 h-100");
                    __builder3.AddComponentParameter(378, "Elevation", (int)(3));
                    __builder3.AddAttribute(379, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
                    {
                        // When BestGameCitizen is null this card shows only the fallback text,
                        // which suggests changing the search dates.
                        if (Statistics.IndividualStatistics.BestGameCitizen != null)
                        {
                            __builder4.OpenComponent<MudBlazor.MudStack>(380);
                            __builder4.AddComponentParameter(381, "Spacing", (int)(1));
                            __builder4.AddAttribute(382, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) =>
                            {
                                __builder5.OpenComponent<MudBlazor.MudText>(383);
                                __builder5.AddComponentParameter(384, "Typo", MudBlazor.Typo.subtitle1);
                                // Header and caption in this card use Color.Error and bold text.
                                __builder5.AddComponentParameter(385, "Color", MudBlazor.Color.Error);
                                __builder5.AddComponentParameter(386, "Align", MudBlazor.Align.Center);
                                __builder5.AddComponentParameter(387, "Style", "font-weight:bold;");
                                __builder5.AddAttribute(388, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) =>
                                {
                                    __builder6.AddMarkupContent(389, "Лучшая игра мирным (Доп ");
                                    // The header shows the AddPoints of Players[0], so the
                                    // best-game record must list at least one player. Only the
                                    // first entry's value is shown.
                                    __builder6.AddContent(390, Statistics.IndividualStatistics.BestGameCitizen.Players[0].AddPoints);
                                    __builder6.AddContent(391, "):");
                                }
                                                                                        ));
                                __builder5.CloseComponent();
                                __builder5.AddMarkupContent(392, "\n                        ");
                                __builder5.OpenComponent<CalnoLix.WebUI.Components.Common.YoutubeThumbnailComponent>(393);
                                // The thumbnail receives the video URL plus an internal /gameVideo
                                // link built from GameVideoId. A null id leaves the gameVideoId
                                // query value empty, because interpolating null gives an empty
                                // string.
                                __builder5.AddComponentParameter(394, "YouTubeUrl", Statistics.IndividualStatistics.BestGameCitizen.Url);
                                __builder5.AddComponentParameter(395, "GameVideoUrl", $"/gameVideo?gameVideoId={Statistics.IndividualStatistics.BestGameCitizen?.GameVideoId}");
                                __builder5.CloseComponent();
                                __builder5.AddMarkupContent(396, "\n                        ");
                                __builder5.OpenComponent<MudBlazor.MudText>(397);
                                __builder5.AddComponentParameter(398, "Typo", MudBlazor.Typo.subtitle1);
                                __builder5.AddComponentParameter(399, "Color", MudBlazor.Color.Error);
                                __builder5.AddComponentParameter(400, "Align", MudBlazor.Align.Center);
                                __builder5.AddComponentParameter(401, "Style", "font-weight:bold;");
                                __builder5.AddAttribute(402, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) =>
                                {
                                    // The caption joins the tournament name and the text from
                                    // GetGameNumberTableNumberString, separated by one space.
                                    __builder6.AddContent(403, Statistics.IndividualStatistics.BestGameCitizen?.TournamentName);
                                    __builder6.AddContent(404, " ");
                                    __builder6.AddContent(405, Statistics.IndividualStatistics.BestGameCitizen?.GetGameNumberTableNumberString());
                                }
                                                                                        ));
                                __builder5.CloseComponent();
                            }
                                                                        ));
                            __builder4.CloseComponent();
                        }
                        else
                        {
                            // Fallback text reads as no best citizen game found, try changing the
                            // search dates. All four fallbacks use Color.Error, whatever the
                            // header colour of their card.
                            __builder4.OpenComponent<MudBlazor.MudText>(406);
                            __builder4.AddComponentParameter(407, "Typo", MudBlazor.Typo.subtitle1);
                            __builder4.AddComponentParameter(408, "Color", MudBlazor.Color.Error);
                            __builder4.AddComponentParameter(409, "Align", MudBlazor.Align.Center);
                            __builder4.AddAttribute(410, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) =>
                            {
                                __builder5.AddMarkupContent(411, "Лучшая игра мирным не найдена. Попробуйте изменить даты поиска.");
                            }
                                                                   ));
                            __builder4.CloseComponent();
                        }
                    }
                                                               ));
                    __builder3.CloseComponent();
                }
                                                           ));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(412, "\n        ");
                // Sheriff card, built like the citizen card from BestGameSheriff.
                __builder2.OpenComponent<MudBlazor.MudItem>(413);
                __builder2.AddComponentParameter(414, "xs", (int)(3));
                __builder2.AddAttribute(415, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                {
                    __builder3.OpenComponent<MudBlazor.MudPaper>(416);
                    __builder3.AddComponentParameter(417, "Class", "p-1 h-100");
                    __builder3.AddComponentParameter(418, "Elevation", (int)(3));
                    __builder3.AddAttribute(419, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
                    {
                        if (Statistics.IndividualStatistics.BestGameSheriff != null)
                        {
                            __builder4.OpenComponent<MudBlazor.MudStack>(420);
                            __builder4.AddComponentParameter(421, "Spacing", (int)(1));
                            __builder4.AddAttribute(422, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) =>
                            {
                                __builder5.OpenComponent<MudBlazor.MudText>(423);
                                __builder5.AddComponentParameter(424, "Typo", MudBlazor.Typo.subtitle1);
                                // Header and caption here use Color.Warning.
                                __builder5.AddComponentParameter(425, "Color", MudBlazor.Color.Warning);
                                __builder5.AddComponentParameter(426, "Align", MudBlazor.Align.Center);
                                __builder5.AddComponentParameter(427, "Style", "font-weight:bold;");
                                __builder5.AddAttribute(428, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) =>
                                {
                                    __builder6.AddMarkupContent(429, "Лучшая игра шерифом (Доп ");
                                    // As in the citizen card, only the first player entry's
                                    // AddPoints is shown.
                                    __builder6.AddContent(430, Statistics.IndividualStatistics.BestGameSheriff.Players[0].AddPoints);
                                    __builder6.AddContent(431, "):");
                                }
                                                                                        ));
                                __builder5.CloseComponent();
                                __builder5.AddMarkupContent(432, "\n                        ");
                                __builder5.OpenComponent<CalnoLix.WebUI.Components.Common.YoutubeThumbnailComponent>(433);
                                __builder5.AddComponentParameter(434, "YouTubeUrl", Statistics.IndividualStatistics.BestGameSheriff.Url);
                                __builder5.AddComponentParameter(435, "GameVideoUrl", $"/gameVideo?gameVideoId={Statistics.IndividualStatistics.BestGameSheriff?.GameVideoId}");
                                __builder5.CloseComponent();
                                __builder5.AddMarkupContent(436, "\n                        ");
                                __builder5.OpenComponent<MudBlazor.MudText>(437);
                                __builder5.AddComponentParameter(438, "Typo", MudBlazor.Typo.subtitle1);
                                __builder5.AddComponentParameter(439, "Color", MudBlazor.Color.Warning);
                                __builder5.AddComponentParameter(440, "Align", MudBlazor.Align.Center);
                                __builder5.AddComponentParameter(441, "Style", "font-weight:bold;");
                                __builder5.AddAttribute(442, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) =>
                                {
                                    __builder6.AddContent(443, Statistics.IndividualStatistics.BestGameSheriff?.TournamentName);
                                    __builder6.AddContent(444, " ");
                                    __builder6.AddContent(445, Statistics.IndividualStatistics.BestGameSheriff?.GetGameNumberTableNumberString());
                                }
                                                                                        ));
                                __builder5.CloseComponent();
                            }
                                                                        ));
                            __builder4.CloseComponent();
                        }
                        else
                        {
                            __builder4.OpenComponent<MudBlazor.MudText>(446);
                            __builder4.AddComponentParameter(447, "Typo", MudBlazor.Typo.subtitle1);
                            __builder4.AddComponentParameter(448, "Color", MudBlazor.Color.Error);
                            __builder4.AddComponentParameter(449, "Align", MudBlazor.Align.Center);
                            __builder4.AddAttribute(450, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) =>
                            {
                                __builder5.AddMarkupContent(451, "Лучшая игра шерифом не найдена. Попробуйте изменить даты поиска.");
                            }
                                                                   ));
                            __builder4.CloseComponent();
                        }
                    }
                                                               ));
                    __builder3.CloseComponent();
                }
                                                           ));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(452, "\n        ");
                // Mafia card, read from BestGameMafia. Its header and caption use Color.Dark.
                __builder2.OpenComponent<MudBlazor.MudItem>(453);
                __builder2.AddComponentParameter(454, "xs", (int)(3));
                __builder2.AddAttribute(455, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                {
                    __builder3.OpenComponent<MudBlazor.MudPaper>(456);
                    __builder3.AddComponentParameter(457, "Class", "p-1 h-100");
                    __builder3.AddComponentParameter(458, "Elevation", (int)(3));
                    __builder3.AddAttribute(459, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
                    {
                        if (Statistics.IndividualStatistics.BestGameMafia != null)
                        {
                            __builder4.OpenComponent<MudBlazor.MudStack>(460);
                            __builder4.AddComponentParameter(461, "Spacing", (int)(1));
                            __builder4.AddAttribute(462, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) =>
                            {
                                __builder5.OpenComponent<MudBlazor.MudText>(463);
                                __builder5.AddComponentParameter(464, "Typo", MudBlazor.Typo.subtitle1);
                                __builder5.AddComponentParameter(465, "Color", MudBlazor.Color.Dark);
                                __builder5.AddComponentParameter(466, "Align", MudBlazor.Align.Center);
                                __builder5.AddComponentParameter(467, "Style", "font-weight:bold;");
                                __builder5.AddAttribute(468, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) =>
                                {
                                    __builder6.AddMarkupContent(469, "Лучшая игра мафией (Доп ");
                                    __builder6.AddContent(470, Statistics.IndividualStatistics.BestGameMafia.Players[0].AddPoints);
                                    __builder6.AddContent(471, "):");
                                }
                                                                                        ));
                                __builder5.CloseComponent();
                                __builder5.AddMarkupContent(472, "\n                        ");
                                __builder5.OpenComponent<CalnoLix.WebUI.Components.Common.YoutubeThumbnailComponent>(473);
                                // The thumbnail and the /gameVideo link come from the mafia game's
                                // Url and GameVideoId.
                                __builder5.AddComponentParameter(474, "YouTubeUrl", Statistics.IndividualStatistics.BestGameMafia.Url);
                                __builder5.AddComponentParameter(475, "GameVideoUrl", $"/gameVideo?gameVideoId={Statistics.IndividualStatistics.BestGameMafia?.GameVideoId}");
                                __builder5.CloseComponent();
                                __builder5.AddMarkupContent(476, "\n                        ");
                                __builder5.OpenComponent<MudBlazor.MudText>(477);
                                __builder5.AddComponentParameter(478, "Typo", MudBlazor.Typo.subtitle1);
                                __builder5.AddComponentParameter(479, "Color", MudBlazor.Color.Dark);
                                __builder5.AddComponentParameter(480, "Align", MudBlazor.Align.Center);
                                __builder5.AddComponentParameter(481, "Style", "font-weight:bold;");
                                __builder5.AddAttribute(482, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) =>
                                {
                                    __builder6.AddContent(483, Statistics.IndividualStatistics.BestGameMafia?.TournamentName);
                                    __builder6.AddContent(484, " ");
                                    __builder6.AddContent(485, Statistics.IndividualStatistics.BestGameMafia?.GetGameNumberTableNumberString());
                                }
                                                                                        ));
                                __builder5.CloseComponent();
                            }
                                                                        ));
                            __builder4.CloseComponent();
                        }
                        else
                        {
                            __builder4.OpenComponent<MudBlazor.MudText>(486);
                            __builder4.AddComponentParameter(487, "Typo", MudBlazor.Typo.subtitle1);
                            __builder4.AddComponentParameter(488, "Color", MudBlazor.Color.Error);
                            __builder4.AddComponentParameter(489, "Align", MudBlazor.Align.Center);
                            __builder4.AddAttribute(490, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) =>
                            {
                                __builder5.AddMarkupContent(491, "Лучшая игра мафией не найдена. Попробуйте изменить даты поиска.");
                            }
                                                                   ));
                            __builder4.CloseComponent();
                        }
                    }
                                                               ));
                    __builder3.CloseComponent();
                }
                                                           ));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(492, "\n        ");
                // Don card, read from BestGameDon. Its header and caption use Color.Info.
                __builder2.OpenComponent<MudBlazor.MudItem>(493);
                __builder2.AddComponentParameter(494, "xs", (int)(3));
                __builder2.AddAttribute(495, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                {
                    __builder3.OpenComponent<MudBlazor.MudPaper>(496);
                    __builder3.AddComponentParameter(497, "Class", "p-1 h-100");
                    __builder3.AddComponentParameter(498, "Elevation", (int)(3));
                    __builder3.AddAttribute(499, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
                    {
                        if (Statistics.IndividualStatistics.BestGameDon != null)
                        {
                            __builder4.OpenComponent<MudBlazor.MudStack>(500);
                            __builder4.AddComponentParameter(501, "Spacing", (int)(1));
                            __builder4.AddAttribute(502, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) =>
                            {
                                __builder5.OpenComponent<MudBlazor.MudText>(503);
                                __builder5.AddComponentParameter(504, "Typo", MudBlazor.Typo.subtitle1);
                                __builder5.AddComponentParameter(505, "Color", MudBlazor.Color.Info);
                                __builder5.AddComponentParameter(506, "Align", MudBlazor.Align.Center);
                                __builder5.AddComponentParameter(507, "Style", "font-weight:bold;");
                                __builder5.AddAttribute(508, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) =>
                                {
                                    __builder6.AddMarkupContent(509, "Лучшая игра доном (Доп ");
                                    __builder6.AddContent(510, Statistics.IndividualStatistics.BestGameDon.Players[0].AddPoints);
                                    __builder6.AddContent(511, "):");
                                }
                                                                                        ));
                                __builder5.CloseComponent();
                                __builder5.AddMarkupContent(512, "\n                        ");
                                __builder5.OpenComponent<CalnoLix.WebUI.Components.Common.YoutubeThumbnailComponent>(513);
                                // Same thumbnail wiring, using the don game's Url and GameVideoId.
                                __builder5.AddComponentParameter(514, "YouTubeUrl", Statistics.IndividualStatistics.BestGameDon.Url);
                                __builder5.AddComponentParameter(515, "GameVideoUrl", $"/gameVideo?gameVideoId={Statistics.IndividualStatistics.BestGameDon?.GameVideoId}");
                                __builder5.CloseComponent();
                                __builder5.AddMarkupContent(516, "\n                        ");
                                __builder5.OpenComponent<MudBlazor.MudText>(517);
                                __builder5.AddComponentParameter(518, "Typo", MudBlazor.Typo.subtitle1);
                                __builder5.AddComponentParameter(519, "Color", MudBlazor.Color.Info);
                                __builder5.AddComponentParameter(520, "Align", MudBlazor.Align.Center);
                                __builder5.AddComponentParameter(521, "Style", "font-weight:bold;");
                                __builder5.AddAttribute(522, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) =>
                                {
                                    __builder6.AddContent(523, Statistics.IndividualStatistics.BestGameDon?.TournamentName);
                                    __builder6.AddContent(524, " ");
                                    __builder6.AddContent(525, Statistics.IndividualStatistics.BestGameDon?.GetGameNumberTableNumberString());
                                }
                                                                                        ));
                                __builder5.CloseComponent();
                            }
                                                                        ));
                            __builder4.CloseComponent();
                        }
                        else
                        {
                            // The don fallback uses Color.Error like the others, although its
                            // header uses Info.
                            __builder4.OpenComponent<MudBlazor.MudText>(526);
                            __builder4.AddComponentParameter(527, "Typo", MudBlazor.Typo.subtitle1);
                            __builder4.AddComponentParameter(528, "Color", MudBlazor.Color.Error);
                            __builder4.AddComponentParameter(529, "Align", MudBlazor.Align.Center);
                            __builder4.AddAttribute(530, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) =>
                            {
                                __builder5.AddMarkupContent(531, "Лучшая игра доном не найдена. Попробуйте изменить даты поиска.");
                            }
                                                                   ));
                            __builder4.CloseComponent();
                        }
                    }
                                                               ));
                    __builder3.CloseComponent();
                }
                                                           ));
                __builder2.CloseComponent();
            }
            else
            {
                // Placeholder shown while Statistics is null: a full-width paper with a centred
                // progress circle and, during a load, a wait message.
                __builder2.OpenComponent<MudBlazor.MudItem>(532);
                __builder2.AddComponentParameter(533, "xs", (int)(12));
                __builder2.AddAttribute(534, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                {
                    __builder3.OpenComponent<MudBlazor.MudPaper>(535);
                    __builder3.AddComponentParameter(536, "Width", "100%");
                    // Elevation 0 removes the shadow, so the placeholder does not look like a data
                    // card.
                    __builder3.AddComponentParameter(537, "Elevation", (int)(0));
                    __builder3.AddComponentParameter(538, "Class", "d-flex flex-wrap justify-content-center");
                    __builder3.AddAttribute(539, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
                    {
                        // Centring on both axes puts the circle and text in the middle of the
                        // paper.
                        __builder4.OpenComponent<MudBlazor.MudStack>(540);
                        __builder4.AddComponentParameter(541, "Justify", (MudBlazor.Justify?)MudBlazor.Justify.Center);
                        __builder4.AddComponentParameter(542, "AlignItems", (MudBlazor.AlignItems?)MudBlazor.AlignItems.Center);
                        __builder4.AddComponentParameter(543, "Spacing", (int)(0));
                        __builder4.AddAttribute(544, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) =>
                        {
                            __builder5.OpenComponent<MudBlazor.MudProgressCircular>(545);
                            __builder5.AddComponentParameter(546, "Color", MudBlazor.Color.Primary);
                            __builder5.AddComponentParameter(547, "Size", MudBlazor.Size.Large);
                            // Indeterminate follows Loading: the circle spins during a load and is
                            // static otherwise. A null Statistics with Loading false therefore
                            // shows a still circle with no text.
                            __builder5.AddComponentParameter(548, "Indeterminate", Loading);
                            __builder5.CloseComponent();
                            // The wait message appears only while Loading is true.
                            if (Loading)
                            {
                                __builder5.OpenComponent<MudBlazor.MudText>(549);
                                __builder5.AddComponentParameter(550, "Typo", MudBlazor.Typo.subtitle1);
                                __builder5.AddComponentParameter(551, "Color", MudBlazor.Color.Primary);
                                __builder5.AddAttribute(552, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) =>
                                {
                                    __builder6.AddMarkupContent(553, "В базе ");
                                    // The game count in this message is the fixed literal 80000
                                    // followed by a plus sign, not a value from the data. The
                                    // sentence reads as saying the database holds that many games
                                    // or more, so gathering statistics may take some time.
                                    __builder6.AddContent(554, 80000);
                                    __builder6.AddMarkupContent(555, "+ игр, сбор статистики может занять какое-то время.");
                                }
                                                                       ));
                                __builder5.CloseComponent();
                                __builder5.AddMarkupContent(556, "\n                        ");
                                __builder5.OpenComponent<MudBlazor.MudText>(557);
                                __builder5.AddComponentParameter(558, "Typo", MudBlazor.Typo.subtitle1);
                                __builder5.AddComponentParameter(559, "Color", MudBlazor.Color.Primary);
                                __builder5.AddAttribute(560, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) =>
                                {
                                    // Second line asks the user to please wait.
                                    __builder6.AddMarkupContent(561, "Подождите плз...");
                                }
                                                                       ));
                                __builder5.CloseComponent();
                            }
                        }
                                                                   ));
                        __builder4.CloseComponent();
                    }
                                                               ));
                    __builder3.CloseComponent();
                }
                                                           ));
                __builder2.CloseComponent();
            }
        }
        ));
        // Closes the MudGrid opened at the top. It must remain the last frame so both branches
        // render inside the grid.
        __builder.CloseComponent();
    }
}
