/*
 * Builds a small game world for each test and checks how the heroes' gear, spells and scrolls
 * react to one situation at a time. The constructor registers a throwaway monster card and creates
 * a 10-health hero; helpers then place cards in the draw pile, the gear slots or on the board.
 * Each test runs a behaviour's actions, or an equip request, through World.Run, or through
 * RunIntercepted when a card reacts by action interceptor, and then asserts card areas, board
 * spots, health and modifiers. The registration is undone in Dispose, and the shared
 * "ContextIDCreator" collection keeps these tests from running in parallel with the others in it.
 */
using System;
using System.IO;
using System.Linq;
using Action;
using Base.Board;
using Base.Card;
using Base.Utils;
using CardStuff.Card;
using CardStuff.Service;
using CardStuff.Tests.Game;
using CardStuff.Utils;
using Core.Action;
using Core.Card;
using Xunit;

namespace CardStuff.Tests.Cards
{
    /// <summary>
    /// The branching rules of the heroes' gear, each run through the action queue.
    /// </summary>
    [Collection("ContextIDCreator")]
    public class GearTests : IDisposable
    {
        /// <summary>
        /// Gives every test monster the same card stats, 9 health, 3 attack and 0 defense, which
        /// the health asserts below count down from.
        /// </summary>
        class GearTestMonster : BasicMonsterCardBehavior
        {
            protected override int BaseBaseHealth => 9;
            protected override int BaseBaseAttack => 3;
            protected override int BaseBaseDefense => 0;
        }

        /// <summary>
        /// xUnit builds a new instance for each test, so every test starts from an empty game of
        /// its own.
        /// </summary>
        readonly GameContext game = World.NewGame();
        readonly IGameOrSimEntity hero;

        /// <summary>
        /// Global buffs and the turn are set before the hero is made. The hero is created with 10
        /// health and attack 3 and is flipped face up.
        /// </summary>
        public GearTests()
        {
            CardRepository.RegisterCard(new CardDefinition(new CardDataID("gearTestMonster"), "Gear Test Monster", new GearTestMonster()), true);
            game.SetGlobalBuffs(new IBuff[0]);
            game.SetTurn(0);
            hero = World.Hero(game, 10, attack: 3);
            hero.isCardFlipped = true;
        }

        /// <summary>
        /// Removes the card registered in the constructor once the test is over.
        /// </summary>
        public void Dispose() => CardRepository.UnregisterCard("gearTestMonster");

        /// <summary>
        /// The monster's card data is swapped to the registered test monster. Both the attack value
        /// and the final attack value are set to 3 at close range, so a read of either gives 3.
        /// </summary>
        IGameOrSimEntity Monster(int row, int col)
        {
            var m = World.Monster(game, 9, row, col);
            m.ReplaceCard(new CardDataID("gearTestMonster"));
            m.AddAttackValue(3, AttackType.CloseRange, false, false);
            m.AddFinalAttackValue(3, AttackType.CloseRange, false, false);
            return m;
        }

        IGameOrSimEntity InPile(string id) => CardUtils.CreateCardInDrawPile(game, new CardDataID(id));

        /// <summary>
        /// Moves the card straight into the hero's gear without an equip request, so no equip
        /// effects run. Tests that check those effects send RequestEquipCardAction instead.
        /// </summary>
        IGameOrSimEntity Equipped(string id)
        {
            var card = InPile(id);
            CardUtils.MoveCardToHeroGear(card, game);
            return card;
        }

        /// <summary>
        /// Board cards start face up; tests that need a face-down card clear isCardFlipped
        /// afterwards.
        /// </summary>
        IGameOrSimEntity OnBoard(string id, int row, int col)
        {
            var card = CardUtils.CreateCardOnBoard(game, new CardDataID(id), BoardLocation.Create(row, col));
            card.isCardFlipped = true;
            return card;
        }

