/*
 * Defines a mage arcana whose defense value starts at 1 plus quality and rises by 2 after each
 * spell cast while it is worn. OnCreate attaches an interceptor to the card, and the interceptor
 * reacts to the spell-cast placeholder action. It checks that the robe is in the hero's armor slot
 * and reads the gain from the card's behavior. It then raises the card's defense modifier and
 * plays the upgrade sound and animation.
 */
using System.Collections.Generic;
using Action;
using Base.Card;
using CardStuff.Action;
using CardStuff.Utils;
using Core;
using Core.Action;
using Core.Card;

namespace CardStuff.Card
{
    /// <summary>
    /// Mage arcana that gains Focus whenever a Spell is cast while it is equipped.
    /// </summary>
    public class AttunedRobeArmorCardBehavior : BasicMageArcana
    {
        /// <summary>
        /// Quality is ignored, so every copy gains 2 per spell.
        /// </summary>
        public int FocusGain(int quality) => 2;

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal)
        {
            return "+{focusGain} Focus when a Spell is cast";
        }

        public override IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality)
        {
            yield return ("focusGain", FocusGain(quality));
        }

        public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return KeywordID.FocusX;
            yield return KeywordID.Spell;
        }

        /// <summary>
        /// Needs a card that provides the Spell tag, since spell casts are the only thing that
        /// feeds this robe.
        /// </summary>
        public override IEnumerable<CardTag> RequiresTags()
        {
            yield return CardTag.Spell;
        }

        protected override int GetSimpleDefenseValue(IGameOrSimEntity card)
        {
            // Base value: quality 0 starts at 1 and quality 2 at 3. Spell gains add on top through
            // the modifier.
            return 1 + card.card.data.QualityModifier;
        }

        public override void OnCreate(IGameOrSimEntity e, IGameOrSimContext context)
        {
            e.AddActionInterceptorSource(new IActionInterceptor[] { new AttunedRobeActionInterceptor(e.iD.value) });
        }
    }

    public class AttunedRobeActionInterceptor : IActionInterceptor
    {
        public readonly EntityID cardID;

        public AttunedRobeActionInterceptor(EntityID cardID)
        {
            this.cardID = cardID;
        }

        public bool Prefilter(IActionData a, IGameOrSimEntity self, ActionExecutionContext context)
        {
            return a is CastSpellPlaceholderAction;
        }

        public IEnumerable<IActionData> OnEndAction(IActionData a, IGameOrSimEntity self, ActionExecutionContext context)
        {
            // Only an equipped robe gains Focus.
            if (!self.hasCardArea || self.cardArea.Area != CardArea.HeroGearArmor) yield break;
            var behavior = CardRepository.GenerateCardBehaviorFromData(self.card.data) as AttunedRobeArmorCardBehavior;
            yield return new ModifyDefenseValueModifierAction(cardID, behavior.FocusGain(self.card.data.QualityModifier));
            yield return new TriggerSoundAction(new SoundTrigger("heroUpgrade"));
            yield return new TriggerAnimationAction(self.iD.value, new AnimationTrigger("upgrade"));
        }
    }
}
