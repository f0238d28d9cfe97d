/*
 * Each frame, this picks a music mood from the current scene type and the active dungeon run, and
 * hands it to the MusicManager node at /root/MusicManager. Music is silenced on a floor transition
 * while NonLoopingFloor is 0, and on the win-target scene. In-game and floor-transition scenes map
 * the run's TargetID to a tower mood, with Gathering for any other ID. Every other case, including
 * having no dungeon run, gets Main.
 */
using Godot;

namespace CardStuff.Utils
{
    public class MusicChooserAutoloader : Node
    {
        MusicManager musicManager = null;
        public override void _Ready()
        {
            // _Ready must run before _Process, because musicManager stays null until this lookup.
            this.musicManager = GetNode<MusicManager>("/root/MusicManager");
        }

        /// <summary>
        /// SetMood is called every frame. On non-HTML5 builds MusicManager returns early when the
        /// mood's track is already the target, so repeated calls change nothing.
        /// </summary>
        public override void _Process(float delta)
        {
            var scene = this.GetTree().CurrentScene;
            // run is null when the game state is not a DungeonRunState, and every branch that
            // needs a run then falls through to Main.
            var run = Service.GameStateService.Get() as DungeonRunState;
            // This check must come before the in-game branch, which would also match a
            // FloorTransitionScene.
            if (scene is FloorTransitionScene && run != null && run.NonLoopingFloor == 0)
            {
                musicManager.SetMood(MusicManager.Mood.None);
            }
            else if (scene is Scene.WinTargetScene && run != null)
            {
                musicManager.SetMood(MusicManager.Mood.None);
            }
            else if (run != null && (scene is IngameScene || scene is FloorTransitionScene))
            {
                if (run.TargetID == "paltryTower")
                {
                    musicManager.SetMood(MusicManager.Mood.Paltry);
                }
                else if (run.TargetID == "desertTower")
                {
                    musicManager.SetMood(MusicManager.Mood.Desert);
                }
                else if (run.TargetID == "darkTower")
                {
                    musicManager.SetMood(MusicManager.Mood.Dark);
                }
                else if (run.TargetID == "cemeteryTower")
                {
                    musicManager.SetMood(MusicManager.Mood.Cemetery);
                }
                else if (run.TargetID == "shiftingTower")
                {
                    musicManager.SetMood(MusicManager.Mood.Shifting);
                }
                else
                {
                    musicManager.SetMood(MusicManager.Mood.Gathering);
                }
            }
            else
            {
                musicManager.SetMood(MusicManager.Mood.Main);
            }
        }
    }
}
