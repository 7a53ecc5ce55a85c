/*
 * Renders an upcoming game as two tabs: a seating tab and a top-players tab. The seating tab lists
 * every player in seat order, each with the pair statistics found in TournamentAssistant. The
 * top-players tab depends on global statistics that are fetched once after the first render. The
 * render tree is built by hand, and the top-players tab picks between loaded content, a spinner
 * and an error alert from the private load fields. LoadGlobalStatisticsAsync runs without being
 * awaited and re-renders before and after its query. Breakpoint changes trigger a re-render, so
 * player card widths follow the screen size.
 */
using CalnoLix.Models;
using CalnoLix.Models.DTOs;
using CalnoLix.Models.DTOs.GlobalStatistics;
using CalnoLix.Models.DTOs.PlayerAssistent;
using CalnoLix.Models.Queries;
using CalnoLix.Models.QueryResults;
using CalnoLix.WebUI.Services.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace CalnoLix.WebUI.Components.TournamentPlayerAssistant;

public class GameInsightsComponent : BaseViewComponent
{
    /// <summary>
    /// SVG path markup passed as the Icon of the MudIcon drawn before the referee's name.
    /// </summary>
    private const string RefereeIcon =
        "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 12c2.21 0 4-1.79 4-4s-1.79-4-4-4-4 1.79-4 4 1.79 4 4 4zm0 2c-2.67 0-8 1.34-8 4v2h16v-2c0-2.66-5.33-4-8-4z\"/>";

    /// <summary>
    /// Becomes true only when the query returned non-null statistics, so a failed or empty load
    /// leaves it false.
    /// </summary>
    private bool globalStatisticsLoaded;
    /// <summary>
    /// True while a load is in flight. It shows the spinner and stops OnAfterRenderAsync from
    /// starting a second load.
    /// </summary>
    private bool globalStatisticsLoading;
    /// <summary>
    /// Keeps the breakpoint callback from being assigned again, because OnParametersSetAsync runs
    /// on every parameter update.
    /// </summary>
    private bool breakpointChangedRegistered;
    /// <summary>
    /// Holds either the fixed failure text or an exception message, and is cleared at the start of
    /// each load.
    /// </summary>
    private string? globalStatisticsError;

    /// <summary>
    /// Once non-null, the top-players tab renders TopPlayersInGameComponent instead of the status
    /// paper.
    /// </summary>
    private GlobalStatisticsDto? GlobalStatistics { get; set; }

    [Parameter]
    public FutureGameInsightsDto? GameInsight { get; set; }

    [Parameter]
    public TournamentAssistantDto? TournamentAssistant { get; set; }

    [Parameter]
    public IEnumerable<MafiaOrganizations>? Organizations { get; set; }

