/*
 * A mod's entry point receives a registrar to add or remove cards and register interceptor types.
 */
using Action;
using CardStuff.Card;
using Core.Action;

namespace Core.Utils
{
  public interface IModMain
  {
    void Register(IModRegister register);
    string Version { get; }
  }
  
  public interface IModRegister
  {
    void AddCard(CardDefinition cd);
    void RemoveCard(string cardID);
    void AddInterceptor<T>() where T : IActionInterceptor;
  }
}
