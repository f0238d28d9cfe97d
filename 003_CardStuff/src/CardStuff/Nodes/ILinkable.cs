/*
 * Binds to a game entity and context; Unlink returns a GameEntity.
 */
namespace CardStuff.Nodes
{
    public interface ILinkable
    {
	    void Link(GameEntity entity, GameContext context);
	    GameEntity Unlink();
    }
}