        /// <summary>
        /// Builds a fresh behaviour from the card's data. A T the behaviour doesn't implement
        /// throws InvalidCastException.
        /// </summary>
        static T Behavior<T>(IGameOrSimEntity card) => (T)card.card.data.GenerateCardBehaviorFromData();

        /// <summary>
        /// Lightning reads the board's spots.
        /// </summary>
        void BoardSpots()
        {
            // Creates a stone location entity on every board spot, for the spells that read the
            // board's spots.
            foreach (var l in BoardUtils.GetAll())
                CardUtils.CreateBoardLocation(game, l, BoardLocationEntityComponent.Type.Stone);
        }

        /// <summary>
        /// Only builds the spell's actions for a target spot; the caller runs them. The hero is
        /// cast to GameEntity because OnCast takes that type.
        /// </summary>
        IActionData[] Cast(IGameOrSimEntity spell, int row, int col) =>
            Behavior<BasicSpellCardBehavior>(spell).OnCast((GameEntity)hero, spell, BoardLocation.Create(row, col), game).ToArray();

        /// <summary>
        /// An equipped arcana that holds the hero's Focus.
        /// </summary>
        void Focus(int focus)
        {
            // The robe's final defense and the hero's defense value both become the given Focus.
            // For example, Focus(2) leaves the hero's defense value at 2, and a test can later
            // drop it with ReplaceDefenseValue to make an exert fail.
            var robe = Equipped("apprenticeRobe");
            robe.AddFinalDefenseValue(focus);
            hero.AddDefenseValue(focus);
        }

        /// <summary>
        /// Like World.Run, with the cards' action interceptors listening.
        /// </summary>
        void RunIntercepted(params IActionData[] actions)
        {
            // The filter passed to the executor accepts every action.
            var executor = new ActionExecutor(new ActionExecutorStreamData(new SequenceAction(actions),
                new ActionExecutionContext(game, ActionQueueName.Game)), _ => true);
            // Exec is called once per tick until it reports the sequence finished. Each tick
            // advances the ingame tick and sets every card move's fraction to 1, so moves end at
            // once. The 2000-tick assert makes a queue that never finishes fail the test instead
            // of looping forever.
            for (var tick = 1; !executor.Exec(); tick++)
            {
                Assert.True(tick < 2000);
                game.ReplaceIngameTick(tick);
                foreach (var e in game.GetEntities().Where(e => e.hasCardMove))
                    e.ReplaceCardMoveFraction(1);
            }
        }

        [Fact]
        public void HungrySwordHitsHarderWhileItsUsesLeftAreOdd()
        {
            // The sword reads 8 attack while equipped. After one drop request with the Used reason
            // it stays in the weapon slot and reads 4.
            var sword = Equipped("hungrySword");
            var behavior = Behavior<IWeaponCardBehavior>(sword);
            Assert.Equal(8, behavior.TryGetResolvedAttackValueAndType(sword, game).Value.value);

            World.Run(game, new RequestDropCardAction(sword.iD.value, RequestDropReason.Used));

            Assert.Equal(CardArea.HeroGearWeapon, sword.cardArea.Area);
            Assert.Equal(4, behavior.TryGetResolvedAttackValueAndType(sword, game).Value.value);
        }

        [Fact]
        public void NoviceWandGainsAttackEverySecondTurn()
        {
            var wand = Equipped("noviceWand");
            var behavior = Behavior<IEquipableGearCardBehavior>(wand);
            // OnAfterEquip runs first and the end-of-turn hook is called twice by hand. The first
            // call leaves no attack modifier; the second adds +1 and leaves channelling at 2.
            World.Run(game, behavior.OnAfterEquip(hero, wand, game).ToArray());

            World.Run(game, behavior.OnEndTurnWhileEquipped(hero, wand, game).ToArray());
            Assert.False(wand.hasAttackValueModifier);

            World.Run(game, behavior.OnEndTurnWhileEquipped(hero, wand, game).ToArray());
            Assert.Equal(1, wand.attackValueModifier.modifier);
            Assert.Equal(2, wand.channelling.value);
        }

