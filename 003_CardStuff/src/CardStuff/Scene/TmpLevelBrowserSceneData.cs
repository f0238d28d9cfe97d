/*
 * Global static slot for an optional level ID, null by default.
 */
using System;

namespace CardStuff.Scene
{
	public static class TmpLevelBrowserSceneData
	{
		public static Guid? AskForFeedbackOnLevelID = null;
	}
}
