/*
 * Process-wide static flag, false until some code sets it.
 */
namespace CardStuff.Scene
{
	public static class TmpTrainingCellarSceneData
	{
		public static bool justBeatBasicTraining = false;
	}
}
