/*
 * Four game type values: dungeon run, puzzle, video and level.
 */
namespace CardStuff.Utils
{
	public enum GameType
	{
		DungeonRun,
		Puzzle,
		Video,
		Level
	}
}
