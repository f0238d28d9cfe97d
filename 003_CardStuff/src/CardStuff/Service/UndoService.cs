/*
 * Keeps one undo snapshot per game type in SaveSystem's "undo_state" slot. A static flag tracks
 * whether the snapshot probably exists, so callers can avoid disk checks. Undo copies the snapshot
 * into the regular save slot, deletes the snapshot, then reloads the current scene.
 */
using Godot;
using CardStuff;

using CardStuff.Utils;

using Base.Utils;

namespace CardStuff.Service
{
    public static class UndoService
    {
        public static bool UndoStateProbablyExists { get; private set; }

        /// <summary>
        /// Lowers undosLeft and adds an undo to the run stats before marshalling, so the snapshot
        /// already counts the undo that restoring it will use. Both are then put back, leaving live
        /// state unchanged. For example, with 3 undos left the snapshot stores 2 and the live
        /// context returns to 3.
        /// </summary>
        public static void SetUndoState(IGameState gs, GameContext gc)
        {
            if(UndoAllowed(gc))
            {
                gc.ReplaceUndosLeft(gc.undosLeft.num - 1);
                gc.UpdateDungeonRunStats(s => s.AddUndo());
                var ingameState = IngameSaveSystem.MarshalIngameState(gc);
                SaveSystem.Save(gs, ingameState, "undo_state");
                gc.ReplaceUndosLeft(gc.undosLeft.num + 1);
                gc.UpdateDungeonRunStats(s => s.RemoveUndo());
                // Set even if Save could not open the file, since Save reports no failure to its
                // caller.
                UndoStateProbablyExists = true;
            }
        }

        public static void ClearUndoState(GameType gameType)
        {
            SaveSystem.DeleteSave(gameType, "undo_state");
            UndoStateProbablyExists = false;
        }

        public static void UpdateUndoStateProbablyExists(GameType gameType)
        {
            UndoStateProbablyExists = UndoStateExists(gameType);
        }

        public static bool UndoAllowed(GameContext gc)
        {
            return true;
        }

        public static bool UndoStateExists(GameType gameType)
        {
            return SaveSystem.HasSave(gameType, "undo_state");
        }

        public static void Undo(SceneTree sceneTree, GameType gameType)
        {
            (IGameState gameState, IngameState ingameState) loaded;
            // Load undo state before deleting it
            loaded = SaveSystem.Load(gameType, "undo_state");
            // Save to regular save location before reloading scene
            SaveSystem.Save(loaded.gameState, loaded.ingameState);
            // Runs only after the snapshot has been loaded and written to the regular slot.
            // Deleting it earlier would leave nothing to load.
            SaveSystem.DeleteSave(gameType, "undo_state");
            UndoStateProbablyExists = false;
            sceneTree.ReloadCurrentScene();
        }
    }
}
