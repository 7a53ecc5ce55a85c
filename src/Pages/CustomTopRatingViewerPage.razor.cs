/*
 * A page that reads a serialized rating query from the "query" URL parameter, parses and
 * normalizes it, and loads the result through a pending query handler that can report intermediate
 * results before the final one. The render tree shows one of three things: a load error, an
 * invalid-link warning, or a header with filter chips and actions followed by a progress, premium,
 * limit, error, empty or table state. The fields query, result, isLoading, isDeleting and
 * loadError are shared by rendering and by the edit, delete and load handlers, and the derived
 * properties read them on every access. Edit and delete first run a browser command, then reset
 * the browser cache entries for ratings, then reload the data or navigate.
 */
using CalnoLix.Models;
using CalnoLix.Models.Cache;
using CalnoLix.Models.Commands;
using CalnoLix.Models.DTOs;
using CalnoLix.Models.DTOs.CustomTopRatings;
using CalnoLix.Models.QueryResults;
using CalnoLix.WebUI.Components;
using CalnoLix.WebUI.Components.CustomTopRatings;
using CalnoLix.WebUI.Components.Players;
using CalnoLix.WebUI.Components.PlayerStatistics.New;
using CalnoLix.WebUI.Services.Interfaces;
using CalnoLix.Models.Queries.CustomTopRatings;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace CalnoLix.WebUI.Pages;

[Route("/custom-top-ratings/view")]
public class CustomTopRatingViewerPage : BaseViewPage
{
    /// <summary>
    /// If EffectiveQuery is null, then both result.Query and query are null, so the fallback can
    /// only produce result.Title or the fixed default text.
    /// </summary>
    protected override string PageTitle => EffectiveQuery != null
        ? BuildViewerTitle(EffectiveQuery)
        : result?.Title ?? query?.BuildTitle() ?? "Кастомный рейтинг";

    /// <summary>
    /// Once a result is loaded, its own Query wins over the one parsed from the URL.
    /// EnsurePresentationData fills result.Query, so after a load this always comes from the
    /// result. Before a load, and when parsing fails, it can be null even though the type is not
    /// marked nullable.
    /// </summary>
    private CustomTopRatingQuery EffectiveQuery => result?.Query ?? query;
    /// <summary>
    /// The author's email is taken from the result first and from the result's query second. It
    /// stays null until a result arrives, so before that only admins pass CanEditCurrentRating.
    /// </summary>
    private string RatingAuthorUserEmail =>
        !string.IsNullOrWhiteSpace(result?.AuthorUserEmail)
            ? result.AuthorUserEmail
            : result?.Query?.AuthorUserEmail;
    /// <summary>
    /// Admins always pass. Anyone else passes only when both emails are non-blank and equal under a
    /// case-insensitive comparison. A blank email on either side means no edit or delete buttons.
    /// </summary>
    private bool CanEditCurrentRating =>
        isAdmin ||
        (!string.IsNullOrWhiteSpace(userEmail) &&
         !string.IsNullOrWhiteSpace(RatingAuthorUserEmail) &&
         string.Equals(userEmail, RatingAuthorUserEmail, StringComparison.OrdinalIgnoreCase));
    /// <summary>
    /// The header buttons are disabled during a delete, during a load, and while the server still
    /// reports the result as Pending or InProgress.
    /// </summary>
    private bool AreHeroActionsDisabled =>
        isDeleting || isLoading || result?.ObjectStatus is PendingQueryResult.PendingObjectStatus.InProgress or PendingQueryResult.PendingObjectStatus.Pending;
    /// <summary>
    /// This is true when at least one row has both a tournament id and a non-blank name, and false
    /// when there is no result. It is evaluated anew on each access: once for the header and once
    /// per row.
    /// </summary>
    private bool HasTournamentColumn =>
        result?.Rows.Any(row => row.TournamentId.HasValue && !string.IsNullOrWhiteSpace(row.TournamentName)) == true;

    /// <summary>
    /// This is bound from the "query" URL parameter. OnParametersSetAsync compares it with
    /// previousSerializedQuery to decide whether to reload.
    /// </summary>
    [SupplyParameterFromQuery(Name = "query")]
    public string? SerializedQuery { get; set; }

    /// <summary>
    /// This resets browser cache entries by key prefix after edits and deletes.
    /// </summary>
    [Inject] private ICacheCleaner CacheCleaner { get; set; } = null!;
    [Inject] private IBrowserCommandHandler<EditCustomTopRatingCommand, bool> EditCustomTopRatingCommandHandler { get; set; } = null!;
    [Inject] private IBrowserCommandHandler<DeleteCustomTopRatingCacheCommand, bool> DeleteCustomTopRatingCacheCommandHandler { get; set; } = null!;
    /// <summary>
    /// Besides returning the final result, this handler is given a callback for intermediate
    /// results, which LoadAsync uses to refresh the page while the rating is being computed.
    /// </summary>
    [Inject] private IPendingBrowserQueryHandler<CustomTopRatingQuery, CustomTopRatingQueryResult> CustomTopRatingQueryHandler { get; set; } = null!;

    /// <summary>
    /// This is the last URL value OnParametersSetAsync acted on. EditAsync sets it to null before
    /// navigating, so the next parameter set is treated as new and triggers a load.
    /// </summary>
    private string? previousSerializedQuery;

    private bool isLoading;
    private bool isDeleting;

