/*
 * Renders one statistics card per tournament participant inside a responsive MudBlazor grid,
 * taking the participant list, the shared Top5MetricsList, the Loading flag, FilterPeriodBadgeText
 * and CopyPlayerCardToClipboard from its base component. Each card holds a header with the name
 * and a one-item menu that hands that participant's statistics to the copy method. Below that come
 * the avatar, an all-time section and a filtered section. Both sections end with a
 * Top5MetricsListComponent that differs only in its AllTimeMetrics flag, and the filtered section
 * also carries optional best partner and best game blocks. Every value is read from base state at
 * render time, so nothing is cached between renders.
 */
using CalnoLix.DAL.DboModels.DboCustomResults;
using CalnoLix.Models;
using CalnoLix.Models.DTOs.PlayerStatistics;
using CalnoLix.Utils;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.WebUtilities;
using MudBlazor;

namespace CalnoLix.WebUI.Components.TournamentPromo;

/// <summary>
/// Declares no fields or parameters of its own. Every value it displays, and the copy action it
/// triggers, comes from inherited members, so what the cards show is decided entirely by the base
/// component's state at the moment of each render.
/// </summary>
public class IndividualStatisticsPromoComponentS : BaseIndividualStatisticsPromoComponent
{
    /// <summary>
    /// Writes the frames in document order. Each Open call needs its matching Close at the same
    /// nesting level, and a component's parameters and attributes must be added right after its
    /// Open, before any child content. The integer on each call is a sequence number the renderer
    /// uses to match frames between renders. These are fixed literals that increase through the
    /// method, and the loop body repeats the same numbers for each participant. With no key set,
    /// cards are matched by position, so a participant inserted at the front updates every
    /// following card in place.
    /// </summary>
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        // Added once ahead of the grid rather than inside the loop, so the page gets a single
        // stylesheet link however many participants there are. As markup content it is inserted as
        // raw HTML without encoding.
        __builder.AddMarkupContent(0, "<link href=\"css/tournament-promo.css\" rel=\"stylesheet\">\n\n");
        // The outer grid's ChildContent fragment holds the whole loop, so with an empty
        // participant list the output is just the stylesheet link and an empty grid.
        __builder.OpenComponent<MudBlazor.MudGrid>(1);
        // Each ChildContent attribute is a RenderFragment lambda that the child component invokes
        // when it renders. The nesting of these lambdas mirrors the visual nesting: grid, item,
        // card, then header or content.
        __builder.AddAttribute(2, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
        {
            // Emits one MudItem per entry of MafiaTournamentPromo.ParticipantsStatistics, in list
            // order; the list must not be null because foreach dereferences it. A C# foreach
            // variable is fresh on each pass, so every lambda below that captures statistics,
            // including the menu click handler, sees its own participant and not the last one in
            // the list.
            foreach (IndividualPlayerStatisticsDto statistics in MafiaTournamentPromo.ParticipantsStatistics)
            {
                // The item is opened here and closed at the end of the loop body, so each
                // participant's card sits in its own grid cell.
                __builder2.OpenComponent<MudBlazor.MudItem>(3);
                // These are breakpoint widths out of MudBlazor's 12 columns. A width of 12 gives
                // one card per row on extra-small and small screens, 6 gives two per row on
                // medium, and 4 gives three per row on large. For seven participants on a large
                // screen that produces rows of 3, 3 and 1 cards.
                __builder2.AddComponentParameter(4, "xs", 12);
                __builder2.AddComponentParameter(5, "sm", 12);
                __builder2.AddComponentParameter(6, "md", 6);
                __builder2.AddComponentParameter(7, "lg", 4);
                __builder2.AddAttribute(8, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                {
                    // One card per item. Its first class ties it to the linked stylesheet, and
                    // h-100 makes the card fill its item's height, so cards in one row end at the
                    // same line even when some lack the optional blocks at the bottom.
                    __builder3.OpenComponent<MudBlazor.MudCard>(9);
                    __builder3.AddComponentParameter(10, "Class", "tournament-promo-card h-100");
                    __builder3.AddAttribute(11, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
                    {
                        // The header takes two separate fragments: CardHeaderContent for the
                        // centered name and CardHeaderActions for the menu. Filling only one of
                        // them would drop either the title or the menu from the card.
                        __builder4.OpenComponent<MudBlazor.MudCardHeader>(12);
                        __builder4.AddComponentParameter(13, "Class", "p-1");
                        __builder4.AddAttribute(14, "CardHeaderContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) =>
                        {
                            __builder5.OpenComponent<MudBlazor.MudText>(15);
                            __builder5.AddComponentParameter(16, "Typo", MudBlazor.Typo.h5);
                            __builder5.AddComponentParameter(17, "Class", "tournament-promo-title");
                            __builder5.AddComponentParameter(18, "Align", MudBlazor.Align.Center);
                            __builder5.AddAttribute(19, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) =>
                            {
                                // PlayerInfo is dereferenced without a null check here, and again
                                // for the avatar and both metric components, so every statistics
                                // entry needs a PlayerInfo. Name is added as text, so any markup
                                // characters in it are shown literally rather than interpreted.
                                __builder6.AddContent(20, statistics.PlayerInfo.Name);
                            }));
                            __builder5.CloseComponent();
                        }));
                        // The actions fragment is separate from the title fragment, so the menu is
                        // laid out as the header's action area instead of inside the centered name
                        // text.
                        __builder4.AddAttribute(21, "CardHeaderActions", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) =>
                        {
                            __builder5.OpenComponent<MudBlazor.MudMenu>(22);
                            // Icon values throughout are SVG markup strings passed straight to
                            // MudBlazor components, which place them inside an svg element. They
                            // carry no data and can be swapped without touching any bound value.
                            __builder5.AddComponentParameter(23, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 8c1.1 0 2-.9 2-2s-.9-2-2-2-2 .9-2 2 .9 2 2 2zm0 2c-1.1 0-2 .9-2 2s.9 2 2 2 2-.9 2-2-.9-2-2-2zm0 6c-1.1 0-2 .9-2 2s.9 2 2 2 2-.9 2-2-.9-2-2-2z\"/>");
                            // AriaLabel gives the icon-only menu button a text name for assistive
                            // technology, because the button has no visible label of its own.
                            __builder5.AddComponentParameter(24, "AriaLabel", "Open player menu");
                            __builder5.AddAttribute(25, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) =>
                            {
                                // This is the menu's only item and the only element in the card
                                // that invokes a method; the rest of the card only displays
                                // values.
                                __builder6.OpenComponent<MudBlazor.MudMenuItem>(26);
                                // The item is disabled whenever Loading is true. The flag is read
                                // while the tree is built, so the item switches between enabled
                                // and disabled only when this component re-renders.
                                __builder6.AddComponentParameter(27, "Disabled", Loading);
                                // The callback is created with this component as its receiver, so
                                // Blazor re-renders this component after the awaited copy
                                // finishes, and any change to Loading made during the copy then
                                // shows in the menu. The call passes the captured participant's
                                // statistics plus the shared Top5MetricsList, the same list object
                                // the two metric components below receive.
                                __builder6.AddComponentParameter(28, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, async () =>
                                     {
                                         await CopyPlayerCardToClipboard(statistics, Top5MetricsList);
                                     }));
                                __builder6.AddComponentParameter(29, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M16 1H4c-1.1 0-2 .9-2 2v14h2V3h12V1zm3 4H8c-1.1 0-2 .9-2 2v14c0 1.1.9 2 2 2h11c1.1 0 2-.9 2-2V7c0-1.1-.9-2-2-2zm0 16H8V7h11v14z\"/>");
                                // The item label is fixed text added as markup, so it is not
                                // encoded and is the same for every player.
                                __builder6.AddAttribute(30, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder7) =>
                                {
                                    __builder7.AddMarkupContent(31, "Копировать текстовое промо игрока");
                                }));
                                __builder6.CloseComponent();
                            }));
                            __builder5.CloseComponent();
                        }));
                        // Closes MudCardHeader after both header fragments are attached. The
                        // whitespace markup that follows only keeps spacing between the header and
                        // the media element.
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(32, "\n                ");
                        // The image and title come straight from PlayerInfo without any change,
                        // and the tournament-promo-media class ties the media element to the
                        // stylesheet linked at the top.
                        __builder4.OpenComponent<MudBlazor.MudCardMedia>(33);
                        __builder4.AddComponentParameter(34, "Image", statistics.PlayerInfo.AvatarUrl);
                        __builder4.AddComponentParameter(35, "Title", statistics.PlayerInfo.Name);
                        __builder4.AddComponentParameter(36, "Class", "tournament-promo-media");
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(37, "\n                ");
                        // Card content holds both metric sections as two sibling divs, so
                        // everything below the avatar belongs to this one MudCardContent.
                        __builder4.OpenComponent<MudBlazor.MudCardContent>(38);
                        __builder4.AddAttribute(39, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) =>
                        {
                            // This first section div is closed after the all-time
                            // Top5MetricsListComponent. It is marked by a fixed all-time badge and
                            // the --all-time modifier class, in contrast to the second section,
                            // whose badge text is bound to FilterPeriodBadgeText.
                            __builder5.OpenElement(40, "div");
                            __builder5.AddAttribute(41, "class", "tournament-promo-metric-section tournament-promo-metric-section--all-time");
                            __builder5.AddMarkupContent(42, "<div class=\"tournament-promo-section-badge-wrap\"><span class=\"tournament-promo-section-badge tournament-promo-section-badge--all-time\">all-time</span></div>\n                        ");
                            // Each block of metric lines sits in a MudGrid with a single
                            // full-width xs 12 item, so the lines stack vertically at every screen
                            // size.
                            __builder5.OpenComponent<MudBlazor.MudGrid>(43);
                            __builder5.AddAttribute(44, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) =>
                            {
                                __builder6.OpenComponent<MudBlazor.MudItem>(45);
                                __builder6.AddComponentParameter(46, "xs", 12);
                                __builder6.AddAttribute(47, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder7) =>
                                {
                                    __builder7.OpenComponent<MudBlazor.MudText>(48);
                                    __builder7.AddAttribute(49, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder8) =>
                                    {
                                        // Every metric line is a MudText holding a small MudIcon
                                        // with the tournament-promo-text class, then a label and a
                                        // value. The lines differ only in icon, label and bound
                                        // value.
                                        __builder8.OpenComponent<MudBlazor.MudIcon>(50);
                                        __builder8.AddComponentParameter(51, "Icon", "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><path d=\"M12,2C6.48,2,2,6.48,2,12c0,5.52,4.48,10,10,10s10-4.48,10-10C22,6.48,17.52,2,12,2z M13.5,6c0.55,0,1,0.45,1,1 c0,0.55-0.45,1-1,1s-1-0.45-1-1C12.5,6.45,12.95,6,13.5,6z M16,12c-0.7,0-2.01-0.54-2.91-1.76l-0.41,2.35L14,14.03V18h-1v-3.58 l-1.11-1.21l-0.52,2.64L7.6,15.08l0.2-0.98l2.78,0.57l0.96-4.89L10,10.35V12H9V9.65l3.28-1.21c0.49-0.18,1.03,0.06,1.26,0.53 C14.37,10.67,15.59,11,16,11V12z\"/></g>");
                                        __builder8.AddComponentParameter(52, "Class", "tournament-promo-text");
                                        __builder8.CloseComponent();
                                        // Label strings start with a space so the text does not
                                        // touch the preceding icon. Labels are markup frames,
                                        // while values are separate content frames that change
                                        // independently on re-render.
                                        __builder8.AddMarkupContent(53, " Всего турниров: ");
                                        // TotalTournamentsCount is added as a value object, so it
                                        // renders with its default ToString output and no grouping
                                        // separators.
                                        __builder8.AddContent(54, statistics.TotalTournamentsCount);
                                    }));
                                    __builder7.CloseComponent();
                                    __builder7.AddMarkupContent(55, "\n                                ");
                                    __builder7.OpenComponent<MudBlazor.MudText>(56);
                                    __builder7.AddAttribute(57, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder8) =>
                                    {
                                        __builder8.OpenComponent<MudBlazor.MudIcon>(58);
                                        __builder8.AddComponentParameter(59, "Icon", "<path d=\"M18.41 16.59L13.82 12l4.59-4.59L17 6l-6 6 6 6zM6 6h2v12H6z\"/><path d=\"M24 24H0V0h24v24z\" fill=\"none\"/>");
                                        __builder8.AddComponentParameter(60, "Class", "tournament-promo-text");
                                        __builder8.CloseComponent();
                                        __builder8.AddMarkupContent(61, " Первый турнир: ");
                                        // MinBy returns the tournament with the earliest
                                        // TournamentDate, and on a tie the first such entry in
                                        // list order. It is evaluated once here for the name and
                                        // again on the next call for the date; both calls return
                                        // the same element because the list and the key selector
                                        // do not change between them.
                                        __builder8.AddContent(62, statistics.TournamentsStatistics.MinBy(v => v.TournamentDate)?.TournamentName);
                                        __builder8.AddContent(63, " (");
                                        // ToShortDateString uses the current culture's short date
                                        // pattern, so the order of day, month and year and the
                                        // separators depend on the culture the app runs under.
                                        __builder8.AddContent(64, statistics.TournamentsStatistics.MinBy(v => v.TournamentDate)?.TournamentDate.ToShortDateString());
                                        // The closing parenthesis and trailing whitespace form one
                                        // markup frame. With an empty tournament list, MinBy
                                        // yields null, the ?. operators leave both values empty,
                                        // and the line still shows the label with empty
                                        // parentheses.
                                        __builder8.AddMarkupContent(65, ")\n                                ");
                                    }));
                                    __builder7.CloseComponent();
                                    __builder7.AddMarkupContent(66, "\n                                ");
                                    __builder7.OpenComponent<MudBlazor.MudText>(67);
                                    __builder7.AddAttribute(68, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder8) =>
                                    {
                                        __builder8.OpenComponent<MudBlazor.MudIcon>(69);
                                        __builder8.AddComponentParameter(70, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 2C8.13 2 5 5.13 5 9c0 5.25 7 13 7 13s7-7.75 7-13c0-3.87-3.13-7-7-7zm0 9.5c-1.38 0-2.5-1.12-2.5-2.5s1.12-2.5 2.5-2.5 2.5 1.12 2.5 2.5-1.12 2.5-2.5 2.5z\"/>");
                                        __builder8.AddComponentParameter(71, "Class", "tournament-promo-text");
                                        __builder8.CloseComponent();
                                        __builder8.AddMarkupContent(72, " Среднее место на турнире: ");
                                        // AverageRelativePlace is formatted to two decimals and
                                        // the percent sign is appended as separate markup instead
                                        // of using the P format. A stored 37.5 therefore renders
                                        // as 37.50%, not multiplied by 100, and the decimal
                                        // separator follows the current culture.
                                        __builder8.AddContent(73, $"{statistics.AverageRelativePlace:F2}");
                                        __builder8.AddMarkupContent(74, "%\n                                ");
                                    }));
                                    __builder7.CloseComponent();
                                }));
                                __builder6.CloseComponent();
                            }));
                            __builder5.CloseComponent();
                            __builder5.AddMarkupContent(75, "\n                        ");
                            __builder5.OpenComponent<MudBlazor.MudSpacer>(76);
                            __builder5.CloseComponent();
                            __builder5.AddMarkupContent(77, "\n                        ");
                            // The second grid of the all-time section holds the two Elo lines;
                            // only a MudSpacer sibling separates it from the first grid.
                            __builder5.OpenComponent<MudBlazor.MudGrid>(78);
                            __builder5.AddAttribute(79, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) =>
                            {
                                __builder6.OpenComponent<MudBlazor.MudItem>(80);
                                __builder6.AddComponentParameter(81, "xs", 12);
                                __builder6.AddAttribute(82, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder7) =>
                                {
                                    __builder7.OpenComponent<MudBlazor.MudText>(83);
                                    __builder7.AddAttribute(84, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder8) =>
                                    {
                                        __builder8.OpenComponent<MudBlazor.MudIcon>(85);
                                        __builder8.AddComponentParameter(86, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 17.27 18.18 21l-1.64-7.03L22 9.24l-7.19-.61L12 2 9.19 8.63 2 9.24l5.46 4.73L5.82 21z\"/>");
                                        __builder8.AddComponentParameter(87, "Class", "tournament-promo-text");
                                        __builder8.CloseComponent();
                                        __builder8.AddMarkupContent(88, " Глобальный Ело: ");
                                        // The null-conditional chain means a null
                                        // GlobalCurrentAndMaxElo, a null CurrentElo or a null
                                        // EloAfter all render as an empty value after the label
                                        // instead of throwing.
                                        __builder8.AddContent(89, statistics.GlobalCurrentAndMaxElo?.CurrentElo?.EloAfter);
                                    }));
                                    __builder7.CloseComponent();
                                    __builder7.AddMarkupContent(90, "\n                                ");
                                    __builder7.OpenComponent<MudBlazor.MudText>(91);
                                    __builder7.AddAttribute(92, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder8) =>
                                    {
                                        __builder8.OpenComponent<MudBlazor.MudIcon>(93);
                                        __builder8.AddComponentParameter(94, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M22 9.24l-7.19-.62L12 2 9.19 8.63 2 9.24l5.46 4.73L5.82 21 12 17.27 18.18 21l-1.63-7.03L22 9.24zM12 15.4l-3.76 2.27 1-4.28-3.32-2.88 4.38-.38L12 6.1l1.71 4.04 4.38.38-3.32 2.88 1 4.28L12 15.4z\"/>");
                                        __builder8.AddComponentParameter(95, "Class", "tournament-promo-text");
                                        __builder8.CloseComponent();
                                        __builder8.AddMarkupContent(96, " Ело за последние 12 мес: ");
                                        // Same chain against LastYearCurrentAndMaxElo. The two Elo
                                        // lines are independent, so one can be blank while the
                                        // other shows a value.
                                        __builder8.AddContent(97, statistics.LastYearCurrentAndMaxElo?.CurrentElo?.EloAfter);
                                    }));
                                    __builder7.CloseComponent();
                                }));
                                __builder6.CloseComponent();
                            }));
                            __builder5.CloseComponent();
                            __builder5.AddMarkupContent(98, "\n                        ");
                            // The mt-3 mb-1 classes leave space above the all-time metric list and
                            // a small gap below it, separating the list from the section's text
                            // lines.
                            __builder5.OpenComponent<MudBlazor.MudGrid>(99);
                            __builder5.AddComponentParameter(100, "Class", "mt-3 mb-1");
                            __builder5.AddAttribute(101, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) =>
                            {
                                __builder6.OpenComponent<MudBlazor.MudItem>(102);
                                __builder6.AddComponentParameter(103, "xs", 12);
                                __builder6.AddAttribute(104, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder7) =>
                                {
                                    // All-time instance of the metric list. It gets the
                                    // participant's PlayerInfo, the shared Top5MetricsList and the
                                    // whole statistics object, and AllTimeMetrics true is the only
                                    // parameter that differs from the second instance near the end
                                    // of the card.
                                    __builder7.OpenComponent<Top5MetricsListComponent>(105);
                                    __builder7.AddComponentParameter(106, "PlayerInfo", statistics.PlayerInfo);
                                    __builder7.AddComponentParameter(107, "Top5MetricsList", Top5MetricsList);
                                    __builder7.AddComponentParameter(108, "PlayerStatistics", statistics);
                                    __builder7.AddComponentParameter(109, "AllTimeMetrics", true);
                                    __builder7.CloseComponent();
                                }));
                                __builder6.CloseComponent();
                            }));
                            __builder5.CloseComponent();
                            // Closes the all-time section div. The filtered section that follows
                            // is a sibling div, not nested inside it.
                            __builder5.CloseElement();
                            __builder5.AddMarkupContent(110, "\n\n                    ");
                            // Second section div. It stays open through the filtered metrics, the
                            // second Top5MetricsListComponent and the optional best partner and
                            // best game blocks, and is closed by the CloseElement at the end of
                            // the card content.
                            __builder5.OpenElement(111, "div");
                            __builder5.AddAttribute(112, "class", "tournament-promo-metric-section tournament-promo-metric-section--filtered mt-3");
                            __builder5.OpenElement(113, "div");
                            __builder5.AddAttribute(114, "class", "tournament-promo-section-badge-wrap");
                            __builder5.OpenElement(115, "span");
                            __builder5.AddAttribute(116, "class", "tournament-promo-section-badge tournament-promo-section-badge--filtered");
                            // FilterPeriodBadgeText is added with AddContent, so it is rendered as
                            // encoded text, unlike the fixed all-time badge above, which is raw
                            // markup. A null value leaves the badge span empty.
                            __builder5.AddContent(117, FilterPeriodBadgeText);
                            __builder5.CloseElement();
                            __builder5.CloseElement();
                            __builder5.AddMarkupContent(118, "\n                        ");
                            // The filtered section repeats the grid-with-one-item pattern; mt-1
                            // keeps its lines closer to the badge than the mt-3 used on the
                            // all-time metric list.
                            __builder5.OpenComponent<MudBlazor.MudGrid>(119);
                            __builder5.AddComponentParameter(120, "Class", "mt-1");
                            __builder5.AddAttribute(121, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) =>
                            {
                                __builder6.OpenComponent<MudBlazor.MudItem>(122);
                                __builder6.AddComponentParameter(123, "xs", 12);
                                __builder6.AddAttribute(124, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder7) =>
                                {
                                    __builder7.OpenComponent<MudBlazor.MudText>(125);
                                    __builder7.AddAttribute(126, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder8) =>
                                    {
                                        __builder8.OpenComponent<MudBlazor.MudIcon>(127);
                                        __builder8.AddComponentParameter(128, "Icon", "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><path d=\"M12,2C6.48,2,2,6.48,2,12c0,5.52,4.48,10,10,10s10-4.48,10-10C22,6.48,17.52,2,12,2z M13.5,6c0.55,0,1,0.45,1,1 c0,0.55-0.45,1-1,1s-1-0.45-1-1C12.5,6.45,12.95,6,13.5,6z M16,12c-0.7,0-2.01-0.54-2.91-1.76l-0.41,2.35L14,14.03V18h-1v-3.58 l-1.11-1.21l-0.52,2.64L7.6,15.08l0.2-0.98l2.78,0.57l0.96-4.89L10,10.35V12H9V9.65l3.28-1.21c0.49-0.18,1.03,0.06,1.26,0.53 C14.37,10.67,15.59,11,16,11V12z\"/></g>");
                                        __builder8.AddComponentParameter(129, "Class", "tournament-promo-text");
                                        __builder8.CloseComponent();
                                        __builder8.AddMarkupContent(130, " Всего игр: ");
                                        // AllRoleStatistics.GamesCount is the only total shown as
                                        // a plain line in this section; the per-role game counts
                                        // appear only inside the tooltips below.
                                        __builder8.AddContent(131, statistics.AllRoleStatistics.GamesCount);
                                    }));
                                    __builder7.CloseComponent();
                                }));
                                __builder6.CloseComponent();
                            }));
                            __builder5.CloseComponent();
                            __builder5.AddMarkupContent(132, "\n                        ");
                            __builder5.OpenComponent<MudBlazor.MudSpacer>(133);
                            __builder5.CloseComponent();
                            __builder5.AddMarkupContent(134, "\n                        ");
                            // The third grid of the filtered section holds the role rate table,
                            // laid out with nested MudStack rows and columns rather than grid
                            // items.
                            __builder5.OpenComponent<MudBlazor.MudGrid>(135);
                            __builder5.AddComponentParameter(136, "Class", "mt-1");
                            __builder5.AddAttribute(137, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) =>
                            {
                                __builder6.OpenComponent<MudBlazor.MudItem>(138);
                                __builder6.AddComponentParameter(139, "xs", 12);
                                __builder6.AddAttribute(140, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder7) =>
                                {
                                    // A centered row holding two column stacks. The left column
                                    // lists the citizen and sheriff pairs, the LxRate field and
                                    // the first-blood rate. The right column lists the all-role,
                                    // mafia and don entries and the sheriff kill rate. Each entry
                                    // is a tooltip around an icon plus a read-only field, and the
                                    // tooltip carries the counts behind the value shown in the
                                    // field.
                                    __builder7.OpenComponent<MudBlazor.MudStack>(141);
                                    __builder7.AddComponentParameter(142, "Row", true);
                                    __builder7.AddComponentParameter(143, "AlignItems", MudBlazor.AlignItems.Center);
                                    __builder7.AddComponentParameter(144, "Justify", MudBlazor.Justify.Center);
                                    // Spacing 0 on the outer row and Spacing 1 inside each column
                                    // keep the two columns tight side by side while leaving a
                                    // small vertical gap between entries.
                                    __builder7.AddComponentParameter(145, "Spacing", 0);
                                    __builder7.AddAttribute(146, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder8) =>
                                    {
                                        __builder8.OpenComponent<MudBlazor.MudStack>(147);
                                        __builder8.AddComponentParameter(148, "AlignItems", MudBlazor.AlignItems.Start);
                                        __builder8.AddComponentParameter(149, "Spacing", 1);
                                        __builder8.AddAttribute(150, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder9) =>
                                        {
                                            // The tooltip Text is an interpolated string evaluated
                                            // while the tree is built, so the hover text always
                                            // holds the counts from the last render.
                                            __builder9.OpenComponent<MudBlazor.MudTooltip>(151);
                                            // The tooltip shows Wins and GamesCount as whole
                                            // numbers, for example 12 of 30 games, while the field
                                            // shows WinRate as stored, for example 40.00%. The
                                            // rate is not recomputed from these counts here, so
                                            // the two agree only as far as the statistics object
                                            // keeps them consistent.
                                            __builder9.AddComponentParameter(152, "Text", $"Винрейт мирным ({statistics.CitizenRoleStatistics.Wins} раз из {statistics.CitizenRoleStatistics.GamesCount} игр)");
                                            __builder9.AddAttribute(153, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder10) =>
                                            {
                                                // The inner row with Spacing 0 and centered items
                                                // places the icon and its field side by side,
                                                // vertically centered with no gap; every entry in
                                                // both columns follows this pattern.
                                                __builder10.OpenComponent<MudBlazor.MudStack>(154);
                                                __builder10.AddComponentParameter(155, "Row", true);
                                                __builder10.AddComponentParameter(156, "Spacing", 0);
                                                __builder10.AddComponentParameter(157, "AlignItems", MudBlazor.AlignItems.Center);
                                                __builder10.AddAttribute(158, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder11) =>
                                                {
                                                    __builder11.OpenComponent<MudBlazor.MudIcon>(159);
                                                    __builder11.AddComponentParameter(160, "Icon", "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M1 21h4V9H1v12zm22-11c0-1.1-.9-2-2-2h-6.31l.95-4.57.03-.32c0-.41-.17-.79-.44-1.06L14.17 1 7.59 7.59C7.22 7.95 7 8.45 7 9v10c0 1.1.9 2 2 2h9c.83 0 1.54-.5 1.84-1.22l3.02-7.05c.09-.23.14-.47.14-.73v-2z\"/>");
                                                    // The icon Color groups entries by role: Error for
                                                    // the citizen pair, Lx and first blood; Warning for
                                                    // the sheriff pair; Dark for the mafia pair and the
                                                    // sheriff kill entry; Info for the don pair; Primary
                                                    // for the all-role win rate.
                                                    __builder11.AddComponentParameter(161, "Color", MudBlazor.Color.Error);
                                                    __builder11.AddComponentParameter(162, "Size", MudBlazor.Size.Medium);
                                                    __builder11.CloseComponent();
                                                    __builder11.AddMarkupContent(163, "\n                                                ");
                                                    // MudTextField is used only as a display. ReadOnly
                                                    // blocks edits, Text is set with no bound value or
                                                    // change callback, and Margin.None together with
                                                    // mt-0 keeps the field flush with the icon. The
                                                    // Start adornment puts the label text in front of
                                                    // the value.
                                                    __builder11.OpenComponent<MudBlazor.MudTextField<string>>(164);
                                                    __builder11.AddComponentParameter(165, "Margin", MudBlazor.Margin.None);
                                                    __builder11.AddComponentParameter(166, "Class", "mt-0 tournament-promo-field");
                                                    // WinRate is printed with two decimals followed by a
                                                    // percent sign, so a stored 66.666 shows as 66.67%.
                                                    // Nothing multiplies it by 100, so the value must
                                                    // already be a percentage.
                                                    __builder11.AddComponentParameter(167, "Text", $"{statistics.CitizenRoleStatistics.WinRate:F2}%");
                                                    __builder11.AddComponentParameter(168, "DisableUnderLine", "true");
                                                    __builder11.AddComponentParameter(169, "Adornment", MudBlazor.Adornment.Start);
                                                    __builder11.AddComponentParameter(170, "AdornmentText", "Винрейт:");
                                                    __builder11.AddComponentParameter(171, "Variant", MudBlazor.Variant.Text);
                                                    __builder11.AddComponentParameter(172, "ReadOnly", true);
                                                    __builder11.CloseComponent();
                                                }));
                                                __builder10.CloseComponent();
                                            }));
                                            __builder9.CloseComponent();
                                            __builder9.AddMarkupContent(173, "\n                                        ");
                                            __builder9.OpenComponent<MudBlazor.MudTooltip>(174);
                                            // The second citizen entry pairs
                                            // GamesWithAddPointsCount with GamesCount in the
                                            // tooltip and shows GamesWithAddPointsRate in the
                                            // field.
                                            __builder9.AddComponentParameter(175, "Text", $"Игр с допом мирным ({statistics.CitizenRoleStatistics.GamesWithAddPointsCount} раз из {statistics.CitizenRoleStatistics.GamesCount} игр)");
                                            __builder9.AddAttribute(176, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder10) =>
                                            {
                                                __builder10.OpenComponent<MudBlazor.MudStack>(177);
                                                __builder10.AddComponentParameter(178, "Row", true);
                                                __builder10.AddComponentParameter(179, "Spacing", 0);
                                                __builder10.AddComponentParameter(180, "AlignItems", MudBlazor.AlignItems.Center);
                                                __builder10.AddAttribute(181, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder11) =>
                                                {
                                                    __builder11.OpenComponent<MudBlazor.MudIcon>(182);
                                                    __builder11.AddComponentParameter(183, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 13h-6v6h-2v-6H5v-2h6V5h2v6h6v2z\"/>");
                                                    __builder11.AddComponentParameter(184, "Color", MudBlazor.Color.Error);
                                                    __builder11.AddComponentParameter(185, "Size", MudBlazor.Size.Medium);
                                                    __builder11.CloseComponent();
                                                    __builder11.AddMarkupContent(186, "\n                                                ");
                                                    __builder11.OpenComponent<MudBlazor.MudTextField<string>>(187);
                                                    __builder11.AddComponentParameter(188, "Margin", MudBlazor.Margin.None);
                                                    __builder11.AddComponentParameter(189, "Class", "mt-0 tournament-promo-field");
                                                    // GamesWithAddPointsRate uses the same
                                                    // two-decimals-plus-percent format as the win rates,
                                                    // so a stored 15 renders as 15.00%.
                                                    __builder11.AddComponentParameter(190, "Text", $"{statistics.CitizenRoleStatistics.GamesWithAddPointsRate:F2}%");
                                                    __builder11.AddComponentParameter(191, "DisableUnderLine", "true");
                                                    __builder11.AddComponentParameter(192, "Adornment", MudBlazor.Adornment.Start);
                                                    __builder11.AddComponentParameter(193, "AdornmentText", "Игр с допом:");
                                                    __builder11.AddComponentParameter(194, "Variant", MudBlazor.Variant.Text);
                                                    __builder11.AddComponentParameter(195, "ReadOnly", true);
                                                    __builder11.CloseComponent();
                                                }));
                                                __builder10.CloseComponent();
                                            }));
                                            __builder9.CloseComponent();
                                            __builder9.AddMarkupContent(196, "\n                                        ");
                                            __builder9.OpenComponent<MudBlazor.MudTooltip>(197);
                                            // The sheriff entries repeat the citizen pair using
                                            // SheriffRoleStatistics and the Warning color. For a
                                            // role with zero games, the tooltip reads 0 of 0 and
                                            // the field shows whatever rate the statistics object
                                            // holds, because nothing here divides.
                                            __builder9.AddComponentParameter(198, "Text", $"Винрейт шерифом ({statistics.SheriffRoleStatistics.Wins} раз из {statistics.SheriffRoleStatistics.GamesCount} игр)");
                                            __builder9.AddAttribute(199, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder10) =>
                                            {
                                                __builder10.OpenComponent<MudBlazor.MudStack>(200);
                                                __builder10.AddComponentParameter(201, "Row", true);
                                                __builder10.AddComponentParameter(202, "Spacing", 0);
                                                __builder10.AddComponentParameter(203, "AlignItems", MudBlazor.AlignItems.Center);
                                                __builder10.AddAttribute(204, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder11) =>
                                                {
                                                    __builder11.OpenComponent<MudBlazor.MudIcon>(205);
                                                    __builder11.AddComponentParameter(206, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M11.99 2C6.47 2 2 6.48 2 12s4.47 10 9.99 10C17.52 22 22 17.52 22 12S17.52 2 11.99 2zm4.24 16L12 15.45 7.77 18l1.12-4.81-3.73-3.23 4.92-.42L12 5l1.92 4.53 4.92.42-3.73 3.23L16.23 18z\"/>");
                                                    __builder11.AddComponentParameter(207, "Color", MudBlazor.Color.Warning);
                                                    __builder11.AddComponentParameter(208, "Size", MudBlazor.Size.Medium);
                                                    __builder11.CloseComponent();
                                                    __builder11.AddMarkupContent(209, "\n                                                ");
                                                    __builder11.OpenComponent<MudBlazor.MudTextField<string>>(210);
                                                    __builder11.AddComponentParameter(211, "Margin", MudBlazor.Margin.None);
                                                    __builder11.AddComponentParameter(212, "Class", "mt-0 tournament-promo-field");
                                                    __builder11.AddComponentParameter(213, "Text", $"{statistics.SheriffRoleStatistics.WinRate:F2}%");
                                                    __builder11.AddComponentParameter(214, "DisableUnderLine", "true");
                                                    __builder11.AddComponentParameter(215, "Adornment", MudBlazor.Adornment.Start);
                                                    __builder11.AddComponentParameter(216, "AdornmentText", "Винрейт:");
                                                    __builder11.AddComponentParameter(217, "Variant", MudBlazor.Variant.Text);
                                                    __builder11.AddComponentParameter(218, "ReadOnly", true);
                                                    __builder11.CloseComponent();
                                                }));
                                                __builder10.CloseComponent();
                                            }));
                                            __builder9.CloseComponent();
                                            __builder9.AddMarkupContent(219, "\n                                        ");
                                            __builder9.OpenComponent<MudBlazor.MudTooltip>(220);
                                            // Sheriff second entry. Like every role pair, it reads
                                            // that role's own GamesCount, so its denominator can
                                            // differ from the all-role game total shown above.
                                            __builder9.AddComponentParameter(221, "Text", $"Игр с допом шерифом ({statistics.SheriffRoleStatistics.GamesWithAddPointsCount} раз из {statistics.SheriffRoleStatistics.GamesCount} игр)");
                                            __builder9.AddAttribute(222, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder10) =>
                                            {
                                                __builder10.OpenComponent<MudBlazor.MudStack>(223);
                                                __builder10.AddComponentParameter(224, "Row", true);
                                                __builder10.AddComponentParameter(225, "Spacing", 0);
                                                __builder10.AddComponentParameter(226, "AlignItems", MudBlazor.AlignItems.Center);
                                                __builder10.AddAttribute(227, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder11) =>
                                                {
                                                    __builder11.OpenComponent<MudBlazor.MudIcon>(228);
                                                    __builder11.AddComponentParameter(229, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 13h-6v6h-2v-6H5v-2h6V5h2v6h6v2z\"/>");
                                                    __builder11.AddComponentParameter(230, "Color", MudBlazor.Color.Warning);
                                                    __builder11.AddComponentParameter(231, "Size", MudBlazor.Size.Medium);
                                                    __builder11.CloseComponent();
                                                    __builder11.AddMarkupContent(232, "\n                                                ");
                                                    __builder11.OpenComponent<MudBlazor.MudTextField<string>>(233);
                                                    __builder11.AddComponentParameter(234, "Margin", MudBlazor.Margin.None);
                                                    __builder11.AddComponentParameter(235, "Class", "mt-0 tournament-promo-field");
                                                    __builder11.AddComponentParameter(236, "Text", $"{statistics.SheriffRoleStatistics.GamesWithAddPointsRate:F2}%");
                                                    __builder11.AddComponentParameter(237, "DisableUnderLine", "true");
                                                    __builder11.AddComponentParameter(238, "Adornment", MudBlazor.Adornment.Start);
                                                    __builder11.AddComponentParameter(239, "AdornmentText", "Игр с допом:");
                                                    __builder11.AddComponentParameter(240, "Variant", MudBlazor.Variant.Text);
                                                    __builder11.AddComponentParameter(241, "ReadOnly", true);
                                                    __builder11.CloseComponent();
                                                }));
                                                __builder10.CloseComponent();
                                            }));
                                            __builder9.CloseComponent();
                                            __builder9.AddMarkupContent(242, "\n                                        ");
                                            __builder9.OpenComponent<MudBlazor.MudTooltip>(243);
                                            // Aggregate starts from an empty string and appends
                                            // LxString, a dash, Count and the literal шт.;
                                            // separator for each LxCounts entry. Entries X with 3
                                            // and Y with 1 give (X-3шт.; Y-1шт.; ), trailing
                                            // separator included, and an empty LxCounts gives
                                            // empty parentheses.
                                            __builder9.AddComponentParameter(244, "Text", $"Средний ЛХ ({statistics.AllRoleStatistics.LxCounts.Aggregate("", (t, c) => t + c.LxString + "-" + c.Count + "шт.; ")})");
                                            __builder9.AddAttribute(245, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder10) =>
                                            {
                                                __builder10.OpenComponent<MudBlazor.MudStack>(246);
                                                __builder10.AddComponentParameter(247, "Row", true);
                                                __builder10.AddComponentParameter(248, "Spacing", 0);
                                                __builder10.AddComponentParameter(249, "AlignItems", MudBlazor.AlignItems.Center);
                                                __builder10.AddAttribute(250, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder11) =>
                                                {
                                                    __builder11.OpenComponent<MudBlazor.MudIcon>(251);
                                                    __builder11.AddComponentParameter(252, "Icon", "<path d=\"M.01 0h24v24h-24z\" fill=\"none\"/><path d=\"M19.01 3h-14c-1.1 0-2 .9-2 2v14c0 1.1.9 2 2 2h14c1.1 0 2-.9 2-2V5c0-1.1-.9-2-2-2zm-4 7.5c0 .83-.67 1.5-1.5 1.5.83 0 1.5.67 1.5 1.5V15c0 1.11-.9 2-2 2h-4v-2h4v-2h-2v-2h2V9h-4V7h4c1.1 0 2 .89 2 2v1.5z\"/>");
                                                    __builder11.AddComponentParameter(253, "Color", MudBlazor.Color.Error);
                                                    __builder11.AddComponentParameter(254, "Size", MudBlazor.Size.Medium);
                                                    __builder11.CloseComponent();
                                                    __builder11.AddMarkupContent(255, "\n                                                ");
                                                    __builder11.OpenComponent<MudBlazor.MudTextField<string>>(256);
                                                    __builder11.AddComponentParameter(257, "Margin", MudBlazor.Margin.None);
                                                    __builder11.AddComponentParameter(258, "Class", "mt-0 tournament-promo-field");
                                                    // LxRate is the one field in this group printed
                                                    // without a percent sign, so it renders as a plain
                                                    // two-decimal number such as 1.50.
                                                    __builder11.AddComponentParameter(259, "Text", $"{statistics.AllRoleStatistics.LxRate:F2}");
                                                    __builder11.AddComponentParameter(260, "DisableUnderLine", "true");
                                                    __builder11.AddComponentParameter(261, "Adornment", MudBlazor.Adornment.Start);
                                                    __builder11.AddComponentParameter(262, "AdornmentText", "ЛХ:");
                                                    __builder11.AddComponentParameter(263, "Variant", MudBlazor.Variant.Text);
                                                    __builder11.AddComponentParameter(264, "ReadOnly", true);
                                                    __builder11.CloseComponent();
                                                }));
                                                __builder10.CloseComponent();
                                            }));
                                            __builder9.CloseComponent();
                                            __builder9.AddMarkupContent(265, "\n                                        ");
                                            __builder9.OpenComponent<MudBlazor.MudTooltip>(266);
                                            // The first-blood tooltip shows only
                                            // CountOfFirstBlood, with no denominator, while the
                                            // field below shows FirstBloodRate.
                                            __builder9.AddComponentParameter(267, "Text", $"Частота ПУ ({statistics.AllRoleStatistics.CountOfFirstBlood} раз)");
                                            __builder9.AddAttribute(268, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder10) =>
                                            {
                                                __builder10.OpenComponent<MudBlazor.MudStack>(269);
                                                __builder10.AddComponentParameter(270, "Row", true);
                                                __builder10.AddComponentParameter(271, "Spacing", 0);
                                                __builder10.AddComponentParameter(272, "AlignItems", MudBlazor.AlignItems.Center);
                                                __builder10.AddAttribute(273, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder11) =>
                                                {
                                                    __builder11.OpenComponent<MudBlazor.MudIcon>(274);
                                                    __builder11.AddComponentParameter(275, "Icon", "<g><path d=\"M0,0h24v24H0V0z\" fill=\"none\"/></g><g><path d=\"M12,2c-5.33,4.55-8,8.48-8,11.8c0,4.98,3.8,8.2,8,8.2s8-3.22,8-8.2C20,10.48,17.33,6.55,12,2z M15,18H9v-2h6V18z M15,13h-2 v2h-2v-2H9v-2h2V9h2v2h2V13z\"/></g>");
                                                    __builder11.AddComponentParameter(276, "Color", MudBlazor.Color.Error);
                                                    __builder11.AddComponentParameter(277, "Size", MudBlazor.Size.Medium);
                                                    __builder11.CloseComponent();
                                                    __builder11.AddMarkupContent(278, "\n                                                ");
                                                    __builder11.OpenComponent<MudBlazor.MudTextField<string>>(279);
                                                    __builder11.AddComponentParameter(280, "Margin", MudBlazor.Margin.None);
                                                    __builder11.AddComponentParameter(281, "Class", "mt-0 tournament-promo-field");
                                                    // FirstBloodRate gets the two-decimal percent
                                                    // format. The card does not derive it from
                                                    // CountOfFirstBlood, so the tooltip count and this
                                                    // rate both come as given from AllRoleStatistics.
                                                    __builder11.AddComponentParameter(282, "Text", $"{statistics.AllRoleStatistics.FirstBloodRate:F2}%");
                                                    __builder11.AddComponentParameter(283, "DisableUnderLine", "true");
                                                    __builder11.AddComponentParameter(284, "Adornment", MudBlazor.Adornment.Start);
                                                    __builder11.AddComponentParameter(285, "AdornmentText", "ПУ:");
                                                    __builder11.AddComponentParameter(286, "Variant", MudBlazor.Variant.Text);
                                                    __builder11.AddComponentParameter(287, "ReadOnly", true);
                                                    __builder11.CloseComponent();
                                                }));
                                                __builder10.CloseComponent();
                                            }));
                                            __builder9.CloseComponent();
                                        }));
                                        __builder8.CloseComponent();
                                        __builder8.AddMarkupContent(288, "\n                                    ");
                                        // Right column, using the same Start alignment and Spacing
                                        // 1 as the left column so both columns space their entries
                                        // alike.
                                        __builder8.OpenComponent<MudBlazor.MudStack>(289);
                                        __builder8.AddComponentParameter(290, "AlignItems", MudBlazor.AlignItems.Start);
                                        __builder8.AddComponentParameter(291, "Spacing", 1);
                                        __builder8.AddAttribute(292, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder9) =>
                                        {
                                            __builder9.OpenComponent<MudBlazor.MudTooltip>(293);
                                            // The all-role win rate heads the right column,
                                            // opposite the citizen win rate that heads the left
                                            // one, and its tooltip uses AllRoleStatistics Wins and
                                            // GamesCount.
                                            __builder9.AddComponentParameter(294, "Text", $"Винрейт за все роли ({statistics.AllRoleStatistics.Wins} раз из {statistics.AllRoleStatistics.GamesCount} игр)");
                                            __builder9.AddAttribute(295, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder10) =>
                                            {
                                                __builder10.OpenComponent<MudBlazor.MudStack>(296);
                                                __builder10.AddComponentParameter(297, "Row", true);
                                                __builder10.AddComponentParameter(298, "Spacing", 0);
                                                __builder10.AddComponentParameter(299, "AlignItems", MudBlazor.AlignItems.Center);
                                                __builder10.AddAttribute(300, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder11) =>
                                                {
                                                    __builder11.OpenComponent<MudBlazor.MudIcon>(301);
                                                    __builder11.AddComponentParameter(302, "Icon", "<rect fill=\"none\" height=\"24\" width=\"24\"/><g><path d=\"M12,12.75c1.63,0,3.07,0.39,4.24,0.9c1.08,0.48,1.76,1.56,1.76,2.73L18,18H6l0-1.61c0-1.18,0.68-2.26,1.76-2.73 C8.93,13.14,10.37,12.75,12,12.75z M4,13c1.1,0,2-0.9,2-2c0-1.1-0.9-2-2-2s-2,0.9-2,2C2,12.1,2.9,13,4,13z M5.13,14.1 C4.76,14.04,4.39,14,4,14c-0.99,0-1.93,0.21-2.78,0.58C0.48,14.9,0,15.62,0,16.43V18l4.5,0v-1.61C4.5,15.56,4.73,14.78,5.13,14.1z M20,13c1.1,0,2-0.9,2-2c0-1.1-0.9-2-2-2s-2,0.9-2,2C18,12.1,18.9,13,20,13z M24,16.43c0-0.81-0.48-1.53-1.22-1.85 C21.93,14.21,20.99,14,20,14c-0.39,0-0.76,0.04-1.13,0.1c0.4,0.68,0.63,1.46,0.63,2.29V18l4.5,0V16.43z M12,6c1.66,0,3,1.34,3,3 c0,1.66-1.34,3-3,3s-3-1.34-3-3C9,7.34,10.34,6,12,6z\"/></g>");
                                                    __builder11.AddComponentParameter(303, "Color", MudBlazor.Color.Primary);
                                                    __builder11.AddComponentParameter(304, "Size", MudBlazor.Size.Medium);
                                                    __builder11.CloseComponent();
                                                    __builder11.AddMarkupContent(305, "\n                                                ");
                                                    __builder11.OpenComponent<MudBlazor.MudTextField<string>>(306);
                                                    __builder11.AddComponentParameter(307, "Margin", MudBlazor.Margin.None);
                                                    __builder11.AddComponentParameter(308, "Class", "mt-0 tournament-promo-field");
                                                    __builder11.AddComponentParameter(309, "Text", $"{statistics.AllRoleStatistics.WinRate:F2}%");
                                                    __builder11.AddComponentParameter(310, "DisableUnderLine", "true");
                                                    __builder11.AddComponentParameter(311, "Adornment", MudBlazor.Adornment.Start);
                                                    __builder11.AddComponentParameter(312, "AdornmentText", "Винрейт:");
                                                    __builder11.AddComponentParameter(313, "Variant", MudBlazor.Variant.Text);
                                                    __builder11.AddComponentParameter(314, "ReadOnly", true);
                                                    __builder11.CloseComponent();
                                                }));
                                                __builder10.CloseComponent();
                                            }));
                                            __builder9.CloseComponent();
                                            __builder9.AddMarkupContent(315, "\n                                        ");
                                            __builder9.OpenComponent<MudBlazor.MudTooltip>(316);
                                            // The mafia entries use MafiaRoleStatistics with Dark
                                            // icons; the tooltip shows Wins out of GamesCount for
                                            // that role alone.
                                            __builder9.AddComponentParameter(317, "Text", $"Винрейт мафией ({statistics.MafiaRoleStatistics.Wins} раз из {statistics.MafiaRoleStatistics.GamesCount} игр)");
                                            __builder9.AddAttribute(318, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder10) =>
                                            {
                                                __builder10.OpenComponent<MudBlazor.MudStack>(319);
                                                __builder10.AddComponentParameter(320, "Row", true);
                                                __builder10.AddComponentParameter(321, "Spacing", 0);
                                                __builder10.AddComponentParameter(322, "AlignItems", MudBlazor.AlignItems.Center);
                                                __builder10.AddAttribute(323, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder11) =>
                                                {
                                                    __builder11.OpenComponent<MudBlazor.MudIcon>(324);
                                                    __builder11.AddComponentParameter(325, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M15 3H6c-.83 0-1.54.5-1.84 1.22l-3.02 7.05c-.09.23-.14.47-.14.73v2c0 1.1.9 2 2 2h6.31l-.95 4.57-.03.32c0 .41.17.79.44 1.06L9.83 23l6.59-6.59c.36-.36.58-.86.58-1.41V5c0-1.1-.9-2-2-2zm4 0v12h4V3h-4z\"/>");
                                                    __builder11.AddComponentParameter(326, "Color", MudBlazor.Color.Dark);
                                                    __builder11.AddComponentParameter(327, "Size", MudBlazor.Size.Medium);
                                                    __builder11.CloseComponent();
                                                    __builder11.AddMarkupContent(328, "\n                                                ");
                                                    __builder11.OpenComponent<MudBlazor.MudTextField<string>>(329);
                                                    __builder11.AddComponentParameter(330, "Margin", MudBlazor.Margin.None);
                                                    __builder11.AddComponentParameter(331, "Class", "mt-0 tournament-promo-field");
                                                    __builder11.AddComponentParameter(332, "Text", $"{statistics.MafiaRoleStatistics.WinRate:F2}%");
                                                    __builder11.AddComponentParameter(333, "DisableUnderLine", "true");
                                                    __builder11.AddComponentParameter(334, "Adornment", MudBlazor.Adornment.Start);
                                                    __builder11.AddComponentParameter(335, "AdornmentText", "Винрейт:");
                                                    __builder11.AddComponentParameter(336, "Variant", MudBlazor.Variant.Text);
                                                    __builder11.AddComponentParameter(337, "ReadOnly", true);
                                                    __builder11.CloseComponent();
                                                }));
                                                __builder10.CloseComponent();
                                            }));
                                            __builder9.CloseComponent();
                                            __builder9.AddMarkupContent(338, "\n                                        ");
                                            __builder9.OpenComponent<MudBlazor.MudTooltip>(339);
                                            __builder9.AddComponentParameter(340, "Text", $"Игр с допом мафией ({statistics.MafiaRoleStatistics.GamesWithAddPointsCount} раз из {statistics.MafiaRoleStatistics.GamesCount} игр)");
                                            __builder9.AddAttribute(341, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder10) =>
                                            {
                                                __builder10.OpenComponent<MudBlazor.MudStack>(342);
                                                __builder10.AddComponentParameter(343, "Row", true);
                                                __builder10.AddComponentParameter(344, "Spacing", 0);
                                                __builder10.AddComponentParameter(345, "AlignItems", MudBlazor.AlignItems.Center);
                                                __builder10.AddAttribute(346, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder11) =>
                                                {
                                                    __builder11.OpenComponent<MudBlazor.MudIcon>(347);
                                                    __builder11.AddComponentParameter(348, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 13h-6v6h-2v-6H5v-2h6V5h2v6h6v2z\"/>");
                                                    __builder11.AddComponentParameter(349, "Color", MudBlazor.Color.Dark);
                                                    __builder11.AddComponentParameter(350, "Size", MudBlazor.Size.Medium);
                                                    __builder11.CloseComponent();
                                                    __builder11.AddMarkupContent(351, "\n                                                ");
                                                    __builder11.OpenComponent<MudBlazor.MudTextField<string>>(352);
                                                    __builder11.AddComponentParameter(353, "Margin", MudBlazor.Margin.None);
                                                    __builder11.AddComponentParameter(354, "Class", "mt-0 tournament-promo-field");
                                                    __builder11.AddComponentParameter(355, "Text", $"{statistics.MafiaRoleStatistics.GamesWithAddPointsRate:F2}%");
                                                    __builder11.AddComponentParameter(356, "DisableUnderLine", "true");
                                                    __builder11.AddComponentParameter(357, "Adornment", MudBlazor.Adornment.Start);
                                                    __builder11.AddComponentParameter(358, "AdornmentText", "Игр с допом:");
                                                    __builder11.AddComponentParameter(359, "Variant", MudBlazor.Variant.Text);
                                                    __builder11.AddComponentParameter(360, "ReadOnly", true);
                                                    __builder11.CloseComponent();
                                                }));
                                                __builder10.CloseComponent();
                                            }));
                                            __builder9.CloseComponent();
                                            __builder9.AddMarkupContent(361, "\n                                        ");
                                            __builder9.OpenComponent<MudBlazor.MudTooltip>(362);
                                            // The don entries read DonRoleStatistics and use the
                                            // Info color, with the same formats as the other role
                                            // pairs.
                                            __builder9.AddComponentParameter(363, "Text", $"Винрейт доном ({statistics.DonRoleStatistics.Wins} раз из {statistics.DonRoleStatistics.GamesCount} игр)");
                                            __builder9.AddAttribute(364, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder10) =>
                                            {
                                                __builder10.OpenComponent<MudBlazor.MudStack>(365);
                                                __builder10.AddComponentParameter(366, "Row", true);
                                                __builder10.AddComponentParameter(367, "Spacing", 0);
                                                __builder10.AddComponentParameter(368, "AlignItems", MudBlazor.AlignItems.Center);
                                                __builder10.AddAttribute(369, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder11) =>
                                                {
                                                    __builder11.OpenComponent<MudBlazor.MudIcon>(370);
                                                    __builder11.AddComponentParameter(371, "Icon", "<path d=\"M18,3A2,2 0 0,1 20,5C20,5.81 19.5,6.5 18.83,6.82L17,13.15V18H7V13.15L5.17,6.82C4.5,6.5 4,5.81 4,5A2,2 0 0,1 6,3A2,2 0 0,1 8,5C8,5.5 7.82,5.95 7.5,6.3L10.3,9.35L10.83,5.62C10.33,5.26 10,4.67 10,4A2,2 0 0,1 12,2A2,2 0 0,1 14,4C14,4.67 13.67,5.26 13.17,5.62L13.7,9.35L16.47,6.29C16.18,5.94 16,5.5 16,5A2,2 0 0,1 18,3M5,20H19V22H5V20Z\"/>");
                                                    __builder11.AddComponentParameter(372, "Color", MudBlazor.Color.Info);
                                                    __builder11.AddComponentParameter(373, "Size", MudBlazor.Size.Medium);
                                                    __builder11.CloseComponent();
                                                    __builder11.AddMarkupContent(374, "\n                                                ");
                                                    __builder11.OpenComponent<MudBlazor.MudTextField<string>>(375);
                                                    __builder11.AddComponentParameter(376, "Margin", MudBlazor.Margin.None);
                                                    __builder11.AddComponentParameter(377, "Class", "mt-0 tournament-promo-field");
                                                    __builder11.AddComponentParameter(378, "Text", $"{statistics.DonRoleStatistics.WinRate:F2}%");
                                                    __builder11.AddComponentParameter(379, "DisableUnderLine", "true");
                                                    __builder11.AddComponentParameter(380, "Adornment", MudBlazor.Adornment.Start);
                                                    __builder11.AddComponentParameter(381, "AdornmentText", "Винрейт:");
                                                    __builder11.AddComponentParameter(382, "Variant", MudBlazor.Variant.Text);
                                                    __builder11.AddComponentParameter(383, "ReadOnly", true);
                                                    __builder11.CloseComponent();
                                                }));
                                                __builder10.CloseComponent();
                                            }));
                                            __builder9.CloseComponent();
                                            __builder9.AddMarkupContent(384, "\n                                        ");
                                            __builder9.OpenComponent<MudBlazor.MudTooltip>(385);
                                            __builder9.AddComponentParameter(386, "Text", $"Игр с допом доном ({statistics.DonRoleStatistics.GamesWithAddPointsCount} раз из {statistics.DonRoleStatistics.GamesCount} игр)");
                                            __builder9.AddAttribute(387, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder10) =>
                                            {
                                                __builder10.OpenComponent<MudBlazor.MudStack>(388);
                                                __builder10.AddComponentParameter(389, "Row", true);
                                                __builder10.AddComponentParameter(390, "Spacing", 0);
                                                __builder10.AddComponentParameter(391, "AlignItems", MudBlazor.AlignItems.Center);
                                                __builder10.AddAttribute(392, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder11) =>
                                                {
                                                    __builder11.OpenComponent<MudBlazor.MudIcon>(393);
                                                    __builder11.AddComponentParameter(394, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 13h-6v6h-2v-6H5v-2h6V5h2v6h6v2z\"/>");
                                                    __builder11.AddComponentParameter(395, "Color", MudBlazor.Color.Info);
                                                    __builder11.AddComponentParameter(396, "Size", MudBlazor.Size.Medium);
                                                    __builder11.CloseComponent();
                                                    __builder11.AddMarkupContent(397, "\n                                                ");
                                                    __builder11.OpenComponent<MudBlazor.MudTextField<string>>(398);
                                                    __builder11.AddComponentParameter(399, "Margin", MudBlazor.Margin.None);
                                                    __builder11.AddComponentParameter(400, "Class", "mt-0 tournament-promo-field");
                                                    __builder11.AddComponentParameter(401, "Text", $"{statistics.DonRoleStatistics.GamesWithAddPointsRate:F2}%");
                                                    __builder11.AddComponentParameter(402, "DisableUnderLine", "true");
                                                    __builder11.AddComponentParameter(403, "Adornment", MudBlazor.Adornment.Start);
                                                    __builder11.AddComponentParameter(404, "AdornmentText", "Игр с допом:");
                                                    __builder11.AddComponentParameter(405, "Variant", MudBlazor.Variant.Text);
                                                    __builder11.AddComponentParameter(406, "ReadOnly", true);
                                                    __builder11.CloseComponent();
                                                }));
                                                __builder10.CloseComponent();
                                            }));
                                            __builder9.CloseComponent();
                                            __builder9.AddMarkupContent(407, "\n                                        ");
                                            __builder9.OpenComponent<MudBlazor.MudTooltip>(408);
                                            // The sheriff kill tooltip uses BlackGamesCount as its
                                            // denominator instead of GamesCount. With 4 kills in
                                            // 10 black-card games it reads 4 of 10, even if the
                                            // player has 30 games in total, while the field shows
                                            // SheriffKillRate as stored.
                                            __builder9.AddComponentParameter(409, "Text", $"Частота убийств шерифа в первую ночь ({statistics.AllRoleStatistics.SheriffKillCount} раз из {statistics.AllRoleStatistics.BlackGamesCount} черных карт)");
                                            __builder9.AddAttribute(410, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder10) =>
                                            {
                                                __builder10.OpenComponent<MudBlazor.MudStack>(411);
                                                __builder10.AddComponentParameter(412, "Row", true);
                                                __builder10.AddComponentParameter(413, "Spacing", 0);
                                                __builder10.AddComponentParameter(414, "AlignItems", MudBlazor.AlignItems.Center);
                                                __builder10.AddAttribute(415, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder11) =>
                                                {
                                                    __builder11.OpenComponent<MudBlazor.MudIcon>(416);
                                                    __builder11.AddComponentParameter(417, "Icon", "<g><g><path d=\"M0,0h24v24H0V0z\" fill=\"none\"/></g></g><g><path d=\"M12,8.89L12.94,12h2.82l-2.27,1.62l0.93,3.01L12,14.79l-2.42,1.84l0.93-3.01L8.24,12h2.82L12,8.89 M12,2l-2.42,8H2 l6.17,4.41L5.83,22L12,17.31L18.18,22l-2.35-7.59L22,10h-7.58L12,2L12,2z\"/></g>");
                                                    __builder11.AddComponentParameter(418, "Color", MudBlazor.Color.Dark);
                                                    __builder11.AddComponentParameter(419, "Size", MudBlazor.Size.Medium);
                                                    __builder11.CloseComponent();
                                                    __builder11.AddMarkupContent(420, "\n                                                ");
                                                    __builder11.OpenComponent<MudBlazor.MudTextField<string>>(421);
                                                    __builder11.AddComponentParameter(422, "Margin", MudBlazor.Margin.None);
                                                    __builder11.AddComponentParameter(423, "Class", "mt-0 tournament-promo-field");
                                                    __builder11.AddComponentParameter(424, "Text", $"{statistics.AllRoleStatistics.SheriffKillRate:F2}%");
                                                    __builder11.AddComponentParameter(425, "DisableUnderLine", "true");
                                                    __builder11.AddComponentParameter(426, "Adornment", MudBlazor.Adornment.Start);
                                                    __builder11.AddComponentParameter(427, "AdornmentText", "Шериф ПУ:");
                                                    __builder11.AddComponentParameter(428, "Variant", MudBlazor.Variant.Text);
                                                    __builder11.AddComponentParameter(429, "ReadOnly", true);
                                                    __builder11.CloseComponent();
                                                }));
                                                __builder10.CloseComponent();
                                            }));
                                            __builder9.CloseComponent();
                                        }));
                                        __builder8.CloseComponent();
                                    }));
                                    __builder7.CloseComponent();
                                }));
                                __builder6.CloseComponent();
                            }));
                            __builder5.CloseComponent();
                            __builder5.AddMarkupContent(430, "\n                        ");
                            // Final grid of the filtered section, with mt-3 mb-3 spacing around
                            // the filtered metric list.
                            __builder5.OpenComponent<MudBlazor.MudGrid>(431);
                            __builder5.AddComponentParameter(432, "Class", "mt-3 mb-3");
                            __builder5.AddAttribute(433, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) =>
                            {
                                __builder6.OpenComponent<MudBlazor.MudItem>(434);
                                __builder6.AddComponentParameter(435, "xs", 12);
                                __builder6.AddAttribute(436, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder7) =>
                                {
                                    // Filtered instance of the metric list, identical to the
                                    // all-time one except AllTimeMetrics false. Both instances get
                                    // the same Top5MetricsList object, so a change to that list in
                                    // the base component reaches both on the next render.
                                    __builder7.OpenComponent<Top5MetricsListComponent>(437);
                                    __builder7.AddComponentParameter(438, "PlayerInfo", statistics.PlayerInfo);
                                    __builder7.AddComponentParameter(439, "Top5MetricsList", Top5MetricsList);
                                    __builder7.AddComponentParameter(440, "PlayerStatistics", statistics);
                                    __builder7.AddComponentParameter(441, "AllTimeMetrics", false);
                                    __builder7.CloseComponent();
                                }));
                                __builder6.CloseComponent();
                            }));
                            __builder5.CloseComponent();

                            // The heading and row for best partners appear if at least one of
                            // BestPartnerRed and BestPartnerBlack is set. Each side is then
                            // checked again on its own, so with only a black partner the row
                            // contains just the black stack.
                            if (statistics.BestPartnerRed is not null || statistics.BestPartnerBlack is not null)
                            {
                                // The heading is emitted once for both sides, which is why the
                                // condition above combines them with an or instead of repeating
                                // the heading per color.
                                __builder5.OpenComponent<MudBlazor.MudText>(442);
                                __builder5.AddComponentParameter(443, "Typo", MudBlazor.Typo.h5);
                                __builder5.AddComponentParameter(444, "Class", "tournament-promo-heading mt-3");
                                __builder5.AddComponentParameter(445, "Align", MudBlazor.Align.Center);
                                __builder5.AddAttribute(446, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) =>
                                {
                                    __builder6.AddMarkupContent(447, "Лучший напарник из состава турнира:");
                                }));
                                __builder5.CloseComponent();
                                __builder5.AddMarkupContent(448, "\n                            ");
                                // The row uses Justify SpaceBetween, which pushes the red and
                                // black stacks to opposite ends when both exist.
                                __builder5.OpenComponent<MudBlazor.MudStack>(449);
                                __builder5.AddComponentParameter(450, "Row", true);
                                __builder5.AddComponentParameter(451, "Spacing", 0);
                                __builder5.AddComponentParameter(452, "AlignItems", MudBlazor.AlignItems.Center);
                                __builder5.AddComponentParameter(453, "Justify", MudBlazor.Justify.SpaceBetween);
                                __builder5.AddAttribute(454, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) =>
                                {
                                    // The red side renders only when BestPartnerRed is set. The
                                    // outer check alone would let a null red partner through when
                                    // only the black one exists, and the lines below dereference
                                    // it directly.
                                    if (statistics.BestPartnerRed is not null)
                                    {
                                        __builder6.OpenComponent<MudBlazor.MudStack>(455);
                                        __builder6.AddComponentParameter(456, "Spacing", 1);
                                        __builder6.AddComponentParameter(457, "AlignItems", MudBlazor.AlignItems.Center);
                                        __builder6.AddComponentParameter(458, "Justify", MudBlazor.Justify.Center);
                                        __builder6.AddAttribute(459, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder7) =>
                                        {
                                            __builder7.OpenComponent<MudBlazor.MudText>(460);
                                            __builder7.AddComponentParameter(461, "Typo", MudBlazor.Typo.subtitle1);
                                            __builder7.AddComponentParameter(462, "Color", MudBlazor.Color.Error);
                                            __builder7.AddComponentParameter(463, "Align", MudBlazor.Align.Center);
                                            // Error color together with the red-text class marks
                                            // the red side, and both the label and the result line
                                            // use this same pair.
                                            __builder7.AddComponentParameter(464, "Class", "tournament-promo-red-text");
                                            __builder7.AddAttribute(465, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder8) =>
                                            {
                                                __builder8.AddMarkupContent(466, "Красный:");
                                            }));
                                            __builder7.CloseComponent();
                                            __builder7.AddMarkupContent(467, "\n                                        ");
                                            __builder7.OpenComponent<Players.PlayerAvatarComponent>(468);
                                            // Only the OpponentPlayer of the partner result goes
                                            // to PlayerAvatarComponent; the avatar size and label
                                            // typography are fixed here.
                                            __builder7.AddComponentParameter(469, "OpponentPlayer", statistics.BestPartnerRed.OpponentPlayer);
                                            __builder7.AddComponentParameter(470, "Size", MudBlazor.Size.Medium);
                                            __builder7.AddComponentParameter(471, "LabelTypo", MudBlazor.Typo.h6);
                                            __builder7.CloseComponent();
                                            __builder7.AddMarkupContent(472, "\n                                        ");
                                            __builder7.OpenComponent<MudBlazor.MudText>(473);
                                            __builder7.AddComponentParameter(474, "Typo", MudBlazor.Typo.subtitle1);
                                            __builder7.AddComponentParameter(475, "Color", MudBlazor.Color.Error);
                                            __builder7.AddComponentParameter(476, "Align", MudBlazor.Align.Center);
                                            __builder7.AddComponentParameter(477, "Class", "tournament-promo-red-text");
                                            __builder7.AddAttribute(478, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder8) =>
                                            {
                                                // The percentage is computed in double because 100d
                                                // comes first. So 7 wins of 9 games gives 700 / 9 =
                                                // 77.78%, rather than the 77 or 0 that integer
                                                // arithmetic would give. A TotalGamesCount of 0 does
                                                // not throw, because double division by zero yields
                                                // NaN or infinity, which then appears as text in the
                                                // line.
                                                __builder8.AddContent(479, $"{statistics.BestPartnerRed.WinsCount} побед из {statistics.BestPartnerRed.TotalGamesCount} игр ({100d * statistics.BestPartnerRed.WinsCount / statistics.BestPartnerRed.TotalGamesCount:F2}%)");
                                            }));
                                            __builder7.CloseComponent();
                                        }));
                                        __builder6.CloseComponent();
                                    }
                                    // The black side is checked independently of the red one, so
                                    // either side can appear alone in the row.
                                    if (statistics.BestPartnerBlack is not null)
                                    {
                                        __builder6.OpenComponent<MudBlazor.MudStack>(480);
                                        __builder6.AddComponentParameter(481, "Spacing", 1);
                                        __builder6.AddComponentParameter(482, "AlignItems", MudBlazor.AlignItems.Center);
                                        __builder6.AddComponentParameter(483, "Justify", MudBlazor.Justify.Center);
                                        __builder6.AddAttribute(484, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder7) =>
                                        {
                                            __builder7.OpenComponent<MudBlazor.MudText>(485);
                                            __builder7.AddComponentParameter(486, "Typo", MudBlazor.Typo.subtitle1);
                                            __builder7.AddComponentParameter(487, "Color", MudBlazor.Color.Dark);
                                            __builder7.AddComponentParameter(488, "Align", MudBlazor.Align.Center);
                                            // Dark color and the black-text class mark the black
                                            // side, mirroring the Error color and red-text class
                                            // on the red side.
                                            __builder7.AddComponentParameter(489, "Class", "tournament-promo-black-text");
                                            __builder7.AddAttribute(490, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder8) =>
                                            {
                                                __builder8.AddMarkupContent(491, "Чёрный:");
                                            }));
                                            __builder7.CloseComponent();
                                            __builder7.AddMarkupContent(492, "\n                                        ");
                                            __builder7.OpenComponent<Players.PlayerAvatarComponent>(493);
                                            __builder7.AddComponentParameter(494, "OpponentPlayer", statistics.BestPartnerBlack.OpponentPlayer);
                                            __builder7.AddComponentParameter(495, "Size", MudBlazor.Size.Medium);
                                            __builder7.AddComponentParameter(496, "LabelTypo", MudBlazor.Typo.h6);
                                            __builder7.CloseComponent();
                                            __builder7.AddMarkupContent(497, "\n                                        ");
                                            __builder7.OpenComponent<MudBlazor.MudText>(498);
                                            __builder7.AddComponentParameter(499, "Typo", MudBlazor.Typo.subtitle1);
                                            __builder7.AddComponentParameter(500, "Color", MudBlazor.Color.Dark);
                                            __builder7.AddComponentParameter(501, "Align", MudBlazor.Align.Center);
                                            __builder7.AddComponentParameter(502, "Class", "tournament-promo-black-text");
                                            __builder7.AddAttribute(503, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder8) =>
                                            {
                                                // Same double arithmetic as the red line, applied to
                                                // BestPartnerBlack's counts. For 5 wins of 8 games
                                                // it shows 5 побед из 8 игр (62.50%), independent of
                                                // the red percentage.
                                                __builder8.AddContent(504, $"{statistics.BestPartnerBlack.WinsCount} побед из {statistics.BestPartnerBlack.TotalGamesCount} игр ({100d * statistics.BestPartnerBlack.WinsCount / statistics.BestPartnerBlack.TotalGamesCount:F2}%)");
                                            }));
                                            __builder7.CloseComponent();
                                        }));
                                        __builder6.CloseComponent();
                                    }
                                }));
                                __builder5.CloseComponent();
                            }

                            // Best games follow the same either-or rule as the partners, but the
                            // grid always emits both half-width items. A best black game therefore
                            // stays in the right half even when no red game exists, leaving the
                            // left item empty.
                            if (statistics.BestGameRed is not null || statistics.BestGameBlack is not null)
                            {
                                __builder5.OpenComponent<MudBlazor.MudText>(505);
                                __builder5.AddComponentParameter(506, "Typo", MudBlazor.Typo.h5);
                                __builder5.AddComponentParameter(507, "Class", "tournament-promo-heading");
                                __builder5.AddComponentParameter(508, "Align", MudBlazor.Align.Center);
                                __builder5.AddAttribute(509, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) =>
                                {
                                    __builder6.AddMarkupContent(510, "Лучшие игры:");
                                }));
                                __builder5.CloseComponent();
                                __builder5.AddMarkupContent(511, "\n                            ");
                                // Grid with two equal items. Both are emitted whenever the block
                                // shows, and each decides on its own whether to render content.
                                __builder5.OpenComponent<MudBlazor.MudGrid>(512);
                                __builder5.AddAttribute(513, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) =>
                                {
                                    __builder6.OpenComponent<MudBlazor.MudItem>(514);
                                    // xs 6 on both items splits the row into two equal halves of
                                    // the 12 columns at every screen size, since no larger
                                    // breakpoint overrides it.
                                    __builder6.AddComponentParameter(515, "xs", 6);
                                    __builder6.AddAttribute(516, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder7) =>
                                    {
                                        // Red content renders only when BestGameRed is set;
                                        // otherwise this item stays empty but still takes its half
                                        // of the row.
                                        if (statistics.BestGameRed is not null)
                                        {
                                            __builder7.OpenComponent<MudBlazor.MudStack>(517);
                                            __builder7.AddComponentParameter(518, "Spacing", 1);
                                            __builder7.AddAttribute(519, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder8) =>
                                            {
                                                __builder8.OpenComponent<MudBlazor.MudText>(520);
                                                __builder8.AddComponentParameter(521, "Typo", MudBlazor.Typo.subtitle1);
                                                __builder8.AddComponentParameter(522, "Color", MudBlazor.Color.Error);
                                                __builder8.AddComponentParameter(523, "Align", MudBlazor.Align.Center);
                                                // best-game-header is added on top of the red-text
                                                // class and is shared with the black header, so both
                                                // game headers can be styled together.
                                                __builder8.AddComponentParameter(524, "Class", "tournament-promo-red-text best-game-header");
                                                __builder8.AddAttribute(525, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder9) =>
                                                {
                                                    __builder9.AddMarkupContent(526, "Лучшая игра красным:");
                                                }));
                                                __builder8.CloseComponent();
                                                __builder8.AddMarkupContent(527, "\n                                            ");
                                                __builder8.OpenComponent<Common.YoutubeThumbnailComponent>(528);
                                                // YouTubeUrl receives Url unchanged, even when it is
                                                // empty. GameVideoUrl falls back to an in-app
                                                // /gameVideo link built from GameVideoId whenever
                                                // Url is null, empty or only whitespace, so an empty
                                                // Url with GameVideoId 42 gives
                                                // /gameVideo?gameVideoId=42.
                                                __builder8.AddComponentParameter(529, "YouTubeUrl", statistics.BestGameRed.Url);
                                                __builder8.AddComponentParameter(530, "GameVideoUrl", !string.IsNullOrWhiteSpace(statistics.BestGameRed.Url) ? statistics.BestGameRed.Url : $"/gameVideo?gameVideoId={statistics.BestGameRed.GameVideoId}");
                                                __builder8.CloseComponent();
                                                __builder8.AddMarkupContent(531, "\n                                            ");
                                                __builder8.OpenComponent<MudBlazor.MudText>(532);
                                                __builder8.AddComponentParameter(533, "Typo", MudBlazor.Typo.subtitle1);
                                                __builder8.AddComponentParameter(534, "Color", MudBlazor.Color.Error);
                                                __builder8.AddComponentParameter(535, "Align", MudBlazor.Align.Center);
                                                __builder8.AddComponentParameter(536, "Class", "tournament-promo-red-text");
                                                __builder8.AddAttribute(537, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder9) =>
                                                {
                                                    // The tournament name and the result of
                                                    // GetGameNumberTableNumberString are separated by a
                                                    // single-space text frame. Each part is added as
                                                    // text, so a null from either leaves just the space.
                                                    __builder9.AddContent(538, statistics.BestGameRed?.TournamentName);
                                                    __builder9.AddContent(539, " ");
                                                    __builder9.AddContent(540, statistics.BestGameRed?.GetGameNumberTableNumberString());
                                                }));
                                                __builder8.CloseComponent();
                                            }));
                                            __builder7.CloseComponent();
                                        }
                                    }));
                                    __builder6.CloseComponent();
                                    __builder6.AddMarkupContent(541, "\n                                ");
                                    __builder6.OpenComponent<MudBlazor.MudItem>(542);
                                    __builder6.AddComponentParameter(543, "xs", 6);
                                    __builder6.AddAttribute(544, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder7) =>
                                    {
                                        // The black game content mirrors the red branch, using the
                                        // Dark color and black-text classes.
                                        if (statistics.BestGameBlack is not null)
                                        {
                                            __builder7.OpenComponent<MudBlazor.MudStack>(545);
                                            __builder7.AddComponentParameter(546, "Spacing", 1);
                                            __builder7.AddAttribute(547, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder8) =>
                                            {
                                                __builder8.OpenComponent<MudBlazor.MudText>(548);
                                                __builder8.AddComponentParameter(549, "Typo", MudBlazor.Typo.subtitle1);
                                                __builder8.AddComponentParameter(550, "Color", MudBlazor.Color.Dark);
                                                __builder8.AddComponentParameter(551, "Align", MudBlazor.Align.Center);
                                                __builder8.AddComponentParameter(552, "Class", "tournament-promo-black-text best-game-header");
                                                __builder8.AddAttribute(553, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder9) =>
                                                {
                                                    __builder9.AddMarkupContent(554, "Лучшая игра чёрным:");
                                                }));
                                                __builder8.CloseComponent();
                                                __builder8.AddMarkupContent(555, "\n                                            ");
                                                __builder8.OpenComponent<Common.YoutubeThumbnailComponent>(556);
                                                // The black best game applies the same URL fallback
                                                // rule as the red one, built from BestGameBlack's
                                                // own Url and GameVideoId.
                                                __builder8.AddComponentParameter(557, "YouTubeUrl", statistics.BestGameBlack.Url);
                                                __builder8.AddComponentParameter(558, "GameVideoUrl", !string.IsNullOrWhiteSpace(statistics.BestGameBlack.Url) ? statistics.BestGameBlack.Url : $"/gameVideo?gameVideoId={statistics.BestGameBlack.GameVideoId}");
                                                __builder8.CloseComponent();
                                                __builder8.AddMarkupContent(559, "\n                                            ");
                                                __builder8.OpenComponent<MudBlazor.MudText>(560);
                                                __builder8.AddComponentParameter(561, "Typo", MudBlazor.Typo.subtitle1);
                                                __builder8.AddComponentParameter(562, "Color", MudBlazor.Color.Dark);
                                                __builder8.AddComponentParameter(563, "Align", MudBlazor.Align.Center);
                                                __builder8.AddComponentParameter(564, "Class", "tournament-promo-black-text");
                                                __builder8.AddAttribute(565, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder9) =>
                                                {
                                                    // Same name-plus-game-and-table line as the red
                                                    // side, taken from BestGameBlack.
                                                    __builder9.AddContent(566, statistics.BestGameBlack?.TournamentName);
                                                    __builder9.AddContent(567, " ");
                                                    __builder9.AddContent(568, statistics.BestGameBlack?.GetGameNumberTableNumberString());
                                                }));
                                                __builder8.CloseComponent();
                                            }));
                                            __builder7.CloseComponent();
                                        }
                                    }));
                                    __builder6.CloseComponent();
                                }));
                                __builder5.CloseComponent();
                            }

                            // Closes the filtered section div opened before its badge, so the best
                            // partner and best game blocks render inside that section and pick up
                            // its styling.
                            __builder5.CloseElement();
                        }));
                        // Closes MudCardContent; the enclosing lambdas then close the card and the
                        // grid item for this participant.
                        __builder4.CloseComponent();
                    }));
                    __builder3.CloseComponent();
                }));
                // Closing the MudItem ends one iteration, and the next participant starts again
                // from sequence number 3.
                __builder2.CloseComponent();
            }
        }));
        // Closes the outer grid. The pairs above nest grid, item, card, card content and the two
        // section divs, and an unmatched Open at any level would leave the render tree invalid.
        __builder.CloseComponent();
    }
}
