/*
 * Defines buff types that each record the entity that granted them, some also carrying an integer
 * modifier or quality. The file also defines CardDefinition, a card description built by chaining
 * calls. Each CardDefinition modifier returns a new instance that copies every field and changes
 * one, so earlier definitions stay unaltered. A definition starts with a zero drop rate, no heroes
 * and all flags false, and gains these through calls such as SetDropRate, Knight or
 * SetEtherealGear.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Action;
using Base;
using Base.Board;
using Base.Card;
using CardStuff.Base.Card;
using Core;
using Core.Card;
using Core.Service;


namespace CardStuff.Card
{
    /// <summary>
    /// This buff records only the entity that granted it and carries no other data.
    /// </summary>
    public class KnightsHeirloomBuff: IBuff
    {
        public EntityID Source { get; }
        public KnightsHeirloomBuff(EntityID source)
        {
            Source = source;
        }
    }
    
    public class RoguesHeirloomBuff: IBuff
    {
        public EntityID Source { get; }
        public RoguesHeirloomBuff(EntityID source)
        {
            Source = source;
        }
    }
    
    public class MagesHeirloomBuff: IBuff
    {
        public EntityID Source { get; }
        public MagesHeirloomBuff(EntityID source)
        {
            Source = source;
        }
    }
    
    /// <summary>
    /// Like the plain buffs, but it also carries an integer Modifier fixed at construction.
    /// </summary>
    public class AssassinsBaubleBuff : IBuff
    {
        public readonly int Modifier;
        public EntityID Source { get; }
        public AssassinsBaubleBuff(int modifier, EntityID source)
        {
            Modifier = modifier;
            Source = source;
        }
    }
    
    public class PlutusRingBuff : IBuff
    {
        public EntityID Source { get; }
        public PlutusRingBuff(EntityID source)
        {
            Source = source;
        }
    }
    
    public class SoaringShieldsBuff : IBuff
    {
        public readonly int Modifier;
        public EntityID Source { get; }
        public SoaringShieldsBuff(int modifier, EntityID source)
        {
            Modifier = modifier;
            Source = source;
        }
    }
    
    public class SalvagingArmsBuff: IBuff
    {
        /// <summary>
        /// Fixed at construction and used as the input to SelfDamage.
        /// </summary>
        public readonly int Quality;
        public EntityID Source { get; }
        public SalvagingArmsBuff(int quality, EntityID source)
        {
            Quality = quality;
            Source = source;
        }
        
        /// <summary>
        /// Self-damage falls as quality rises: quality 2 gives 4, quality 6 gives 0, and quality 7
        /// gives -1.
        /// </summary>
        public static int SelfDamage(int quality)
        {
            return 6 - quality;
        }
    }
    
    public class KindlingFlameBuff : IBuff
    {
        public EntityID Source { get; }
        public KindlingFlameBuff(EntityID source)
        {
            Source = source;
        }
        
    }
    
    public class HolyDamageBuff : IBuff
    {
        public readonly int Modifier;
        public EntityID Source { get; }
        public HolyDamageBuff(int modifier, EntityID source)
        {
            Modifier = modifier;
            Source = source;
        }
    }
    
    public class KramersPendantBuff : IBuff
    {
        public EntityID Source { get; }
        public KramersPendantBuff(EntityID source)
        {
            Source = source;
        }
    }
    
    public class SpreadingPlagueBuff : IBuff
    {
        public readonly int Modifier;
        public EntityID Source { get; }
        public SpreadingPlagueBuff(int modifier, EntityID source)
        {
            Modifier = modifier;
            Source = source;
        }
    }

    public class PlunderersRingBuff : IBuff
    {
        public EntityID Source { get; }
        public PlunderersRingBuff(EntityID source)
        {
            Source = source;
        }
    }
    
    public class CardDefinition
    {
        public readonly CardDataID ID;
        public readonly string Name;
        public readonly ICardBehavior Behavior;
        public readonly IDropRate DropRate;
        public readonly string[] ForHeroes;
        public readonly bool IsEtherealGear;
        public readonly bool IsRegularPotion;
        public readonly bool IsPreview;

        /// <summary>
        /// This private full constructor is used by every modifier method to copy all fields into a
        /// new definition.
        /// </summary>
        CardDefinition(CardDataID iD, string name, ICardBehavior behavior, IDropRate dropRate, string[] forHeroes, bool isEtherealGear, bool isRegularPotion, bool isPreview)
        {
            ID = iD;
            Name = name;
            Behavior = behavior;
            DropRate = dropRate;
            ForHeroes = forHeroes;
            IsEtherealGear = isEtherealGear;
            IsRegularPotion = isRegularPotion;
            IsPreview = isPreview;
        }
        
        /// <summary>
        /// Public entry point: drop rate DropRateZero.Instance, an empty hero list, and all three
        /// flags false.
        /// </summary>
        public CardDefinition(CardDataID iD, string name, ICardBehavior behavior)
            : this(iD, name, behavior, DropRateZero.Instance, new string[0], false, false, false)
        {
        }


        /// <summary>
        /// Replaces the drop rate with a DropRateRightOpenRectangle starting at distStart, passing
        /// dropInPaltry through; every other field is carried over.
        /// </summary>
        public CardDefinition SetDropRate(int distStart = 0, bool dropInPaltry = true)
        {
            return new CardDefinition(ID, Name, Behavior, new DropRateRightOpenRectangle(distStart, dropInPaltry: dropInPaltry), ForHeroes, IsEtherealGear, IsRegularPotion, IsPreview);
        }

        /// <summary>
        /// Appends the hero and removes duplicates, so calling Knight() twice still lists knight
        /// once; for example, .Knight().Rogue() leaves both knight and rogue in ForHeroes.
        /// </summary>
        CardDefinition AddForHero(string hero)
        {
            return new CardDefinition(ID, Name, Behavior, DropRate, ForHeroes.Append(hero).Distinct().ToArray(), IsEtherealGear, IsRegularPotion, IsPreview);
        }
        
        public CardDefinition Knight()
        {
            return AddForHero("knight");
        }

        public CardDefinition Rogue()
        {
            return AddForHero("rogue");
        }
        
        public CardDefinition Mage()
        {
            return AddForHero("mage");
        }

        /// <summary>
        /// Each flag setter only turns its own flag on; none of them can switch a flag back off.
        /// </summary>
        public CardDefinition SetEtherealGear()
        {
            return new CardDefinition(ID, Name, Behavior, DropRate, ForHeroes, isEtherealGear: true, isRegularPotion: IsRegularPotion, isPreview: IsPreview);
        }

        public CardDefinition RegularPotion()
        {
            return new CardDefinition(ID, Name, Behavior, DropRate, ForHeroes, IsEtherealGear, isRegularPotion: true, isPreview: IsPreview);
        }

        public CardDefinition SetPreview()
        {
            return new CardDefinition(ID, Name, Behavior, DropRate, ForHeroes, IsEtherealGear, IsRegularPotion, isPreview: true);
        }
    }

}
