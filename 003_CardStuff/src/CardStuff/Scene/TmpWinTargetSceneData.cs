/*
 * Two process-wide static flags, both of which start false.
 */
namespace CardStuff.Scene
{
	public static class TmpWinTargetSceneData
	{
		public static bool FoundLostSword = false;
		public static bool Loop = false;
	}
}
