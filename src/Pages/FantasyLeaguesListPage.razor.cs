/*
 * Shows a list of fantasy leagues as cards. LoadLeaguesAsync fills the shared leagues list through
 * the query handler and sorts it newest first. FilteredLeagues narrows that list by the status
 * labels in selectedStatuses. GetLeagueStatus works out each league's label from its Locked flag
 * and dates, and the class and colour helpers map that label to card styling. The create dialog,
 * the edit dialog and a confirmed delete all call LoadLeaguesAsync again, so the list is rebuilt
 * after each change.
 */
using CalnoLix.Models.Commands;
using CalnoLix.Models.DTOs.Fantasy;
using CalnoLix.Models.DTOs.User;
using CalnoLix.Models.Queries.Fantasy;
using CalnoLix.WebUI.Components;
using CalnoLix.WebUI.Components.FantasyLeague;
using CalnoLix.WebUI.Services.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using System.Globalization;
using MudBlazor;

namespace CalnoLix.WebUI.Pages;

[Route("/fantasy-leagues-list")]
public partial class FantasyLeaguesListPage : BaseViewPage
{
    [Inject] private IBrowserCommandHandler<DeleteFantasyLeagueCommand, bool> DeleteFantasyLeagueCommandHandler { get; set; }
    [Inject] private IBrowserQueryHandler<SelectFantasyLeaguesQuery, List<FantasyLeagueDto>> SelectFantasyLeaguesQueryHandler { get; set; }

    private readonly List<FantasyLeagueDto> leagues = [];
    private bool isLoading = true;
    private string loadError;

    /// <summary>
    /// Starts with three of the four labels that GetLeagueStatus returns, so closed leagues stay
    /// hidden until the user toggles them on. Matching is by exact string.
    /// </summary>
    private HashSet<string> selectedStatuses = new() { "Открыта", "Ожидание", "Активная" };

    private IEnumerable<FantasyLeagueDto> FilteredLeagues
    {
        get
        {
            // An empty selection shows every league rather than none, so turning off all filters
            // shows the full list.
            if (selectedStatuses.Count == 0)
                return leagues;

            // This is evaluated lazily, so each enumeration calls GetLeagueStatus again against
            // the current UTC date.
            return leagues.Where(l => selectedStatuses.Contains(GetLeagueStatus(l)));
        }
    }

