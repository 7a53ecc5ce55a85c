/*
 * Renders a user's paid requests of one RequestType as rows showing a description, creation date,
 * payment type, colored status and action buttons, plus a delete confirmation dialog. A parent
 * calls SelectAllPaidRequestsByCurrentUser to fill the list. That call posts the email, keeps
 * matching requests, parses each RequestFilter into a per-request map and fills player and
 * tournament caches that the row renderer reads. Row buttons either refresh one request's Status
 * and Message in place through UpdatePaidRequestStatus, or open the dialog, whose confirm button
 * deletes through DeletePaidRequest and reloads the list. ConfirmPayment is a separate public
 * entry point that shows a payment dialog.
 */
using System.Net.Http.Json;
using System.Text.Json;
using CalnoLix.Models;
using CalnoLix.Models.DTOs;
using CalnoLix.Models.DTOs.PaidRequests;
using CalnoLix.Models.DTOs.PlayerAssistent;
using CalnoLix.Models.DTOs.TournamentPromo;
using CalnoLix.Models.Queries;
using CalnoLix.WebUI.Components.Common;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace CalnoLix.WebUI.Components.PaidRequests;

public class PaidRequestsListComponent : BaseViewComponent
{
    /// <summary>
    /// Inline CSS that truncates overflowing text, used on the description cells so long player,
    /// tournament or rating names do not widen the grid.
    /// </summary>
    private const string EllipsisStyle = "overflow: hidden; text-overflow: ellipsis;";
    private const string AlignCenterClass = "align-content-center";

