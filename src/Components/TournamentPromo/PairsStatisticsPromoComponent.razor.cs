/*
 * Renders a promo block of player pairs from one statistics DTO as up to three MudBlazor card
 * grids: red-side pairs, black-side pairs, and pairs ranked by games played together.
 * ShowWeakPairs picks the weakest or least-played lists instead of the strongest or most-played
 * ones, and it also switches the card titles. Each card shows a ranked title, both players'
 * avatars, a summary line and, when the pair has one, a best-game block. That block holds a video
 * thumbnail whose link comes from GetGameUrl, plus the two players' combined add points.
 * BuildRenderTree is the only entry point, and GetGameUrl is its only helper.
 */
using System.Globalization;
using System.Linq;
using CalnoLix.Models.DTOs.TournamentPromo;
using CalnoLix.WebUI.Components.Common;
using CalnoLix.WebUI.Components.Players;
using Microsoft.AspNetCore.Components;
using MudBlazor;
namespace CalnoLix.WebUI.Components.TournamentPromo;

/// <summary>
/// Hand-written render-tree component with no Razor markup, so every element, parameter and text
/// node is emitted by explicit RenderTreeBuilder calls in BuildRenderTree.
/// </summary>
public class PairsStatisticsPromoComponent : ComponentBase
{
    /// <summary>
    /// Source of all three pair lists. When it is null, the component renders only the stylesheet
    /// link and no grids.
    /// </summary>
    [Parameter]
    public MafiaTournamentPromoBestPairsDto? MafiaTournamentPromoBestPairs { get; set; }

    /// <summary>
    /// When true, each section takes the weakest or fewest-games list and the matching "weakest" or
    /// "fewest games" titles. When false (the default), it takes the strongest or most-games list.
    /// </summary>
    [Parameter] 
    public bool ShowWeakPairs { get; set; } = false;

    /// <summary>
    /// Each Open/Add call carries a literal sequence number, 0 to 215, and each number is used at
    /// only one source position. Blazor diffs renders by these numbers, so they must stay constant
    /// and must not be computed or reused when markup is added or moved. Inside the loops the same
    /// numbers repeat on each iteration, which is expected, because they identify the code position
    /// and not the item.
    /// </summary>
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        // Emitted before the null check, so the promo CSS link appears on every render, even when
        // there is no data.
        __builder.AddMarkupContent(0, "<link href=\"css/tournament-promo.css\" rel=\"stylesheet\">");
        
