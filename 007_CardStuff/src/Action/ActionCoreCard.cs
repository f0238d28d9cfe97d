/*
 * Defines card actions. Each one changes card entities in the shared GameOrSimContext and yields
 * follow-up actions, such as sounds, animations, delays or further moves, which the action runner
 * executes in turn. The card-creating actions share one pattern: create the entity, set its flip
 * and ethereal flags, place it on the board, in the Focus area or in a draw pile, then yield the
 * move or equip that finishes the job, and last yield the optional followUp built from the new
 * entity. Visual steps run only in a GameContext, while state changes also apply in a simulation.
 * The deck actions change the run deck or the banished list only when the context is a GameContext
 * that already holds that component.
 */
using System.Collections.Generic;
using System.Linq;
using Base.Board;
using Base.Card;
using Base.Utils;
using CardStuff.Action;
using CardStuff.Utils;
using Core.Action;
using Core.Card;
using CardStuff.Service;
using CardStuff.Card;
using Core.Utils;
using Godot;
using static MoreLinq.Extensions.PartitionExtension;

namespace Action
{
    /// <summary>
    /// Gives every card in the pile a new cardInPileIndex from a generator seeded by the room, so
    /// the same seed and starting order give the same result. When silent is false, it also plays
    /// the pile's shuffle animation and sound.
    /// </summary>
    public class ShufflePileCardAction : SimpleAction
    {
        private readonly CardArea pile;
        private readonly bool silent;
        public ShufflePileCardAction(CardArea pile, bool silent)
        {
            this.pile = pile;
            this.silent = silent;
        }

        public override IEnumerable<IActionData> Act(ActionExecutionContext context)
        {
            // The generator is built from the room seed on each call, so shuffling the same pile
            // twice in one room with the same starting order yields the same result.
            var rng = new MyRandom(context.GameOrSimContext.GetRandomSeedForIngameRoom());
            
            // When no AuramancersAmuletBuff is present, the partition predicate is false for every
            // card, so trinkets is empty and the whole pile shuffles as one group.
            var settings = context.GameOrSimContext.FilterBuffs<AuramancersAmuletBuff>();

            // The cards are sorted by their current index to give the shuffle a fixed input order.
            // Cards without an index sort as 0, and because OrderBy is stable, ties keep their
            // enumeration order.
            var (trinkets, regularCards) = context.GameOrSimContext._GetCardsWithCardArea(pile)
                .OrderBy(c => c.hasCardInPileIndex ? c.cardInPileIndex.index : 0)
                .Partition(c => settings.Any() && c.GetCardType() == CardType.Trinket);
            
            // The trinkets are shuffled first and the regular cards after them with the same
            // generator, so the trinkets always end at the lowest indices, the top of the pile that
            // cards are drawn from. For example, 2 trinkets and 5 regular cards get indices 0-1 and
            // 2-6. Swapping the two shuffles changes the result for a given seed.
            var orderedCards = trinkets.ToList().ShuffleInPlace(rng).Concat(regularCards.ToList().ShuffleInPlace(rng)).ToList();

            // The indices are rewritten from 0 upward with no gaps, so a pile of n cards ends with
            // indices 0 to n-1.
            var index = 0;

            foreach (var card in orderedCards)
            {
                card.ReplaceCardInPileIndex(index++);
            }

            if (!silent)
            {
                // Only a real GameContext with a non-empty pile animates. Simulations and empty
                // piles are reindexed without any visuals.
                if (context.GameOrSimContext is GameContext game && orderedCards.Count > 0)
                {
                    // The pile entity is found by matching its cardArea. If none matches, the new
                    // order still stands but no animation or sound plays.
                    var cardPileEntity = game.GetGroup(GameMatcher.CardPile).AsEnumerable()
                        .FirstOrDefault(e => e.cardArea.Area == pile);
                    if (cardPileEntity != null)
                    {
                        yield return new TriggerAnimationAction(cardPileEntity.iD.value, new AnimationTrigger("shuffle"));
                        yield return new TriggerSoundAction("shuffle");
                        // Holds the sequence for 20 so the shuffle animation can play before later
                        // actions.
                        yield return new DelayAction(20);
                    }
                }
            }
        }
    }