        [Fact]
        public void ImbuedStaffNeedsFocus3ForItsBonus()
        {
            var staff = Equipped("imbuedStaff");
            var behavior = Behavior<IWeaponCardBehavior>(staff);
            // With Focus 2 the staff reads 3 attack; raising Focus to 3 gives 6.
            hero.AddDefenseValue(2);
            Assert.Equal(3, behavior.TryGetResolvedAttackValueAndType(staff, game).Value.value);

            hero.ReplaceDefenseValue(3);
            Assert.Equal(6, behavior.TryGetResolvedAttackValueAndType(staff, game).Value.value);
        }

        [Fact]
        public void PushingDaggerPushesTheTargetAwayFromTheHeroBeforeTheHit()
        {
            var monster = Monster(1, 2);
            // The wall at (1,4) gets health and immunity to falling and blocks the push. The
            // monster goes from (1,2) to (1,3), one spot short of it, and its health falls from 9
            // to 5.
            var wall = OnBoard("movingWallUp", 1, 4);
            wall.AddHealth(5, 5);
            wall.hasImmunityToFalling = true;
            var dagger = Equipped("pushingDagger");

            World.Run(game, Behavior<IWeaponCardBehavior>(dagger).OnAttackHits(hero, dagger, monster, game, AttackType.CloseRange).ToArray());

            Assert.Equal(BoardLocation.Create(1, 3), monster.boardLocation.location);
            Assert.Equal(5, monster.health.value);
        }

        [Fact]
        public void WandOfMammonPlacesEmeraldsOnTheEmptySpotsBetweenHeroAndTarget()
        {
            var monster = Monster(1, 4);
            // With the monster at (1,4) and a wall at (1,3), exactly one emerald is placed, at
            // (1,2).
            OnBoard("movingWallUp", 1, 3);
            var wand = Equipped("wandOfMammon");

            World.Run(game, Behavior<IWeaponCardBehavior>(wand).OnAttackHits(hero, wand, monster, game, AttackType.Ranged).ToArray());

            var emeralds = game._GetAllCards().Where(c => c.card.data.BaseID == "spikedEmerald").ToList();
            Assert.Equal(BoardLocation.Create(1, 2), Assert.Single(emeralds).boardLocation.location);
        }

        [Fact]
        public void HiddenBladeIsEquippedFromTheDrawPileWhenSleepIsApplied()
        {
            // One blade waits in the draw pile and one lies on the board. Only the draw-pile copy
            // reacts to the sleep, by being equipped as a weapon.
            var blade = InPile("hiddenBlade");
            var bladeOnBoard = OnBoard("hiddenBlade", 0, 0);
            var monster = Monster(1, 2);

            // Sleep goes through RunIntercepted because the blade reacts through an interceptor,
            // the HiddenBladeBehavior.Interceptor checked in the save test.
            RunIntercepted(new TrySleepAction(monster.iD.value, 1));

            Assert.Equal(CardArea.HeroGearWeapon, blade.cardArea.Area);
            Assert.Equal(CardArea.Board, bladeOnBoard.cardArea.Area);
        }

        [Fact]
        public void WoodenShieldGainsDefenseOnlyAsTheOnlyEquippedShield()
        {
            var first = InPile("woodenShield");
            var second = InPile("woodenShield");

            // Both shields are equipped in one run. Only the first, alone in the armor slot when
            // it is equipped, gets +2 defense.
            World.Run(game, new RequestEquipCardAction(first.iD.value), new RequestEquipCardAction(second.iD.value));

            Assert.Equal(2, first.defenseValueModifier.modifier);
            Assert.False(second.hasDefenseValueModifier);
        }