    /// <summary>
    /// When this is non-blank, BuildRenderTree shows it instead of everything else, even if a query
    /// was parsed.
    /// </summary>
    private string? loadError;

    private CustomTopRatingQuery? query;
    private CustomTopRatingQueryResult? result;
    /// <summary>
    /// Pair ratings label the player column with the pair wording, and the same label is reused as
    /// each row cell's data-label.
    /// </summary>
    private string PlayerColumnLabel => EffectiveQuery?.ByPairs == true ? "Пара" : "Игрок";
    private string PrimaryMetricLabel =>
        EffectiveQuery?.ByPairs == true
            ? result?.Columns.FirstOrDefault()?.Label ?? "Ключевая метрика"
            : result?.Columns.FirstOrDefault()?.Label ?? "Ключевая метрика";

    /// <summary>
    /// Each helper is rendered inside its own region, so the helper can number its frames from 0
    /// without clashing with the sequence numbers used here.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "custom-top-rating-view-root");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "custom-top-rating-view-shell");

        // The error check comes first because LoadAsync can fail after query has already been set.
        if (!string.IsNullOrWhiteSpace(loadError))
        {
            builder.OpenRegion(4);
            RenderLoadError(builder);
            builder.CloseRegion();
        }
        else if (query == null)
        {
            builder.AddMarkupContent(5,
                "<section class=\"custom-top-rating-state custom-top-rating-state--warning\" aria-live=\"polite\">" +
                "<span class=\"custom-top-rating-state__icon\" aria-hidden=\"true\">?</span>" +
                "<h1 class=\"custom-top-rating-state__title\">Некорректная ссылка</h1>" +
                "<p class=\"custom-top-rating-state__description\">Параметры рейтинга не удалось прочитать из URL. Проверьте ссылку или создайте рейтинг заново.</p>" +
                "</section>");
        }
        else
        {
            // The effective query is read once, so the header and the state section render from
            // the same value.
            CustomTopRatingQuery? viewerQuery = EffectiveQuery;

            builder.OpenRegion(6);
            RenderHero(builder, viewerQuery);
            builder.CloseRegion();

            builder.OpenRegion(7);
            RenderRatingState(builder, viewerQuery);
            builder.CloseRegion();
        }

        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Выводит блок ошибки загрузки рейтинга
    /// </summary>
    private void RenderLoadError(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "section");
        builder.AddAttribute(1, "class", "custom-top-rating-state custom-top-rating-state--error");
        builder.AddAttribute(2, "aria-live", "polite");
        builder.AddMarkupContent(3, "<span class=\"custom-top-rating-state__icon\" aria-hidden=\"true\">!</span>");
        builder.AddMarkupContent(4, "<h1 class=\"custom-top-rating-state__title\">Не удалось открыть рейтинг</h1>");
        builder.OpenElement(5, "p");
        builder.AddAttribute(6, "class", "custom-top-rating-state__description");
        builder.AddContent(7, loadError);
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Выводит шапку рейтинга с фильтрами и действиями
    /// </summary>
    private void RenderHero(RenderTreeBuilder builder, CustomTopRatingQuery? viewerQuery)
    {
        builder.OpenElement(0, "section");
        // The category modifier from GetCategorySurfaceClass tints the header: red, black, or
        // universal as the default.
        builder.AddAttribute(1, "class", "custom-top-rating-hero " + GetCategorySurfaceClass());

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "custom-top-rating-hero__views");
        builder.AddAttribute(4, "title", "Просмотров");
        builder.AddMarkupContent(5,
            "<svg class=\"custom-top-rating-hero__views-icon\" viewBox=\"0 0 24 24\" aria-hidden=\"true\" focusable=\"false\">" +
            "<path d=\"M12 5C6.5 5 2.08 8.11.25 12c1.83 3.89 6.25 7 11.75 7s9.92-3.11 11.75-7C21.92 8.11 17.5 5 12 5Zm0 11.25A4.25 4.25 0 1 1 12 7.75a4.25 4.25 0 0 1 0 8.5Zm0-1.75A2.5 2.5 0 1 0 12 9.5a2.5 2.5 0 0 0 0 5Z\"></path>" +
            "</svg>");
        builder.OpenElement(6, "span");
        // This is the usage counter from the result. It shows 0 while no result is loaded.
        builder.AddContent(7, result?.TimesUsed ?? 0);
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(8, "h1");
        builder.AddAttribute(9, "class", "custom-top-rating-hero__title");
        builder.AddContent(10, viewerQuery == null ? PageTitle : BuildViewerTitle(viewerQuery));
        builder.CloseElement();

        // Filter chips need a query. Without one, only the title and the actions are shown.
        if (viewerQuery != null)
        {
            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", "custom-top-rating-hero__filters");
            foreach (string chip in SelectFilterChips(viewerQuery))
            {
                builder.OpenElement(13, "span");
                builder.AddAttribute(14, "class", "custom-top-rating-hero__filter-chip");
                builder.AddContent(15, chip);
                builder.CloseElement();
            }
            builder.CloseElement();
        }

        builder.OpenElement(16, "div");
        builder.AddAttribute(17, "class", "custom-top-rating-hero__actions");

        builder.OpenElement(18, "a");
        builder.AddAttribute(19, "href", "/custom-top-ratings");
        builder.AddAttribute(20, "class", "custom-top-rating-button custom-top-rating-button--ghost custom-top-rating-hero__action");
        builder.AddContent(21, "К списку рейтингов");
        builder.CloseElement();

