/*
 * Renders one player card for the pairwise comparison page by building the Blazor render tree by
 * hand. The card has a clickable shell, a MudBlazor overflow menu, optional rank, ELO, region and
 * award stats wrapped in tooltips, and an avatar that shows either an image or the name's initial.
 * Clicks and Enter or Space on the card go through HandleSelectAsync, which forwards to OnSelect
 * only when the card is Selectable and a handler is bound. The menu and tooltip hit areas stop
 * click propagation so that using them never selects the card. The "wrong player" item sends a
 * registry issue through the injected command handler and reports the result in a Snackbar
 * message.
 */
using CalnoLix.Models;
using CalnoLix.Models.Commands;
using CalnoLix.Models.DTOs.Pairwise;
using CalnoLix.WebUI.Components.Common;
using CalnoLix.WebUI.Pages;
using CalnoLix.WebUI.Services.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace CalnoLix.WebUI.Components.Pairwise
{
    public class PairwisePlayerCard : BaseViewComponent
    {
        /// <summary>
        /// Added as a valueless attribute on every element and markup string this component emits,
        /// so that the component's scoped style rules match; an element emitted without it won't
        /// pick up those styles.
        /// </summary>
        private const string CssScope = "b-wy0vabu1eu";

        /// <summary>
        /// Defaults to an empty DTO so rendering before parameters arrive does not dereference
        /// null; EditorRequired only produces a design-time warning.
        /// </summary>
        [Parameter] [EditorRequired] public PairwisePlayerCardDto Card { get; set; } = new();

        /// <summary>Показывать блоки статистики (ELO, ранг, регион, турниры).</summary>
        [Parameter] public bool ShowStats { get; set; } = true;

        /// <summary>Карточка кликабельна и подсвечивает выбор (страница пары).</summary>
        [Parameter] public bool Selectable { get; set; }

        /// <summary>Карточка выбрана.</summary>
        [Parameter] public bool Selected { get; set; }

        [Parameter] public bool IsChampion { get; set; }

        /// <summary>Клик по карточке: вызов выбора.</summary>
        [Parameter] public EventCallback OnSelect { get; set; }

        /// <summary>Пункт «Я не знаю этого игрока» в меню (только если делегат задан и игрок не чемпион).</summary>
        [Parameter] public EventCallback OnDontKnow { get; set; }

        /// <summary>Email авторизованного пользователя; без него жалоба на неверного игрока недоступна.</summary>
        [Parameter] public string? CurrentUserEmail { get; set; }

        /// <summary>
        /// Sequence numbers are fixed literals tied to source position, which the renderer's
        /// diffing relies on. Conditional branches therefore keep their own distinct numbers, and
        /// numbers must not be computed at runtime.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "pairwise-card-root");
            builder.AddAttribute(2, CssScope);

            var borderVariant = Card.PremiumAvatarBorderVariant;
            // A null, zero or negative variant gives no border class; a variant of 2 gives
            // "premium-avatar-border premium-border-2".
            string? borderClass = borderVariant is > 0 ? $"premium-avatar-border premium-border-{borderVariant}" : null;
            var cardClass = "pairwise-card"
                + (Selectable ? " pairwise-card--selectable" : string.Empty)
                + (Selected ? " pairwise-card--selected" : string.Empty)
                + (IsChampion ? " pairwise-card--champion" : string.Empty);
            var displayName = string.IsNullOrWhiteSpace(Card.Name) ? "—" : Card.Name;
            // The whitespace check runs before Trim, so the [..1] slice never sees an empty
            // string; "  alex" yields "A", and a blank name yields "?".
            var initial = string.IsNullOrWhiteSpace(Card.Name) ? "?" : Card.Name.Trim()[..1].ToUpperInvariant();
            // The top row is emitted only when stats are shown and at least one of rank or ELO
            // exists; otherwise the whole block is skipped.
            var showTop = ShowStats && (Card.GlobalRank.HasValue || Card.CurrentElo.HasValue);

            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", cardClass);
            // Blazor omits an attribute whose value is null, so non-selectable cards get neither
            // role nor tabindex and are not keyboard-focusable.
            builder.AddAttribute(5, "role", Selectable ? "button" : null);
            builder.AddAttribute(6, "tabindex", Selectable ? "0" : null);
            // Both handlers are attached unconditionally; HandleSelectAsync and HandleKeyDownAsync
            // themselves check Selectable before doing anything.
            builder.AddAttribute(7, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleSelectAsync));
            builder.AddAttribute(8, "onkeydown", EventCallback.Factory.Create<KeyboardEventArgs>(this, HandleKeyDownAsync));
            builder.AddAttribute(9, CssScope);
            builder.AddMarkupContent(10, $"<div class=\"pairwise-card__glow\" {CssScope}></div>");

            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", "pairwise-card__menu");
            // Stopping propagation here keeps clicks and key presses inside the menu from reaching
            // the card's own handlers and selecting it.
            builder.AddEventStopPropagationAttribute(13, "onclick", true);
            builder.AddEventStopPropagationAttribute(14, "onkeydown", true);
            builder.AddAttribute(15, CssScope);
            builder.OpenComponent<MudBlazor.MudMenu>(16);
            builder.AddComponentParameter(17, "Icon", MudBlazor.Icons.Material.Filled.MoreVert);
            builder.AddComponentParameter(18, "Size", MudBlazor.Size.Small);
            builder.AddComponentParameter(19, "Color", MudBlazor.Color.Default);
            builder.AddComponentParameter(20, "Dense", true);
            builder.AddComponentParameter(21, "AnchorOrigin", (MudBlazor.Origin?)MudBlazor.Origin.CenterLeft);
            builder.AddComponentParameter(22, "TransformOrigin", MudBlazor.Origin.CenterRight);
            builder.AddAttribute(23, "ChildContent", (RenderFragment)(menu =>
            {
                menu.OpenComponent<MudBlazor.MudMenuItem>(24);
                menu.AddComponentParameter(25, "Icon", MudBlazor.Icons.Material.Filled.Leaderboard);
                // The statistics link opens in a new tab, so the comparison page stays open.
                menu.AddComponentParameter(26, "Href", PlayerStatisticsUrl);
                menu.AddComponentParameter(27, "Target", "_blank");
                menu.AddAttribute(28, "ChildContent", (RenderFragment)(text => text.AddContent(29, "Статистика игрока")));
                menu.CloseComponent();

                menu.OpenComponent<MudBlazor.MudMenuItem>(30);
                menu.AddComponentParameter(31, "Icon", MudBlazor.Icons.Material.Filled.Warning);
                // Always offered. ReportWrongPlayerAsync itself refuses when no user email is set.
                menu.AddComponentParameter(32, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ReportWrongPlayerAsync));
                menu.AddAttribute(33, "ChildContent", (RenderFragment)(text => text.AddContent(34, "Неправильный игрок")));
                menu.CloseComponent();

                // Shown only when the parent bound OnDontKnow and the card is not the champion.
                if (OnDontKnow.HasDelegate && !IsChampion)
                {
                    menu.OpenComponent<MudBlazor.MudMenuItem>(35);
                    menu.AddComponentParameter(36, "Icon", MudBlazor.Icons.Material.Filled.HelpOutline);
                    menu.AddComponentParameter(37, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, DontKnowAsync));
                    menu.AddAttribute(38, "ChildContent", (RenderFragment)(text => text.AddContent(39, "Я не знаю этого игрока")));
                    menu.CloseComponent();
                }
            }));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(40, "div");
            builder.AddAttribute(41, "class", "pairwise-card__content");
            builder.AddAttribute(42, CssScope);

            if (showTop)
            {
                builder.OpenElement(43, "div");
                builder.AddAttribute(44, "class", "pairwise-card__top");
                builder.AddAttribute(45, CssScope);

                if (Card.GlobalRank.HasValue)
                {
                    // Fragment sequences restart at 0 because AddTooltipHit wraps each fragment in
                    // its own region.
                    AddTooltipHit(builder, 46, "pairwise-card__stat-hit", "Позиция игрока в общем рейтинге ELO", false, rank =>
                    {
                        rank.OpenElement(0, "span");
                        rank.AddAttribute(1, "class", "pairwise-card__rank");
                        rank.AddAttribute(2, CssScope);
                        rank.AddContent(3, "#");
                        rank.AddContent(4, Card.GlobalRank);
                        rank.CloseElement();
                    });
                }
                else
                {
                    // Emits an empty scoped span in place of the rank, so the top row still has a
                    // first child when only ELO is known.
                    builder.AddMarkupContent(47, $"<span {CssScope}></span>");
                }

                if (Card.CurrentElo.HasValue)
                {
                    AddTooltipHit(builder, 48, "pairwise-card__stat-hit", "Текущий рейтинг ELO игрока", false, elo =>
                    {
                        elo.OpenElement(0, "span");
                        elo.AddAttribute(1, "class", "pairwise-card__elo");
                        elo.AddAttribute(2, CssScope);
                        elo.AddMarkupContent(3, $"<span class=\"pairwise-card__stat-label\" {CssScope}>ELO</span>\n");
                        // F0 drops decimals with rounding; an ELO of 1534.6 shows as "1535".
                        elo.AddContent(4, Card.CurrentElo.Value.ToString("F0"));
                        elo.CloseElement();
                    });
                }

                builder.CloseElement();
            }

            builder.OpenElement(49, "div");
            builder.AddAttribute(50, "class", "pairwise-card__avatar-wrap");
            builder.AddAttribute(51, CssScope);
            builder.OpenElement(52, "div");
            builder.AddAttribute(53, "class", "pairwise-card__avatar-box");
            builder.AddAttribute(54, CssScope);

            builder.OpenComponent<MudBlazor.MudAvatar>(55);
            builder.AddComponentParameter(56, "Size", MudBlazor.Size.Large);
            // When borderClass is null the concatenation just leaves a trailing space, which is
            // harmless in a class list.
            builder.AddComponentParameter(57, "Class", "pairwise-card__avatar " + borderClass);
            builder.AddAttribute(58, "ChildContent", (RenderFragment)(avatar =>
            {
                // Returns early so the avatar contains either the image or the initial, never
                // both.
                if (!string.IsNullOrWhiteSpace(Card.AvatarUrl))
                {
                    avatar.OpenComponent<MudBlazor.MudImage>(59);
                    avatar.AddComponentParameter(60, "Src", Card.AvatarUrl);
                    avatar.AddComponentParameter(61, "Alt", displayName);
                    avatar.AddComponentParameter(62, "Class", "z-1");
                    // Passes the lazy-loading hint through as a raw HTML attribute on the image
                    // element.
                    avatar.AddComponentParameter(63, "UserAttributes", new Dictionary<string, object> { { "loading", "lazy" } });
                    avatar.CloseComponent();
                    return;
                }

                avatar.OpenElement(64, "span");
                avatar.AddAttribute(65, "class", "pairwise-card__avatar-initial");
                avatar.AddAttribute(66, CssScope);
                avatar.AddContent(67, initial);
                avatar.CloseElement();
            }));
            builder.CloseComponent();

            if (ShowStats && Card.Region.HasValue)
            {
                // The flag is the only hit area that also stops keydown propagation, via the true
                // argument.
                AddTooltipHit(builder, 68, "pairwise-card__flag-hit",
                    "Регион игрока: " + CommonMafiaExtensions.ToRussianName(Card.Region.Value), true, flag =>
                    {
                        flag.OpenElement(0, "span");
                        flag.AddAttribute(1, "class", "pairwise-card__flag " + CommonMafiaExtensions.RegionToFlagClass(Card.Region));
                        flag.AddAttribute(2, CssScope);
                        flag.CloseElement();
                    });
            }

            // Closes avatar-box and then avatar-wrap, in the reverse order they were opened.
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(69, "div");
            builder.AddAttribute(70, "class", "pairwise-card__name");
            builder.AddAttribute(71, "title", displayName);
            builder.AddAttribute(72, CssScope);
            builder.AddContent(73, displayName);
            builder.CloseElement();

            if (ShowStats)
            {
                builder.OpenElement(74, "div");
                builder.AddAttribute(75, "class", "pairwise-card__stats");
                builder.AddAttribute(76, CssScope);
                // Both chips use the same hit class; the raw newline between them adds whitespace
                // between the inline spans.
                AddTooltipHit(builder, 77, "pairwise-card__stat-hit",
                    "Количество первых мест игрока на турнирах 30+ участников", false,
                    Chip("pairwise-card__chip--gold", "1st", Card.FirstPlacesCount));
                builder.AddMarkupContent(78, "\n");
                AddTooltipHit(builder, 79, "pairwise-card__stat-hit",
                    "Количество наград MVP у игрока на турнирах 30+ участников", false,
                    Chip("pairwise-card__chip--silver", "MVP", Card.MvpCount));
                builder.CloseElement();
            }

            // Closes content, then the card, then the root, matching the opening order.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// OpenRegion gives the inner sequence numbers their own scope, so the fixed numbers used
        /// here and in callers' fragments cannot clash with the outer sequence. The tooltip opens
        /// on click as well as on hover, so the hit span stops click propagation to keep a tap on a
        /// stat from selecting the card. When stopKeyDown is false, sequence 3 is simply skipped,
        /// which is allowed.
        /// </summary>
        private static void AddTooltipHit(RenderTreeBuilder builder, int sequence, string hitClass, string text, bool stopKeyDown, RenderFragment content)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "span");
            builder.AddAttribute(1, "class", hitClass);
            builder.AddEventStopPropagationAttribute(2, "onclick", true);
            if (stopKeyDown)
            {
                builder.AddEventStopPropagationAttribute(3, "onkeydown", true);
            }
            builder.AddAttribute(4, CssScope);
            builder.OpenComponent<MudBlazor.MudTooltip>(5);
            builder.AddComponentParameter(6, "Text", text);
            builder.AddComponentParameter(7, "ShowOnHover", true);
            builder.AddComponentParameter(8, "ShowOnClick", true);
            builder.AddComponentParameter(9, "Arrow", true);
            builder.AddAttribute(10, "ChildContent", content);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Builds a reusable stat chip fragment. The label goes into the markup string, and the
        /// value is written as ordinary text content; it is typed as object so counts of any type
        /// can be passed.
        /// </summary>
        private static RenderFragment Chip(string modifierClass, string label, object? value) => chip =>
        {
            chip.OpenElement(0, "span");
            chip.AddAttribute(1, "class", "pairwise-card__chip " + modifierClass);
            chip.AddAttribute(2, CssScope);
            chip.AddMarkupContent(3, $"<span class=\"pairwise-card__chip-label\" {CssScope}>{label}</span>\n");
            chip.AddContent(4, value);
            chip.CloseElement();
        };

        /// <summary>
        /// Checks Selectable again because the click handler is attached even when the card is not
        /// selectable.
        /// </summary>
        private async Task HandleSelectAsync()
        {
            if (Selectable && OnSelect.HasDelegate)
            {
                await OnSelect.InvokeAsync();
            }
        }

        private async Task DontKnowAsync()
        {
            if (OnDontKnow.HasDelegate)
            {
                await OnDontKnow.InvokeAsync();
            }
        }

        /// <summary>
        /// Enter and Space (Key " ") select the card, matching the behaviour of a native button for
        /// an element with role="button".
        /// </summary>
        private async Task HandleKeyDownAsync(KeyboardEventArgs args)
        {
            if (!Selectable) return;
            if (args.Key == "Enter" || args.Key == " ")
            {
                await HandleSelectAsync();
            }
        }

        private string PlayerStatisticsUrl
        {
            get
            {
                // Always links to the Sfpl ELO type, whichever rating the card displays.
                var url = PageRoutes.BuildPlayerEloUrl(Card.PlayerId, MafiaEloType.Sfpl);
                return url;
            }
        }

        /// <summary>
        /// Жалоба «Неправильный игрок» (тип заявки 4) напрямую в реестре.
        /// </summary>
        private async Task ReportWrongPlayerAsync()
        {
            // Without an email the issue would have no author, so the user gets an error message
            // and nothing is sent.
            if (string.IsNullOrWhiteSpace(CurrentUserEmail))
            {
                Snackbar.Add("Требуется авторизация", MudBlazor.Severity.Error);
                return;
            }

            try
            {
                // The handler returns the new issue id; the code treats any value above zero as
                // success and anything else as a failure.
                var id = await NicknameRegistryCommandHandler.Handle(new CreateNicknameRegistryIssueCommand
                {
                    IssueType = NicknameRegistryIssueType.WrongPlayer,
                    PlayerId = Card.PlayerId,
                    Author = CurrentUserEmail
                });

                Snackbar.Add(
                    id > 0 ? "Спасибо! Мы проверим этого игрока" : "Не удалось отправить сообщение",
                    id > 0 ? MudBlazor.Severity.Success : MudBlazor.Severity.Error);
            }
            catch (Exception ex)
            {
                // An exception is reported to the user with its message and does not propagate out
                // of the menu click.
                Snackbar.Add($"Не удалось отправить сообщение: {ex.Message}", MudBlazor.Severity.Error);
            }
        }

        /// <summary>
        /// Command handler used only by ReportWrongPlayerAsync, taking a create command and
        /// returning an int id.
        /// </summary>
        [Inject] private IBrowserCommandHandler<CreateNicknameRegistryIssueCommand, int> NicknameRegistryCommandHandler { get; set; } = default!;
    }
}
