/*
 * Renders the large-screen page for one game's video using state inherited from
 * BaseGameVideoComponent. When Game is null it renders only the trailing style block. Otherwise it
 * renders a navigation bar, the embedded video flanked by up to ten participant avatars, a
 * functions bar and a player-statistics dialog. Data flows from inherited members such as Game,
 * GameName, AvgElo, the URLs and RolesVisible into MudBlazor components, and comes back through
 * three paths: the roles toggle and VideoFunctionsComponent both write RolesVisible, each avatar
 * click calls SelectPlayer, and the dialog writes back visible. RolesVisible is the one switch
 * that shows or hides all role, points and game-result badges.
 */
using System.Linq;
using CalnoLix.WebUI.Components.VideoArchive;
using MudBlazor;

namespace CalnoLix.WebUI.Components.GameVideo;

/// <summary>
/// Large layout variant that only arranges members it inherits; Game, the URLs, GetEloForPlayer,
/// SelectPlayer, dialogOptions, visible and SelectedPlayerStatistics are not declared here, so any
/// change to their behaviour belongs in the base component.
/// </summary>
public class GameVideoComponentLg : BaseGameVideoComponent 
{
    /// <summary>
    /// Rebuilds the whole UI on each render. The integer in each builder call is a sequence number
    /// that Blazor's diff uses to match frames between renders, so each must stay fixed for its
    /// call site. The loops below reuse the same numbers on every iteration, which is how the diff
    /// expects repeated content.
    /// </summary>
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        // A null Game skips everything up to the style block. Inside this branch, Game, its
        // participants and each participant's Player are dereferenced with no further null checks.
        if (Game != null)
        {
            // Top bar: a horizontal, centred stack holding the archive button, a spacer, the
            // previous/title/next group, a second spacer and the roles toggle. The two spacers
            // push the middle group to the centre and the outer buttons to the edges.
            __builder.OpenComponent(0, typeof(global::MudBlazor.MudStack));
            __builder.AddComponentParameter(1, "Row", (object)(bool)(true));
            __builder.AddComponentParameter(2, "AlignItems", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Nullable<global::MudBlazor.AlignItems>>(new global::System.Nullable<global::MudBlazor.AlignItems>(global::MudBlazor.AlignItems.Center)));
            __builder.AddComponentParameter(3, "Justify", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Nullable<global::MudBlazor.Justify>>(new global::System.Nullable<global::MudBlazor.Justify>(global::MudBlazor.Justify.Center)));
            // The mt-2 and mb-2 utility classes add vertical margin above and below the bar.
            __builder.AddComponentParameter(4, "Class", (object)("mt-2 mb-2"));
            // Child content is a lambda that captures this, so it reads property values when
            // MudStack renders its children, not at this point in the method.
            __builder.AddAttribute(5, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenComponent(6, typeof(global::MudBlazor.MudFab));
                // The icon is passed as SVG element markup rather than as a named icon constant,
                // so MudFab draws it directly as the start icon.
                __builder2.AddComponentParameter(7, "StartIcon", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>("<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><g><polygon points=\"17.59,18 19,16.59 14.42,12 19,7.41 17.59,6 11.59,12\"/><polygon points=\"11,18 12.41,16.59 7.83,12 12.41,7.41 11,6 5,12\"/></g></g>"));
                // Setting Href makes the button act as a link to VideoArchiveUrl; no handler in
                // this component runs when it is clicked.
                __builder2.AddComponentParameter(8, "Href", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(VideoArchiveUrl));
                __builder2.AddComponentParameter(9, "Size", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Size>(global::MudBlazor.Size.Large));
                // The archive button is the only button here with a text label beside its icon;
                // the previous, next and toggle buttons rely on tooltips instead.
                __builder2.AddComponentParameter(10, "Label", (object)"Архив видео");
                __builder2.AddComponentParameter(11, "Color", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Color>(global::MudBlazor.Color.Secondary));
                __builder2.CloseComponent();
                // These whitespace text nodes only reproduce the spacing between inline elements;
                // removing them changes spacing, not behaviour.
                __builder2.AddMarkupContent(12, "\n        ");
                __builder2.OpenComponent(13, typeof(global::MudBlazor.MudSpacer));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(14, "\n        ");
                // A paper surface groups the previous-game button, game name, average Elo and
                // next-game button into one centred row.
                __builder2.OpenComponent(15, typeof(global::MudBlazor.MudPaper));
                __builder2.AddAttribute(16, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenComponent(17, typeof(global::MudBlazor.MudStack));
                    __builder3.AddComponentParameter(18, "Row", (object)(bool)(true));
                    __builder3.AddComponentParameter(19, "AlignItems", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Nullable<global::MudBlazor.AlignItems>>(new global::System.Nullable<global::MudBlazor.AlignItems>(global::MudBlazor.AlignItems.Center)));
                    __builder3.AddComponentParameter(20, "Justify", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Nullable<global::MudBlazor.Justify>>(new global::System.Nullable<global::MudBlazor.Justify>(global::MudBlazor.Justify.Center)));
                    __builder3.AddAttribute(21, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        // The tooltip wraps the icon-only button so that hovering shows its fixed
                        // text.
                        __builder4.OpenComponent(22, typeof(global::MudBlazor.MudTooltip));
                        __builder4.AddComponentParameter(23, "Text", (object)"Предыдущая игра");
                        __builder4.AddAttribute(24, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.OpenComponent(25, typeof(global::MudBlazor.MudFab));
                            __builder5.AddComponentParameter(26, "StartIcon", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>("<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M15.41 7.41L14 6l-6 6 6 6 1.41-1.41L10.83 12z\"/>"));
                            // Navigating to the previous game is a plain link to PrevGameVideoUrl,
                            // so the move to another game is driven entirely by that URL.
                            __builder5.AddComponentParameter(27, "Href", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(PrevGameVideoUrl));
                            __builder5.AddComponentParameter(28, "Size", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Size>(global::MudBlazor.Size.Large));
                            __builder5.AddComponentParameter(29, "Color", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Color>(global::MudBlazor.Color.Secondary));
                            __builder5.CloseComponent();
                        }));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(30, "\n                ");
                        __builder4.OpenComponent(31, typeof(global::MudBlazor.MudText));
                        __builder4.AddComponentParameter(32, "Typo", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Typo>(global::MudBlazor.Typo.h6));
                        __builder4.AddAttribute(33, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            // AddContent writes GameName as a text node, so markup characters in
                            // the name are shown literally rather than interpreted.
                            __builder5.AddContent(34, GameName);
                        }));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(35, "\n                ");
                        __builder4.OpenComponent(36, typeof(global::MudBlazor.MudText));
                        __builder4.AddComponentParameter(37, "Typo", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Typo>(global::MudBlazor.Typo.subtitle2));
                        // EloStyle is an inline CSS string supplied by the base, applied only to
                        // the average-Elo line.
                        __builder4.AddComponentParameter(38, "Style", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(EloStyle));
                        __builder4.AddAttribute(39, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            // The opening text is emitted as fixed markup; the number and the
                            // closing bracket follow as separate text nodes.
                            __builder5.AddMarkupContent(40, "(Средний Elo: ");
                            // F0 rounds AvgElo to a whole number, e.g. 1523.6 becomes "1524",
                            // formatted with the current culture.
                            __builder5.AddContent(41, $"{AvgElo:F0}");
                            __builder5.AddContent(42, ")");
                        }));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(43, "\n                ");
                        __builder4.OpenComponent(44, typeof(global::MudBlazor.MudTooltip));
                        __builder4.AddComponentParameter(45, "Text", (object)"Следующая игра");
                        __builder4.AddAttribute(46, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.OpenComponent(47, typeof(global::MudBlazor.MudFab));
                            __builder5.AddComponentParameter(48, "StartIcon", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>("<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M10 6L8.59 7.41 13.17 12l-4.58 4.59L10 18l6-6z\"/>"));
                            // The next-game button mirrors the previous-game one, linking to
                            // NextGameVideoUrl with the same size and colour.
                            __builder5.AddComponentParameter(49, "Href", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(NextGameVideoUrl));
                            __builder5.AddComponentParameter(50, "Size", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Size>(global::MudBlazor.Size.Large));
                            __builder5.AddComponentParameter(51, "Color", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Color>(global::MudBlazor.Color.Secondary));
                            __builder5.CloseComponent();
                        }));
                        __builder4.CloseComponent();
                    }));
                    __builder3.CloseComponent();
                }));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(52, "\n        ");
                __builder2.OpenComponent(53, typeof(global::MudBlazor.MudSpacer));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(54, "\n        ");
                __builder2.OpenComponent(55, typeof(global::MudBlazor.MudTooltip));
                // The tooltip gives the icon-only toggle its explanation.
                __builder2.AddComponentParameter(56, "Text", (object)"Показать/Скрыть роли+результаты");
                __builder2.AddAttribute(57, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenComponent(58, typeof(global::MudBlazor.MudFab));
                    // The colour comes from
                    // GameVideoHelpers.GetColorForRolesVisible(RolesVisible), so the button
                    // reflects the current toggle state on every render.
                    __builder3.AddComponentParameter(59, "Color", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Color>(GameVideoHelpers.GetColorForRolesVisible(RolesVisible)));
                    __builder3.AddComponentParameter(60, "StartIcon", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>("<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 6c0-.55-.45-1-1-1H5.82l.66-3.18.02-.23c0-.31-.13-.59-.33-.8L5.38 0 .44 4.94C.17 5.21 0 5.59 0 6v6.5c0 .83.67 1.5 1.5 1.5h6.75c.62 0 1.15-.38 1.38-.91l2.26-5.29c.07-.17.11-.36.11-.55V6zm10.5 4h-6.75c-.62 0-1.15.38-1.38.91l-2.26 5.29c-.07.17-.11.36-.11.55V18c0 .55.45 1 1 1h5.18l-.66 3.18-.02.24c0 .31.13.59.33.8l.79.78 4.94-4.94c.27-.27.44-.65.44-1.06v-6.5c0-.83-.67-1.5-1.5-1.5z\"/>"));
                    // Clicking flips RolesVisible. The EventCallback is created with this
                    // component as receiver, so the event is routed through it. Every badge's
                    // Visible parameter reads the new value when the component next renders, and
                    // the same value is also passed to VideoFunctionsComponent below.
                    __builder3.AddComponentParameter(61, "OnClick", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => {RolesVisible = !RolesVisible;})));
                    __builder3.AddComponentParameter(62, "Size", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Size>(global::MudBlazor.Size.Large));
                    __builder3.CloseComponent();
                }));
                __builder2.CloseComponent();
            }));
            __builder.CloseComponent();
            __builder.AddMarkupContent(63, "\n    ");
            // Main area: a flat (elevation 0), wrapping flex paper centred on both axes.
            __builder.OpenComponent(64, typeof(global::MudBlazor.MudPaper));
            // The flex-wrap, centring and align-content classes let the columns wrap and stay
            // centred when the viewport is narrow.
            __builder.AddComponentParameter(65, "Class", (object)("flex-wrap d-flex align-content-center justify-content-center"));
            __builder.AddComponentParameter(66, "Elevation", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(0));
            __builder.AddAttribute(67, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                // A horizontal stack with spacing 1 places the left participant column, the video
                // column and the right participant column side by side.
                __builder2.OpenComponent(68, typeof(global::MudBlazor.MudStack));
                __builder2.AddComponentParameter(69, "Spacing", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(1));
                __builder2.AddComponentParameter(70, "Row", (object)(bool)(true));
                __builder2.AddAttribute(71, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    // The left participant column is a vertical stack with spacing 3 between
                    // player rows and a small bottom margin.
                    __builder3.OpenComponent(72, typeof(global::MudBlazor.MudStack));
                    __builder3.AddComponentParameter(73, "AlignItems", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Nullable<global::MudBlazor.AlignItems>>(new global::System.Nullable<global::MudBlazor.AlignItems>(global::MudBlazor.AlignItems.Center)));
                    __builder3.AddComponentParameter(74, "Justify", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Nullable<global::MudBlazor.Justify>>(new global::System.Nullable<global::MudBlazor.Justify>(global::MudBlazor.Justify.Center)));
                    __builder3.AddComponentParameter(75, "Spacing", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(3));
                    __builder3.AddComponentParameter(76, "Class", (object)"mb-1");
                    __builder3.AddAttribute(77, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        // Takes the first five participants in collection order and only then
                        // sorts that subset by Slot, descending. For slots 1 to 5 the column reads
                        // 5, 4, 3, 2, 1 from top to bottom. With fewer than five participants the
                        // column is shorter, and the sort never pulls in anyone beyond the first
                        // five.
                        foreach (var player in   Game.GameParticipants.Take(5).OrderByDescending(v => v.Slot)) {
                            // Looked up once per player before the row is built. eloBefore feeds
                            // the label, and eloColor sets both the label colour and the avatar
                            // border, so the two always match.
                            var (eloBefore, eloColor) = GetEloForPlayer(player.Player.PlayerId);
                            // Each row holds the slot number, then the avatar wrapped in two
                            // nested badges.
                            __builder4.OpenComponent(78, typeof(global::MudBlazor.MudStack));
                            __builder4.AddComponentParameter(79, "Row", (object)(bool)(true));
                            __builder4.AddComponentParameter(80, "Spacing", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(0));
                            __builder4.AddComponentParameter(81, "AlignItems", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Nullable<global::MudBlazor.AlignItems>>(new global::System.Nullable<global::MudBlazor.AlignItems>(global::MudBlazor.AlignItems.Center)));
                            __builder4.AddAttribute(82, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                                __builder5.OpenComponent(83, typeof(global::MudBlazor.MudText));
                                __builder5.AddComponentParameter(84, "Typo", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Typo>(global::MudBlazor.Typo.h6));
                                __builder5.AddComponentParameter(85, "Align", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Align>(global::MudBlazor.Align.Center));
                                global::Microsoft.AspNetCore.Components.RenderFragment __fragment = (__builder6) => {
                                    // Renders the slot followed by a dot; slot 3 shows as "3.".
                                    __builder6.AddContent(87, player.Slot);
                                    __builder6.AddContent(88, ".");
                                };
                                // The slot fragment is held in a local and attached here; its
                                // inner frames keep their own fixed sequence numbers.
                                __builder5.AddAttribute(86, "ChildContent", __fragment);
                                __builder5.CloseComponent();
                                __builder5.AddMarkupContent(89, "\n                        ");
                                // The outer badge, at bottom centre, carries the player's total
                                // points.
                                __builder5.OpenComponent(90, typeof(global::MudBlazor.MudBadge));
                                __builder5.AddComponentParameter(91, "Origin", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Origin>(global::MudBlazor.Origin.BottomCenter));
                                // Tied to RolesVisible like the role badge, so points and roles
                                // are shown or hidden together.
                                __builder5.AddComponentParameter(92, "Visible", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(RolesVisible));
                                // The three nullable point values are summed; if any one is null
                                // the sum is null, and GetValueOrDefault turns that into 0 for
                                // choosing the colour. For example, 0.5 + 0.3 + null gives 0,
                                // while 0.5 + 0.3 + -0.2 gives 0.6.
                                __builder5.AddComponentParameter(93, "Color", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Color>(GameVideoHelpers.GetColorByTotalAddPoints((player.AddPoints + player.LxPoints + player.NegativePoints).GetValueOrDefault())));
                                __builder5.AddComponentParameter(94, "Overlap", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                                __builder5.AddComponentParameter(95, "Bordered", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                                // MudBlazor utility classes apply a negative top margin and a
                                // z-index to the badge element.
                                __builder5.AddComponentParameter(96, "BadgeClass", (object)"mt-n12 z-1");
                                // Shows the same sum to two decimals, e.g. 0.6 becomes "0.60" with
                                // the culture's decimal separator. A null sum gives null content
                                // through ?. rather than "0.00", whereas the colour falls back to
                                // 0.
                                __builder5.AddComponentParameter(97, "Content", (object)(player.AddPoints + player.LxPoints + player.NegativePoints)?.ToString("F2"));
                                __builder5.AddAttribute(98, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                    // The inner badge, at top centre, carries the role icon and
                                    // role colour. Nesting it inside the points badge lets both
                                    // overlap the same avatar.
                                    __builder6.OpenComponent(99, typeof(global::MudBlazor.MudBadge));
                                    __builder6.AddComponentParameter(100, "Origin", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Origin>(global::MudBlazor.Origin.TopCenter));
                                    __builder6.AddComponentParameter(101, "Visible", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(RolesVisible));
                                    // The icon and the colour on the next line are both chosen
                                    // from player.Role by GameVideoHelpers.
                                    __builder6.AddComponentParameter(102, "Icon", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(GameVideoHelpers.GetIconByRole(player.Role)));
                                    __builder6.AddComponentParameter(103, "Color", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Color>(GameVideoHelpers.GetColorByRole(player.Role)));
                                    __builder6.AddComponentParameter(104, "Overlap", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                                    __builder6.AddComponentParameter(105, "Bordered", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                                    __builder6.AddComponentParameter(106, "BadgeClass", (object)"z-1");
                                    __builder6.AddAttribute(107, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder7) => {
                                        __builder7.OpenComponent(108, typeof(global::CalnoLix.WebUI.Components.Players.PlayerAvatarComponent));
                                        // The participant's player DTO drives the avatar;
                                        // ShowPlayerName also renders the name.
                                        __builder7.AddComponentParameter(109, "OpponentPlayer", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::CalnoLix.Models.DTOs.MafiaPlayerInfoDto>(player.Player));
                                        __builder7.AddComponentParameter(110, "ShowPlayerName", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                                        __builder7.AddComponentParameter(111, "Size", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Size>(global::MudBlazor.Size.Medium));
                                        // OnClick is an Action, so the async lambda starts
                                        // SelectPlayer and the avatar's handler returns without
                                        // awaiting it. The foreach variable is fresh on each
                                        // iteration, so each avatar passes its own PlayerId.
                                        __builder7.AddComponentParameter(112, "OnClick", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Action>(async () => await SelectPlayer(player.Player.PlayerId)));
                                        // The label shows eloBefore as returned; a value of 1500
                                        // gives "Elo: 1500".
                                        __builder7.AddComponentParameter(113, "Label", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>($"Elo: {eloBefore}"));
                                        __builder7.AddComponentParameter(114, "LabelColor", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(eloColor));
                                        __builder7.AddComponentParameter(115, "LabelTypo", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Typo>(global::MudBlazor.Typo.subtitle2));
                                        // Uses the same eloColor as the label, so the border and
                                        // label colour agree.
                                        __builder7.AddComponentParameter(116, "BorderColor", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(eloColor));
                                        __builder7.CloseComponent();
                                    }));
                                    __builder6.CloseComponent();
                                }));
                                __builder5.CloseComponent();
                            }));
                            __builder4.CloseComponent();
                        }
                    }));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(117, "\n            ");
                    // Centre column: a vertical stack with spacing 0 and the timecode line above
                    // the video.
                    __builder3.OpenComponent(118, typeof(global::MudBlazor.MudStack));
                    __builder3.AddComponentParameter(119, "AlignItems", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Nullable<global::MudBlazor.AlignItems>>(new global::System.Nullable<global::MudBlazor.AlignItems>(global::MudBlazor.AlignItems.Center)));
                    __builder3.AddComponentParameter(120, "Spacing", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(0));
                    __builder3.AddAttribute(121, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        __builder4.OpenComponent(122, typeof(global::MudBlazor.MudStack));
                        __builder4.AddComponentParameter(123, "Row", (object)(bool)(true));
                        // Baseline alignment lines up the bold label and the link on their text
                        // baseline despite their different typography.
                        __builder4.AddComponentParameter(124, "AlignItems", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Nullable<global::MudBlazor.AlignItems>>(new global::System.Nullable<global::MudBlazor.AlignItems>(global::MudBlazor.AlignItems.Baseline)));
                        __builder4.AddAttribute(125, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.OpenComponent(126, typeof(global::MudBlazor.MudText));
                            __builder5.AddComponentParameter(127, "Typo", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Typo>(global::MudBlazor.Typo.h6));
                            __builder5.AddComponentParameter(128, "Align", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Align>(global::MudBlazor.Align.Center));
                            __builder5.AddComponentParameter(129, "Style", (object)("font-weight: bold;"));
                            __builder5.AddComponentParameter(130, "Color", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Color>(global::MudBlazor.Color.Warning));
                            __builder5.AddAttribute(131, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                // A fixed label, in the warning colour and bold, sits before the
                                // link.
                                __builder6.AddMarkupContent(132, "Таймкод:");
                            }));
                            __builder5.CloseComponent();
                            __builder5.AddMarkupContent(133, "\n                    ");
                            __builder5.OpenComponent(134, typeof(global::MudBlazor.MudLink));
                            // GameUrl is both the target and the visible text, and Target _blank
                            // opens it in a new tab. It is a different value from EmbeddedGameUrl,
                            // which the iframe uses.
                            __builder5.AddComponentParameter(135, "Href", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(GameUrl));
                            __builder5.AddComponentParameter(136, "Target", (object)("_blank"));
                            __builder5.AddComponentParameter(137, "Typo", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Typo>(global::MudBlazor.Typo.body1));
                            __builder5.AddAttribute(138, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                __builder6.AddContent(139, GameUrl);
                            }));
                            __builder5.CloseComponent();
                        }));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(140, "\n                ");
                        // A badge at top centre around the video shows the game result, and it is
                        // hidden together with the player badges when RolesVisible is false.
                        __builder4.OpenComponent(141, typeof(global::MudBlazor.MudBadge));
                        __builder4.AddComponentParameter(142, "Origin", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Origin>(global::MudBlazor.Origin.TopCenter));
                        __builder4.AddComponentParameter(143, "Visible", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(RolesVisible));
                        // The colour and, on the content line, the text are both derived from
                        // Game.GameResult by GameVideoHelpers.
                        __builder4.AddComponentParameter(144, "Color", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Color>(GameVideoHelpers.GetColorByGameResult(Game.GameResult)));
                        __builder4.AddComponentParameter(145, "Overlap", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                        __builder4.AddComponentParameter(146, "Bordered", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                        // The mb-n2 utility class applies a negative bottom margin to the badge
                        // element.
                        __builder4.AddComponentParameter(147, "BadgeClass", (object)"mb-n2");
                        __builder4.AddComponentParameter(148, "Content", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<object>((object)GameVideoHelpers.GetTextByGameResult(Game.GameResult)));
                        __builder4.AddAttribute(149, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            // The div.video-container is sized by the style block at the end of
                            // the method.
                            __builder5.OpenElement(150, "div");
                            __builder5.AddAttribute(151, "class", "video-container");
                            __builder5.OpenElement(152, "iframe");
                            // The width and height attributes of 560 and 315 are overridden by the
                            // CSS rule that makes the iframe fill its container.
                            __builder5.AddAttribute(153, "width", "560");
                            __builder5.AddAttribute(154, "height", "315");
                            // The embedded player loads EmbeddedGameUrl.
                            __builder5.AddAttribute(155, "src", EmbeddedGameUrl);
                            __builder5.AddAttribute(156, "frameborder", "0");
                            // The allow list names the browser features the embedded frame may
                            // use.
                            __builder5.AddAttribute(157, "allow", "accelerometer; autoplay; encrypted-media; gyroscope; picture-in-picture");
                            // Added without a value, so allowfullscreen renders as a boolean
                            // attribute.
                            __builder5.AddAttribute(158, "allowfullscreen");
                            __builder5.CloseElement();
                            __builder5.CloseElement();
                        }));
                        __builder4.CloseComponent();
                    }));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(159, "\n            ");
                    // The right participant column mirrors the left one with a small top margin.
                    __builder3.OpenComponent(160, typeof(global::MudBlazor.MudStack));
                    __builder3.AddComponentParameter(161, "AlignItems", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Nullable<global::MudBlazor.AlignItems>>(new global::System.Nullable<global::MudBlazor.AlignItems>(global::MudBlazor.AlignItems.Center)));
                    __builder3.AddComponentParameter(162, "Justify", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Nullable<global::MudBlazor.Justify>>(new global::System.Nullable<global::MudBlazor.Justify>(global::MudBlazor.Justify.Center)));
                    __builder3.AddComponentParameter(163, "Spacing", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(3));
                    __builder3.AddComponentParameter(164, "Class", (object)"mt-1");
                    __builder3.AddAttribute(165, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        // Participants six to ten, in collection order, with no sort applied.
                        // Anyone past the tenth is not shown, and with five or fewer participants
                        // this column is empty. If the collection is ordered by slot 1 to 10, the
                        // left column reads 5 to 1 and this one reads 6 to 10.
                        foreach (var player in Game.GameParticipants.Skip(5).Take(5)) {
                            // The same per-player Elo lookup as the left column.
                            var (eloBefore, eloColor) = GetEloForPlayer(player.Player.PlayerId);
                            // Everything in this row repeats the left column with its own sequence
                            // numbers, so a layout change has to be made in both loops.
                            __builder4.OpenComponent(166, typeof(global::MudBlazor.MudStack));
                            __builder4.AddComponentParameter(167, "Row", (object)(bool)(true));
                            __builder4.AddComponentParameter(168, "Spacing", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(0));
                            __builder4.AddComponentParameter(169, "AlignItems", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Nullable<global::MudBlazor.AlignItems>>(new global::System.Nullable<global::MudBlazor.AlignItems>(global::MudBlazor.AlignItems.Center)));
                            __builder4.AddAttribute(170, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                                __builder5.OpenComponent(171, typeof(global::MudBlazor.MudText));
                                __builder5.AddComponentParameter(172, "Typo", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Typo>(global::MudBlazor.Typo.h6));
                                __builder5.AddComponentParameter(173, "Align", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Align>(global::MudBlazor.Align.Center));
                                global::Microsoft.AspNetCore.Components.RenderFragment __fragment = (__builder6) => {
                                    __builder6.AddContent(175, player.Slot);
                                    __builder6.AddContent(176, ".");
                                };
                                __builder5.AddAttribute(174, "ChildContent", __fragment);
                                __builder5.CloseComponent();
                                __builder5.AddMarkupContent(177, "\n                        ");
                                __builder5.OpenComponent(178, typeof(global::MudBlazor.MudBadge));
                                __builder5.AddComponentParameter(179, "Origin", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Origin>(global::MudBlazor.Origin.BottomCenter));
                                __builder5.AddComponentParameter(180, "Visible", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(RolesVisible));
                                // The same null-propagating sum as the left column: any null part
                                // gives colour index 0.
                                __builder5.AddComponentParameter(181, "Color", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Color>(GameVideoHelpers.GetColorByTotalAddPoints((player.AddPoints + player.LxPoints + player.NegativePoints).GetValueOrDefault())));
                                __builder5.AddComponentParameter(182, "Overlap", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                                __builder5.AddComponentParameter(183, "Bordered", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                                __builder5.AddComponentParameter(184, "BadgeClass", (object)"mt-n12 z-1");
                                // The content is the same F2 sum as the left column, here passed
                                // through a type check as object; a null sum still yields null
                                // content.
                                __builder5.AddComponentParameter(185, "Content", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<object>((object)(player.AddPoints + player.LxPoints + player.NegativePoints)?.ToString("F2")));
                                __builder5.AddAttribute(186, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                    __builder6.OpenComponent(187, typeof(global::MudBlazor.MudBadge));
                                    __builder6.AddComponentParameter(188, "Origin", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Origin>(global::MudBlazor.Origin.TopCenter));
                                    __builder6.AddComponentParameter(189, "Visible", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(RolesVisible));
                                    __builder6.AddComponentParameter(190, "Icon", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(GameVideoHelpers.GetIconByRole(player.Role)));
                                    __builder6.AddComponentParameter(191, "Color", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Color>(GameVideoHelpers.GetColorByRole(player.Role)));
                                    __builder6.AddComponentParameter(192, "Overlap", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                                    __builder6.AddComponentParameter(193, "Bordered", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                                    __builder6.AddComponentParameter(194, "BadgeClass", (object)"z-1");
                                    __builder6.AddAttribute(195, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder7) => {
                                        __builder7.OpenComponent(196, typeof(global::CalnoLix.WebUI.Components.Players.PlayerAvatarComponent));
                                        __builder7.AddComponentParameter(197, "OpponentPlayer", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::CalnoLix.Models.DTOs.MafiaPlayerInfoDto>(player.Player));
                                        __builder7.AddComponentParameter(198, "ShowPlayerName", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                                        __builder7.AddComponentParameter(199, "Size", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Size>(global::MudBlazor.Size.Medium));
                                        // The same fire-and-forget call to SelectPlayer, with the
                                        // foreach variable captured per iteration.
                                        __builder7.AddComponentParameter(200, "OnClick", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Action>(async () => await SelectPlayer(player.Player.PlayerId)));
                                        __builder7.AddComponentParameter(201, "Label", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>($"Elo: {eloBefore}"));
                                        __builder7.AddComponentParameter(202, "LabelColor", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(eloColor));
                                        __builder7.AddComponentParameter(203, "LabelTypo", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Typo>(global::MudBlazor.Typo.subtitle2));
                                        __builder7.AddComponentParameter(204, "BorderColor", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(eloColor));
                                        __builder7.CloseComponent();
                                    }));
                                    __builder6.CloseComponent();
                                }));
                                __builder5.CloseComponent();
                            }));
                            __builder4.CloseComponent();
                        }
                    }));
                    __builder3.CloseComponent();
                }));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(205, "\n        ");
                // The functions bar below the three columns, centred.
                __builder2.OpenComponent(206, typeof(global::MudBlazor.MudStack));
                __builder2.AddComponentParameter(207, "AlignItems", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Nullable<global::MudBlazor.AlignItems>>(new global::System.Nullable<global::MudBlazor.AlignItems>(global::MudBlazor.AlignItems.Center)));
                __builder2.AddComponentParameter(208, "Justify", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Nullable<global::MudBlazor.Justify>>(new global::System.Nullable<global::MudBlazor.Justify>(global::MudBlazor.Justify.Center)));
                __builder2.AddAttribute(209, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenComponent(210, typeof(global::CalnoLix.WebUI.Components.VideoArchive.VideoFunctionsComponent));
                    // UserEmail and Game are passed down so that VideoFunctionsComponent works on
                    // the same game this page shows.
                    __builder3.AddComponentParameter(211, "CurrentUserEmail", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(UserEmail));
                    __builder3.AddComponentParameter(212, "Game", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::CalnoLix.Models.DTOs.MafiaGameDto>(Game));
                    __builder3.AddComponentParameter(213, "Size", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Size>(global::MudBlazor.Size.Large));
                    // RolesVisible is bound two-way. The child receives the current value, and
                    // RolesVisibleChanged writes any change back into this component's
                    // RolesVisible, so the child and the toggle button above share one state.
                    __builder3.AddComponentParameter(214, "RolesVisible", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(RolesVisible));
                    __builder3.AddComponentParameter(215, "RolesVisibleChanged", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<bool>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => RolesVisible = __value, RolesVisible))));
                    // The expression parameter gives the child a reference to the bound property,
                    // completing the two-way binding.
                    __builder3.AddComponentParameter(216, "RolesVisibleExpression", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Linq.Expressions.Expression<global::System.Func<bool>>>(() => RolesVisible));
                    __builder3.CloseComponent();
                }));
                __builder2.CloseComponent();
            }));
            __builder.CloseComponent();
            // The dialog sits outside the main paper but inside the Game null check, so it is
            // never rendered when Game is null. Its options come from dialogOptions.
            __builder.OpenComponent(217, typeof(global::MudBlazor.MudDialog));
            __builder.AddComponentParameter(218, "Options", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.DialogOptions>(dialogOptions));
            // Visible is bound two-way to the visible field; when the dialog reports a visibility
            // change, the handler stores the new value in visible.
            __builder.AddComponentParameter(219, "Visible", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(visible));
            __builder.AddComponentParameter(220, "VisibleChanged", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<bool>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => visible = __value, visible))));
            __builder.AddAttribute(221, "DialogContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                // The content is built only when SelectedPlayerStatistics is set. While it is
                // null, the dialog renders with empty content even if visible is true.
                if (SelectedPlayerStatistics is not null)
                {
                    __builder2.OpenComponent(222, typeof(global::MudBlazor.MudItem));
                    __builder2.AddAttribute(223, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                        __builder3.OpenComponent(224, typeof(global::MudBlazor.MudStack));
                        __builder3.AddComponentParameter(225, "Class", (object)("d-flex flex-wrap align-items-center"));
                        __builder3.AddComponentParameter(226, "Spacing", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(0));
                        __builder3.AddComponentParameter(227, "AlignItems", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Nullable<global::MudBlazor.AlignItems>>(new global::System.Nullable<global::MudBlazor.AlignItems>(global::MudBlazor.AlignItems.Center)));
                        __builder3.AddComponentParameter(228, "Justify", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Nullable<global::MudBlazor.Justify>>(new global::System.Nullable<global::MudBlazor.Justify>(global::MudBlazor.Justify.Center)));
                        __builder3.AddAttribute(229, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                            __builder4.OpenComponent(230, typeof(global::CalnoLix.WebUI.Components.Players.PlayerAvatarComponent));
                            // The avatar shows the player described by the statistics object, not
                            // a participant from the list around the video.
                            __builder4.AddComponentParameter(231, "OpponentPlayer", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::CalnoLix.Models.DTOs.MafiaPlayerInfoDto>(SelectedPlayerStatistics.PlayerInfo));
                            __builder4.AddComponentParameter(232, "Size", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Size>(global::MudBlazor.Size.Large));
                            __builder4.AddComponentParameter(233, "LabelTypo", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Typo>(global::MudBlazor.Typo.subtitle2));
                            // This avatar is given a URL template instead of an OnClick handler,
                            // unlike the avatars around the video, which call SelectPlayer.
                            __builder4.AddComponentParameter(234, "ClickUrlTemplate", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(PlayerStatisticsUrlTemplate));
                            __builder4.CloseComponent();
                            __builder4.AddMarkupContent(235, "\n                        ");
                            __builder4.OpenComponent(236, typeof(global::CalnoLix.WebUI.Components.Common.IndividualStatisticsComponent));
                            // The statistics component receives the URL prefix for searching the
                            // player's games and the full statistics object.
                            __builder4.AddComponentParameter(237, "SearchPlayerGamesUrlPrefix", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(SearchPlayerGamesUrlPrefix));
                            __builder4.AddComponentParameter(238, "PlayerStatistics", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::CalnoLix.Models.DTOs.PlayerStatistics.IndividualPlayerStatisticsDto>(SelectedPlayerStatistics));
                            __builder4.CloseComponent();
                        }));
                        __builder3.CloseComponent();
                    }));
                    __builder2.CloseComponent();
                }
            }));
            __builder.CloseComponent();
        }
        // The style block is emitted on every render, even when Game is null. The container is
        // 80vw by 77vh with a black background and hidden overflow, and the iframe is absolutely
        // positioned to fill it. On a 1920 by 1080 viewport the video area is 1536 by 831.6
        // pixels.
        __builder.AddMarkupContent(239, "<style>\n    .video-container {\n        position: relative;\n        width: 80vw; /* 80% of the viewport width */\n        height: 77vh; /* 80% of the viewport height */\n        overflow: hidden;\n        background: #000;\n    }\n\n        .video-container iframe {\n            position: absolute;\n            top: 0;\n            left: 0;\n            width: 100%;\n            height: 100%;\n        }\n</style>");
    }
}
