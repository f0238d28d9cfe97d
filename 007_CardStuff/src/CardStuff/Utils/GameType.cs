/*
 * Kinds of game session; values run from DungeonRun = 0 in order.
 */
namespace CardStuff.Utils
{
  public enum GameType
  {
    DungeonRun, Puzzle, Video, Level
  }
}
