using Core.Utils;
using Godot;

namespace CardStuff.Utils
{
  /// <summary>
  /// Maps a level's target ID to a board location type, then to a dark background colour for the
  /// cleared level.
  /// </summary>
  public static class LevelClearColor
  {
    public static BoardLocationEntityComponent.Type GetBoardLocationTypeFromTargetID(string fauxTargetID)
    {
      // Unlisted IDs, including null, use DEFAULT and therefore the default colour.
      return fauxTargetID switch {
        "paltryTower" => BoardLocationEntityComponent.Type.MONSTERS,
        "shiftingTower" => BoardLocationEntityComponent.Type.MONSTERS,
        "gatheringTower" => BoardLocationEntityComponent.Type.DEFAULT,
        "cemeteryTower" => BoardLocationEntityComponent.Type.NPCS,
        "desertTower" => BoardLocationEntityComponent.Type.TRAPS,
        "darkTower" => BoardLocationEntityComponent.Type.DARKNESS,
        "tutorialKnightA" or "fortOfChange" or "tutorialRogueA" or "tutorialRogueB" or "tutorialMageA" or "tutorialMageB" => BoardLocationEntityComponent.Type.PROPS,
        _ => BoardLocationEntityComponent.Type.DEFAULT,
      };
    }

    public static Color GetFromTargetID(string fauxTargetID)
    {
      return LevelClearColor.GetFromBoardLocationType(LevelClearColor.GetBoardLocationTypeFromTargetID(fauxTargetID));
    }

    public static Color GetFromBoardLocationType(BoardLocationEntityComponent.Type blType)
    {
      return blType switch {
        BoardLocationEntityComponent.Type.MONSTERS => new Color(
          r: 0.14f,
          g: 0.12f,
          b: 0.0f,
          a: 1),
        BoardLocationEntityComponent.Type.NPCS => new Color(
          r: 0.1f,
          g: 0.1f,
          b: 0.14f,
          a: 1f),
        BoardLocationEntityComponent.Type.TRAPS => new Color(
          r: 0.14f,
          g: 0.09f,
          b: 0.0f,
          a: 1f),
        BoardLocationEntityComponent.Type.PROPS => new Color(
          r: 0.0f,
          g: 0.08f,
          b: 0.0f,
          a: 1f),
        BoardLocationEntityComponent.Type.DARKNESS => new Color(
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