    /// <summary>
    /// Sequence numbers are literal constants per call site so Blazor's diff can match frames
    /// across renders; they must stay constant and not be computed at runtime.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "game-insights-component");
        builder.OpenComponent<MudTabs>(3);
        builder.AddComponentParameter(4, "Centered", true);
        builder.AddComponentParameter(5, "SliderColor", Color.Primary);
        builder.AddComponentParameter(6, "Class", "game-insights-component__tabs");
        builder.AddAttribute(7, "ChildContent", (RenderFragment)(tabs =>
        {
            tabs.OpenComponent<MudTabPanel>(8);
            tabs.AddComponentParameter(9, "Text", "Рассадка");
            // The method group becomes a RenderFragment, so the tab body is rebuilt with current
            // state whenever MudTabs renders it.
            tabs.AddAttribute(10, "ChildContent", (RenderFragment)BuildSeatingTab);
            tabs.CloseComponent();

            tabs.OpenComponent<MudTabPanel>(53);
            tabs.AddComponentParameter(54, "Text", "Топы за столом");
            tabs.AddAttribute(55, "ChildContent", (RenderFragment)BuildTopPlayersTab);
            tabs.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseElement();
    }

    private void BuildSeatingTab(RenderTreeBuilder tab)
    {
        tab.OpenComponent<MudStack>(11);
        tab.AddComponentParameter(12, "Row", true);
        tab.AddComponentParameter(13, "AlignItems", (AlignItems?)AlignItems.Center);
        tab.AddComponentParameter(14, "Justify", (Justify?)Justify.FlexStart);
        tab.AddComponentParameter(15, "Class", "mt-1 game-insights-component__seating-layout");
        tab.AddAttribute(16, "ChildContent", (RenderFragment)(layout =>
        {
            layout.OpenComponent<MudCard>(17);
            layout.AddComponentParameter(18, "Class", "game-insights-component__seating-card");
            layout.AddAttribute(19, "ChildContent", (RenderFragment)(card =>
            {
                // GameInsight is assumed non-null here. The referee header is added only when a
                // referee is set, so games without one show just the player grid.
                if (GameInsight!.Game.Referee != null)
                {
                    card.OpenComponent<MudCardHeader>(20);
                    card.AddComponentParameter(21, "Class", "p-1");
                    card.AddAttribute(22, "CardHeaderContent", (RenderFragment)(header =>
                    {
                        header.OpenComponent<MudStack>(23);
                        header.AddComponentParameter(24, "Row", true);
                        header.AddComponentParameter(25, "Justify", (Justify?)Justify.SpaceBetween);
                        header.AddComponentParameter(26, "AlignItems", (AlignItems?)AlignItems.Center);
                        header.AddAttribute(27, "ChildContent", (RenderFragment)(headerStack =>
                        {
                            headerStack.OpenComponent<MudText>(28);
                            headerStack.AddComponentParameter(29, "Typo", Typo.caption);
                            headerStack.AddComponentParameter(30, "Align", Align.End);
                            headerStack.AddAttribute(31, "ChildContent", (RenderFragment)(text =>
                            {
                                text.OpenComponent<MudIcon>(32);
                                text.AddComponentParameter(33, "Icon", RefereeIcon);
                                text.AddComponentParameter(34, "Class", "mr-1");
                                text.CloseComponent();
                                text.AddMarkupContent(35, " Судья: ");
                                text.AddContent(36, GameInsight.Game.Referee?.Name);
                            }));
                            headerStack.CloseComponent();
                        }));
                        header.CloseComponent();
                    }));
                    card.CloseComponent();
                }

                card.OpenComponent<MudCardContent>(37);
                card.AddComponentParameter(38, "Class", "p-0 game-insights-component__seating-content");
                card.AddAttribute(39, "ChildContent", (RenderFragment)(content =>
                {
                    content.OpenComponent<MudItem>(40);
                    content.AddComponentParameter(41, "Class", "d-flex flex-wrap justify-center game-insights-component__players-wrap");
                    content.AddAttribute(42, "ChildContent", (RenderFragment)(players =>
                    {
                        // The seating tab renders one paper shell per entry, in list order, for
                        // every player of the game.
                        foreach (var player in GameInsight.Game.Players)
                        {
                            // IndexOf returns the first matching position, plus one for a 1-based
                            // seat; the third entry gets slot 3, and duplicate entries would share
                            // the first one's slot.
                            var slot = GameInsight.Game.Players.IndexOf(player) + 1;
                            var pair = GetPlayerStatistics(player);

                            players.OpenComponent<MudPaper>(43);
                            // The width is read from the current breakpoint on each render; at Md
                            // it is "50%", so two cards fit per row.
                            players.AddComponentParameter(44, "Width", GetWidth());
                            players.AddComponentParameter(45, "Class", "mt-1 game-insights-component__player-shell");
                            players.AddAttribute(46, "ChildContent", (RenderFragment)(shell =>
                            {
                                shell.OpenComponent<GameInsightPlayerCardComponent>(47);
                                shell.AddComponentParameter(48, "Player", player);
                                shell.AddComponentParameter(49, "Pair", pair);
                                shell.AddComponentParameter(50, "Slot", slot);
                                shell.AddComponentParameter(51, "Organizations", Organizations);
                                shell.CloseComponent();
                            }));
                            players.CloseComponent();
                        }
                    }));
                    content.CloseComponent();
                }));
                card.CloseComponent();
            }));
            layout.CloseComponent();
        }));
        tab.CloseComponent();
    }

    private void BuildTopPlayersTab(RenderTreeBuilder tab)
    {
        // Loaded statistics take priority; the early return skips the placeholder paper entirely.
        if (GlobalStatistics != null)
        {
            tab.OpenComponent<TopPlayersInGameComponent>(56);
            tab.AddComponentParameter(57, "GameInsight", GameInsight);
            tab.AddComponentParameter(58, "TournamentAssistant", TournamentAssistant);
            tab.AddComponentParameter(59, "GlobalStatistics", GlobalStatistics);
            tab.CloseComponent();
            return;
        }

        tab.OpenComponent<MudPaper>(60);
        tab.AddComponentParameter(61, "Class", "pa-6 mt-1");
        tab.AddAttribute(62, "ChildContent", (RenderFragment)(paper =>
        {
            paper.OpenComponent<MudStack>(63);
            paper.AddComponentParameter(64, "Spacing", 1);
            paper.AddComponentParameter(65, "AlignItems", (AlignItems?)AlignItems.Center);
            paper.AddComponentParameter(66, "Justify", (Justify?)Justify.Center);
            paper.AddAttribute(67, "ChildContent", (RenderFragment)(stack =>
            {
                // Returning inside the stack means the spinner and an error alert never appear
                // together.
                if (globalStatisticsLoading)
                {
                    stack.OpenComponent<MudProgressCircular>(68);
                    stack.AddComponentParameter(69, "Color", Color.Primary);
                    stack.AddComponentParameter(70, "Indeterminate", true);
                    stack.AddComponentParameter(71, "Size", Size.Large);
                    stack.CloseComponent();

                    stack.OpenComponent<MudText>(73);
                    stack.AddComponentParameter(74, "Typo", Typo.body1);
                    stack.AddComponentParameter(75, "Align", Align.Center);
                    stack.AddAttribute(76, "ChildContent", (RenderFragment)(text =>
                    {
                        text.AddMarkupContent(77, "Загружаю глобальную статистику...");
                    }));
                    stack.CloseComponent();
                    return;
                }

                // Before the first load starts, with no error set, the paper renders an empty
                // stack.
                if (!string.IsNullOrWhiteSpace(globalStatisticsError))
                {
                    stack.OpenComponent<MudAlert>(78);
                    stack.AddComponentParameter(79, "Severity", Severity.Warning);
                    stack.AddComponentParameter(80, "Variant", Variant.Outlined);
                    stack.AddComponentParameter(81, "Dense", true);
                    stack.AddAttribute(82, "ChildContent", (RenderFragment)(alert =>
                    {
                        alert.AddContent(83, globalStatisticsError);
                    }));
                    stack.CloseComponent();
                }
            }));
            paper.CloseComponent();
        }));
        tab.CloseComponent();
    }

    protected override Task OnParametersSetAsync()
    {
        if (!breakpointChangedRegistered)
        {
            // Assigns the inherited breakpoint callback, so each later breakpoint change
            // re-renders and GetWidth picks up the new size.
            BreakpointChanged = (_, _) => StateHasChanged();
            breakpointChangedRegistered = true;
        }

        return base.OnParametersSetAsync();
    }

    protected override Task OnAfterRenderAsync(bool firstRender)
    {
        // Loading is tied to the first render only, so this path starts at most one load per
        // component instance and never retries after a failure.
        if (firstRender && !globalStatisticsLoaded && !globalStatisticsLoading)
        {
            // The task is discarded so rendering does not wait on the query; exceptions are
            // handled inside LoadGlobalStatisticsAsync.
            _ = LoadGlobalStatisticsAsync();
        }

        return base.OnAfterRenderAsync(firstRender);
    }

    private async Task LoadGlobalStatisticsAsync()
    {
        globalStatisticsLoading = true;
        globalStatisticsError = null;
        // Re-renders through InvokeAsync so the spinner appears before the query starts, running
        // on the renderer's context.
        await InvokeAsync(StateHasChanged);

        try
        {
            var response = await GlobalStatisticsQueryHandler.Handle(new GetGlobalStatisticsQuery());
            // A null response or null payload both leave GlobalStatistics null and lead to the
            // fixed error message below.
            GlobalStatistics = response?.GlobalStatistics;
            globalStatisticsLoaded = GlobalStatistics is not null;

            if (!globalStatisticsLoaded)
            {
                globalStatisticsError = "Не удалось получить глобальную статистику.";
            }
        }
        catch (Exception ex)
        {
            // The exception text is shown as-is in the warning alert. GlobalStatistics keeps its
            // previous value, null on the first load.
            globalStatisticsError = ex.Message;
        }
        finally
        {
            // Cleared in finally so the spinner disappears on success, empty result or exception
            // alike.
            globalStatisticsLoading = false;
            // The final re-render shows either the top-players component or the alert.
            await InvokeAsync(StateHasChanged);
        }
    }
    /// <summary>
    /// Finds the participant entry whose opponent player id equals this player's id. With no match
    /// it falls back to a placeholder pair, so the card always gets a value.
    /// </summary>
    private MainPlayerPairStatisticsDto GetPlayerStatistics(MafiaPlayerInfoDto player) =>
        TournamentAssistant.ParticipantsStatistics
            .FirstOrDefault(v => v.OpponentPlayerStatistics.PlayerInfo.PlayerId == player.PlayerId)
        ?? TournamentAssistantPlaceholderFactory.CreatePair(player);
    /// <summary>
    /// Maps the breakpoint to a card width. Lg and up give "20%", or five cards per row; Md gives
    /// two per row; anything else gives one full-width card.
    /// </summary>
    private string GetWidth() => CurrentBreakpoint switch
    {
        Breakpoint.Xs => "100%",
        Breakpoint.Sm => "100%",
        Breakpoint.Md => "50%",
        Breakpoint.Lg => "20%",
        Breakpoint.Xl => "20%",
        Breakpoint.Xxl => "20%",
        _ => "100%"
    };
    /// <summary>
    /// Query handler that LoadGlobalStatisticsAsync calls with a new GetGlobalStatisticsQuery on
    /// each load.
    /// </summary>
    [Inject] private IBrowserQueryHandler<GetGlobalStatisticsQuery, GetGlobalStatisticsQueryResult> GlobalStatisticsQueryHandler { get; set; }
}
