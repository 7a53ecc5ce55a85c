/*
 * Lists records that each pair a tournament and a player with an author, a reason, a creation time
 * and an optional proof file, and lets an admin add or delete them. OnInitializedAsync runs the
 * base page setup, then LoadData fills Records from the query handler, and the table reads Records
 * on every render. Deleting takes two steps through shared state: a row's button stores its Id in
 * deleteRecordId and opens the confirm dialog, and ConfirmDelete later sends the command for that
 * id. Adding goes through a separate dialog component, and the list is reloaded only when that
 * dialog closes without being cancelled.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CalnoLix.Models.Commands;
using CalnoLix.Models.DTOs;
using CalnoLix.Models.Queries;
using CalnoLix.Models.QueryResults;
using CalnoLix.WebUI.Components;
using CalnoLix.WebUI.Components.IgnoreTournamentPlaces;
using CalnoLix.WebUI.Services.Interfaces;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace CalnoLix.WebUI.Pages;

/// <summary>
/// Serves the page at this path; the whole body is gated on the inherited isAdmin flag in
/// BuildRenderTree.
/// </summary>
[Route("/ignore-tournament-places")]
public class IgnoreTournamentPlaces : BaseViewPage
{
    /// <summary>
    /// Sends delete commands; ConfirmDelete reads the int result and counts any value above zero as
    /// success.
    /// </summary>
    [Inject]
    private IBrowserCommandHandler<DeleteIgnoreTournamentPlaceCommand, int> DeleteCommandHandler { get; set; } = null!;

    /// <summary>
    /// Fetches the records; LoadData treats a null result as a failed load.
    /// </summary>
    [Inject]
    private IBrowserQueryHandler<SelectIgnoreTournamentPlacesQuery, SelectIgnoreTournamentPlacesQueryResult> QueryHandler { get; set; } = null!;

    /// <summary>
    /// Starts empty, so the table shows no rows until the first load finishes; LoadData replaces
    /// the whole list rather than adding to it.
    /// </summary>
    List<IgnoreTournamentPlaceDto> Records { get; set; } = new List<IgnoreTournamentPlaceDto>();

    /// <summary>
    /// Bound both ways to the confirm dialog's Visible. OpenDeleteDialog sets it, CancelDelete and
    /// ConfirmDelete clear it, and VisibleChanged writes back any change the dialog makes itself.
    /// </summary>
    private bool isDeleteDialogOpen = false;
    /// <summary>
    /// Id of the row awaiting confirmation; null means no delete is pending, and ConfirmDelete
    /// checks this before sending anything.
    /// </summary>
    private int? deleteRecordId = null;

    /// <summary>
    /// The integer passed with each builder call is the sequence number the renderer uses to match
    /// parts of the tree between renders, so each call keeps its own fixed number.
    /// </summary>
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        // Non-admins get an empty page: nothing, not even the heading, is rendered when isAdmin is
        // false.
        if (this.isAdmin)
        {
            __builder.OpenComponent<MudBlazor.MudPaper>(0);
            __builder.AddComponentParameter(1, "Class", (object) "pa-6 ma-6");
            __builder.AddAttribute(2, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment) (__builder2 =>
            {
                __builder2.OpenComponent<MudBlazor.MudText>(3);
                __builder2.AddComponentParameter(4, "Typo", (object) Typo.h5);
                __builder2.AddComponentParameter(5, "Align", (object) Align.Center);
                __builder2.AddAttribute(6, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment) (__builder3 =>
                {
                    __builder3.AddMarkupContent(7, "Уважительные причина для снятия с турниров");
                }));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(8, "\n        ");
                __builder2.OpenComponent<MudBlazor.MudButton>(9);
                // The add button passes no arguments, so the create dialog opens with no preset
                // tournament or player and both optional ids stay null.
                __builder2.AddComponentParameter(10, "OnClick", (object) EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>((object) this, (Func<Task>) (() => OpenCreateDialog())));
                __builder2.AddComponentParameter(11, "Color", (object) Color.Primary);
                __builder2.AddComponentParameter(12, "Variant", (object) Variant.Filled);
                __builder2.AddComponentParameter(13, "StartIcon", (object) "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 13h-6v6h-2v-6H5v-2h6V5h2v6h6v2z\"/>");
                __builder2.AddComponentParameter(14, "Class", (object) "mb-4");
                __builder2.AddAttribute(15, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment) (__builder3 =>
                {
                    __builder3.AddMarkupContent(16, "\n            Добавить причину\n        ");
                }));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(17, "\n        ");
                // Rows come straight from Records, so the table refreshes only when LoadData
                // replaces that list and the page re-renders.
                __builder2.OpenComponent<MudBlazor.MudTable<IgnoreTournamentPlaceDto>>(18);
                __builder2.AddComponentParameter(19, "Items", (object) this.Records);
                __builder2.AddComponentParameter(20, "Hover", (object) true);
                __builder2.AddComponentParameter(21, "Striped", (object) true);
                __builder2.AddAttribute(22, "HeaderContent", (Microsoft.AspNetCore.Components.RenderFragment) (__builder3 =>
                {
                    __builder3.OpenComponent<MudBlazor.MudTh>(23);
                    __builder3.AddAttribute(24, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment) (__builder4 =>
                    {
                        __builder4.AddContent(25, "Id");
                    }));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(26, "\n                ");
                    __builder3.OpenComponent<MudBlazor.MudTh>(27);
                    __builder3.AddAttribute(28, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment) (__builder4 =>
                    {
                        __builder4.AddMarkupContent(29, "Турнир");
                    }));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(30, "\n                ");
                    __builder3.OpenComponent<MudBlazor.MudTh>(31);
                    __builder3.AddAttribute(32, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment) (__builder4 =>
                    {
                        __builder4.AddMarkupContent(33, "Игрок");
                    }));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(34, "\n                ");
                    __builder3.OpenComponent<MudBlazor.MudTh>(35);
                    __builder3.AddAttribute(36, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment) (__builder4 =>
                    {
                        __builder4.AddMarkupContent(37, "Автор");
                    }));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(38, "\n                ");
                    __builder3.OpenComponent<MudBlazor.MudTh>(39);
                    __builder3.AddAttribute(40, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment) (__builder4 =>
                    {
                        __builder4.AddMarkupContent(41, "Причина");
                    }));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(42, "\n                ");
                    __builder3.OpenComponent<MudBlazor.MudTh>(43);
                    __builder3.AddAttribute(44, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment) (__builder4 =>
                    {
                        __builder4.AddMarkupContent(45, "Дата создания");
                    }));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(46, "\n                ");
                    __builder3.OpenComponent<MudBlazor.MudTh>(47);
                    __builder3.AddAttribute(48, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment) (__builder4 =>
                    {
                        __builder4.AddMarkupContent(49, "Пруф");
                    }));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(50, "\n                ");
                    // This empty header cell lines up with the last cell of each row, which holds
                    // only the delete button.
                    __builder3.OpenComponent<MudBlazor.MudTh>(51);
                    __builder3.CloseComponent();
                }));
                // Rendered once per record, with context bound to that record. DataLabel on each
                // cell is the label MudBlazor shows next to the value when the table switches to
                // its stacked small-screen layout.
                __builder2.AddAttribute(52, "RowTemplate", (Microsoft.AspNetCore.Components.RenderFragment<IgnoreTournamentPlaceDto>) (context => __builder3 =>
                {
                    __builder3.OpenComponent<MudBlazor.MudTd>(53);
                    __builder3.AddComponentParameter(54, "DataLabel", (object) "Id");
                    __builder3.AddAttribute(55, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment) (__builder4 =>
                    {
                        __builder4.AddContent(56, (object) context.Id);
                    }));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(57, "\n                ");
                    __builder3.OpenComponent<MudBlazor.MudTd>(58);
                    __builder3.AddComponentParameter(59, "DataLabel", (object) "Турнир");
                    __builder3.AddAttribute(60, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment) (__builder4 =>
                    {
                        __builder4.AddContent(61, context.Tournament.Name);
                    }));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(62, "\n                ");
                    __builder3.OpenComponent<MudBlazor.MudTd>(63);
                    __builder3.AddComponentParameter(64, "DataLabel", (object) "Игрок");
                    __builder3.AddAttribute(65, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment) (__builder4 =>
                    {
                        __builder4.AddContent(66, context.PlayerInfo.Name);
                    }));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(67, "\n                ");
                    __builder3.OpenComponent<MudBlazor.MudTd>(68);
                    __builder3.AddComponentParameter(69, "DataLabel", (object) "Автор");
                    __builder3.AddAttribute(70, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment) (__builder4 =>
                    {
                        __builder4.AddContent(71, context.Author);
                    }));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(72, "\n                ");
                    __builder3.OpenComponent<MudBlazor.MudTd>(73);
                    __builder3.AddComponentParameter(74, "DataLabel", (object) "Причина");
                    __builder3.AddAttribute(75, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment) (__builder4 =>
                    {
                        __builder4.AddContent(76, context.Reason);
                    }));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(77, "\n                ");
                    __builder3.OpenComponent<MudBlazor.MudTd>(78);
                    __builder3.AddComponentParameter(79, "DataLabel", (object) "Дата создания");
                    __builder3.AddAttribute(80, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment) (__builder4 =>
                    {
                        // Format "g" gives the current culture's short date plus short time
                        // pattern, so the shown text depends on the culture the page runs under.
                        __builder4.AddContent(81, context.DateCreated.ToString("g"));
                    }));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(82, "\n                ");
                    __builder3.OpenComponent<MudBlazor.MudTd>(83);
                    __builder3.AddComponentParameter(84, "DataLabel", (object) "Пруф");
                    __builder3.AddAttribute(85, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment) (__builder4 =>
                    {
                        // The download link appears only when FileUrl has non-whitespace text; a
                        // null, empty or blank value leaves the cell empty. Target _blank opens
                        // the file in a new browser tab or window.
                        if (!string.IsNullOrWhiteSpace(context.FileUrl))
                        {
                            __builder4.OpenComponent<MudBlazor.MudLink>(86);
                            __builder4.AddComponentParameter(87, "Href", (object) context.FileUrl);
                            __builder4.AddComponentParameter(88, "Target", (object) "_blank");
                            __builder4.AddAttribute(89, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment) (__builder5 =>
                            {
                                __builder5.AddMarkupContent(90, "Скачать");
                            }));
                            __builder4.CloseComponent();
                        }
                    }));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(91, "\n                ");
                    __builder3.OpenComponent<MudBlazor.MudTd>(92);
                    __builder3.AddAttribute(93, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment) (__builder4 =>
                    {
                        __builder4.OpenComponent<MudBlazor.MudIconButton>(94);
                        __builder4.AddComponentParameter(95, "Icon", (object) "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M6 19c0 1.1.9 2 2 2h8c1.1 0 2-.9 2-2V7H6v12zM19 4h-3.5l-1-1h-5l-1 1H5v2h14V4z\"/>");
                        __builder4.AddComponentParameter(96, "Color", (object) Color.Error);
                        // The lambda captures this row's context, so each button passes its own
                        // record's Id. Nothing is deleted until the dialog's confirm button is
                        // pressed.
                        __builder4.AddComponentParameter(97, "OnClick", (object) EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>((object) this, (System.Action) (() => OpenDeleteDialog(context.Id))));
                        __builder4.CloseComponent();
                    }));
                    __builder3.CloseComponent();
                }));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(98, "\n\n        ");
                // The confirm dialog always stays in the render tree; isDeleteDialogOpen alone
                // decides whether it shows.
                __builder2.OpenComponent<MudBlazor.MudDialog>(99);
                __builder2.AddComponentParameter(100, "Visible", (object) this.isDeleteDialogOpen);
                // When the dialog changes its own visibility, the new value is written back to
                // isDeleteDialogOpen, so the next render does not reopen it.
                __builder2.AddComponentParameter(101, "VisibleChanged", (object) EventCallback.Factory.Create<bool>((object) this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<bool>((object) this, __value => this.isDeleteDialogOpen = __value, this.isDeleteDialogOpen)));
                __builder2.AddAttribute(102, "DialogContent", (Microsoft.AspNetCore.Components.RenderFragment) (__builder3 =>
                {
                    __builder3.OpenComponent<MudBlazor.MudText>(103);
                    __builder3.AddComponentParameter(104, "Typo", (object) Typo.h6);
                    __builder3.AddAttribute(105, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment) (__builder4 =>
                    {
                        __builder4.AddMarkupContent(106, "Вы уверены, что хотите удалить запись?");
                    }));
                    __builder3.CloseComponent();
                }));
                __builder2.AddAttribute(107, "DialogActions", (Microsoft.AspNetCore.Components.RenderFragment) (__builder3 =>
                {
                    __builder3.OpenComponent<MudBlazor.MudButton>(108);
                    __builder3.AddComponentParameter(109, "Color", (object) Color.Error);
                    __builder3.AddComponentParameter(110, "Variant", (object) Variant.Filled);
                    // The EventCallback re-renders the page after ConfirmDelete's task completes,
                    // and that render hides the dialog because the flag has been cleared by then.
                    __builder3.AddComponentParameter(111, "OnClick", (object) EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>((object) this, (Func<Task>) (() => this.ConfirmDelete())));
                    __builder3.AddAttribute(112, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment) (__builder4 =>
                    {
                        __builder4.AddMarkupContent(113, "Удалить");
                    }));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(114, "\n                ");
                    __builder3.OpenComponent<MudBlazor.MudButton>(115);
                    __builder3.AddComponentParameter(116, "Color", (object) Color.Default);
                    __builder3.AddComponentParameter(117, "Variant", (object) Variant.Text);
                    // Cancel only closes the dialog and drops the pending id; no command is sent.
                    __builder3.AddComponentParameter(118, "OnClick", (object) EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>((object) this, new System.Action(this.CancelDelete)));
                    __builder3.AddAttribute(119, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment) (__builder4 =>
                    {
                        __builder4.AddMarkupContent(120, "Отмена");
                    }));
                    __builder3.CloseComponent();
                }));
                __builder2.CloseComponent();
            }));
            __builder.CloseComponent();
        }
    }

    /// <summary>
    /// Opens the create dialog through the inherited DialogService with the current user's email
    /// and any preset tournament and player ids, then waits for it to close. A null or cancelled
    /// result leaves the list as it is. Any other result reloads the list so the new record
    /// appears.
    /// </summary>
    private async Task OpenCreateDialog(int? tournamentId = null, int? playerInfoId = null)
    {
        var result = await CreateIgnoreTournamentPlaceDialog.OpenCreateDialog(DialogService, userEmail, tournamentId, playerInfoId);
        
        if (result != null && !result.Canceled)
        {
            await LoadData();
        }
    }

    /// <summary>
    /// Awaits the base page's initialization before the first query, so the base setup is finished
    /// before any data is requested.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        await LoadData();
    }

    /// <summary>
    /// Runs one query with default parameters and replaces Records with the result. On a null
    /// result, the previous list stays on screen and an error snackbar appears; on the first load
    /// that list is empty.
    /// </summary>
    private async Task LoadData()
    {
        var query = new SelectIgnoreTournamentPlacesQuery();

        var queryResult = await this.QueryHandler.Handle(query);
        if (queryResult != null)
        {
            this.Records = queryResult.Records;
        }
        else
        {
            this.Snackbar.Add("Ошибка загрузки данных", Severity.Error);
        }
    }

    /// <summary>
    /// First step of a delete: remembers which record to remove and opens the confirm dialog. It
    /// sends nothing.
    /// </summary>
    private void OpenDeleteDialog(int id)
    {
        this.deleteRecordId = id;
        this.isDeleteDialogOpen = true;
    }

    private void CancelDelete()
    {
        this.isDeleteDialogOpen = false;
        this.deleteRecordId = null;
    }

    /// <summary>
    /// Second step of a delete. With no pending id it only closes the dialog. Otherwise it sends
    /// the delete command for the stored id, reports the outcome and resets the dialog state.
    /// </summary>
    private async Task ConfirmDelete()
    {
        if (!this.deleteRecordId.HasValue)
        {
            this.isDeleteDialogOpen = false;
            return;
        }

        var command = new DeleteIgnoreTournamentPlaceCommand
        {
            Id = this.deleteRecordId.Value
        };

        var result = await this.DeleteCommandHandler.Handle(command);
        
        // For example, a result of 1 shows the success message and reloads the list. A result of 0
        // shows the error message and leaves Records unchanged.
        if (result > 0)
        {
            this.Snackbar.Add("Запись удалена", Severity.Success);
            await this.LoadData();
        }
        else
        {
            this.Snackbar.Add("Ошибка при удалении записи", Severity.Error);
        }
        
        // This reset runs after both branches, so a failed delete also closes the dialog, and a
        // later confirm cannot reuse an old id.
        this.isDeleteDialogOpen = false;
        this.deleteRecordId = null;
    }
    
}
