/*
 * Shows a page that lists tournament parsing requests in a MudBlazor data grid and lets the user
 * add, edit and delete them through the backend API. The markup is built in code: BuildRenderTree
 * lays out a toolbar and the grid, and the helper builders supply the columns, cell editors and
 * row buttons. Rows are loaded in full from the server by MainServerData, and each commit or
 * delete is followed by a reload. The editors write user input straight into the row's DTO, which
 * the grid then passes to CommitEditing to be saved. An admin flag read from local storage during
 * initialization decides which columns are shown or editable.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Blazored.LocalStorage;
using CalnoLix.Models.DTOs;
using CalnoLix.WebUI.Components;
using CalnoLix.WebUI.Components.Tournaments;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MudBlazor;

namespace CalnoLix.WebUI.Pages;

/// <summary>
/// Page component reached at the route above. It has no markup file, so every element is emitted by
/// the render-tree builders below.
/// </summary>
[Route("/parsing_requests")]
public class TournamentParsingRequests : BaseViewPage
{
    private const string PlaylistHint = "Например: https://www.youtube.com/playlist?list=XXXXXX";
    private const string RatingHint = "Например: https://imafia.org/tournament/### или https://mafiaworldtour.com/tournaments/###";

    [Inject] private IDialogService DialogService { get; set; }
    [Inject] private ILocalStorageService localStorage { get; set; }
    [Inject] private HttpClient httpClient { get; set; }
    /// <summary>
    /// Set by the component reference capture in BuildRenderTree, so it is null until the first
    /// render completes. The toolbar and commit handlers call into it and assume the grid has
    /// already rendered.
    /// </summary>
    MudDataGrid<MafiaTournamentParsingRequestDto> dataGrid;
    /// <summary>
    /// True when local storage holds an "admin" key. BuildColumns reads it on every render, so the
    /// columns pick up the value once OnInitializedAsync sets it.
    /// </summary>
    private bool admin = false;

    /// <summary>
    /// Sequence numbers must stay fixed for each call site, because Blazor matches them between
    /// renders to diff the tree. Cells are edited one at a time with a manual trigger, so editing
    /// starts only through the row edit button or the add button. A finished edit goes to
    /// CommitEditing, and the start of an edit goes to EditingStarted.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudGrid>(0);
        builder.AddAttribute(1, "Class", "mb-2 mt-2");
        builder.AddAttribute(2, "ChildContent", (RenderFragment)BuildToolbar);
        builder.CloseComponent();

        builder.OpenComponent<MudDataGrid<MafiaTournamentParsingRequestDto>>(3);
        builder.AddAttribute(4, "ServerData", new Func<GridState<MafiaTournamentParsingRequestDto>, Task<GridData<MafiaTournamentParsingRequestDto>>>(MainServerData));
        builder.AddAttribute(5, "ReadOnly", false);
        builder.AddAttribute(6, "EditMode", (DataGridEditMode?)DataGridEditMode.Cell);
        builder.AddAttribute(7, "EditTrigger", (DataGridEditTrigger?)DataGridEditTrigger.Manual);
        builder.AddAttribute(8, "EditDialogOptions", new DialogOptions { FullWidth = true });
        builder.AddAttribute(9, "CommittedItemChanges", EventCallback.Factory.Create<MafiaTournamentParsingRequestDto>(this, CommitEditing));
        builder.AddAttribute(10, "StartedEditingItem", EventCallback.Factory.Create<MafiaTournamentParsingRequestDto>(this, EditingStarted));
        builder.AddAttribute(11, "Columns", (RenderFragment)BuildColumns);
        builder.AddAttribute(12, "PagerContent", (RenderFragment)(pager =>
        {
            pager.OpenComponent<MudDataGridPager<MafiaTournamentParsingRequestDto>>(0);
            pager.CloseComponent();
        }));
        builder.AddComponentReferenceCapture(13, reference => dataGrid = (MudDataGrid<MafiaTournamentParsingRequestDto>)reference);
        builder.CloseComponent();
    }

    /// <summary>
    /// The add button opens the editor on a blank DTO. The search button resets the grid to the
    /// first page and reloads it.
    /// </summary>
    private void BuildToolbar(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudButton>(0);
        builder.AddAttribute(1, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, AddNewParsingRequest));
        builder.AddAttribute(2, "Variant", Variant.Filled);
        builder.AddAttribute(3, "Color", Color.Primary);
        builder.AddAttribute(4, "ChildContent", (RenderFragment)(content => content.AddContent(0, "Добавьте мой турнир\\серию на этот сайт")));
        builder.CloseComponent();

        builder.OpenComponent<MudSpacer>(5);
        builder.CloseComponent();

        builder.OpenComponent<MudFab>(6);
        builder.AddAttribute(7, "Color", Color.Primary);
        builder.AddAttribute(8, "StartIcon", Icons.Material.Filled.Search);
        builder.AddAttribute(9, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, SearchRequestsExecute));
        builder.AddAttribute(10, "Size", Size.Large);
        builder.AddAttribute(11, "Class", "mr-10");
        builder.CloseComponent();
    }

    /// <summary>
    /// Columns in display order: a hidden Id, two URL template columns with custom editors, Status,
    /// Author, ParsingMethod and a trailing action column. Status is editable only for an admin.
    /// Author and ParsingMethod are hidden unless admin is true.
    /// </summary>
    private void BuildColumns(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PropertyColumn<MafiaTournamentParsingRequestDto, int>>(0);
        builder.AddAttribute(1, "Property", (Expression<Func<MafiaTournamentParsingRequestDto, int>>)(x => x.Id));
        builder.AddAttribute(2, "Sortable", (bool?)false);
        builder.AddAttribute(3, "IsEditable", "false");
        builder.AddAttribute(4, "Editable", false);
        builder.AddAttribute(5, "Hidden", true);
        builder.CloseComponent();

        // Each header shows the column title with the example hint as a tooltip. Cells show the
        // raw stored string, which may be a URL or an id that one of the search pickers put there.
        builder.OpenComponent<TemplateColumn<MafiaTournamentParsingRequestDto>>(10);
        builder.AddAttribute(11, "IsEditable", "true");
        builder.AddAttribute(12, "HeaderTemplate", (RenderFragment<HeaderContext<MafiaTournamentParsingRequestDto>>)(context =>
            header => BuildHeaderTooltip(header, PlaylistHint, "Ссылка на ютуб плейлист или видео")));
        builder.AddAttribute(13, "CellTemplate", (RenderFragment<CellContext<MafiaTournamentParsingRequestDto>>)(context =>
            cell => cell.AddContent(0, context.Item.PlaylistOrVideoUrl)));
        builder.AddAttribute(14, "EditTemplate", (RenderFragment<CellContext<MafiaTournamentParsingRequestDto>>)(context =>
            editor => BuildPlaylistEditor(editor, context.Item)));
        builder.CloseComponent();

        builder.OpenComponent<TemplateColumn<MafiaTournamentParsingRequestDto>>(20);
        builder.AddAttribute(21, "IsEditable", "true");
        builder.AddAttribute(22, "HeaderTemplate", (RenderFragment<HeaderContext<MafiaTournamentParsingRequestDto>>)(context =>
            header => BuildHeaderTooltip(header, RatingHint, "Ссылка на страницу рейтинга")));
        builder.AddAttribute(23, "CellTemplate", (RenderFragment<CellContext<MafiaTournamentParsingRequestDto>>)(context =>
            cell => cell.AddContent(0, context.Item.TournamentUrl)));
        builder.AddAttribute(24, "EditTemplate", (RenderFragment<CellContext<MafiaTournamentParsingRequestDto>>)(context =>
            editor => BuildTournamentEditor(editor, context.Item)));
        builder.CloseComponent();

        builder.OpenComponent<PropertyColumn<MafiaTournamentParsingRequestDto, string>>(30);
        builder.AddAttribute(31, "Property", (Expression<Func<MafiaTournamentParsingRequestDto, string>>)(x => x.Status));
        builder.AddAttribute(32, "Editable", admin);
        builder.AddAttribute(33, "Required", false);
        builder.CloseComponent();

        builder.OpenComponent<PropertyColumn<MafiaTournamentParsingRequestDto, string>>(40);
        builder.AddAttribute(41, "Property", (Expression<Func<MafiaTournamentParsingRequestDto, string>>)(x => x.Author));
        builder.AddAttribute(42, "Editable", true);
        builder.AddAttribute(43, "Required", false);
        builder.AddAttribute(44, "Hidden", !admin);
        builder.CloseComponent();

        builder.OpenComponent<PropertyColumn<MafiaTournamentParsingRequestDto, int?>>(50);
        builder.AddAttribute(51, "Property", (Expression<Func<MafiaTournamentParsingRequestDto, int?>>)(x => x.ParsingMethod));
        builder.AddAttribute(52, "Editable", true);
        builder.AddAttribute(53, "Required", false);
        builder.AddAttribute(54, "Hidden", !admin);
        builder.CloseComponent();

        builder.OpenComponent<TemplateColumn<MafiaTournamentParsingRequestDto>>(60);
        builder.AddAttribute(61, "CellClass", "d-flex justify-end");
        builder.AddAttribute(63, "Editable", false);
        builder.AddAttribute(62, "CellTemplate", (RenderFragment<CellContext<MafiaTournamentParsingRequestDto>>)(editingContext =>
            cell => BuildRowActions(cell, editingContext)));
        builder.CloseComponent();
    }

    /// <summary>
    /// Static helper shared by both URL columns. It wraps the title text in a tooltip placed to the
    /// right.
    /// </summary>
    private static void BuildHeaderTooltip(RenderTreeBuilder builder, string hint, string title)
    {
        builder.OpenComponent<MudTooltip>(0);
        builder.AddAttribute(1, "Text", hint);
        builder.AddAttribute(2, "Color", Color.Primary);
        builder.AddAttribute(3, "Placement", Placement.Right);
        builder.AddAttribute(4, "ChildContent", (RenderFragment)(content => content.AddContent(0, title)));
        builder.CloseComponent();
    }

    /// <summary>
    /// Gives two ways to fill PlaylistOrVideoUrl: pick an existing playlist from the autocomplete,
    /// or type a link into the text field. Both write to the same property, so whichever is used
    /// last wins.
    /// </summary>
    private void BuildPlaylistEditor(RenderTreeBuilder builder, MafiaTournamentParsingRequestDto parsingRequest)
    {
        // No search is sent until four characters are typed, and a search waits for a 1000 ms
        // pause in typing. A null MaxItems lets the autocomplete show every result returned.
        builder.OpenComponent<MudAutocomplete<MafiaPlaylistDto>>(0);
        builder.AddAttribute(1, "ValueChanged", EventCallback.Factory.Create<MafiaPlaylistDto>(this, playlist => SearchPlaylistChanged(playlist, parsingRequest)));
        builder.AddAttribute(2, "SearchFunc", new Func<string, CancellationToken, Task<IEnumerable<MafiaPlaylistDto>?>>(SearchPlaylistFunc));
        builder.AddAttribute(3, "Label", "Выбрать существующий плейлист");
        builder.AddAttribute(4, "ToStringFunc", new Func<MafiaPlaylistDto, string>(playlist => playlist.Name));
        builder.AddAttribute(5, "MinCharacters", 4);
        builder.AddAttribute(6, "MaxItems", (int?)null);
        builder.AddAttribute(7, "DebounceInterval", 1000);
        builder.CloseComponent();

        BuildUrlField(builder, "Ссылка на плейлист\\видео", PlaylistHint, parsingRequest.PlaylistOrVideoUrl,
            value => parsingRequest.PlaylistOrVideoUrl = value);
    }

    /// <summary>
    /// Like the playlist editor, a tournament picked in the search component and a typed rating
    /// link both end up in TournamentUrl.
    /// </summary>
    private void BuildTournamentEditor(RenderTreeBuilder builder, MafiaTournamentParsingRequestDto parsingRequest)
    {
        builder.OpenComponent<SearchTournamentComponent>(0);
        builder.AddAttribute(1, "TournamentChanged", EventCallback.Factory.Create<MafiaTournamentDto>(this, tournament => SearchTournamentChanged(tournament, parsingRequest)));
        builder.CloseComponent();

        BuildUrlField(builder, "Ссылка на страницу рейтинга", RatingHint, parsingRequest.TournamentUrl,
            value => parsingRequest.TournamentUrl = value);
    }

    /// <summary>
    /// Uses sequence numbers from 20 upward so they do not clash with the component at 0 that the
    /// caller has already added to the same builder. With Immediate set, each keystroke calls
    /// setValue, which writes into the DTO being edited before the grid commits it.
    /// </summary>
    private void BuildUrlField(RenderTreeBuilder builder, string label, string hint, string value, Action<string> setValue)
    {
        builder.OpenComponent<MudTextField<string>>(20);
        builder.AddAttribute(21, "Variant", Variant.Outlined);
        builder.AddAttribute(22, "Label", label);
        builder.AddAttribute(23, "HelperText", hint);
        builder.AddAttribute(24, "ShrinkLabel", true);
        builder.AddAttribute(25, "FullWidth", true);
        builder.AddAttribute(26, "Immediate", true);
        builder.AddAttribute(27, "Class", "mt-5");
        builder.AddAttribute(28, "Value", value);
        builder.AddAttribute(29, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
        builder.CloseComponent();
    }

    /// <summary>
    /// The edit button starts editing through the cell's own context, which later raises
    /// StartedEditingItem and CommittedItemChanges. The delete button passes the row item to
    /// DeleteParsingRequest.
    /// </summary>
    private void BuildRowActions(RenderTreeBuilder builder, CellContext<MafiaTournamentParsingRequestDto> editingContext)
    {
        builder.OpenComponent<MudStack>(0);
        builder.AddAttribute(1, "Row", true);
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(buttons =>
        {
            buttons.OpenComponent<MudIconButton>(0);
            buttons.AddAttribute(1, "Size", Size.Small);
            buttons.AddAttribute(2, "Icon", Icons.Material.Outlined.Edit);
            buttons.AddAttribute(3, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, editingContext.Actions.StartEditingItemAsync));
            buttons.CloseComponent();

            buttons.OpenComponent<MudIconButton>(4);
            buttons.AddAttribute(5, "Size", Size.Small);
            buttons.AddAttribute(6, "Icon", Icons.Material.Outlined.Delete);
            buttons.AddAttribute(7, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => DeleteParsingRequest(editingContext.Item)));
            buttons.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// The admin flag depends only on whether the key exists, not on the value stored under it.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        admin = await localStorage.ContainKeyAsync("admin");
    }
    
    /// <summary>
    /// Going back to page 0 before reloading keeps the pager from pointing past the end of a
    /// reloaded list.
    /// </summary>
    protected async Task SearchRequestsExecute()
    {
        dataGrid.CurrentPage = 0;
        await dataGrid.ReloadServerData();
    }

    /// <summary>
    /// Opens the editor on an empty DTO whose Id is 0, which CommitEditing treats as a new request.
    /// </summary>
    async Task AddNewParsingRequest()
    {
        await dataGrid.SetEditingItemAsync(new MafiaTournamentParsingRequestDto());
    }
    
    /// <summary>
    /// The grid calls this after each committed change. The reload runs even when the post fails,
    /// so the grid shows whatever the server actually holds.
    /// </summary>
    async Task CommitEditing(MafiaTournamentParsingRequestDto parsingRequestDto)
    {
        var response = await httpClient.PostAsJsonAsync("/api/parsing_requests_add_or_update", parsingRequestDto);
        // A new request learns its id, so the next field committed updates it instead of adding another.
        if (parsingRequestDto.Id == 0 && response.IsSuccessStatusCode) parsingRequestDto.Id = await response.Content.ReadFromJsonAsync<int>();
        await dataGrid.ReloadServerData();
    }

    /// <summary>
    /// ShowMessageBox returns a nullable bool: true for the delete button, false for cancel, and
    /// null when the box is dismissed. Only true sends the delete. The grid is reloaded in every
    /// case.
    /// </summary>
    async Task DeleteParsingRequest(MafiaTournamentParsingRequestDto tournamentParsingRequestDto)
    {
        var result = await DialogService.ShowMessageBox("Предупреждение", $"Удалить запрос?", "Удалить!", null, "Отмена", null);
        if (result != null && result.Value)
        {
            await httpClient.PostAsJsonAsync("/api/parsing_requests_delete_by_id", tournamentParsingRequestDto.Id);
        }

        await dataGrid.ReloadServerData();
    }
    
    /// <summary>
    /// Ignores the paging, sorting and filter state in arg and asks the server for every request.
    /// TotalItems is set to the number of rows received.
    /// </summary>
    private async Task<GridData<MafiaTournamentParsingRequestDto>> MainServerData(GridState<MafiaTournamentParsingRequestDto> arg)
    {
        // The initialized flag comes from the base page. Until it is set, an empty result is
        // returned and no request goes to the server.
        if (initialized)
        {
            var data = await httpClient.GetFromJsonAsync<List<MafiaTournamentParsingRequestDto>>("/api/parsing_requests_select_all");
            return await Task.FromResult(new GridData<MafiaTournamentParsingRequestDto>
            {
                Items = data,
                TotalItems = data.Count
            });
        }

        return await Task.FromResult(new GridData<MafiaTournamentParsingRequestDto>
        {
            Items = new List<MafiaTournamentParsingRequestDto>(),
            TotalItems = 0
        });
    }

    /// <summary>
    /// Fills the author from the "email" value in local storage only when the row has none. This
    /// stamps new requests with the current user without overwriting an existing author.
    /// </summary>
    private async Task EditingStarted(MafiaTournamentParsingRequestDto parsingRequestDto)
    {
        if (string.IsNullOrEmpty(parsingRequestDto.Author))
            parsingRequestDto.Author = await localStorage.GetItemAsync<string>("email");
    }
    /// <summary>
    /// The text typed into the autocomplete is sent as the name filter. Results are capped at the
    /// first 30 matches, starting from offset 0.
    /// </summary>
    private async Task<IEnumerable<MafiaPlaylistDto>?> SearchPlaylistFunc(string arg, CancellationToken token)
    {
        var requestPlaylists = await HttpClient.PostAsJsonAsync("/api/playlists_select_all", new SelectPlaylistsFilterDto
        {
            PlaylistNameFilter = arg,
            Offset = 0,
            Count = 30
        });
        return await requestPlaylists.Content.ReadFromJsonAsync<List<MafiaPlaylistDto>>();
    }
    /// <summary>
    /// Stores the chosen playlist's Id as text in the URL field. A saved request can therefore hold
    /// either a link or a playlist id there.
    /// </summary>
    private void SearchPlaylistChanged(MafiaPlaylistDto playlist, MafiaTournamentParsingRequestDto parsingRequest)
    {
        parsingRequest.PlaylistOrVideoUrl = playlist.Id.ToString();
    }
    /// <summary>
    /// Stores the chosen tournament's Id as text in TournamentUrl. It then asks for a re-render so
    /// the text field below the picker shows the new value.
    /// </summary>
    private void SearchTournamentChanged(MafiaTournamentDto tournament, MafiaTournamentParsingRequestDto parsingRequest)
    {
        parsingRequest.TournamentUrl = tournament.Id.ToString();
        StateHasChanged();
    }
}
