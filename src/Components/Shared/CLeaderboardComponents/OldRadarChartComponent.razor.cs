/*
 * Draws a single-series radar chart of win rates for four player roles through JavaScript interop.
 * On the first render it collects each role's WinRate, turning a missing statistics object into 0,
 * and pairs the values with fixed category labels. After loading the chart script, it calls
 * RadarChartService.createChart with a theme, the title and the optional series colors. Any
 * failure during setup is written to standard error instead of being thrown, and chartInstance
 * then stays null. DisposeAsync releases the JS reference only when one was created.
 */
using CalnoLix.WebUI.Services.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

namespace CalnoLix.WebUI.Components.Shared.CLeaderboardComponents;

public partial class OldRadarChartComponent : ComponentBase, IAsyncDisposable
{
    [Inject]
    private IClientScriptLoader ClientScriptLoader { get; set; } = default!;

    [Inject]
    private IJSRuntime JSRuntime { get; set; } = default!;

    /// <summary>
    /// A null value is allowed here and plots as a win rate of 0.
    /// </summary>
    [Parameter]
    public required Models.DTOs.PlayerStatistics.IndividualPlayerRoleStatisticsDto? CitizenRoleStatistics { get; set; }

    [Parameter]
    public required Models.DTOs.PlayerStatistics.IndividualPlayerRoleStatisticsDto? MafiaRoleStatistics { get; set; }

    [Parameter]
    public required Models.DTOs.PlayerStatistics.IndividualPlayerRoleStatisticsDto? SheriffRoleStatistics { get; set; }

    [Parameter]
    public required Models.DTOs.PlayerStatistics.IndividualPlayerRoleStatisticsDto? DonRoleStatistics { get; set; }

    private string ChartId { get; set; } = default!;

    [Parameter]
    public IList<string>? SeriesColors { get; set; }

    [Parameter]
    public string? ChartTitle { get; set; }

    private IJSObjectReference? chartInstance;

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender)
        {
            await InitializeChartAsync();
        }
    }

    private async Task InitializeChartAsync()
    {
        try
        {
            // Подготавливаем данные для radar chart
            // Радар будет включать все 4 роли игроков как различные оси
            string[] categories = ["Мирный", "Шериф", "Мафия", "Дон"];

            // The values must follow the same order as the categories (citizen, sheriff, mafia,
            // don), which differs from the order in which the parameters are declared.
            var seriesData = new[]
            {
                new
                {
                    name = "Win Rate",
                    data = new[]
                    {
                        CitizenRoleStatistics?.WinRate ?? 0,
                        SheriffRoleStatistics?.WinRate ?? 0,
                        MafiaRoleStatistics?.WinRate ?? 0,
                        DonRoleStatistics?.WinRate ?? 0
                    }
                }
            };

            // Passed as the theme argument; every entry, the background included, is white.
            var theme = new
            {
                backgroundColor = "#ffffff",
                titleColor = "#ffffff",
                labelsColor = "#ffffff",
                legendColor = "#ffffff"
            };

            await ClientScriptLoader.EnsureChartRuntimeAsync();

            // Arguments are positional and must match the order the script expects.
            chartInstance = await JSRuntime.InvokeAsync<IJSObjectReference>(
                "RadarChartService.createChart",
                ChartId,
                seriesData,
                categories,
                theme,
                ChartTitle,
                SeriesColors);
        }
        catch (Exception ex)
        {
            // After an error here, chartInstance remains null, so DisposeAsync has nothing to
            // release.
            Console.Error.WriteLine($"Error initializing radar chart: {ex.Message}");
        }
    }

    public async ValueTask DisposeAsync()
    {
        if (chartInstance != null)
        {
            try
            {
                await chartInstance.DisposeAsync();
            }
            catch (Exception)
            {
                // Подавляем ошибки при очистке ресурсов
            }
        }
    }
}
