/*
 * A card-buying vendor popup that reports the same buy cost range, 10 to 20, whatever card it is
 * given.
 */
using Godot;

namespace CardStuff.Nodes {
    public class ApothecaryPopupNode : BaseBuyCardVendorPopupNode {
        protected override (int, int) GetBuyCostRange(GameEntity card) {
            return (10, 20);
        }
    }
}
