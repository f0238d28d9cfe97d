/// <summary>
/// Process-wide static flag, false at start, shared by any code.
/// </summary>
public static class TmpLeveleditorSceneData
{
	public static bool AskForSubmission = false;
}
