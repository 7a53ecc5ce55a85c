/*
 * Filters and orders game records according to a GameSortFilterState, finding each compared player
 * by a positive stable id or else by position 0 or 1 in the game's player list. Apply chains lazy
 * LINQ steps, so nothing runs until the caller enumerates the result. Every filter predicate and
 * player sort key goes through GetPlayerInGame.
 */
using CalnoLix.Models.DTOs;

namespace CalnoLix.WebUI.Components.Common;

/// <summary>
/// Helper класс для применения сортировки и фильтрации к списку игр
/// </summary>
public static class GameSortFilterHelper
{
    /// <summary>
    /// Применяет сортировку и фильтрацию к списку игр
    /// </summary>
    /// <param name="games">Исходный список игр</param>
    /// <param name="state">Состояние сортировки и фильтрации</param>
    /// <param name="player1Id">Optional stable player id for the first displayed player table</param>
    /// <param name="player2Id">Optional stable player id for the second displayed player table</param>
    /// <returns>Отсортированный и отфильтрованный список игр</returns>
    public static IEnumerable<MafiaGameDto> Apply(
        IEnumerable<MafiaGameDto> games,
        GameSortFilterState state,
        int? player1Id,
        int? player2Id)
    {
        if (games == null)
        {
            return Array.Empty<MafiaGameDto>();
        }

        // Reuses the input when it is already a list, so the Count check needs no extra pass; any
        // other sequence is materialized once here.
        var gamesList = games as IList<MafiaGameDto> ?? games.ToList();
        if (gamesList.Count == 0)
        {
            return Array.Empty<MafiaGameDto>();
        }

        IEnumerable<MafiaGameDto> result = gamesList;

        // Применяем фильтрацию
        if (state.FilterTimecode)
        {
            result = result.Where(g => !string.IsNullOrEmpty(g.Url));
        }

        if (state.FilterPlayer1Lx)
        {
            // Keeps only games where the resolved first player has a non-null LX value; a game
            // where that player cannot be found is dropped.
            result = result.Where(g => HasLx(g, player1Id, 0));
        }

        if (state.FilterPlayer2Lx)
        {
            result = result.Where(g => HasLx(g, player2Id, 1));
        }

        // Применяем сортировку
        result = state.SortField switch
        {
            GameSortField.Date => state.SortAscending
                ? result.OrderBy(g => g.Date).ThenBy(g => GetGameOrderKey(g))
                : result.OrderByDescending(g => g.Date).ThenByDescending(g => GetGameOrderKey(g)),

            GameSortField.Player1Add => state.SortAscending
                ? result.OrderBy(g => GetTotalAddPoints(g, player1Id, 0))
                : result.OrderByDescending(g => GetTotalAddPoints(g, player1Id, 0)),

            GameSortField.Player2Add => state.SortAscending
                ? result.OrderBy(g => GetTotalAddPoints(g, player2Id, 1))
                : result.OrderByDescending(g => GetTotalAddPoints(g, player2Id, 1)),

            GameSortField.TotalAdd => state.SortAscending
                ? result.OrderBy(g => GetTotalAddPoints(g, player1Id, 0) + GetTotalAddPoints(g, player2Id, 1))
                : result.OrderByDescending(g => GetTotalAddPoints(g, player1Id, 0) + GetTotalAddPoints(g, player2Id, 1)),

            GameSortField.Result => state.SortAscending
                ? result.OrderBy(g => g.GameResult != MafiaGameResult.None ? 1 : 0)
                : result.OrderByDescending(g => g.GameResult != MafiaGameResult.None ? 1 : 0),

            _ => result
        };

        // An unknown SortField leaves the filtered order as it was. The Result sort only splits
        // games into unset (0) and set (1) results, and LINQ OrderBy is stable, so each group
        // keeps its filtered order.
        return result;
    }

    /// <summary>
    /// Возвращает ключ сортировки игры: игры с TableNumber=0 идут после остальных.
    /// </summary>
    private static int GetGameOrderKey(MafiaGameDto game)
    {
        // Example: game number 3 at table 0 gets key 1003, so in ascending order it comes after
        // game 999 at any nonzero table.
        return game.TableNumber == 0 ? game.GameNumber + 1000 : game.GameNumber;
    }

    private static double GetTotalAddPoints(
        MafiaGameDto game,
        int? playerId,
        int fallbackIndex)
    {
        // A game where the player cannot be resolved counts as 0 points and sorts together with
        // real zero totals.
        return GetPlayerInGame(game, playerId, fallbackIndex)?.TotalAddPoints ?? 0;
    }

    private static bool HasLx(
        MafiaGameDto game,
        int? playerId,
        int fallbackIndex)
    {
        var player = GetPlayerInGame(game, playerId, fallbackIndex);
        return player?.LX != null;
    }

    private static MafiaPlayerInGameDto? GetPlayerInGame(
        MafiaGameDto game,
        int? playerId,
        int fallbackIndex)
    {
        // Ids of zero or less count as absent. When an id is given there is no fallback to
        // position, so a game without that player yields null.
        if (playerId.HasValue && playerId.Value > 0)
        {
            return game.Players.FirstOrDefault(p => p.Player?.PlayerId == playerId.Value);
        }

        // Example: fallbackIndex 1 on a game with one player returns null instead of throwing.
        return fallbackIndex >= 0 && fallbackIndex < game.Players.Count
            ? game.Players[fallbackIndex]
            : null;
    }
}
