/*
 * Keeps the CardNode children of one Godot control in draw order. Initialize builds a collector
 * for board location, card move, card area and pile index changes. Each Execute first runs any
 * pending sort, then turns newly collected changes into a pending sort, so a change is applied on
 * the following Execute. Sort gives every node a key made from its board sort index plus a
 * weighted z tier, reorders the children by that key and sets each z index to its tier.
 */
using System.Linq;
using Action;
using Base.Board;
using Base.Card;
using Base.Utils;
using Entitas;
using Godot;

namespace CardStuff.System
{
    internal class CardDrawReorderSystem :
        IExecuteSystem,
        ITearDownSystem,
        IInitializeSystem
    {
        private readonly Contexts contexts;
        private readonly Godot.Control cardRoot;

        /// <summary>
        /// Created in Initialize, so it is null until then; Execute assumes Initialize has already
        /// run.
        /// </summary>
        private ICollector<GameEntity> collector;

        /// <summary>
        /// Set when changes are collected. A change collected in the same Execute that ran a sort
        /// schedules one more sort.
        /// </summary>
        private bool sortNextExecution = false;

        public CardDrawReorderSystem(Contexts contexts,
            Godot.Control cardRoot)
        {
            this.contexts = contexts;
            this.cardRoot = cardRoot;
        }

        public void Initialize()
        {
            collector = contexts.game.CreateCollector(
                GameMatcher.BoardLocation.AddedOrRemoved(),
                GameMatcher.CardMove.AddedOrRemoved(),
                GameMatcher.CardArea.AddedOrRemoved(),
                GameMatcher.CardInPileIndex.AddedOrRemoved());
        }

        public void Execute()
        {
            if (sortNextExecution)
            {
                Sort();
                sortNextExecution = false;
            }

            if (collector.collectedEntities.Any())
            {
                sortNextExecution = true;
                collector.ClearCollectedEntities();
            }
        }

        public void TearDown()
        {
            // Guards against TearDown running without Initialize, when no collector exists yet.
            if (collector != null)
            {
                collector.Deactivate();
            }
        }

        private void Sort()
        {
            // Tiers are multiples of this step: 0 for plain cards, 3 for active, hovered or hero
            // cards, 6 for cards moving on or off the board, and up to 31 for gear pile cards.
            const int zInterleave = 3;
            var areActionsExecuting =
                ActionService.AreQueueActionsExecuting(contexts.game);
            var nodes = cardRoot.GetChildren()
                .OfType<CardNode>().Select(cardNode =>
                {
                    var entity = cardNode.Entity;
                    if (entity == null || !entity.hasID)
                    {
                        return (cardNode, 0, 0, 0);
                    }

                    var adjustedZIndex = 0;
                    if (entity.hasCardArea && (entity.cardArea.Area ==
                                                    CardArea.HeroGearWeapon ||
                                                    entity.cardArea.Area ==
                                                    CardArea
                                                        .HeroGearArmor))
                    {
                        // Gear pile cards rank by pile index: index 0 gives 30, index 10 or more gives
                        // 0, and +1 if the card is active. Example: index 2 and active gives 3*8+1
                        // = 25.
                        adjustedZIndex = zInterleave * global::System.Math.Max(0,
                            10 - (entity.hasCardInPileIndex
                                ? entity.cardInPileIndex.index
                                : 0)) +
                            (entity.hasCardActive
                                ? 1
                                : 0);
                    }
                    else if (entity.hasCardMove &&
                             (entity.cardMove.Name == CardMoveComponent.MoveName.MoveOffBoard
                              || entity.cardMove.Name == CardMoveComponent.MoveName.MoveToBoard
                             ))
                    {
                        // Moving cards rank above tier-3 cards but share the level of gear pile
                        // cards at index 8, which get 6 or 7.
                        adjustedZIndex = zInterleave * 2;
                    }
                    else if (entity.hasCardActive ||
                             (
                                 (
                                     !Invariants.IsMobile() &&
                                     entity.isUIMouseHovered &&
                                     entity.hasCardArea &&
                                     entity.cardArea.Area == CardArea.Board &&
                                     entity.hasCardInteractable &&
                                     !areActionsExecuting
                                 )
                                 ||
                                 (entity.isHero && (entity.hasCardMove || areActionsExecuting))
                             )
                            )
                    {
                        // On desktop, the hovered interactable board card is raised while no
                        // actions run, and the hero is raised while it moves or any action runs.
                        adjustedZIndex = zInterleave;
                    }

                    var position = entity.hasBoardLocation
                        ? entity.boardLocation.location.GetSortIndex()
                        : 0;

                    // The key is the sort index plus the tier times 1000. A board card with sort
                    // index 7 gets 7, and the same card hovered gets 3007, so a higher tier sorts
                    // after every lower one while sort indexes stay under 1000; OrderBy is stable,
                    // so equal keys keep their child order.
                    return (cardNode, position, adjustedZIndex, entity.iD.value.ID);
                }).OrderBy(t => t.Item2 + (t.Item3 * 1000));

            var index = 0;
            // OrderBy buffers and sorts every tuple before yielding the first, so moving children
            // inside this loop does not change the computed order.
            foreach (var (cardNode, _, adjustedZIndex, _) in nodes)
            {
                // In Godot, later children draw over earlier ones, so the highest key is drawn on
                // top.
                cardRoot.MoveChild(cardNode, index++);
                cardNode.SetZIndex(adjustedZIndex);
            }
        }
    }
}