    /// <summary>
    /// This action does not do anything but visually move a card.
    /// Movements are truly only visual, as GameContext never gets updated.
    ///
    /// However, this means that some game mechanics can be "bypassed"
    /// (card on hero while in drawpile, etc.)
    /// 
    /// </summary>
    public class VisualOnlyMoveCardAction : SimpleAction
    {
        public readonly EntityID Card;
        public readonly MoveState TargetState;
        public readonly IInterpolation Inter;
        public readonly CardMoveComponent.MoveName Name;
        /// <summary>
        /// An optional explicit start state. When it is null, the start is read from the entity's
        /// current position, flip, rotation and scale.
        /// </summary>
        private readonly MoveState start;

        public VisualOnlyMoveCardAction(EntityID card, MoveState target, IInterpolation inter = null, CardMoveComponent.MoveName name = CardMoveComponent.MoveName.Reposition, MoveState start = null)
        {
            Card = card;
            TargetState = target;
            // With no interpolation given, the move is instant.
            Inter = inter ?? new InstantInterpolation();
            Name = name;
            this.start = start;
        }

        public override IEnumerable<IActionData> Act(ActionExecutionContext context)
        {
            // Outside a GameContext nothing is yielded, so simulations skip this action entirely.
            if (context.GameOrSimContext is GameContext game)
            {
                var entity = game.GetEntityWithID(Card);

                if (entity == null)
                {
                    yield break;
                }

                var start = this.start;
                if (start == null)
                {
                    // Face-up cards use angle 0 and face-down cards use pi. FlipCardAction uses
                    // the same convention.
                    var angle = entity.isCardFlipped ? 0 : Mathf.Pi;
                    // Only the z Euler angle of the rotation is kept, and it defaults to 0 when
                    // the entity has no rotation component.
                    var rotation = entity.hasRotation ? entity.rotation.value.GetEuler().z : 0;
                    start = new MoveState(entity.position.value, angle, rotation, entity.scale.value);
                }

                // The current in-game tick is passed as the animation's starting tick.
                yield return AnimationUtils.StartAnimationAndWaitUntilFinished(
                    entity, start,
                    TargetState, Inter, Name, (int)context.GameOrSimContext.IngameTick);
            }
        }
    }

    /// <summary>
    /// Sets the card's flip state in any context and animates it only for a GameEntity. Card flip
    /// behaviour runs only on a change from face down to face up.
    /// </summary>
    public class FlipCardAction : SimpleAction
    {
        public readonly EntityID entityID;
        public readonly bool flip;

        public FlipCardAction(EntityID entityID, bool flip = true)
        {
            this.entityID = entityID;
            this.flip = flip;
        }

        public override IEnumerable<IActionData> Act(ActionExecutionContext context)
        {
            var card = context.GameOrSimContext._GetEntityWithID(entityID);
            if (card == null)
            {
                yield break;
            }
            // The sound is yielded before any state check, so it plays even when the card is
            // already in the requested state.
            yield return new TriggerSoundAction("cardFlip");
            var startAngle = card.isCardFlipped ? 0 : Mathf.Pi;
            var targetAngle = flip ? 0 : Mathf.Pi;
            // The old state must be captured before the next line overwrites it, because the
            // OnAfterFlip check below depends on it.
            var oldFlipped = card.isCardFlipped;
            card.isCardFlipped = flip;
            if (card is GameEntity g)
            {
                // The flip animation runs in place and resets rotation to 0, taking 20 with an
                // ease-in-out curve.
                var targetState = new MoveState(g.position.value, targetAngle, 0);
                yield return AnimationUtils.StartAnimationAndWaitUntilFinished(g,
                    new MoveState(g.position.value, startAngle, 0), targetState,
                    new FixedInterpolation(20, EasingFunction.EaseInOutQuad),
                    flip ? CardMoveComponent.MoveName.Flip : CardMoveComponent.MoveName.Unflip,
                    (int)context.GameOrSimContext.IngameTick);
            }

            // For example, flipping a card that is already face up replays the sound and an
            // animation from 0 to 0, but OnAfterFlip does not run. Unflipping never triggers it.
            if (!oldFlipped && flip)
            {
                // A behaviour object is generated from the card's data for this call, and every
                // action it returns for the hero and this card is passed on.
                var behavior = card.card.data.GenerateCardBehaviorFromData();
                foreach (var newAction in behavior.OnAfterFlip(context.GameOrSimContext.HeroEntity, card, context.GameOrSimContext))
                {
                    yield return newAction;
                }
            }
        }
    }

