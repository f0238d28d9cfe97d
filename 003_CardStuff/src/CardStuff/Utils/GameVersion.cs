/*
 * Compile-time version strings, one full and one without the bugfix component.
 */
namespace CardStuff.Utils
{
	public static class GameVersion
	{
		public const string MajorMinorBugfix = "1.42.1";
		public const string MajorMinor = "1.42";
	}
}
