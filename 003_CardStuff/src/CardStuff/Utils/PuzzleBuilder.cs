/*
 * Lays out fixed 5x5 puzzle rooms on a GameContext board for six string target IDs, and supplies
 * the localized wall texts those rooms display. Build reads TargetID and Index from a
 * PuzzleGameState and hands the index to one builder per target. Each builder creates its cards
 * one by one through four small helpers that wrap CardUtils. Walls that carry text get only a key;
 * GetInscription later turns that key into text for a language code through four static
 * dictionaries, falling back to English. NumPuzzles, NumMonsters and ShowMonsterDeck are
 * hard-coded per-target tables whose values line up with what the builders create.
 */
using Base.Board;
using Base.Card;
using Base.Utils;
using Core;
using Core.Card;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CardStuff.Utils {
  /// <summary>
  /// Every member is static and keyed by plain string target IDs. The same six IDs appear in
  /// NumPuzzles, NumMonsters and Build, so adding a target means adding a case to each of those and
  /// writing a builder for it.
  /// </summary>
  public static class PuzzleBuilder {
    /// <summary>
    /// Returns how many layouts a target has, which equals the number of index values its builder
    /// handles: 5 for tutorialKnightA (indices 0 to 4) and 3 for the other five (0 to 2). Any other
    /// ID, including null, reaches the discard and yields 0 instead of throwing.
    /// </summary>
    public static int NumPuzzles(String targetID) =>
      targetID switch {
        "tutorialRogueA" => 3,
        "tutorialRogueB" => 3,
        "tutorialKnightA" => 5,
        "tutorialMageA" => 3,
        "fortOfChange" => 3,
        "tutorialMageB" => 3,
        _ => 0
      };

    /// <summary>
    /// Only tutorialRogueB reports true; every other ID, known or unknown, gets false.
    /// </summary>
    public static Boolean ShowMonsterDeck(String targetID) =>
      targetID switch {
        "tutorialRogueB" => true,
        _ => false,
      };

    /// <summary>
    /// Each non-zero entry equals the number of cards with the IDs skelegnon, skeleton, sentry,
    /// orc, armoredOrc or archer that the matching builder places at that index. For example,
    /// fortOfChange index 2 places two skeleton cards and one orc and returns 3. tutorialKnightA
    /// index 0 returns 0 because its layout places none of those cards. Unknown targets and
    /// out-of-range indices also give 0.
    /// </summary>
    public static int NumMonsters(
      PuzzleGameState tgs,
      int forceIndex = -1
    ) {
      // A non-negative forceIndex lets a caller ask about a layout other than the current one. The
      // default -1, or any other negative value, falls back to tgs.Index. A forceIndex of 0 is
      // honored, so 0 cannot be used to mean "current layout".
      int index = forceIndex >= 0 ? forceIndex : tgs.Index;

      // The outer switch picks the target and the inner switch picks the index. For example,
      // "tutorialMageA" with index 1 returns 3, while index 5 falls to the inner discard for every
      // target and returns 0. TargetID is read on every call, so a null tgs throws
      // NullReferenceException even when forceIndex is supplied.
      return tgs.TargetID switch {
        "tutorialRogueA" => index switch {
          0 => 3,
          1 => 2,
          2 => 2,
          _ => 0
        },
        "tutorialRogueB" => index switch {
          0 => 3,
          1 => 2,
          2 => 2,
          _ => 0
        },
        "tutorialMageA" => index switch {
          0 => 3,
          1 => 3,
          2 => 2,
          _ => 0
        },
        "tutorialKnightA" => index switch {
          0 => 0,
          1 => 1,
          2 => 2,
          3 => 4,
          4 => 4,
          _ => 0
        },
        "fortOfChange" => index switch {
          0 => 2,
          1 => 2,
          2 => 3,
          _ => 0
        },
        "tutorialMageB" => index switch {
          0 => 3,
          1 => 3,
          2 => 2,
          _ => 0
        },
        _ => 0,
      };
    }

    /// <summary>
    /// Selects a table by exact, case-sensitive match: "de", "en", "zh" and "ja" pick the DE, EN,
    /// CN and JP dictionaries, so "EN" or "zh-CN" match nothing. Inside a supported language, the
    /// dictionary indexer throws KeyNotFoundException for an unknown id and ArgumentNullException
    /// for a null id rather than returning null.
    /// </summary>
    static String GetBaseInscription(String id, String lang) {
      if (lang == "de") return inscribedWallsDE[id];
      if (lang == "en") return inscribedWallsEN[id];
      if (lang == "zh") return inscribedWallsCN[id];
      if (lang == "ja") return inscribedWallsJP[id];

      // null here means only an unsupported or null language code. GetInscription relies on that
      // null to decide whether to fall back.
      return null;
    }

    /// <summary>
    /// Resolves an inscription key to display text. With a supported language, the text comes
    /// straight from that language's table. With any other code, forceLang true yields "" and
    /// forceLang false yields the English text. For example, ("door", "fr", false) returns the
    /// English door text and ("door", "fr", true) returns "". An id missing from the tables still
    /// throws, because every lookup uses the indexer.
    /// </summary>
    public static String GetInscription(
      String id,
      String lang,
      Boolean forceLang
    ) {
      var result = GetBaseInscription(id, lang);
      // The unbraced else binds to the inner if, so both the empty result and the English fallback
      // happen only when the first lookup gave null.
      if (result == null)
        if (forceLang)
          return "";
        else
          return GetBaseInscription(id, "en") ?? "";
      return result;
    }

    /// <summary>
    /// Creates every card of the layout chosen by tgs.TargetID and tgs.Index in a single pass. This
    /// method clears nothing on the board itself. The index is passed through unchecked, and each
    /// builder decides what an out-of-range value does.
    /// </summary>
    public static void Build(PuzzleGameState tgs, GameContext context) {
      switch (tgs.TargetID) {
        case "tutorialRogueB":
          BuildRogueB(tgs.Index, context);
          break;
        case "tutorialMageB":
          BuildMageB(tgs.Index, context);
          break;
        case "tutorialMageA":
          BuildMageA(tgs.Index, context);
          break;
        case "tutorialRogueA":
          BuildRogueA(tgs.Index, context);
          break;
        case "tutorialKnightA":
          BuildKnightA(tgs.Index, context);
          break;
        case "fortOfChange":
          BuildFortOfChange(tgs.Index, context);
          break;
        // An unknown TargetID throws here, whereas NumPuzzles, NumMonsters and ShowMonsterDeck
        // return 0 or false for the same ID. Out-of-range indices behave differently per builder:
        // the RogueB, MageB, MageA and RogueA builders then place nothing and return normally,
        // while the KnightA and FortOfChange builders throw.
        default:
          throw new Exception("Unknown target ID " + tgs.TargetID);
      }
    }

    /// <summary>
    /// Creates a card from its ID at board location (x, y). Every CardDataID built in this class
    /// uses the same extra arguments, 0 and null, so no layout varies them.
    /// </summary>
    static void Place(GameContext context, String cardID, int x, int y) =>
      CardUtils.CreateCardOnBoard(context, new CardDataID(cardID, 0, null), BoardLocation.Create(x, y));

    /// <summary>
    /// Inscribed walls are ordinary "wall" cards that also receive a text key. The created card is
    /// cast to IInscriptionEntity, so a card that did not implement it would cause
    /// InvalidCastException after CreateCardOnBoard had already run. The stored value is the key,
    /// such as "poison", not translated text. Every key passed here exists in all four tables, so
    /// GetInscription can resolve it for each supported language.
    /// </summary>
    static void Inscribe(GameContext context, String inscription, int x, int y) =>
      ((IInscriptionEntity) CardUtils.CreateCardOnBoard(context, new CardDataID("wall", 0, null), BoardLocation.Create(x, y)))
        .AddInscription(inscription);

    /// <summary>
    /// Overrides health right after creation. For example, each skeleton in RogueA layout 0 gets 8
    /// out of a maximum of 12. The cast to IHealthEntity requires the created card to implement it;
    /// otherwise InvalidCastException is thrown.
    /// </summary>
    static void PlaceWithHealth(GameContext context, String cardID, int x, int y, int health, int maxHealth) =>
      ((IHealthEntity) CardUtils.CreateCardOnBoard(context, new CardDataID(cardID, 0, null), BoardLocation.Create(x, y)))
        .ReplaceHealth(health, maxHealth);

    /// <summary>
    /// Places the hero card for the given class ID. The two 1 arguments are passed unchanged to
    /// CardUtils.CreateHero for every layout, and each layout in this class calls this helper
    /// exactly once.
    /// </summary>
    static void Hero(GameContext context, String heroID, int x, int y) =>
      CardUtils.CreateHero(context, 1, 1, heroID, BoardLocation.Create(x, y));

    /// <summary>
    /// Layouts for tutorialRogueB. As in every builder here, x and y stay between 0 and 4, and each
    /// layout places one hero and one door card.
    /// </summary>
    static void BuildRogueB(int index, GameContext context) {
      // Each index block ends with return, so only one block runs. An index outside 0 to 2 matches
      // no block and leaves the board untouched. This layout's three skelegnon cards give
      // NumMonsters its 3.
      if (index == 0) {
        Inscribe(context, "scrollPosition", 0, 1);
        Place(context, "wall", 2, 1);
        Inscribe(context, "poison", 3, 2);
        Place(context, "wall", 3, 3);
        Place(context, "simpleIllusoryWall", 1, 0);
        Place(context, "simpleIllusoryWall", 2, 0);
        Place(context, "simpleIllusoryWall", 3, 0);
        Place(context, "lockedDoor", 1, 1);
        Place(context, "oldWhip", 0, 0);
        Place(context, "poisonedDagger", 4, 0);
        Place(context, "poisonCloud", 1, 2);
        Place(context, "skelegnon", 0, 4);
        Place(context, "skelegnon", 2, 3);
        Place(context, "skelegnon", 4, 4);
        Hero(context, "rogue", 3, 1);
        return;
      }
      // The two sentry cards are the only cards counted by NumMonsters for this index, which gives
      // 2. The barrel, bow and potion cards are not counted.
      if (index == 1) {
        Inscribe(context, "powderKegBow", 0, 0);
        Inscribe(context, "auras", 1, 4);
        Inscribe(context, "bows", 3, 1);
        Place(context, "wall", 3, 3);
        Place(context, "wall", 3, 2);
        Place(context, "oBarrel", 4, 0);
        Place(context, "pillar", 0, 3);
        Place(context, "lockedDoor", 3, 4);
        Place(context, "powderKegBow", 1, 2);
        Place(context, "bow", 4, 1);
        Place(context, "potionOfFire", 2, 4);
        Place(context, "orionsBlessing", 0, 4);
        Place(context, "sentry", 0, 1);
        Place(context, "sentry", 2, 1);
        Hero(context, "rogue", 4, 4);
        return;
      }
      // The last block has no return; falling out of the method has the same effect. The sentry
      // and orc make up the 2 that NumMonsters reports.
      if (index == 2) {
        Inscribe(context, "pushedOff", 0, 1);
        Inscribe(context, "push", 1, 1);
        Inscribe(context, "monsterPushOff", 0, 3);
        Place(context, "wall", 1, 2);
        Place(context, "wall", 3, 2);
        Place(context, "wall", 4, 2);
        Inscribe(context, "orderAndPosition", 0, 4);
        Place(context, "pillar", 2, 2);
        Place(context, "lockedDoor", 4, 4);
        Place(context, "pushingDagger", 0, 2);
        Place(context, "pushingDagger", 2, 0);
        Place(context, "shuriken", 3, 4);
        Place(context, "improvisedTrap", 3, 3);
        Place(context, "sentry", 3, 1);
        Place(context, "orc", 2, 3);
        Hero(context, "rogue", 4, 0);
      }
    }

    /// <summary>
    /// Layouts for tutorialMageB, indices 0 to 2, with the same early-return structure as
    /// BuildRogueB, so an unknown index places nothing.
    /// </summary>
    static void BuildMageB(int index, GameContext context) {
      // The three sentry cards give NumMonsters its 3. The many potion, staff and spell cards
      // placed alongside them are not part of that count.
      if (index == 0) {
        Inscribe(context, "potions1", 1, 0);
        Place(context, "wall", 1, 1);
        Inscribe(context, "potions2", 1, 2);
        Place(context, "wall", 1, 3);
        Place(context, "wall", 3, 1);
        Place(context, "wall", 3, 3);
        Place(context, "lockedDoor", 3, 0);
        Place(context, "pillar", 2, 4);
        Place(context, "pillar", 3, 2);
        Place(context, "potionOfFire", 0, 1);
        Place(context, "potionOfFire", 2, 1);
        Place(context, "potionOfPoison", 0, 3);
        Place(context, "potionOfPoison", 2, 3);
        Place(context, "potionOfPoison", 3, 4);
        Place(context, "potionOfSleep", 4, 3);
        Place(context, "imbuedStaff", 4, 1);
        Place(context, "magicMissile", 2, 2);
        Place(context, "lightningStrike", 1, 4);
        Place(context, "sentry", 0, 0);
        Place(context, "sentry", 0, 4);
        Place(context, "sentry", 4, 0);
        Hero(context, "mage", 2, 0);
        return;
      }
      // The orc, armoredOrc and skelegnon cards give the 3 that NumMonsters returns for index 1.
      if (index == 1) {
        Place(context, "wall", 0, 2);
        Place(context, "wall", 2, 0);
        Inscribe(context, "selfHurtSpells", 2, 1);
        Place(context, "wall", 2, 2);
        Inscribe(context, "lingeringFlames1", 2, 3);
        Place(context, "wall", 3, 0);
        Place(context, "wall", 4, 2);
        Place(context, "lockedDoor", 1, 0);
        Place(context, "flameWall", 3, 1);
        Place(context, "fireColumn", 4, 3);
        Place(context, "flameWand", 4, 4);
        Place(context, "orc", 3, 3);
        Place(context, "armoredOrc", 0, 4);
        Place(context, "skelegnon", 1, 2);
        Hero(context, "mage", 4, 0);
        return;
      }
      // Only the two sentry cards count toward NumMonsters' 2. movingWallRight, simpleIllusoryWall
      // and shrineRevelation are created with plain Place like any other card ID, with no special
      // setup here.
      if (index == 2) {
        Place(context, "wall", 1, 1);
        Place(context, "wall", 2, 1);
        Place(context, "wall", 3, 1);
        Place(context, "wall", 3, 2);
        Inscribe(context, "teleport1", 3, 3);
        Place(context, "wall", 2, 3);
        Place(context, "wall", 1, 3);
        Place(context, "wall", 1, 4);
        Place(context, "wall", 4, 4);
        Place(context, "movingWallRight", 2, 4);
        Place(context, "pillar", 1, 0);
        Place(context, "pillar", 3, 0);
        Place(context, "simpleIllusoryWall", 0, 2);
        Place(context, "simpleIllusoryWall", 1, 2);
        Place(context, "shrineRevelation", 0, 3);
        Place(context, "lockedDoor", 0, 1);
        Place(context, "exertStaff", 4, 2);
        Place(context, "strangeRobe", 4, 3);
        Place(context, "vandalsCape", 3, 4);
        Place(context, "blinkWand", 2, 2);
        Place(context, "sentry", 0, 0);
        Place(context, "sentry", 2, 0);
        Hero(context, "mage", 4, 0);
      }
    }

    /// <summary>
    /// Layouts for tutorialMageA, indices 0 to 2. An unknown index places nothing, as in the other
    /// three-layout builders except FortOfChange.
    /// </summary>
    static void BuildMageA(int index, GameContext context) {
      // The three skelegnon cards match NumMonsters' 3 for index 0. The inscription keys spells1,
      // spells2 and spells3 are placed on three separate walls.
      if (index == 0) {
        Place(context, "wall", 4, 0);
        Place(context, "wall", 3, 2);
        Inscribe(context, "spells2", 3, 0);
        Place(context, "wall", 2, 2);
        Inscribe(context, "spells1", 2, 0);
        Place(context, "wall", 1, 2);
        Place(context, "wall", 0, 1);
        Place(context, "wall", 0, 0);
        Inscribe(context, "spells3", 3, 4);
        Place(context, "iBarrel", 4, 1);
        Place(context, "magicMissile", 2, 1);
        Place(context, "owlVision", 4, 2);
        Place(context, "ringOfFire", 1, 3);
        Place(context, "lockedDoor", 0, 2);
        Place(context, "skelegnon", 2, 4);
        Place(context, "skelegnon", 2, 3);
        Place(context, "skelegnon", 0, 3);
        Hero(context, "mage", 1, 0);
        return;
      }
      // Two skelegnon cards plus one sentry give the 3 that NumMonsters reports for index 1.
      if (index == 1) {
        Place(context, "wall", 0, 4);
        Place(context, "wall", 1, 2);
        Inscribe(context, "focus2", 0, 0);
        Place(context, "wall", 1, 4);
        Place(context, "wall", 2, 2);
        Place(context, "wall", 3, 1);
        Inscribe(context, "focus1", 4, 1);
        Inscribe(context, "exert", 4, 2);
        Place(context, "attunedRobe", 3, 0);
        Place(context, "apprenticeRobe", 4, 3);
        Place(context, "magicMissile", 2, 0);
        Place(context, "magicMissile", 1, 1);
        Place(context, "imbuedStaff", 0, 1);
        Place(context, "exertStaff", 2, 3);
        Place(context, "lockedDoor", 4, 4);
        Place(context, "skelegnon", 1, 0);
        Place(context, "skelegnon", 1, 3);
        Place(context, "sentry", 3, 4);
        Hero(context, "mage", 4, 0);
        return;
      }
      // One sentry and one skelegnon give 2. The barrel and oBarrel cards are not counted.
      if (index == 2) {
        Inscribe(context, "lightning1", 0, 4);
        Inscribe(context, "spellsTargetingHero", 1, 1);
        Place(context, "wall", 2, 1);
        Place(context, "wall", 3, 1);
        Place(context, "wall", 3, 0);
        Place(context, "lockedDoor", 4, 0);
        Place(context, "barrel", 0, 1);
        Place(context, "barrel", 4, 1);
        Place(context, "barrel", 3, 3);
        Place(context, "barrel", 2, 4);
        Place(context, "oBarrel", 2, 2);
        Place(context, "oBarrel", 3, 2);
        Place(context, "simpleIllusoryWall", 4, 3);
        Place(context, "chainLightning", 3, 4);
        Place(context, "chainLightning", 1, 0);
        Place(context, "sentry", 2, 3);
        Place(context, "skelegnon", 4, 2);
        Hero(context, "mage", 2, 0);
      }
    }

    /// <summary>
    /// Layouts for tutorialRogueA. This is the only builder that uses PlaceWithHealth, setting
    /// starting health explicitly for some cards.
    /// </summary>
    static void BuildRogueA(int index, GameContext context) {
      // The three skeleton cards start at 8 of 12 health and give NumMonsters' 3. In this layout
      // the hero is created before any other card.
      if (index == 0) {
        Hero(context, "rogue", 4, 2);
        Place(context, "shuriken", 4, 3);
        Place(context, "shuriken", 3, 2);
        Place(context, "shuriken", 2, 0);
        Place(context, "shuriken", 3, 0);
        Place(context, "shuriken", 4, 0);
        Place(context, "shuriken", 0, 1);
        PlaceWithHealth(context, "skeleton", 2, 2, 8, 12);
        PlaceWithHealth(context, "skeleton", 2, 1, 8, 12);
        PlaceWithHealth(context, "skeleton", 0, 2, 8, 12);
        Inscribe(context, "shuriken", 4, 1);
        Inscribe(context, "reposition", 3, 1);
        Place(context, "wall", 3, 3);
        Place(context, "wall", 4, 4);
        Place(context, "wall", 1, 0);
        Place(context, "barrel", 2, 4);
        Inscribe(context, "unarmed", 1, 4);
        Place(context, "lockedDoor", 0, 4);
        return;
      }
      // The single skeleton starts at 6 of 12 health. Together with the archer, it makes the 2
      // reported for index 1.
      if (index == 1) {
        Hero(context, "rogue", 4, 0);
        Inscribe(context, "sleeping", 4, 2);
        Inscribe(context, "whipSleep", 3, 0);
        Place(context, "wall", 2, 2);
        Place(context, "wall", 4, 3);
        Place(context, "wall", 2, 3);
        Place(context, "wall", 1, 3);
        Place(context, "wall", 0, 3);
        Place(context, "wall", 1, 0);
        Place(context, "barrel", 0, 1);
        Place(context, "barrel", 3, 4);
        PlaceWithHealth(context, "skeleton", 2, 1, 6, 12);
        Place(context, "archer", 3, 3);
        Place(context, "oldWhip", 4, 1);
        Place(context, "shuriken", 1, 1);
        Place(context, "rapier", 0, 0);
        Place(context, "lockedDoor", 0, 4);
        return;
      }
      // The skelegnon at 6 of 6 and the orc at 15 of 15 have health equal to maximum, so
      // PlaceWithHealth sets both values explicitly. Those two cards give NumMonsters' 2.
      if (index == 2) {
        Place(context, "wall", 0, 0);
        Place(context, "wall", 1, 0);
        Place(context, "wall", 3, 0);
        Place(context, "wall", 4, 0);
        Hero(context, "rogue", 2, 0);
        Place(context, "oldWhip", 2, 1);
        Place(context, "barrel", 0, 1);
        Inscribe(context, "whipEscape", 0, 2);
        Inscribe(context, "rogueDetour", 3, 1);
        Place(context, "wall", 0, 3);
        Place(context, "wall", 1, 3);
        Place(context, "wall", 2, 3);
        PlaceWithHealth(context, "skelegnon", 2, 2, 6, 6);
        PlaceWithHealth(context, "orc", 1, 2, 15, 15);
        Place(context, "makeshiftDagger", 3, 2);
        Place(context, "makeshiftDagger", 4, 2);
        Place(context, "rapier", 3, 3);
        Place(context, "brokenShield", 4, 3);
        Place(context, "barrel", 3, 4);
        Place(context, "lockedDoor", 2, 4);
      }
    }

    /// <summary>
    /// Layouts for tutorialKnightA, indices 0 to 4, matching NumPuzzles' 5. Unlike the rogue and
    /// mage builders, an index with no block reaches the throw at the end.
    /// </summary>
    static void BuildKnightA(int index, GameContext context) {
      // This layout uses unlockedDoor instead of lockedDoor and places none of the counted
      // creature cards, which is why NumMonsters returns 0 for index 0.
      if (index == 0) {
        Hero(context, "knight", 2, 2);
        Place(context, "wall", 0, 2);
        Place(context, "wall", 0, 3);
        Place(context, "wall", 0, 4);
        Inscribe(context, "door", 1, 1);
        Inscribe(context, "hero", 1, 2);
        Place(context, "wall", 1, 3);
        Place(context, "wall", 1, 4);
        Place(context, "wall", 2, 1);
        Place(context, "wall", 3, 1);
        Inscribe(context, "interact1", 3, 2);
        Inscribe(context, "interact2", 3, 3);
        Place(context, "simpleIllusoryWall", 3, 4);
        Place(context, "simpleIllusoryWall", 4, 1);
        Place(context, "simpleIllusoryWall", 1, 0);
        Place(context, "unlockedDoor", 0, 1);
        return;
      }
      // The single skelegnon gives the 1 that NumMonsters reports for index 1.
      if (index == 1) {
        Hero(context, "knight", 0, 0);
        Place(context, "oldKnife", 2, 0);
        Place(context, "wall", 0, 1);
        Inscribe(context, "weapons", 1, 1);
        Inscribe(context, "attack", 2, 1);
        Place(context, "wall", 0, 3);
        Inscribe(context, "armor", 1, 3);
        Place(context, "wall", 2, 3);
        Place(context, "wall", 1, 4);
        Place(context, "wall", 0, 4);
        Place(context, "wall", 4, 4);
        Inscribe(context, "strong", 4, 3);
        Place(context, "wall", 4, 2);
        Place(context, "wall", 4, 1);
        Place(context, "wall", 4, 0);
        Place(context, "barrel", 3, 1);
        Place(context, "barrel", 2, 2);
        Place(context, "skelegnon", 3, 4);
        Place(context, "brokenShield", 0, 2);
        Place(context, "lockedDoor", 2, 4);
        return;
      }
      // The skelegnon and sentry give NumMonsters' 2 for index 2.
      if (index == 2) {
        Place(context, "oldKnife", 0, 3);
        Inscribe(context, "equipMultiple", 1, 1);
        Inscribe(context, "order", 1, 2);
        Place(context, "wall", 1, 3);
        Place(context, "wall", 1, 4);
        Place(context, "wall", 0, 4);
        Place(context, "barrel", 0, 1);
        Place(context, "barrel", 4, 1);
        Place(context, "barrel", 4, 2);
        Place(context, "barrel", 3, 4);
        Inscribe(context, "equipLast", 2, 1);
        Inscribe(context, "limitedAttacks", 3, 1);
        Place(context, "wall", 3, 3);
        // The key is chosen when the layout is built, from Invariants.IsMobile():
        // "rightclickMobile" on mobile and "rightclickDesktop" otherwise. Both keys exist in every
        // language table.
        Inscribe(context, Invariants.IsMobile() ? "rightclickMobile" : "rightclickDesktop", 2, 3);
        Hero(context, "knight", 0, 2);
        Place(context, "rustySword", 0, 0);
        Place(context, "hammer", 2, 2);
        Place(context, "brokenShield", 3, 2);
        Place(context, "skelegnon", 3, 0);
        Place(context, "sentry", 4, 4);
        Place(context, "lockedDoor", 2, 4);
        return;
      }
      // The four skelegnon cards give NumMonsters' 4 for index 3. The four rustySword cards are
      // not counted.
      if (index == 3) {
        Hero(context, "knight", 4, 1);
        Place(context, "skelegnon", 2, 1);
        Place(context, "skelegnon", 3, 2);
        Place(context, "skelegnon", 2, 3);
        Place(context, "skelegnon", 4, 4);
        Place(context, "rustySword", 3, 1);
        Place(context, "rustySword", 1, 1);
        Place(context, "rustySword", 3, 4);
        Place(context, "rustySword", 0, 3);
        Place(context, "wall", 4, 0);
        Place(context, "wall", 4, 2);
        Inscribe(context, "reposition", 1, 0);
        Inscribe(context, "monsterInteract", 0, 1);
        Place(context, "wall", 1, 2);
        Inscribe(context, "planDefeat", 1, 4);
        Place(context, "wall", 4, 3);
        Place(context, "wall", 0, 2);
        Place(context, "lockedDoor", 0, 4);
        return;
      }
      // Again four skelegnon cards, matching the 4 reported for index 4.
      if (index == 4) {
        Hero(context, "knight", 2, 0);
        Inscribe(context, "flippedMonsters", 2, 1);
        Place(context, "wall", 2, 2);
        Place(context, "wall", 4, 1);
        Place(context, "wall", 4, 0);
        Place(context, "wall", 0, 0);
        Inscribe(context, "defeatOrder", 2, 3);
        Place(context, "rustySword", 1, 2);
        Place(context, "rustySword", 3, 2);
        Place(context, "skelegnon", 0, 2);
        Place(context, "skelegnon", 0, 3);
        Place(context, "skelegnon", 0, 4);
        Place(context, "skelegnon", 4, 2);
        Place(context, "rustySword", 3, 4);
        Place(context, "wall", 4, 3);
        Place(context, "wall", 4, 4);
        Place(context, "rustySword", 1, 4);
        Place(context, "lockedDoor", 2, 4);
        return;
      }
      // Reached only for an index outside 0 to 4, because each block above returns.
      throw new Exception("Unknown puzzle index");
    }

    /// <summary>
    /// Layouts for fortOfChange, indices 0 to 2. Like BuildKnightA, it throws at the end for any
    /// other index instead of placing nothing.
    /// </summary>
    static void BuildFortOfChange(int index, GameContext context) {
      // The orc and skelegnon give NumMonsters' 2 for index 0.
      if (index == 0) {
        Hero(context, "knight", 4, 2);
        Place(context, "oldKnife", 3, 2);
        Place(context, "orc", 3, 4);
        Place(context, "skelegnon", 2, 2);
        Place(context, "rustySword", 3, 1);
        Place(context, "sword", 0, 4);
        Place(context, "wornBreastplate", 3, 0);
        Place(context, "barrel", 2, 0);
        Place(context, "barrel", 1, 0);
        Place(context, "brokenShield", 0, 1);
        Place(context, "wall", 0, 3);
        Place(context, "wall", 1, 3);
        Inscribe(context, "monsterChase", 2, 3);
        Place(context, "wall", 1, 1);
        Place(context, "wall", 2, 1);
        Inscribe(context, "chooseTarget", 4, 0);
        Place(context, "wall", 4, 1);
        Place(context, "wall", 4, 3);
        Place(context, "lockedDoor", 4, 4);
        return;
      }
      // The orc and skeleton give 2. The three incinerate cards are not counted.
      if (index == 1) {
        Hero(context, "knight", 4, 2);
        Place(context, "oldKnife", 4, 0);
        Place(context, "orc", 3, 3);
        Place(context, "skeleton", 1, 1);
        Place(context, "barrel", 3, 0);
        Place(context, "incinerate", 1, 4);
        Place(context, "incinerate", 1, 3);
        Place(context, "incinerate", 0, 3);
        Place(context, "wornBreastplate", 4, 1);
        Place(context, "wall", 0, 2);
        Place(context, "wall", 1, 2);
        Place(context, "wall", 2, 2);
        Place(context, "wall", 2, 0);
        Inscribe(context, "lure", 4, 3);
        Place(context, "wall", 4, 4);
        Inscribe(context, "scrolls", 2, 3);
        Place(context, "wall", 1, 0);
        Place(context, "wall", 0, 0);
        Place(context, "lockedDoor", 0, 1);
        return;
      }
      // Two skeleton cards and one orc give the 3 reported for index 2.
      if (index == 2) {
        Hero(context, "knight", 4, 1);
        Place(context, "sword", 4, 0);
        Place(context, "wornBreastplate", 1, 0);
        Place(context, "wall", 0, 0);
        Place(context, "wall", 2, 0);
        Inscribe(context, "trapped", 4, 2);
        Place(context, "wall", 4, 3);
        Place(context, "wall", 2, 3);
        Place(context, "wall", 0, 3);
        Place(context, "barrel", 2, 4);
        Place(context, "skeleton", 1, 1);
        Place(context, "orc", 3, 2);
        Place(context, "skeleton", 1, 4);
        Place(context, "brokenShield", 0, 1);
        Place(context, "incinerate", 4, 4);
        Place(context, "sword", 3, 4);
        Place(context, "hammer", 3, 3);
        Place(context, "lockedDoor", 0, 4);
        return;
      }
      // Reached only for an index outside 0 to 2, because each block above returns.
      throw new Exception("Unknown puzzle index");
    }

    /// <summary>
    /// English texts keyed by inscription ID; this table is also the source of InscribedWallIDs.
    /// The texts contain [b] and [color] markup and \n line breaks, which are returned unchanged
    /// because this class does no formatting. A duplicate key in any of these initializers would
    /// make Dictionary.Add throw during static initialization, so every PuzzleBuilder member would
    /// then fail with TypeInitializationException.
    /// </summary>
    static IDictionary<String, String> inscribedWallsEN = new Dictionary<String, String> {
      {"shuriken", "[b]Shuriken[/b] are ranged Weapons, able to attack from a safe distance"},
      {"reposition", "You can freely [b]position yourself[/b] before attacking!"},
      {"unarmed", "Even [b]without a Weapon[/b], you can [b]attack[/b] other cards"},
      {"sleeping", "[b]Sleeping[/b] Monsters cannot attack, move or retreat"},
      {"whipSleep", "Your [b]Whip[/b] attack [b]makes Monsters sleep[/b] for a turn"},
      {"whipEscape", "The [b]Whip is great for escaping[/b] out of tight spots"},
      {"rogueDetour", "For the Rogue, a [b]detour[/b] is sometimes necessary"},
      {"door", "[b]^\nReach the Door[/b] to continue"},
      {"hero", "[b]This is\nyour Hero!\nv[/b]"},
      {"interact1", "You guide your Hero through the dungeons..."},
      {"interact2", "...by [b]clicking on cards[/b] or [b]empty spots[/b]"},
      {"weapons", "Weapons can be [b]picked up[/b] and [b]equipped[/b]"},
      {"attack", "Cards with\n[b][color=#fa7000]orange[/color] borders[/b]\ncan be attacked"},
      {"armor", "Armor can also be [b]picked up and equipped[/b]"},
      {"strong", "Are you strong enough to [b]attack this Monster?[/b]"},
      {"equipMultiple", "You can [b]equip more than one Weapon[/b] at the same time..."},
      {"order", "The [b]order[/b] of your actions [b]matters[/b]"},
      {"equipLast", "...and always attack with the Weapon you [b]equipped last![/b]"},
      {"limitedAttacks", "Each Weapon can only be [b]used a limited number of times[/b]"},
      {"rightclickDesktop", "[b]Right-click[/b] on a card to get more [b]information[/b]"},
      {"rightclickMobile", "[b]Tap and hold[/b] on a card to get more [b]information[/b]"},
      {"monsterInteract", "[b]Monsters[/b] can only attack [b]after you interact[/b] with a card"},
      {"planDefeat", "[b]Plan ahead[/b] which Monster to defeat first"},
      {"flippedMonsters", "Only [b]flipped up[/b] Monsters can attack"},
      {"defeatOrder", "Defeat Monsters in [b]the right order[/b] to free up cards"},
      {"monsterChase", "Some [b]Monsters can move[/b] and will chase you!"},
      {"chooseTarget", "[b]Choose the best attack target[/b] for your current Weapon and Armor"},
      {"lure", "[b]Luring[/b] away [b]Monsters[/b] can open up new paths"},
      {"scrolls", "Scrolls unleash [b]powerful effects[/b] without attacking"},
      {"trapped", "[b]Don't\nget\ntrapped![/b]"},
      {"spells1", "Spells are [b]prepared[/b] by [b]picking them up[/b]..."},
      {"spells2", "...and can then be [b]cast[/b] on a [b]suitable target from anywhere[/b]"},
      {"spells3", "Different Spells can [b]target different types of cards[/b]"},
      {"focus1", "Mage uses [b]Focus instead of Defense[/b]"},
      {"focus2", "Besides [b]blocking damage[/b], [b]Focus[/b] is used to power up other cards"},
      {"exert", "[b]Exert[/b] effects spend [b]Focus[/b] in exchange for powerful abilities"},
      {"spellsTargetingHero", "Some Spells are [b]cast[/b] directly on the Hero"},
      {"lightning1", "[b]Lightning[/b] travels through and hurts all 4-connected [b]cards that have HP[/b]"},
      {"teleport1", "Using [b]Teleport Charges[/b], you can move to otherwise unreachable [b]empty spots[/b]"},
      {"lingeringFlames1", "[b]Lingering Flames[/b] are strong, but [b]need time[/b] to do their damage"},
      {"selfHurtSpells", "Some Spells can [b]hurt your Hero[/b] too, so be careful!"},
      {"potions1", "Different Potions have different effects"},
      {"potions2", "Using a Potion [b]re-draws[/b] from the Hero's Deck, but only if there are any"},
      {"poison", "[b]Poison[/b] is strong, but it [b]takes multiple turns[/b] to take effect"},
      {"scrollPosition", "Consider your Hero's [b]position[/b] when casting a Scroll"},
      {"bows", "[b]Bows[/b] are strong [b]Ranged[/b] Weapons"},
      {"powderKegBow", "[b]Powder Keg Bow[/b] is a very versatile Weapon if you can [b]keep your distance[/b]"},
      {"auras", "Auras are [b]powerful[/b], but you [b]need to flip[/b] them first"},
      {"push", "Use [b]Push[/b] effects to [b]reposition[/b] cards and manipulate the room"},
      {"pushedOff", "Most cards can be [b]pushed off[/b], even [b]Walls[/b]"},
      {"monsterPushOff", "When a Monster is [b]pushed off[/b], it returns to the [b]Monster Deck[/b]"},
      {"orderAndPosition", "[b]Ordering and positioning matters![/b]"},
    };
    /// <summary>
    /// German texts for "de", with the same keys as the English table and in the same order.
    /// Lookups use the indexer directly, so a key missing here would throw for "de" instead of
    /// falling back to English.
    /// </summary>
    static IDictionary<String, String> inscribedWallsDE = new Dictionary<String, String> {
      {"shuriken", "[b]Shuriken[/b] sind [b]Fernkamp-Waffen[/b], die es ermöglichen aus sicherer Distanz anzugreifen"},
      {"reposition", "Du kannst dich vor einem Angriff [b]frei positionieren[/b]!"},
      {"unarmed", "Du kannst auch [b]ohne Waffe[/b] andere Karten attackieren"},
      {"sleeping", "[b]Schlafende Monster[/b] können sich nicht bewegen oder angreifen"},
      {"whipSleep", "Deine [b]Whip[/b]-Attacke [b]schläfert Monster[/b] für einen Zug [b]ein[/b]"},
      {"whipEscape", "[b]Whip[/b] ist hervorragend geeignet, um aus brenzligen Situationen [b]zu entkommen[/b]"},
      {"rogueDetour", "Für den Schurken ist manchmal ein kleiner [b]Umweg[/b] notwendig"},
      {"door", "[b]^\nErreiche die Tür[/b] um fortzufahren"},
      {"hero", "[b]Das ist\ndein Held!\nv[/b]"},
      {"interact1", "You begleitest deinen Helden durch das Verlies..."},
      {"interact2", "...indem du auf [b]Karten[/b] oder [b]leere Felder[/b] auf dem Spielfeld [b]klickst[/b]"},
      {"weapons", "Waffen können [b]aufgehoben[/b] und [b]ausgerüstet[/b] werden"},
      {"attack", "Karten mit\n[b]orangem Rahmen[/b]\nkönnen angegriffen werden"},
      {"armor", "Rüstung kann auch [b]aufgehoben[/b] und [b]ausgerüstet[/b] werden"},
      {"strong", "Bist du schon stark genug, um dieses [b]Monster anzugreifen[/b]?"},
      {"equipMultiple", "Du kannst [b]mehr als eine Waffe gleichzeitig[/b] ausgerüstet haben..."},
      {"order", "Die [b]Reihenfolge[/b] deiner Aktionen ist relevant"},
      {"equipLast", "...und du attackierst immer mit der [b]obersten Waffe des Waffen-Stapels[/b]!"},
      {"limitedAttacks", "Mit jeder Waffe kann nur [b]begrenzt angegriffen[/b] werden."},
      {"rightclickDesktop", "[b]Rechts-Klicke[/b] auf eine Karte um mehr [b]Infos[/b] zu erhalten"},
      {"rightclickMobile", "[b]Tippe und halte[/b] auf eine Karte um mehr [b]Infos[/b] zu erhalten"},
      {"monsterInteract", "[b]Monster[/b] können nur angreifen [b]nachdem[/b] du mit einer [b]Karte interagiert hast[/b]"},
      {"planDefeat", "[b]Plane voraus[/b] welches Monster du zuerst besiegst"},
      {"flippedMonsters", "Nur [b]umgedrehte[/b] Monster-Karten können angreifen"},
      {"defeatOrder", "Besiege Monster [b]in der richtigen Reihenfolge[/b] um mehr Karten freizulegen"},
      {"monsterChase", "Manche [b]Monster können sich bewege[/b] und verfolgen dich!"},
      {"chooseTarget", "[b]Wähle das beste Angriffs-Ziel[/b] für deine derzeitige Waffe und Rüstung"},
      {"lure", "[b]Locke Monster[/b] weg um neue Pfade freizulegen"},
      {"scrolls", "Schriftrollen lösen [b]mächtige Effekte[/b] aus, ohne anzugreifen"},
      {"trapped", "[b]Lass dich nicht einsperren![/b]"},
      {"spells1", "Zauber werden [b]vorbereitet[/b] indem du sie [b]aufsammelst[/b]..."},
      {"spells2", "...und können dann von [b]überall[/b] aus auf ein [b]geeignetes Ziel[/b] [b]gesprochen[/b] werden"},
      {"spells3", "Verschiedene Zauber haben [b]verschiedene Karten-Typen als Ziel[/b]"},
      {"focus1", "Der Magier verwendet [b]Focus statt Verteidigung[/b]"},
      {"focus2", "Neben [b]Schaden reduzieren[/b] wird [b]Focus[/b] dazu benutzt um andere Karten zu verbessern"},
      {"exert", "[b]Exert[/b]-Trigger verbrauchen [b]Focus[/b] im Austausch für starke Effekte"},
      {"spellsTargetingHero", "Manche Zauber werden direkt auf den Helden [b]gesprochen[/b]"},
      {"lightning1", "[b]Lightning[/b] wandert und beschädigt alle 4-verbundenen [b]Karten die HP haben[/b]"},
      {"teleport1", "[b]Teleport Charges[/b] erlauben es dem Helden, sonst unerreichbare [b]leere Felder[/b] zu [b]erreichen[/b]"},
      {"lingeringFlames1", "[b]Lingering Flames[/b] ist stark, aber [b]brauchen Zeit[/b] um Schaden anzurichten"},
      {"selfHurtSpells", "Manche Zauber können deinen [b]Helden verletzen[/b], sei also vorsichtig!"},
      {"potions1", "Verschiedene Tränke haben unterschiedliche Effekte"},
      {"potions2", "Einen Trank trinken zieht eine Karte aus dem Heldendeck, aber nur wenn das Deck nicht leer ist"},
      {"poison", "[b]Gift[/b] ist stark, aber es braucht [b]mehrere Runden[/b] um zu wirken"},
      {"scrollPosition", "Bedenke die [b]Position[/b] deines Helden wenn du eine Schriftrolle auslöst"},
      {"bows", "[b]Bows[/b] sind starke [b]Fernkampf-[/b]Waffen"},
      {"powderKegBow", "[b]Powder Keg Bow[/b] ist eine vielseitige Waffe, solange du genug [b]Abstand halten[/b] kannst"},
      {"auras", "Auras sind [b]mächtig[/b], aber du musst sie zuerst [b]umdrehen[/b]"},
      {"push", "Nutze [b]Push[/b]-Effekte um Karten anders zu [b]positionieren[/b] und den Raum zu verändern"},
      {"pushedOff", "Die meisten Karten können aus dem Raum [b]gestoßen[/b] werden, sogar [b]Walls[/b]"},
      {"monsterPushOff", "Wenn ein Monster aus dem Raum [b]gestoßen[/b] wird, kehrt es zum [b]Monster Deck[/b] zurück"},
      {"orderAndPosition", "Beachte die [b]Reihenfolge[/b] deiner Aktionen und deine [b]Positionierung[/b]!"},
    };
    /// <summary>
    /// Chinese texts for "zh", with the same key set as the English table. A key missing here would
    /// throw rather than fall back.
    /// </summary>
    static IDictionary<String, String> inscribedWallsCN = new Dictionary<String, String> {
      {"shuriken", "[b]手里剑[/b]是[b]远程[/b]武器牌，能从安全距离进行攻击"},
      {"reposition", "在攻击前，你可以自由地[b]调整你的站位[/b]！"},
      {"unarmed", "即使[b]没有武器[/b]，你也可以[b]攻击[/b]其他牌"},
      {"sleeping", "[b]沉睡的怪物[/b]无法攻击、移动和逃跑"},
      {"whipSleep", "你的[b]鞭子[/b]攻击[b]会让怪物沉睡[/b]一回合"},
      {"whipEscape", "[b]鞭子特别擅长逃离[/b]危险的处境"},
      {"rogueDetour", "对游荡者来说，有时不得不[b]绕远路[/b]"},
      {"door", "[b]↑前往门处[/b]以继续"},
      {"hero", "[b]这是你的英雄！↓[/b]"},
      {"interact1", "你的使命是引导你的英雄穿过地牢……"},
      {"interact2", "……方法则是[b]点击[/b]台面上的[b]卡牌[/b]或[b]空格[/b]"},
      {"weapons", "武器牌可以被[b]拾取[/b]并[b]装备[/b]"},
      {"attack", "[b]橙色边框[/b]的卡牌可以被攻击"},
      {"armor", "护甲牌同样可以被[b]拾取[/b]并[b]装备[/b]"},
      {"strong", "你有没有强大到可以[b]攻击这个怪物[/b]呢？"},
      {"equipMultiple", "你可以同时[b]装备超过一张武器牌[/b]……"},
      {"order", "你行动的[b]顺序[/b]非常[b]重要[/b]"},
      {"equipLast", "……而你总是会用你[b]最后装备[/b]上的武器来攻击！"},
      {"limitedAttacks", "每张武器牌[b]都只能被使用有限次[/b]"},
      {"rightclickDesktop", "[b]右键单击[/b]卡片以获取更多[b]信息[/b]"},
      {"rightclickMobile", "[b]点击并按住[/b]卡片即可获取更多[b]信息[/b]"},
      {"monsterInteract", "[b]怪物们[/b]只会在你和卡牌[b]交互之后[/b]进行攻击"},
      {"planDefeat", "[b]事先计划好[/b]应该先击败哪个怪物"},
      {"flippedMonsters", "只有被[b]翻开[/b]的怪物可以攻击"},
      {"defeatOrder", "通过以[b]正确的顺序[/b]打败怪物来获取卡牌"},
      {"monsterChase", "有些怪物[b]可以移动[/b]并会试图追逐你！"},
      {"chooseTarget", "选择你当前武器和护甲状态下的[b]最优攻击目标[/b]"},
      {"lure", "[b]诱开[/b]会移动的[b]怪物们[/b]往往可以开辟崭新的路线"},
      {"scrolls", "卷轴不算攻击，但能释放出[b]强大的效果[/b]"},
      {"trapped", "[b]千万不要被困！[/b]"},
      {"spells1", "咒语是通过[b]拾起[/b]来[b]准备[/b]的..."},
      {"spells2", "...然后可以从任何地方对[b]合适的目标[/b]进行[b]施放[/b]"},
      {"spells3", "不同的咒语可以[b]针对不同类型的卡牌[/b]"},
      {"focus1", "法师使用[b]专注而不是防御[/b]"},
      {"focus2", "除了[b]阻挡伤害[/b]之外，[b]专注[/b]还可用于增强其他卡牌的力量"},
      {"exert", "[b]发挥[/b]效果，消耗[b]专注[/b]，换取强大的能力"},
      {"spellsTargetingHero", "有些技能是直接对英雄施放的"},
      {"lightning1", "[b]闪电[/b]穿过并伤害所有 4 相连且 [b]具有 HP[/b] 的卡牌"},
      {"teleport1", "使用[b]传送[/b]，你可以移动到原本无法到达的[b]空地[/b]"},
      {"lingeringFlames1", "[b]挥之不去的火焰[/b]很强大，但[b]需要时间[/b]才能造成伤害"},
      {"selfHurtSpells", "有些法术也会[b]伤害你的英雄[/b]，所以要小心！"},
      {"potions1", "不同的药水有不同的效果"},
      {"potions2", "使用药水会从英雄牌库中[b]重新抽牌[/b]，但前提是牌库不为空"},
      {"poison", "[b]毒药[/b]很厉害，但需要[b]多次回合[/b]才能生效"},
      {"scrollPosition", "施展卷轴时考虑英雄的[b]位置[/b]"},
      {"bows", "[b]弓[/b]是一种强大的[b]远程[/b]武器"},
      {"powderKegBow", "如果你能保持距离，[b]火药桶弓[/b]是一种用途广泛的武器"},
      {"auras", "光环很强大，但你首先需要翻转它们"},
      {"push", "使用[b]推[/b]效果来[b]重新定位[/b]卡片并操纵房间"},
      {"pushedOff", "大多数卡牌都可以被推开，甚至连墙壁都可以"},
      {"monsterPushOff", "当怪物被[b]推开[/b]时，它会返回到[b]怪物卡组[/b]"},
      {"orderAndPosition", "[b]排序和定位很重要！[/b]"},
    };
    /// <summary>
    /// Japanese texts for "ja", with the same key set as the English table. A key missing here
    /// would throw rather than fall back.
    /// </summary>
    static IDictionary<String, String> inscribedWallsJP = new Dictionary<String, String> {
      {"shuriken", "[b]手裏剣[/b]は遠距離武器で、安全なところから攻撃できる"},
      {"reposition", "攻撃前なら、[b]立ち位置の調整[/b]は自由に行える！"},
      {"unarmed", "[b]武器がない[/b]状態でも、他のカードを[b]攻撃[/b]できる"},
      {"sleeping", "[b]睡眠[/b]状態のモンスターは攻撃、移動、撤退ができない"},
      {"whipSleep", "[b]鞭[/b]による攻撃は、1ターンの間[b]モンスターを睡眠状態にする[/b]"},
      {"whipEscape", "[b]鞭は危機的状況からの脱出[/b]に向いている"},
      {"rogueDetour", "盗賊の場合、[b]回り道[/b]が必須になる場合がある"},
      {"door", "[b]上のドアに到達[/b]して先へ進もう"},
      {"hero", "[b]この下にいるのが英雄だ！[/b]"},
      {"interact1", "君は英雄を操作してダンジョンを進む…"},
      {"interact2", "[b]カード[/b]または[b]空きマスをクリック[/b]して移動"},
      {"weapons", "武器は[b]回収[/b]して[b]装備[/b]できる"},
      {"attack", "[b]オレンジ枠[/b]のカードは攻撃できる"},
      {"armor", "防具も同じく、[b]回収して装備[/b]できる"},
      {"strong", "[b]このモンスターを攻撃する[/b]だけの力はあるか？"},
      {"equipMultiple", "同時に[b]複数の武器を装備する[/b]ことはでき…"},
      {"order", "行動の[b]順番[/b]は[b]かなり重要[/b]だ"},
      {"equipLast", "…必ず[b]直近に装備した[/b]武器で攻撃を行う！"},
      {"limitedAttacks", "どの武器も[b]使用回数が決まっている[/b]"},
      {"rightclickDesktop", "カードを[b]右クリック[/b]で[b]詳細情報[/b]が表示"},
      {"rightclickMobile", "カードを[b]タップ＆ホールド[/b]で[b]詳細情報[/b]が表示"},
      {"monsterInteract", "[b]モンスター[/b]は、[b]君がカードに触れた[/b]後でのみ攻撃する"},
      {"planDefeat", "どのモンスターを先に倒すか、[b]よく考えよう[/b]"},
      {"flippedMonsters", "[b]表向き[/b]のモンスターだけが攻撃を行える"},
      {"defeatOrder", "カードを開放するには、[b]正しい順番[/b]でモンスターを倒そう"},
      {"monsterChase", "一部の[b]モンスターは移動でき[/b]、君を追跡する！"},
      {"chooseTarget", "現在の武器と防具に[b]最適な攻撃対象を選ぼう[/b]"},
      {"lure", "[b]モンスター[/b]を[b]誘導[/b]して、新しい道を開けることができる"},
      {"scrolls", "巻物は、攻撃を行わずに[b]強力な効果[/b]を発動する"},
      {"trapped", "[b]手詰まりにならないよう気を付けよう！[/b]"},
      {"spells1", "呪文は[b]拾う[/b]と[b]準備[/b]され…"},
      {"spells2", "...[b]どこからでも有効な対象へ[/b]呪文を[b]詠唱[/b]できる"},
      {"spells3", "呪文ごとに[b]対象となるカードも違う[/b]"},
      {"focus1", "メイジは[b]防御の代わりに集中[/b]を使用する"},
      {"focus2", "[b]集中[/b]は[b]ダメージを防ぐ[/b]だけでなく、他のカードの強化にも使われる"},
      {"exert", "[b]発揮[/b]効果は、[b]集中[/b]を消費して強力な効果を発動する"},
      {"spellsTargetingHero", "いくつかの呪文は英雄に直接[b]詠唱[/b]できる"},
      {"lightning1", "[b]雷撃[/b]は隣接する4枚の[b]HPを持つカード[/b]にダメージを与え、連鎖する性質を持つ"},
      {"teleport1", "[b]テレポートチャージ[/b]を使用すると、通常は到達できない[b]空きマス[/b]に移動できる"},
      {"lingeringFlames1", "[b]n残り火[/b]は強力だが、ダメージを与えるには[b]時間[/b]が必要だ"},
      {"selfHurtSpells", "一部の呪文は[b]英雄にも有害[/b]なため注意しよう！"},
      {"potions1", "薬には様々な効果がある"},
      {"potions2", "薬を使用すると、他の薬がある限り、英雄デッキから[b]再びドロー[/b]される"},
      {"poison", "[b]毒[/b]は強力だが、効果の発揮には[b]ターンがかかる[/b]"},
      {"scrollPosition", "巻物を詠唱する時は、英雄の[b]場所[/b]に注意しよう"},
      {"bows", "[b]弓[/b]は強力な[b]遠距離[/b]武器だ"},
      {"powderKegBow", "[b]火薬矢の弓[/b]は、[b]距離を保つ[/b]ことができれば非常に便利だ"},
      {"auras", "オーラは[b]強力[/b]だが、まず[b]反転[/b]する必要がある"},
      {"push", "[b]押し飛ばし[/b]効果を使用してカードの[b]位置を変え[/b]、部屋を操作しよう"},
      {"pushedOff", "[b]壁[/b]も含め、ほとんどのカードは[b]押す[/b]ことができる。"},
      {"monsterPushOff", "モンスターが[b]画面外へ押し出された[/b]場合、[b]モンスターデッキ[/b]に戻る"},
      {"orderAndPosition", "[b]順序と位置取りが重要だ！[/b]"},
    };

    /// <summary>
    /// The set of valid inscription keys, taken from the English table only. Static field
    /// initializers run in declaration order, so this line must stay below inscribedWallsEN; placed
    /// above it, the dictionary would still be null and type initialization would throw. ToHashSet
    /// makes a separate copy, so later changes to the dictionary would not appear in this set.
    /// </summary>
    public static HashSet<String> InscribedWallIDs = inscribedWallsEN.Keys.ToHashSet();
  }
}
