/*
 * Pauses the scene tree while the Steam overlay is open in a Steam build, and unpauses it when the
 * overlay closes.
 */
using Godot;

namespace CardStuff.Utils
{
	public class SteamOverlayPauseAutoloader : Node
	{
		private SteamAPI steam;

		public override void _Ready()
		{
			// Process mode keeps this node's _Process running while the tree is paused; without
			// it, the node could never unpause.
			PauseMode = PauseModeEnum.Process;

			steam = SteamAPI.GetInstance(this);
		}

		public override void _Process(float delta)
		{
			if (steam != null && steam.IsSteamBuild())
			{
				GetTree().Paused = steam.IsOverlayActive();
			}
		}
	}
}
