using System;
using System.Collections.Generic;
using System.Linq;
using Base;
using Base.Card;
using Godot;

namespace CardStuff.Utils {
    /// <summary>
    /// Fills static per-type colour tables once in _Ready; they stay empty until this node is
    /// ready.
    /// </summary>
    public class CardResourcesAutoloader : Node {
        public static Dictionary<CardType, Color> FrontBGColors = new Dictionary<CardType, Color>();
        public static Dictionary<CardType, Color> BackBGColors = new Dictionary<CardType, Color>();
        public static Dictionary<CardType, Color> HeaderColors = new Dictionary<CardType, Color>();


        public override void _Ready() {
            // A CardType left out of a switch gets the grey of DuplicateOfActualCard.
            foreach (var type in Enum.GetValues(typeof(CardType)).Cast<CardType>()) {
                var color = type switch {
                    CardType.Creature => new Color("5880d1"),
                    CardType.Sacrifice => new Color("b7aa8f"),
                    CardType.Summon => new Color("764bb7"),
                    CardType.Totem => new Color("433353"),
                    CardType.Meteor => new Color("425274"),
                    CardType.Spell => new Color("68b155"),
                    CardType.NewSpell => new Color("68b155"),
                    CardType.Artifact => new Color("68b155"),
                    CardType.Aura => new Color("53b19c"),
                    CardType.Warrior => new Color("a64444"),
                    CardType.Sorcery => new Color("c450a7"),
                    CardType.Item => new Color("242424"),
                    CardType.Food => new Color("d35630"),
                    CardType.ConsumableItem => new Color("d22225"),
                    CardType.Wasteland => new Color("9dc45f"),
                    CardType.Location => new Color("3ab0d8"),
                    CardType.Decree => new Color("9dc45f"),
                    CardType.CraftingRecipe => new Color("c48c3d"),
                    CardType.CraftingComponent => new Color("c48c3d"),
                    CardType.Token => new Color("9dc45f"),
                    CardType.AltRule => new Color("ddd557"),
                    CardType.Rule => new Color("3acc96"),
                    CardType.DuplicateOfActualCard => new Color("757575"),
                    CardType.Deck => new Color("9d9c6a"),
                    _ => new Color("757575")
                };
                // Front background is the base colour desaturated, less so for AltRule; the
                // duplicate type is darkened instead.
                var bg1 = type switch {
                    CardType.DuplicateOfActualCard => color.Darkened(0.3f),
                    CardType.AltRule => ColorUtils.ModifySaturation(color, 0.5f),
                    _ => ColorUtils.ModifySaturation(color, 0.2f)
                };
                FrontBGColors[type] = bg1;

                // Back colours are pulled 20% toward black, except Food, which is used as given.
                var bg2 = type switch {
                    CardType.Creature => new Color("3c4459").LinearInterpolate(Colors.Black, 0.2f),
                    CardType.Sacrifice => new Color("6a624e").LinearInterpolate(Colors.Black, 0.2f),
                    CardType.Summon => new Color("483254").LinearInterpolate(Colors.Black, 0.2f),
                    CardType.Meteor => new Color("253c51").LinearInterpolate(Colors.Black, 0.2f),
                    CardType.Spell => new Color("335926").LinearInterpolate(Colors.Black, 0.2f),
                    CardType.NewSpell => new Color("335926").LinearInterpolate(Colors.Black, 0.2f),
                    CardType.Artifact => new Color("335926").LinearInterpolate(Colors.Black, 0.2f),
                    CardType.Aura => new Color("26594d").LinearInterpolate(Colors.Black, 0.2f),
                    CardType.Warrior => new Color("522c2c").LinearInterpolate(Colors.Black, 0.2f),
                    CardType.Sorcery => new Color("614254").LinearInterpolate(Colors.Black, 0.2f),
                    CardType.Rule => new Color("155e43").LinearInterpolate(Colors.Black, 0.2f),
                    CardType.Item => new Color("151515").LinearInterpolate(Colors.Black, 0.2f),
                    CardType.Food => new Color("5e3a24"),
                    CardType.ConsumableItem => new Color("632230").LinearInterpolate(Colors.Black, 0.2f),
                    CardType.Wasteland => new Color("525e3f").LinearInterpolate(Colors.Black, 0.2f),
                    CardType.Location => new Color("3c4e59").LinearInterpolate(Colors.Black, 0.2f),
                    CardType.Decree => new Color("525e3f").LinearInterpolate(Colors.Black, 0.2f),
                    CardType.CraftingRecipe => new Color("5e5d3f").LinearInterpolate(Colors.Black, 0.2f),
                    CardType.CraftingComponent => new Color("5e5d3f").LinearInterpolate(Colors.Black, 0.2f),
                    CardType.Token => new Color("525e3f").LinearInterpolate(Colors.Black, 0.2f),
                    CardType.AltRule => new Color("666532").LinearInterpolate(Colors.Black, 0.2f),
                    CardType.DuplicateOfActualCard => new Color("3b3b3b").LinearInterpolate(Colors.Black, 0.2f),
                    CardType.Totem => new Color("29232d").LinearInterpolate(Colors.Black, 0.2f),
                    CardType.Deck => new Color("68694f").LinearInterpolate(Colors.Black, 0.2f),
                    _ => new Color("3b3b3b").LinearInterpolate(Colors.Black, 0.2f)
                };
                BackBGColors[type] = bg2;

                var headerColor = type switch {
                    CardType.Creature => new Color("2e446f"),
                    CardType.Sacrifice => new Color("807152"),
                    CardType.Summon => new Color("4d2f6f"),
                    CardType.Totem => new Color("433353"),
                    CardType.Meteor => new Color("33405a"),
                    CardType.Spell => new Color("42600a"),
                    CardType.NewSpell => new Color("42600a"),
                    CardType.Artifact => new Color("42600a"),
                    CardType.Aura => new Color("0a6156"),
                    CardType.Warrior => new Color("7b1c1c"),
                    CardType.Sorcery => new Color("822068"),
                    CardType.Item => new Color("1e1e1e"),
                    CardType.Food => new Color("7e2d0b"),
                    CardType.ConsumableItem => new Color("7e2d0b"),
                    CardType.Wasteland => new Color("6d9330"),
                    CardType.Location => new Color("0098cc"),
                    CardType.Decree => new Color("6d9330"),
                    CardType.CraftingRecipe => new Color("976c2f"),
                    CardType.CraftingComponent => new Color("976c2f"),
                    CardType.Token => new Color("6d9330"),
                    CardType.AltRule => new Color("918800"),
                    CardType.Rule => new Color("105a48"),
                    CardType.DuplicateOfActualCard => new Color("454545"),
                    CardType.Deck => new Color("67653c"),
                    _ => new Color("454545")
                };
                HeaderColors[type] = headerColor;
            }
        }
    }
}