        [Fact]
        public void SoaringShieldThrowsTheTopShieldFromAfar()
        {
            Equipped("woodenShield");
            // The buff's first argument is 0. The thrown shield only has a final attack value
            // after RecalculateAttackAndDefenseValues, which is why that call follows the buff's
            // actions.
            game.ReplaceGlobalBuffs(new IBuff[] { new SoaringShieldsBuff(0, hero.iD.value) });

            World.Run(game, Core.Service.CombatService.RecalculateSoaringShields(game).ToArray());
            Core.Service.CombatService.RecalculateAttackAndDefenseValues(game);

            var thrown = game._GetCardsWithCardArea(CardArea.HeroGearWeapon).Single(c => c.card.data.BaseID == "soaringShield");
            Assert.Equal(AttackType.Ranged, thrown.finalAttackValue.attackType);
        }

        [Fact]
        public void GauntletAndHeavyHandPickTheirWeapon()
        {
            // The pile holds, in order of creation, armor, a knife and another armor, while the
            // sword and the rusty sword are already equipped.
            var armor = InPile("bodyArmor");
            var firstWeapon = InPile("knife");
            InPile("bodyArmor");
            var topWeapon = Equipped("sword");
            Equipped("rustySword");

            // The gauntlet equips the knife and leaves the armor created before it in the draw
            // pile.
            World.Run(game, new RequestEquipCardAction(InPile("gauntlet").iD.value));
            Assert.Equal(CardArea.HeroGearWeapon, firstWeapon.cardArea.Area);
            Assert.Equal(CardArea.HeroDrawPile, armor.cardArea.Area);

            // The heavy hand gives +3 attack to the knife and nothing to the sword.
            World.Run(game, new RequestEquipCardAction(InPile("heavyHand").iD.value));
            Assert.Equal(3, firstWeapon.attackValueModifier.modifier);
            Assert.False(topWeapon.hasAttackValueModifier);
        }

        [Fact]
        public void SturdyIceShieldLosesDefenseOnlyAtTurnEndAndIsDroppedAtZero()
        {
            var shield = Equipped("iceShield");
            shield.AddFinalDefenseValue(2);
            var behavior = Behavior<BasicArmorCardBehavior>(shield);

            // Defending for 2 leaves the shield's defense modifier untouched; losses come only
            // from the end-of-turn hook.
            World.Run(game, behavior.OnDefend(2, hero, shield, game));
            Assert.False(shield.hasDefenseValueModifier);

            World.Run(game, behavior.OnEndTurnWhileEquipped(hero, shield, game).ToArray());
            Assert.Equal(CardArea.HeroGearArmor, shield.cardArea.Area);
            // After the first end of turn the final defense is set to 1 by hand. The two
            // end-of-turn runs leave a modifier of -2 in all, and the second also moves the shield
            // out of the armor slot.
            shield.ReplaceFinalDefenseValue(1);
            World.Run(game, behavior.OnEndTurnWhileEquipped(hero, shield, game).ToArray());
            Assert.Equal(-2, shield.defenseValueModifier.modifier);
            Assert.NotEqual(CardArea.HeroGearArmor, shield.cardArea.Area);
        }

        [Fact]
        public void BrewmastersTunicPlacesBarrelsOnlyOnTheEmptyNeighbouringSpots()
        {
            var monster = Monster(1, 2);

            World.Run(game, new RequestEquipCardAction(InPile("brewmastersTunic").iD.value));

            // The spots are sorted by GetSortIndex so their order matches the expected array. The
            // three barrel spots and the monster's (1,2) are the four orthogonal neighbours of
            // (1,1), so the occupied one gets no barrel and the monster stays put.
            var barrels = game._GetCardsWithCardArea(CardArea.Board).Where(c => c.card.data.BaseID == "barrel")
                .Select(c => c.boardLocation.location).OrderBy(l => l.GetSortIndex());
            Assert.Equal(new[] { BoardLocation.Create(0, 1), BoardLocation.Create(1, 0), BoardLocation.Create(2, 1) }, barrels);
            Assert.Equal(BoardLocation.Create(1, 2), monster.boardLocation.location);
        }

