/*
 * Renders a tier-list board of player chips in one row per tier plus a tray for unplaced players.
 * Browser-side drag-and-drop reports moves through a JS-invokable callback, and the board
 * autosaves the resulting placements. OnParametersSet builds one ordered item list from the
 * Players and Placements parameters, and rendering filters that list per zone. Moves share a
 * debounce counter and a chained save task, so only the latest timer queues a save and each save
 * waits for the one before it. A failed save marks changes pending again and schedules a retry,
 * and FlushAsync queues a save immediately.
 */
namespace CalnoLix.WebUI.Components.TierList
{
    using CalnoLix.Models.Commands;
    using CalnoLix.Models.DTOs.Pairwise;
    using CalnoLix.Models.DTOs.TierList;
    using CalnoLix.WebUI.Services.Interfaces;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Rendering;
    using Microsoft.AspNetCore.Components.Web;
    using Microsoft.JSInterop;
    using MudBlazor;

    public class TierListBoard : BaseViewComponent, IDisposable
    {
        /// <summary>
        /// Zone key for unplaced items; it is written as the tray's data-zone value and compared
        /// with the zone string received on drop.
        /// </summary>
        private const string TrayZone = "tray";
        private const int AutoSaveDebounceMs = 800;
        private const int AutoSaveRetryMs = 3000;
        private const string TrayIcon = """<g><rect fill="none" height="24" width="24"/></g><g><path d="M20,2H4C3,2,2,2.9,2,4v3.01C2,7.73,2.43,8.35,3,8.7V20c0,1.1,1.1,2,2,2h14c0.9,0,2-0.9,2-2V8.7c0.57-0.35,1-0.97,1-1.69V4 C22,2.9,21,2,20,2z M15,14H9v-2h6V14z M20,7H4V4h16V7z"/></g>""";
        private const string RatingIcon = """<rect fill="none" height="24" width="24"/><g><path d="M7.5,21H2V9h5.5V21z M14.75,3h-5.5v18h5.5V3z M22,11h-5.5v10H22V11z"/></g>""";
        /// <summary>
        /// Fallback label colours for tiers without ColorHex, indexed by tier order modulo the
        /// palette length.
        /// </summary>
        private static readonly string[] DefaultPalette = new[]
        {
            "#ff7f7f", "#ffb27f", "#ffd97f", "#ffff7f", "#bfff7f", "#7fe08a", "#7fd4ff", "#b39dff",
        };

        /// <summary>
        /// Pending covers the time after a move until the save starts, and also a success while
        /// newer moves still wait; Error stays until the scheduled retry starts saving again.
        /// </summary>
        private enum SaveStatus
        {
            Idle,
            Pending,
            Saving,
            Saved,
            Error,
        }

        /// <summary>
        /// Mutable view model for one chip; a null TierOrder means the player sits in the tray.
        /// </summary>
        private class TierListBoardItem
        {
            public PairwisePlayerCardDto Player { get; set; } = new PairwisePlayerCardDto();

            public int? TierOrder { get; set; }

            /// <summary>
            /// Used only for the initial sort in OnParametersSet; after that the order of the items
            /// list is what counts, and this value is not updated on drops.
            /// </summary>
            public int Position { get; set; }

            /// <summary>
            /// Tier order 2 gives "2", the same text written as that row's data-zone, so rendering
            /// and drops use one key per zone.
            /// </summary>
            public string Zone => this.TierOrder?.ToString() ?? TrayZone;
        }