    /// <summary>
    /// Creates a card that appears directly at the hero's gear slot, face up, and requests that it
    /// be equipped.
    /// </summary>
    public class CreateCardOnHeroAction : SimpleAction
    {
        private readonly CardDataID cardDataID;
        private readonly bool atBottom;
        private readonly bool forceEthereal;
        private readonly System.Func<IGameOrSimEntity, IActionData> followUp;

        public CreateCardOnHeroAction(CardDataID cardDataID, bool atBottom = false, System.Func<IGameOrSimEntity, IActionData> followUp = null, bool forceEthereal = false)
        {
            this.cardDataID = cardDataID;
            this.atBottom = atBottom;
            this.followUp = followUp;
            this.forceEthereal = forceEthereal;
        }

        public override IEnumerable<IActionData> Act(ActionExecutionContext context)
        {
            var newCard = context.GameOrSimContext.CreateCard(cardDataID);

            // The gear area comes from the new card and decides the screen position that the card
            // snaps to.
            var a = newCard.GetCorrectHeroGearArea();
            // Because the interpolation is instant, the card appears at the gear position without
            // travelling there.
            yield return new VisualOnlyMoveCardAction(newCard.iD.value, new MoveState(ScreenPositionUtils.CalculateHeroGearPositionScreen(a), 0, 0),
                new InstantInterpolation(),
                CardMoveComponent.MoveName.Reposition);
            // Code after a yield runs only when the sequence resumes, so the face-up flag is set
            // after the snap move has been yielded.
            newCard.isCardFlipped = true;
            
            if (forceEthereal)
            {
                newCard.isEthereal = true;
            }
            
            yield return new RequestEquipCardAction(newCard.iD.value, atBottom);

            if (followUp != null)
            {
                // followUp receives the new entity, and its action runs after the equip request.
                yield return followUp(newCard);
            }
        }
    }
    
    /// <summary>
    /// Like CreateCardOnHeroAction, but the card is first placed at a board location, so the equip
    /// starts from there.
    /// </summary>
    public class CreateCardOnHeroStartingFromBoardAction : SimpleAction
    {
        private readonly CardDataID cardDataID;
        private readonly BoardLocation location;
        private readonly bool atBottom;
        private readonly bool forceEthereal;
        private readonly System.Func<IGameOrSimEntity, IActionData> followUp;

        public CreateCardOnHeroStartingFromBoardAction(CardDataID cardDataID, BoardLocation location, bool atBottom = false, System.Func<IGameOrSimEntity, IActionData> followUp = null, bool forceEthereal = false)
        {
            this.cardDataID = cardDataID;
            this.location = location;
            this.atBottom = atBottom;
            this.followUp = followUp;
            this.forceEthereal = forceEthereal;
        }

        public override IEnumerable<IActionData> Act(ActionExecutionContext context)
        {
            var newCard = context.GameOrSimContext.CreateCard(cardDataID);
            newCard.isCardFlipped = true;

            if (forceEthereal)
            {
                newCard.isEthereal = true;
            }
            
            // The card is placed on the board in game state, not only on screen, so it occupies
            // the location until it is equipped.
            newCard.MoveCardToBoard(context.GameOrSimContext, location);
            // A 1-step delay separates placing the card on the board from the equip request.
            yield return new DelayAction(1);
            
            yield return new RequestEquipCardAction(newCard.iD.value, atBottom);

            if (followUp != null)
            {
                yield return followUp(newCard);
            }
        }
    }

