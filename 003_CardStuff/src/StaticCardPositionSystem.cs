/*
 * Each frame, places every card that is not mid-move at its resting spot and sets its scale and
 * its Y rotation from the flip flag. Board cards go to their board cell. Armor and weapon gear
 * stack, with full offsets for the first cards and thin border offsets after them. Draw piles,
 * trinkets and quests sit 40 pixels above their bottom centers. Cards in any other area are hidden
 * off screen.
 */
using Base.Utils;
using Entitas;
using Godot;
using Card = Base.Card;

public class StaticCardPositionSystem : IExecuteSystem
{
    private readonly IGroup<GameEntity> group;
    
    public StaticCardPositionSystem(Contexts contexts)
    {
        group = contexts.game.GetGroup(GameMatcher.AllOf(GameMatcher.Card).AnyOf(GameMatcher.BoardLocation, GameMatcher.CardMove, GameMatcher.CardArea, GameMatcher.CardInPileIndex));
    }
    
    public void Execute()
    {
        foreach (var card in group.GetEntities())
        {
            // Cards that carry CardMove are skipped, so this system does not override them while
            // they have it.
            if (!card.hasCardMove)
            {
                // This is the step between stacked cards. In portrait it is a quarter of the card
                // height, rounded to whole art pixels, plus two art pixels: a height of 208 at
                // scale 4 gives round(13)·4 + 8 = 60.
                var cardHeightTop = Invariants.PortraitMode ? Godot.Mathf.Round(Invariants.CardSizeScreen.y * 0.25f / Invariants.PixelartScale) * Invariants.PixelartScale + Invariants.PixelartScale * 2 : Invariants.CardTopHeight + Invariants.PixelartScale;
                var borderDeltaPerCard = Invariants.PixelartScale * 2;

                // Portrait stacks along x and landscape stacks along y.
                var cardDelta = Invariants.PortraitMode ? new Vector2(cardHeightTop, 0) : new Vector2(0, cardHeightTop);
                var borderDelta = Invariants.PortraitMode ? new Vector2(borderDeltaPerCard, 0) : new Vector2(0, borderDeltaPerCard);

                if (card.hasBoardLocation)
                {
                    card.ReplacePosition(ScreenPositionUtils.CalculateBoardPositionScreen(card.boardLocation.location));
                    card.ReplaceScale(1);
                }
                else if (card.cardArea.Area == Card.CardArea.HeroGearArmor)
                {
                    Vector2 topLeftGearPosition =
                        ScreenPositionUtils.CalculateHeroGearPositionScreen(Card.CardArea.HeroGearArmor);
                    // Indices below MaxFullSizeCardsInStack-1 use full steps and the rest use only
                    // border steps: with a max of 3, index 5 gives 2 full steps and 3 border
                    // steps. Flipping x makes armor stack rightward in portrait, while in
                    // landscape it still moves up.
                    Vector2 cardPositionDelta = Mathf.Min(card.cardInPileIndex.index,
                            Invariants.MaxFullSizeCardsInStack - 1)
                        * cardDelta * new Vector2(-1, 1);
                    Vector2 borderPositionDelta = Mathf.Max(
                            card.cardInPileIndex.index - (Invariants.MaxFullSizeCardsInStack - 1), 0)
                        * borderDelta * new Vector2(-1, 1);
                    card.ReplacePosition(topLeftGearPosition - cardPositionDelta - borderPositionDelta);
                    card.ReplaceScale(1);
                }
                else if (card.cardArea.Area == Card.CardArea.HeroGearWeapon)
                {
                    Vector2 bottomLeftGearPosition =
                        ScreenPositionUtils.CalculateHeroGearPositionScreen(Card.CardArea.HeroGearWeapon);
                    // Without the x flip, weapon cards stack leftward in portrait and upward in
                    // landscape.
                    Vector2 cardPositionDelta = Mathf.Min(card.cardInPileIndex.index,
                        Invariants.MaxFullSizeCardsInStack - 1) * cardDelta;
                    Vector2 borderPositionDelta = Mathf.Max(
                            card.cardInPileIndex.index - (Invariants.MaxFullSizeCardsInStack - 1), 0)
                        * borderDelta;
                    card.ReplacePosition(bottomLeftGearPosition - cardPositionDelta - borderPositionDelta);
                    card.ReplaceScale(1);
                }
                else if (card.cardArea.Area == Card.CardArea.HeroDrawPile)
                {
                    card.ReplacePosition(ScreenPositionUtils.CalculateDrawPileBottomCenterPositionScreen(Card.CardArea.HeroDrawPile) + new Vector2(0, -40));
                    // Draw piles are shown at half scale.
                    card.ReplaceScale(0.5f);
                }
                else if (card.cardArea.Area == Card.CardArea.EnemyDrawPile)
                {
                    card.ReplacePosition(ScreenPositionUtils.CalculateDrawPileBottomCenterPositionScreen(Card.CardArea.EnemyDrawPile) + new Vector2(0, -40));
                    card.ReplaceScale(0.5f);
                }
                else if (card.cardArea.Area == Card.CardArea.Trinkets)
                {
                    card.ReplacePosition(ScreenPositionUtils.CalculateTrinketsBottomCenterPositionScreen() + new Vector2(0, -40));
                    card.ReplaceScale(1);
                } 
                else if (card.cardArea.Area == Card.CardArea.Quests)
                {
                    card.ReplacePosition(ScreenPositionUtils.CalculateQuestsBottomCenterPositionScreen() + new Vector2(0, -40));
                    card.ReplaceScale(1);
                }
                else
                {
                    // Cards in an unknown area are parked off screen at scale 0.
                    card.ReplacePosition(new Vector2(-100f, -100f));
                    card.ReplaceScale(0);
                }

                // Flipped cards get zero rotation about Y; unflipped cards are turned half a
                // revolution.
                if (card.isCardFlipped)
                {
                    card.ReplaceRotation(new Quat(new Vector3(0, 1, 0), 0));
                }
                else
                {
                    card.ReplaceRotation(new Quat(new Vector3(0, 1, 0), Mathf.Pi));
                }
            }
        }
    }
}
