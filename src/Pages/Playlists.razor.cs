/*
 * Renders an admin-only page for searching, paging, adding, editing, approving and deleting
 * playlists through a MudBlazor data grid backed by HTTP JSON endpoints. A search click switches
 * on the grid's server loading, which posts the current filters and paging to a select endpoint
 * and, when the filters have changed, to a count endpoint whose result is cached for later pages.
 * Committed cell edits, approval checkbox changes, game recalculation and deletion each post to
 * their own endpoint and then reload the grid. Expanding a row shows that playlist's videos in a
 * child component. The handlers rely on the grid reference captured during rendering, so they
 * assume the admin branch has already rendered.
 */
using CalnoLix.Models.DTOs;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using System.Linq.Expressions;
using System.Net.Http.Json;
using CalnoLix.WebUI.Components.Playlists;

namespace CalnoLix.WebUI.Pages
{
    [Route("/playlists")]
    public class Playlists : Components.BaseViewPage
    {
        /// <summary>
        /// Filled by the reference capture at the end of the grid markup and null until that grid
        /// has rendered, which is why the handlers dereference it with the null-forgiving operator.
        /// </summary>
        MudDataGrid<MafiaPlaylistDto>? dataGrid;
        /// <summary>
        /// Set for the duration of MainServerData and passed to the grid's Loading parameter, so
        /// the grid only sees whatever value was current at its last render.
        /// </summary>
        bool loading;

        /// <summary>
        /// Match count from the most recent count request, reused as TotalItems for page requests
        /// while the filters stay the same.
        /// </summary>
        int lastTotalCount;

        /// <summary>
        /// Stays false until the first search click, so the grid's automatic first load returns an
        /// empty page without calling the API.
        /// </summary>
        bool initialized;

        /// <summary>
        /// Emits nothing unless isAdmin is true. Each sequence number is a fixed constant per call
        /// site, so Blazor's diffing can match frames between renders.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (isAdmin)
            {
                builder.OpenComponent<MudStack>(0);
                builder.AddComponentParameter(1, "Row", true);
                builder.AddComponentParameter(2, "Class", "mt-2 mb-5");
                builder.AddAttribute(3, "ChildContent", (RenderFragment)(searchBuilder =>
                {
                    searchBuilder.OpenComponent<MudTextField<string>>(4);
                    searchBuilder.AddComponentParameter(5, "Label", "Введите часть названия плейлиста");
                    searchBuilder.AddComponentParameter(6, "Variant", Variant.Text);
                    searchBuilder.AddComponentParameter(7, "Value", SearchPlaylistName);
                    // Typing only stores the text; no request is made until the search button is
                    // pressed.
                    searchBuilder.AddComponentParameter(8, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => { SearchPlaylistName = value; }));
                    searchBuilder.CloseComponent();

                    searchBuilder.OpenComponent<MudCheckBox<bool?>>(10);
                    searchBuilder.AddComponentParameter(11, "Label", "Только неподтверждённые");
                    searchBuilder.AddComponentParameter(12, "Value", NonApprovedOnlyFilter);
                    // The checkbox is bool?, so the filter can be null, true or false and is sent
                    // to the API exactly as held.
                    searchBuilder.AddComponentParameter(13, "ValueChanged", EventCallback.Factory.Create<bool?>(this, (bool? value) => { NonApprovedOnlyFilter = value; }));
                    searchBuilder.CloseComponent();

                    searchBuilder.OpenComponent<MudSpacer>(15);
                    searchBuilder.CloseComponent();

                    searchBuilder.OpenComponent<MudFab>(17);
                    searchBuilder.AddComponentParameter(18, "Color", Color.Primary);
                    searchBuilder.AddComponentParameter(19, "StartIcon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M15.5 14h-.79l-.28-.27C15.41 12.59 16 11.11 16 9.5 16 5.91 13.09 3 9.5 3S3 5.91 3 9.5 5.91 16 9.5 16c1.61 0 3.09-.59 4.23-1.57l.27.28v.79l5 4.99L20.49 19l-4.99-5zm-6 0C7.01 14 5 11.99 5 9.5S7.01 5 9.5 5 14 7.01 14 9.5 11.99 14 9.5 14z\"/>");
                    // Starts the first real load and each later search.
                    searchBuilder.AddComponentParameter(20, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, SearchPlaylistsExecute));
                    searchBuilder.AddComponentParameter(21, "Size", Size.Large);
                    searchBuilder.CloseComponent();
                }));
                builder.CloseComponent();

