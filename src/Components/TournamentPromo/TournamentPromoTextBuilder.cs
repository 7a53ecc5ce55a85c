/*
 * Turns one player's statistics into a multi-line plain-text promo card. The top-five standings
 * and the three best tournaments are computed up front, then sections are appended in a fixed
 * order: name and Elo, tournament history, per-role win rates, aggregate metrics, best partners,
 * standings, best tournaments, best game links and the avatar URL. Each optional section is
 * skipped when its data is null or empty. Empty lines separate the sections, so a skipped section
 * can leave two blank lines in a row.
 */
using CalnoLix.Models.DTOs.PlayerStatistics;
using Microsoft.AspNetCore.Components;
using System.Text;
using static CalnoLix.Models.DTOs.PlayerStatistics.IndividualPlayerRoleStatisticsDto;



namespace CalnoLix.WebUI.Components.TournamentPromo
{
    public static class TournamentPromoTextBuilder
    {
        public static string BuildIndividualPlayerPromoText(
            IndividualPlayerStatisticsDto playerStatistics,
            Top5MetricsList top5MetricsList,
            NavigationManager navigationManager)
        {
            // Both lookups run before any text is built; their results decide later whether the
            // standings and best-tournament sections appear.
            var top5Metrics = top5MetricsList.GetTop5Metrics(playerStatistics, playerStatistics.PlayerInfo);
            var top3BestTournaments = playerStatistics.GetTop3Tournaments();

            var promoTextBuilder = new StringBuilder();

            promoTextBuilder.AppendLine($"Ник: {playerStatistics.PlayerInfo.Name}");

            // Every link in the null-conditional chain can end in null, which interpolates as
            // empty, so missing Elo data prints the label with blank values, e.g. "(макс: )",
            // instead of throwing.
            promoTextBuilder.AppendLine($"Глобальный Ело: {playerStatistics.GlobalCurrentAndMaxElo?.CurrentElo?.EloAfter} (макс: {playerStatistics.GlobalCurrentAndMaxElo?.MaxElo?.EloAfter})");
            promoTextBuilder.AppendLine($"Ело за последние 12 месяцев: {playerStatistics.LastYearCurrentAndMaxElo?.CurrentElo?.EloAfter} (макс: {playerStatistics.LastYearCurrentAndMaxElo?.MaxElo?.EloAfter})");

            // With zero tournaments the history lines are left out, and the same count selects the
            // first-tournament message further down.
            if (playerStatistics.TotalTournamentsCount > 0)
            {
                // MinBy and MaxBy scan the list separately for the name and for the date, and the
                // result is null-conditional, so an empty pick prints blanks; the dates use the
                // yyyy-MM-dd format.
                promoTextBuilder.AppendLine($"Первый турнир: {playerStatistics.TournamentsStatistics.MinBy(v => v.TournamentDate)?.TournamentName} ({playerStatistics.TournamentsStatistics.MinBy(v => v.TournamentDate)?.TournamentDate:yyyy-MM-dd})");
                promoTextBuilder.AppendLine($"Последний турнир: {playerStatistics.TournamentsStatistics.MaxBy(v => v.TournamentDate)?.TournamentName} ({playerStatistics.TournamentsStatistics.MaxBy(v => v.TournamentDate)?.TournamentDate:yyyy-MM-dd})");
                promoTextBuilder.AppendLine($"Среднее место на турнирах: {playerStatistics.AverageRelativePlace:F2}%");
                promoTextBuilder.AppendLine("Всего турниров: " + playerStatistics.TotalTournamentsCount);
                promoTextBuilder.AppendLine("Всего игр: " + playerStatistics.AllRoleStatistics.GamesCount);
            }

            promoTextBuilder.AppendLine();

            // Win rates are printed with two decimals and a percent sign, e.g. 52.3456 becomes
            // 52.35%.
            promoTextBuilder.AppendLine($"Винрейт за все роли: {playerStatistics.AllRoleStatistics.WinRate:F2}%");
            promoTextBuilder.AppendLine($"Винрейт мирным: {playerStatistics.CitizenRoleStatistics.WinRate:F2}%");
            promoTextBuilder.AppendLine($"Винрейт шерифом: {playerStatistics.SheriffRoleStatistics.WinRate:F2}%");
            promoTextBuilder.AppendLine($"Винрейт мафией: {playerStatistics.MafiaRoleStatistics.WinRate:F2}%");
            promoTextBuilder.AppendLine($"Винрейт доном: {playerStatistics.DonRoleStatistics.WinRate:F2}%");

            promoTextBuilder.AppendLine();

            promoTextBuilder.AppendLine($"ПУ: {playerStatistics.AllRoleStatistics.FirstBloodRate:F2}% ({playerStatistics.AllRoleStatistics.CountOfFirstBlood} раз)");
            // Aggregate folds every count entry into one string with a trailing separator, so
            // entries X with 3 and Y with 1 give "X-3шт.; Y-1шт.; ".
            promoTextBuilder.AppendLine($"Средний ЛХ: {playerStatistics.AllRoleStatistics.LxRate:F2} ({playerStatistics.AllRoleStatistics.LxCounts.Aggregate("", (t, c) => $"{t}{c.LxString}-{c.Count}шт.; ")})");
            promoTextBuilder.AppendLine($"Убил шерифа в первую ночь: {playerStatistics.AllRoleStatistics.SheriffKillRate:F2}% ({playerStatistics.AllRoleStatistics.SheriffKillCount} раз из {playerStatistics.AllRoleStatistics.BlackGamesCount} черных карт)");

            promoTextBuilder.AppendLine();

            // The heading is written only when at least one partner exists, and each partner line
            // then checks its own partner separately.
            if (playerStatistics.BestPartnerRed != null || playerStatistics.BestPartnerBlack != null)
            {
                promoTextBuilder.AppendLine("Лучший напарник из состава турнира:");
                if (playerStatistics.BestPartnerRed != null)
                {
                    // The double cast makes the division floating-point, so 7 wins out of 10 games
                    // prints 70.00%.
                    promoTextBuilder.AppendLine($"Лучший напарник красным: {playerStatistics.BestPartnerRed.OpponentPlayer.Name} " +
                                                $"({playerStatistics.BestPartnerRed.WinsCount} побед из {playerStatistics.BestPartnerRed.TotalGamesCount} игр - " +
                                                $"{100 * (double)playerStatistics.BestPartnerRed.WinsCount / playerStatistics.BestPartnerRed.TotalGamesCount:F2}%)");
                }
                if (playerStatistics.BestPartnerBlack != null)
                {
                    promoTextBuilder.AppendLine($"Лучший напарник чёрным: {playerStatistics.BestPartnerBlack.OpponentPlayer.Name} " +
                                                $"({playerStatistics.BestPartnerBlack.WinsCount} побед из {playerStatistics.BestPartnerBlack.TotalGamesCount} игр - " +
                                                $"{100 * (double)playerStatistics.BestPartnerBlack.WinsCount / playerStatistics.BestPartnerBlack.TotalGamesCount:F2}%)");
                }

            }

            promoTextBuilder.AppendLine();

            // The heading and the lines appear only when the list returned standings; each line
            // shows the metric followed by the value in parentheses.
            if (top5Metrics.Any())
            {
                promoTextBuilder.AppendLine("Топ состава по:");
                foreach (var item in top5Metrics)
                {
                    promoTextBuilder.AppendLine($"{item.Metric} ({item.Value})");
                }
            }

            promoTextBuilder.AppendLine();

            // The first-tournament message takes priority. The best-tournaments list is considered
            // only when the player has earlier tournaments and the list is not empty.
            if (playerStatistics.TotalTournamentsCount == 0)
            {
                promoTextBuilder.AppendLine("Это первый официальный турнир игрока в выбранном периоде");
            }
            else
                if (top3BestTournaments.Any())
            {
                promoTextBuilder.AppendLine("Лучшие турниры:");
                foreach (var item in top3BestTournaments)
                {
                    // Every branch produces the same "<tournament> - <place> место" form, so place
                    // 2 gives "Cup - 2 место" and the default gives "Cup - 7 место" for place 7.
                    switch (item.place)
                    {
                        case 1:
                            var firstPlace = "1 место";
                            promoTextBuilder.AppendLine($"{item.tournamentName} - {firstPlace}");
                            break;
                        case 2:
                            var secondPlace = "2 место";
                            promoTextBuilder.AppendLine($"{item.tournamentName} - {secondPlace}");
                            break;
                        case 3:
                            var thirdPlace = "3 место";
                            promoTextBuilder.AppendLine($"{item.tournamentName} - {thirdPlace}");
                            break;
                        case 4:
                            var forthPlace = "4 место";
                            promoTextBuilder.AppendLine($"{item.tournamentName} - {forthPlace}");
                            break;
                        case 5:
                            var fivePlace = "5 место";
                            promoTextBuilder.AppendLine($"{item.tournamentName} - {fivePlace}");
                            break;
                        default:
                            var otherPlace = $"{item.place} место";
                            promoTextBuilder.AppendLine($"{item.tournamentName} - {otherPlace}");
                            break;
                    }
                }
            }

            promoTextBuilder.AppendLine();

            if (playerStatistics.BestGameRed != null || playerStatistics.BestGameBlack != null)
            {
                promoTextBuilder.AppendLine("Лучшие игры:");
                if (playerStatistics.BestGameRed != null)
                {
                    // BaseUri ends with a slash, so the link reads
                    // "<base>gameVideo?gameVideoId=<id>" with no extra separator; the red and
                    // black games are each written only when present.
                    promoTextBuilder.AppendLine($"Лучшая игра красным: {playerStatistics.BestGameRed.TournamentName} {playerStatistics.BestGameRed.GetGameNumberTableNumberString()}" +
                    $" - {navigationManager.BaseUri}gameVideo?gameVideoId={playerStatistics.BestGameRed?.GameVideoId}");
                }
                if (playerStatistics.BestGameBlack != null)
                {
                    promoTextBuilder.AppendLine($"Лучшая игра черным: {playerStatistics.BestGameBlack.TournamentName} {playerStatistics.BestGameBlack.GetGameNumberTableNumberString()}" +
                    $" - {navigationManager.BaseUri}gameVideo?gameVideoId={playerStatistics.BestGameBlack?.GameVideoId}");
                }
            }

            // The avatar URL goes last, after three empty lines, and is written only when it is
            // non-null and non-empty.
            if (!string.IsNullOrEmpty(playerStatistics.PlayerInfo.AvatarUrl))
            {
                promoTextBuilder.AppendLine();
                promoTextBuilder.AppendLine();
                promoTextBuilder.AppendLine();
                promoTextBuilder.AppendLine($"{playerStatistics.PlayerInfo.AvatarUrl}");
            }

            return promoTextBuilder.ToString();
        }
    }

}