    /// <summary>
    /// SVG element markup passed as the Icon parameter of MudIcon through IconWithText; StarIcon is
    /// used only as the title icon of the payment dialog.
    /// </summary>
    private const string StarIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 17.27 18.18 21l-1.64-7.03L22 9.24l-7.19-.61L12 2 9.19 8.63 2 9.24l5.46 4.73L5.82 21z\"/>";
    private const string PersonIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 12c2.21 0 4-1.79 4-4s-1.79-4-4-4-4 1.79-4 4 1.79 4 4 4zm0 2c-2.67 0-8 1.34-8 4v2h16v-2c0-2.66-5.33-4-8-4z\"/>";
    private const string GroupsIcon = "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><g><path d=\"M10.27,12h3.46c0.93,0,1.63-0.83,1.48-1.75l-0.3-1.79C14.67,7.04,13.44,6,12,6S9.33,7.04,9.09,8.47l-0.3,1.79 C8.64,11.17,9.34,12,10.27,12z\"/><path d=\"M1.66,11.11c-0.13,0.26-0.18,0.57-0.1,0.88c0.16,0.69,0.76,1.03,1.53,1c0,0,1.49,0,1.950,0c0.83,0,1.51-0.58,1.51-1.29 c0-0.14-0.03-0.27-0.07-0.4c-0.01-0.03-0.01-0.05,0.01-0.08c0.09-0.16,0.14-0.34,0.14-0.53c0-0.31-0.14-0.6-0.36-0.82 c-0.03-0.03-0.03-0.06-0.02-0.1c0.07-0.2,0.07-0.43,0.01-0.65C6.1,8.69,5.71,8.4,5.27,8.38c-0.03,0-0.05-0.01-0.07-0.03 C5.03,8.14,4.72,8,4.37,8C4.07,8,3.8,8.1,3.62,8.26C3.59,8.29,3.56,8.29,3.53,8.28c-0.14-0.06-0.3-0.09-0.46-0.09 c-0.65,0-1.18,0.49-1.24,1.12c0,0.02-0.01,0.04-0.03,0.06c-0.29,0.26-0.46,0.65-0.41,1.05c0.03,0.22,0.12,0.43,0.25,0.6 C1.67,11.04,1.67,11.08,1.66,11.11z\"/><path d=\"M16.24,13.65c-1.17-0.52-2.61-0.9-4.24-0.9c-1.63,0-3.07,0.39-4.24,0.9C6.68,14.13,6,15.21,6,16.39V18h12v-1.61 C18,15.21,17.32,14.13,16.24,13.65z\"/><path d=\"M1.22,14.58C0.48,14.9,0,15.62,0,16.43V18l4.5,0v-1.61c0-0.83,0.23-1.61,0.63-2.29C4.76,14.04,4.39,14,4,14 C3.01,14,2.07,14.21,1.22,14.58z\"/><path d=\"M22.78,14.58C21.93,14.21,20.99,14,20,14c-0.39,0-0.76,0.04-1.13,0.1c0.4,0.68,0.63,1.46,0.63,2.29V18l4.5,0v-1.57 C24,15.62,23.52,14.9,22.78,14.58z\"/><path d=\"M22,11v-0.5c0-1.1-0.9-2-2-2h-2c-0.42,0-0.65,0.48-0.39,0.81l0.7,0.63C18.12,10.25,18,10.61,18,11c0,1.1,0.9,2,2,2 S22,12.1,22,11z\"/></g></g>";
    private const string HelpIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M11 18h2v-2h-2v2zm1-16C6.48 2 2 6.48 2 12s4.48 10 10 10 10-4.48 10-10S17.52 2 12 2zm0 18c-4.41 0-8-3.59-8-8s3.59-8 8-8 8 3.59 8 8-3.59 8-8 8zm0-14c-2.21 0-4 1.79-4 4h2c0-1.1.9-2 2-2s2 .9 2 2c0 2-3 1.75-3 5h2c0-2.25 3-2.5 3-5 0-2.21-1.79-4-4-4z\"/>";
    private const string CalendarIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M9 11H7v2h2v-2zm4 0h-2v2h2v-2zm4 0h-2v2h2v-2zm2-7h-1V2h-2v2H8V2H6v2H5c-1.11 0-1.99.9-1.99 2L3 20c0 1.1.89 2 2 2h14c1.1 0 2-.9 2-2V6c0-1.1-.9-2-2-2zm0 16H5V9h14v11z\"/>";
    private const string PaymentIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M20 4H4c-1.11 0-1.99.89-1.99 2L2 18c0 1.11.89 2 2 2h16c1.11 0 2-.89 2-2V6c0-1.11-.89-2-2-2zm0 14H4v-6h16v6zm0-10H4V6h16v2z\"/>";
    private const string DeleteIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M6 19c0 1.1.9 2 2 2h8c1.1 0 2-.9 2-2V7H6v12zM19 4h-3.5l-1-1h-5l-1 1H5v2h14V4z\"/>";
    private const string RefreshIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M17.65 6.35C16.2 4.9 14.21 4 12 4c-4.42 0-7.99 3.58-7.99 8s3.57 8 7.99 8c3.73 0 6.84-2.55 7.73-6h-2.08c-.82 2.33-3.04 4-5.65 4-3.31 0-6-2.69-6-6s2.69-6 6-6c1.66 0 3.14.69 4.22 1.78L13 11h7V4l-2.35 2.35z\"/>";
    private const string ArrowIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 4l-1.41 1.41L16.17 11H4v2h12.17l-5.58 5.59L12 20l8-8z\"/>";
    private const string WarningIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M1 21h22L12 2 1 21zm12-3h-2v-2h2v2zm0-4h-2v-4h2v4z\"/>";

    /// <summary>
    /// The rows being shown: replaced on each successful load and already filtered to RequestType,
    /// so every entry has the type this instance was configured for.
    /// </summary>
    private List<PaidRequestModelDto> paidRequestsOfCurrentUser = [];
    /// <summary>
    /// Player info keyed by player id. Unlike the filter maps it is never cleared, so lookups
    /// persist across reloads and each id is fetched at most once after a non-null answer.
    /// </summary>
    private readonly Dictionary<int, MafiaPlayerInfoDto> playersCache = [];
    /// <summary>
    /// Tournament info keyed by tournament id, shared by the assistant and promo branches; like
    /// playersCache it survives reloads.
    /// </summary>
    private readonly Dictionary<int, MafiaTournamentDto> tournamentsCache = [];
    /// <summary>
    /// Parsed RequestFilter for AssistFullTournament rows. These three maps are cleared at the
    /// start of each load and refilled per request, and RequestDescription renders a typed
    /// description only when the row's entry is present here.
    /// </summary>
    private readonly Dictionary<PaidRequestModelDto, TournamentAssistantFilterDto?> assistantFiltersForPaidRequests = [];
    private readonly Dictionary<PaidRequestModelDto, MafiaTournamentPromoFilterDto?> promoFiltersForPaidRequests = [];
    private readonly Dictionary<PaidRequestModelDto, SelectPlayersGroupSpecificRoleStatisticsQuery?> privateRatingsPaidRequests = [];

