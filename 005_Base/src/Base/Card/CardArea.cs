/*
 * Places a card can be, such as piles, board, gear slots, shop areas, and numbered hand, stage and
 * other slots.
 */
namespace Base.Card
{
    public enum CardArea
    {
        HeroDrawPile,
        EnemyDrawPile,
        Board,
        Trinkets,
        Quests,
        Graveyard,
        HeroGearArmor,
        HeroGearWeapon,
        OriginalDeck,
        Choose,
        Focus,
        Buy,
        Sell,
        Upgrade,
        HeroCard,
        hand_1,
        hand_2,
        hand_3,
        stage_1,
        other_1,
    }
}
