/*
 * Holds one shared constant, the highest upgrade level, 9.
 */
namespace Core.Card {
public static class UpgradeableCardBehavior {

    public static int GlobalMaxUpgrade => 9;
}

}
