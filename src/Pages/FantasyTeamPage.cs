/*
 * Team page addressed by a league id and a team id. On every parameter change it checks both ids,
 * redirects when either is not positive, and otherwise loads the league through the injected query
 * handler. The render output always starts with a back-to-league button. Below it comes one of
 * three things: a spinner while loading, an error alert, or the team editor with the current user
 * cascaded to it. The load fields are written by LoadLeagueAsync and read by BuildRenderTree.
 * isLoading starts true, so any render before the load finishes shows the spinner.
 */
using CalnoLix.Models.DTOs.Fantasy;
using CalnoLix.Models.DTOs.User;
using CalnoLix.Models.Queries.Fantasy;
using CalnoLix.WebUI.Components;
using CalnoLix.WebUI.Components.FantasyLeague;
using CalnoLix.WebUI.Services.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace CalnoLix.WebUI.Pages;

[Route("/fantasy-team/{LeagueId:int}/{TeamId:int}")]
public class FantasyTeamPage : BaseViewPage
{
    /// <summary>
    /// Added with no value to each of the three wrapper div elements, so they all carry the same
    /// attribute.
    /// </summary>
    private const string ScopeAttribute = "b-0zj4nucgrb";

    [Parameter]
    public int LeagueId { get; set; }

    [Parameter]
    public int TeamId { get; set; }

    [Inject]
    private IBrowserQueryHandler<GetLeagueQuery, FantasyLeagueDto?> GetLeagueQueryHandler { get; set; } = null!;

    /// <summary>
    /// Stays null until a load succeeds. A load that returns null leaves it null while the page
    /// redirects.
    /// </summary>
    private FantasyLeagueDto? currentLeague;
    private bool isLoading = true;
    private string? loadError;

