/*
 * Makes a weapon card that, after it is equipped, raises the Defense of each card in the hero's
 * armor gear area by 2 plus the card's quality. The description's {increase} placeholder uses the
 * same ArmorIncrease formula, so the shown number matches the applied one.
 */
using Action;
using System.Collections.Generic;
using System.Linq;
using CardStuff.Action;

namespace Core.Card
{
  public class MorningstarCardBehavior : BasicWeaponCardBehavior
  {
    public override string GenerateBaseDescriptionEN( int quality, bool isEthereal )
    {
      return "[b]Equip[/b]: each equipped Armor gets +{increase} Defense";
    }

    public override IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders( int quality )
    {
      yield return ("increase", ArmorIncrease( quality ));
    }

    public override IEnumerable<CardStuff.Card.KeywordID> GenerateKeywords( IGameOrSimEntity card, IGameOrSimContext context )
    {
      yield return CardStuff.Card.KeywordID.Equip;
    }

    /// <summary>
    /// For example, quality 1 gives +3 Defense.
    /// </summary>
    private int ArmorIncrease( int quality )
    {
      return 2 + quality;
    }

    public override IEnumerable<IActionData> OnAfterEquip( IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context )
    {
      // Each armor card gets its own sub-sequence: a defense change, a sound and its animation.
      // With no armor equipped, the outer sequence is empty.
      var armorActions = context._GetCardsWithCardArea( Base.Card.CardArea.HeroGearArmor ).Select(
        c => new SequenceAction(
          new ModifyDefenseValueModifierAction( c.iD.value, ArmorIncrease( card.card.data.QualityModifier ) ),
          new TriggerSoundAction( new SoundTrigger( "heroUpgrade", 1f ) ),
          new TriggerAnimationAction( c.iD.value, new AnimationTrigger( "upgrade" ) )
        )
      );

      yield return new SequenceAction( armorActions );
    }

    public override int GetSimpleAttackValue( IGameOrSimEntity card )
    {
      // For example, quality 2 gives an attack of 6.
      return 4 + card.card.data.QualityModifier;
    }
  }
}
