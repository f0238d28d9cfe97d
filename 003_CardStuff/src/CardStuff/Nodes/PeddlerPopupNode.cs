/*
 * Buy-card vendor whose price range is 30 to 80 for every card offered.
 */
using Base.Card;
using CardStuff.Analytics;
using CardStuff.Card;
using Godot;
using Entitas;
using Core.Card;

namespace CardStuff.Nodes {
  public class PeddlerPopupNode : BaseBuyCardVendorPopupNode {
    protected override (int, int) GetBuyCostRange(GameEntity card) {
      return (30, 80);
    }
  }
}
