/*
 * While the popup is showing, this swallows released navigation, accept, inspect and undo actions
 * so no other unhandled-input handler gets them, and it closes the popup on a released cancel;
 * pressed events and a hidden popup are left alone.
 */
using Godot;

namespace CardStuff.Nodes {
  public class IngameMenuPopupNode : PopupPanel {
    public override void _UnhandledInput(InputEvent @event) {
      if (Visible) {
        if (@event.IsActionReleased("ui_left") || @event.IsActionReleased("ui_right") || @event.IsActionReleased("ui_up") || @event.IsActionReleased("ui_down")) {
          AcceptEvent();
        } else

        if (@event.IsActionReleased("ui_accept")) {
          AcceptEvent();
        } else
        if (@event.IsActionReleased("ui_inspect")) {
          AcceptEvent();
        } else
        if (@event.IsActionReleased("ui_undo")) {
          AcceptEvent();
        } else
        if (@event.IsActionReleased("ui_cancel")) {
          AcceptEvent();
          Hide();
        }
      }
    }
  }
}
