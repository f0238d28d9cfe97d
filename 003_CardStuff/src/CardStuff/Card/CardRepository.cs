/*
 * Builds and holds the game's card catalogue in static collections. The static constructor feeds a
 * fixed list of card definitions through Register, and RegisterCard feeds in definitions built by
 * callers, along with mod and preview flags. Register expands upgradeable behaviors into one entry
 * per quality level and files every entry twice: in the master AllCards index and in exactly one
 * category dictionary picked by CardType. It also records hero membership, regular potions,
 * shrines and the drop rate for each base ID. Lookups such as DoesCardExists,
 * GenerateCardBehaviorFromData and GetCardName read the master index by base ID and quality, and
 * UnregisterCard strips a base ID from every collection; all of this state is shared process-wide
 * and is in place before any member is first used.
 */
using System.Collections.Generic;
using System.Linq;
using Base.Card;
using Core.Card;
using CardStuff.Base.Card;
using CardStuff.Utils;

namespace CardStuff.Card
{
    /// <summary>
    /// Static catalogue whose public collections are plain mutable fields. Register and
    /// UnregisterCard keep them in step with each other, so adding to or removing from one of them
    /// directly skips the bookkeeping the others would normally get.
    /// </summary>
    public static class CardRepository
    {
        /// <summary>
        /// テキスト編集用。
        /// </summary>
        private class CardDefinition
        {
            /// <summary>
            /// Identity, display name and behavior object handed on to Register. The behavior
            /// instance created here ends up shared by every quality level of an upgradeable card,
            /// and is the object later returned by GenerateCardBehaviorFromData.
            /// </summary>
            public readonly CardDataID ID;
            public readonly string Name;
            public readonly ICardBehavior Behavior;

            /// <summary>
            /// Starts as DropRateZero.Instance from the short constructor and changes only through
            /// SetDropRate. Register stores it under the base ID in DropRates, so all quality
            /// levels of a card share it.
            /// </summary>
            public readonly IDropRate DropRate;
            /// <summary>
            /// Hero keys collected by Knight, Rogue and Mage. Register tests for the exact strings
            /// "knight", "rogue" and "mage", so any other value placed here would be carried along
            /// but would not put the card in a hero set.
            /// </summary>
            public readonly string[] ForHeroes;

            /// <summary>
            /// Becomes true only through SetEtherealGear; every other builder method copies the
            /// current value forward unchanged.
            /// </summary>
            public readonly bool IsEtherealGear;
            /// <summary>
            /// Set by RegularPotion; when true, Register appends the definition's ID to
            /// RegularPotions.
            /// </summary>
            public readonly bool IsRegularPotion;
            
            
            /// <summary>
            /// Full constructor used by every builder method to copy all seven fields into a fresh
            /// instance. Because it is private, the short constructor is the only public starting
            /// point, so each definition begins from the same defaults and is changed only by
            /// chaining calls that each return a new object while leaving the previous one
            /// untouched.
            /// </summary>
            private CardDefinition(
                CardDataID iD,
                string name,
                ICardBehavior behavior,
                IDropRate dropRate,
                string[] forHeroes,
                bool isEtherealGear,
                bool isRegularPotion
            )
            {
                // References are stored as given; the ForHeroes array and the behavior object are
                // not copied, so several definitions in one chain can point at the same array
                // until AddForHero creates a new one.
                ID = iD;
                Name = name;
                Behavior = behavior;
                DropRate = dropRate;
                ForHeroes = forHeroes;
                IsEtherealGear = isEtherealGear;
                IsRegularPotion = isRegularPotion;
            }
            
            /// <summary>
            /// Starting point of every chain: zero drop rate, an empty hero array and both flags
            /// false. A definition with no further calls, such as the monsters, rooms and doors in
            /// the static constructor, is therefore registered with DropRateZero, in no hero set
            /// and outside RegularPotions.
            /// </summary>
            public CardDefinition(CardDataID iD, string name, ICardBehavior behavior):this(
                iD,
                name,
                behavior,
                DropRateZero.Instance,
                new string[0],
                false,
                false
                )
            {
                
            }

            /// <summary>
            /// 半開区間にする。
            /// </summary>
            public CardDefinition SetDropRate(
                int distStart = 0,
                int distScale = 1
                ) =>
                new CardDefinition(
                    ID, 
                    Name, 
                    Behavior, 
                    new DropRateRightOpenRectangle(distStart, distScale),
                    ForHeroes,
                    IsEtherealGear,
                    IsRegularPotion
                );

            /// <summary>
            /// Returns a copy with the hero key appended to a new array. Distinct drops a repeat,
            /// so Knight().Knight() still leaves a single "knight". Drop rate and flags are carried
            /// over, which is why hero calls can come before or after SetDropRate without losing
            /// either value.
            /// </summary>
            private CardDefinition AddForHero(string hero) =>
                new CardDefinition(
                    ID, 
                    Name, 
                    Behavior,
                    DropRate,
                    ForHeroes.Append(hero).Distinct().ToArray(),
                    IsEtherealGear,
                    IsRegularPotion
                );
            /// <summary>
            /// Hero shortcuts. Chaining several, as Helmet (Knight, Rogue) or Incinerate (all
            /// three) does, puts the base ID in each matching hero set. A hero call without
            /// SetDropRate, as Conjure Flames uses, still lists the card for that hero but leaves
            /// it with the zero drop rate.
            /// </summary>
            public CardDefinition Knight() => AddForHero("knight");
            public CardDefinition Rogue() => AddForHero("rogue");
            public CardDefinition Mage() => AddForHero("mage");
            /// <summary>
            /// Returns a copy with IsEtherealGear set to true; every other field, including the
            /// ForHeroes array reference, is passed through as it is.
            /// </summary>
            public CardDefinition SetEtherealGear() => new CardDefinition(
                ID,
                Name,
                Behavior,
                DropRate,
                ForHeroes,
                true,
                IsRegularPotion
            );
            /// <summary>
            /// Returns a copy with IsRegularPotion set. Used alone, as for Potion Of Fire or Blink
            /// Potion, the card keeps the zero drop rate; after SetDropRate, as for Large HP
            /// Potion, it gets both a drop rate and a place in RegularPotions.
            /// </summary>
            public CardDefinition RegularPotion() => new CardDefinition(
                ID,
                Name,
                Behavior,
                DropRate,
                ForHeroes,
                IsEtherealGear,
                true
            );
        }
        #region テキスト編集用
        
        /// <summary>
        /// Category dictionaries keyed by CardDataID, each value being the same (ID, name,
        /// behavior) triple stored in AllCards. Register puts every card in exactly one of them
        /// according to its behavior's CardType, with one key per quality level for upgradeable
        /// cards; this one receives CardType.Trinket.
        /// </summary>
        public static IDictionary<CardDataID, (CardDataID, string, ICardBehavior)> TrinketCards = new Dictionary<CardDataID, (CardDataID, string, ICardBehavior)>();
        /// <summary>
        /// Receives behaviors whose CardType is Monster or Boss.
        /// </summary>
        public static IDictionary<CardDataID, (CardDataID, string, ICardBehavior)> EnemyCards = new Dictionary<CardDataID, (CardDataID, string, ICardBehavior)>();
        /// <summary>
        /// Catch-all for every CardType that the switch in Register does not name explicitly, such
        /// as rooms, doors, chests and NPC cards if their behaviors report such types.
        /// </summary>
        public static IDictionary<CardDataID, (CardDataID, string, ICardBehavior)> OtherCards = new Dictionary<CardDataID, (CardDataID, string, ICardBehavior)>();
        /// <summary>
        /// Receives Weapon, Armor, Scroll, Spell and Potion behaviors, so an upgradeable sword with
        /// MaxUpgrade 3 adds four keys here.
        /// </summary>
        public static IDictionary<CardDataID, (CardDataID, string, ICardBehavior)> GearCards = new Dictionary<CardDataID, (CardDataID, string, ICardBehavior)>();

