/*
 * Sends the window size, the maximized and fullscreen flags, the screen orientation and a language
 * to Invariants.Update. The first call, when the node is ready, uses "en"; after that it runs
 * every physics frame with the saved language.
 */
using Base.Utils;
using CardStuff.Utils;
using Godot;

namespace CardStuff.Utils
{
  /// <summary>
  ///   Updates invariants based on window state
  /// </summary>
  public class InvariantsAutoloader : Node
  {
    /// <inheritdoc />
    public override void _Ready()
    {
      Invariants.Update(OS.WindowSize, OS.WindowMaximized, OS.WindowFullscreen, OS.ScreenOrientation, "en");
    }

    /// <inheritdoc />
    public override void _PhysicsProcess(float delta)
    {
      try
      {
        var lang = OptionsService.GetOrDefault().Language;
        Invariants.Update(OS.WindowSize, OS.WindowMaximized, OS.WindowFullscreen, OS.ScreenOrientation, lang);
      }
      catch (global::System.Exception) { }
    }
  }
}
