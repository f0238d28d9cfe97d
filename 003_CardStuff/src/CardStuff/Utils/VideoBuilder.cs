/*
 * Dispatches every video hook to one entry of a fixed table of VideoInstanceBuilder objects,
 * chosen by vgs.Index. Each method forwards to the member of the same name on that entry, so a
 * video state's index must fall within the table.
 */
using System.Collections.Generic;
using Godot;
using Action;
namespace CardStuff.Utils
{
    public static class VideoBuilder
    {
        #region ==================== instances
        /// <summary>
        /// An entry's array position is the index stored in VideoGameState, so inserting or
        /// removing an entry changes which builder later indices reach. The objects are created
        /// once and shared by every call.
        /// </summary>
        static VideoInstanceBuilder[] instances = new VideoInstanceBuilder[] {
                new VFlameDance(),
                new VPoisonChain(),
                new VShuriken(),
                new VIntro(),
                new VOutro(),
                new VIntermediate(),
                new V1Arthurs(),
                new V2New(),
                new VIncinerate(),
                new VLightning(),
                new VFindLoot(),
                new VGrabMoney(),
                new VMerchantVisit(),
                new V4(),
                new SteamGif01(),
                new SteamGif02(),
                new RegularGif01(),
                new AppPreview(886, 1920),
                new RenderTest(),
                new ShortGameplay01(),
            };
        #endregion
        /// <summary>
        /// Init is called on the shared instance immediately before each Build made through this
        /// method.
        /// </summary>
        public static void Build(VideoGameState vgs, GameContext context)
        {
            instances[vgs.Index].Init();
            instances[vgs.Index].Build(vgs, context);
        }
        /// <summary>
        /// Because this is an iterator, it looks up the entry and calls its FillDeck only when
        /// enumeration starts, not when the method is called. PreRunActions and RunActions behave
        /// the same way.
        /// </summary>
        public static IEnumerable<IActionData> FillDeck(VideoGameState vgs, IGameOrSimContext context)
        {
            foreach (var actionData in instances[vgs.Index].FillDeck(vgs, context))
                yield return actionData;
        }
        internal static int NumMonstersToDefeatAtStart(VideoGameState vgs)
        {
            return instances[vgs.Index].NumMonstersToDefeatAtStart();
        }
        internal static BoardLocationEntityComponent.Type BoardLocationType(VideoGameState vgs)
        {
            return instances[vgs.Index].BoardLocationType();
        }
        internal static IEnumerable<IActionData> PreRunActions(VideoGameState vgs, GameContext context, Viewport viewport)
        {
            foreach (var actionData in instances[vgs.Index].PreRun(vgs, context, viewport))
                yield return actionData;
        }
        internal static IEnumerable<IActionData> RunActions(VideoGameState vgs, GameContext context, Viewport viewport)
        {
            foreach (var actionData in instances[vgs.Index].Run(vgs, context, viewport))
                yield return actionData;
        }
        internal static string[] CompletedQuests(VideoGameState vgs)
        {
            return instances[vgs.Index].CompletedQuests();
        }
        internal static string[] FailedQuests(VideoGameState vgs)
        {
            return instances[vgs.Index].FailedQuests();
        }
    }
}