        /// <summary>
        /// Receives behaviors whose CardType is Hero.
        /// </summary>
        public static IDictionary<CardDataID, (CardDataID, string, ICardBehavior)> HeroCards = new Dictionary<CardDataID, (CardDataID, string, ICardBehavior)>();

        /// <summary>
        /// Master index behind every lookup, keyed by the (BaseID, QualityModifier) pair rather
        /// than by CardDataID itself. Writes go through the indexer, so registering the same pair
        /// again replaces the earlier triple without any error.
        /// </summary>
        private static IDictionary<(string, int), (CardDataID, string, ICardBehavior)> AllCards = new Dictionary<(string, int), (CardDataID, string, ICardBehavior)>();
        #endregion
        
        #region フィルタリング用
        /// <summary>
        /// Holds base IDs rather than full IDs, so membership covers every quality level of a card
        /// at once. Filled from ForHeroes during Register; being sets, they never hold a base ID
        /// twice.
        /// </summary>
        public static readonly ISet<string> KnightCards = new HashSet<string>();
        public static readonly ISet<string> RogueCards = new HashSet<string>();
        public static readonly ISet<string> MageCards = new HashSet<string>();

        /// <summary>
        /// Holds the ID exactly as passed to Register, not one entry per quality level. Being a
        /// list, it gains a second copy if the same card is registered twice; UnregisterCard
        /// removes every copy.
        /// </summary>
        public static readonly IList<CardDataID> RegularPotions = new List<CardDataID>();

        /// <summary>
        /// IDs whose behavior is a BaseShrineBehavior at runtime; follows the same list rules as
        /// RegularPotions.
        /// </summary>
        public static readonly IList<CardDataID> Shrines = new List<CardDataID>();
        /// <summary>
        /// Base IDs flagged only through RegisterCard, when the passed definition reports
        /// IsPreview; the static constructor never adds to this set.
        /// </summary>
        public static readonly ISet<string> PreviewCards = new HashSet<string>();
        /// <summary>
        /// Base IDs registered through RegisterCard with isMod true; like PreviewCards, it is
        /// cleared only by UnregisterCard.
        /// </summary>
        public static readonly ISet<string> ModCards = new HashSet<string>();
        /// <summary>
        /// One drop rate per base ID, shared by all quality levels. Register writes an entry on
        /// every registration, so each registered base ID has one; for static definitions that
        /// never called SetDropRate it is DropRateZero.Instance, and the last registration of a
        /// base ID wins.
        /// </summary>
        public static Dictionary<string, IDropRate> DropRates = new Dictionary<string, IDropRate>();

        #endregion
        

        /// <summary>
        /// Returns the live value collection, one triple per quality level, so an upgradeable card
        /// with MaxUpgrade 3 appears four times. Enumerating it while Register or UnregisterCard
        /// changes AllCards makes the dictionary throw.
        /// </summary>
        public static IEnumerable<(CardDataID, string, ICardBehavior)> _GetAllCards() => AllCards.Values;

        /// <summary>
        /// Rebuilds a CardDataID from each key pair lazily, so the sequence reflects AllCards at
        /// the time it is enumerated, lists each quality level separately and throws if the
        /// dictionary changes mid-enumeration.
        /// </summary>
        public static IEnumerable<CardDataID> GetAllCardIDs() => AllCards.Keys.Select(t => new CardDataID(t.Item1, t.Item2));
        /// <summary>
        /// 完全に同じIDのカードがあるか。
        /// </summary>
        public static bool DoesCardExists(CardDataID id) => AllCards.ContainsKey((id.BaseID, id.QualityModifier));

        /// <summary>
        /// Extension method on CardDataID that returns the behavior object stored at registration
        /// instead of constructing a new one, so every caller and every quality level of a card
        /// receives the same instance. The match must be exact: for a card registered with
        /// MaxUpgrade 2, an ID with quality 3 is not found.
        /// </summary>
        public static ICardBehavior GenerateCardBehaviorFromData(this CardDataID id)
        {
            // The stored tuple is (ID, name, behavior), so Item3 is the behavior.
            if(AllCards.TryGetValue((id.BaseID, id.QualityModifier), out var tuple))
                return tuple.Item3;

            // An unknown ID is treated as an error here, whereas GetCardName returns null for the
            // same input; DoesCardExists can be checked first when an ID may not be registered.
            throw new global::System.Exception($"Card with ID {id} does not exist");
        }

        /// <summary>
        /// Returns the registered display name without any quality suffix: a card registered as
        /// "Sword" yields "Sword" at quality 0 and at quality 2 alike, and
        /// ApplyQualityModifierToName adds the "+2" when it is wanted.
        /// </summary>
        internal static string GetCardName(CardDataID id)
        {
            // Item2 of the stored (ID, name, behavior) tuple is the name.
            if(AllCards.TryGetValue((id.BaseID, id.QualityModifier), out var tuple))
                return tuple.Item2;
            // Unknown IDs, including a valid base ID with an unregistered quality, yield null
            // instead of throwing.
            return null;
        }

        /// <summary>
        /// Fixed at 9 and separate from each behavior's own MaxUpgrade, which alone decides how
        /// many quality levels Register creates for a card.
        /// </summary>
        public static int GlobalMaxUpgrade => 9;