        [Fact]
        public void PushInBootsPushOnlyTheNeighbouringMonstersAway()
        {
            // The near monster is pushed from (1,2) to (1,3) against the wall and loses 1 health,
            // from 9 to 8. The monster at (3,3) keeps all 9.
            var near = Monster(1, 2);
            var wall = OnBoard("movingWallUp", 1, 4);
            wall.AddHealth(5, 5);
            wall.hasImmunityToFalling = true;
            var far = Monster(3, 3);

            World.Run(game, new RequestEquipCardAction(InPile("pushInBoots").iD.value));

            Assert.Equal(BoardLocation.Create(1, 3), near.boardLocation.location);
            Assert.Equal(8, near.health.value);
            Assert.Equal(9, far.health.value);
        }
        [Fact]
        public void VandalsCapeHurtsOnlyTheProps()
        {
            // The prop starts with 20 health and ends at 8, a loss of 12, while the monster and
            // the hero keep their health.
            var prop = OnBoard("movingWallUp", 0, 0);
            prop.AddHealth(20, 20);
            var monster = Monster(1, 2);

            World.Run(game, new RequestEquipCardAction(InPile("vandalsCape").iD.value));

            Assert.Equal(8, prop.health.value);
            Assert.Equal(9, monster.health.value);
            Assert.Equal(10, hero.health.value);
        }

        [Fact]
        public void SorcerersGlovesFlipAndPrepareCopiesOfTheNeighbouringSpells()
        {
            // The spell at (0,1) and the one at (3,3) both start face down; only the one at (0,1)
            // is flipped.
            var near = OnBoard("magicMissile", 0, 1);
            near.isCardFlipped = false;
            var far = OnBoard("chainLightning", 3, 3);
            far.isCardFlipped = false;

            World.Run(game, new RequestEquipCardAction(InPile("sorcerersGloves").iD.value));

            Assert.True(near.isCardFlipped);
            Assert.False(far.isCardFlipped);
            // The weapon slot then holds a single card: an ethereal magic missile with the plain
            // card data.
            var prepared = Assert.Single(game._GetCardsWithCardArea(CardArea.HeroGearWeapon));
            Assert.Equal(new CardDataID("magicMissile"), prepared.card.data);
            Assert.True(prepared.isEthereal);
        }

        [Fact]
        public void TaxCollectorsBootsGainFocusOnlyWhenTheExertSucceeds()
        {
            // With Focus 2 the boots get +3 defense. With the hero's defense set to 1, a second
            // pair gets nothing.
            Focus(2);
            var boots = InPile("taxCollectorsBoots");
            World.Run(game, new RequestEquipCardAction(boots.iD.value));
            Assert.Equal(3, boots.defenseValueModifier.modifier);

            hero.ReplaceDefenseValue(1);
            var second = InPile("taxCollectorsBoots");
            World.Run(game, new RequestEquipCardAction(second.iD.value));
            Assert.False(second.hasDefenseValueModifier);
        }

        [Fact]
        public void ThinkersHatCostsHPAndIsDroppedWhenAMonsterAttacksOnlyWhileEquipped()
        {
            var worn = Equipped("thinkersHat");
            var stored = InPile("thinkersHat");

            // Before the enemy attack the hero goes from 10 to 8 health and the worn hat leaves
            // the armor slot. The hat in the draw pile stays there.
            RunIntercepted(new BeforeEnemyAttackPlaceholderAction());

            Assert.Equal(8, hero.health.value);
            Assert.NotEqual(CardArea.HeroGearArmor, worn.cardArea.Area);
            Assert.Equal(CardArea.HeroDrawPile, stored.cardArea.Area);
        }

