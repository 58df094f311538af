/// <summary>
/// Holds string identifiers as compile-time constants: eleven achievements (game counts, score
/// thresholds, perfect score and complete game) followed by two leaderboards (high score and games
/// played), so other code can refer to each one by a named constant rather than by a literal
/// string.
/// </summary>
public static class GPGSIds {
	public const string achievement_20_games = "ACHIEVEMENT_20_GAMES_ID";
	public const string achievement_10_games = "ACHIEVEMENT_10_GAMES_ID";
	public const string achievement_score_3k = "ACHIEVEMENT_SCORE_3K_ID";
	public const string achievement_score_2k = "ACHIEVEMENT_SCORE_2K_ID";
	public const string achievement_50_games = "ACHIEVEMENT_50_GAMES_ID";
	public const string achievement_score_1k = "ACHIEVEMENT_SCORE_1K_ID";
	public const string achievement_100_games = "ACHIEVEMENT_100_GAMES_ID";
	public const string achievement_perfect_score = "ACHIEVEMENT_PERFECT_SCORE_ID";
	public const string achievement_1000_games = "ACHIEVEMENT_1000_GAMES_ID";
	public const string achievement_score_4k = "ACHIEVEMENT_SCORE_4K_ID";
	public const string achievement_complete_game = "ACHIEVEMENT_COMPLETE_GAME_ID";

	public const string leaderboard_high_score = "LEADERBOARD_HIGH_SCORE_ID";
	public const string leaderboard_games_played = "LEADERBOARD_GAMES_PLAYED_ID";
}
