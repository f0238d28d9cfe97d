/*
 * Fills a grid with one row per dungeon-run statistic. Set clears the previous labels, turns each
 * stat key into a display name and sort order, sorts by that order, and adds a name label and a
 * right-aligned value label for each stat. Known keys come from a fixed table, and three key
 * prefixes build names from the rest of the key. Any other key is shown raw at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Base.Board;
using Base.MyFont;
using Base.Utils;
using Entitas;
using Godot;

public class DungeonRunStatsNode : GridContainer
{
    /// <summary>
    /// Maps stat keys to display names and sort positions. The gaps between 1-5, 103-111 and
    /// 1001-1006 leave room for the dynamic orders 10, 11 and 12; the fallback order 99999 sorts
    /// after all of them.
    /// </summary>
    private static IDictionary<string, (string, int)> staticDisplayData = new Dictionary<string, (string, int)>
    {
        {"runningCollectedGold", ("Collected Emeralds", 1)},
        {"runningCollectedKeys", ("Collected Keys", 2)},
        {"chestsOpened", ("Opened Chests", 3)},
        {"undos", ("# Undos", 4)},
        {"backtracked", ("# Backtracks", 5)},

        {"damageBlockedWithArmor", ("Damage Blocked By Armor", 103)},
        {"attackedProp", ("# Props Attacked", 104)},
        {"attackedMonster", ("# Monsters Attacked", 105)},
        {"equipWeapon", ("# Weapons Equipped", 106)},
        {"equipArmor", ("# Armor Equipped", 107)},
        {"scrollsCast", ("# Scrolls Cast", 108)},
        {"prepareSpell", ("# Spells Prepared", 109)},
        {"disabledAura", ("# Auras Deactivated", 110)},
        {"contraptionsActivated", ("# Contraptions Activated", 111)},

        {"hpHealed", ("HP Healed", 1001)},
        {"maxHPIncreased", ("Max HP Increased", 1002)},
        {"atonedForYourSins", ("Atoned For Your Sins", 1003)},
        {"exertSuccess", ("Successful Exerts", 1004)},
        {"exertFailed", ("Failed Exerts", 1005)},
        {"consumedPotions", ("Consumed Potions", 1006)},
    };

    private int invariantHash = 0;
    public override void _Ready()
    {

    }


    public override void _Process(float delta)
    {
        this.Resize();
    }

    public void Set(DungeonRunStatsV1 stats)
    {
        var me = this;
        BitmapFont fontResource;
        // Adds two labels per stat, the name expanding to fill and the value right-aligned, both
        // using the shared font and letting mouse events also reach parent controls.
        void _CreateLabelPair(GridContainer parent, string label, int value)
        {
            var font = fontResource;
            var l0 = new Label()
            {
                Text = label,
                SizeFlagsHorizontal = (int)SizeFlags.ExpandFill,
                MouseFilter = Control.MouseFilterEnum.Pass,
            };
            l0.AddFontOverride("font", font);
            parent.AddChild(l0);
            var l1 = new Label()
            {
                Text = $"{value}",
                Align = Label.AlignEnum.Right,
                SizeFlagsHorizontal = (int)SizeFlags.ExpandFill,
                MouseFilter = Control.MouseFilterEnum.Pass
            };
            l1.AddFontOverride("font", font);
            parent.AddChild(l1);
        }

        foreach (Node n in this.GetChildren())
        {
            if (n is Control c)
            {
                // Removing a label before QueueFree takes it out of the grid layout at once, while
                // the freeing waits until the end of the frame.
                this.RemoveChild(c);
                c.QueueFree();
            }
        }

        // Loaded before the loop because the local function reads fontResource each time it runs.
        fontResource = (BitmapFont)GD.Load("res://assets/BitmapFonts/expressionPro32_2.tres");
        // OrderBy is stable, so stats sharing an order, such as all damageDealtBy entries, keep
        // the order in which stats.Stats yields them.
        foreach (var (name, order, value) in stats.Stats
            .Select(kv => CalculateDisplayData(kv.Key, kv.Value))
            .OrderBy(d => d.Item2)
        )
        {
            // Names are compared after mapping, so a key such as damageDealtWithTypePoison becomes
            // "Poison Damage Dealt" and is left out.
            if(name == "Poison Damage Dealt")
            {
                continue;
            }
            _CreateLabelPair(me, name, value);
        }
    }

    private (string, int, int) CalculateDisplayData(string statKey, int value)
    {
        if (staticDisplayData.TryGetValue(statKey, out var data))
        {
            return (data.Item1, data.Item2, value);
        }

        // Dynamic Stats
        if (statKey.StartsWith("damageDealtBy"))
        {
            // Strips the prefix and keeps the rest verbatim; e.g. damageDealtByFireball becomes
            // "Damage Dealt By Fireball" with order 10.
            return ("Damage Dealt By " + statKey.Remove(0, "damageDealtBy".Length), 10, value);
        }
        if (statKey.StartsWith("damageDealtWithType"))
        {
            return (statKey.Remove(0, "damageDealtWithType".Length) + " Damage Dealt", 11, value);
        }
        if (statKey.StartsWith("hpLostCausedBy"))
        {
            // e.g. hpLostCausedByTrap becomes "HP Lost from Trap" with order 12.
            return ("HP Lost from " + statKey.Remove(0, "hpLostCausedBy".Length), 12, value);
        }

        // Fallback display
        return (statKey, 99999, value);
    }

    private void Resize()
    {
    }
}