    protected override string PageTitle => "Фэнтези лиги";

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        await LoadLeaguesAsync();
    }

    /// <summary>
    /// Resets the loading flag and the error before each run. On failure the list is emptied and a
    /// message is kept, and the finally block ends the loading state on both paths.
    /// </summary>
    private async Task LoadLeaguesAsync()
    {
        isLoading = true;
        loadError = null;

        try
        {
            // A missing user counts as a non-administrator, so hidden leagues are left out.
            bool includeHidden = CurrentUser?.Role == UserRoles.Administrator;

            var query = new SelectFantasyLeaguesQuery
            {
                IncludeHidden = includeHidden
            };

            // A null result from the handler is treated as an empty list.
            var result = await SelectFantasyLeaguesQueryHandler.Handle(query) ?? [];

            leagues.Clear();
            // A league with no DateStart sorts as DateTime.MinValue and so lands after every dated
            // league. Leagues with the same start date are ordered by higher Id first.
            leagues.AddRange(result
                .OrderByDescending(v => v.DateStart ?? DateTime.MinValue)
                .ThenByDescending(v => v.Id));
        }
        catch (Exception ex)
        {
            loadError = $"Не удалось загрузить список лиг: {ex.Message}";
            leagues.Clear();
        }
        finally
        {
            isLoading = false;
        }
    }

    private string FormatDate(DateTime? date)
    {
        // Formats as day.month.year with the invariant culture. A null date returns the
        // placeholder text instead.
        return date?.ToString("dd.MM.yyyy", CultureInfo.InvariantCulture) ?? "Дата будет объявлена";
    }

    private string GetLeagueStatus(FantasyLeagueDto league)
    {
        // An unlocked league, whether Locked is false or null, is open whatever its dates say.
        if (league.Locked is not true)
            return "Открыта";

        var now = DateTime.UtcNow;

        // Only the date parts are compared, against today's UTC date. A locked league that starts
        // tomorrow is waiting.
        if (league.DateStart.HasValue && league.DateStart.Value.Date > now.Date)
            return "Ожидание";

        // Both ends of the range count as active. A locked league that has started but has no
        // DateEnd falls through to closed.
        if (league.DateStart.HasValue && league.DateEnd.HasValue &&
            league.DateStart.Value.Date <= now.Date && now.Date <= league.DateEnd.Value.Date)
            return "Активная";

        return "Закрыта";
    }

    private string GetLeagueStatusClass(FantasyLeagueDto league)
    {
        var status = GetLeagueStatus(league);
        // Any label not listed gets the closed styling.
        return status switch
        {
            "Открыта" => "status-open",
            "Закрыта" => "status-closed",
            "Активная" => "status-active",
            "Ожидание" => "status-waiting",
            _ => "status-closed"
        };
    }

    private MudBlazor.Color GetLeagueStatusColor(FantasyLeagueDto league)
    {
        var status = GetLeagueStatus(league);
        return status switch
        {
            "Открыта" => MudBlazor.Color.Success,
            "Закрыта" => MudBlazor.Color.Error,
            "Активная" => MudBlazor.Color.Warning,
            "Ожидание" => MudBlazor.Color.Info,
            _ => MudBlazor.Color.Error
        };
    }

    private string GetCardBackgroundStyle(FantasyLeagueDto league)
    {
        if (string.IsNullOrEmpty(league.ImageUrl))
            return null;

        // The mobile image is used when present, otherwise ImageUrl. The gradient is layered over
        // the image.
        var mobilePath = string.IsNullOrWhiteSpace(league.MobileImageUrl) ? league.ImageUrl : league.MobileImageUrl;

        return $"background-image: linear-gradient(145deg, rgba(255, 252, 245, 0.55) 0%, rgba(248, 243, 233, 0.58) 50%, rgba(240, 232, 215, 0.55) 100%), url('{mobilePath}'); " +
               "background-size: cover; background-position: center;";
    }

    private string GetCardClass(FantasyLeagueDto league)
    {
        if (league.Tournament == null)
            return "fantasy-league-card";

        return "fantasy-league-card has-org-logo";
    }

    private async Task NavigateToLeague(int leagueId)
    {
        // Ids of zero or below are ignored, so no navigation happens.
        if (leagueId <= 0)
            return;

        var leaguePage = PageRoutes.BuildFantasyLeagueUrl(leagueId);
        var absoluteUri = NavManager.ToAbsoluteUri(leaguePage).ToString();

        // Calls the browser's window.open so the league opens in a new tab and this page stays as
        // it is.
        await JsRuntime.InvokeVoidAsync("open", absoluteUri, "_blank");
    }

    /// <summary>
    /// The change appears through FilteredLeagues on the next render.
    /// </summary>
    private void ToggleStatus(string status)
    {
        if (selectedStatuses.Contains(status))
        {
            selectedStatuses.Remove(status);
        }
        else
        {
            selectedStatuses.Add(status);
        }
    }

    private async Task OpenCreateLeagueDialog()
    {
        // The editor calls back with the new league's id once it is prepared, and that triggers a
        // reload.
        var parameters = new DialogParameters
        {
            ["LeaguePrepared"] = EventCallback.Factory.Create<int>(this, OnLeaguePreparedAsync)
        };

        var options = new DialogOptions
        {
            FullWidth = true,
            CloseButton = true,
            CloseOnEscapeKey = true,
            MaxWidth = MaxWidth.Medium
        };

        await DialogService.ShowAsync<FantasyLeagueEditorComponent>("Создать фентези-лигу", parameters, options);
    }

    private async Task OpenEditLeagueDialog(FantasyLeagueDto league)
    {
        var parameters = new DialogParameters
        {
            ["League"] = league,
            ["LeagueUpdated"] = EventCallback.Factory.Create<bool>(this, OnLeagueUpdatedAsync)
        };

        var options = new DialogOptions
        {
            FullWidth = true,
            CloseButton = true,
            CloseOnEscapeKey = true,
            MaxWidth = MaxWidth.Medium
        };

        await DialogService.ShowAsync<FantasyLeagueEditorComponent>("Редактировать фентези-лигу", parameters, options);
    }

    /// <summary>
    /// The id is ignored and the whole list is reloaded.
    /// </summary>
    private async Task OnLeaguePreparedAsync(int leagueId)
    {
        await LoadLeaguesAsync();
    }

    /// <summary>
    /// The flag is ignored and the list is reloaded either way.
    /// </summary>
    private async Task OnLeagueUpdatedAsync(bool updated)
    {
        await LoadLeaguesAsync();
    }

    private async Task DeleteLeagueAsync(FantasyLeagueDto league)
    {
        var result = await DialogService.ShowMessageBox(
            "Удаление лиги",
            $"Вы уверены, что хотите удалить лигу '{league.Name}'? Это действие нельзя отменить.",
            yesText: "Удалить",
            cancelText: "Отмена");

        // A dismissed dialog returns null and is treated the same as cancel.
        if (result != true)
            return;

        var command = new DeleteFantasyLeagueCommand { Id = league.Id };

        // A false result and a thrown exception both reach the error snackbar below. Only a
        // successful delete reloads the list and returns early.
        try
        {
            var successful = await DeleteFantasyLeagueCommandHandler.Handle(command);
            if (successful)
            {
                Snackbar.Add($"Лига '{league.Name}' удалена", Severity.Success);
                await LoadLeaguesAsync();
                return;
            }
        }
        catch
        {
            // перейдем к уведомлению о неудаче
        }

        Snackbar.Add("Не удалось удалить лигу", Severity.Error);
    }
}