        /// <summary>
        /// Runs once, before the first access to any static member of this class, and after the
        /// field initializers above have created the empty collections it fills.
        /// </summary>
        static CardRepository()
        {
            // Every definition is built first and then registered in array order. Because Register
            // overwrites by key, an ID repeated further down would replace the earlier one in
            // AllCards, the category dictionaries and DropRates, while the hero sets and the two
            // lists would keep what the earlier registration added.
            foreach (var d in new[]
            {
                new CardDefinition(new CardDataID("apprenticeRobe"), "Apprentice Robe", new ApprenticeRobeArmorCardBehavior()).SetDropRate().Mage(),
                new CardDefinition(new CardDataID("armingSword"), "Arming Sword", new ArmingSwordCardBehavior()).SetDropRate().Knight(),
                new CardDefinition(new CardDataID("bodyArmor"), "Body Armor", new BodyArmorCardBehavior()).SetDropRate().Knight(),
                new CardDefinition(new CardDataID("brother"), "Brother", new BrotherBehavior()),
                new CardDefinition(new CardDataID("careless"), "Careless", new CarelessBacktrackPunishmentCardBehavior()),
                new CardDefinition(new CardDataID("concealedRapier"), "Concealed Rapier", new ConcealedRapierCardBehavior()).SetDropRate().Rogue(),
                new CardDefinition(new CardDataID("cunningRapier"), "Cunning Rapier", new CunningRapierCardBehavior()).SetDropRate().Rogue(),
                new CardDefinition(new CardDataID("duelingRapier"), "Dueling Rapier", new DuelingRapierCardBehavior()).SetDropRate().Rogue(),
                new CardDefinition(new CardDataID("emerald50"), "Emerald 50", new Emerald50CardBehavior()),
                new CardDefinition(new CardDataID("fencingRapier"), "Fencing Rapier", new FencingRapierCardBehavior()).SetDropRate().Rogue(),
                new CardDefinition(new CardDataID("forgedByFlames"), "Forged By Flames", new ForgedByFlamesScrollCardBehavior()).SetDropRate().Mage(),
                new CardDefinition(new CardDataID("fountainOfHealth"), "Fountain Of Health", new FountainOfHealthBehavior()),
                new CardDefinition(new CardDataID("fountainOfVitality"), "Fountain Of Vitality", new FountainOfVitalityBehavior()),
                new CardDefinition(new CardDataID("fragile"), "Fragile", new FragileBacktrackPunishmentCardBehavior()),
                new CardDefinition(new CardDataID("hammer"), "Hammer", new HammerCardBehavior()).SetDropRate().Knight(),
                new CardDefinition(new CardDataID("hopliteSpear"), "Hoplite Spear", new HopliteSpearCardBehavior()).SetDropRate().Knight(),
                new CardDefinition(new CardDataID("infusedDagger"), "Infused Dagger", new InfusedDaggerCardBehavior()).SetDropRate().Rogue(),
                new CardDefinition(new CardDataID("infusedSword"), "Infused Sword", new InfusedSwordCardBehavior()).SetDropRate().Knight(),
                new CardDefinition(new CardDataID("knife"), "Knife", new KnifeCardBehavior()).SetDropRate().Knight(),
                new CardDefinition(new CardDataID("kunai"), "Kunai", new KunaiCardBehavior()).SetDropRate().Rogue(),
                new CardDefinition(new CardDataID("lightningRod"), "Lightning Rod", new LightningRodCardBehavior()),
                new CardDefinition(new CardDataID("lostSword"), "Lost Sword", new LostSwordCardBehavior()).SetDropRate().Knight(),
                new CardDefinition(new CardDataID("masterShuriken"), "Master Shuriken", new MasterShurikenCardBehavior()).SetDropRate().Rogue(),
                new CardDefinition(new CardDataID("missileBarrage"), "Missile Barrage", new MissileBarrageCardBehavior()).SetDropRate().Mage(),
                new CardDefinition(new CardDataID("morningstar"), "Morningstar", new MorningstarCardBehavior()).SetDropRate().Knight(),
                new CardDefinition(new CardDataID("movingWallDown"), "Moving Wall Down", new MovingWallDownBehavior()),
                new CardDefinition(new CardDataID("movingWallLeft"), "Moving Wall Left", new MovingWallLeftBehavior()),
                new CardDefinition(new CardDataID("movingWallRight"), "Moving Wall Right", new MovingWallRightBehavior()),
                new CardDefinition(new CardDataID("movingWallUp"), "Moving Wall Up", new MovingWallUpBehavior()),
                new CardDefinition(new CardDataID("myopic"), "Myopic", new MyopicBacktrackPunishmentCardBehavior()),
                new CardDefinition(new CardDataID("oldKnife"), "Old Knife", new OldKnifeCardBehavior()).SetDropRate().Rogue(),
                new CardDefinition(new CardDataID("oldWhip"), "Old Whip", new OldWhipCardBehavior()).SetDropRate().Rogue(),
                new CardDefinition(new CardDataID("pairOfShuriken"), "Pair Of Shuriken", new PairOfShurikenScrollCardBehavior()).SetDropRate().Rogue(),
                new CardDefinition(new CardDataID("rapier"), "Rapier", new RapierCardBehavior()).SetDropRate().Rogue(),
                new CardDefinition(new CardDataID("reckless"), "Reckless", new RecklessBacktrackPunishmentCardBehavior()),
                new CardDefinition(new CardDataID("spearOfLonginus"), "Spear Of Longinus", new SpearOfLonginusCardBehavior()).SetDropRate().Knight(),
                new CardDefinition(new CardDataID("spikedEmerald"), "Spiked Emerald", new SpikedEmeraldCardBehavior()),
                new CardDefinition(new CardDataID("tired"), "Tired", new TiredBacktrackPunishmentCardBehavior()),
                new CardDefinition(new CardDataID("wallOfIce"), "Wall Of Ice", new WallOfIceScrollCardBehavior()).SetDropRate().Mage(),
                new CardDefinition(new CardDataID("weirdRod"), "Weird Rod", new WeirdRodCardBehavior()).SetDropRate().Rogue(),
                new CardDefinition(new CardDataID("wornBreastplate"), "Worn Breastplate", new WornBreastplateCardBehavior()).SetDropRate().Knight(),
                new CardDefinition(new CardDataID("zweihaender"), "Zweihaender", new ZweihaenderCardBehavior()).SetDropRate().Knight(),
                new CardDefinition(new CardDataID(TheThiefQuestTemplate.QuestIDStatic), "The Thief", new TheThiefQuestTemplate.Behavior()),
                new CardDefinition(new CardDataID(TheBrotherQuestTemplate.QuestIDStatic), "The Brother", new TheBrotherQuestTemplate.Behavior()),
                new CardDefinition(new CardDataID(HalfFullQuestTemplate.QuestIDStatic), "Half Full", new HalfFullQuestTemplate.Behavior()),
                new CardDefinition(new CardDataID(PropHaterQuestTemplate.QuestIDStatic), "Prop Hater", new PropHaterQuestTemplate.Behavior()),
                new CardDefinition(new CardDataID(AbstinenceQuestTemplate.QuestIDStatic), "Abstinence", new AbstinenceQuestTemplate.Behavior()),
                new CardDefinition(new CardDataID(KeyhoarderQuestTemplate.QuestIDStatic), "Keyhoarder", new KeyhoarderQuestTemplate.Behavior()),
                new CardDefinition(new CardDataID(UntouchedQuestTemplate.QuestIDStatic), "Untouched", new UntouchedQuestTemplate.Behavior()),
                new CardDefinition(new CardDataID(UnfinisherQuestTemplate.QuestIDStatic), "Unfinisher", new UnfinisherQuestTemplate.Behavior()),
                new CardDefinition(new CardDataID(TheRopeQuestTemplate.QuestIDStatic), "The Rope", new TheRopeQuestTemplate.Behavior()),
                new CardDefinition(new CardDataID(TacticalLendQuestTemplate.QuestIDStatic), "Tactical Lend", new TacticalLendQuestTemplate.Behavior()),
                new CardDefinition(new CardDataID(ThePilgrimQuestTemplate.QuestIDStatic), "The Pilgrim", new ThePilgrimQuestTemplate.Behavior()),
                new CardDefinition(new CardDataID(TreadLightlyQuestTemplate.QuestIDStatic), "Tread Lightly", new TreadLightlyQuestTemplate.Behavior()),
                new CardDefinition(new CardDataID("attunedRobe"), "Attuned Robe", new AttunedRobeArmorCardBehavior()).SetDropRate().Mage(),
                new CardDefinition(new CardDataID("blinkWand"), "Blink Wand", new BlinkWandCardBehavior()).SetDropRate().Mage(),
                new CardDefinition(new CardDataID("exertStaff"), "Exert Staff", new ExertStaffCardBehavior()).SetDropRate().Mage(),
                new CardDefinition(new CardDataID("fireColumn"), "Fire Column", new FireColumnCardBehavior()).SetDropRate().Mage(),
                new CardDefinition(new CardDataID("flameWall"), "Flame Wall", new FlameWallCardBehavior()).SetDropRate().Mage(),
                new CardDefinition(new CardDataID("flameWand"), "Flame Wand", new FlameWandCardBehavior()).SetDropRate().Mage(),
                new CardDefinition(new CardDataID("improvisedTrap"), "Improvised Trap", new ImprovisedTrapScrollCardBehavior()).SetDropRate().Rogue(),
                new CardDefinition(new CardDataID("orionsBlessing"), "Orion's Blessing", new OrionsBlessingBehavior()).SetDropRate().Rogue(),
                new CardDefinition(new CardDataID("poisonCloud"), "Poison Cloud", new PoisonCloudScrollCardBehavior()).SetDropRate().Rogue(),
                new CardDefinition(new CardDataID("poisonedDagger"), "Poisoned Dagger", new PoisonedDaggerCardBehavior()).SetDropRate().Rogue(),
                new CardDefinition(new CardDataID("potionOfFire"), "Potion Of Fire", new PotionOfFireCardBehavior()).RegularPotion(),
                new CardDefinition(new CardDataID("potionOfPoison"), "Potion Of Poison", new PotionOfPoisonCardBehavior()).RegularPotion(),
                new CardDefinition(new CardDataID("potionOfSleep"), "Potion Of Sleep", new PotionOfSleepCardBehavior()).RegularPotion(),
                new CardDefinition(new CardDataID("powderKegBow"), "Powder Keg Bow", new PowderKegBowCardBehavior()).SetDropRate().Rogue(),
                new CardDefinition(new CardDataID("shrineRevelation"), "Shrine Of Revelation", new ShrineRevelationBehavior()),
                new CardDefinition(new CardDataID("simpleIllusoryWall"), "Simple Illusory Wall", new SimpleIllusoryWallBehavior()),
                new CardDefinition(new CardDataID("strangeRobe"), "Strange Robe", new StrangeRobeArmorCardBehavior()).SetDropRate().Mage(),
                new CardDefinition(new CardDataID("lingeringFlame"), "Lingering Flame", new LingeringFlameBehavior()),
                new CardDefinition(new CardDataID("arthursPendant"), "Arthur's Pendant", new ArthursPendantTrinketCardBehavior()).SetDropRate(),
                new CardDefinition(new CardDataID("augustinsCharm"), "Augustin's Charm", new AugustinsCharmTrinketCardBehavior()).SetDropRate(),
                new CardDefinition(new CardDataID("battleHammer"), "Battle Hammer", new BattleHammerCardBehavior()).SetDropRate(),
                new CardDefinition(new CardDataID("bhimasRing"), "Bhima's Ring", new BhimasRingTrinketCardBehavior()).SetDropRate(),
                new CardDefinition(new CardDataID("bladeFlurry"), "Blade Flurry", new BladeFlurryScrollCardBehavior()).SetDropRate(),
                new CardDefinition(new CardDataID("blinkPotion"), "Blink Potion", new BlinkPotionCardBehavior()).RegularPotion(),
                new CardDefinition(new CardDataID("boots"), "Boots", new BootsCardBehavior()).SetDropRate(),
                new CardDefinition(new CardDataID("bulwarkLance"), "Bulwark Lance", new BulwarkLanceCardBehavior()).SetDropRate(),
                new CardDefinition(new CardDataID("capOfHealing"), "Cap Of Healing", new CapOfHealingCardBehavior()).SetDropRate(),
                new CardDefinition(new CardDataID("equivalenceRing"), "Equivalence Ring", new EquivalenceRingBehavior()).SetDropRate(),
                new CardDefinition(new CardDataID("everlastingPoison"), "Everlasting Poison", new EverlastingPoisonTrinketCardBehavior()).SetDropRate(),
                new CardDefinition(new CardDataID("eyeOfTheStorm"), "Eye Of The Storm", new EyeOfTheStormTrinketCardBehavior()).SetDropRate(),
                new CardDefinition(new CardDataID("flameDance"), "Flame Dance", new FlameDanceCardBehavior()).SetDropRate(),
                new CardDefinition(new CardDataID("frenzy"), "Frenzy", new FrenzyTrinketCardBehavior()).SetDropRate(),
                new CardDefinition(new CardDataID("highlander"), "Highlander", new HighlanderCardBehavior()).SetDropRate(),
                new CardDefinition(new CardDataID("holyBlade"), "Holy Blade", new HolyBladeCardBehavior()).SetDropRate(),
                new CardDefinition(new CardDataID("intimidationRing"), "Intimidation Ring", new IntimidationRingTrinketCardBehavior()).SetDropRate(),
                new CardDefinition(new CardDataID("kindlingFlame"), "Kindling Flame", new KindlingFlameAuraCardBehavior()).SetDropRate(),
                new CardDefinition(new CardDataID("lightningOrb"), "Lightning Orb", new LightningOrbBehavior()),
                new CardDefinition(new CardDataID("medusasRing"), "Medusa's Ring", new MedusasRingTrinketCardBehavior()).SetDropRate(),
                new CardDefinition(new CardDataID("meteor"), "Meteor", new MeteorCardBehavior()).SetDropRate(),
                new CardDefinition(new CardDataID("mimic"), "Mimic", new MimicCardBehavior()),
                new CardDefinition(new CardDataID("nightmare"), "Nightmare", new NightmareAuraCardBehavior()).SetDropRate(),
                new CardDefinition(new CardDataID("phoenixCharm"), "Phoenix Charm", new PhoenixCharmTrinketCardBehavior()).SetDropRate(),
                new CardDefinition(new CardDataID("pierceRing"), "Pierce Ring", new PierceRingTrinketCardBehavior()).SetDropRate(),
                new CardDefinition(new CardDataID("pocketlessCloak"), "Pocketless Cloak", new PocketlessCloakCardBehavior()).SetDropRate(),
                new CardDefinition(new CardDataID("poisonBow"), "Poison Bow", new PoisonBowCardBehavior()).SetDropRate(),
                new CardDefinition(new CardDataID("poisonTheWell"), "Poison The Well", new PoisonTheWellAuraCardBehavior()).SetDropRate(),
                new CardDefinition(new CardDataID("sarcophagus"), "Sarcophagus", new SarcophagusBehavior()),
                new CardDefinition(new CardDataID("sinnersMight"), "Sinner's Might", new SinnersMightTrinketCardBehavior()).SetDropRate(),
                new CardDefinition(new CardDataID("staffArtisan"), "Staff Artisan", new StaffArtisanTrinketCardBehavior()).SetDropRate(),
                new CardDefinition(new CardDataID("stronghold"), "Stronghold", new StrongholdAuraCardBehavior()).SetDropRate(),
                new CardDefinition(new CardDataID("subtleBodyCharm"), "Subtle Body Charm", new SubtleBodyCharmTrinketCardBehavior()).SetDropRate(),
                new CardDefinition(new CardDataID("superconductor"), "Superconductor", new SuperconductorAuraCardBehavior()).SetDropRate(),
                new CardDefinition(new CardDataID("toArms"), "To Arms", new ToArmsAuraCardBehavior()).SetDropRate(),
                new CardDefinition(new CardDataID("unstableEnergy"), "Unstable Energy", new UnstableEnergyAuraCardBehavior()).SetDropRate(),
                new CardDefinition(new CardDataID("vainglory"), "Vainglory", new VaingloryCardBehavior()).SetDropRate(),
                new CardDefinition(new CardDataID("vanity"), "Vanity", new VanitySinCardBehavior()),
                new CardDefinition(new CardDataID("manaOrb"), "Mana Orb", new ManaOrbCardBehavior()),
                new CardDefinition(new CardDataID("mimicStaff"), "Mimic Staff", new MimicStaffCardBehavior()).SetDropRate(),
                new CardDefinition(new CardDataID("avoozlA"), "Avoozl", new AvoozlABehavior()),
                new CardDefinition(new CardDataID("avoozlB"), "Avoozl", new AvoozlBBehavior()),
                new CardDefinition(new CardDataID("avoozlC"), "Avoozl", new AvoozlCBehavior()),
                new CardDefinition(new CardDataID("armoredOrc"), "Armored Orc", new ArmoredOrcCardBehavior()),
                new CardDefinition(new CardDataID("avoozlIntro"), "Avoozl", new AvoozlIntroBehavior()),
                new CardDefinition(new CardDataID("banshee"), "Banshee", new BansheeCardBehavior()),
                new CardDefinition(new CardDataID("brute"), "Brute", new BruteCardBehavior()),
                new CardDefinition(new CardDataID("coelescus"), "Coelescus", new CoelescusCardBehavior()),
                new CardDefinition(new CardDataID("ghoul"), "Ghoul", new GhoulCardBehavior()),
                new CardDefinition(new CardDataID("healer"), "Healer", new HealerBehavior()),
                new CardDefinition(new CardDataID("hekaPriest"), "Heka Priest", new HekaPriestCardBehavior()),
                new CardDefinition(new CardDataID("kidnapper"), "Kidnapper", new KidnapperCardBehavior()),
                new CardDefinition(new CardDataID("medjay"), "Medjay", new MedjayCardBehavior()),
                new CardDefinition(new CardDataID("mummy"), "Mummy", new MummyCardBehavior()),
                new CardDefinition(new CardDataID("orc"), "Orc", new OrcCardBehavior()),
                new CardDefinition(new CardDataID("packRat"), "Pack Rat", new PackRatCardBehavior()),
                new CardDefinition(new CardDataID("pitati"), "Pitati", new PitatiCardBehavior()),
                new CardDefinition(new CardDataID("protector"), "Protector", new ProtectorCardBehavior()),
                new CardDefinition(new CardDataID("rahotep"), "Rahotep", new RahotepBehavior()),
                new CardDefinition(new CardDataID("ratConjurer"), "Rat Conjurer", new RatConjurerCardBehavior()),
                new CardDefinition(new CardDataID("shaman"), "Shaman", new ShamanCardBehavior()),
                new CardDefinition(new CardDataID("stalker"), "Stalker", new StalkerCardBehavior()),
                new CardDefinition(new CardDataID("styx"), "Styx", new StyxBehavior()),
                new CardDefinition(new CardDataID("wizard"), "Wizard", new WizardCardBehavior()),
                new CardDefinition(new CardDataID("zealot"), "Zealot", new ZealotCardBehavior()),
                new CardDefinition(new CardDataID("zombie"), "Zombie", new ZombieCardBehavior()),
                new CardDefinition(new CardDataID("atonement"), "Atonement", new AtonementScrollCardBehavior()).SetDropRate().Knight(),
                new CardDefinition(new CardDataID("blessedHammer"), "Blessed Hammer", new BlessedHammerBehavior()).SetDropRate().Knight(),
                new CardDefinition(new CardDataID("breakMorale"), "Break Morale", new BreakMoraleBehavior()).SetDropRate().Rogue(),
                new CardDefinition(new CardDataID("doublecast"), "Doublecast", new DoublecastScrollCardBehavior()).SetDropRate().Mage(),
                new CardDefinition(new CardDataID("focusStaff"), "Focus Staff", new FocusStaffCardBehavior()).SetDropRate().Mage(),
                new CardDefinition(new CardDataID("hammerAndAnvil"), "Hammer And Anvil", new HammerAndAnvilScrollCardBehavior()).SetDropRate().Knight(),
                new CardDefinition(new CardDataID("knightsHeirloom"), "Knight's Heirloom", new KnightsHeirloomBehavior()).SetDropRate().Knight(),
                new CardDefinition(new CardDataID("magesHeirloom"), "Mage's Heirloom", new MagesHeirloomBehavior()).SetDropRate().Mage(),
                new CardDefinition(new CardDataID("majesticArmor"), "Majestic Armor", new MajesticArmorCardBehavior()).SetDropRate().Knight(),
                new CardDefinition(new CardDataID("nightmareBlade"), "Nightmare Blade", new NightmareBladeCardBehavior()).SetDropRate().Rogue(),
                new CardDefinition(new CardDataID("rearrangement"), "Rearrangement", new RearrangementBehavior()).SetDropRate().Mage(),
                new CardDefinition(new CardDataID("roguesHeirloom"), "Rogue's Heirloom", new RoguesHeirloomBehavior()).SetDropRate().Rogue(),
                new CardDefinition(new CardDataID("samsonsSword"), "Samson's Sword", new SamsonsSwordCardBehavior()).SetDropRate().Knight(),
                new CardDefinition(new CardDataID("triboelectricity"), "Triboelectricity", new TriboelectricityBehavior()).SetDropRate().Mage(),
                new CardDefinition(new CardDataID("vicariousShame"), "Vicarious Shame", new VicariousShameBehavior()).SetDropRate().Rogue(),
                new CardDefinition(new CardDataID("knight"), "Knight", new HeroCardBehavior()),
                new CardDefinition(new CardDataID("rogue"), "Rogue", new HeroCardBehavior()),
                new CardDefinition(new CardDataID("mage"), "Mage", new HeroCardBehavior()),
                new CardDefinition(new CardDataID("king"), "King", new PlainNPCCardBehavior()),
                new CardDefinition(new CardDataID("kingStoned"), "Petrified King", new PlainNPCCardBehavior()),
                new CardDefinition(new CardDataID("quartermaster"), "Quartermaster", new PlainNPCCardBehavior()),
                new CardDefinition(new CardDataID("taxCollector"), "Tax Collector", new PlainNPCCardBehavior()),
                new CardDefinition(new CardDataID("sealOfFate"), "Seal Of Fate", new SealOfFateCardBehavior()),
                new CardDefinition(new CardDataID("skeleton"), "Skeleton", new SkeletonCardBehavior()),
                new CardDefinition(new CardDataID("bandit"), "Bandit", new BanditCardBehavior()),
                new CardDefinition(new CardDataID("guardian"), "Guardian", new GuardianCardBehavior()),
                new CardDefinition(new CardDataID("medusa"), "Medusa", new MedusaCardBehavior()),
                new CardDefinition(new CardDataID("mercenary"), "Mercenary", new MercenaryCardBehavior()),
                new CardDefinition(new CardDataID("ranger"), "Ranger", new RangerCardBehavior()),
                new CardDefinition(new CardDataID("trenchRat"), "Trench Rat", new TrenchRatCardBehavior()),
                new CardDefinition(new CardDataID("voidPriest"), "Void Priest", new VoidPriestCardBehavior()),
                new CardDefinition(new CardDataID("backtrack"), "Backtrack", new BacktrackCardBehavior()),
                new CardDefinition(new CardDataID("lockedWingDoor"), "Locked Wing Door", new LockedWingDoorCardBehavior()),
                new CardDefinition(new CardDataID("rogueCaptured"), "Rogue", new CapturedHeroCardBehavior("rogue")),
                new CardDefinition(new CardDataID("climbingRope"), "Climbing Rope", new ClimbingRopeCardBehavior()),
                new CardDefinition(new CardDataID("futility"), "Futility", new FutilityCardBehavior()),
                new CardDefinition(new CardDataID("rashness"), "Rashness", new RashnessCardBehavior()),
                new CardDefinition(new CardDataID("wound"), "Wound", new WoundCardBehavior()),
                new CardDefinition(new CardDataID("fatigue"), "Fatigue", new FatigueCardBehavior()),
                new CardDefinition(new CardDataID("adamophobia"), "Adamophobia", new AdamophobiaCardBehavior()),
                new CardDefinition(new CardDataID("claustrophobia"), "Claustrophobia", new ClaustrophobiaCardBehavior()),
                new CardDefinition(new CardDataID("blasphemy"), "Blasphemy", new BlasphemyCardBehavior()),
                new CardDefinition(new CardDataID("originalSin"), "Original Sin", new OriginalSinCardBehavior()),
                new CardDefinition(new CardDataID("apothecaryList"), "Apothecary List", new ApothecaryListScrollCardBehavior()).SetDropRate().Mage(),
                new CardDefinition(new CardDataID("boosterPack"), "Booster Pack", new BoosterPackScrollCardBehavior()).SetDropRate().Rogue(),
                new CardDefinition(new CardDataID("bow"), "Bow", new BowCardBehavior()).SetDropRate().Rogue(),
                new CardDefinition(new CardDataID("brewmastersTunic"), "Brewmaster's Tunic", new BrewmastersTunicCardBehavior()).SetDropRate().Knight(),
                new CardDefinition(new CardDataID("brokenShield"), "Broken Shield", new BrokenShieldCardBehavior()).SetDropRate().Knight(),
                new CardDefinition(new CardDataID("chainLightning"), "Chain Lightning", new ChainLightningSpellCardBehavior()).SetDropRate().Mage(),
                new CardDefinition(new CardDataID("clericsShield"), "Cleric's Shield", new ClericsShieldCardBehavior()).SetDropRate().Knight(),
                new CardDefinition(new CardDataID("conjureFlames"), "Conjure Flames", new ConjureFlamesSpellCardBehavior()).Mage(),
                new CardDefinition(new CardDataID("gauntlet"), "Gauntlet", new GauntletCardBehavior()).SetDropRate().Knight(),
                new CardDefinition(new CardDataID("greaterHeal"), "Greater Heal", new GreaterHealPotionCardBehavior()).SetDropRate().Knight(),
                new CardDefinition(new CardDataID("heavyHand"), "Heavy Hand", new HeavyHandCardBehavior()).SetDropRate().Knight(),
                new CardDefinition(new CardDataID("helmet"), "Helmet", new HelmetCardBehavior()).SetDropRate().Knight().Rogue(),
                new CardDefinition(new CardDataID("hiddenBlade"), "Hidden Blade", new HiddenBladeBehavior()).SetDropRate().Rogue(),
                new CardDefinition(new CardDataID("hold"), "Hold", new HoldAuraCardBehavior()).SetDropRate().Knight(),
                new CardDefinition(new CardDataID("hungrySword"), "Hungry Sword", new HungrySwordCardBehavior()).SetDropRate().Knight(),
                new CardDefinition(new CardDataID("iceShield"), "Ice Shield", new IceShieldCardBehavior()),
                new CardDefinition(new CardDataID("imbuedStaff"), "Imbued Staff", new ImbuedStaffCardBehavior()).SetDropRate().Mage(),
                new CardDefinition(new CardDataID("incinerate"), "Incinerate", new IncinerateScrollCardBehavior()).SetDropRate().Knight().Rogue().Mage(),
                new CardDefinition(new CardDataID("jestersBottoms"), "Jester's Bottoms", new JestersBottomsCardBehavior()).SetDropRate().Rogue(),
                new CardDefinition(new CardDataID("lance"), "Lance", new SpearCardBehavior()).SetDropRate().Knight(),
                new CardDefinition(new CardDataID("largeHPPotion"), "Large HP Potion", new LargeHPPotionCardBehavior()).SetDropRate().RegularPotion(),
                new CardDefinition(new CardDataID("leatherCap"), "Leather Cap", new LeatherCapCardBehavior()).SetDropRate().Rogue(),
                new CardDefinition(new CardDataID("lightningStrike"), "Lightning Strike", new LightningStrikeSpellCardBehavior()).SetDropRate().Mage(),
                new CardDefinition(new CardDataID("magicMissile"), "Magic Missile", new MagicMissileSpellCardBehavior()).SetDropRate().Mage(),
                new CardDefinition(new CardDataID("makeshiftDagger"), "Makeshift Dagger", new MakeshiftDaggerCardBehavior()).SetDropRate().Rogue(),
                new CardDefinition(new CardDataID("meticulousStudy"), "Meticulous Study", new MeticulousStudySpellCardBehavior()).SetDropRate().Mage(),
                new CardDefinition(new CardDataID("noviceWand"), "Novice Wand", new NoviceWandCardBehavior()).SetDropRate().Mage(),
                new CardDefinition(new CardDataID("owlVision"), "Owl Vision", new OwlVisionSpellCardBehavior()).SetDropRate().Mage(),
                new CardDefinition(new CardDataID("poorJestersTop"), "Poor Jester's Top", new PoorJestersTopCardBehavior()).SetDropRate().Rogue(),
                new CardDefinition(new CardDataID("preparation"), "Preparation", new PreparationScrollCardBehavior()).SetDropRate().Mage(),
                new CardDefinition(new CardDataID("pushInBoots"), "Push In Boots", new PushInBootsCardBehavior()).SetDropRate().Rogue(),
                new CardDefinition(new CardDataID("pushingDagger"), "Pushing Dagger", new PushingDaggerCardBehavior()).SetDropRate().Rogue(),
                new CardDefinition(new CardDataID("quartermastersBelt"), "Quartermaster's Belt", new QuartermastersBeltCardBehavior()).SetDropRate().Rogue(),
                new CardDefinition(new CardDataID("repossession"), "Repossession", new RepossessionScrollCardBehavior()).SetDropRate().Rogue(),
                new CardDefinition(new CardDataID("ringOfFire"), "Ring Of Fire", new RingOfFireScrollCardBehavior()).SetDropRate().Mage(),
                new CardDefinition(new CardDataID("ringOfHealth"), "Ring Of Health", new RingOfHealthTrinketCardBehavior()).SetDropRate(),
                new CardDefinition(new CardDataID("rustySword"), "Rusty Sword", new RustySwordCardBehavior()).SetDropRate().Knight(),
                new CardDefinition(new CardDataID("shieldSlam"), "Shield Slam", new ShieldSlamScrollCardBehavior()).SetDropRate().Knight(),
                new CardDefinition(new CardDataID("shuriken"), "Shuriken", new ShurikenCardBehavior()).SetDropRate().Rogue(),
                new CardDefinition(new CardDataID("soaringShield"), "Soaring Shield", new SoaringShieldFauxWeaponBehavior()),
                new CardDefinition(new CardDataID("sorcerersGloves"), "Sorcerer's Gloves", new SorcerersGlovesArmorCardBehavior()).SetDropRate().Mage(),
                new CardDefinition(new CardDataID("sword"), "Sword", new SwordCardBehavior()).SetDropRate().Knight(),
                new CardDefinition(new CardDataID("taxCollectorsBoots"), "Tax Collector's Boots", new TaxCollectorsBootsArmorCardBehavior()).SetDropRate().Mage(),
                new CardDefinition(new CardDataID("thinkersHat"), "Thinker's Hat", new ThinkersHatArmorCardBehavior()).SetDropRate().Mage(),
                new CardDefinition(new CardDataID("vandalsCape"), "Vandal's Cape", new VandalsCapeArmorCardBehavior()).SetDropRate().Mage(),
                new CardDefinition(new CardDataID("wandOfMammon"), "Wand Of Mammon", new WandOfMammonCardBehavior()).SetDropRate().Mage(),
                new CardDefinition(new CardDataID("whip"), "Whip", new WhipCardBehavior()).SetDropRate().Rogue(),
                new CardDefinition(new CardDataID("woodenShield"), "Wooden Shield", new WoodenShieldCardBehavior()).SetDropRate().Knight(),
                new CardDefinition(new CardDataID("stairs"), "Stairs", new StairsCardBehavior()),
                new CardDefinition(new CardDataID("unlockedDoor"), "Unlocked Door", new UnlockedDoorCardBehavior()),
                new CardDefinition(new CardDataID("hallway"), "Hallway", new HallwayCardBehavior()),
                new CardDefinition(new CardDataID("tacticalRegroup"), "Tactical Regroup", new BacktrackCardBehavior()),
                new CardDefinition(new CardDataID("lockedDoor"), "Locked Door", new LockedDoorCardBehavior()),
                new CardDefinition(new CardDataID("wall"), "Wall", new WallCardBehavior()),
                new CardDefinition(new CardDataID("pillar"), "Pillar", new PillarCardBehavior()),
                new CardDefinition(new CardDataID("oldPillar"), "Old Pillar", new OldPillarCardBehavior()),
                new CardDefinition(new CardDataID("barrel"), "Barrel", new BarrelCardBehavior()),
                new CardDefinition(new CardDataID("iBarrel"), "I Barrel", new IBarrelCardBehavior()),
                new CardDefinition(new CardDataID("oBarrel"), "O Barrel", new OBarrelCardBehavior()),
                new CardDefinition(new CardDataID("xBarrel"), "X Barrel", new XBarrelCardBehavior()),
                new CardDefinition(new CardDataID("gravestone"), "Gravestone", new GravestoneCardBehavior()),
                new CardDefinition(new CardDataID("mirage"), "Mirage", new MirageCardBehavior()),
                new CardDefinition(new CardDataID("voidRoot"), "Void Root", new VoidRootCardBehavior()),
                new CardDefinition(new CardDataID("sacredStatue"), "Sacred Statue", new SacredStatueCardBehavior()),
                new CardDefinition(new CardDataID("potionShelf"), "Potion Shelf", new PotionShelfCardBehavior()),
                new CardDefinition(new CardDataID("rustyChest"), "Rusty Chest", new RustyChestCardBehavior()),
                new CardDefinition(new CardDataID("achingChest"), "Aching Chest", new AchingChestCardBehavior()),
                new CardDefinition(new CardDataID("bloodyChest"), "Bloody Chest", new BloodyChestCardBehavior()),
                new CardDefinition(new CardDataID("strangeChest"), "Strange Chest", new StrangeChestCardBehavior()),
                new CardDefinition(new CardDataID("pushWall"), "Push Wall", new PushWallCardBehavior()),
                new CardDefinition(new CardDataID("secretTunnel"), "Secret Tunnel", new SecretTunnelCardBehavior()),
                new CardDefinition(new CardDataID("illusoryWall"), "Illusory Wall", new IllusoryWallCardBehavior()),
                new CardDefinition(new CardDataID("narrowTunnel"), "Narrow Tunnel", new NarrowTunnelCardBehavior()),
                new CardDefinition(new CardDataID("spikes"), "Spikes", new SpikesCardBehavior()),
                new CardDefinition(new CardDataID("rope"), "Rope", new RopeCardBehavior()),
                new CardDefinition(new CardDataID("herotrap"), "Herotrap", new HerotrapCardBehavior()),
                new CardDefinition(new CardDataID("paywall"), "Paywall", new PaywallCardBehavior()),
                new CardDefinition(new CardDataID("eitherDoor"), "Either Door", new EitherDoorCardBehavior()),
                new CardDefinition(new CardDataID("cellDoor"), "Cell Door", new CellDoorCardBehavior()),
                new CardDefinition(new CardDataID("barredDoor"), "Barred Door", new BarredDoorCardBehavior()),
                new CardDefinition(new CardDataID("cellKey"), "Cell Key", new CellKeyCardBehavior()),
                new CardDefinition(new CardDataID("emerald01"), "Emerald 01", new Emerald01CardBehavior()),
                new CardDefinition(new CardDataID("emerald10"), "Emerald 10", new Emerald10CardBehavior()),
                new CardDefinition(new CardDataID("emerald20"), "Emerald 20", new Emerald20CardBehavior()),
                new CardDefinition(new CardDataID("unidentifiedLoot"), "Unidentified Loot", new UnidentifiedLootCardBehavior()),
                new CardDefinition(new CardDataID("deckInventory"), "Deck Inventory", new DeckInventoryCardBehavior()),
                new CardDefinition(new CardDataID("merchant"), "Merchant", new MerchantCardBehavior()),
                new CardDefinition(new CardDataID("apothecary"), "Apothecary", new ApothecaryCardBehavior()),
                new CardDefinition(new CardDataID("peddler"), "Peddler", new PeddlerCardBehavior()),
                new CardDefinition(new CardDataID("cardsmith"), "Cardsmith", new CardsmithCardBehavior()),
                new CardDefinition(new CardDataID("pyromaniac"), "Pyromaniac", new PyromaniacCardBehavior()),
                new CardDefinition(new CardDataID("collector"), "Collector", new CollectorCardBehavior()),
                new CardDefinition(new CardDataID("trader"), "Trader", new TraderCardBehavior()),
                new CardDefinition(new CardDataID("jeweler"), "Jeweler", new JewelerCardBehavior()),
                new CardDefinition(new CardDataID("mageCaptured"), "Mage", new CapturedHeroCardBehavior("mage")),
                new CardDefinition(new CardDataID("skelegnon"), "Skelegnon", new SkelegnonCardBehavior()),
                new CardDefinition(new CardDataID("lackey"), "Lackey", new LackeyCardBehavior()),
                new CardDefinition(new CardDataID("archer"), "Archer", new ArcherCardBehavior()),
                new CardDefinition(new CardDataID("sentry"), "Sentry", new SentryCardBehavior()),
                new CardDefinition(new CardDataID("orok"), "Orok", new OrokCardBehavior()),
                new CardDefinition(new CardDataID("roomLarge"), "Large Room", new RoomCardBehavior()),
                new CardDefinition(new CardDataID("roomArchway"), "Archway Room", new RoomCardBehavior()),
                new CardDefinition(new CardDataID("roomHourglass"), "Hourglass Room", new RoomCardBehavior()),
                new CardDefinition(new CardDataID("roomL"), "L-Room", new RoomCardBehavior()),
                new CardDefinition(new CardDataID("roomRound"), "Round Room", new RoomCardBehavior()),
                new CardDefinition(new CardDataID("roomS"), "S-Room", new RoomCardBehavior()),
                new CardDefinition(new CardDataID("roomB"), "B-Room", new RoomCardBehavior()),
                new CardDefinition(new CardDataID("roomArrow"), "Arrow Room", new RoomCardBehavior()),
                new CardDefinition(new CardDataID("roomWide"), "Wide Room", new RoomCardBehavior()),
                new CardDefinition(new CardDataID("roomSmallL"), "Small L-Room", new RoomCardBehavior()),
                new CardDefinition(new CardDataID("roomDiagonal"), "Diagonal Room", new RoomCardBehavior()),
                new CardDefinition(new CardDataID("roomA"), "A-Room", new RoomCardBehavior()),
                new CardDefinition(new CardDataID("roomY"), "Y-Room", new RoomCardBehavior()),
                new CardDefinition(new CardDataID("roomE"), "E-Room", new RoomCardBehavior()),
                new CardDefinition(new CardDataID("roomTree"), "Tree Room", new RoomCardBehavior()),
                new CardDefinition(new CardDataID("roomSmall"), "Small Room", new RoomCardBehavior()),
            })
            {
                // Only these six values reach the repository. For upgradeable behaviors the
                // quality carried by d.ID is not used, since Register registers every level from 0
                // to MaxUpgrade.
                Register(d.ID, d.Name, d.Behavior, d.DropRate, d.ForHeroes, d.IsRegularPotion);
            }
        }

