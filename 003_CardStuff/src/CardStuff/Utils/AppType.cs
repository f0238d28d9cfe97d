/*
 * Four application types that code can tell apart.
 */
namespace CardStuff.Utils
{
	public enum AppType
	{
		Demo,
		FakeDemo,
		IAP,
		Full
	}
}
