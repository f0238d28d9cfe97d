/*
 * Read-only view of game state exposing a target identifier and hero class.
 */
namespace CardStuff.Utils
{
  public interface IGameState
  {
    string FauxTargetID { get; }
    string HeroClass { get; }
  }
}
