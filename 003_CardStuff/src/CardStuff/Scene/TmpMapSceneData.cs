/*
 * Static fields that keep map-related data across scene changes: an origin target ID and a map of
 * newly unlocked targets.
 */
using System.Collections.Generic;
using Godot;

namespace CardStuff.Scene
{
    public static class TmpMapSceneData
    {
        public static string ComingFromTargetID = null;
        public static IDictionary<string, string[]> NewUnlockTargets = new Dictionary<string, string[]>();
    }
}