        /// <summary>
        /// Registers a definition built by the caller. The global:: prefix selects the
        /// CardStuff.Card.CardDefinition type, because inside this class the bare name would
        /// resolve to the nested private builder of the same name.
        /// </summary>
        public static void RegisterCard(global::CardStuff.Card.CardDefinition cd, bool isMod)
        {
            // Registering an ID already present overwrites its entries, but quality levels above
            // the new MaxUpgrade remain from the old registration, and the two lists gain another
            // copy; calling UnregisterCard first gives a clean replacement.
            Register(cd.ID, cd.Name, cd.Behavior, cd.DropRate, cd.ForHeroes, cd.IsRegularPotion);
            // Mod and preview flags are keyed by base ID and only ever added here, so passing
            // false does not clear a flag set by an earlier registration of the same card.
            if (isMod) ModCards.Add(cd.ID.BaseID);
            if (cd.IsPreview) PreviewCards.Add(cd.ID.BaseID);
        }

        /// <summary>
        /// Shared by the static constructor and RegisterCard. It expands the card into entries,
        /// files each one, then updates the per-base-ID collections; the steps after the loop run
        /// once per call, not once per quality level.
        /// </summary>
        private static void Register(CardDataID id, string name, ICardBehavior behavior, IDropRate dropRate, string[] forHeroes, bool isRegularPotion)
        {
            // An upgradeable behavior becomes MaxUpgrade + 1 entries (MaxUpgrade 2 gives qualities
            // 0, 1 and 2), all sharing the name and the behavior instance. Any other behavior
            // becomes a single entry with the ID left exactly as passed.
            var entries = behavior is IUpgradeableCardBehavior u
                ? MultiplyWithQualityModifiers((id, name, u))
                : new[] { (id, name, behavior) };
            // The category comes from the behavior's CardType. The discard arm sends every type
            // not named in the earlier arms to OtherCards, so each registered card lands in
            // exactly one category dictionary.
            var target = behavior.CardType switch
            {
                CardType.Weapon or CardType.Armor or CardType.Scroll or CardType.Spell or CardType.Potion => GearCards,
                CardType.Trinket => TrinketCards,
                CardType.Monster or CardType.Boss => EnemyCards,
                CardType.Hero => HeroCards,
                _ => OtherCards
            };
            // Each entry goes into both the master index and its category dictionary under the
            // same ID, keeping the two in step so UnregisterCard can find and clear both.
            foreach (var e in entries)
            {
                // Stored under the ID's two parts, the same pair that DoesCardExists, GetCardName
                // and GenerateCardBehaviorFromData build from a CardDataID when they look a card
                // up.
                AllCards[(e.Item1.BaseID, e.Item1.QualityModifier)] = e;
                target[e.Item1] = e;
            }
            // Hero and potion bookkeeping uses the ID passed in, not the expanded ones. The hero
            // sets ignore a repeated base ID, while RegularPotions and Shrines append on every
            // call.
            if (forHeroes.Contains("knight")) KnightCards.Add(id.BaseID);
            if (forHeroes.Contains("rogue")) RogueCards.Add(id.BaseID);
            if (forHeroes.Contains("mage")) MageCards.Add(id.BaseID);
            if (isRegularPotion) RegularPotions.Add(id);
            // Shrine membership depends only on the behavior's runtime type, not on any definition
            // flag, so a shrine behavior registered through RegisterCard is listed as well.
            if (behavior is BaseShrineBehavior) Shrines.Add(id);
            // Written even when no drop rate was set, so every registered base ID has an entry
            // here; a later registration of the same base ID replaces the value.
            DropRates[id.BaseID] = dropRate;
        }