    /// <summary>
    /// Creates a card and places it at a board location. Barrels can be swapped for a different
    /// barrel while a buff is active.
    /// </summary>
    public class CreateCardAtBoardLocationAction : SimpleAction
    {
        private readonly CardDataID cardDataID;
        private readonly BoardLocation location;
        private readonly bool flipUp;
        private readonly bool silent;
        private readonly bool forceEthereal;
        private readonly System.Func<IGameOrSimEntity, IActionData> followUp;

        public CreateCardAtBoardLocationAction(CardDataID cardDataID, BoardLocation location, bool flipUp = false, bool silent = false, System.Func<IGameOrSimEntity, IActionData> followUp = null, bool forceEthereal = false)
        {
            this.cardDataID = cardDataID;
            this.location = location;
            this.flipUp = flipUp;
            this.silent = silent;
            this.followUp = followUp;
            this.forceEthereal = forceEthereal;
        }

        public override IEnumerable<IActionData> Act(ActionExecutionContext context)
        {
            var id = cardDataID;
            // While any AllBarrelsAreXBarrelsBuff is active, a requested "barrel" or "oBarrel"
            // becomes "xBarrel". The new id is built from the base id alone.
            if (context.GameOrSimContext.FilterBuffs<AllBarrelsAreXBarrelsBuff>().Any())
            {
                if (cardDataID.BaseID == "barrel" || cardDataID.BaseID == "oBarrel")
                {
                    id = new CardDataID("xBarrel");
                }
            }
            var newCard = context.GameOrSimContext.CreateCard(id);
            // When flipUp is false, the flip state is left as CreateCard set it.
            if (flipUp)
            {
                newCard.isCardFlipped = true;
            }

            if (forceEthereal)
            {
                newCard.isEthereal = true;
            }
            
            newCard.MoveCardToBoard(context.GameOrSimContext, location);
            yield return new DelayAction(1);
            
            // The visual move has no start state, so it starts from the card's current position
            // and reaches the board slot in 1. When silent is true, this step is skipped.
            if (!silent)
            {
                yield return new VisualOnlyMoveCardAction(newCard.iD.value, new MoveState(ScreenPositionUtils.CalculateBoardPositionScreen(location), 0, 0),
                    new FixedInterpolation(1, EasingFunction.EaseInCirc),
                    CardMoveComponent.MoveName.MoveToBoard);
            }

            if (followUp != null)
            {
                yield return followUp(newCard);
            }
        }
    }
    
    /// <summary>
    /// The new card is placed in the Focus area first, then snapped to screenPosition with a
    /// 0-tick move and carried to the board from there.
    /// </summary>
    public class CreateCardAtBoardLocationStartingFromPositionAction : SimpleAction
    {
        private readonly CardDataID cardDataID;
        private readonly Vector2 screenPosition;
        private readonly BoardLocation location;

        public CreateCardAtBoardLocationStartingFromPositionAction(CardDataID cardDataID, Vector2 screenPosition, BoardLocation location)
        {
            this.cardDataID = cardDataID;
            this.screenPosition = screenPosition;
            this.location = location;
        }

        public override IEnumerable<IActionData> Act(ActionExecutionContext context)
        {
            var newCard = context.GameOrSimContext.CreateCard(cardDataID);
            // The card is put in the Focus area before it is positioned and moved to the board.
            newCard.AddCardArea(CardArea.Focus);
            
            // Waits 1 step before snapping the card to screenPosition with a 0-length move.
            yield return new DelayAction(1);
            
            yield return new VisualOnlyMoveCardAction(newCard.iD.value, new MoveState(screenPosition, 0, 0),
                new FixedInterpolation(0, EasingFunction.EaseInOutCubic),
                CardMoveComponent.MoveName.Reposition);

            yield return new MoveCardToBoardAction(newCard.iD.value, location, false, false);
        }
    }

