/*
 * Builds a stone-floored board for a mage with eyeOfTheStorm in the draw pile. Around the hero it
 * places two lightning orbs, two superconductors, three enemies, an illusory wall, gear and a cell
 * key. Run hides post-processing and sets the gold count to 52 and the key count to 0. It then
 * records one click on the illusory wall at (0, 2), followed by a turn wait and a hold.
 */
using Base.Board;
using Base.Card;
using Core.Card;
using System.Collections.Generic;
using CardStuff.Nodes;
using Base.Utils;
using Godot;
using CardStuff.Action;
using Action;

namespace CardStuff.Utils
{
    public class VLightning : VideoInstanceBuilder
    {
        public override void Build(VideoGameState vgs, GameContext context)
        {
            CardUtils.CreateHero(context,
                12, 15, "mage",
                BoardLocation.Create(4, 3)
            );
            // The draw pile is seeded before any board cards are placed.
            CardUtils.CreateCardInDrawPile(context, new CardDataID("eyeOfTheStorm"), false);


            // (0, 2) is the only cell Run clicks.
            CardUtils.CreateCardOnBoard(context, new CardDataID("simpleIllusoryWall"), BoardLocation.Create(0, 2));

            // The two orbs sit at (1, 1) and (1, 3), one row apart from the wall's column 2 on
            // either side.
            CardUtils.CreateCardOnBoard(context, new CardDataID("lightningOrb"), BoardLocation.Create(1, 1));
            CardUtils.CreateCardOnBoard(context, new CardDataID("lightningOrb"), BoardLocation.Create(1, 3));

            CardUtils.CreateCardOnBoard(context, new CardDataID("sword"), BoardLocation.Create(1, 4));


            // The superconductors sit at (2, 4) and (4, 4), along the same coordinate as the sword
            // at (1, 4).
            CardUtils.CreateCardOnBoard(context, new CardDataID("superconductor"), BoardLocation.Create(2, 4));
            CardUtils.CreateCardOnBoard(context, new CardDataID("superconductor"), BoardLocation.Create(4, 4));
            CardUtils.CreateCardOnBoard(context, new CardDataID("ratConjurer"), BoardLocation.Create(2, 1));

            CardUtils.CreateCardOnBoard(context, new CardDataID("zombie"), BoardLocation.Create(3, 1));
            CardUtils.CreateCardOnBoard(context, new CardDataID("sentry"), BoardLocation.Create(0, 3));

            CardUtils.CreateCardOnBoard(context, new CardDataID("cellKey"), BoardLocation.Create(2, 0));
            CardUtils.CreateCardOnBoard(context, new CardDataID("bodyArmor"), BoardLocation.Create(0, 1));

            CardUtils.CreateCardOnBoard(context, new CardDataID("imbuedStaff"), BoardLocation.Create(3, 3));

        }

        internal override BoardLocationEntityComponent.Type BoardLocationType()
        {
            return BoardLocationEntityComponent.Type.Stone;
        }

        public override IEnumerable<IActionData> Run(VideoGameState vgs, GameContext context, Godot.Viewport viewport)
        {
            var postProcess = viewport.GetNode<PostProcessNode>("IngameScene/PostProcess");
            postProcess.ForceInvisible = true;

            context.ReplaceCollectedGold(52);
            // Keys are set to zero here, while the other builders set a positive count.
            context.ReplaceCollectedKeys(0);

            yield return new OBSStartRecording();
            yield return new WarpMouseAction(viewport, GoodMouseHoverPositionForCard(2, 5));
            yield return WaitUntilTurnDone(context);
            yield return new MoveMouseAction(viewport, GoodMouseHoverPositionForCard(0, 2), 0.5f);
            // The pause after the move lets the hover show before the click.
            yield return new DelayAction(20);
            yield return new ClickMouseAction(viewport);
            yield return WaitUntilTurnDone(context);
            // The delay after the turn wait holds the result before recording stops.
            yield return new DelayAction(60);
            yield return new OBSStopRecording();
        }
    }
}
