/*
 * Frees a captured hero card. The hero walks to a tile beside the card, the running game records
 * the card's hero class as unlocked in the meta save, and the card is destroyed. Interaction is
 * offered only along the card's smoothed four-neighbour reachable path. Apart from interaction and
 * board removal, every hook is inert: the iterator hooks yield nothing, the expression hooks
 * return null, and the card has no description text, keywords or related cards.
 */
using System.Collections.Generic;
using Action;
using Base.Board;
using Base.Card;
using CardStuff.Service;
using Core.Card;
using Core.Service;

namespace CardStuff.Card
{
    /// <summary>
    /// A hero held in a prison cell: the hero walks up and frees it, which unlocks that hero class
    /// for good (the prison offers it only while it is still locked).
    /// </summary>
    public class CapturedHeroCardBehavior : ICardBehavior
    {
        /// <summary>
        /// Hero class passed to AddUnlockedHero when the card is freed; it is fixed at
        /// construction.
        /// </summary>
        private readonly string heroClass;

        public CapturedHeroCardBehavior(string heroClass)
        {
            this.heroClass = heroClass;
        }

        public CardType CardType => CardType.CapturedHero;
        public InteractionType InteractionType => InteractionType.Talk;
        public CardGlowType CardGlowType => CardGlowType.Interact;
        public bool ImmuneToBeingRemovedFromBoard => false;

        /// <summary>
        /// Returns null when the card has no reachableVia component. Otherwise it returns the
        /// four-neighbour path, because the hero stops beside the card rather than on it, which
        /// matches MoveHeroNextToActions.
        /// </summary>
        public BoardLocation[] AllowsInteractionVia(IGameOrSimEntity card, IGameOrSimEntity currentWeapon, IGameOrSimEntity currentSpell, IGameOrSimContext gameOrSimContext)
            => card.hasReachableVia ? card.reachableVia.smoothed4NeighborPath : null;
        public bool InteractionByTeleport(IGameOrSimEntity card, IGameOrSimEntity currentWeapon, IGameOrSimEntity currentSpell, IGameOrSimContext gameOrSimContext) => false;
        public bool IsOriginRelevantWhenInteracting(IGameOrSimContext context) => false;

        public IEnumerable<IActionData> OnInteraction(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            // Because this is an iterator, the save below runs only when the caller asks for the
            // item after this move. A caller that stops after the first action leaves the meta
            // save untouched.
            yield return CombatService.MoveHeroNextToActions(hero, card);
            // Only the running game frees the hero; a simulated turn leaves the save alone.
            if (context is GameContext)
                MetaSaveSystem.Save(MetaSaveSystem.LoadOrDefault().AddUnlockedHero(heroClass));
            // The card is destroyed last, after the unlock has been written. It leaves the board
            // whether or not the save step ran.
            yield return new DestroyCardAction(card.iD.value, DestroyCardReason.Other);
        }

        /// <summary>
        /// Hooks written as iterators give callers an empty sequence, while hooks written with
        /// =&gt; null give callers null itself.
        /// </summary>
        public IEnumerable<IActionData> OnSlowInteraction(IGameOrSimEntity hero, EntityID cardID, BoardLocation heroLocationBeforeEnemyTurn, BoardLocation cardLocationBeforeInteraction, IGameOrSimContext context) { yield break; }
        public IEnumerable<IActionData> OnBeforeEnemyTurnWhileOnBoardAndFlipped(GameEntity hero, IGameOrSimEntity card, GameContext context) => null;
        public IEnumerable<IActionData> OnEnemyTurn(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context) { yield break; }
        public IEnumerable<IActionData> OnTurnEndWhileOnBoardAndFlippedOrTrinket(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context) => null;
        public IEnumerable<IActionData> OnStartRoomOnBoardOrTrinket(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext gameOrSimContext) { yield break; }
        public IEnumerable<IActionData> OnStartRoomInPile(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext gameOrSimContext, bool onMezzanine) { yield break; }
        public IEnumerable<IActionData> OnExitRoomWhileOnBoardOrTrinket(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context) => null;

        public IEnumerable<IActionData> OnTryToRemoveFromBoard(IGameOrSimEntity card, IGameOrSimContext context, RemoveFromBoardReason reason)
        {
            // An EndOfRound removal is reported as EndOfRoom, and every other removal reason is
            // reported as Other.
            yield return new DestroyCardAction(card.iD.value, reason == RemoveFromBoardReason.EndOfRound ? DestroyCardReason.EndOfRoom : DestroyCardReason.Other, true);
        }

        public IEnumerable<IActionData> OnAfterFlip(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context) { yield break; }
        public IEnumerable<IActionData> OnAfterMovedToPile(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context) { yield break; }

        /// <summary>
        /// There is no English text. CardDescriptions.Generate uses this text whenever the language
        /// table has no entry, so an untranslated card shows an empty description.
        /// </summary>
        public string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "";
        public IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality) { yield break; }
        public IEnumerable<(string, object)> GenerateDynamicDescriptionPlaceholders(IGameOrSimEntity card, IGameOrSimContext context, string lang) => null;
        public IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context) { yield break; }
        public IEnumerable<CardDataID> GetRelatedCards(IGameOrSimEntity card, IGameOrSimContext context) { yield break; }
        public void OnCreate(IGameOrSimEntity e, IGameOrSimContext context) { }
        public bool RequiresAttention(IGameOrSimEntity card) => false;
    }
}