    /// <summary>
    /// Creates a card that is shown at a board location and then flies into the draw pile. It can
    /// optionally be face up and linger there first.
    /// </summary>
    public class CreateCardInDrawPileStartingFromBoardAction : SimpleAction
    {
        private readonly CardDataID cardDataID;
        private readonly BoardLocation location;
        private readonly bool preFlipped;
        private readonly int lingerTicks;
        /// <summary>
        /// When true, the card goes straight into the draw pile in game state and is only drawn at
        /// the board location, so it never occupies that location.
        /// </summary>
        private readonly bool hackToMakeItNeverBeOnBoard;
        private readonly System.Func<IGameOrSimEntity, IActionData> followUp;

        public CreateCardInDrawPileStartingFromBoardAction(CardDataID cardDataID, BoardLocation location, bool preFlipped = false, int lingerTicks = 0, bool hackToMakeItNeverBeOnBoard = false, System.Func<IGameOrSimEntity, IActionData> followUp = null)
        {
            this.cardDataID = cardDataID;
            this.location = location;
            this.preFlipped = preFlipped;
            this.lingerTicks = lingerTicks;
            this.hackToMakeItNeverBeOnBoard = hackToMakeItNeverBeOnBoard;
            this.followUp = followUp;
        }

        public override IEnumerable<IActionData> Act(ActionExecutionContext context)
        {
            var newCard = context.GameOrSimContext.CreateCard(cardDataID);
            if (hackToMakeItNeverBeOnBoard)
            {
                var drawPile = newCard.GetCorrectDrawPile();
                // The draw pile comes from the card itself, and the card is placed in it before
                // any visual move.
                newCard.MoveCardToDrawPile(drawPile, context.GameOrSimContext, true);
                yield return new VisualOnlyMoveCardAction(newCard.iD.value, new MoveState(ScreenPositionUtils.CalculateBoardPositionScreen(location), 0, 0),
                    new FixedInterpolation(1, EasingFunction.EaseInCirc),
                    CardMoveComponent.MoveName.MoveToBoard);
            }
            else
            {
                // Otherwise the card really occupies the board location until
                // MoveCardToDrawPileAction takes it away.
                newCard.MoveCardToBoard(context.GameOrSimContext, location);
                yield return new DelayAction(1);
            }
            
            if (preFlipped)
            {
                newCard.isCardFlipped = true;
                // Reachability is recalculated right after the flip state changes.
                context.GameOrSimContext.RecalculateReachableVia(null);
            }

            // The first move reaches the board slot in 1. The second is a linear move to the same
            // spot, so the card stays still for lingerTicks. For example, lingerTicks 30 holds it
            // about 30 before it leaves.
            if (lingerTicks > 0)
            {
                yield return new VisualOnlyMoveCardAction(newCard.iD.value, new MoveState(ScreenPositionUtils.CalculateBoardPositionScreen(location), 0, 0),
                    new FixedInterpolation(1, EasingFunction.EaseInCirc),
                    CardMoveComponent.MoveName.MoveToBoard);
                
                yield return new VisualOnlyMoveCardAction(newCard.iD.value, new MoveState(ScreenPositionUtils.CalculateBoardPositionScreen(location), 0, 0),
                    new FixedInterpolation(lingerTicks, EasingFunction.Linear),
                    CardMoveComponent.MoveName.MoveToBoard);
            }
            
            // The move to the draw pile is yielded with true and 20.
            yield return new MoveCardToDrawPileAction(newCard.iD.value, true, 20);

            if (followUp != null)
            {
                yield return followUp(newCard);
            }
        }
    }
    
    /// <summary>
    /// Creates a card at an arbitrary screen position, in the Focus area, and moves it into the
    /// draw pile over the given ticks.
    /// </summary>
    public class CreateCardInDrawPileStartingFromPositionAction : SimpleAction
    {
        private readonly CardDataID cardDataID;
        private readonly Vector2 screenPosition;
        private readonly bool flip;
        private readonly bool rotate;
        private readonly System.Func<IGameOrSimEntity, IActionData> followUp;
        private readonly int ticks;

