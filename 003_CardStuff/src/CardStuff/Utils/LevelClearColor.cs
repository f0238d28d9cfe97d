/*
 * Maps a level target ID to a board-location type, and that type to an opaque background colour
 * used when the level is cleared. GetFromTargetID chains the two lookups. Types without a colour
 * case, Stone among them, get the default colour.
 */
using Core.Utils;
using Godot;

namespace CardStuff.Utils
{
  public static class LevelClearColor
  {
    /// <summary>
    /// For example, "cemeteryTower" maps to Gravel, and all six tutorial or fort IDs share Cellar.
    /// </summary>
    public static BoardLocationEntityComponent.Type GetBoardLocationTypeFromTargetID(string fauxTargetID)
    {
      // Unlisted IDs, including null, use Stone and therefore the default colour.
      return fauxTargetID switch {
        "paltryTower" => BoardLocationEntityComponent.Type.Wood,
        "shiftingTower" => BoardLocationEntityComponent.Type.Wood,
        "gatheringTower" => BoardLocationEntityComponent.Type.Stone,
        "cemeteryTower" => BoardLocationEntityComponent.Type.Gravel,
        "desertTower" => BoardLocationEntityComponent.Type.Sand,
        "darkTower" => BoardLocationEntityComponent.Type.Dark,
        "tutorialKnightA" or "fortOfChange" or "tutorialRogueA" or "tutorialRogueB" or "tutorialMageA" or "tutorialMageB" => BoardLocationEntityComponent.Type.Cellar,
        _ => BoardLocationEntityComponent.Type.Stone,
      };
    }

    /// <summary>
    /// For example, "desertTower" gives Sand and then (0.14, 0.09, 0, 1). "gatheringTower" gives
    /// Stone, which falls to the default (0, 0.1, 0.14, 1).
    /// </summary>
    public static Color GetFromTargetID(string fauxTargetID)
    {
      return LevelClearColor.GetFromBoardLocationType(LevelClearColor.GetBoardLocationTypeFromTargetID(fauxTargetID));
    }

    /// <summary>
    /// Every colour returned has alpha 1. Stone and any type not listed here return GetDefault.
    /// </summary>
    public static Color GetFromBoardLocationType(BoardLocationEntityComponent.Type blType)
    {
      return blType switch {
        BoardLocationEntityComponent.Type.Wood => new Color(
          r: 0.14f,
          g: 0.12f,
          b: 0.0f,
          a: 1),
        BoardLocationEntityComponent.Type.Gravel => new Color(
          r: 0.1f,
          g: 0.1f,
          b: 0.14f,
          a: 1f),
        BoardLocationEntityComponent.Type.Sand => new Color(
          r: 0.14f,
          g: 0.09f,
          b: 0.0f,
          a: 1f),
        BoardLocationEntityComponent.Type.Cellar => new Color(
          r: 0.0f,
          g: 0.08f,
          b: 0.0f,
          a: 1f),
        BoardLocationEntityComponent.Type.Dark => new Color(
          r: 0.0625f,
          g: 0.025f,
          b: 0.09f,
          a: 1f),
        _ => LevelClearColor.GetDefault(),
      };
    }

    public static Color GetDefault()
    {
      return new Color(0f, 0.1f, 0.14f, 1f);
    }
  }
}
