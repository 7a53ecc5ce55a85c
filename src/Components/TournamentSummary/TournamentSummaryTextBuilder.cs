/*
 * Builds a plain-text tournament report in Russian from a precomputed summary and two game lists,
 * appending the sections to one StringBuilder in a fixed order. The sections are overall ELO and
 * win statistics, a referee ranking, player top lists, counts of high add points, and the two game
 * lists. Game lists are first narrowed to games that have a URL. Numbers are formatted with the
 * invariant culture, so decimals always use a dot.
 */
using CalnoLix.Models.DTOs;
using CalnoLix.Models.DTOs.TournamentSummary;
using System.Globalization;
using System.Text;

namespace CalnoLix.WebUI.Components.TournamentSummary
{
  public static class TournamentSummaryTextBuilder
  {
    public static string BuildTextSummary(TournamentSummaryDto summary, List<MafiaGameDto> interestingGames, List<MafiaGameDto> topEloGames)
    {
      StringBuilder sb = new StringBuilder();

      sb.AppendLine($"Турнир: {summary.Tournament.Name}");
      sb.AppendLine($"Средний ELO игроков: {summary.AverageElo.ToString("F0", CultureInfo.InvariantCulture)}. Медианный ELO: {summary.MedianElo.ToString("F0", CultureInfo.InvariantCulture)}. Общий ELO: {summary.TotalElo.ToString("F0", CultureInfo.InvariantCulture)}");
      // The final-stage line is written only when the final average is present; the median can
      // still be null and then shows the fallback text.
      if (summary.AverageEloInFinal != null)
        sb.AppendLine($"Средний ELO в финале: {summary.AverageEloInFinal?.ToString("F0", CultureInfo.InvariantCulture) ?? "нет данных"}. Медианный ELO в финале: {summary.MedianEloInFinal?.ToString("F0", CultureInfo.InvariantCulture) ?? "нет данных"}");
      // Citizen wins as a whole-number percentage of all games, e.g. 7 of 10 games gives "70%".
      sb.AppendLine($"Всего красных побед: {summary.TotalCitizenWins} из {summary.TotalGames} игр({((double)summary.TotalCitizenWins/(double)summary.TotalGames *100d).ToString("F0", CultureInfo.InvariantCulture)}%)");
      sb.AppendLine($"Сумма допов: {summary.TotalAddPoints.ToString("F2", CultureInfo.InvariantCulture)}");
      sb.AppendLine($"Сумма минусов: {summary.TotalNegativePoints.ToString("F2", CultureInfo.InvariantCulture)}");
      sb.AppendLine($"Средний доп при победе: {summary.AverageAddPointsWin.ToString("F2", CultureInfo.InvariantCulture)}");
      sb.AppendLine($"Средний поставленный доп при победе: {summary.AverageNonZeroAddPointsWin.ToString("F2", CultureInfo.InvariantCulture)}");
      sb.AppendLine($"Средний доп при поражении: {summary.AverageAddPointsLoss.ToString("F2", CultureInfo.InvariantCulture)}");
      sb.AppendLine($"Средний поставленный доп при поражении: {summary.AverageNonZeroAddPointsLoss.ToString("F2", CultureInfo.InvariantCulture)}");
      sb.AppendLine();

      sb.AppendLine("Статистика по судьям:");
      // Referees are ranked by average add points, highest first, and numbered from 1.
      var referees = summary.RefereesStatistics.OrderByDescending(r => r.AverageAddPoints).ToList();
      for (int i = 0; i < referees.Count; i++)   
      {
        RefereeTournamentResultsDto referee = referees[i];
        // Table number 0 marks the final, so the label becomes the final's name instead of a table
        // number.
        var refTable = referee.TableNumber == 0 ? "Финал" : $"Стол {referee.TableNumber}";
        // With no referee assigned, the name is null and the line falls back to the table label; a
        // final referee gets a suffix marking the final.
        var refName = referee.Referee == null ? null : referee.TableNumber == 0 ? referee.Referee.Name + "(Финал)" : referee.Referee.Name;
        sb.AppendLine($"{i+1}. {refName ?? refTable} - средний доп +{referee.AverageAddPoints.ToString("F3", CultureInfo.InvariantCulture)}, средний минус {referee.AverageNegativePoints.ToString("F3", CultureInfo.InvariantCulture)}, средний доп красным +{referee.AverageAddPointsRed.ToString("F3", CultureInfo.InvariantCulture)}, средний доп черным +{referee.AverageAddPointsBlack.ToString("F3", CultureInfo.InvariantCulture)}");
      }
      sb.AppendLine();

      sb.AppendLine($"Топ 5 игроков по среднему допу при поражении до финала:");
      // Take(5) yields fewer lines when fewer players have a value.
      var topAddPlayers = summary.PlayersAverageAddPointsLossBeforeFinal.OrderByDescending(p => p.Value).Take(5).ToList();
      for (int i = 0; i < topAddPlayers.Count; i++)
      {
        var player = topAddPlayers[i];
        sb.AppendLine($"{i + 1}. {player.Player.Name} - {player.Value.ToString("F2", CultureInfo.InvariantCulture)}");
      }
      sb.AppendLine();

      sb.AppendLine("Записали тройку:");
      if (summary.PlayersFullLx.Any())
      {
        foreach (var player in summary.PlayersFullLx.OrderByDescending(v => v.Value))
        {
          sb.AppendLine($"{player.Player.Name} - {player.Value} раз");
        }
      }
      else
      {
        sb.AppendLine("Никто");
      }
      sb.AppendLine();

      // The heading shows how many entries the summary holds, and every entry is listed, ordered
      // by gain.
      sb.AppendLine($"Топ {summary.TopEloGain.Count} по набранному Elo:");
      
      var topElo = summary.TopEloGain.OrderByDescending(p => p.Value).ToList();
      for (int i = 0; i < topElo.Count; i++)
      {
        var player = topElo[i];
        sb.AppendLine($"{i + 1}. {player.Player.Name}: +{player.Value.ToString("F1", CultureInfo.InvariantCulture)}");
      }
      sb.AppendLine();

      sb.AppendLine($"Высокий доп за турнир был поставлен {summary.PlayersHighAddPoints.Count} раз:");
      // Entries are grouped by their exact value. For example, values 0.7, 0.7 and 0.5 give a
      // heading count of 3, then "0.7 - 2" and "0.5 - 1".
      var playerByHighAddPoints = summary.PlayersHighAddPoints.GroupBy(v => v.Value).OrderByDescending(p=> p.Key).ToList();
      foreach (var addGrp in playerByHighAddPoints)
      {
        sb.AppendLine($"{addGrp.Key.ToString("F1", CultureInfo.InvariantCulture)} - {addGrp.Count()} раз");
      }
      sb.AppendLine();

      // The parameter is rebound to a new filtered list, so games without a URL are dropped and
      // the heading count reflects only the games listed.
      topEloGames = topEloGames.Where(v => !String.IsNullOrEmpty(v.Url)).ToList();
      sb.AppendLine($"ТОП {topEloGames.Count} игр по среднему Elo:");
      for (int i = 0; i < topEloGames.Count; i++)
      {
        var game = topEloGames[i];
        var url = game.Url;
        var g = game?.GetGameNumberTableNumberString();

        // This average is formatted through the interpolation format specifier, which uses the
        // current culture rather than the invariant one used elsewhere.
        sb.AppendLine($"{g}(Средний Elo {game?.AverageEloRating:F0}) - {url}");
      }
      sb.AppendLine();

      sb.AppendLine("Несколько наиболее захватывающих игр с турнира без спойлеров:");
      // Filtering happens before numbering, so the numbers stay consecutive across the games that
      // are shown.
      interestingGames = interestingGames.Where(v => !String.IsNullOrEmpty(v.Url)).ToList();
      for (int i = 0; i < interestingGames.Count; i++)
      {
        var game = interestingGames[i];
        var url = game.Url;
        var g = game?.GetGameNumberTableNumberString();
        sb.AppendLine($"{i+1}. {g} - {url}");
      }

      return sb.ToString();
    }
  }
}