        [Fact]
        public void IncinerateBurnsEveryCardWithHPButTheHero()
        {
            var monster = Monster(3, 3);
            var prop = OnBoard("movingWallUp", 0, 0);
            prop.AddHealth(5, 5);
            var scroll = OnBoard("incinerate", 4, 4);

            // Each card with health but the hero loses 3: the monster goes from 9 to 6 and the
            // prop from 5 to 2, while the hero keeps 10.
            World.Run(game, Behavior<BasicScrollCardBehavior>(scroll).OnCast(hero, scroll, game).ToArray());

            Assert.Equal(6, monster.health.value);
            Assert.Equal(2, prop.health.value);
            Assert.Equal(10, hero.health.value);
        }

        [Fact]
        public void ShieldSlamEquipsAShieldAndHitsTheMonstersWithTheMostHPWithTheDefense()
        {
            // The pile holds a wooden shield, body armor and a broken shield. The cast equips the
            // broken shield and leaves the wooden one in the pile.
            var left = InPile("woodenShield");
            InPile("bodyArmor");
            var equipped = InPile("brokenShield");
            var strongest = new[] { Monster(3, 3), Monster(0, 4) };
            var weaker = Monster(4, 0);
            weaker.ReplaceHealth(5, 9);
            var scroll = OnBoard("shieldSlam", 4, 4);

            World.Run(game, Behavior<BasicScrollCardBehavior>(scroll).OnCast(hero, scroll, game).ToArray());

            Assert.Equal(CardArea.HeroGearArmor, equipped.cardArea.Area);
            Assert.Equal(CardArea.HeroDrawPile, left.cardArea.Area);
            // The two monsters at a full 9 health both fall to 6. The monster at 5 health is not
            // hit.
            Assert.All(strongest, m => Assert.Equal(6, m.health.value));
            Assert.Equal(5, weaker.health.value);
        }

        [Fact]
        public void PreparationDrawsAnotherScrollOntoItsSpotAndUpgradesIt()
        {
            // An incinerate scroll and a sword wait in the pile. The incinerate scroll is drawn
            // onto (0,0) at quality 2, and the preparation scroll itself goes back to the draw
            // pile.
            var other = InPile("incinerate");
            InPile("sword");
            var scroll = OnBoard("preparation", 0, 0);

            World.Run(game, Behavior<ICardBehavior>(scroll).OnInteraction(hero, scroll, game).ToArray());

            Assert.Equal(CardArea.HeroDrawPile, scroll.cardArea.Area);
            Assert.Equal(BoardLocation.Create(0, 0), other.boardLocation.location);
            Assert.Equal(new CardDataID("incinerate", 2), other.card.data);
        }

        [Fact]
        public void BoosterPackAddsGearOfTheHerosClassAndLeavesTheRunDeck()
        {
            // The floor seed and the room are set before the booster pack is used.
            game.SetFloorSeed(7);
            game.SetRoom(1, 5, false);
            game.SetDungeonRunDeck(new[] { new CardDataID("boosterPack") });
            var scroll = OnBoard("boosterPack", 0, 0);

            World.Run(game, Behavior<ICardBehavior>(scroll).OnInteraction(hero, scroll, game).ToArray());

            // A run deck of only the booster pack ends with three cards, all gear for the knight
            // class. The same three cards are in the draw pile and the pack is destroyed.
            Assert.Equal(3, game.dungeonRunDeck.cards.Length);
            Assert.All(game.dungeonRunDeck.cards, id => Assert.Contains("knight", id.GetHeroClassesForGear()));
            Assert.Equal(3, game._GetCardsWithCardArea(CardArea.HeroDrawPile).Count);
            Assert.True(scroll.isDestroyed);
        }