    /// <summary>
    /// The back button always renders. After it, exactly one branch renders, in priority order:
    /// loading, then error, then content. Each sequence number is fixed per call site, as the
    /// render diff requires.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, ScopeAttribute);
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "fantasy-team-page-root");
        builder.AddAttribute(4, ScopeAttribute);

        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "fantasy-team-page-actions");
        builder.AddAttribute(7, ScopeAttribute);
        builder.OpenComponent<MudButton>(8);
        builder.AddComponentParameter(9, "Variant", Variant.Text);
        builder.AddComponentParameter(10, "StartIcon", Icons.Material.Filled.ArrowBack);
        builder.AddComponentParameter(11, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, NavigateBackToLeague));
        builder.AddComponentParameter(12, "Class", "fantasy-team-page-back-button");
        builder.AddAttribute(13, "ChildContent", (RenderFragment)(content => content.AddMarkupContent(14, "Назад к лиге")));
        builder.CloseComponent();
        builder.CloseElement();

        // Loading is checked first, so a leftover error stays hidden while a reload is running.
        if (isLoading)
        {
            builder.OpenComponent<MudStack>(15);
            builder.AddComponentParameter(16, "AlignItems", (AlignItems?)AlignItems.Center);
            builder.AddComponentParameter(17, "Justify", (Justify?)Justify.Center);
            builder.AddComponentParameter(18, "Spacing", 2);
            builder.AddComponentParameter(19, "Class", "fantasy-team-page-loading");
            builder.AddAttribute(20, "ChildContent", (RenderFragment)(stack =>
            {
                stack.OpenComponent<MudProgressCircular>(21);
                stack.AddComponentParameter(22, "Color", Color.Primary);
                stack.AddComponentParameter(23, "Size", Size.Large);
                stack.AddComponentParameter(24, "Indeterminate", true);
                stack.CloseComponent();
                stack.AddMarkupContent(25, "\n                ");
                stack.OpenComponent<MudText>(26);
                stack.AddComponentParameter(27, "Typo", Typo.subtitle1);
                stack.AddAttribute(28, "ChildContent", (RenderFragment)(text => text.AddMarkupContent(29, "Загружаем команду...")));
                stack.CloseComponent();
            }));
            builder.CloseComponent();
        }
        else if (!string.IsNullOrWhiteSpace(loadError))
        {
            builder.OpenComponent<MudAlert>(30);
            builder.AddComponentParameter(31, "Severity", Severity.Error);
            builder.AddComponentParameter(32, "Dense", true);
            builder.AddAttribute(33, "ChildContent", (RenderFragment)(alert => alert.AddContent(34, loadError)));
            builder.CloseComponent();
        }
        else
        {
            // CurrentUser comes from the base page. Descendants receive it only when they ask for
            // the cascading name "CascadingCurrentUser".
            builder.OpenComponent<CascadingValue<UserDto>>(35);
            builder.AddComponentParameter(36, "Value", CurrentUser);
            builder.AddComponentParameter(37, "Name", "CascadingCurrentUser");
            builder.AddAttribute(38, "ChildContent", (RenderFragment)RenderTeamContent);
            builder.CloseComponent();
        }

        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// This can run with currentLeague null after a null load result, because that path leaves
    /// isLoading false and loadError null. In that case LeagueLocked and SlotMultipliers are passed
    /// as null and SlotsCount falls back to 4.
    /// </summary>
    private void RenderTeamContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CreateFantasyTeamComponent>(39);
        builder.AddComponentParameter(40, "TeamName", "Моя команда");
        builder.AddComponentParameter(41, "TeamId", TeamId);
        builder.AddComponentParameter(42, "LeagueId", LeagueId);
        builder.AddComponentParameter(43, "LeagueLocked", currentLeague?.Locked);
        builder.AddComponentParameter(44, "SlotsCount", currentLeague?.SlotsCount ?? 4);
        builder.AddComponentParameter(45, "SlotMultipliers", currentLeague?.GetSlotMultipliers());
        builder.CloseComponent();
    }

    /// <summary>
    /// The route's int constraint still lets zero and negative values through, so both ids are
    /// checked here. The league check comes first: league 0 with team 5 goes to the leagues list,
    /// while league 3 with team 0 goes to league 3's page. Redirects use replace: true, so the
    /// invalid URL does not stay in history.
    /// </summary>
    protected override async Task OnParametersSetAsync()
    {
        await base.OnParametersSetAsync();

        if (LeagueId <= 0)
        {
            NavManager.NavigateTo("/fantasy-leagues-list", forceLoad: false, replace: true);
            return;
        }

        if (TeamId <= 0)
        {
            NavManager.NavigateTo(PageRoutes.BuildFantasyLeagueUrl(LeagueId), forceLoad: false, replace: true);
            return;
        }

        await LoadLeagueAsync();
    }

    private async Task LoadLeagueAsync()
    {
        // Resetting both fields means a parameter change shows the spinner again and clears an
        // earlier error.
        isLoading = true;
        loadError = null;

        try
        {
            currentLeague = await GetLeagueQueryHandler.Handle(new GetLeagueQuery(LeagueId));
            if (currentLeague is null)
            {
                NavManager.NavigateTo(PageRoutes.BuildFantasyLeagueUrl(LeagueId), forceLoad: false, replace: true);
                return;
            }
        }
        catch (Exception ex)
        {
            // The message is set and a redirect is started as well. The alert is seen only for as
            // long as this page stays rendered.
            loadError = $"Не удалось загрузить данные лиги: {ex.Message}";
            NavManager.NavigateTo(PageRoutes.BuildFantasyLeagueUrl(LeagueId), forceLoad: false, replace: true);
            return;
        }
        finally
        {
            // This runs on every exit path, including the early returns, so the spinner cannot
            // stay on.
            isLoading = false;
        }
    }

    /// <summary>
    /// Unlike the redirects, this navigation omits replace, so the team page stays in browser
    /// history.
    /// </summary>
    private Task NavigateBackToLeague()
    {
        NavManager.NavigateTo(PageRoutes.BuildFantasyLeagueUrl(LeagueId), forceLoad: false);
        return Task.CompletedTask;
    }
}