        /// <summary>
        /// The startFlipped parameter sets the card's face-up state before it moves. ticks defaults
        /// to 20 and is passed to the draw-pile move.
        /// </summary>
        public CreateCardInDrawPileStartingFromPositionAction(CardDataID cardDataID, Vector2 screenPosition, bool startFlipped, bool rotate, System.Func<IGameOrSimEntity, IActionData> followUp = null, int ticks = 20)
        {
            this.cardDataID = cardDataID;
            this.screenPosition = screenPosition;
            this.flip = startFlipped;
            this.rotate = rotate;
            this.followUp = followUp;
            this.ticks = ticks;
        }

        public override IEnumerable<IActionData> Act(ActionExecutionContext context)
        {
            var newCard = context.GameOrSimContext.CreateCard(cardDataID);
            newCard.AddCardArea(CardArea.Focus);
            newCard.isCardFlipped = flip;

            // Moves the card to screenPosition in 1, which is where the draw-pile move starts.
            yield return new VisualOnlyMoveCardAction(newCard.iD.value, new MoveState(screenPosition, 0, 0),
                new FixedInterpolation(1, EasingFunction.EaseInCirc),
                CardMoveComponent.MoveName.Reposition);
            
            yield return new MoveCardToDrawPileAction(newCard.iD.value, rotate, ticks);

            if (followUp != null)
            {
                yield return followUp(newCard);
            }
        }
    }

    /// <summary>
    /// Creates a card in the Focus area and moves it to the draw pile with false and 0.
    /// </summary>
    public class CreateCardInDrawPileAction : SimpleAction
    {
        private readonly CardDataID cardDataID;

        public CreateCardInDrawPileAction(CardDataID cardDataID)
        {
            this.cardDataID = cardDataID;
        }

        public override IEnumerable<IActionData> Act(ActionExecutionContext context)
        {
            var newCard = context.GameOrSimContext.CreateCard(cardDataID);
            newCard.AddCardArea(CardArea.Focus);
            yield return new MoveCardToDrawPileAction(newCard.iD.value, false, 0);
        }
    }

    /// <summary>
    /// Appends to the run deck, which is kept across rooms, and adds a matching OriginalDeck
    /// entity. It does nothing outside a GameContext or when no run deck exists.
    /// </summary>
    public class PermanentlyAddCardToDeckAction : SimpleAction
    {
        private readonly CardDataID cardDataID;

        public PermanentlyAddCardToDeckAction(CardDataID cardDataID)
        {
            this.cardDataID = cardDataID;
        }

        public override IEnumerable<IActionData> Act(ActionExecutionContext context)
        {
            if (context.GameOrSimContext is GameContext g && g.hasDungeonRunDeck)
            {
                // Appending builds a new array, which replaces the stored run deck.
                g.ReplaceDungeonRunDeck(g.dungeonRunDeck.cards.Append(cardDataID).ToArray());

                // The entity is created and then its area is replaced with OriginalDeck, so it
                // joins the entities that mirror the run deck.
                var card = context.GameOrSimContext.CreateCard(cardDataID);
                card.ReplaceCardArea(CardArea.OriginalDeck);
            }
            
            yield break;
        }
    }
    
    public class PermanentlyRemoveCardFromDeckAction : SimpleAction
    {
        private readonly CardDataID cardDataID;

        public PermanentlyRemoveCardFromDeckAction(CardDataID cardDataID)
        {
            this.cardDataID = cardDataID;
        }

        /// <summary>
        /// Removes one copy from the run deck and destroys one matching OriginalDeck entity. The id
        /// must match exactly, quality included.
        /// </summary>
        public override IEnumerable<IActionData> Act(ActionExecutionContext context)
        {
            if (context.GameOrSimContext is GameContext g && g.hasDungeonRunDeck)
            {
                // The run deck is replaced even when no matching OriginalDeck entity exists below.
                g.ReplaceDungeonRunDeck(RemoveCard(g.dungeonRunDeck.cards, cardDataID).ToArray());

                // Only the first matching OriginalDeck entity is marked destroyed. If none
                // matches, nothing is destroyed.
                var card = g.GetEntitiesWithCardArea(CardArea.OriginalDeck).FirstOrDefault(c => c.card.data == cardDataID);
                if (card != null)
                {
                    card.isDestroyed = true;
                }
            }
            
            yield break;
        }

