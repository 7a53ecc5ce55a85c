/*
 * Renders a tournament's closed table as a tab. Users for whom CheckSubscribed returns false see a
 * teaser with a subscribe button. Everyone else sees, depending on state, a loader, a retry alert,
 * an empty-state alert, or a toolbar with a sortable data grid of places. LoadPlacesAsync fills
 * Places through the injected query handler. It runs on parameter changes, when the
 * estimated-points switch flips, and from the retry and refresh buttons, and the Loading,
 * LoadFailed and Places values it sets decide which branch BuildRenderTree draws. Clicking a row
 * opens a dialog with that player's place data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using CalnoLix.Models.DTOs.TournamentSummary;
using CalnoLix.Models.Queries.Tournaments;
using CalnoLix.Models.QueryResults;
using CalnoLix.WebUI.Services.Interfaces;

namespace CalnoLix.WebUI.Components.TournamentSummary;

/// <summary>
/// The markup is built in code. Each helper opens a region at the caller's sequence number, so the
/// helper's own sequence numbers can restart at 0 without clashing with the caller's.
/// </summary>
public class ClosedTableTab : BaseViewComponent
{
    /// <summary>
    /// SVG path markup strings, passed as the Icon or StartIcon parameter of MudBlazor components.
    /// </summary>
    private const string LockIcon =
        "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M18 8h-1V6c0-2.76-2.24-5-5-5S7 3.24 7 6v2H6c-1.1 0-2 .9-2 2v10c0 1.1.9 2 2 2h12c1.1 0 2-.9 2-2V10c0-1.1-.9-2-2-2zm-6 9c-1.1 0-2-.9-2-2s.9-2 2-2 2 .9 2 2-.9 2-2 2zm3.1-9H8.9V6c0-1.71 1.39-3.1 3.1-3.1 1.71 0 3.1 1.39 3.1 3.1v2z\"/>";

    private const string InfoIcon =
        "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M11 7h2v2h-2zm0 4h2v6h-2zm1-9C6.48 2 2 6.48 2 12s4.48 10 10 10 10-4.48 10-10S17.52 2 12 2zm0 18c-4.41 0-8-3.59-8-8s3.59-8 8-8 8 3.59 8 8-3.59 8-8 8z\"/>";

    private const string RefreshIcon =
        "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M17.65 6.35C16.2 4.9 14.21 4 12 4c-4.42 0-7.99 3.58-7.99 8s3.57 8 7.99 8c3.73 0 6.84-2.55 7.73-6h-2.08c-.82 2.33-3.04 4-5.65 4-3.31 0-6-2.69-6-6s2.69-6 6-6c1.66 0 3.14.69 4.22 1.78L13 11h7V4l-2.35 2.35z\"/>";

    /// <summary>
    /// These record the tournament id and switch value for which Places was last filled from a
    /// non-null result. LoadPlacesAsync compares them to skip repeat queries and resets them to 0
    /// and false whenever it clears the table, so the next call queries again.
    /// </summary>
    private int lastLoadedTournamentId;
    private bool lastLoadedUseEstimatedAddPoints;

    [Parameter]
    public int TournamentId { get; set; }
    [Inject] private IBrowserQueryHandler<TournamentGetClosedTableQuery, TournamentGetClosedTableQueryResult>
        TournamentGetClosedTableQueryHandler { get; set; }

    private List<ClosedTableTournamentPlaceDto> Places { get; set; } = new List<ClosedTableTournamentPlaceDto>();
    private bool Loading { get; set; }
    private bool LoadFailed { get; set; }
    /// <summary>
    /// Bound to the toolbar switch. The value is sent with the query and also decides whether the
    /// "~+" column and the dialog's estimated points are shown.
    /// </summary>
    private bool UseEstimatedAddPoints { get; set; }

    /// <summary>
    /// Branches are checked in a fixed order: subscription first, then Loading, then LoadFailed,
    /// then an empty list. A failed or in-progress load therefore hides any previously loaded grid.
    /// Each branch uses its own sequence numbers so the diff never confuses one branch's content
    /// with another's.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "ts-closed-table-root");

        if (!CheckSubscribed())
        {
            BuildTeaser(builder, 2);
        }
        else if (Loading)
        {
            // While a reload runs, including one started by the switch or a refresh button, this
            // loader replaces the toolbar and grid entirely.
            builder.AddMarkupContent(3,
                "<div class=\"ts-loader ts-loader-inline\"><div class=\"ts-loader-spinner\"></div>" +
                "<span class=\"ts-loader-text\">Строим закрытую таблицу...</span></div>");
        }
        else if (LoadFailed)
        {
            BuildLoadFailedAlert(builder, 4);
        }
        else if (Places.Count == 0)
        {
            // This alert appears when the handler returned a non-null but empty result.
            // LoadPlacesAsync still records the id and switch value in that case, so a parameter
            // set with the same values does not query again. Only the refresh path forces another
            // query.
            builder.OpenComponent<MudAlert>(5);
            builder.AddComponentParameter(6, "Severity", Severity.Info);
            builder.AddComponentParameter(7, "Variant", Variant.Outlined);
            builder.AddComponentParameter(8, "Dense", true);
            builder.AddAttribute(9, "ChildContent", (RenderFragment)(alert =>
                alert.AddContent(0, "Не удалось построить предварительную закрытую таблицу для этого турнира.")));
            builder.CloseComponent();
        }
        else
        {
            BuildToolbar(builder, 10);

            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", "ts-closed-table-grid-wrap");
            BuildGrid(builder, 13);
            builder.CloseElement();
        }

        builder.CloseElement();
    }

    /// <summary>
    /// The teaser shown instead of the table. Its button calls OpenSubscribeDialog, which comes
    /// from the base component.
    /// </summary>
    private void BuildTeaser(RenderTreeBuilder builder, int sequence)
    {
        builder.OpenRegion(sequence);

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "ts-closed-table-teaser");

        builder.OpenComponent<MudIcon>(2);
        builder.AddComponentParameter(3, "Icon", LockIcon);
        builder.AddComponentParameter(4, "Size", Size.Large);
        builder.CloseComponent();

        builder.OpenComponent<MudText>(5);
        builder.AddComponentParameter(6, "Typo", Typo.h6);
        builder.AddComponentParameter(7, "Class", "ts-closed-table-teaser-title");
        builder.AddAttribute(8, "ChildContent", (RenderFragment)(text =>
            text.AddContent(0, "Закрытая таблица турнира")));
        builder.CloseComponent();

        builder.OpenComponent<MudText>(9);
        builder.AddComponentParameter(10, "Typo", Typo.body2);
        builder.AddComponentParameter(11, "Class", "ts-closed-table-teaser-description");
        builder.AddAttribute(12, "ChildContent", (RenderFragment)(text =>
            text.AddContent(0,
                "Показывает предварительное распределение мест и очков по закрытой таблице турнира. Доступно только по премиум-подписке.")));
        builder.CloseComponent();

        builder.OpenComponent<MudButton>(13);
        builder.AddComponentParameter(14, "Variant", Variant.Filled);
        builder.AddComponentParameter(15, "Color", Color.Primary);
        builder.AddComponentParameter(16, "Class", "premium-button ts-closed-table-subscribe-button");
        builder.AddComponentParameter(17, "OnClick",
            EventCallback.Factory.Create<MouseEventArgs>(this, OpenSubscribeDialog));
        builder.AddAttribute(18, "ChildContent", (RenderFragment)(button =>
            button.AddContent(0, "Оформить подписку")));
        builder.CloseComponent();

        builder.CloseElement();

        builder.CloseRegion();
    }

    /// <summary>
    /// This alert is shown when LoadFailed is set, which happens only after a null result. Its
    /// button re-runs the load with the cache bypassed.
    /// </summary>
    private void BuildLoadFailedAlert(RenderTreeBuilder builder, int sequence)
    {
        builder.OpenRegion(sequence);

        builder.OpenComponent<MudAlert>(0);
        builder.AddComponentParameter(1, "Severity", Severity.Warning);
        builder.AddComponentParameter(2, "Variant", Variant.Outlined);
        builder.AddComponentParameter(3, "Dense", true);
        builder.AddAttribute(4, "ChildContent", (RenderFragment)(alert =>
        {
            alert.AddContent(0, "Не удалось загрузить закрытую таблицу турнира. Попробуйте обновить данные ещё раз. ");
            alert.OpenComponent<MudButton>(1);
            alert.AddComponentParameter(2, "Variant", Variant.Text);
            alert.AddComponentParameter(3, "Color", Color.Warning);
            alert.AddComponentParameter(4, "Class", "ts-closed-table-retry-button");
            alert.AddComponentParameter(5, "OnClick",
                EventCallback.Factory.Create<MouseEventArgs>(this, RetryLoadAsync));
            alert.AddAttribute(6, "ChildContent", (RenderFragment)(button =>
                button.AddContent(0, "Повторить")));
            alert.CloseComponent();
        }));
        builder.CloseComponent();

        builder.CloseRegion();
    }

    private void BuildToolbar(RenderTreeBuilder builder, int sequence)
    {
        builder.OpenRegion(sequence);

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "ts-closed-table-toolbar");

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "ts-closed-table-controls-row");

        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "ts-closed-table-toggle-group");

        // Value is passed one way. The switch shows the new position once
        // OnUseEstimatedAddPointsChanged has stored it and the component re-renders.
        builder.OpenComponent<MudSwitch<bool>>(6);
        builder.AddComponentParameter(7, "Value", UseEstimatedAddPoints);
        builder.AddComponentParameter(8, "ValueChanged",
            EventCallback.Factory.Create<bool>(this, OnUseEstimatedAddPointsChanged));
        builder.AddComponentParameter(9, "Color", Color.Primary);
        builder.AddComponentParameter(10, "Label", "Угадывать скрытые допы");
        builder.CloseComponent();

        builder.OpenComponent<MudTooltip>(11);
        builder.AddComponentParameter(12, "Text",
            "Для закрытых игр считается средний доп игрока за последний год в этой организации, на этой роли и с тем же исходом игры.");
        builder.AddComponentParameter(13, "Placement", Placement.Top);
        // ShowOnClick lets the tooltip open by clicking the info button, not only by hovering over
        // it.
        builder.AddComponentParameter(14, "ShowOnClick", true);
        builder.AddAttribute(15, "ChildContent", (RenderFragment)(tooltip =>
        {
            tooltip.OpenComponent<MudIconButton>(0);
            tooltip.AddComponentParameter(1, "Icon", InfoIcon);
            tooltip.AddComponentParameter(2, "Size", Size.Small);
            tooltip.AddComponentParameter(3, "Variant", Variant.Text);
            tooltip.AddComponentParameter(4, "Color", Color.Primary);
            tooltip.AddComponentParameter(5, "Class", "ts-closed-table-toggle-help");
            tooltip.CloseComponent();
        }));
        builder.CloseComponent();

        builder.CloseElement();

        // The same refresh button is added twice with different classes, once inside the controls
        // row and once after the note. The stylesheet classes decide where each one appears, and
        // both call RefreshBypassingCacheAsync.
        AddRefreshButton(builder, 16, "ts-closed-table-refresh-button ts-closed-table-refresh-button-desktop");

        builder.CloseElement();

        builder.OpenComponent<MudText>(17);
        builder.AddComponentParameter(18, "Typo", Typo.caption);
        builder.AddComponentParameter(19, "Class", "ts-closed-table-note");
        builder.AddAttribute(20, "ChildContent", (RenderFragment)(text =>
            text.AddContent(0,
                "Таблица построена эвристически, без информации о реальных игровых допах, и должна использоваться только в информативных целях. Данные в таблице обновляются не чаще чем раз в 30 минут, и могут не отражать текущую ситуацию.")));
        builder.CloseComponent();

        AddRefreshButton(builder, 21, "ts-closed-table-refresh-button ts-closed-table-refresh-button-mobile");

        builder.CloseElement();

        builder.CloseRegion();
    }

    /// <summary>
    /// Disabled is tied to Loading, and the click always forces a reload that skips the handler's
    /// cache.
    /// </summary>
    private void AddRefreshButton(RenderTreeBuilder builder, int sequence, string cssClass)
    {
        builder.OpenRegion(sequence);

        builder.OpenComponent<MudButton>(0);
        builder.AddComponentParameter(1, "Variant", Variant.Outlined);
        builder.AddComponentParameter(2, "Color", Color.Primary);
        builder.AddComponentParameter(3, "Size", Size.Small);
        builder.AddComponentParameter(4, "StartIcon", RefreshIcon);
        builder.AddComponentParameter(5, "Class", cssClass);
        builder.AddComponentParameter(6, "Disabled", Loading);
        builder.AddComponentParameter(7, "OnClick",
            EventCallback.Factory.Create<MouseEventArgs>(this, RefreshBypassingCacheAsync));
        builder.AddAttribute(8, "ChildContent", (RenderFragment)(button =>
            button.AddContent(0, "Пересчитать")));
        builder.CloseComponent();

        builder.CloseRegion();
    }

    private void BuildGrid(RenderTreeBuilder builder, int sequence)
    {
        builder.OpenRegion(sequence);

        builder.OpenComponent<MudDataGrid<ClosedTableTournamentPlaceDto>>(0);
        // Items is typed as IEnumerable, so the list is cast. Because LoadPlacesAsync assigns a
        // new list rather than mutating the old one, the grid receives a new instance after every
        // load.
        builder.AddComponentParameter(1, "Items", (IEnumerable<ClosedTableTournamentPlaceDto>)Places);
        builder.AddComponentParameter(2, "Class", "ts-closed-table-grid");
        builder.AddComponentParameter(3, "Dense", true);
        builder.AddComponentParameter(4, "Hover", false);
        builder.AddComponentParameter(5, "Striped", false);
        builder.AddComponentParameter(6, "Filterable", false);
        // Multiple sort mode lets the user combine several column sorts. Each column sorts on its
        // Property expression, not on the formatted text its template displays.
        builder.AddComponentParameter(7, "SortMode", SortMode.Multiple);
        builder.AddComponentParameter(8, "Breakpoint", Breakpoint.None);
        builder.AddComponentParameter(9, "HorizontalScrollbar", true);
        builder.AddComponentParameter(10, "RowClassFunc",
            new Func<ClosedTableTournamentPlaceDto, int, string>(GetRowClass));
        builder.AddComponentParameter(11, "RowClick",
            EventCallback.Factory.Create<DataGridRowClickEventArgs<ClosedTableTournamentPlaceDto>>(this, OnRowClick));
        // BuildColumns runs again on every render, so flipping UseEstimatedAddPoints adds or
        // removes the "~+" column on the next render.
        builder.AddAttribute(12, "Columns", (RenderFragment)BuildColumns);
        builder.CloseComponent();

        builder.CloseRegion();
    }

    private void BuildColumns(RenderTreeBuilder builder)
    {
        const string secondaryCell = "ts-closed-table-secondary-cell";
        const string roleCell = "ts-closed-table-role-cell";

        // Columns without a template show the property value as the grid formats it. Columns with
        // a template sort on the raw value but display formatted text.
        AddColumn(builder, 0, x => x.Number, "№",
            "ts-closed-table-main-cell ts-closed-table-place-cell ts-closed-table-sticky-place",
            "ts-closed-table-main-header ts-closed-table-sticky-place");
        AddColumn(builder, 1, x => x.PlayerName, "Игрок",
            "ts-closed-table-main-cell ts-closed-table-player-cell ts-closed-table-sticky-player",
            "ts-closed-table-main-header ts-closed-table-sticky-player");
        AddColumn(builder, 2, x => x.TotalPoints, "Очки",
            "ts-closed-table-main-cell ts-closed-table-points-cell",
            "ts-closed-table-main-header ts-closed-table-points-header",
            context => cell =>
            {
                cell.OpenElement(0, "span");
                cell.AddAttribute(1, "class", "ts-closed-table-points-value");
                cell.AddContent(2, FormatDouble(context.Item.TotalPoints));
                cell.CloseElement();
            });
        AddColumn(builder, 3, x => x.BonusPointsSum, "Σ", secondaryCell,
            cellTemplate: TextCell(x => FormatDouble(x.BonusPointsSum)));
        AddColumn(builder, 4, x => x.AddPointsSum, "+", secondaryCell,
            cellTemplate: TextCell(x => FormatDouble(x.AddPointsSum)));

        // Sequence 5 is reserved for this optional column, so the other columns keep stable
        // sequence numbers whether or not it is present.
        if (UseEstimatedAddPoints)
        {
            AddColumn(builder, 5, x => x.EstimatedAddPointsSum, "~+", secondaryCell,
                cellTemplate: TextCell(x => FormatDouble(x.EstimatedAddPointsSum)));
        }

        AddColumn(builder, 6, x => x.PenaltyPoints, "-", secondaryCell,
            cellTemplate: TextCell(x => FormatDouble(x.PenaltyPoints)));
        AddColumn(builder, 7, x => x.LxPointsSum, "ЛХ", secondaryCell,
            cellTemplate: TextCell(x => FormatDouble(x.LxPointsSum)));
        AddColumn(builder, 8, x => x.CiPointsSum, "Ci", secondaryCell,
            cellTemplate: TextCell(x => FormatDouble(x.CiPointsSum)));
        AddColumn(builder, 9, x => x.KilledFirstCount, "ПУ", secondaryCell);
        // The role columns sort by win rate and display "wins / games". For example, 3 wins in 4
        // games sorts as 0.75 and shows "3 / 4". A player with no games sorts as -1, below a 0%
        // record, and shows "-" only when both counts are null.
        AddColumn(builder, 10, x => GetWinRate(x.WinsCount, x.GamesCount), "Победа", secondaryCell,
            cellTemplate: TextCell(x => FormatRoleRecord(x.WinsCount, x.GamesCount)));
        AddColumn(builder, 11, x => GetWinRate(x.WinsAsCitizen, x.GamesAsCitizen), "Мирный", roleCell,
            cellTemplate: TextCell(x => FormatRoleRecord(x.WinsAsCitizen, x.GamesAsCitizen)));
        AddColumn(builder, 12, x => GetWinRate(x.WinsAsSheriff, x.GamesAsSheriff), "Шериф", roleCell,
            cellTemplate: TextCell(x => FormatRoleRecord(x.WinsAsSheriff, x.GamesAsSheriff)));
        AddColumn(builder, 13, x => GetWinRate(x.WinsAsMafia, x.GamesAsMafia), "Мафия", roleCell,
            cellTemplate: TextCell(x => FormatRoleRecord(x.WinsAsMafia, x.GamesAsMafia)));
        AddColumn(builder, 14, x => GetWinRate(x.WinsAsDon, x.GamesAsDon), "Дон", roleCell,
            cellTemplate: TextCell(x => FormatRoleRecord(x.WinsAsDon, x.GamesAsDon)));
    }

    /// <summary>
    /// Builds one sortable PropertyColumn. The generic TValue comes from the expression, so numeric
    /// columns sort numerically.
    /// </summary>
    private static void AddColumn<TValue>(RenderTreeBuilder builder, int sequence,
        Expression<Func<ClosedTableTournamentPlaceDto, TValue>> property, string title, string cellClass,
        string headerClass = null, RenderFragment<CellContext<ClosedTableTournamentPlaceDto>> cellTemplate = null)
    {
        builder.OpenRegion(sequence);

        builder.OpenComponent<PropertyColumn<ClosedTableTournamentPlaceDto, TValue>>(0);
        builder.AddComponentParameter(1, "Property", property);
        builder.AddComponentParameter(2, "Title", title);
        // Sortable is a nullable bool parameter, so the value is cast to bool? to match its type.
        builder.AddComponentParameter(3, "Sortable", (bool?)true);
        // HeaderClass and CellTemplate are set only when supplied, which leaves the column's
        // defaults in place otherwise. They keep fixed sequence numbers, 4 and 6, even when
        // skipped.
        if (headerClass != null)
        {
            builder.AddComponentParameter(4, "HeaderClass", headerClass);
        }

        builder.AddComponentParameter(5, "CellClass", cellClass);
        if (cellTemplate != null)
        {
            builder.AddAttribute(6, "CellTemplate", cellTemplate);
        }

        builder.CloseComponent();

        builder.CloseRegion();
    }

    /// <summary>
    /// Wraps a string formatter as a cell template that writes the formatted value of the row's
    /// item as plain text.
    /// </summary>
    private static RenderFragment<CellContext<ClosedTableTournamentPlaceDto>> TextCell(
        Func<ClosedTableTournamentPlaceDto, string> format)
    {
        return context => cell => cell.AddContent(0, format(context.Item));
    }

    protected override async Task OnParametersSetAsync()
    {
        // Перезагрузка выполняется, только когда TournamentId или переключатель
        // "Угадывать скрытые допы" действительно изменились.
        await LoadPlacesAsync();
    }

    /// <summary>
    /// Ignores a ValueChanged that repeats the current value. Any real change forces a reload,
    /// because the query result depends on the flag.
    /// </summary>
    private async Task OnUseEstimatedAddPointsChanged(bool value)
    {
        if (UseEstimatedAddPoints == value)
        {
            return;
        }

        UseEstimatedAddPoints = value;
        await LoadPlacesAsync(forceReload: true);
    }

    /// <summary>
    /// Returns early, without querying, in three cases: the subscription check fails, TournamentId
    /// is not positive, or nothing changed and no reload is forced. A forced reload is passed to
    /// the handler and also placed in the query. An unforced empty or null result gets exactly one
    /// forced retry. A null result then marks failure, and anything else becomes Places.
    /// </summary>
    private async Task LoadPlacesAsync(bool forceReload = false)
    {
        // Clearing the last-loaded values here means a user who later passes the subscription
        // check gets a fresh query, even for the same tournament.
        if (!CheckSubscribed())
        {
            Loading = false;
            LoadFailed = false;
            Places = new List<ClosedTableTournamentPlaceDto>();
            lastLoadedTournamentId = 0;
            lastLoadedUseEstimatedAddPoints = false;
            return;
        }

        if (TournamentId <= 0)
        {
            Loading = false;
            LoadFailed = false;
            Places = new List<ClosedTableTournamentPlaceDto>();
            lastLoadedTournamentId = 0;
            lastLoadedUseEstimatedAddPoints = false;
            return;
        }

        // Example: TournamentId 42 with the switch off, loaded once. A second parameter set with
        // 42 and off returns here. Changing to 43, or passing forceReload, goes on to query.
        if (!forceReload &&
            lastLoadedTournamentId == TournamentId &&
            lastLoadedUseEstimatedAddPoints == UseEstimatedAddPoints)
        {
            // Повторная загрузка не требуется, если TournamentId и флаг не менялись.
            return;
        }

        // LoadFailed is cleared before the query, so the loader shows instead of a stale alert.
        // Places is kept until a result arrives.
        Loading = true;
        LoadFailed = false;

        try
        {
            var query = new TournamentGetClosedTableQuery(TournamentId, UseEstimatedAddPoints, forceReload);
            var result = await TournamentGetClosedTableQueryHandler.Handle(query, forceReload);

            // Forced calls skip this retry because they already bypassed the cache.
            if ((result == null || result.Count == 0) && !forceReload)
            {
                // На часть турниров пользователь может попасть раньше, чем они
                // успели попасть в общий прогрев. Даем одну повторную попытку,
                // чтобы таблица не оставалась пустой только из-за порядка подтягивания.
                result = await TournamentGetClosedTableQueryHandler.Handle(query, forceRefresh: true);
            }

            // A null result leaves the last-loaded values untouched, so the next parameter set
            // tries the query again instead of treating the failure as loaded.
            if (result == null)
            {
                Places = new List<ClosedTableTournamentPlaceDto>();
                LoadFailed = true;
                return;
            }

            // The last-loaded values are recorded only here, after a non-null result, including an
            // empty one.
            Places = result.ToList();
            lastLoadedTournamentId = TournamentId;
            lastLoadedUseEstimatedAddPoints = UseEstimatedAddPoints;
        }
        finally
        {
            // Loading is cleared even when the handler throws. LoadFailed is not set in that case,
            // and the exception goes on to the caller.
            Loading = false;
        }
    }

    private async Task RetryLoadAsync()
    {
        // "Повторить" после сбоя - всегда честная перезагрузка, минуя in-memory кэш.
        await LoadPlacesAsync(forceReload: true);
    }

    /// <summary>
    /// Shares the forced path with RetryLoadAsync and the switch handler.
    /// </summary>
    private async Task RefreshBypassingCacheAsync()
    {
        await LoadPlacesAsync(forceReload: true);
    }

    /// <summary>
    /// Rows whose item is null are ignored. Otherwise the dialog receives the clicked place and the
    /// current switch value, and its title carries the player's name.
    /// </summary>
    private async Task OnRowClick(DataGridRowClickEventArgs<ClosedTableTournamentPlaceDto> args)
    {
        if (args.Item == null)
        {
            return;
        }

        var dialogOptions = new DialogOptions
        {
            CloseButton = true,
            CloseOnEscapeKey = true,
            BackdropClick = true,
            FullWidth = true,
            MaxWidth = MaxWidth.Large
        };

        var parameters = new DialogParameters<ClosedTablePlayerGamesDialog>
        {
            { dialog => dialog.Place, args.Item },
            { dialog => dialog.ShowEstimatedAddPoints, UseEstimatedAddPoints }
        };

        await DialogService.ShowAsync<ClosedTablePlayerGamesDialog>($"Игры: {args.Item.PlayerName}", parameters,
            dialogOptions);
    }

    /// <summary>
    /// Null shows as "-". Other values get three decimals in the current culture, so 12.5 becomes
    /// "12.500" (or "12,500" under a comma-decimal culture).
    /// </summary>
    private string FormatDouble(double? value)
    {
        return value?.ToString("F3") ?? "-";
    }

    /// <summary>
    /// Shows "-" only when both counts are null. If only one is null it counts as 0, so wins null
    /// with games 5 shows "0 / 5".
    /// </summary>
    private string FormatRoleRecord(int? wins, int? games)
    {
        if (!wins.HasValue && !games.HasValue)
        {
            return "-";
        }

        return $"{wins.GetValueOrDefault()} / {games.GetValueOrDefault()}";
    }

    /// <summary>
    /// Returns -1 when games is null or not positive, which also avoids a division by zero. Null
    /// wins count as 0, so null wins out of 4 games gives 0.
    /// </summary>
    private double GetWinRate(int? wins, int? games)
    {
        if (!games.HasValue || games.Value <= 0)
        {
            return -1;
        }

        return wins.GetValueOrDefault() / (double)games.Value;
    }

    /// <summary>
    /// The row item is ignored. Only indexes 0 through 9 from the grid get the class, and all other
    /// rows get an empty string.
    /// </summary>
    private string GetRowClass(ClosedTableTournamentPlaceDto _, int index)
    {
        // Подсвечиваем все строки, попавшие в десятку лучших по очкам.
        return index < 10 ? "ts-closed-table-top10-row" : string.Empty;
    }
}