        [Fact]
        public void MagicMissileTakesItsBuffs()
        {
            var monster = Monster(3, 3);
            var missile = Equipped("magicMissile");
            // Without buffs the missile deals 3, taking the monster from 9 to 6, and the turn
            // stays normal.
            World.Run(game, Cast(missile, 3, 3));
            Assert.Equal(6, monster.health.value);
            Assert.False(game.TurnEntity.isQuickTurn);

            // With a +2 damage buff and the quick-cast buff it deals 5, from 6 to 1, and the turn
            // becomes quick.
            game.ReplaceGlobalBuffs(new IBuff[] { new MagicMissileDamageBuff(2, missile.iD.value), new MagicMissileQuickCastBuff(missile.iD.value) });
            World.Run(game, Cast(missile, 3, 3));
            Assert.Equal(1, monster.health.value);
            Assert.True(game.TurnEntity.isQuickTurn);
        }

        [Fact]
        public void ChainLightningRunsFromTheHeroWithoutHurtingThem()
        {
            BoardSpots();
            var near = Monster(1, 2);
            var chained = Monster(1, 3);
            var apart = Monster(3, 3);

            // Cast at (1,1). The monsters at (1,2) and (1,3) each lose 3, the one at (3,3) loses
            // nothing and the hero keeps 10.
            World.Run(game, Cast(Equipped("chainLightning"), 1, 1));

            Assert.Equal(new[] { 10, 6, 6, 9 }, new[] { hero.health.value, near.health.value, chained.health.value, apart.health.value });
        }

        [Fact]
        public void LightningStrikeNeedsAnEmptySpotAndStrikesFromItsRod()
        {
            BoardSpots();
            var monster = Monster(0, 3);
            var spell = Equipped("lightningStrike");
            var behavior = Behavior<BasicSpellCardBehavior>(spell);
            // A spot holding a monster is not a valid target, while the empty (0,4) is.
            Assert.False(behavior.IsValidTarget(hero, spell, monster, BoardLocation.Create(0, 3), game));
            Assert.True(behavior.IsValidTarget(hero, spell, null, BoardLocation.Create(0, 4), game));

            World.Run(game, Cast(spell, 0, 4));

            // The rod is the only card at (0,4), and the monster beside it at (0,3) goes from 9 to
            // 6.
            var rod = Assert.Single(game._GetCardsWithBoardLocation(BoardLocation.Create(0, 4)));
            Assert.Equal("lightningRod", rod.card.data.BaseID);
            Assert.Equal(6, monster.health.value);
        }

        [Fact]
        public void RingOfFireFlipsAndBurnsOnlyTheCardsAroundTheScroll()
        {
            var near = Monster(3, 3);
            near.isCardFlipped = false;
            var apart = Monster(2, 4);
            var scroll = OnBoard("ringOfFire", 2, 2);

            // The scroll at (2,2) flips and burns its diagonal neighbour at (3,3), from 9 to 3.
            // The monster at (2,4), two columns away, and the hero keep their health.
            World.Run(game, Behavior<BasicScrollCardBehavior>(scroll).OnCast(hero, scroll, game).ToArray());

            Assert.True(near.isCardFlipped);
            Assert.Equal(new[] { 10, 3, 9 }, new[] { hero.health.value, near.health.value, apart.health.value });
        }

        [Fact]
        public void OwlVisionFlipsTheScrollsWhenPreparedAndCastsTheTargetFromAfar()
        {
            var monster = Monster(3, 3);
            var scroll = OnBoard("incinerate", 4, 4);
            scroll.isCardFlipped = false;
            var spell = InPile("owlVision");

            // Equipping the spell flips the face-down scroll at (4,4).
            World.Run(game, new RequestEquipCardAction(spell.iD.value));
            Assert.True(scroll.isCardFlipped);

            // Casting it on the scroll's spot burns the monster from 9 to 6, sends the scroll to
            // the draw pile and makes the turn quick.
            World.Run(game, Cast(spell, 4, 4));
            Assert.Equal(6, monster.health.value);
            Assert.Equal(CardArea.HeroDrawPile, scroll.cardArea.Area);
            Assert.True(game.TurnEntity.isQuickTurn);
        }