        /// <summary>
        /// Created on first render and handed to the browser script so it can call OnItemDropped;
        /// released in Dispose.
        /// </summary>
        private DotNetObjectReference<TierListBoard>? selfRef;
        /// <summary>
        /// The list instances items was last built from; a rebuild happens only when the parent
        /// passes a different instance.
        /// </summary>
        private List<PairwisePlayerCardDto>? builtFromPlayers;
        private List<TierListPlacementDto>? builtFromPlacements;
        private List<TierListBoardItem> items = new();
        private SaveStatus status = SaveStatus.Idle;
        private bool pendingChanges;
        private string? lastError;
        /// <summary>
        /// Every timer, flush and rebuild increments this; a delayed task continues only if the
        /// value still equals the one it took, so only the newest timer survives.
        /// </summary>
        private int debounceToken;
        /// <summary>
        /// Tail of the save sequence; each new save awaits it, so at most one request runs at a
        /// time and requests run in queue order.
        /// </summary>
        private Task saveChain = Task.CompletedTask;
        private bool disposed;

        [Parameter]
        public int PollId { get; set; }

        [Parameter]
        public List<TierListTierDto> Tiers { get; set; } = new();

        [Parameter]
        public List<PairwisePlayerCardDto> Players { get; set; } = new();

        [Parameter]
        public List<TierListPlacementDto> Placements { get; set; } = new();

        [Parameter]
        public string? CurrentUserEmail { get; set; }

        [Parameter]
        public bool CanSave { get; set; }

        [Parameter]
        public EventCallback OnShowRating { get; set; }

        [Parameter]
        public EventCallback OnSaved { get; set; }

        [Inject]
        private IBrowserCommandHandler<SaveTierListPlacementsCommand, bool> SavePlacementsHandler { get; set; } = null!;

        /// <summary>
        /// Pending and Saving share the "saving" CSS modifier.
        /// </summary>
        private string StatusModifier => this.status switch
        {
            SaveStatus.Pending or SaveStatus.Saving => "saving",
            SaveStatus.Saved => "saved",
            SaveStatus.Error => "error",
            _ => "idle",
        };

        private string StatusIcon => this.status switch
        {
            SaveStatus.Saved => """<path d="M0 0h24v24H0z" fill="none"/><path d="M19.35 10.04C18.67 6.59 15.64 4 12 4 9.11 4 6.6 5.64 5.35 8.04 2.34 8.36 0 10.91 0 14c0 3.31 2.69 6 6 6h13c2.76 0 5-2.24 5-5 0-2.64-2.05-4.78-4.65-4.96zM10 17l-3.5-3.5 1.41-1.41L10 14.17 15.18 9l1.41 1.41L10 17z"/>""",
            SaveStatus.Error => """<path d="M0 0h24v24H0z" fill="none"/><path d="M19.35 10.04C18.67 6.59 15.64 4 12 4c-1.48 0-2.850.43-4.01 1.17l1.46 1.46C10.21 6.23 11.08 6 12 6c3.04 0 5.5 2.46 5.5 5.5v.5H19c1.66 0 3 1.34 3 3 0 1.13-.64 2.11-1.56 2.62l1.45 1.45C23.16 18.16 24 16.68 24 15c0-2.64-2.05-4.78-4.65-4.96zM3 5.27l2.75 2.74C2.56 8.15 0 10.77 0 14c0 3.31 2.69 6 6 6h11.73l2 2L21 20.73 4.27 4 3 5.27zM7.73 10l8 8H6c-2.21 0-4-1.790-4-4s1.79-4 4-4h1.73z"/>""".Replace("2.850.43", "2.85.43").Replace("1.790-4", "1.79-4"),
            _ => """<path d="M0 0h24v24H0z" fill="none"/><path d="M19.35 10.04C18.67 6.59 15.64 4 12 4 9.11 4 6.6 5.64 5.35 8.04 2.34 8.36 0 10.91 0 14c0 3.31 2.69 6 6 6h13c2.76 0 5-2.24 5-5 0-2.64-2.05-4.78-4.65-4.96zM19 18H6c-2.21 0-4-1.79-4-4s1.79-4 4-4h.71C7.37 7.69 9.48 6 12 6c3.04 0 5.5 2.46 5.5 5.5v.5H19c1.66 0 3 1.34 3 3s-1.34 3-3 3z"/>""",
        };

