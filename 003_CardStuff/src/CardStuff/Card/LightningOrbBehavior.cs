/*
 * Contraption that, on each enemy turn while on the board and flipped, triggers Lightning whose
 * strength equals its remaining channelling value. It then counts down or destroys itself. It
 * cannot be interacted with. Creation gives it 1 of 1 health and a channelling value of Time. Any
 * hit that drops its health to zero destroys it through OnHPReducedToZero, the same destroy action
 * used when the timer runs out.
 */
using System.Collections.Generic;
using Action;
using Base.Board;
using Base.Card;
using Core.Action;
using Core.Card;
using Core.Service;

namespace CardStuff.Card
{
    /// <summary>
    /// Each enemy turn the orb triggers Lightning as strong as its timer (the channelling
    /// counter), then counts down; at the end of its time it is destroyed. Its 1 HP lets
    /// Lightning pass through it and break it.
    /// </summary>
    public class LightningOrbBehavior : BasicContraptionCardBehavior, ICardBehaviorWithHP
    {
        public override InteractionType InteractionType => InteractionType.None;

        public int Time => 3;

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal)
        {
            return "Trigger [b]Lightning[/b] equal to [b]Time[/b], [b]Timer[/b]: [b]destroy[/b]";
        }

        public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return KeywordID.LightningX;
            yield return KeywordID.Timer;
        }

        public override BoardLocation[] AllowsInteractionVia(IGameOrSimEntity card, IGameOrSimEntity currentWeapon,
            IGameOrSimEntity currentSpell, IGameOrSimContext gameOrSimContext) => null;

        public override void OnCreate(IGameOrSimEntity e, IGameOrSimContext context)
        {
            e.AddHealth(1, 1);
            // The channelling value serves as both the timer and the Lightning strength.
            e.AddChannelling(Time);
        }

        public IEnumerable<IActionData> OnHPReducedToZero(IGameOrSimEntity card, HurtType hurtType, IGameOrSimContext context)
        {
            // The destroy arguments are identical to the timer-expiry destroy below.
            yield return new DestroyCardAction(card.iD.value, DestroyCardReason.Other, false, true, false);
        }

        protected override IEnumerable<IActionData> OnActivate(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield break;
        }

        public override IEnumerable<IActionData> OnEnemyTurn(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            // Nothing happens off the board, face down, or without a channelling counter.
            if (!card.hasBoardLocation || !card.isCardFlipped || !card.hasChannelling) yield break;
            // The orb itself is both the origin and the source of the Lightning, with strength
            // equal to the current channelling value. With Time 3 the turns trigger Lightning 3,
            // then 2, then 1.
            foreach (var action in CombatService.TriggerLightning(card, card.channelling.value, context, HurtSource.Contraption, card))
                yield return action;
            // hasChannelling is read again after the lightning actions. Values above 1 count down.
            // At 1 or less, or if the counter is gone, the orb is destroyed instead. So the last
            // turn still fires Lightning 1 before the orb is destroyed.
            if (card.hasChannelling && card.channelling.value > 1)
            {
                yield return new ModifyChannelingAction(card.iD.value, -1);
            }
            else
            {
                yield return new DestroyCardAction(card.iD.value, DestroyCardReason.Other, false, true, false);
            }
        }
    }
}
