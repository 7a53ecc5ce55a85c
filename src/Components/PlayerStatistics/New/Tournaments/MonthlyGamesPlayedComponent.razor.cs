/*
 * Builds chart data for a player's tournament history. Each time parameters are set, it turns the
 * same statistics list into value points and labelled annotations, with each annotation coloured
 * by finishing place.
 */
using CalnoLix.DAL.DboModels.DboCustomResults;
using CalnoLix.WebUI.Components.Shared;
using Microsoft.AspNetCore.Components;

namespace CalnoLix.WebUI.Components.PlayerStatistics.New.Tournaments;

public partial class MonthlyGamesPlayedComponent : ComponentBase
{
    [Parameter, EditorRequired] public required List<PlayerTournamentStatisticsDto> TournamentsStatistics { get; set; }

    /// <summary>
    /// Both lists are rebuilt from scratch on every parameter update, so they stay the same length
    /// and order as the input.
    /// </summary>
    protected override void OnParametersSet()
    {
        DataPoints = TournamentsStatistics
            .Select(m => new DateDataPoint
            {
                Date = m.TournamentDate,
                Value = m.TotalGames
            })
            .ToList();

        // Top3 marks only places 1 to 3, the same places that get medal colours.
        AnnotationPoints = TournamentsStatistics
            .Select(m => new PointAnnotation
            {
                Date = m.TournamentDate,
                Text = $"{m.TournamentName} - {m.Place} место",
                Color = GetColorByPlace(m.Place),
                Value = m.TotalGames,
                Top3 = m.Place >= 1 && m.Place <= 3
            })
            .ToList();
    }

    private string GetColorByPlace(int argPlace)
    {
        switch (argPlace)
        {
            case 1:
                return "#FFD700"; // Gold
            case 2:
                return "#C0C0C0"; // Silver
            case 3:
                return "#CD7F32"; // Bronze
        }
        // Negative places and places 4–10 get green; 0 and anything above 10 fall through to gray
        // (for example, 12 → gray).
        if (argPlace is < 0 or (>= 4 and <= 10))
            return "green";
        return "gray";
    }

    /// <summary>
    /// Сырые данные по точкам графика
    /// </summary>
    private List<DateDataPoint> DataPoints { get; set; } = new();

    /// <summary>
    /// Аннотации
    /// </summary>
    private List<PointAnnotation> AnnotationPoints { get; set; } = new();

    private string SeriesColor => "#7cd8d0aa";
}
