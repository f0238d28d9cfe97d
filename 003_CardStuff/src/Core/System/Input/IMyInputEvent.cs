/*
 * Declares an empty marker interface for input event types.
 */
namespace Core.System.Input
{
    public interface IMyInputEvent
    {
    }
}