                builder.OpenComponent<MudButton>(22);
                // Opens an empty editable row rather than a dialog.
                builder.AddComponentParameter(23, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, AddPlaylist));
                builder.AddComponentParameter(24, "Variant", Variant.Filled);
                builder.AddComponentParameter(25, "Class", "mb-2");
                builder.AddComponentParameter(26, "Color", Color.Primary);
                builder.AddAttribute(27, "ChildContent", (RenderFragment)(buttonBuilder =>
                {
                    buttonBuilder.AddContent(28, "Добавить плейлист");
                }));
                builder.CloseComponent();

                builder.OpenComponent<MudDataGrid<MafiaPlaylistDto>>(29);
                // With ServerData the grid calls MainServerData on its first load, on every page
                // change and on each ReloadServerData, passing the current page and page size.
                builder.AddComponentParameter(30, "ServerData", new Func<GridState<MafiaPlaylistDto>, Task<GridData<MafiaPlaylistDto>>>(MainServerData));
                builder.AddComponentParameter(31, "ReadOnly", false);
                builder.AddComponentParameter(32, "EditMode", (DataGridEditMode?)DataGridEditMode.Cell);
                // Manual trigger means cells become editable only through StartEditingItemAsync
                // from the row's edit button or SetEditingItemAsync in AddPlaylist; each committed
                // change raises CommittedItemChanges, which runs CommitEditing.
                builder.AddComponentParameter(33, "EditTrigger", (DataGridEditTrigger?)DataGridEditTrigger.Manual);
                builder.AddComponentParameter(34, "CommittedItemChanges", EventCallback.Factory.Create<MafiaPlaylistDto>(this, CommitEditing));
                builder.AddComponentParameter(35, "Filterable", false);
                builder.AddComponentParameter(36, "SortMode", SortMode.None);
                builder.AddComponentParameter(37, "Loading", loading);
                builder.AddComponentParameter(38, "Striped", true);
                // This becomes GridState.PageSize, so the first page asks for offset 0 and count
                // 20.
                builder.AddComponentParameter(39, "RowsPerPage", 20);
                builder.AddAttribute(40, "Columns", (RenderFragment)(columnsBuilder =>
                {
                    // Adds the expand toggle that shows ChildRowContent for a row.
                    columnsBuilder.OpenComponent<HierarchyColumn<MafiaPlaylistDto>>(41);
                    columnsBuilder.CloseComponent();

                    columnsBuilder.OpenComponent<PropertyColumn<MafiaPlaylistDto, int>>(43);
                    columnsBuilder.AddComponentParameter(44, "Property", (Expression<Func<MafiaPlaylistDto, int>>)(x => x.Id));
                    columnsBuilder.AddComponentParameter(45, "Editable", false);
                    columnsBuilder.CloseComponent();

                    columnsBuilder.OpenComponent<PropertyColumn<MafiaPlaylistDto, string>>(47);
                    columnsBuilder.AddComponentParameter(48, "Property", (Expression<Func<MafiaPlaylistDto, string>>)(x => x.Name));
                    columnsBuilder.AddComponentParameter(49, "Title", "Название");
                    columnsBuilder.CloseComponent();

                    columnsBuilder.OpenComponent<PropertyColumn<MafiaPlaylistDto, DateTime>>(51);
                    columnsBuilder.AddComponentParameter(52, "Property", (Expression<Func<MafiaPlaylistDto, DateTime>>)(x => x.CreateDate));
                    columnsBuilder.CloseComponent();

                    columnsBuilder.OpenComponent<PropertyColumn<MafiaPlaylistDto, string>>(54);
                    columnsBuilder.AddComponentParameter(55, "Property", (Expression<Func<MafiaPlaylistDto, string>>)(x => x.Url));
                    columnsBuilder.CloseComponent();

                    columnsBuilder.OpenComponent<PropertyColumn<MafiaPlaylistDto, int?>>(57);
                    columnsBuilder.AddComponentParameter(58, "Property", (Expression<Func<MafiaPlaylistDto, int?>>)(x => x.TournamentId));
                    columnsBuilder.AddComponentParameter(59, "Editable", false);
                    columnsBuilder.AddComponentParameter(60, "Required", false);
                    columnsBuilder.CloseComponent();

                    columnsBuilder.OpenComponent<TemplateColumn<MafiaPlaylistDto>>(61);
                    columnsBuilder.AddComponentParameter(66, "Editable", false);
                    columnsBuilder.AddComponentParameter(62, "CellTemplate", (RenderFragment<CellContext<MafiaPlaylistDto>>)(context => cellBuilder =>
                    {
                        // Shows parsed and expected game counts as two numbers separated by a
                        // slash, for example 7 / 10; the recalculate button refreshes them after
                        // its reload.
                        cellBuilder.AddContent(63, context.Item.GamesParsed);
                        cellBuilder.AddContent(64, " / ");
                        cellBuilder.AddContent(65, context.Item.GamesExpected);
                    }));
                    columnsBuilder.CloseComponent();

                    columnsBuilder.OpenComponent<PropertyColumn<MafiaPlaylistDto, bool?>>(67);
                    columnsBuilder.AddComponentParameter(68, "Property", (Expression<Func<MafiaPlaylistDto, bool?>>)(x => x.Approved));
                    columnsBuilder.AddComponentParameter(69, "Editable", false);
                    // The template replaces the default cell with a checkbox whose changes go to
                    // ApprovePlaylist with the row item, while Editable false keeps cell editing
                    // away from Approved.
                    columnsBuilder.AddComponentParameter(70, "CellTemplate", (RenderFragment<CellContext<MafiaPlaylistDto>>)(context => cellBuilder =>
                    {
                        cellBuilder.OpenComponent<MudCheckBox<bool?>>(71);
                        cellBuilder.AddComponentParameter(72, "Value", context.Item.Approved);
                        cellBuilder.AddComponentParameter(73, "Color", Color.Success);
                        cellBuilder.AddComponentParameter(74, "CheckedIcon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 2C6.48 2 2 6.48 2 12s4.48 10 10 10 10-4.48 10-10S17.52 2 12 2zm-2 15-5-5 1.41-1.41L10 14.17l7.59-7.59L19 8l-9 9z\"/>");
                        cellBuilder.AddComponentParameter(75, "UncheckedIcon", "<path d=\"M0 0h24v24H0V0zm0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M16.59 7.58L10 14.17l-3.59-3.58L5 12l5 5 8-8zM12 2C6.48 2 2 6.48 2 12s4.48 10 10 10 10-4.48 10-10S17.52 2 12 2zm0 18c-4.42 0-8-3.58-8-8s3.58-8 8-8 8 3.58 8 8-3.58 8-8 8z\"/>");
                        cellBuilder.AddComponentParameter(76, "UncheckedColor", Color.Dark);
                        cellBuilder.AddComponentParameter(77, "IndeterminateIcon", "<path d=\"M0 0h24v24H0V0zm0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M16.59 7.58L10 14.17l-3.59-3.58L5 12l5 5 8-8zM12 2C6.48 2 2 6.48 2 12s4.48 10 10 10 10-4.48 10-10S17.52 2 12 2zm0 18c-4.42 0-8-3.58-8-8s3.58-8 8-8 8 3.58 8 8-3.58 8-8 8z\"/>");
                        cellBuilder.AddComponentParameter(78, "ValueChanged", EventCallback.Factory.Create<bool?>(this, (bool? v) => ApprovePlaylist(v, context.Item)));
                        cellBuilder.CloseComponent();
                    }));
                    columnsBuilder.CloseComponent();

                    columnsBuilder.OpenComponent<TemplateColumn<MafiaPlaylistDto>>(80);
                    columnsBuilder.AddComponentParameter(79, "Editable", false);
                    columnsBuilder.AddComponentParameter(81, "CellClass", "d-flex justify-end");
                    columnsBuilder.AddComponentParameter(82, "CellTemplate", (RenderFragment<CellContext<MafiaPlaylistDto>>)(editingContext => cellBuilder =>
                    {
                        cellBuilder.OpenComponent<MudStack>(83);
                        cellBuilder.AddComponentParameter(84, "Row", true);
                        cellBuilder.AddAttribute(85, "ChildContent", (RenderFragment)(actionsBuilder =>
                        {
                            actionsBuilder.OpenComponent<MudIconButton>(86);
                            actionsBuilder.AddComponentParameter(87, "Size", Size.Small);
                            actionsBuilder.AddComponentParameter(88, "Icon", "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><g><path d=\"M19,3H5C3.9,3,3,3.9,3,5v14c0,1.1,0.9,2,2,2h14c1.1,0,2-0.9,2-2V5C21,3.9,20.1,3,19,3z M19,19H5V5h14V19z\"/><rect height=\"1.5\" width=\"5\" x=\"6.25\" y=\"7.72\"/><rect height=\"1.5\" width=\"5\" x=\"13\" y=\"15.75\"/><rect height=\"1.5\" width=\"5\" x=\"13\" y=\"13.25\"/><polygon points=\"8,18 9.5,18 9.5,16 11.5,16 11.5,14.5 9.5,14.5 9.5,12.5 8,12.5 8,14.5 6,14.5 6,16 8,16\"/><polygon points=\"14.09,10.95 15.5,9.54 16.91,10.95 17.97,9.89 16.56,8.47 17.97,7.06 16.91,6 15.5,7.41 14.09,6 13.03,7.06 14.44,8.47 13.03,9.89\"/></g></g>");
                            // Asks the server to recount this playlist's games, then reloads the
                            // grid.
                            actionsBuilder.AddComponentParameter(89, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => RecalculateGames(editingContext.Item)));
                            actionsBuilder.CloseComponent();

                            actionsBuilder.OpenComponent<MudIconButton>(91);
                            actionsBuilder.AddComponentParameter(92, "Size", Size.Small);
                            actionsBuilder.AddComponentParameter(93, "Icon", "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M14.06 9.02l.92.92L5.92 19H5v-.92l9.06-9.06M17.66 3c-.25 0-.51.1-.7.29l-1.83 1.83 3.75 3.75 1.83-1.83c.39-.39.39-1.02 0-1.41l-2.34-2.34c-.2-.2-.45-.29-.71-.29zm-3.6 3.19L3 17.25V21h3.75L17.81 9.94l-3.75-3.75z\"/>");
                            // Puts this row into cell edit mode; saving the edits raises
                            // CommittedItemChanges for the row.
                            actionsBuilder.AddComponentParameter(94, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, editingContext.Actions.StartEditingItemAsync));
                            actionsBuilder.CloseComponent();

                            actionsBuilder.OpenComponent<MudIconButton>(96);
                            actionsBuilder.AddComponentParameter(97, "Size", Size.Small);
                            actionsBuilder.AddComponentParameter(98, "Icon", "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M16 9v10H8V9h8m-1.5-6h-5l-1 1H5v2h14V4h-3.5l-1-1zM18 7H6v12c0 1.1.9 2 2 2h8c1.1 0 2-.9 2-2V7z\"/>");
                            // Removes the playlist after a confirmation dialog.
                            actionsBuilder.AddComponentParameter(99, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => DeleteVideo(editingContext.Item)));
                            actionsBuilder.CloseComponent();
                        }));
                        cellBuilder.CloseComponent();
                    }));
                    columnsBuilder.CloseComponent();
                }));
                // Passes the expanded row's playlist and the page's admin and login flags to the
                // child component that lists its videos.
                builder.AddAttribute(100, "ChildRowContent", (RenderFragment<CellContext<MafiaPlaylistDto>>)(context => rowBuilder =>
                {
                    rowBuilder.OpenComponent<MafiaVideosInPlaylistComponent>(101);
                    rowBuilder.AddComponentParameter(102, "Playlist", context.Item);
                    rowBuilder.AddComponentParameter(103, "IsAdmin", isAdmin);
                    rowBuilder.AddComponentParameter(104, "LoggedIn", loggedIn);
                    rowBuilder.CloseComponent();
                }));
                builder.AddAttribute(105, "PagerContent", (RenderFragment)(pagerBuilder =>
                {
                    pagerBuilder.OpenComponent<MudDataGridPager<MafiaPlaylistDto>>(106);
                    pagerBuilder.CloseComponent();
                }));
                // Stores the grid instance on every render so the handlers below can reload, page
                // or edit it.
                builder.AddComponentReferenceCapture(107, value => dataGrid = (MudDataGrid<MafiaPlaylistDto>)value);
                builder.CloseComponent();
            }
        }

        string SearchPlaylistName { get; set; }
        bool? NonApprovedOnlyFilter { get; set; }

        string? lastSearchString { get; set; }
        bool? lastNonApprovedOnlyFilter { get; set; }

        /// <summary>
        /// Feeds the grid one page at a time: it posts the filters with an offset and count for the
        /// items, and fetches the total only when the filters differ from the last ones it counted.
        /// </summary>
        async Task<GridData<MafiaPlaylistDto>> MainServerData(GridState<MafiaPlaylistDto> arg)
        {
            try
            {
                if (!initialized)
                {
                    // Before the first search, the grid's automatic load gets an empty page with a
                    // total of 0.
                    return new GridData<MafiaPlaylistDto>() { Items = new List<MafiaPlaylistDto>(), TotalItems = 0 };
                }

                loading = true;
                // Offset is page index times page size, so the third page (index 2) of 20 rows
                // asks for offset 40 and count 20.
                var responseHttp = await HttpClient.PostAsJsonAsync("/api/playlists_select_all", new SelectPlaylistsFilterDto()
                {
                    Offset = arg.Page * arg.PageSize,
                    Count = arg.PageSize,
                    PlaylistNameFilter = SearchPlaylistName,
                    NonApprovedOnlyFilter = NonApprovedOnlyFilter
                });
                var playlists = await responseHttp.Content.ReadFromJsonAsync<List<MafiaPlaylistDto>>();

                // A null body yields an empty page with a total of 0 but leaves lastTotalCount and
                // the remembered filters unchanged.
                if (playlists == null)
                {
                    return new GridData<MafiaPlaylistDto>() { Items = new List<MafiaPlaylistDto>(), TotalItems = 0 };
                }

                // When the current search text or filter is null, the remembered value becomes
                // null too, so the count is requested on every load, not only after a filter
                // change. Otherwise reloads after add, delete or edit reuse the cached total.
                if (SearchPlaylistName != lastSearchString || lastSearchString == null || lastNonApprovedOnlyFilter == null || lastNonApprovedOnlyFilter != NonApprovedOnlyFilter)
                {
                    var countHttp = await HttpClient.PostAsJsonAsync("/api/playlists_select_all_count", new SelectPlaylistsFilterDto()
                    {
                        PlaylistNameFilter = SearchPlaylistName,
                        NonApprovedOnlyFilter = NonApprovedOnlyFilter
                    });
                    var count = await countHttp.Content.ReadFromJsonAsync<int>();
                    lastTotalCount = count;

                    lastSearchString = SearchPlaylistName;
                    lastNonApprovedOnlyFilter = NonApprovedOnlyFilter;

                    return new GridData<MafiaPlaylistDto>() { Items = playlists, TotalItems = lastTotalCount };
                }
                else
                {
                    return new GridData<MafiaPlaylistDto>() { Items = playlists, TotalItems = lastTotalCount };
                }
            }
            finally
            {
                // Resets the flag even when a request throws; the exception still reaches the
                // grid.
                loading = false;
            }
        }

        /// <summary>
        /// Must set initialized before reloading, or MainServerData would return an empty page
        /// again. The page is reset to 0 so a new filter starts at offset 0 instead of a page that
        /// may lie past its results.
        /// </summary>
        private async Task SearchPlaylistsExecute()
        {
            initialized = true;
            dataGrid!.CurrentPage = 0;
            await dataGrid.ReloadServerData();
        }

        /// <summary>
        /// Id keeps its default, which CommitEditing treats as a new playlist; only CreateDate is
        /// prefilled with local time.
        /// </summary>
        private async Task AddPlaylist()
        {
            await dataGrid!.SetEditingItemAsync(new MafiaPlaylistDto()
            {
                CreateDate = DateTime.Now
            });
        }

        /// <summary>
        /// Sends the whole item to a single add-or-update endpoint, then reloads so the grid shows
        /// what the server now holds. It is also reused by ApprovePlaylist after it flips Approved.
        /// </summary>
        private async Task CommitEditing(MafiaPlaylistDto playlist)
        {
            var response = await HttpClient.PostAsJsonAsync("/api/playlist_add_or_update", playlist);
            // A new row learns its id, so the next field committed updates it instead of adding another.
            if (playlist.Id == 0 && response.IsSuccessStatusCode) playlist.Id = await response.Content.ReadFromJsonAsync<int>();
            await dataGrid!.ReloadServerData();
        }

        /// <summary>
        /// ShowMessageBox yields a nullable bool, and only an explicit true deletes by id. The grid
        /// reloads even when the dialog is cancelled or dismissed.
        /// </summary>
        private async Task DeleteVideo(MafiaPlaylistDto playlist)
        {
            var res = await DialogService.ShowMessageBox("Warning", $"Удалить видео {playlist.Name}?", yesText: "Удалить!", cancelText: "Отмена");
            if (res.HasValue && res.Value)
            {
                await HttpClient.PostAsJsonAsync("/api/playlist_delete_by_id", playlist.Id);
            }
            await dataGrid!.ReloadServerData();
        }

        /// <summary>
        /// Posts only the id; the grid reload picks up the new counts from the server.
        /// </summary>
        private async Task RecalculateGames(MafiaPlaylistDto playlist)
        {
            await HttpClient.PostAsJsonAsync("/api/playlists_recalculate_games_count", playlist.Id);
            await dataGrid!.ReloadServerData();
        }

        /// <summary>
        /// A null or false checkbox value both count as not approved. The item is changed and saved
        /// only when its Approved state actually differs, so repeated events with the same value
        /// send no request.
        /// </summary>
        private async Task ApprovePlaylist(bool? obj, MafiaPlaylistDto playlist)
        {
            if (obj is true)
            {
                if (playlist.Approved != true)
                {
                    playlist.Approved = true;
                    await CommitEditing(playlist);
                }
            }
            else
            {
                if (playlist.Approved == true)
                {
                    playlist.Approved = false;
                    await CommitEditing(playlist);
                }
            }
        }

        /// <summary>
        /// Supplies the confirmation dialog used by DeleteVideo.
        /// </summary>
        [Inject] private IDialogService DialogService { get; set; }
    }
}
