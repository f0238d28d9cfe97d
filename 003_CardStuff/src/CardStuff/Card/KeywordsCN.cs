#pragma warning disable format

using System.Collections.Generic;
using System.Linq;

namespace CardStuff.Card {
  /// <summary>
  /// Internal and static: it is used only as a read-only lookup through its Keywords field, and no
  /// instance is ever created.
  /// </summary>
  internal static class KeywordsCN {
    /// <summary>
    /// ToDictionary keys each entry by its ID, so list order does not affect lookup. Two entries
    /// with the same ID would make ToDictionary throw during static initialization, and the first
    /// access to the class would then fail. Display names may repeat across IDs, for example the
    /// several ValidSpellTarget entries, because lookup never uses the name. Descriptions keep
    /// their "[b]" markup and the "{damage}" placeholder verbatim; nothing here substitutes values,
    /// and the table is built once on first use.
    /// </summary>
    public static readonly Dictionary<KeywordID, KeywordData> Keywords =
      new List<KeywordData> {
        new KeywordData(KeywordID.Ethereal, "虚无", "卡牌不会返回英雄的牌组，而是直接被摧毁。"),
        new KeywordData(KeywordID.Temporary, "权时", "在一层楼层结束时就会从你的牌组中移除。"),
        new KeywordData(KeywordID.QuickEquip, "快速装备", "装备这张卡牌时怪物不会行动。"),
        new KeywordData(KeywordID.QuickInteract, "快速交互", "快速这张卡牌时怪物不会行动。"),
        new KeywordData(KeywordID.SlowEquip, "缓慢装备", "在这张卡牌被装备上之前怪物就会行动、邻接的卡牌也会被翻开。"),
        new KeywordData(KeywordID.Sturdy, "坚固", "护甲在被击中时不会失去防御。"),
        new KeywordData(KeywordID.Linked, "相连", "卡牌是闪电链的一部分。"),
        new KeywordData(KeywordID.LightningX, "闪电X", "对有生命值的4张邻接牌造成X点闪电伤害，会循环生效。触发闪电的卡牌不会受到影响。"),
        new KeywordData(KeywordID.Poison, "中毒", "中毒会在每回合结束时触发，也可以被一些卡牌和效果触发。每当中毒效果触发时，中毒的牌会失去1点生命、同时中毒层数下降1。"),
        new KeywordData(KeywordID.Ranged, "远程", "可以从远处进行攻击，需要有直接通向目标的视线。"),
        new KeywordData(KeywordID.DiagonalAttack, "对角攻击", "可以从周围8格中的任意一格进行攻击。"),
        new KeywordData(KeywordID.RangedDiagonalAttack, "对角远程攻击", "可以从与目标位于同一行、同一列或者同一对角线的任意点进行攻击。"),
        new KeywordData(KeywordID.QuickAttack, "快速攻击", "用这件武器攻击时，怪物不会行动。"),
        new KeywordData(KeywordID.SlowAttack, "缓慢攻击", "怪物会在你使用这件武器攻击前行动。如果目标因此离开台面或移动，你的攻击会被取消。"),
        new KeywordData(KeywordID.AutoEquip, "自动装备", "卡牌会在房间开始时自动装备在身上。"),
        new KeywordData(KeywordID.OmniCast, "全向施法", "卡片可以从房间的任何地方施放，英雄无需移动即可施放。"),
        new KeywordData(KeywordID.OmniEquip, "全向装备", "卡牌可从房间的任何地方装备。英雄无需移动即可拾取它。"),
        new KeywordData(KeywordID.Push, "推动X", "将牌翻面然后向远处移动，直到其碰到另一张牌或碰到台面边缘。如果碰到牌，则将其翻开然后两张牌都受到X点伤害。如果碰到边缘，则其受到与楼层数相等的伤害然后撤退。"),
        new KeywordData(KeywordID.Sleep, "沉睡", "沉睡中的怪物不会行动。沉睡在每回合结束时减少1层。"),
        new KeywordData(KeywordID.Eager, "急切", "卡牌会在你进入房间时立即翻开。"),
        new KeywordData(KeywordID.Rigged, "被操纵", "被操纵的牌在洗牌后会被放在牌堆的顶部，以确保它们首先被抽取。"),
        new KeywordData(KeywordID.Cowardly, "软弱", "如果不在最后的房间，会在被直接攻击（使用武器、徒手攻击、或被法术选为目标）后撤退。"),
        new KeywordData(KeywordID.Shifty, "腥", "如果不在最后的房间，怪物攻击后撤退。"),
        new KeywordData(KeywordID.OneShot, "一次性", "每层楼仅可使用该卡一次。"),
        new KeywordData(KeywordID.DeckDamage, "X甲板损坏", "对牌组中的3张怪物牌造成[b]{damage}点伤害[/b]"),
        new KeywordData(KeywordID.Retreat, "撤退", "卡牌会离开台面，或是返回牌组或是被摧毁。"),
        new KeywordData(KeywordID.Timer, "倒数计时", "会在指定数量的回合之后触发效果。"),
        new KeywordData(KeywordID.SlowCast, "缓慢施法", "法术施放前怪物可以行动、卡牌会被翻开。"),
        new KeywordData(KeywordID.QuickCast, "快速施法", "法术施放时怪物不会行动。"),
        new KeywordData(KeywordID.ExitRoom, "离开房间", "效果在英雄到达门、离开房间时触发。"),
        new KeywordData(KeywordID.PiercingProjectiles, "穿透式投射物", "远程武器的投射物会在命中第一个目标后继续飞行。"),
        new KeywordData(KeywordID.Drop, "放下", "卡牌从堆叠中被移除，返回英雄的牌组。"),
        new KeywordData(KeywordID.Immune, "免疫", "免疫某种东西意味着不会受到这个来源发起的任意伤害。"),
        new KeywordData(KeywordID.Heal, "治疗", "治疗会回复卡牌的生命值，但不会超过上限。"),
        new KeywordData(KeywordID.Origin, "发源地", "你的英雄在本回合开始时位于台面上的格子。"),
        new KeywordData(KeywordID.EightNeighbor, "周围8格", "处于另一张牌周围8格的卡牌，视为其周围8格牌。"),
        new KeywordData(KeywordID.FourNeighbor, "邻接4格", "处于另一张牌相邻4格的卡牌，视为其相邻4格牌。"),
        new KeywordData(KeywordID.ExertX, "耗费X", "如果有X点专注，则失去X点专注以启用额外效果。"),
        new KeywordData(KeywordID.FocusX, "专注X", "如果你的专注有X点或更多，则启用额外效果。"),
        new KeywordData(KeywordID.DeactivateAura, "关闭（光环）", "当你失去台面上的光环牌时，光环效果将被关闭，牌会回到牌组。"),
        new KeywordData(KeywordID.MultipleWeaponUses, "多次使用武器", "使用次数超过1次的武器可以多次攻击然后才被放下。每次攻击后，不直接放下武器，而是将使用次数减少1。"),
        new KeywordData(KeywordID.MultipleSpellUses, "多次使用法术", "使用次数超过1次的法术可以多次施放然后才被放下。每次施法后，不直接放下法术，而是将使用次数减少1。"),
        new KeywordData(KeywordID.MultipleScrollUses, "多次使用法术", "使用次数超过1次的卷轴可以多次施放然后才被放下。每次施法后，不直接放下卷轴，而是将使用次数减少1。"),
        new KeywordData(KeywordID.Sins, "罪孽", "罪孽是有负面效果的特殊卡牌，包括：虚荣、愤怒、欲望、贪婪、怠惰和轻率。"),
        new KeywordData(KeywordID.Equip, "装备", "卡牌被放到牌堆最上方"),
        new KeywordData(KeywordID.Prepare, "准备", "卡牌被放到牌堆上"),
        new KeywordData(KeywordID.Rounding, "省略小数", "所有除法运算的结果都会省略小数"),
        new KeywordData(KeywordID.Final, "决定", "这一行为无法被撤销"),
        new KeywordData(KeywordID.OverkillX, "矫枉过正X", "当对怪物造成的额外伤害达到或超过X时，会启用额外效果。"),
        new KeywordData(KeywordID.BossImmunity, "头目免疫", "当房间里有其他怪物时，头目免疫所有伤害（无论是否翻转）。"),
        new KeywordData(KeywordID.Replaceable, "可更换", "与这张卡互动后，它会被从英雄牌库中抽出的另一张卡取代。"),
        new KeywordData(KeywordID.FireDamage, "火灾损失", "这张卡造成火焰伤害。"),
        new KeywordData(KeywordID.TeleportCharge, "传送", "传送允许你的英雄传送到棋盘上其他无法到达的空白点。传送后，可用费用数量减少1。"),
        new KeywordData(KeywordID.Stealth, "隐身", "当你的英雄具有隐身能力时，怪物不会攻击或追击。每回合结束时隐匿性减少1。当攻击怪物时它会被完全移除。"),
        new KeywordData(KeywordID.ActiveEffect, "活性效果", "此卡具有主动效果，只要满足所述条件即可触发。"),
        new KeywordData(KeywordID.Armor, "护甲", "装备护甲牌会让你拥有防御，可以用来减少受到攻击的伤害。防御值降为0的护甲牌会回到牌组中。"),
        new KeywordData(KeywordID.Arcana, "法器", "装备法器牌会让你拥有专注，可以用来减少受到攻击的伤害。专注值降为0的秘法牌会回到牌组中。"),
        new KeywordData(KeywordID.Weapon, "武器", "武器牌会让你拥有攻击力。装备武器牌会将其放在武器牌堆的最上方。"),
        new KeywordData(KeywordID.Scroll, "卷轴", "卷轴是拥有强大效果的卡牌，拾取时会立即施放。"),
        new KeywordData(KeywordID.Spell, "法术", "法术是有强大效果的卡牌，拾取时会准备施法，然后点击合适的目标就会施放。"),
        new KeywordData(KeywordID.Contraption, "装置", "装置是可以交互的中立牌。"),
        new KeywordData(KeywordID.Affliction, "痛苦", "痛苦是有负面效果的卡牌，且会一直留在你的牌组中，必须用手动方法移除。"),
        new KeywordData(KeywordID.Trinket, "饰品", "饰品会以不同方式改变游戏。和光环不同，饰品们会在房间开始时自动装备上而不会被放置在台面上。"),
        new KeywordData(KeywordID.Monster, "怪物", "怪物们阻挡你进入下一楼层。打败所有怪物就能进入出口。"),
        new KeywordData(KeywordID.Boss, "头目", "头目是非常危险的强大怪物。"),
        new KeywordData(KeywordID.Prop, "器物", "器物是台面上构成房间地形的中立卡牌。"),
        new KeywordData(KeywordID.Aura, "光环", "光环是能提供有益被动效果的卡牌，需要在台面上能够看见才能起效。拾取它们会将它们的效果关闭。"),
        new KeywordData(KeywordID.Hero, "英雄", "这是你的英雄！"),
        new KeywordData(KeywordID.LockedDoor, "锁住的门", "取得钥匙来解锁！"),
        new KeywordData(KeywordID.Door, "门", "门通向下一个房间。"),
        new KeywordData(KeywordID.Hallway, "过道", "过道通向下一个房间。进入过道会让你找到战利品，然后重新填满台面。"),
        new KeywordData(KeywordID.Exit, "出口", "离开这一楼层……"),
        new KeywordData(KeywordID.Backtrack, "走回头路", "走回头路会清空然后重新填满台面，但你需要付出一定代价。请尽量打败楼层中的所有怪物来避免这一情况的发生。走回头路刷新的房间不会有任何战利品。"),
        new KeywordData(KeywordID.Punishment, "惩罚", "惩罚是走回头路带来的后果。打败一层楼层中的所有怪物来避免受到惩罚。"),
        new KeywordData(KeywordID.Loot, "战利品", "战利品是你可以收集的卡牌。尽可能收集战利品，在楼层之间用它们来强化你的牌组。"),
        new KeywordData(KeywordID.Potion, "药水", "药水卡是消耗品，通常会产生积极的效果。 药水卡保留在你的牌组中，但在使用一次后就会被销毁。"),
        new KeywordData(KeywordID.Sin, "罪孽", "罪孽是有负面效果的卡牌。它们可以被洗入你的牌组。"),
        new KeywordData(KeywordID.Hidden, "隐藏", "还没有被翻开的卡牌无法交互。将你的英雄移动到它旁边来翻开它。"),
        new KeywordData(KeywordID.ValidSpellTargetHealth, "法术适用目标", "桌上任何已翻开并具有生命的牌，英雄除外。"),
        new KeywordData(KeywordID.ValidSpellTargetEmpty, "法术适用目标", "台面上任意一个空格。"),
        new KeywordData(KeywordID.ValidSpellTargetScroll, "法术适用目标", "台面上任意一张已经翻开的卷轴牌。"),
        new KeywordData(KeywordID.ValidSpellTargetHero, "法术适用目标", "仅限英雄。"),
        new KeywordData(KeywordID.ValidSpellTargetTeleport, "法术适用目标", "没有直接目标。法术在传送后触发。"),
        new KeywordData(KeywordID.QuestItem, "任务物品", "这张卡是任务的一部分。"),
        new KeywordData(KeywordID.Quest, "任务", "任务卡代表当前任务。完成任务即可获得奖励。"),
        new KeywordData(KeywordID.ImmunityToWeaponAttacks, "武器免疫", "此卡对武器攻击造成的伤害免疫。"),
        new KeywordData(KeywordID.ImmunityToAuras, "光环免疫", "此卡对光环的伤害免疫。"),
        new KeywordData(KeywordID.ImmunityToFire, "火灾免疫", "此卡对火焰伤害免疫。"),
        new KeywordData(KeywordID.ImmunityToHoly, "神圣免疫", "此卡免疫神圣伤害。"),
        new KeywordData(KeywordID.ImmunityToLightning, "闪电免疫", "此卡免疫闪电伤害。"),
        new KeywordData(KeywordID.ImmunityToPoison, "中毒免疫", "此卡对毒伤害免疫。"),
        new KeywordData(KeywordID.ImmunityToPush, "推动免疫", "此卡不会被推挤。"),
        new KeywordData(KeywordID.ImmunityToScrolls, "卷轴免疫", "此卡对卷轴的伤害免疫。"),
        new KeywordData(KeywordID.ImmunityToSleep, "沉睡免疫", "此卡对睡眠免疫。"),
        new KeywordData(KeywordID.ImmunityToSpells, "法术免疫", "此卡对法术的伤害免疫。"),
        new KeywordData(KeywordID.ImmunityToTrinkets, "饰品免疫", "此卡对饰品的伤害免疫。"),
        new KeywordData(KeywordID.MovementTypeWalkOnlyStraightTowardsHero4Neighbor, "怪物的動作", "怪物可以向你的英雄移动，每次移动一个位置。怪物更喜欢向上/向下移动，而不是向左/向右移动。"),
        new KeywordData(KeywordID.MovementTypeWalkOnlyDiagonalTowardsHero8Neighbor, "怪物的動作", "怪物可以沿对角线方向朝你的英雄移动，每次移动一个位置。怪物更喜欢向上/向下移动，而不是向左/向右移动。"),
        new KeywordData(KeywordID.MovementTypeWalkStraightAndDiagonalTowardsHero4Neighbor, "怪物的動作", "怪物可以沿对角线或直线向你的英雄移动，每次移动一个点。相比左/右，怪物更喜欢上下移动。"),
      }.ToDictionary(e => e.ID);
  }
}