        [Fact]
        public void MeticulousStudyDrawsOntoAnEmptyOriginAndExertsForAnotherUse()
        {
            Focus(3);
            var drawn = InPile("sword");
            var spell = Equipped("meticulousStudy");
            // The hero's previous spot (0,1) is empty, so the first cast draws the sword onto it
            // and raises the sticky offset to 1.
            hero.AddPreviousBoardLocation(BoardLocation.Create(0, 1));

            World.Run(game, Cast(spell, 1, 1));
            Assert.Equal(BoardLocation.Create(0, 1), drawn.boardLocation.location);
            Assert.Equal(1, spell.stickyOffset.offset);

            var left = InPile("sword");
            // With the hero's defense at 1 the second cast leaves the sword in the pile, and the
            // offset stays at 1.
            hero.ReplaceDefenseValue(1);
            World.Run(game, Cast(spell, 1, 1));
            Assert.Equal(CardArea.HeroDrawPile, left.cardArea.Area);
            Assert.Equal(1, spell.stickyOffset.offset);
        }

        [Fact]
        public void RingOfHealthHealsWhenLeavingTheRoomOnlyWhileEquipped()
        {
            hero.ReplaceHealth(5, 10);
            var worn = InPile("ringOfHealth");
            World.Run(game, new RequestEquipCardAction(worn.iD.value));
            var lying = OnBoard("ringOfHealth", 0, 0);

            // The exit-room hook runs once for the equipped ring and once for the ring on the
            // board. Together the two raise the hero from 5 to 7 health.
            foreach (var ring in new[] { worn, lying })
                World.Run(game, Behavior<ICardBehavior>(ring).OnExitRoomWhileOnBoardOrTrinket(hero, ring, game).ToArray());

            Assert.Equal(7, hero.health.value);
        }
        [Fact]
        public void TheInterceptorsOfHatAndBladeComeBackWithASavedRun()
        {
            // The save system writes under OS.UserDataDir, so each run gets a fresh folder under
            // the temp path, with the "s0" folder created ahead.
            Godot.OS.UserDataDir = Path.Combine(Path.GetTempPath(), "cardstuff-tests-" + Guid.NewGuid());
            Directory.CreateDirectory(Path.Combine(Godot.OS.UserDataDir, "s0"));
            var hat = Equipped("thinkersHat");
            var blade = InPile("hiddenBlade");
            var run = new DungeonRunState("mage", 1, 2, 0, null, new DungeonRunStatsV1(), 0, 1, 20, 30,
                new[] { hat.card.data, blade.card.data }, new CardDataID[0], "paltryTower", 3, RunAccessibilityOptions.Default, null);

            // The marshalled game is saved with the run, and loaded back into a new game context
            // whose ID creator is set up first.
            SaveSystem.SaveDungeonRun(run, IngameSaveSystem.MarshalIngameState(game));
            var restored = new Contexts().game;
            ContextIDCreator<GameEntity, GameContext>.Setup(restored);
            IngameSaveSystem.UnmarshalIngameState(SaveSystem.LoadDungeonRun().Item2, restored, true);

            // ToDictionary keys on the base ID, so each of the two cards must come back with
            // exactly one interceptor. Each restored interceptor's cardID must equal the ID its
            // card had before saving.
            var interceptors = restored.GetEntities().Where(e => e.hasActionInterceptorSource)
                .ToDictionary(e => e.card.data.BaseID, e => Assert.Single(e.actionInterceptorSource.Interceptors));
            Assert.Equal(hat.iD.value, Assert.IsType<ThinkersHatActionInterceptor>(interceptors["thinkersHat"]).cardID);
            Assert.Equal(blade.iD.value, Assert.IsType<HiddenBladeBehavior.Interceptor>(interceptors["hiddenBlade"]).cardID);
        }
    }
}