        /// <summary>
        /// Removes a card at every quality level, together with its mod and preview flags, hero
        /// memberships, list entries and drop rate. An unregistered base ID leaves everything
        /// unchanged, because each Remove call on an absent item does nothing.
        /// </summary>
        public static void UnregisterCard(string cardBaseID)
        {
            // Keys are copied to an array first because removing from AllCards while enumerating
            // its Keys would throw; the copy also supplies the pairs used to clear the category
            // dictionaries below.
            var toRemove = AllCards.Keys.Where(t => t.Item1 == cardBaseID).ToArray();
            PreviewCards.Remove(cardBaseID);
            ModCards.Remove(cardBaseID);
            KnightCards.Remove(cardBaseID);
            RogueCards.Remove(cardBaseID);
            MageCards.Remove(cardBaseID);
            // ToArray snapshots the matches before removing, since a List cannot be changed while
            // it is being enumerated; every matching entry is removed, including duplicate copies
            // and IDs of any quality with this base ID.
            foreach (var p in RegularPotions.Where(p => p.BaseID == cardBaseID).ToArray()) RegularPotions.Remove(p);
            foreach (var p in Shrines.Where(p => p.BaseID == cardBaseID).ToArray()) Shrines.Remove(p);
            DropRates.Remove(cardBaseID);
            // The category of each entry is not recorded, so every category dictionary is tried;
            // Remove on a key a dictionary does not hold simply returns false.
            foreach (var key in toRemove) {
                // Rebuilt from the key's base ID and quality, the same two parts Register used for
                // the ID under which it stored the entry in its category dictionary.
                var cardDataID = new CardDataID(key.Item1, key.Item2);
                GearCards.Remove(cardDataID);
                TrinketCards.Remove(cardDataID);
                EnemyCards.Remove(cardDataID);
                OtherCards.Remove(cardDataID);
                HeroCards.Remove(cardDataID);
                AllCards.Remove(key);
            }
        }

        /// <summary>
        /// Lazy iterator over qualities 0 through MaxUpgrade inclusive, consumed at once by
        /// Register's foreach. A MaxUpgrade of 0 yields one entry and a negative one yields none,
        /// in which case Register files nothing in AllCards or a category but still updates the
        /// hero sets, lists and DropRates.
        /// </summary>
        private static IEnumerable<(CardDataID, string, ICardBehavior)> MultiplyWithQualityModifiers((CardDataID ID, string, IUpgradeableCardBehavior) tuple)
        {
            for (var q = 0; q <= tuple.Item3.MaxUpgrade; q++)
            {
                // Only the base ID of the given ID is kept; the quality passed in by the caller is
                // replaced by the loop counter q.
                yield return (new CardDataID(tuple.ID.BaseID, q), tuple.Item2, tuple.Item3);
            }
        }

        /// <summary>
        /// Formats a display name for a quality level: modifier 2 on "Sword" gives "Sword +2",
        /// while zero or a negative modifier returns the base name unchanged, so quality 0 never
        /// shows "+0".
        /// </summary>
        public static string ApplyQualityModifierToName(string baseName, int modifier) =>
            modifier > 0 ? $"{baseName} +{modifier}" : baseName;
    }
}