        if(MafiaTournamentPromoBestPairs is not null)
        {
            // The flag is copied into a local, so the title lambdas and card fragments built below
            // all read one consistent value for this render.
            var isWeakPairs = ShowWeakPairs;
            // The ternaries pick the list for each section in one place; the three sections below
            // then run the same way whichever mode is active.
            var redPairs = isWeakPairs ? MafiaTournamentPromoBestPairs.TopWeakestRedPairs : MafiaTournamentPromoBestPairs.TopStrongestRedPairs;
            var blackPairs = isWeakPairs ? MafiaTournamentPromoBestPairs.WeakestBlackPairs : MafiaTournamentPromoBestPairs.StrongestBlackPairs;
            var gamesPairs = isWeakPairs ? MafiaTournamentPromoBestPairs.TheLeastGamesTogetherPairs : MafiaTournamentPromoBestPairs.TheMostGamesTogetherPairs;
            // An empty list means the whole red grid is left out. The collections are used without
            // a null check, so the DTO must supply a list (possibly empty) for each one.
            if(redPairs.Any())
            {
                // Opens one MudGrid that wraps every red-pair card. Its content is a
                // RenderFragment that Blazor runs when the grid renders its children.
                __builder.OpenComponent<MudGrid>(1);
                __builder.AddAttribute(2, "ChildContent", (RenderFragment)(gridBuilder =>
                {
                    // Each iteration gets its own pair variable, so every nested fragment below
                    // captures the pair for its own card, even though those fragments run later
                    // than this loop.
                    foreach(var pair in redPairs)
                    {
                        // The title comes from the pair's position in the list. IndexOf returns
                        // the first matching position, so the list order is taken as the ranking.
                        // Positions 0 to 2 get worded ordinals. From position 3 on, the title uses
                        // the number position+1; for example, the fifth entry (index 4) gets the
                        // title starting with "5".
                        var title = redPairs.IndexOf(pair) switch
                                    {
                                        0 => isWeakPairs ? "Слабейшая пара красных в составе" : "Сильнейшая пара красных в составе",
                                        1 => isWeakPairs ? "Вторая слабейшая пара красных в составе" : "Вторая сильнейшая пара красных в составе",
                                        2 => isWeakPairs ? "Третья слабейшая пара красных в составе" : "Третья сильнейшая пара красных в составе",
                                        _ => isWeakPairs ? $"{redPairs.IndexOf(pair)+1} слабейшая пара красных в составе" : $"{redPairs.IndexOf(pair)+1} сильнейшая пара красных в составе"
                                    };
                        // The best game can be null; in that case the video and add-points block
                        // is skipped further down, and the card shows only the title, avatars and
                        // win rate.
                        var bestGameRedRed = pair.BestRedRedGame;
                        gridBuilder.OpenComponent<MudItem>(3);
                        // MudItem widths on the grid's 12-column scale: 12, 6, 4 and 3 give one,
                        // two, three and four cards per row from the smallest to the largest
                        // breakpoint.
                        gridBuilder.AddComponentParameter(4, "xs", 12);
                        gridBuilder.AddComponentParameter(5, "sm", 6);
                        gridBuilder.AddComponentParameter(6, "md", 4);
                        gridBuilder.AddComponentParameter(7, "lg", 3);
                        gridBuilder.AddAttribute(8, "ChildContent", (RenderFragment)(itemBuilder =>
                        {
                            // Each pair gets its own card; the tournament-promo-card class comes
                            // from the stylesheet linked at the top.
                            itemBuilder.OpenComponent<MudCard>(9);
                            itemBuilder.AddComponentParameter(10, "Class", "tournament-promo-card");
                            itemBuilder.AddAttribute(11, "ChildContent", (RenderFragment)(cardBuilder =>
                            {
                                cardBuilder.OpenComponent<MudCardContent>(12);
                                cardBuilder.AddAttribute(13, "ChildContent", (RenderFragment)(contentBuilder =>
                                {
                                    contentBuilder.OpenComponent<MudText>(14);
                                    contentBuilder.AddComponentParameter(15, "Typo", Typo.body1);
                                    contentBuilder.AddComponentParameter(16, "Class", "tournament-promo-red-text");
                                    contentBuilder.AddComponentParameter(17, "Align", Align.Center);
                                    contentBuilder.AddComponentParameter(18, "Color", Color.Error);
                                    // The title computed before the fragments is captured here, so
                                    // each card shows the title for its own position.
                                    contentBuilder.AddAttribute(19, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(20, title)));
                                    contentBuilder.CloseComponent();
                                    contentBuilder.AddMarkupContent(21, "\n                            ");
                                    contentBuilder.OpenComponent<MudSpacer>(22);
                                    contentBuilder.CloseComponent();
                                    contentBuilder.AddMarkupContent(23, "\n                            ");
                                    // A centered horizontal stack holds the two avatars. Player1
                                    // is added first, so it appears on the left.
                                    contentBuilder.OpenComponent<MudStack>(24);
                                    contentBuilder.AddComponentParameter(25, "Row", true);
                                    contentBuilder.AddComponentParameter(26, "Justify", (Justify?)Justify.Center);
                                    contentBuilder.AddAttribute(27, "ChildContent", (RenderFragment)(stackBuilder =>
                                    {
                                        stackBuilder.OpenComponent<PlayerAvatarComponent>(28);
                                        // Each avatar receives a player from the pair through the
                                        // OpponentPlayer parameter, at large size.
                                        stackBuilder.AddComponentParameter(29, "OpponentPlayer", pair.Player1);
                                        stackBuilder.AddComponentParameter(30, "Size", MudBlazor.Size.Large);
                                        stackBuilder.CloseComponent();
                                        stackBuilder.AddMarkupContent(31, "\n                                ");
                                        stackBuilder.OpenComponent<PlayerAvatarComponent>(32);
                                        stackBuilder.AddComponentParameter(33, "OpponentPlayer", pair.Player2);
                                        stackBuilder.AddComponentParameter(34, "Size", MudBlazor.Size.Large);
                                        stackBuilder.CloseComponent();
                                    }));
                                    contentBuilder.CloseComponent();
                                    contentBuilder.AddMarkupContent(35, "\n                            ");
                                    contentBuilder.OpenComponent<MudText>(36);
                                    contentBuilder.AddAttribute(37, "ChildContent", (RenderFragment)(textBuilder =>
                                    {
                                        textBuilder.OpenComponent<MudIcon>(38);
                                        textBuilder.AddComponentParameter(39, "Icon", Icons.Material.Filled.ThumbUp);
                                        textBuilder.AddComponentParameter(40, "Color", Color.Error);
                                        textBuilder.CloseComponent();
                                        textBuilder.AddMarkupContent(41, " Винрейт вместе красными: ");
                                        // The win rate is shown with two decimals plus a percent
                                        // sign. String interpolation uses the current culture, so
                                        // the decimal separator follows the user's locale.
                                        textBuilder.AddContent(42, $"{pair.WinRateRedRed:F2}%");
                                        textBuilder.AddContent(43, " (");
                                        // The win count is derived, not stored: rate times games
                                        // divided by 100, then rounded. For example, 66.67% of 3
                                        // games gives 2.0001, which becomes 2. Math.Round's
                                        // default midpoint rounding goes to the even number, so an
                                        // exact 2.5 shows as 2. The line reads as wins/games, for
                                        // example "(2/3)".
                                        textBuilder.AddContent(44, (int)Math.Round((pair.WinRateRedRed*pair.GamesRedRed)/100.0));
                                        textBuilder.AddContent(45, "/");
                                        // The total number of red-red games for the pair is the
                                        // denominator of the wins/games text.
                                        textBuilder.AddContent(46, pair.GamesRedRed);
                                        textBuilder.AddMarkupContent(47, ")\n                            ");
                                    }));
                                    contentBuilder.CloseComponent();
                                    // Shown only when the pair has a recorded best red-red game.
                                    if(bestGameRedRed is not null)
                                    {
                                        contentBuilder.OpenComponent<MudStack>(48);
                                        contentBuilder.AddComponentParameter(49, "Spacing", 1);
                                        contentBuilder.AddAttribute(50, "ChildContent", (RenderFragment)(gameBuilder =>
                                        {
                                            gameBuilder.OpenComponent<MudText>(51);
                                            gameBuilder.AddComponentParameter(52, "Typo", Typo.body2);
                                            gameBuilder.AddComponentParameter(53, "Class", "tournament-promo-red-text");
                                            gameBuilder.AddComponentParameter(54, "Align", Align.Center);
                                            gameBuilder.AddComponentParameter(55, "Color", Color.Error);
                                            gameBuilder.AddAttribute(56, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddMarkupContent(57, "Лучшая игра вместе красными:")));
                                            gameBuilder.CloseComponent();
                                            gameBuilder.AddMarkupContent(58, "\n                                    ");
                                            gameBuilder.OpenComponent<YoutubeThumbnailComponent>(59);
                                            // The raw YouTube URL goes to the thumbnail unchanged,
                                            // while GameVideoUrl gets the resolved link. That link
                                            // is the YouTube URL when one exists, otherwise the
                                            // in-app game video path, or an empty string.
                                            gameBuilder.AddComponentParameter(60, "YouTubeUrl", bestGameRedRed.Url);
                                            gameBuilder.AddComponentParameter(61, "GameVideoUrl", GetGameUrl(bestGameRedRed.Url, bestGameRedRed.GameVideoId));
                                            gameBuilder.CloseComponent();
                                            gameBuilder.AddMarkupContent(62, "\n                                    ");
                                            gameBuilder.OpenComponent<MudText>(63);
                                            gameBuilder.AddComponentParameter(64, "Typo", Typo.body2);
                                            gameBuilder.AddComponentParameter(65, "Class", "tournament-promo-red-text");
                                            gameBuilder.AddComponentParameter(66, "Align", Align.Center);
                                            gameBuilder.AddComponentParameter(67, "Color", Color.Error);
                                            gameBuilder.AddAttribute(68, "ChildContent", (RenderFragment)(textBuilder =>
                                            {
                                                textBuilder.AddContent(69, bestGameRedRed.TournamentName);
                                                textBuilder.AddContent(70, " ");
                                                // The caption is the tournament name followed by the
                                                // game's own number/table text, joined by a single
                                                // space.
                                                textBuilder.AddContent(71, bestGameRedRed.GetGameNumberTableNumberString());
                                                textBuilder.AddMarkupContent(72, " (Допов на двоих: ");
                                                // Adds up AddPoints over just the two pair members'
                                                // entries in that game's player list, matched by
                                                // PlayerId. The total uses the "F2" format under the
                                                // invariant culture, so the separator is always a
                                                // point; for example, 0.3 and 0.25 show as "0.55".
                                                // The empty-string fallback covers a null sum.
                                                textBuilder.AddContent(73, bestGameRedRed.Players.Where(p => p.Player.PlayerId == pair.Player1.PlayerId || p.Player.PlayerId == pair.Player2.PlayerId).Sum(p => p.AddPoints)?.ToString("F2", CultureInfo.InvariantCulture) ?? "");
                                                textBuilder.AddContent(74, ")");
                                            }));
                                            gameBuilder.CloseComponent();
                                        }));
                                        contentBuilder.CloseComponent();
                                    }
                                }));
                                cardBuilder.CloseComponent();
                            }));
                            itemBuilder.CloseComponent();
                        }));
                        gridBuilder.CloseComponent();
                    }
                }));
                // Closes the red grid. The black section below builds the same card structure with
                // its own sequence numbers from 75 up.
                __builder.CloseComponent();
            }
            // The black section is left out on its own when its list is empty, regardless of
            // whether red pairs were shown.
            if(blackPairs.Any())
            {
                __builder.OpenComponent<MudGrid>(75);
                // Margin classes space this grid from the red grid above and the games grid below;
                // the red and games grids set no class.
                __builder.AddComponentParameter(76, "Class", "mt-2 mb-2");
                __builder.AddAttribute(77, "ChildContent", (RenderFragment)(gridBuilder =>
                {
                    foreach(var pair in blackPairs)
                    {
                        // Same positional title scheme as the red section, with black-side
                        // wording: three worded ordinals, then numbered titles for index 3 and up.
                        var title = blackPairs.IndexOf(pair) switch
                        {
                            0 => isWeakPairs ? "Слабейшая пара чёрных в составе" : "Сильнейшая пара чёрных в составе",
                            1 => isWeakPairs ? "Вторая слабейшая пара чёрных в составе" : "Вторая сильнейшая пара чёрных в составе",
                            2 => isWeakPairs ? "Третья слабейшая пара чёрных в составе" : "Третья сильнейшая пара чёрных в составе",
                            _ => isWeakPairs ? $"{blackPairs.IndexOf(pair)+1} слабейшая пара чёрных в составе" : $"{blackPairs.IndexOf(pair)+1} сильнейшая пара чёрных в составе"
                        };
                        // The best black-black game may be null; the video block below is then
                        // left out.
                        var bestGameBlackBlack = pair.BestBlackBlackGame;
                        gridBuilder.OpenComponent<MudItem>(78);
                        gridBuilder.AddComponentParameter(79, "xs", 12);
                        gridBuilder.AddComponentParameter(80, "sm", 6);
                        gridBuilder.AddComponentParameter(81, "md", 4);
                        gridBuilder.AddComponentParameter(82, "lg", 3);
                        gridBuilder.AddAttribute(83, "ChildContent", (RenderFragment)(itemBuilder =>
                        {
                            itemBuilder.OpenComponent<MudCard>(84);
                            // Unlike the red and games cards, black cards add h-100 so they fill
                            // the full height of their grid cell.
                            itemBuilder.AddComponentParameter(85, "Class", "tournament-promo-card h-100");
                            itemBuilder.AddAttribute(86, "ChildContent", (RenderFragment)(cardBuilder =>
                            {
                                cardBuilder.OpenComponent<MudCardContent>(87);
                                cardBuilder.AddAttribute(88, "ChildContent", (RenderFragment)(contentBuilder =>
                                {
                                    contentBuilder.OpenComponent<MudText>(89);
                                    contentBuilder.AddComponentParameter(90, "Typo", Typo.body1);
                                    contentBuilder.AddComponentParameter(91, "Class", "tournament-promo-black-text");
                                    contentBuilder.AddComponentParameter(92, "Align", Align.Center);
                                    // Black text uses Color.Dark together with the black-text CSS
                                    // class, in place of the red section's Color.Error.
                                    contentBuilder.AddComponentParameter(93, "Color", Color.Dark);
                                    contentBuilder.AddAttribute(94, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(95, title)));
                                    contentBuilder.CloseComponent();
                                    contentBuilder.AddMarkupContent(96, "\n                            ");
                                    contentBuilder.OpenComponent<MudSpacer>(97);
                                    contentBuilder.CloseComponent();
                                    contentBuilder.AddMarkupContent(98, "\n                            ");
                                    contentBuilder.OpenComponent<MudStack>(99);
                                    contentBuilder.AddComponentParameter(100, "Row", true);
                                    contentBuilder.AddComponentParameter(101, "Justify", (Justify?)Justify.Center);
                                    contentBuilder.AddAttribute(102, "ChildContent", (RenderFragment)(stackBuilder =>
                                    {
                                        stackBuilder.OpenComponent<PlayerAvatarComponent>(103);
                                        stackBuilder.AddComponentParameter(104, "OpponentPlayer", pair.Player1);
                                        stackBuilder.AddComponentParameter(105, "Size", MudBlazor.Size.Large);
                                        stackBuilder.CloseComponent();
                                        stackBuilder.AddMarkupContent(106, "\n                                ");
                                        stackBuilder.OpenComponent<PlayerAvatarComponent>(107);
                                        stackBuilder.AddComponentParameter(108, "OpponentPlayer", pair.Player2);
                                        stackBuilder.AddComponentParameter(109, "Size", MudBlazor.Size.Large);
                                        stackBuilder.CloseComponent();
                                    }));
                                    contentBuilder.CloseComponent();
                                    contentBuilder.AddMarkupContent(110, "\n                            ");
                                    contentBuilder.OpenComponent<MudText>(111);
                                    contentBuilder.AddAttribute(112, "ChildContent", (RenderFragment)(textBuilder =>
                                    {
                                        textBuilder.OpenComponent<MudIcon>(113);
                                        // A ThumbDown icon marks the black-side win rate, where
                                        // the red section uses ThumbUp; the icon does not depend
                                        // on ShowWeakPairs.
                                        textBuilder.AddComponentParameter(114, "Icon", Icons.Material.Filled.ThumbDown);
                                        textBuilder.AddComponentParameter(115, "Color", Color.Dark);
                                        textBuilder.CloseComponent();
                                        textBuilder.AddMarkupContent(116, " Винрейт вместе чёрными: ");
                                        textBuilder.AddContent(117, $"{pair.WinRateBlackBlack:F2}%");
                                        textBuilder.AddContent(118, " (");
                                        // Same wins derivation as the red card, using the
                                        // black-black rate and game count. For example, 40% of 5
                                        // games gives exactly 2, shown as "(2/5)".
                                        textBuilder.AddContent(119, (int)Math.Round((pair.WinRateBlackBlack*pair.GamesBlackBlack)/100.0));
                                        textBuilder.AddContent(120, "/");
                                        textBuilder.AddContent(121, pair.GamesBlackBlack);
                                        textBuilder.AddMarkupContent(122, ")\n                            ");
                                    }));
                                    contentBuilder.CloseComponent();
                                    // Skips the best-game block when the pair has no recorded
                                    // black-black game.
                                    if(bestGameBlackBlack is not null)
                                    {
                                        contentBuilder.OpenComponent<MudStack>(123);
                                        contentBuilder.AddComponentParameter(124, "Spacing", 1);
                                        contentBuilder.AddAttribute(125, "ChildContent", (RenderFragment)(gameBuilder =>
                                        {
                                            gameBuilder.OpenComponent<MudText>(126);
                                            gameBuilder.AddComponentParameter(127, "Typo", Typo.body2);
                                            gameBuilder.AddComponentParameter(128, "Class", "tournament-promo-black-text");
                                            gameBuilder.AddComponentParameter(129, "Align", Align.Center);
                                            gameBuilder.AddComponentParameter(130, "Color", Color.Dark);
                                            gameBuilder.AddAttribute(131, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddMarkupContent(132, "Лучшая игра вместе чёрными:")));
                                            gameBuilder.CloseComponent();
                                            gameBuilder.AddMarkupContent(133, "\n                                    ");
                                            gameBuilder.OpenComponent<YoutubeThumbnailComponent>(134);
                                            gameBuilder.AddComponentParameter(135, "YouTubeUrl", bestGameBlackBlack.Url);
                                            // Same URL resolution as the red card: a non-blank
                                            // YouTube URL wins, otherwise the in-app path is built
                                            // from GameVideoId.
                                            gameBuilder.AddComponentParameter(136, "GameVideoUrl", GetGameUrl(bestGameBlackBlack.Url, bestGameBlackBlack.GameVideoId));
                                            gameBuilder.CloseComponent();
                                            gameBuilder.AddMarkupContent(137, "\n                                    ");
                                            gameBuilder.OpenComponent<MudText>(138);
                                            gameBuilder.AddComponentParameter(139, "Typo", Typo.body2);
                                            gameBuilder.AddComponentParameter(140, "Class", "tournament-promo-black-text");
                                            gameBuilder.AddComponentParameter(141, "Align", Align.Center);
                                            gameBuilder.AddComponentParameter(142, "Color", Color.Dark);
                                            gameBuilder.AddAttribute(143, "ChildContent", (RenderFragment)(textBuilder =>
                                            {
                                                textBuilder.AddContent(144, bestGameBlackBlack.TournamentName);
                                                textBuilder.AddContent(145, " ");
                                                textBuilder.AddContent(146, bestGameBlackBlack.GetGameNumberTableNumberString());
                                                textBuilder.AddMarkupContent(147, " (Допов на двоих: ");
                                                // Same two-player add-points total as the red card,
                                                // matched against this game's players and formatted
                                                // invariantly to two decimals.
                                                textBuilder.AddContent(148, bestGameBlackBlack.Players.Where(p => p.Player.PlayerId == pair.Player1.PlayerId || p.Player.PlayerId == pair.Player2.PlayerId).Sum(p => p.AddPoints)?.ToString("F2", CultureInfo.InvariantCulture) ?? "");
                                                textBuilder.AddContent(149, ")");
                                            }));
                                            gameBuilder.CloseComponent();
                                        }));
                                        contentBuilder.CloseComponent();
                                    }
                                }));
                                cardBuilder.CloseComponent();
                            }));
                            itemBuilder.CloseComponent();
                        }));
                        gridBuilder.CloseComponent();
                    }
                }));
                __builder.CloseComponent();
            }
            // The third grid ranks pairs by how many games they played together, in either
            // direction, and uses neutral heading styling instead of a team color.
            if(gamesPairs.Any())
            {
                __builder.OpenComponent<MudGrid>(150);
                __builder.AddAttribute(151, "ChildContent", (RenderFragment)(gridBuilder =>
                {
                    foreach(var pair in gamesPairs)
                    {
                        // Every arm of this switch gives the same text, so all cards in the games
                        // grid share one title. Only ShowWeakPairs changes it, between the "fewest
                        // games together" and "most games together" wording.
                        var title = gamesPairs.IndexOf(pair) switch
                        {
                            0 => isWeakPairs ? "Меньше всего сыграли игр вместе" : "Больше всего сыграли игр вместе",
                            1 => isWeakPairs ? "Меньше всего сыграли игр вместе" : "Больше всего сыграли игр вместе",
                            2 => isWeakPairs ? "Меньше всего сыграли игр вместе" : "Больше всего сыграли игр вместе",
                            _ => isWeakPairs ? "Меньше всего сыграли игр вместе" : "Больше всего сыграли игр вместе"
                        };
                        // BestGame is the pair's best game together, with no side color. When it
                        // is null, the video block is not rendered.
                        var bestGame = pair.BestGame;
                        gridBuilder.OpenComponent<MudItem>(152);
                        gridBuilder.AddComponentParameter(153, "xs", 12);
                        gridBuilder.AddComponentParameter(154, "sm", 6);
                        gridBuilder.AddComponentParameter(155, "md", 4);
                        gridBuilder.AddComponentParameter(156, "lg", 3);
                        gridBuilder.AddAttribute(157, "ChildContent", (RenderFragment)(itemBuilder =>
                        {
                            itemBuilder.OpenComponent<MudCard>(158);
                            itemBuilder.AddComponentParameter(159, "Class", "tournament-promo-card");
                            itemBuilder.AddAttribute(160, "ChildContent", (RenderFragment)(cardBuilder =>
                            {
                                cardBuilder.OpenComponent<MudCardContent>(161);
                                cardBuilder.AddAttribute(162, "ChildContent", (RenderFragment)(contentBuilder =>
                                {
                                    contentBuilder.OpenComponent<MudText>(163);
                                    contentBuilder.AddComponentParameter(164, "Typo", Typo.body1);
                                    // The heading class is used with no Color parameter, so the
                                    // text color comes from the stylesheet and not from a
                                    // MudBlazor palette color.
                                    contentBuilder.AddComponentParameter(165, "Class", "tournament-promo-heading");
                                    contentBuilder.AddComponentParameter(166, "Align", Align.Center);
                                    contentBuilder.AddAttribute(167, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(168, title)));
                                    contentBuilder.CloseComponent();
                                    contentBuilder.AddMarkupContent(169, "\n                            ");
                                    contentBuilder.OpenComponent<MudSpacer>(170);
                                    contentBuilder.CloseComponent();
                                    contentBuilder.AddMarkupContent(171, "\n                            ");
                                    contentBuilder.OpenComponent<MudStack>(172);
                                    contentBuilder.AddComponentParameter(173, "Row", true);
                                    contentBuilder.AddComponentParameter(174, "Justify", (Justify?)Justify.Center);
                                    contentBuilder.AddAttribute(175, "ChildContent", (RenderFragment)(stackBuilder =>
                                    {
                                        stackBuilder.OpenComponent<PlayerAvatarComponent>(176);
                                        stackBuilder.AddComponentParameter(177, "OpponentPlayer", pair.Player1);
                                        stackBuilder.AddComponentParameter(178, "Size", MudBlazor.Size.Large);
                                        stackBuilder.CloseComponent();
                                        stackBuilder.AddMarkupContent(179, "\n                                ");
                                        stackBuilder.OpenComponent<PlayerAvatarComponent>(180);
                                        stackBuilder.AddComponentParameter(181, "OpponentPlayer", pair.Player2);
                                        stackBuilder.AddComponentParameter(182, "Size", MudBlazor.Size.Large);
                                        stackBuilder.CloseComponent();
                                    }));
                                    contentBuilder.CloseComponent();
                                    contentBuilder.AddMarkupContent(183, "\n                            ");
                                    contentBuilder.OpenComponent<MudText>(184);
                                    contentBuilder.AddAttribute(185, "ChildContent", (RenderFragment)(textBuilder =>
                                    {
                                        textBuilder.OpenComponent<MudIcon>(186);
                                        // A People icon marks the games-together count, styled
                                        // through a CSS class instead of a Color parameter.
                                        textBuilder.AddComponentParameter(187, "Icon", Icons.Material.Filled.People);
                                        textBuilder.AddComponentParameter(188, "Class", "tournament-promo-text");
                                        textBuilder.CloseComponent();
                                        textBuilder.AddMarkupContent(189, " Сыграли вместе игр: ");
                                        // Only the raw total of shared games is shown here; this
                                        // card has no win rate or derived wins figure.
                                        textBuilder.AddContent(190, pair.TotalGames);
                                    }));
                                    contentBuilder.CloseComponent();
                                    // As in the other sections, the best-game block is rendered
                                    // only when a game exists.
                                    if(bestGame is not null)
                                    {
                                        contentBuilder.OpenComponent<MudStack>(191);
                                        contentBuilder.AddComponentParameter(192, "Spacing", 1);
                                        contentBuilder.AddAttribute(193, "ChildContent", (RenderFragment)(gameBuilder =>
                                        {
                                            gameBuilder.OpenComponent<MudText>(194);
                                            gameBuilder.AddComponentParameter(195, "Typo", Typo.body2);
                                            gameBuilder.AddComponentParameter(196, "Class", "tournament-promo-heading");
                                            gameBuilder.AddComponentParameter(197, "Align", Align.Center);
                                            gameBuilder.AddAttribute(198, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddMarkupContent(199, "Лучшая игра вместе:")));
                                            gameBuilder.CloseComponent();
                                            gameBuilder.AddMarkupContent(200, "\n                                    ");
                                            gameBuilder.OpenComponent<YoutubeThumbnailComponent>(201);
                                            gameBuilder.AddComponentParameter(202, "YouTubeUrl", bestGame.Url);
                                            // The thumbnail link is resolved through GetGameUrl in
                                            // the same way as in the red and black sections.
                                            gameBuilder.AddComponentParameter(203, "GameVideoUrl", GetGameUrl(bestGame.Url, bestGame.GameVideoId));
                                            gameBuilder.CloseComponent();
                                            gameBuilder.AddMarkupContent(204, "\n                                    ");
                                            gameBuilder.OpenComponent<MudText>(205);
                                            gameBuilder.AddComponentParameter(206, "Typo", Typo.body2);
                                            gameBuilder.AddComponentParameter(207, "Class", "tournament-promo-heading");
                                            gameBuilder.AddComponentParameter(208, "Align", Align.Center);
                                            gameBuilder.AddAttribute(209, "ChildContent", (RenderFragment)(textBuilder =>
                                            {
                                                textBuilder.AddContent(210, bestGame.TournamentName);
                                                textBuilder.AddContent(211, " ");
                                                textBuilder.AddContent(212, bestGame.GetGameNumberTableNumberString());
                                                textBuilder.AddMarkupContent(213, " (Допов на двоих: ");
                                                // The add-points total is filtered to the two pair
                                                // members and formatted with the invariant culture
                                                // to two decimals, as in the other sections.
                                                textBuilder.AddContent(214, bestGame.Players.Where(p => p.Player.PlayerId == pair.Player1.PlayerId || p.Player.PlayerId == pair.Player2.PlayerId).Sum(p => p.AddPoints)?.ToString("F2", CultureInfo.InvariantCulture) ?? "");
                                                textBuilder.AddContent(215, ")");
                                            }));
                                            gameBuilder.CloseComponent();
                                        }));
                                        contentBuilder.CloseComponent();
                                    }
                                }));
                                cardBuilder.CloseComponent();
                            }));
                            itemBuilder.CloseComponent();
                        }));
                        gridBuilder.CloseComponent();
                    }
                }));
                __builder.CloseComponent();
            }
        }
    }

    /// <summary>
    /// Picks one link for a game video. A non-blank YouTube URL always wins. Without one, a missing
    /// id gives an empty string, and a present id gives a relative in-app path.
    /// </summary>
    private string GetGameUrl(string youTubeUrl, int? gameVideoId)
    {
        // Whitespace-only URLs count as missing, so "  " falls through to the id-based path
        // instead of being returned.
        if (!string.IsNullOrWhiteSpace(youTubeUrl))
        {
            return youTubeUrl;
        }

        // With no usable URL and no id, the empty string means there is nothing to link to.
        if (!gameVideoId.HasValue)
        {
            return string.Empty;
        }

        // Builds a relative route with the id as a query value; for example, an id of 42 gives
        // "/gameVideo?gameVideoId=42".
        return $"/gameVideo?gameVideoId={gameVideoId.Value}";
    }
}
