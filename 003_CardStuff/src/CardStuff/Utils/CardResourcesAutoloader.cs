/*
 * Builds three lookup tables of colours per card type when the node becomes ready: a front
 * background, a back background and a header colour. All three are public static dictionaries, so
 * any code can read them. They stay empty until this node's `_Ready` has run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Base;
using Base.Card;
using Godot;

namespace CardStuff.Utils {
    public class CardResourcesAutoloader : Node {
        /// <summary>
        /// Front background per card type, derived from the base colours in `_Ready`.
        /// </summary>
        public static Dictionary<CardType, Color> FrontBGColors = new Dictionary<CardType, Color>();
        /// <summary>
        /// Back background per card type.
        /// </summary>
        public static Dictionary<CardType, Color> BackBGColors = new Dictionary<CardType, Color>();
        /// <summary>
        /// Header colour per card type.
        /// </summary>
        public static Dictionary<CardType, Color> HeaderColors = new Dictionary<CardType, Color>();


        public override void _Ready() {
            // Loops over every `CardType` value. Each of the three switches throws
            // `ArgumentOutOfRangeException` for a value it doesn't list, so a new card type needs
            // an arm added in all three.
            foreach (var type in Enum.GetValues(typeof(CardType)).Cast<CardType>()) {
                // Base colour per type, parsed from a hex string. Some types share a colour, such
                // as Spell, Scroll and Sin, or Door, Exit and Hallway. The base colour is not
                // stored itself; it only feeds the front background.
                var color = type switch {
                    CardType.Armor => new Color("5880d1"),
                    CardType.Prop => new Color("b7aa8f"),
                    CardType.Punishment => new Color("764bb7"),
                    CardType.Affliction => new Color("433353"),
                    CardType.LockedDoor => new Color("425274"),
                    CardType.Spell => new Color("68b155"),
                    CardType.Scroll => new Color("68b155"),
                    CardType.Sin => new Color("68b155"),
                    CardType.Aura => new Color("53b19c"),
                    CardType.Monster => new Color("a64444"),
                    CardType.Trinket => new Color("c450a7"),
                    CardType.Backtrack => new Color("242424"),
                    CardType.Potion => new Color("d35630"),
                    CardType.Boss => new Color("d22225"),
                    CardType.Door => new Color("9dc45f"),
                    CardType.Quest => new Color("3ab0d8"),
                    CardType.Exit => new Color("9dc45f"),
                    CardType.Loot => new Color("c48c3d"),
                    CardType.Contraption => new Color("c48c3d"),
                    CardType.Hallway => new Color("9dc45f"),
                    CardType.Weapon => new Color("ddd557"),
                    CardType.NPC => new Color("3acc96"),
                    CardType.CapturedHero => new Color("757575"),
                    CardType.Hero => new Color("9d9c6a"),
                    _ => throw new ArgumentOutOfRangeException(nameof(type))
                };
                // Front background is the base colour desaturated, less so for Weapon;
                // CapturedHero is darkened instead.
                var bg1 = type switch {
                    CardType.CapturedHero => color.Darkened(0.3f),
                    CardType.Weapon => ColorUtils.ModifySaturation(color, 0.5f),
                    _ => ColorUtils.ModifySaturation(color, 0.2f)
                };
                // Assignment through the indexer overwrites any existing entry, so running
                // `_Ready` again rebuilds the tables without throwing.
                FrontBGColors[type] = bg1;

                // Back colours are pulled 20% toward black, except Potion, which is used as given.
                var bg2 = type switch {
                    CardType.Armor => new Color("3c4459").LinearInterpolate(Colors.Black, 0.2f),
                    CardType.Prop => new Color("6a624e").LinearInterpolate(Colors.Black, 0.2f),
                    CardType.Punishment => new Color("483254").LinearInterpolate(Colors.Black, 0.2f),
                    CardType.LockedDoor => new Color("253c51").LinearInterpolate(Colors.Black, 0.2f),
                    CardType.Spell => new Color("335926").LinearInterpolate(Colors.Black, 0.2f),
                    CardType.Scroll => new Color("335926").LinearInterpolate(Colors.Black, 0.2f),
                    CardType.Sin => new Color("335926").LinearInterpolate(Colors.Black, 0.2f),
                    CardType.Aura => new Color("26594d").LinearInterpolate(Colors.Black, 0.2f),
                    CardType.Monster => new Color("522c2c").LinearInterpolate(Colors.Black, 0.2f),
                    CardType.Trinket => new Color("614254").LinearInterpolate(Colors.Black, 0.2f),
                    CardType.NPC => new Color("155e43").LinearInterpolate(Colors.Black, 0.2f),
                    CardType.Backtrack => new Color("151515").LinearInterpolate(Colors.Black, 0.2f),
                    CardType.Potion => new Color("5e3a24"),
                    CardType.Boss => new Color("632230").LinearInterpolate(Colors.Black, 0.2f),
                    CardType.Door => new Color("525e3f").LinearInterpolate(Colors.Black, 0.2f),
                    CardType.Quest => new Color("3c4e59").LinearInterpolate(Colors.Black, 0.2f),
                    CardType.Exit => new Color("525e3f").LinearInterpolate(Colors.Black, 0.2f),
                    CardType.Loot => new Color("5e5d3f").LinearInterpolate(Colors.Black, 0.2f),
                    CardType.Contraption => new Color("5e5d3f").LinearInterpolate(Colors.Black, 0.2f),
                    CardType.Hallway => new Color("525e3f").LinearInterpolate(Colors.Black, 0.2f),
                    CardType.Weapon => new Color("666532").LinearInterpolate(Colors.Black, 0.2f),
                    CardType.CapturedHero => new Color("3b3b3b").LinearInterpolate(Colors.Black, 0.2f),
                    CardType.Affliction => new Color("29232d").LinearInterpolate(Colors.Black, 0.2f),
                    CardType.Hero => new Color("68694f").LinearInterpolate(Colors.Black, 0.2f),
                    _ => throw new ArgumentOutOfRangeException(nameof(type))
                };
                BackBGColors[type] = bg2;

                // Header colours are used exactly as given. Potion and Boss share one, and so do
                // Door, Exit and Hallway.
                var headerColor = type switch {
                    CardType.Armor => new Color("2e446f"),
                    CardType.Prop => new Color("807152"),
                    CardType.Punishment => new Color("4d2f6f"),
                    CardType.Affliction => new Color("433353"),
                    CardType.LockedDoor => new Color("33405a"),
                    CardType.Spell => new Color("42600a"),
                    CardType.Scroll => new Color("42600a"),
                    CardType.Sin => new Color("42600a"),
                    CardType.Aura => new Color("0a6156"),
                    CardType.Monster => new Color("7b1c1c"),
                    CardType.Trinket => new Color("822068"),
                    CardType.Backtrack => new Color("1e1e1e"),
                    CardType.Potion => new Color("7e2d0b"),
                    CardType.Boss => new Color("7e2d0b"),
                    CardType.Door => new Color("6d9330"),
                    CardType.Quest => new Color("0098cc"),
                    CardType.Exit => new Color("6d9330"),
                    CardType.Loot => new Color("976c2f"),
                    CardType.Contraption => new Color("976c2f"),
                    CardType.Hallway => new Color("6d9330"),
                    CardType.Weapon => new Color("918800"),
                    CardType.NPC => new Color("105a48"),
                    CardType.CapturedHero => new Color("454545"),
                    CardType.Hero => new Color("67653c"),
                    _ => throw new ArgumentOutOfRangeException(nameof(type))
                };
                HeaderColors[type] = headerColor;
            }
        }
    }
}
