namespace CalnoLix.Models;

/// <summary>
/// Backend function names whose cached answers depend on Elo ratings.
/// </summary>
public static class FunctionNames
{
    public static readonly List<string> ListOfEloFunctions =
    [
        "get_elo_top",
        "get_elo_top_count",
        "select_elo_buckets",
        "elo_get_player_rank",
        "elo_select_by_tournament",
        "elo_select_players_by_ranks",
        "get_player_elo_history",
        "get_player_main_elo_ratings",
        "get_player_rank_in_elo",
        "get_player_elo_region",
        "select_tournament_participants_elo"
    ];
}
