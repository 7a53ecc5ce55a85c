/*
 * Renders a player-pool settings panel by hand-building a Blazor render tree and writes every user
 * edit straight into the parent-owned Config, then raises OnChanged so the parent can recompute
 * the effective pool. Section decides which blocks appear: the pool-type select, the settings for
 * the current pool kind, and the preview and exclusion tools. Each handler follows one pattern:
 * mutate Config, then await NotifyChanged. Custom and excluded players are kept as lists of player
 * DTOs, de-duplicated by PlayerId and capped at MaxCustomPlayers. Their search boxes are reset by
 * bumping a render key. OpenPreviewAsync builds a preview query from Config, shows it in a dialog,
 * and notifies the parent again once the dialog closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CalnoLix.Models.DTOs;
using CalnoLix.Models.Pairwise;
using CalnoLix.Models.Queries.Pairwise;
using CalnoLix.Utils;
using CalnoLix.WebUI.Components.Players;
using CalnoLix.WebUI.Components.Tournaments;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace CalnoLix.WebUI.Components.Common
{
    /// <summary>
    /// Единый компонент настройки состава игроков — переиспользуется и при создании,
    /// и при редактировании завершённой игры (редактируемая игра играет тот же пул, что и
    /// симулированные). Все поля читаются/пишутся непосредственно в <see cref="Config"/>;
    /// после любого изменения вызывается <see cref="OnChanged"/>, чтобы эффективный пул
    /// пересчитался. <see cref="Section"/> только выбирает, какая часть разметки показывается —
    /// вся логика движка (<see cref="PlayerPoolConfig"/>) никогда не зависит от этого флага.
    /// </summary>
    public class PlayerPoolStep : BaseViewComponent
    {
        /// <summary>
        /// Selects which markup blocks BuildRenderTree emits. ShowTypeSection and
        /// ShowSettingsSection map these values to visibility, and All turns both blocks on.
        /// </summary>
        public enum PoolSection
        {
            /// <summary>Показывать и переключатель типа пула, и общие настройки (кроме своего списка игроков).</summary>
            All,
            /// <summary>Показывать только переключатель типа пула — для блоков турнирной/минутной серии, где
            /// собственная конфигурация пула обычно не нужна.</summary>
            TypeOnly,
            /// <summary>Показывать только общие настройки, без переключателя типа пула — для комнаты и быстрой
            /// игры, где тип пула жёстко задан тем, чем эти представления симулируются.</summary>
            SettingsOnly
        }

        /// <summary>
        /// Какую часть этого компонента показать — см. <see cref="PoolSection"/>.
        /// </summary>
        [Parameter] public PoolSection Section { get; set; } = PoolSection.All;

        /// <summary>
        /// Короткая подсказка под переключателем типа пула (например, кастомный челлендж не может быть
        /// глобальным, поэтому блоки его параметров задают собственный пул вместо глобального). Пусто — не показывается.
        /// </summary>
        [Parameter] public string? IntroHint { get; set; }

        /// <summary>Конфигурация пула для редактирования (владеется родительским компонентом).</summary>
        [Parameter] public PlayerPoolConfig Config { get; set; } = new();

        /// <summary>Минимальное число игроков кастомного пула.</summary>
        [Parameter] public int MinCustomPlayers { get; set; } = 2;

        /// <summary>Максимальное число игроков кастомного пула.</summary>
        [Parameter] public int MaxCustomPlayers { get; set; } = 200;

        /// <summary>Подпись поля «По позицию рейтинга» (вторая граница диапазона мест рейтинга).</summary>
        [Parameter] public string RankToHelperText { get; set; } = "Например, места 1–100";

        /// <summary>Идёт редактирование уже сыгранной игры — состав игроков менять нельзя.</summary>
        [Parameter] public bool IsEditing { get; set; }

        /// <summary>Вызывается после любого изменения настроек пула.</summary>
        [Parameter] public EventCallback OnChanged { get; set; }

        /// <summary>
        /// Inclusive bounds passed as Min and Max to both rank numeric fields, so a rank-range
        /// field accepts only 1 through 100000.
        /// </summary>
        private const int MinRank = 1;
        private const int MaxRank = 100000;

        /// <summary>
        /// SVG markup handed to MudIconButton as its Icon on each removable player chip.
        /// </summary>
        private const string CloseIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 6.41L17.59 5 12 10.59 6.41 5 5 6.41 10.59 12 5 17.59 6.41 19 12 13.41 17.59 19 19 17.59 13.41 12z\"/>";

        /// <summary>
        /// SVG markup handed to the preview button as its StartIcon.
        /// </summary>
        private const string PreviewIcon = "<g><rect fill=\"none\" height=\"24\" width=\"24\"/><path d=\"M19,3H5C3.89,3,3,3.9,3,5v14c0,1.1,0.89,2,2,2h14c1.1,0,2-0.9,2-2V5C21,3.9,20.11,3,19,3z M19,19H5V7h14V19z M13.5,13 c0,0.83-0.67,1.5-1.5,1.5s-1.5-0.67-1.5-1.5c0-0.83,0.67-1.5,1.5-1.5S13.5,12.17,13.5,13z M12,9c-2.73,0-5.06,1.66-6,4 c0.94,2.34,3.27,4,6,4s5.06-1.66,6-4C17.06,10.66,14.73,9,12,9z M12,15.5c-1.38,0-2.5-1.12-2.5-2.5c0-1.38,1.12-2.5,2.5-2.5 c1.38,0,2.5,1.12,2.5,2.5C14.5,14.38,13.38,15.5,12,15.5z\"/></g>";

        /// <summary>Варианты типа пула в порядке показа в списке.</summary>
        private static readonly (PlayerPoolTypeChoice Choice, string Label)[] PoolTypeOptions =
        {
            (PlayerPoolTypeChoice.Elo2AllTime, "Ело 2.0 — за всё время"),
            (PlayerPoolTypeChoice.Elo2LastYear, "Ело 2.0 — за год"),
            (PlayerPoolTypeChoice.Elo2Season2026, "Ело 2.0 — сезон 2026"),
            (PlayerPoolTypeChoice.Tournament, "По турниру"),
            (PlayerPoolTypeChoice.Custom, "Свой список игроков")
        };

        /// <summary>
        /// Used as the render key of the custom-player search box. Incrementing it gives the
        /// component a new key, so Blazor discards the old instance and creates a fresh one with
        /// empty search text.
        /// </summary>
        private int customSearchKey;
        /// <summary>
        /// Plays the same role for the exclusion search box, so that box and the custom one can be
        /// reset independently.
        /// </summary>
        private int excludedSearchKey;

        /// <summary>
        /// True for All and TypeOnly, so SettingsOnly hides the pool-type select.
        /// </summary>
        private bool ShowTypeSection => Section is PoolSection.All or PoolSection.TypeOnly;

        /// <summary>
        /// True for All and SettingsOnly. When this is false, BuildRenderTree stops right after the
        /// type select.
        /// </summary>
        private bool ShowSettingsSection => Section is PoolSection.All or PoolSection.SettingsOnly;

        /// <summary>
        /// Gates both the preview button's Disabled state and the early return in OpenPreviewAsync.
        /// The custom-player bounds are passed so Config can validate the size of a custom list.
        /// </summary>
        private bool CanPreview => Config.IsValid(MinCustomPlayers, MaxCustomPlayers);

        /// <summary>
        /// Emits blocks in a fixed order: the optional hint, the type select, one settings block
        /// chosen by pool kind, then the preview and exclusions. Each helper numbers its frames
        /// from 0, so every helper call is wrapped in its own region to keep those sequence numbers
        /// from clashing with the ones used here.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // A null, empty or whitespace-only IntroHint renders nothing at all, not an empty
            // span.
            if (!string.IsNullOrWhiteSpace(IntroHint))
            {
                builder.OpenElement(0, "span");
                builder.AddAttribute(1, "class", "player-pool__hint");
                builder.AddContent(2, IntroHint);
                builder.CloseElement();
            }

            if (ShowTypeSection)
            {
                builder.OpenRegion(3);
                RenderPoolTypeSelect(builder);
                builder.CloseRegion();
            }

            // For TypeOnly only the select is shown. Returning here also skips the preview and
            // exclusion block.
            if (!ShowSettingsSection)
            {
                return;
            }

            // Exactly one settings block is rendered. A tournament pool shows the tournament
            // search, a custom pool shows its player list, and every other choice falls through to
            // the ranking settings.
            if (Config.IsTournamentPool)
            {
                builder.OpenRegion(4);
                RenderTournamentSearch(builder);
                builder.CloseRegion();
            }
            else if (Config.IsCustomPool)
            {
                builder.OpenRegion(5);
                RenderCustomPlayers(builder);
                builder.CloseRegion();
            }
            else
            {
                builder.OpenRegion(6);
                RenderRankingSettings(builder);
                builder.CloseRegion();
            }

            // The preview and exclusion tools appear only while creating a non-custom pool.
            // Editing hides them, and so does a custom list, which is already an explicit roster.
            if (!IsEditing && !Config.IsCustomPool)
            {
                builder.OpenRegion(7);
                RenderPreviewAndExclusions(builder);
                builder.CloseRegion();
            }
        }

        /// <summary>
        /// Builds a MudSelect whose value comes from Config.PoolTypeChoice. Changes go through
        /// OnPoolTypeChanged rather than two-way binding, so Config stays the single source of
        /// truth.
        /// </summary>
        private void RenderPoolTypeSelect(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudSelect<PlayerPoolTypeChoice>>(0);
            builder.AddComponentParameter(1, "Label", "Тип пула");
            builder.AddComponentParameter(2, "Value", Config.PoolTypeChoice);
            builder.AddComponentParameter(3, "ValueChanged", EventCallback.Factory.Create<PlayerPoolTypeChoice>(this, OnPoolTypeChanged));
            builder.AddComponentParameter(4, "Disabled", IsEditing);
            builder.AddComponentParameter(5, "ChildContent", (RenderFragment)(items =>
            {
                // Items appear in the order of PoolTypeOptions. Every item reuses sequence numbers
                // 6 to 9, which is the normal pattern for loop-generated frames.
                foreach ((PlayerPoolTypeChoice choice, string label) in PoolTypeOptions)
                {
                    items.OpenComponent<MudSelectItem<PlayerPoolTypeChoice>>(6);
                    items.AddComponentParameter(7, "Value", choice);
                    items.AddComponentParameter(8, "ChildContent", (RenderFragment)(content => content.AddContent(9, label)));
                    items.CloseComponent();
                }
            }));
            builder.CloseComponent();
        }

        private void RenderTournamentSearch(RenderTreeBuilder builder)
        {
            // The selected tournament arrives through TournamentChanged. OnTournamentSelected
            // stores only its Id, or null when the selection is cleared.
            builder.OpenComponent<SearchTournamentComponent>(0);
            builder.AddComponentParameter(1, "Label", "Турнир");
            builder.AddComponentParameter(2, "TournamentId", Config.TournamentId);
            builder.AddComponentParameter(3, "TournamentChanged", EventCallback.Factory.Create<MafiaTournamentDto>(this, OnTournamentSelected));
            builder.AddComponentParameter(4, "Required", true);
            builder.AddComponentParameter(5, "Variant", Variant.Text);
            builder.AddComponentParameter(6, "Disabled", IsEditing);
            builder.CloseComponent();
        }

        private void RenderCustomPlayers(RenderTreeBuilder builder)
        {
            // While editing, the add box is omitted entirely, so the existing roster can only be
            // viewed.
            if (!IsEditing)
            {
                builder.OpenComponent<SearchPlayerComponent>(0);
                builder.AddComponentParameter(1, "Label", "Добавить игрока");
                builder.AddComponentParameter(2, "Variant", Variant.Text);
                builder.AddComponentParameter(3, "Clearable", false);
                builder.AddComponentParameter(4, "PlayerChanged", EventCallback.Factory.Create<MafiaPlayerInfoDto>(this, OnCustomPlayerSelected));
                builder.AddComponentParameter(5, "HelperText", "Найдите игрока по имени и выберите — он добавится в пул.");
                // Ties this search box to customSearchKey, so an increment in
                // OnCustomPlayerSelected replaces the box and clears its text.
                builder.SetKey(customSearchKey);
                builder.CloseComponent();
            }

            // With players present, shows the chip grid plus a count hint. With none, the add
            // prompt appears only outside editing, so an empty roster in edit mode renders
            // nothing.
            if (Config.CustomPlayers.Count > 0)
            {
                builder.OpenElement(6, "div");
                builder.AddAttribute(7, "class", "player-pool__grid");
                foreach (MafiaPlayerInfoDto player in Config.CustomPlayers)
                {
                    builder.OpenRegion(8);
                    // Chips get a remove button only outside editing. Clicking it calls
                    // RemoveCustomPlayer with that chip's PlayerId.
                    RenderPlayerChip(builder, player, !IsEditing, RemoveCustomPlayer);
                    builder.CloseRegion();
                }
                builder.CloseElement();

                builder.OpenElement(9, "span");
                builder.AddAttribute(10, "class", "player-pool__hint");
                // For example, with 5 players and default bounds the hint reports 5 against a
                // minimum of 2 and a maximum of 200.
                builder.AddContent(11, $"Игроков в пуле: {Config.CustomPlayers.Count} (минимум {MinCustomPlayers}, максимум {MaxCustomPlayers}).");
                builder.CloseElement();
            }
            else if (!IsEditing)
            {
                builder.OpenElement(12, "span");
                builder.AddAttribute(13, "class", "player-pool__hint");
                builder.AddContent(14, $"Добавьте минимум {MinCustomPlayers} игроков в пул.");
                builder.CloseElement();
            }
        }

        /// <summary>
        /// Renders the settings used by ranking-based pools: the global-region switch, the optional
        /// region multi-select, the rank range, and the inactive-players switch.
        /// </summary>
        private void RenderRankingSettings(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudSwitch<bool>>(0);
            builder.AddComponentParameter(1, "Value", Config.IsGlobalRegion);
            builder.AddComponentParameter(2, "ValueChanged", EventCallback.Factory.Create<bool>(this, OnGlobalRegionChanged));
            builder.AddComponentParameter(3, "Color", Color.Primary);
            builder.AddComponentParameter(4, "Label", "Глобальный регион");
            builder.AddComponentParameter(5, "Disabled", IsEditing);
            builder.CloseComponent();

            // The region multi-select exists only when the global region is off. Switching global
            // back on hides it, but this component does not clear SelectedRegions.
            if (!Config.IsGlobalRegion)
            {
                builder.OpenComponent<MudSelect<Regions>>(6);
                builder.AddComponentParameter(7, "Label", "Регионы");
                builder.AddComponentParameter(8, "MultiSelection", true);
                // The cast selects the IEnumerable<Regions> parameter type that the select
                // expects.
                builder.AddComponentParameter(9, "SelectedValues", (IEnumerable<Regions>)Config.SelectedRegions);
                builder.AddComponentParameter(10, "SelectedValuesChanged", EventCallback.Factory.Create<IEnumerable<Regions>>(this, OnSelectedRegionsChanged));
                // Joins the display texts of the selected items with commas for the closed select,
                // for example "Европа, Азия".
                builder.AddComponentParameter(11, "MultiSelectionTextFunc", new Func<List<string>, string>(items => string.Join(", ", items)));
                builder.AddComponentParameter(12, "Disabled", IsEditing);
                builder.AddComponentParameter(13, "HelperText", "Можно выбрать несколько регионов — пул соберётся из их объединения.");
                builder.AddComponentParameter(14, "ChildContent", (RenderFragment)(items =>
                {
                    // Options come from PlayerPoolConfig.RegionOptions. Their labels come from
                    // GetRegionLabel, which falls back to the enum name for any region without a
                    // case.
                    foreach (Regions region in PlayerPoolConfig.RegionOptions)
                    {
                        items.OpenComponent<MudSelectItem<Regions>>(15);
                        items.AddComponentParameter(16, "Value", region);
                        items.AddComponentParameter(17, "ChildContent", (RenderFragment)(content => content.AddContent(18, GetRegionLabel(region))));
                        items.CloseComponent();
                    }
                }));
                builder.CloseComponent();
            }

            // The two rank fields sit in a row. Each field clamps its input to MinRank..MaxRank
            // and writes back through its own handler.
            builder.OpenComponent<MudStack>(19);
            builder.AddComponentParameter(20, "Row", true);
            builder.AddComponentParameter(21, "Spacing", 2);
            builder.AddComponentParameter(22, "ChildContent", (RenderFragment)(stack =>
            {
                stack.OpenComponent<MudNumericField<int>>(23);
                stack.AddComponentParameter(24, "Label", "С позиции рейтинга");
                stack.AddComponentParameter(25, "Value", Config.PoolRankFrom);
                stack.AddComponentParameter(26, "ValueChanged", EventCallback.Factory.Create<int>(this, OnRankFromChanged));
                stack.AddComponentParameter(27, "Min", MinRank);
                stack.AddComponentParameter(28, "Max", MaxRank);
                stack.AddComponentParameter(29, "Disabled", IsEditing);
                stack.AddComponentParameter(30, "HelperText", "Топ рейтинга = 1");
                stack.CloseComponent();

                stack.OpenComponent<MudNumericField<int>>(31);
                stack.AddComponentParameter(32, "Label", "По позицию рейтинга");
                stack.AddComponentParameter(33, "Value", Config.PoolRankTo);
                stack.AddComponentParameter(34, "ValueChanged", EventCallback.Factory.Create<int>(this, OnRankToChanged));
                stack.AddComponentParameter(35, "Min", MinRank);
                stack.AddComponentParameter(36, "Max", MaxRank);
                stack.AddComponentParameter(37, "Disabled", IsEditing);
                // The helper text under the upper bound is a parameter, so each host can describe
                // its own example range.
                stack.AddComponentParameter(38, "HelperText", RankToHelperText);
                stack.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<MudSwitch<bool>>(39);
            builder.AddComponentParameter(40, "Value", Config.ShowInactivePlayers);
            builder.AddComponentParameter(41, "ValueChanged", EventCallback.Factory.Create<bool>(this, OnShowInactiveChanged));
            builder.AddComponentParameter(42, "Color", Color.Primary);
            builder.AddComponentParameter(43, "Label", "Показывать неактивных игроков");
            builder.AddComponentParameter(44, "Disabled", IsEditing);
            builder.CloseComponent();
        }

        /// <summary>
        /// Rendered only when not editing and the pool is not custom. That is why every excluded
        /// chip below is always removable.
        /// </summary>
        private void RenderPreviewAndExclusions(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudButton>(0);
            builder.AddComponentParameter(1, "Variant", Variant.Outlined);
            builder.AddComponentParameter(2, "Color", Color.Primary);
            builder.AddComponentParameter(3, "StartIcon", PreviewIcon);
            // The button stays disabled until Config.IsValid passes. OpenPreviewAsync repeats the
            // same check in case it is reached another way.
            builder.AddComponentParameter(4, "Disabled", !CanPreview);
            builder.AddComponentParameter(5, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OpenPreviewAsync));
            builder.AddComponentParameter(6, "ChildContent", (RenderFragment)(content => content.AddContent(7, "Предпросмотр пула")));
            builder.CloseComponent();

            // Static explanatory markup. It is added as raw markup because it holds no dynamic
            // values.
            builder.AddMarkupContent(8, "<span class=\"player-pool__hint\">Исключить конкретных игроков из пула (необязательно) — они будут пропущены при его составлении. В предпросмотре можно исключать и возвращать игроков прямо из состава.</span>");

            builder.OpenComponent<SearchPlayerComponent>(9);
            builder.AddComponentParameter(10, "Label", "Исключить игрока");
            builder.AddComponentParameter(11, "Variant", Variant.Text);
            builder.AddComponentParameter(12, "Clearable", false);
            builder.AddComponentParameter(13, "PlayerChanged", EventCallback.Factory.Create<MafiaPlayerInfoDto>(this, OnExcludedPlayerSelected));
            builder.AddComponentParameter(14, "HelperText", "Найдите игрока по имени и выберите — он будет исключён из пула.");
            // Uses a key separate from the custom search, so adding an exclusion resets only this
            // box.
            builder.SetKey(excludedSearchKey);
            builder.CloseComponent();

            // The grid and the count are shown only when at least one player is excluded.
            if (Config.ExcludedPlayers.Count > 0)
            {
                builder.OpenElement(15, "div");
                builder.AddAttribute(16, "class", "player-pool__grid");
                foreach (MafiaPlayerInfoDto player in Config.ExcludedPlayers)
                {
                    builder.OpenRegion(17);
                    // Each excluded chip removes its player through RemoveExcludedPlayer by
                    // PlayerId.
                    RenderPlayerChip(builder, player, true, RemoveExcludedPlayer);
                    builder.CloseRegion();
                }
                builder.CloseElement();

                builder.OpenElement(18, "span");
                builder.AddAttribute(19, "class", "player-pool__hint");
                builder.AddContent(20, $"Исключено игроков: {Config.ExcludedPlayers.Count}.");
                builder.CloseElement();
            }
        }

        /// <summary>Карточка игрока в сетке пула, с кнопкой удаления, если она разрешена.</summary>
        private void RenderPlayerChip(RenderTreeBuilder builder, MafiaPlayerInfoDto player, bool removable, Func<int, Task> onRemove)
        {
            // Wraps the optional remove button and the avatar in one chip element styled by the
            // player-pool__chip class.
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "player-pool__chip");
            if (removable)
            {
                builder.OpenComponent<MudIconButton>(2);
                builder.AddComponentParameter(3, "Icon", CloseIcon);
                builder.AddComponentParameter(4, "Size", Size.Small);
                builder.AddComponentParameter(5, "Color", Color.Default);
                builder.AddComponentParameter(6, "Class", "player-pool__remove");
                // The lambda captures this chip's player, so each button passes its own PlayerId
                // to onRemove, which is one of the two Remove methods.
                builder.AddComponentParameter(7, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, new Func<Task>(() => onRemove(player.PlayerId))));
                builder.CloseComponent();
            }
            builder.OpenComponent<PlayerAvatarComponent>(8);
            builder.AddComponentParameter(9, "OpponentPlayer", player);
            builder.AddComponentParameter(10, "Size", Size.Medium);
            builder.AddComponentParameter(11, "ShowPlayerName", true);
            builder.AddComponentParameter(12, "OnClick", new Action(() => { }));
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// Builds a preview query from the current Config, opens PoolPreviewDialog with it, waits
        /// until the dialog closes, then notifies the parent.
        /// </summary>
        private async Task OpenPreviewAsync()
        {
            if (!CanPreview)
            {
                return;
            }
            // TournamentId is sent only for a tournament pool, so a stale id left from an earlier
            // tournament choice is not included. The other fields are copied as Config exposes
            // them.
            GetPoolPreviewQuery query = new GetPoolPreviewQuery
            {
                PoolType = Config.PoolType,
                PoolEloType = Config.EloType,
                PoolRegions = Config.RegionsForCommand,
                PoolRankFrom = Config.PoolRankFrom,
                PoolRankTo = Config.PoolRankTo,
                ShowInactivePlayers = Config.ShowInactivePlayers,
                TournamentId = Config.IsTournamentPool ? Config.TournamentId : null,
                CustomPlayerIds = Config.CustomPlayerIds
            };
            // The dialog receives the ExcludedPlayers list object itself, and MaxCustomPlayers
            // caps the exclusions there as well.
            DialogParameters dialogParameters = new DialogParameters
            {
                { "Query", query },
                { "ExcludedPlayers", Config.ExcludedPlayers },
                { "MaxExcluded", MaxCustomPlayers }
            };
            DialogOptions options = new DialogOptions { FullWidth = true, MaxWidth = MaxWidth.Medium, CloseButton = true };

            // DialogService comes from the base component. Awaiting Result blocks until the dialog
            // closes, whatever way it is closed, so the notification below always follows the
            // close.
            IDialogReference dialog = await DialogService.ShowAsync<PoolPreviewDialog>("Предпросмотр пула", dialogParameters, options);
            await dialog.Result;

            // в предпросмотре могли поменяться исключённые игроки
            await NotifyChanged();
        }

        /// <summary>
        /// Every On…Changed handler below writes one Config property and then notifies the parent.
        /// No validation happens here; validity is judged later through Config.IsValid.
        /// </summary>
        private Task OnPoolTypeChanged(PlayerPoolTypeChoice value)
        {
            Config.PoolTypeChoice = value;
            return NotifyChanged();
        }

        private Task OnGlobalRegionChanged(bool value)
        {
            Config.IsGlobalRegion = value;
            return NotifyChanged();
        }

        private Task OnSelectedRegionsChanged(IEnumerable<Regions> value)
        {
            // Copies the selection into a new list instead of keeping the enumerable that the
            // select passed in.
            Config.SelectedRegions = value.ToList();
            return NotifyChanged();
        }

        private Task OnRankFromChanged(int value)
        {
            Config.PoolRankFrom = value;
            return NotifyChanged();
        }

        private Task OnRankToChanged(int value)
        {
            Config.PoolRankTo = value;
            return NotifyChanged();
        }

        private Task OnShowInactiveChanged(bool value)
        {
            Config.ShowInactivePlayers = value;
            return NotifyChanged();
        }

        private Task OnTournamentSelected(MafiaTournamentDto? tournament)
        {
            // A cleared selection passes null, which resets TournamentId to null.
            Config.TournamentId = tournament?.Id;
            return NotifyChanged();
        }

        private Task OnCustomPlayerSelected(MafiaPlayerInfoDto? player)
        {
            // Ignores a null selection, a non-positive PlayerId, and a player already in the list.
            // None of these shows feedback or raises OnChanged.
            if (player == null || player.PlayerId <= 0 || Config.CustomPlayers.Any(existing => existing.PlayerId == player.PlayerId))
            {
                return Task.CompletedTask;
            }
            // The cap check happens before adding. With the default maximum of 200 and 200 players
            // already listed, the 201st is refused with a warning snackbar, and the search box
            // keeps its text.
            if (Config.CustomPlayers.Count >= MaxCustomPlayers)
            {
                Snackbar.Add($"В пуле не может быть больше {MaxCustomPlayers} игроков.", Severity.Warning);
                return Task.CompletedTask;
            }
            Config.CustomPlayers.Add(player);
            customSearchKey++; // сбрасывает текст поиска, чтобы сразу искать следующего игрока
            return NotifyChanged();
        }

        private Task RemoveCustomPlayer(int playerId)
        {
            // Removes every entry with this PlayerId. The add path blocks duplicates, so normally
            // only one entry matches.
            Config.CustomPlayers.RemoveAll(player => player.PlayerId == playerId);
            return NotifyChanged();
        }

        private Task OnExcludedPlayerSelected(MafiaPlayerInfoDto? player)
        {
            // Uses the same silent ignore rules as custom players: null, a non-positive id, or a
            // player already excluded.
            if (player == null || player.PlayerId <= 0 || Config.ExcludedPlayers.Any(existing => existing.PlayerId == player.PlayerId))
            {
                return Task.CompletedTask;
            }
            // Exclusions share MaxCustomPlayers as their upper limit, the same cap the preview
            // dialog receives as MaxExcluded.
            if (Config.ExcludedPlayers.Count >= MaxCustomPlayers)
            {
                Snackbar.Add($"Нельзя исключить больше {MaxCustomPlayers} игроков.", Severity.Warning);
                return Task.CompletedTask;
            }
            Config.ExcludedPlayers.Add(player);
            excludedSearchKey++; // сбрасывает текст поиска, чтобы сразу исключать следующего игрока
            return NotifyChanged();
        }

        private Task RemoveExcludedPlayer(int playerId)
        {
            Config.ExcludedPlayers.RemoveAll(player => player.PlayerId == playerId);
            return NotifyChanged();
        }

        /// <summary>
        /// Every mutation path ends here. When no parent handler is bound, the edit still lands in
        /// Config, but nothing is raised.
        /// </summary>
        private async Task NotifyChanged()
        {
            if (OnChanged.HasDelegate)
            {
                await OnChanged.InvokeAsync();
            }
        }

        /// <summary>Подпись региона в списке — те же, что и в рейтинге.</summary>
        private static string GetRegionLabel(Regions region) => region switch
        {
            Regions.Europe => "Европа",
            Regions.Israel => "Израиль",
            Regions.Ukraine => "Украина",
            Regions.America => "Америка",
            Regions.Asia => "Азия",
            Regions.Online => "Онлайн",
            Regions.Offline => "Оффлайн",
            Regions.Caucasus => "Кавказ",
            _ => region.ToString()
        };
    }
}
