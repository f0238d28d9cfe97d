/*
 * Adapter handed to mods: it adds and removes cards in CardRepository and adds action interceptor
 * types to SaveSystem.
 */
using CardStuff.Card;
using CardStuff.Service;
using Core.Utils;

namespace CardStuff.Utils
{
	public class ModRegister : IModRegister
	{
		public void AddCard(CardDefinition cd)
		{
			CardRepository.RegisterCard(cd, true);
		}

		public void AddInterceptor<T>() where T : IActionInterceptor
		{
			SaveSystem.AddInterceptor<T>();
		}

		public void RemoveCard(string cardBaseID)
		{
			CardRepository.UnregisterCard(cardBaseID);
		}
	}
}
