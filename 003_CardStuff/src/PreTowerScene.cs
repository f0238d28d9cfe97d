/*
 * Waits for a full left click, press then release, shows a click or tap hint depending on the
 * platform, and then switches to the floor transition scene.
 */
using Base.Utils;
using CardStuff.Utils;
using Godot;

public class PreTowerScene : Control
{
  private bool clicked;

  public override void _Ready()
  {
    GetNode<Label>("%ClickToContinue").Text = !Invariants.IsMobile() ? "Click to continue..." : "Tap to continue...";
  }

  public override void _PhysicsProcess(float delta)
  {
    if (Input.IsMouseButtonPressed((int) ButtonList.Left))
    {
      clicked = true;
    }

    if (clicked && !Input.IsMouseButtonPressed((int) ButtonList.Left))
    {
      GetTree().ChangeScene("res://scenes/floor_transition.tscn");
    }
  }
}