        /// <summary>
        /// Removes only the first equal id and returns a new list. For example, [a, b, a] without a
        /// becomes [b, a]. If no id matches, an unchanged copy is returned.
        /// </summary>
        private IEnumerable<CardDataID> RemoveCard(IEnumerable<CardDataID> baseDeck, CardDataID toRemove)
        {
            var list = baseDeck.ToList();
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i] == toRemove)
                {
                    list.RemoveAt(i);
                    break;
                }
            }

            return list;
        }
    }
    
    /// <summary>
    /// Adds a card id to the banished list. This happens only when the GameContext already has a
    /// banished-cards component.
    /// </summary>
    public class BanishCardAction : SimpleAction
    {
        private readonly CardDataID cardDataID;

        public BanishCardAction(CardDataID cardDataID)
        {
            this.cardDataID = cardDataID;
        }

        public override IEnumerable<IActionData> Act(ActionExecutionContext context)
        {
            if (context.GameOrSimContext is GameContext g && g.hasBanishedCards)
            {
                // Distinct keeps the list free of duplicates. For example, banishing a into [a, b]
                // leaves [a, b].
                g.ReplaceBanishedCards(g.banishedCards.cards.Append(cardDataID).Distinct().ToArray());
            }
            
            yield break;
        }
    }
    
    /// <summary>
    /// Raises a card's quality by up to qualityIncrease, capped at the behaviour's MaxUpgrade.
    /// Nothing happens when the cap leaves no increase.
    /// </summary>
    public class UpgradeCardAction : SimpleAction
    {
        public readonly EntityID entityID;
        private readonly int qualityIncrease;

        public UpgradeCardAction(EntityID entityID, int qualityIncrease)
        {
            this.entityID = entityID;
            this.qualityIncrease = qualityIncrease;
        }

        public override IEnumerable<IActionData> Act(ActionExecutionContext context)
        {
            var entity = context.GameOrSimContext._GetEntityWithID(entityID);

            // A missing entity or an entity without a card component ends the action quietly.
            if (entity == null || !entity.hasCard)
            {
                yield break;
            }
            
            // Cards whose behaviour is not IUpgradeableCardBehavior are never upgraded.
            if (entity.card.data.GenerateCardBehaviorFromData() is IUpgradeableCardBehavior upgradeable)
            {
                var max = upgradeable.MaxUpgrade;
                // For example, quality 1, an increase of 2 and a maximum of 2 give 2. Quality 2 at
                // a maximum of 2 gives 2 again, so no upgrade happens. A negative increase gives a
                // lower value and is ignored.
                var finalQuality = System.Math.Min(max, entity.card.data.QualityModifier + qualityIncrease);
                if (finalQuality > entity.card.data.QualityModifier)
                {
                    // The sound and animation are yielded before the data changes. The card is
                    // replaced only when the sequence resumes after them.
                    yield return new TriggerSoundAction("heroUpgrade");
                    yield return new TriggerAnimationAction(entity.iD.value, new AnimationTrigger("upgrade"));
                    // The new id keeps the base id and carries only the new quality.
                    entity.ReplaceCard(new CardDataID(entity.card.data.BaseID, finalQuality));
                }
            }
        }
    }

    /// <summary>
    /// Requests an equip for every card in the hero's draw pile whose behaviour is a
    /// BasicTrinketCardBehavior, subclasses included.
    /// </summary>
    public class EquipAllTrinketsFromDeckAction : SimpleAction
    {
        public override IEnumerable<IActionData> Act(ActionExecutionContext context)
        {
            var cards = context.GameOrSimContext._GetCardsWithCardArea(CardArea.HeroDrawPile);

            // Each equip request is yielded in the order the context returns the cards.
            foreach (var card in cards)
            {
                var behavior = card.card.data.GenerateCardBehaviorFromData();

                if (behavior is BasicTrinketCardBehavior)
                {
                    yield return new RequestEquipCardAction(card.iD.value, false);
                }
            }
        }
    }
}