    /// <summary>
    /// Bound to the dialog's Visible parameter. OpenDeleteConfirmation sets it, and ConfirmDelete,
    /// CancelDelete or the dialog's own VisibleChanged clear it.
    /// </summary>
    private bool isDeleteDialogOpen;
    /// <summary>
    /// The request chosen by a row's delete button, held while the dialog is open so the dialog's
    /// confirm button knows which request to delete.
    /// </summary>
    private PaidRequestModelDto? currentPaidRequestToDelete;
    /// <summary>
    /// The request whose status refresh is running; the Actions fragment compares each row against
    /// it to disable that button and show a spinner.
    /// </summary>
    private PaidRequestModelDto? currentPaidRequestUpdating;

    [Parameter]
    public string? UserEmail { get; set; }

    /// <summary>
    /// Converts a request's RequestFilter string into the link opened by the button that only
    /// Completed rows show.
    /// </summary>
    [Parameter]
    public required Func<string, string> FilterToUrl { get; set; }

    /// <summary>
    /// Two-way bound with LoadingChanged; the load method raises the callback when it starts and
    /// again in its finally block, so the parent is always told when loading ends, even on an
    /// exception.
    /// </summary>
    [Parameter]
    public bool Loading { get; set; }

    [Parameter]
    public EventCallback<bool> LoadingChanged { get; set; }

    /// <summary>
    /// Only requests whose RequestType equals this value are kept from the server response.
    /// </summary>
    [Parameter]
    public required PaidRequestTypes RequestType { get; set; }

    /// <summary>
    /// Awaited after the server accepts a delete and before the list is reloaded.
    /// </summary>
    [Parameter]
    public Func<PaidRequestModelDto, Task>? OnRequestDeleted { get; set; }