        builder.OpenElement(22, "button");
        builder.AddAttribute(23, "type", "button");
        builder.AddAttribute(24, "class", "custom-top-rating-button custom-top-rating-button--ghost custom-top-rating-hero__action");
        // "Create similar" is offered to every visitor. AreHeroActionsDisabled disables it but
        // never hides it.
        builder.AddAttribute(25, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OpenSimilarDialogAsync));
        builder.AddAttribute(26, "disabled", AreHeroActionsDisabled);
        builder.AddContent(27, "Создать похожий рейтинг");
        builder.CloseElement();

        // Edit and delete are hidden unless the current user is an admin or the rating's author.
        // Both handlers check CanEditCurrentRating again before acting.
        if (CanEditCurrentRating)
        {
            builder.OpenElement(28, "button");
            builder.AddAttribute(29, "type", "button");
            builder.AddAttribute(30, "class", "custom-top-rating-button custom-top-rating-button--primary custom-top-rating-hero__action");
            builder.AddAttribute(31, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OpenEditDialogAsync));
            builder.AddAttribute(32, "disabled", AreHeroActionsDisabled);
            builder.AddContent(33, "Редактировать");
            builder.CloseElement();

            builder.OpenElement(34, "button");
            builder.AddAttribute(35, "type", "button");
            builder.AddAttribute(36, "class", "custom-top-rating-button custom-top-rating-button--danger custom-top-rating-hero__action");
            builder.AddAttribute(37, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, DeleteAsync));
            builder.AddAttribute(38, "disabled", AreHeroActionsDisabled);
            // The label changes while a delete is running, and all three buttons are disabled
            // through AreHeroActionsDisabled.
            builder.AddContent(39, isDeleting ? "Удаление..." : "Удалить");
            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Выводит состояние расчёта или таблицу рейтинга
    /// </summary>
    private void RenderRatingState(RenderTreeBuilder builder, CustomTopRatingQuery? viewerQuery)
    {
        // The checks run in priority order: deleting, then loading or computing, then premium,
        // limit and failure, and only a Completed result goes further.
        if (isDeleting)
        {
            builder.AddMarkupContent(0, BuildProgressMarkup("Рейтинг удаляется"));
            return;
        }

        // isLoading covers the whole handler call. Intermediate results still marked Pending or
        // InProgress also keep the spinner up once isLoading is false.
        if (isLoading || result?.ObjectStatus is PendingQueryResult.PendingObjectStatus.InProgress or PendingQueryResult.PendingObjectStatus.Pending)
        {
            builder.AddMarkupContent(1, BuildProgressMarkup("Рейтинг строится"));
            return;
        }

        if (result?.ObjectStatus == PendingQueryResult.PendingObjectStatus.PremiumRequired)
        {
            builder.OpenElement(2, "section");
            builder.AddAttribute(3, "class", "custom-top-rating-state custom-top-rating-state--premium");
            builder.AddMarkupContent(4, "<span class=\"custom-top-rating-state__icon\" aria-hidden=\"true\">+</span>");
            builder.AddMarkupContent(5, "<h2 class=\"custom-top-rating-state__title\">Нужен премиум</h2>");
            builder.OpenElement(6, "p");
            builder.AddAttribute(7, "class", "custom-top-rating-state__description");
            // The server message is shown when present. Otherwise a fixed premium text is used.
            builder.AddContent(8, result.Message ?? "Генерация рейтинга требует премиум-подписку.");
            builder.CloseElement();
            builder.OpenElement(9, "button");
            builder.AddAttribute(10, "type", "button");
            builder.AddAttribute(11, "class", "custom-top-rating-button custom-top-rating-button--primary custom-top-rating-state__action");
            builder.AddAttribute(12, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OpenSubscribeDialog));
            builder.AddContent(13, "Оформить премиум");
            builder.CloseElement();
            builder.CloseElement();
            return;
        }

        // The limit and failure states share RenderErrorState and differ only in title and
        // fallback description.
        if (result?.ObjectStatus == PendingQueryResult.PendingObjectStatus.LimitReached)
        {
            builder.OpenRegion(14);
            RenderErrorState(builder, "Достигнут лимит рейтингов", result.Message ?? "Удалите один из ранее созданных рейтингов, чтобы создать новый.");
            builder.CloseRegion();
            return;
        }

        if (result?.ObjectStatus == PendingQueryResult.PendingObjectStatus.Failed)
        {
            builder.OpenRegion(15);
            RenderErrorState(builder, "Расчет завершился с ошибкой", result.Message ?? "Не удалось построить рейтинг");
            builder.CloseRegion();
            return;
        }

        // A null result or any status not handled above renders nothing in this area.
        if (result?.ObjectStatus != PendingQueryResult.PendingObjectStatus.Completed)
            return;

        // A Completed result with no rows shows the empty-state block instead of a header-only
        // table.
        if (result.Rows.Count == 0)
        {
            builder.AddMarkupContent(16,
                "<section class=\"custom-top-rating-state custom-top-rating-state--empty\">" +
                "<span class=\"custom-top-rating-state__icon\" aria-hidden=\"true\">0</span>" +
                "<h2 class=\"custom-top-rating-state__title\">Совпадений не найдено</h2>" +
                "</section>");
            return;
        }

        builder.OpenRegion(17);
        RenderRatingTable(builder, viewerQuery, result);
        builder.CloseRegion();
    }

    /// <summary>
    /// This builds a static spinner section. The title is interpolated straight into the markup
    /// string.
    /// </summary>
    private static string BuildProgressMarkup(string title)
        => "<section class=\"custom-top-rating-state custom-top-rating-state--progress\" aria-live=\"polite\">" +
           "<div class=\"custom-top-rating-state__spinner-shell\"><span class=\"custom-top-rating-state__spinner\"></span></div>" +
           $"<h2 class=\"custom-top-rating-state__title\">{title}</h2>" +
           "</section>";

    /// <summary>
    /// This is static and takes all its text as parameters. Title and description go in with
    /// AddContent, so they render as text.
    /// </summary>
    private static void RenderErrorState(RenderTreeBuilder builder, string title, string description)
    {
        builder.OpenElement(0, "section");
        builder.AddAttribute(1, "class", "custom-top-rating-state custom-top-rating-state--error");
        builder.AddAttribute(2, "aria-live", "polite");
        builder.AddMarkupContent(3, "<span class=\"custom-top-rating-state__icon\" aria-hidden=\"true\">!</span>");
        builder.OpenElement(4, "h2");
        builder.AddAttribute(5, "class", "custom-top-rating-state__title");
        builder.AddContent(6, title);
        builder.CloseElement();
        builder.OpenElement(7, "p");
        builder.AddAttribute(8, "class", "custom-top-rating-state__description");
        builder.AddContent(9, description);
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Выводит таблицу строк рейтинга
    /// </summary>
    private void RenderRatingTable(RenderTreeBuilder builder, CustomTopRatingQuery? viewerQuery, CustomTopRatingQueryResult ratingResult)
    {
        // This is computed once per table and passed to every row for the games cell's data-label,
        // so the header and cell labels match.
        string gamesColumnTitle = CustomTopRatingCatalog.BuildGamesColumnTitle(viewerQuery);

        builder.OpenElement(0, "section");
        builder.AddAttribute(1, "class", "custom-top-rating-table-shell");
        builder.AddMarkupContent(2, "<div class=\"custom-top-rating-table-shell__header\"><h2 class=\"custom-top-rating-table-shell__title\">Таблица</h2></div>");
        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "custom-top-rating-table-scroll");
        builder.OpenElement(5, "table");
        builder.AddAttribute(6, "class", "custom-top-rating-table");

        builder.OpenElement(7, "thead");
        builder.OpenElement(8, "tr");
        // The header order is place, player, optional tournament, games, then one cell per result
        // column. RenderRatingRow emits its cells in the same order and under the same
        // HasTournamentColumn condition.
        builder.AddMarkupContent(9, "<th>#</th>");
        builder.OpenElement(10, "th");
        builder.AddContent(11, PlayerColumnLabel);
        builder.CloseElement();
        if (HasTournamentColumn)
            builder.AddMarkupContent(12, "<th>Турнир</th>");
        builder.OpenElement(13, "th");
        builder.AddContent(14, gamesColumnTitle);
        builder.CloseElement();
        foreach (CustomTopRatingColumnDto column in ratingResult.Columns)
        {
            builder.OpenElement(15, "th");
            builder.AddContent(16, column.Label);
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(17, "tbody");
        // Each row is wrapped in a region, so RenderRatingRow's sequence numbers restart at 0 on
        // every iteration.
        foreach (CustomTopRatingRowDto row in ratingResult.Rows)
        {
            builder.OpenRegion(18);
            RenderRatingRow(builder, row, gamesColumnTitle, ratingResult);
            builder.CloseRegion();
        }
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Emits one table row whose cells match the header order. Every cell carries a data-label with
    /// its column's header text.
    /// </summary>
    private void RenderRatingRow(RenderTreeBuilder builder, CustomTopRatingRowDto row, string gamesColumnTitle, CustomTopRatingQueryResult ratingResult)
    {
        builder.OpenElement(0, "tr");

        builder.OpenElement(1, "td");
        builder.AddAttribute(2, "class", "custom-top-rating-table__place");
        builder.AddAttribute(3, "data-label", "#");
        builder.AddContent(4, row.Place);
        builder.CloseElement();

        builder.OpenElement(5, "td");
        builder.AddAttribute(6, "class", "custom-top-rating-table__player");
        builder.AddAttribute(7, "data-label", PlayerColumnLabel);
        builder.OpenElement(8, "div");
        // Rows with a partner get the pair modifier class. Otherwise an empty string is appended
        // after the space.
        builder.AddAttribute(9, "class", "custom-top-rating-table__players " + (row.Partner != null ? "custom-top-rating-table__players--pair" : string.Empty));
        // Yields zero, one or two players. Each one gets an avatar and a link that opens in a new
        // tab.
        foreach (MafiaPlayerInfoDto player in SelectRowPlayers(row))
        {
            // The player link carries the filters of the loaded result's query. See
            // BuildPlayerUrl.
            string playerUrl = BuildPlayerUrl(player.PlayerId);

            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "custom-top-rating-table__player-content");
            builder.OpenComponent<PlayerAvatarComponent>(12);
            builder.AddComponentParameter(13, "OpponentPlayer", player);
            builder.AddComponentParameter(14, "Size", Size.Small);
            builder.AddComponentParameter(15, "ShowPlayerName", false);
            builder.AddComponentParameter(16, "ClickUrlTemplate", playerUrl);
            builder.AddComponentParameter(17, "TooltipText", player.Name);
            builder.AddComponentParameter(18, "AvatarClass", "custom-top-rating-table__avatar");
            builder.CloseComponent();
            builder.OpenElement(19, "a");
            builder.AddAttribute(20, "href", playerUrl);
            builder.AddAttribute(21, "target", "_blank");
            builder.AddAttribute(22, "rel", "noopener noreferrer");
            builder.AddContent(23, player.Name);
            builder.CloseElement();
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.CloseElement();

        if (HasTournamentColumn)
        {
            builder.OpenElement(24, "td");
            builder.AddAttribute(25, "class", "custom-top-rating-table__metric");
            builder.AddAttribute(26, "data-label", "Турнир");
            // A row without a tournament still gets an empty cell, so its columns stay aligned
            // with the header whenever the column is shown.
            if (row.TournamentId.HasValue && !string.IsNullOrWhiteSpace(row.TournamentName))
            {
                builder.OpenElement(27, "div");
                builder.OpenElement(28, "a");
                builder.AddAttribute(29, "href", PageRoutes.BuildTournamentUrl(row.TournamentId.Value));
                builder.AddAttribute(30, "target", "_blank");
                builder.AddAttribute(31, "rel", "noopener noreferrer");
                builder.AddContent(32, row.TournamentName);
                builder.CloseElement();
                if (row.TournamentDate.HasValue)
                {
                    builder.OpenElement(33, "div");
                    // Dates are shown as day.month.year with two-digit day and month.
                    builder.AddContent(34, row.TournamentDate.Value.ToString("dd.MM.yyyy"));
                    builder.CloseElement();
                }
                if (row.TournamentPlace.HasValue)
                {
                    builder.OpenElement(35, "div");
                    builder.AddContent(36, "Место: ");
                    builder.AddContent(37, row.TournamentPlace.Value);
                    builder.CloseElement();
                }
                builder.CloseElement();
            }
            builder.CloseElement();
        }

        // A null URL means there is no suitable search for this row, so the game count is shown as
        // plain text instead of a link.
        string? gamesUrl = BuildGamesSearchUrl(row);
        builder.OpenElement(38, "td");
        builder.AddAttribute(39, "class", "custom-top-rating-table__games");
        builder.AddAttribute(40, "data-label", gamesColumnTitle);
        if (!string.IsNullOrEmpty(gamesUrl))
        {
            builder.OpenElement(41, "a");
            builder.AddAttribute(42, "href", gamesUrl);
            builder.AddAttribute(43, "target", "_blank");
            builder.AddAttribute(44, "rel", "noopener noreferrer");
            builder.AddContent(45, row.RelevantGames);
            builder.CloseElement();
        }
        else
        {
            builder.AddContent(46, row.RelevantGames);
        }
        builder.CloseElement();

        // Metrics are matched to columns by position. If a row has more metrics than the result
        // has columns, the extra cells use the metric's Key as their label. For example, with 3
        // columns, the fourth metric cell is labelled with its Key.
        for (int index = 0; index < row.Metrics.Count; index++)
        {
            CustomTopRatingMetricValueDto metricValue = row.Metrics[index];
            string metricLabel = index < ratingResult.Columns.Count ? ratingResult.Columns[index].Label : metricValue.Key;

            builder.OpenElement(47, "td");
            builder.AddAttribute(48, "class", "custom-top-rating-table__metric");
            builder.AddAttribute(49, "data-label", metricLabel);
            builder.AddContent(50, metricValue.DisplayValue);
            builder.CloseElement();
        }

        builder.CloseElement();
    }

    /// <summary>
    /// Собирает чипы фильтров для шапки просмотра рейтинга
    /// </summary>
    private IReadOnlyList<string> SelectFilterChips(CustomTopRatingQuery ratingQuery)
    {
        // These five chips are always present, including the "all organizations" and "none
        // selected" texts. The three catalog chips after them are added only when the catalog
        // returns non-blank text, so the list holds five to eight items.
        List<string> chips =
        [
            GetDateRangeTitle(ratingQuery),
            CustomTopRatingCatalog.BuildGamesLimitChipTitle(ratingQuery),
            GetOrganizationsChipTitle(ratingQuery.Organizations),
            GetOnlineTitle(ratingQuery.Online),
            GetGamesStatusesTitle(ratingQuery.GamesStatuses)
        ];
        string tournamentRolesTitle = CustomTopRatingCatalog.BuildTournamentRolesChipTitle(ratingQuery);
        if (!string.IsNullOrWhiteSpace(tournamentRolesTitle))
            chips.Add(tournamentRolesTitle);
        string tournamentCardResultTitle = CustomTopRatingCatalog.BuildTournamentCardResultChipTitle(ratingQuery);
        if (!string.IsNullOrWhiteSpace(tournamentCardResultTitle))
            chips.Add(tournamentCardResultTitle);
        string pairsTitle = CustomTopRatingCatalog.BuildPairsChipTitle(ratingQuery);
        if (!string.IsNullOrWhiteSpace(pairsTitle))
            chips.Add(pairsTitle);

        return chips;
    }

    /// <summary>
    /// This runs on every parameter set, but acts only when the raw URL value differs from the last
    /// one handled. Revisiting the same URL therefore does not reload.
    /// </summary>
    protected override async Task OnParametersSetAsync()
    {
        await base.OnParametersSetAsync();

        if (SerializedQuery == previousSerializedQuery)
            return;

        previousSerializedQuery = SerializedQuery;

        CustomTopRatingQuery? parsedQuery = CustomTopRatingQuery.Parse(SerializedQuery);
        // If parsing fails, all state is cleared, so BuildRenderTree shows the invalid-link
        // warning rather than an older result or error.
        if (parsedQuery == null)
        {
            query = null;
            result = null;
            loadError = null;
            return;
        }

        // The normalized query is stored and loaded, so the query used for display and for
        // commands is in its canonical form.
        query = parsedQuery.Normalize();

        await LoadAsync(query);
    }

    /// <summary>
    /// Загружает данные рейтинга
    /// </summary>
    private async Task LoadAsync(CustomTopRatingQuery queryToLoad)
    {
        // State is reset before the await, so a render during the load shows the spinner and not
        // the previous result or error.
        isLoading = true;
        loadError = null;
        result = null;

        try
        {
            // While the handler runs it can call Handle with intermediate results. The awaited
            // value is the final result and replaces whatever Handle stored, including replacing
            // it with null.
            CustomTopRatingQueryResult? rating = await CustomTopRatingQueryHandler.Handle(queryToLoad, Handle);

            result = rating;

            if (result != null)
                result = EnsurePresentationData(result, queryToLoad);
        }
        catch (Exception ex)
        {
            // Any failure becomes loadError, which BuildRenderTree shows in place of the header
            // and table. The exception is not rethrown.
            loadError = $"Не удалось загрузить рейтинг: {ex.Message}";
        }
        finally
        {
            // isLoading is cleared here even on failure. No explicit render follows, which relies
            // on the render that comes after the calling lifecycle method or event handler
            // finishes.
            isLoading = false;
        }

        return;

        // Each intermediate result is completed with presentation data and stored. A render is
        // then queued through InvokeAsync, because the callback may run outside the renderer's
        // context.
        void Handle(CustomTopRatingQueryResult intermediate)
        {
            result = EnsurePresentationData(intermediate, queryToLoad);
            InvokeAsync(StateHasChanged);
        }
    }

    /// <summary>
    /// Changes the given result in place and returns the same instance. It fills a missing Query
    /// with the normalized base query, a blank Title and Summary from that query, and an empty
    /// column list from the catalog metrics for the query's template and pair mode.
    /// </summary>
    private CustomTopRatingQueryResult EnsurePresentationData(
        CustomTopRatingQueryResult resultValue,
        CustomTopRatingQuery baseQuery)
    {
        resultValue.Query ??= baseQuery.Normalize();
        resultValue.Title = string.IsNullOrWhiteSpace(resultValue.Title)
            ? resultValue.Query.BuildTitle()
            : resultValue.Title;
        resultValue.Summary = string.IsNullOrWhiteSpace(resultValue.Summary)
            ? resultValue.Query.BuildSummary()
            : resultValue.Summary;

        if (resultValue.Columns.Count == 0)
        {
            // Column keys are the metric enum names, and labels come from the catalog for this
            // query. The number of default columns therefore depends on the template and on
            // ByPairs.
            resultValue.Columns = CustomTopRatingCatalog
                .SelectResultMetrics(CustomTopRatingCatalog.SelectDefinition(resultValue.Query.Template), resultValue.Query.ByPairs)
                .Select(metric => new CustomTopRatingColumnDto
                {
                    Key = metric.ToString(),
                    Label = CustomTopRatingCatalog.GetMetricLabel(
                        resultValue.Query,
                        metric)
                })
                .ToList();
        }

        return resultValue;
    }

    /// <summary>
    /// Открывает диалог редактирования рейтинга
    /// </summary>
    private async Task OpenEditDialogAsync()
    {
        CustomTopRatingQuery? sourceQuery = EffectiveQuery ?? query;
        if (sourceQuery == null || !CanEditCurrentRating)
            return;

        DialogParameters dialogParameters = new()
        {
            { nameof(CustomTopRatingCreateDialog.InitialQuery), sourceQuery },
            { nameof(CustomTopRatingCreateDialog.DialogTitle), "Редактировать" }
        };

        DialogOptions options = new()
        {
            FullWidth = true,
            MaxWidth = MaxWidth.ExtraExtraLarge,
            CloseButton = true,
            CloseOnEscapeKey = true,
            BackdropClick = false
        };

        IDialogReference dialog = await DialogService.ShowAsync<CustomTopRatingCreateDialog>("Редактировать", dialogParameters, options);
        DialogResult? result = await dialog.Result;

        if (result is { Canceled: false, Data: CustomTopRatingQuery editedQuery })
            await EditAsync(editedQuery);
    }

    /// <summary>
    /// Удаляет текущий рейтинг из кэша
    /// </summary>
    private async Task DeleteAsync()
    {
        if (query == null || !CanEditCurrentRating || isDeleting)
            return;

        bool? confirmed = await DialogService.ShowMessageBox(
            "Удаление рейтинга",
            $"Вы уверены, что хотите удалить рейтинг '{PageTitle}'? Это действие нельзя отменить.",
            yesText: "Удалить",
            cancelText: "Отмена");

        if (confirmed != true)
            return;

        isDeleting = true;

        try
        {
            DeleteCustomTopRatingCacheCommand command = new()
            {
                Query = (CustomTopRatingQuery)query.Copy()
            };
            // The cache reset runs whenever the command returns, even if it reports nothing
            // removed. It is skipped only when the command throws.
            bool removed = await DeleteCustomTopRatingCacheCommandHandler.Handle(command);
            await InvalidateCustomTopRatingsBrowserCacheAsync();

            if (removed)
            {
                Snackbar.Add("Рейтинг удалён из кэша.", Severity.Success);
                // forceLoad is true, so the list page is fetched fresh rather than served by
                // client-side routing.
                NavManager.NavigateTo("/custom-top-ratings", true);
            }
            else
            {
                Snackbar.Add("Не удалось удалить рейтинг из кэша.", Severity.Warning);
            }
        }
        catch (Exception ex)
        {
            Snackbar.Add($"Не удалось удалить рейтинг: {ex.Message}", Severity.Error);
        }
        finally
        {
            // This is cleared even after a successful navigation, so the buttons come back if the
            // page stays in place.
            isDeleting = false;
        }
    }

    /// <summary>
    /// Отправляет команду редактирования рейтинга
    /// </summary>
    private async Task EditAsync(CustomTopRatingQuery editedQuery)
    {
        CustomTopRatingQuery? sourceQuery = EffectiveQuery ?? query;
        if (sourceQuery == null || !CanEditCurrentRating)
            return;
        // When true, a follow-up load owns isLoading, so the finally block must not clear it.
        // Clearing it there would briefly show the old state before the new result arrives.
        bool isFollowUpLoadHandlingLoading = false;

        isLoading = true;
        await InvokeAsync(StateHasChanged);

        try
        {
            EditCustomTopRatingCommand command = new()
            {
                SourceQuery = (CustomTopRatingQuery)sourceQuery.Copy(),
                EditedQuery = (CustomTopRatingQuery)editedQuery.Copy()
            };

            bool updated = await EditCustomTopRatingCommandHandler.Handle(command);
            await InvalidateCustomTopRatingsBrowserCacheAsync();

            if (!updated)
            {
                Snackbar.Add("Не удалось обновить рейтинг.", Severity.Warning);
                return;
            }

            CustomTopRatingQuery normalizedQuery = editedQuery.Normalize();
            // If the edited query serializes to the current URL value, navigating would leave
            // SerializedQuery unchanged and OnParametersSetAsync would skip the load. So the load
            // is done here, and previousSerializedQuery is updated to match.
            if (string.Equals(SerializedQuery, normalizedQuery.Serialize(), StringComparison.Ordinal))
            {
                query = normalizedQuery;
                previousSerializedQuery = normalizedQuery.Serialize();
                isFollowUpLoadHandlingLoading = true;
                await LoadAsync(normalizedQuery);
                return;
            }

            // Clearing the remembered value makes the parameter set caused by the navigation count
            // as a change, so OnParametersSetAsync reloads, and its LoadAsync then clears
            // isLoading.
            previousSerializedQuery = null;
            isFollowUpLoadHandlingLoading = true;
            NavManager.NavigateTo(PageRoutes.BuildCustomTopRatingViewUrl(normalizedQuery), false);
        }
        catch (Exception ex)
        {
            Snackbar.Add($"Не удалось отредактировать рейтинг: {ex.Message}", Severity.Error);
        }
        finally
        {
            if (!isFollowUpLoadHandlingLoading)
                isLoading = false;
        }
    }

    /// <summary>
    /// Открывает форму нового рейтинга с предвыбранными параметрами
    /// </summary>
    private async Task OpenSimilarDialogAsync()
    {
        if (query == null)
            return;

        DialogParameters dialogParameters = new()
        {
            { nameof(CustomTopRatingCreateDialog.InitialQuery), query },
            { nameof(CustomTopRatingCreateDialog.DialogTitle), "Создать похожий ТОП-рейтинг" }
        };

        DialogOptions options = new()
        {
            FullWidth = true,
            MaxWidth = MaxWidth.ExtraExtraLarge,
            CloseButton = true,
            CloseOnEscapeKey = true,
            BackdropClick = false
        };

        IDialogReference dialog = await DialogService.ShowAsync<CustomTopRatingCreateDialog>("Создать похожий ТОП-рейтинг", dialogParameters, options);
        DialogResult? result = await dialog.Result;

        if (result is not { Canceled: false, Data: CustomTopRatingQuery createdQuery })
            return;

        NavManager.NavigateTo(PageRoutes.BuildCustomTopRatingViewUrl(createdQuery), false, false);
    }

    /// <summary>
    /// Yields the player first and the partner second, skipping whichever is null. For single
    /// ratings this usually yields one item.
    /// </summary>
    private IEnumerable<MafiaPlayerInfoDto> SelectRowPlayers(CustomTopRatingRowDto row)
    {
        if (row.Player != null)
            yield return row.Player;

        if (row.Partner != null)
            yield return row.Partner;
    }

    /// <summary>
    /// Генерирует ссылку на поиск партий для строки рейтинга
    /// </summary>
    private string? BuildGamesSearchUrl(CustomTopRatingRowDto row)
    {
        CustomTopRatingQuery? sourceQuery = EffectiveQuery;

        if (sourceQuery == null || row.Player == null)
            return null;

        CustomTopRatingCategory category = CustomTopRatingCatalog.SelectDefinition(sourceQuery.Template).Category;
        if (category is not (CustomTopRatingCategory.Red or CustomTopRatingCategory.Black or CustomTopRatingCategory.TournamentCards))
            return null;

        List<MafiaRolesEnum> roleFilter = category is CustomTopRatingCategory.Red or CustomTopRatingCategory.Black
            ? sourceQuery.TournamentRoles.ToList()
            : [];

        // Pair rows pass both player ids and pass the same role list for both role parameters.
        if (row.Partner != null)
        {
            return PageRoutes.BuildSearchGamesUrl(
                sourceQuery.Organizations,
                sourceQuery.DateFrom,
                sourceQuery.DateTo,
                row.Player.PlayerId,
                row.Partner.PlayerId,
                sourceQuery.Online,
                sourceQuery.GamesStatuses,
                roleFilter,
                roleFilter);
        }

        // Single-player rows use the longer overload only when there are roles to filter by.
        // Otherwise the short overload takes the same filters without roles.
        return roleFilter.Count > 0
            ? PageRoutes.BuildSearchGamesUrl(
                sourceQuery.Organizations,
                sourceQuery.DateFrom,
                sourceQuery.DateTo,
                row.Player.PlayerId,
                sourceQuery.Online,
                null,
                roleFilter,
                0,
                null,
                null,
                null,
                null,
                sourceQuery.GamesStatuses)
            : PageRoutes.BuildSearchGamesUrl(
                sourceQuery.Organizations,
                sourceQuery.DateFrom,
                sourceQuery.DateTo,
                row.Player.PlayerId,
                sourceQuery.Online,
                sourceQuery.GamesStatuses);
    }

    /// <summary>
    /// The filters come from the loaded result's query, not from EffectiveQuery, so they are null
    /// until a result has been loaded.
    /// </summary>
    private string BuildPlayerUrl(int playerId)
        => PageRoutes.BuildPlayerGeneralStatisticsUrl(
            playerId.ToString(),
            result?.Query?.Organizations,
            result?.Query?.DateFrom,
            result?.Query?.DateTo,
            result?.Query?.Online,
            null,
            result?.Query?.GamesStatuses);

    private string GetTemplateTitle()
    {
        if (EffectiveQuery != null)
            return CustomTopRatingCatalog.SelectDefinition(EffectiveQuery.Template).Title;

        return "Шаблон не указан";
    }

    /// <summary>
    /// Both ends are formatted as day.month.year and joined with a spaced dash.
    /// </summary>
    private string GetDateRangeTitle(CustomTopRatingQuery ratingQuery)
        => $"{ratingQuery.DateFrom:dd.MM.yyyy} - {ratingQuery.DateTo:dd.MM.yyyy}";

    /// <summary>
    /// An empty collection shows the "all organizations" text. Otherwise the enum names are joined
    /// with commas, skipping the zero value, so a collection holding only zero gives an empty chip.
    /// </summary>
    private string GetOrganizationsChipTitle(IReadOnlyCollection<MafiaOrganizations> organizations)
    {
        return organizations.Count == 0
            ? "Все организации"
            : string.Join(", ", organizations.Where(v => v != 0).Select(v => v.ToString()));
    }

    /// <summary>
    /// null means no restriction. true and false mean online only and offline only.
    /// </summary>
    private string GetOnlineTitle(bool? onlineValue)
    {
        return onlineValue == null
            ? "Онлайн и оффлайн"
            : onlineValue.GetValueOrDefault()
                ? "Только онлайн"
                : "Только оффлайн";
    }

    /// <summary>
    /// Each status is shown through its GetTitle text. An empty collection shows the "none
    /// selected" chip.
    /// </summary>
    private string GetGamesStatusesTitle(IReadOnlyCollection<CalnoLix.Models.DTOs.PlayerStatistics.GamesStatus> statuses)
    {
        return statuses.Count == 0
            ? "Не выбраны"
            : string.Join(", ", statuses.Select(status => status.GetTitle()));
    }

    /// <summary>
    /// Combines the requested count with the catalog's template title. For example, TopN 10 gives
    /// "ТОП-10 по " followed by that title.
    /// </summary>
    private string BuildViewerTitle(CustomTopRatingQuery ratingQuery)
        => $"ТОП-{ratingQuery.TopN} по {CustomTopRatingCatalog.BuildTemplateTitle(ratingQuery)}";

    /// <summary>
    /// Only Red and Black get their own modifier. Universal, TournamentCards and any other
    /// category, as well as a missing query, all fall back to the universal class.
    /// </summary>
    private string GetCategorySurfaceClass()
    {
        if (EffectiveQuery == null)
            return "custom-top-rating-hero--universal";

        return CustomTopRatingCatalog.SelectDefinition(EffectiveQuery.Template).Category switch
        {
            CustomTopRatingCategory.Red => "custom-top-rating-hero--red",
            CustomTopRatingCategory.Black => "custom-top-rating-hero--black",
            CustomTopRatingCategory.Universal => "custom-top-rating-hero--universal",
            _ => "custom-top-rating-hero--universal"
        };
    }

    /// <summary>
    /// Сбрасывает локальные кэши рейтингов
    /// </summary>
    private async Task InvalidateCustomTopRatingsBrowserCacheAsync()
    {
        // Both prefixes are resolved through CacheKeyPrefixResolver, and every entry starting with
        // either one is dropped. This way both a single rating lookup and the rating list are
        // fetched again after an edit or delete.
        string[] cachePrefixes =
        [
            CacheKeyPrefixResolver.Resolve("get_custom_top_rating"),
            CacheKeyPrefixResolver.Resolve("select_custom_top_ratings")
        ];

        await CacheCleaner.ResetAllStartingWithAnyAsync(cachePrefixes);
    }
}