        private string StatusText => this.status switch
        {
            SaveStatus.Pending or SaveStatus.Saving => "Сохранение…",
            SaveStatus.Saved => "Сохранено",
            SaveStatus.Error => "Не удалось сохранить — повторим",
            _ => "Изменения сохраняются автоматически",
        };

        /// <summary>
        /// The tooltip carries the last error text only in the Error state.
        /// </summary>
        private string? StatusTooltip => this.status == SaveStatus.Error ? this.lastError : null;

        /// <summary>
        /// Sequence numbers are fixed per source position as the render-tree diff requires, so loop
        /// bodies reuse the same numbers on each pass and chip fragments use their own range from
        /// 100.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "tierlist-board-root");

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "tierlist-board");

            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "tierlist-board__tiers");
            // Rows follow the order of Tiers, and each row's zone element gets data-zone equal to
            // its TierOrder.
            foreach (var tier in this.Tiers)
            {
                builder.OpenElement(6, "div");
                builder.AddAttribute(7, "class", "tierlist-row");

                builder.OpenElement(8, "div");
                builder.AddAttribute(9, "class", "tierlist-row__label");
                builder.AddAttribute(10, "style", $"background: {this.TierColor(tier)};");
                builder.OpenElement(11, "span");
                builder.AddContent(12, tier.Label);
                builder.CloseElement();
                builder.CloseElement();

                builder.OpenElement(13, "div");
                builder.AddAttribute(14, "class", "tierlist-row__zone");
                builder.AddAttribute(15, "data-zone", tier.TierOrder);
                // Filtering keeps the order of items, so chip order inside a row follows the list
                // order changed by drops.
                foreach (var item in this.ItemsInZone(tier.TierOrder.ToString()))
                {
                    builder.AddContent(16, this.Chip(item));
                }

                builder.CloseElement();
                builder.CloseElement();
            }

            builder.CloseElement();

            builder.OpenElement(17, "div");
            builder.AddAttribute(18, "class", "tierlist-tray");

            builder.OpenElement(19, "div");
            builder.AddAttribute(20, "class", "tierlist-tray__title");
            builder.OpenComponent<MudIcon>(21);
            builder.AddComponentParameter(22, "Icon", TrayIcon);
            builder.AddComponentParameter(23, "Size", Size.Small);
            builder.CloseComponent();
            builder.AddMarkupContent(24, "<span>Не распределены</span>");
            builder.CloseElement();

            builder.OpenElement(25, "div");
            builder.AddAttribute(26, "class", "tierlist-tray__zone");
            builder.AddAttribute(27, "data-zone", TrayZone);
            foreach (var item in this.ItemsInZone(TrayZone))
            {
                builder.AddContent(28, this.Chip(item));
            }

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // The actions bar appears only when there is a save status to show or a rating handler
            // to call.
            if (this.CanSave || this.OnShowRating.HasDelegate)
            {
                builder.OpenElement(29, "div");
                builder.AddAttribute(30, "class", "tierlist-board__actions");

                if (this.CanSave)
                {
                    builder.OpenElement(31, "span");
                    builder.AddAttribute(32, "class", $"tierlist-board__autosave tierlist-board__autosave--{this.StatusModifier}");
                    builder.AddAttribute(33, "title", this.StatusTooltip);
                    // A spinner replaces the status icon while a save is waiting or running.
                    if (this.status is SaveStatus.Pending or SaveStatus.Saving)
                    {
                        builder.OpenComponent<MudProgressCircular>(34);
                        builder.AddComponentParameter(35, "Color", Color.Inherit);
                        builder.AddComponentParameter(36, "Size", Size.Small);
                        builder.AddComponentParameter(37, "Indeterminate", true);
                        builder.CloseComponent();
                    }
                    else
                    {
                        builder.OpenComponent<MudIcon>(38);
                        builder.AddComponentParameter(39, "Icon", this.StatusIcon);
                        builder.AddComponentParameter(40, "Size", Size.Small);
                        builder.CloseComponent();
                    }

                    builder.OpenElement(41, "span");
                    builder.AddContent(42, this.StatusText);
                    builder.CloseElement();
                    builder.CloseElement();
                }

                if (this.OnShowRating.HasDelegate)
                {
                    builder.OpenComponent<MudButton>(43);
                    builder.AddComponentParameter(44, "Variant", Variant.Outlined);
                    builder.AddComponentParameter(45, "Color", Color.Primary);
                    builder.AddComponentParameter(46, "StartIcon", RatingIcon);
                    builder.AddComponentParameter(
                        47,
                        "OnClick",
                        EventCallback.Factory.Create<MouseEventArgs>(this, () => this.OnShowRating.InvokeAsync()));
                    builder.AddComponentParameter(
                        48,
                        "ChildContent",
                        (RenderFragment)(content => content.AddContent(49, "Рейтинг")));
                    builder.CloseComponent();
                }

                builder.CloseElement();
            }

            builder.CloseElement();
        }

        /// <summary>
        /// When both list references are unchanged, for example on a parent rerender with the same
        /// lists, local moves are kept instead of being overwritten by a rebuild.
        /// </summary>
        protected override void OnParametersSet()
        {
            if (ReferenceEquals(this.builtFromPlayers, this.Players)
                && ReferenceEquals(this.builtFromPlacements, this.Placements))
            {
                return;
            }

            this.builtFromPlayers = this.Players;
            this.builtFromPlacements = this.Placements;

            // A placement whose tier order is not among Tiers puts the player in the tray rather
            // than in a row that is not rendered.
            var validOrders = this.Tiers.Select(tier => tier.TierOrder).ToHashSet();
            // If a player has several placements, the first one wins; placements for players not
            // in Players are ignored.
            var placementByPlayer = this.Placements
                .GroupBy(placement => placement.PlayerId)
                .ToDictionary(group => group.Key, group => group.First());

            // Players without a placement get int.MaxValue and sort after placed ones; OrderBy is
            // stable, so ties keep the order of Players.
            this.items = this.Players
                .Select(player =>
                {
                    placementByPlayer.TryGetValue(player.PlayerId, out var placement);
                    int? tierOrder = placement?.TierOrder;
                    if (tierOrder.HasValue && !validOrders.Contains(tierOrder.Value))
                    {
                        tierOrder = null;
                    }

                    return new TierListBoardItem
                    {
                        Player = player,
                        TierOrder = tierOrder,
                        Position = placement?.Position ?? int.MaxValue,
                    };
                })
                .OrderBy(item => item.Position)
                .ToList();

            // Загрузка с сервера = «всё сохранено». Незавершённое автосохранение
            // не отменяется, если оно уже в полёте.
            this.pendingChanges = false;
            this.status = SaveStatus.Idle;
            // Stops any waiting debounce or retry timer from queueing a save of the state that was
            // just replaced.
            this.debounceToken++;
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                // The reference is created once, after the markup exists, and kept until Dispose.
                this.selfRef = DotNetObjectReference.Create(this);
                await this.JsRuntime.InvokeVoidAsync("tierListDrag.init", this.selfRef);
            }
        }

        private IEnumerable<TierListBoardItem> ItemsInZone(string zone)
        {
            return this.items.Where(item => item.Zone == zone);
        }

        /// <summary>
        /// SetKey on PlayerId lets the diff move an existing chip element when the list is
        /// reordered rather than rebuild it; data-player exposes the same id on the element.
        /// </summary>
        private RenderFragment Chip(TierListBoardItem item) => builder =>
        {
            builder.OpenElement(100, "div");
            builder.AddAttribute(101, "class", "tierlist-chip");
            builder.AddAttribute(102, "title", item.Player.Name);
            builder.AddAttribute(103, "data-player", item.Player.PlayerId);
            builder.SetKey(item.Player.PlayerId);

            builder.OpenElement(104, "div");
            builder.AddAttribute(105, "class", "tierlist-chip__avatar");
            // Shows the avatar image when a URL is present, otherwise the first letter of the
            // name.
            if (!string.IsNullOrWhiteSpace(item.Player.AvatarUrl))
            {
                builder.OpenElement(106, "img");
                builder.AddAttribute(107, "src", item.Player.AvatarUrl);
                builder.AddAttribute(108, "alt", item.Player.Name);
                builder.AddAttribute(109, "loading", "lazy");
                builder.AddAttribute(110, "draggable", "false");
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(111, "span");
                builder.AddAttribute(112, "class", "tierlist-chip__initial");
                builder.AddContent(113, Initial(item.Player.Name));
                builder.CloseElement();
            }

            builder.CloseElement();

            builder.OpenElement(114, "div");
            builder.AddAttribute(115, "class", "tierlist-chip__name");
            builder.AddContent(116, string.IsNullOrWhiteSpace(item.Player.Name) ? "—" : item.Player.Name);
            builder.CloseElement();

            builder.CloseElement();
        };

        /// <summary>
        /// Receives the dragged player id, the target zone string and optionally the id of the chip
        /// to insert before. Example: items [A, B, C], C dropped before A into zone "1": C is
        /// removed, gets TierOrder 1, and is inserted at A's index 0, giving [C, A, B].
        /// </summary>
        [JSInvokable]
        public void OnItemDropped(int sourceId, string zone, int? beforeId)
        {
            var source = this.items.FirstOrDefault(item => item.Player.PlayerId == sourceId);
            // An unknown player id is ignored.
            if (source == null)
            {
                return;
            }

            var before = beforeId.HasValue
                ? this.items.FirstOrDefault(item => item.Player.PlayerId == beforeId.Value)
                : null;

            // Dropping a chip before itself changes nothing.
            if (ReferenceEquals(before, source))
            {
                return;
            }

            // An empty zone or the tray key means no tier; any other value is read as a tier
            // order.
            int? targetTier = !string.IsNullOrEmpty(zone) && zone != TrayZone
                ? int.Parse(zone)
                : null;

            // Removing first means the index of the before item is taken from the list without the
            // source.
            this.items.Remove(source);
            source.TierOrder = targetTier;

            if (before != null)
            {
                var index = this.items.IndexOf(before);
                this.items.Insert(index < 0 ? this.items.Count : index, source);
            }
            else
            {
                // Without a before item the chip goes to the end of the whole list, which makes it
                // last within its zone.
                this.items.Add(source);
            }

            // When saving is not allowed, moves only change the local view.
            if (this.CanSave)
            {
                this.pendingChanges = true;
                this.status = SaveStatus.Pending;
                _ = this.ScheduleAutoSaveAsync();
            }

            // This method is called from script rather than through a Blazor event handler, so a
            // rerender has to be requested explicitly.
            this.StateHasChanged();
        }

        /// <summary>
        /// Debounce example: drops at 0 ms and 500 ms take tokens n+1 and n+2; the first wakes at
        /// 800 ms, sees a newer token and quits, the second queues a save at 1300 ms.
        /// </summary>
        private async Task ScheduleAutoSaveAsync()
        {
            var token = ++this.debounceToken;
            await Task.Delay(AutoSaveDebounceMs);
            if (token != this.debounceToken || this.disposed)
            {
                return;
            }

            await this.QueueSaveAsync();
        }

        private Task QueueSaveAsync()
        {
            if (!this.CanSave)
            {
                return Task.CompletedTask;
            }

            this.saveChain = this.ChainSaveAsync(this.saveChain);
            return this.saveChain;
        }

        /// <summary>
        /// Errors from the previous save are swallowed so one failure does not break the chain.
        /// pendingChanges is checked after the wait, so if several saves were queued, later ones
        /// return when nothing changed since the last send.
        /// </summary>
        private async Task ChainSaveAsync(Task previous)
        {
            try
            {
                await previous;
            }
            catch
            {
            }

            if (this.disposed || !this.pendingChanges)
            {
                return;
            }

            await this.SendSaveAsync();
        }

        private async Task SendSaveAsync()
        {
            // Cleared before the request, so a drop during the request sets it again and is
            // noticed when the request ends.
            this.pendingChanges = false;
            this.status = SaveStatus.Saving;
            this.SafeStateHasChanged();

            var saved = false;
            try
            {
                // Positions count from zero within each zone; the tray uses int.MinValue as its
                // key. Example: [A tier 1, B tray, C tier 1] gives A 0, B 0, C 1.
                var position = new Dictionary<int, int>();
                var placements = new List<TierListPlacementInput>();
                foreach (var item in this.items)
                {
                    var key = item.TierOrder ?? int.MinValue;
                    position.TryGetValue(key, out var pos);
                    placements.Add(new TierListPlacementInput
                    {
                        PlayerId = item.Player.PlayerId,
                        TierOrder = item.TierOrder,
                        Position = pos,
                    });
                    position[key] = pos + 1;
                }

                var command = new SaveTierListPlacementsCommand
                {
                    PollId = this.PollId,
                    Placements = placements,
                    CurrentUserEmail = this.CurrentUserEmail,
                };
                saved = await this.SavePlacementsHandler.Handle(command);
                // A false result from the handler is treated as a rejection with a fixed message,
                // without an exception.
                this.lastError = saved ? null : "Сервер отклонил сохранение.";
            }
            catch (Exception error)
            {
                saved = false;
                this.lastError = error.Message;
                Console.Error.WriteLine($"[TierListBoard] Не удалось сохранить расстановку тирлиста {this.PollId}: {error}");
            }

            if (saved)
            {
                // If a move came in during the request, its own debounce timer queues the next
                // save, so the status stays Pending.
                this.status = this.pendingChanges ? SaveStatus.Pending : SaveStatus.Saved;
                // OnSaved is raised after each successful save.
                await this.OnSaved.InvokeAsync();
            }
            else
            {
                // Restoring pendingChanges gives the retry something to send; the retry takes a
                // new token, so a later move supersedes it.
                this.pendingChanges = true;
                this.status = SaveStatus.Error;
                _ = this.ScheduleRetryAsync();
            }

            this.SafeStateHasChanged();
        }

        private async Task ScheduleRetryAsync()
        {
            var token = ++this.debounceToken;
            await Task.Delay(AutoSaveRetryMs);
            if (token != this.debounceToken || this.disposed)
            {
                return;
            }

            await this.QueueSaveAsync();
        }

        /// <summary>
        /// Немедленно сохраняет несохранённую расстановку, не дожидаясь автосохранения.
        /// </summary>
        public async Task FlushAsync()
        {
            // Cancels any waiting timer and then queues a save; if nothing is pending, the queued
            // step returns without sending. The returned task completes after this save and any
            // earlier queued ones.
            this.debounceToken++;
            await this.QueueSaveAsync();
        }

        /// <summary>
        /// Save continuations can finish after Dispose, so rerenders are skipped once disposed.
        /// </summary>
        private void SafeStateHasChanged()
        {
            if (!this.disposed)
            {
                this.StateHasChanged();
            }
        }

        private string TierColor(TierListTierDto tier)
        {
            if (!string.IsNullOrWhiteSpace(tier.ColorHex))
            {
                return tier.ColorHex;
            }

            // Math.Abs lets negative orders pick a colour too; for example tier order -3 picks
            // index 3.
            return DefaultPalette[Math.Abs(tier.TierOrder) % DefaultPalette.Length];
        }

        private static string Initial(string name)
        {
            // Blank names show "?"; otherwise the first character after trimming, in upper case.
            return string.IsNullOrWhiteSpace(name)
                ? "?"
                : name.Trim().Substring(0, 1).ToUpperInvariant();
        }

        public void Dispose()
        {
            // Makes waiting timers and queued saves stop and suppresses rerenders; a request
            // already in flight still runs to completion.
            this.disposed = true;
            this.selfRef?.Dispose();
        }
    }
}
