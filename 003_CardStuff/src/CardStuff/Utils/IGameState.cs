/*
 * Read-only game state exposing two string identifiers.
 */
namespace CardStuff.Utils
{
	public interface IGameState
	{
		string FauxTargetID { get; }
		string HeroClass { get; }
	}
}