    /// <summary>
    /// Sequence numbers are fixed constants per builder scope, as Blazor's diffing requires; the
    /// list and the empty-state branches use distinct numbers so the two branches never collide.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (paidRequestsOfCurrentUser.Any())
        {
            builder.AddContent(0, Text(Typo.h6, Align.Center, t => t.AddContent(0, "Твои оплаченные заявки:")));

            // Each request becomes its own bordered MudGrid inside a padded vertical stack.
            builder.OpenComponent<MudStack>(1);
            builder.AddComponentParameter(2, "Class", "p-2");
            builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(s =>
            {
                foreach (var paidRequest in paidRequestsOfCurrentUser)
                    s.AddContent(0, Grid("border-width: 2px;", RequestRow(paidRequest)));
            }));
            builder.CloseComponent();
        }
        else
        {
            builder.AddContent(4, Text(Typo.h6, Align.Center, IconWithText(WarningIcon, "Нет данных."), color: Color.Secondary));
        }

        // The dialog is part of the tree on every render and is shown or hidden only through
        // Visible, so opening it needs no extra component setup.
        builder.OpenComponent<MudDialog>(5);
        builder.AddComponentParameter(6, "Visible", isDeleteDialogOpen);
        builder.AddComponentParameter(7, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => isDeleteDialogOpen = value));
        builder.AddComponentParameter(8, "DialogContent", (RenderFragment)(c =>
            c.AddContent(0, Text(Typo.h6, Align.Inherit, t => t.AddContent(0, "Получение результатов заявки станет невозможным после удаления. Вы уверены, что хотите удалить заявку?")))));
        builder.AddComponentParameter(9, "DialogActions", (RenderFragment)(a =>
        {
            a.OpenComponent<MudButton>(0);
            a.AddComponentParameter(1, "Color", Color.Error);
            a.AddComponentParameter(2, "Variant", Variant.Filled);
            // Callbacks created with this component as receiver make Blazor re-render after the
            // handler completes, so the flag changes in ConfirmDelete and CancelDelete show
            // without an explicit StateHasChanged.
            a.AddComponentParameter(3, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ConfirmDelete));
            a.AddComponentParameter(4, "ChildContent", (RenderFragment)(t => t.AddContent(0, "Удалить")));
            a.CloseComponent();

            a.OpenComponent<MudButton>(5);
            a.AddComponentParameter(6, "Color", Color.Default);
            a.AddComponentParameter(7, "Variant", Variant.Text);
            a.AddComponentParameter(8, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, CancelDelete));
            a.AddComponentParameter(9, "ChildContent", (RenderFragment)(t => t.AddContent(0, "Отмена")));
            a.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Column widths on MudBlazor's 12-column grid: at lg the cells take 4+2+1+1+4 = 12 and sit on
    /// one line, while at xs they take 7+5 = 12 and then 3+2+7 = 12, so the row wraps onto two
    /// lines.
    /// </summary>
    private RenderFragment RequestRow(PaidRequestModelDto paidRequest) => b =>
    {
        b.AddContent(0, RequestDescription(paidRequest));
        b.AddContent(1, Item(5, 2, AlignCenterClass,
            Text(Typo.subtitle1, Align.End, IconWithText(CalendarIcon, paidRequest.Created.ToString("dd.MM.yyyy HH:mm")))));
        // The request author is shown only as a tooltip over the payment type.
        b.AddContent(2, Item(3, 1, AlignCenterClass,
            Tooltip(paidRequest.Author, Text(Typo.subtitle1, Align.Start, IconWithText(PaymentIcon, paidRequest.PaymentType.ToString())))));
        b.AddContent(3, Item(2, 1, AlignCenterClass, StatusText(paidRequest)));
        b.AddContent(4, Item(7, 4, null, Actions(paidRequest)));
    };

    /// <summary>
    /// Chooses a description by request type, but each typed branch also needs the row's entry in
    /// the matching filter map; otherwise the fallback "unknown request type" cell is shown. A
    /// cache miss for a player or tournament renders a dash instead of the name.
    /// </summary>
    private RenderFragment RequestDescription(PaidRequestModelDto paidRequest)
    {
        if (paidRequest.RequestType == PaidRequestTypes.AssistFullTournament && assistantFiltersForPaidRequests.ContainsKey(paidRequest))
        {
            var filter = assistantFiltersForPaidRequests[paidRequest]!;
            playersCache.TryGetValue(filter.PlayerId, out var playerInfo);
            tournamentsCache.TryGetValue(filter.TournamentId, out var tournament);

            // Assistant requests split the cell 5:7 between the player name and the tournament
            // name.
            return Item(7, 4, AlignCenterClass, Grid(null, g =>
            {
                g.AddContent(0, Item(5, null, null,
                    Text(Typo.subtitle1, Align.Start, IconWithText(PersonIcon, playerInfo?.Name ?? "—"), style: EllipsisStyle)));
                g.AddContent(1, Item(7, null, null,
                    Text(Typo.subtitle1, Align.Center, IconWithText(GroupsIcon, tournament?.Name ?? "—"), style: EllipsisStyle)));
            }));
        }

        if (paidRequest.RequestType == PaidRequestTypes.TournamentPromo && promoFiltersForPaidRequests.ContainsKey(paidRequest))
        {
            var filter = promoFiltersForPaidRequests[paidRequest]!;
            tournamentsCache.TryGetValue(filter.TournamentId, out var tournament);

            return Item(7, 4, AlignCenterClass,
                Text(Typo.subtitle1, Align.Start, IconWithText(GroupsIcon, tournament?.Name ?? "—")));
        }

        // Private rating rows show the query's Name and the count of its Players list, for example
        // "12 игроков" for twelve players.
        if (paidRequest.RequestType == PaidRequestTypes.LifetimePrivateRating && privateRatingsPaidRequests.ContainsKey(paidRequest))
        {
            var filter = privateRatingsPaidRequests[paidRequest]!;

            return Item(7, 4, AlignCenterClass, Grid(null, g =>
            {
                g.AddContent(0, Item(5, null, null,
                    Text(Typo.subtitle1, Align.Start, t => t.AddContent(0, filter.Name), style: EllipsisStyle)));
                g.AddContent(1, Item(7, null, null,
                    Text(Typo.subtitle1, Align.Center, IconWithText(GroupsIcon, $"{filter.Players.Count} игроков"), style: EllipsisStyle)));
            }));
        }

        return Item(7, 4, AlignCenterClass,
            Text(Typo.subtitle1, Align.Start, IconWithText(HelpIcon, "Неизвестный тип запроса")));
    }

    /// <summary>
    /// Maps each status to a text color. Failed rows also carry the server's Message as a tooltip,
    /// and any status outside the four listed throws ArgumentOutOfRangeException while rendering.
    /// </summary>
    private static RenderFragment StatusText(PaidRequestModelDto paidRequest)
    {
        RenderFragment status = t => t.AddContent(0, paidRequest.Status);

        return paidRequest.Status switch
        {
            PaidRequestStatus.Pending => Text(Typo.subtitle1, Align.Start, status, color: Color.Primary),
            PaidRequestStatus.InProgress => Text(Typo.subtitle1, Align.Start, status, color: Color.Info),
            PaidRequestStatus.Completed => Text(Typo.subtitle1, Align.Start, status, color: Color.Success),
            PaidRequestStatus.Failed => Tooltip(paidRequest.Message, Text(Typo.subtitle1, Align.Start, status, color: Color.Error)),
            _ => throw new ArgumentOutOfRangeException()
        };
    }

    /// <summary>
    /// Builds the delete and refresh buttons on every row, plus a link button only for Completed
    /// requests. The lambdas capture this row's paidRequest, so each button acts on its own
    /// request.
    /// </summary>
    private RenderFragment Actions(PaidRequestModelDto paidRequest) => b =>
    {
        b.OpenComponent<MudStack>(0);
        b.AddComponentParameter(1, "Row", true);
        b.AddComponentParameter(2, "AlignItems", (AlignItems?)AlignItems.Start);
        b.AddComponentParameter(3, "Justify", (Justify?)Justify.FlexEnd);
        b.AddComponentParameter(4, "Spacing", 1);
        b.AddComponentParameter(5, "Class", "p-1");
        b.AddComponentParameter(6, "ChildContent", (RenderFragment)(s =>
        {
            s.OpenComponent<MudButton>(0);
            s.AddComponentParameter(1, "Color", Color.Error);
            s.AddComponentParameter(2, "Size", Size.Small);
            s.AddComponentParameter(3, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OpenDeleteConfirmation(paidRequest)));
            s.AddComponentParameter(4, "Variant", Variant.Filled);
            s.AddComponentParameter(5, "ChildContent", Text(Typo.subtitle1, Align.Center, IconWithText(DeleteIcon, Label("Удалить"))));
            s.CloseComponent();

            // Computed once per render; while true the refresh button is disabled and swaps its
            // icon for a spinner and progress text, which stops repeated clicks on the same row.
            bool isUpdating = currentPaidRequestUpdating == paidRequest;

            s.OpenComponent<MudButton>(6);
            s.AddComponentParameter(7, "Color", Color.Primary);
            s.AddComponentParameter(8, "Size", Size.Small);
            s.AddComponentParameter(9, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => UpdatePaidRequestStatus(paidRequest)));
            s.AddComponentParameter(10, "Variant", Variant.Filled);
            s.AddComponentParameter(11, "Disabled", isUpdating);
            s.AddComponentParameter(12, "ChildContent", (RenderFragment)(c =>
            {
                if (isUpdating)
                {
                    c.OpenComponent<MudProgressCircular>(0);
                    c.AddComponentParameter(1, "Class", "ms-n1");
                    c.AddComponentParameter(2, "Size", Size.Small);
                    c.AddComponentParameter(3, "Indeterminate", true);
                    c.CloseComponent();
                    c.AddContent(4, Text(Typo.subtitle1, Align.Center, t => t.AddContent(0, Label("Обновляется...")), cssClass: "ms-2"));
                }
                else
                {
                    c.AddContent(5, Text(Typo.subtitle1, Align.Center, IconWithText(RefreshIcon, Label("Обновить статус"))));
                }
            }));
            s.CloseComponent();

            if (paidRequest.Status == PaidRequestStatus.Completed)
            {
                s.OpenComponent<MudButton>(13);
                s.AddComponentParameter(14, "Color", Color.Primary);
                s.AddComponentParameter(15, "Size", Size.Small);
                // The Href comes from the parent's FilterToUrl, and the Target value opens it in a
                // new browsing context.
                s.AddComponentParameter(16, "Href", FilterToUrl(paidRequest.RequestFilter));
                s.AddComponentParameter(17, "Target", "_Blank");
                s.AddComponentParameter(18, "Variant", Variant.Filled);
                s.AddComponentParameter(19, "ChildContent", Text(Typo.subtitle1, Align.Center, IconWithText(ArrowIcon, Label("Перейти"))));
                s.CloseComponent();
            }
        }));
        b.CloseComponent();
    };

    /// <summary>
    /// On Sm and smaller breakpoints button labels collapse to empty text, so those buttons show
    /// only their icon.
    /// </summary>
    private string Label(string text) => CurrentBreakpoint <= Breakpoint.Sm ? string.Empty : text;

    /// <summary>
    /// Wraps content in a MudGrid with spacing 1; Style is set only when given, and its sequence
    /// number stays reserved so the following parameters keep stable numbers.
    /// </summary>
    private static RenderFragment Grid(string? style, RenderFragment content) => b =>
    {
        b.OpenComponent<MudGrid>(0);
        b.AddComponentParameter(1, "Spacing", 1);
        if (style != null)
            b.AddComponentParameter(2, "Style", style);
        b.AddComponentParameter(3, "ChildContent", content);
        b.CloseComponent();
    };

    /// <summary>
    /// xs is always set, while lg and the CSS class are added only when provided; without lg,
    /// MudItem falls back to its smaller-breakpoint width on large screens.
    /// </summary>
    private static RenderFragment Item(int xs, int? lg, string? cssClass, RenderFragment content) => b =>
    {
        b.OpenComponent<MudItem>(0);
        b.AddComponentParameter(1, "xs", xs);
        if (lg.HasValue)
            b.AddComponentParameter(2, "lg", lg.Value);
        if (cssClass != null)
            b.AddComponentParameter(3, "Class", cssClass);
        b.AddComponentParameter(4, "ChildContent", content);
        b.CloseComponent();
    };

    /// <summary>
    /// Optional color, style and class are each emitted only when non-null, so callers can pass
    /// just what they need while the fixed sequence numbers stay unique.
    /// </summary>
    private static RenderFragment Text(Typo typo, Align align, RenderFragment content, Color? color = null, string? style = null, string? cssClass = null) => b =>
    {
        b.OpenComponent<MudText>(0);
        b.AddComponentParameter(1, "Typo", typo);
        if (color.HasValue)
            b.AddComponentParameter(2, "Color", color.Value);
        b.AddComponentParameter(3, "Align", align);
        if (style != null)
            b.AddComponentParameter(4, "Style", style);
        if (cssClass != null)
            b.AddComponentParameter(5, "Class", cssClass);
        b.AddComponentParameter(6, "ChildContent", content);
        b.CloseComponent();
    };

    private static RenderFragment Tooltip(string? text, RenderFragment content) => b =>
    {
        b.OpenComponent<MudTooltip>(0);
        b.AddComponentParameter(1, "Text", text);
        b.AddComponentParameter(2, "ChildContent", content);
        b.CloseComponent();
    };

    /// <summary>
    /// Renders the icon with a right margin, then a space, then the text; the text may be empty
    /// when a small-screen Label hides it.
    /// </summary>
    private static RenderFragment IconWithText(string icon, string? text) => b =>
    {
        b.OpenComponent<MudIcon>(0);
        b.AddComponentParameter(1, "Icon", icon);
        b.AddComponentParameter(2, "Class", "mr-1");
        b.CloseComponent();
        b.AddContent(3, " ");
        b.AddContent(4, text);
    };

    /// <summary>
    /// Shows PaymentDialogComponent with the given title, description and price, awaits the
    /// dialog's result and returns its Data as a PaymentType. It returns null when there is no
    /// result or the result carries no data.
    /// </summary>
    public async Task<PaymentType?> ConfirmPayment(double priceValue, string priceDescription, string title, string description)
    {
        DialogParameters<PaymentDialogComponent> dialogParameters = new()
        {
            { v => v.Title, title },
            { v => v.TitleShort, title },
            { v => v.TitleIcon, StarIcon },
            { v => v.TitleIconColor, Color.Info },
            { v => v.Description, description },
            { v => v.PriceDescription, priceDescription },
            { v => v.PriceValue, priceValue }
        };

        IDialogReference dialogReference = await DialogService.ShowAsync<PaymentDialogComponent>(title, dialogParameters);
        DialogResult? dialogResult = await dialogReference.Result;
        return (PaymentType?)dialogResult?.Data;
    }

    /// <summary>
    /// Sequence: raise Loading, clear the three filter maps, post the email filter, keep the
    /// matching requests, then for each one parse its filter and fetch any uncached player or
    /// tournament one at a time, and finally clear Loading.
    /// </summary>
    public async Task SelectAllPaidRequestsByCurrentUser(string userEmail)
    {
        Loading = true;
        await LoadingChanged.InvokeAsync(Loading);

        try
        {
            // The maps are cleared before the request, so if the call fails the previously shown
            // rows stay in the list but render with the fallback description.
            promoFiltersForPaidRequests.Clear();
            assistantFiltersForPaidRequests.Clear();
            privateRatingsPaidRequests.Clear();

            var result = await HttpClient.PostAsJsonAsync("/api/select_paid_requests_by_filter", new SelectPaidRequestsFilterDto(userEmail));
            if (result.IsSuccessStatusCode)
            {
                List<PaidRequestModelDto>? responseData = await result.Content.ReadFromJsonAsync<List<PaidRequestModelDto>>();
                // A null body becomes an empty list, so the empty-state text is shown.
                paidRequestsOfCurrentUser = (responseData ?? []).Where(v => v.RequestType == RequestType).ToList();

                foreach (var item in paidRequestsOfCurrentUser)
                {
                    if (item.RequestType == PaidRequestTypes.AssistFullTournament)
                    {
                        var filter = TournamentAssistantFilterDto.FromString(item.RequestFilter);
                        assistantFiltersForPaidRequests[item] = filter;

                        if (!playersCache.ContainsKey(filter.PlayerId))
                        {
                            // Only a non-null player is cached; a null answer leaves the id
                            // uncached, so it is fetched again on the next load.
                            var player = await HttpClient.GetMafiaPlayerInfoByPlayerId(filter.PlayerId);
                            if (player is not null)
                                playersCache[filter.PlayerId] = player;
                        }

                        if (!tournamentsCache.ContainsKey(filter.TournamentId))
                        {
                            var tournament = await HttpClient.GetTournamentById(filter.TournamentId);
                            if (tournament is not null)
                                tournamentsCache[filter.TournamentId] = tournament;
                        }
                    }
                    else if (item.RequestType == PaidRequestTypes.TournamentPromo)
                    {
                        var filter = MafiaTournamentPromoFilterDto.FromString(item.RequestFilter);
                        promoFiltersForPaidRequests[item] = filter;

                        if (!tournamentsCache.ContainsKey(filter.TournamentId))
                        {
                            var tournament = await HttpClient.GetTournamentById(filter.TournamentId);
                            if (tournament is not null)
                                tournamentsCache[filter.TournamentId] = tournament;
                        }
                    }
                    else if (item.RequestType == PaidRequestTypes.LifetimePrivateRating)
                    {
                        // Private rating filters are deserialized and stored as-is; they need no
                        // lookups because their name and player list are read straight from the
                        // query.
                        var filter = SelectPlayersGroupSpecificRoleStatisticsQuery.Deserialize(item.RequestFilter);

                        privateRatingsPaidRequests[item] = filter;
                    }
                }
            }
            else
            {
                // On a failed status code the list is left as it was and the reason phrase is
                // shown in an error snackbar.
                Snackbar.Add("Ошибка при загрузке запросов на ассистента. " + result.ReasonPhrase, Severity.Error);
            }
        }
        finally
        {
            Loading = false;
            await LoadingChanged.InvokeAsync(Loading);
        }
    }

    /// <summary>
    /// Refreshes one request by querying the same select endpoint with the author and this
    /// request's filter string, then copies the first result's Status and Message onto the existing
    /// object. Mutating in place keeps the dictionary entries and the list pointing at the same
    /// instance.
    /// </summary>
    private async Task UpdatePaidRequestStatus(PaidRequestModelDto paidRequest)
    {
        currentPaidRequestUpdating = paidRequest;
        // A manual render before the await shows the spinner at once; the finally block clears the
        // marker and renders again, so the button is re-enabled even when the call throws.
        StateHasChanged();

        try
        {
            var result = await HttpClient.PostAsJsonAsync("/api/select_paid_requests_by_filter", new SelectPaidRequestsFilterDto(paidRequest.Author) { Filter = paidRequest.RequestFilter });
            if (result.IsSuccessStatusCode)
            {
                List<PaidRequestModelDto>? responseData = await result.Content.ReadFromJsonAsync<List<PaidRequestModelDto>>();
                // An empty or null response leaves the row unchanged and shows no message.
                if (responseData != null && responseData.Any())
                {
                    PaidRequestModelDto paidRequestForUpdate = responseData.First();

                    paidRequest.Status = paidRequestForUpdate.Status;
                    paidRequest.Message = paidRequestForUpdate.Message;
                }
            }
            else
            {
                Snackbar.Add("Ошибка при обновлении статуса запроса на ассистента. " + result.ReasonPhrase, Severity.Error);
            }
        }
        finally
        {
            currentPaidRequestUpdating = null;
            StateHasChanged();
        }
    }

    /// <summary>
    /// Posts the whole request object to the delete endpoint. On success it notifies the parent,
    /// shows a success snackbar and reloads with UserEmail, using an empty string when it is null;
    /// on failure only an error snackbar is shown.
    /// </summary>
    private async Task DeletePaidRequest(PaidRequestModelDto paidRequest)
    {
        var result = await HttpClient.PostAsJsonAsync("/api/delete_paid_request", paidRequest);
        if (result.IsSuccessStatusCode)
        {
            if (OnRequestDeleted != null)
                await OnRequestDeleted(paidRequest);

            Snackbar.Add("Запрос успешно удален.", Severity.Success);

            await SelectAllPaidRequestsByCurrentUser(UserEmail ?? string.Empty);
        }
        else
        {
            Snackbar.Add("Ошибка при удалении запроса на ассистента. " + result.ReasonPhrase, Severity.Error);
        }
    }

    /// <summary>
    /// Only records the target and opens the dialog; nothing is deleted until the dialog's confirm
    /// button runs ConfirmDelete.
    /// </summary>
    private void OpenDeleteConfirmation(PaidRequestModelDto paidRequest)
    {
        currentPaidRequestToDelete = paidRequest;
        isDeleteDialogOpen = true;
    }

    private async Task ConfirmDelete()
    {
        // The dialog is closed before the await so it disappears while the delete and reload run;
        // the target is cleared only after DeletePaidRequest returns.
        isDeleteDialogOpen = false;
        if (currentPaidRequestToDelete != null)
        {
            await DeletePaidRequest(currentPaidRequestToDelete);
            currentPaidRequestToDelete = null;
        }
    }

    /// <summary>
    /// Closes the dialog and forgets the target, so a later confirm cannot act on a stale request.
    /// </summary>
    private void CancelDelete()
    {
        isDeleteDialogOpen = false;
        currentPaidRequestToDelete = null;
    }
}
