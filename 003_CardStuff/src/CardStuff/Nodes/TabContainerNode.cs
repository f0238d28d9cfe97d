/*
 * Makes a tab container keyboard-navigable. It tracks whether it holds focus through the
 * viewport's focus-changed signal and tints the selected tab title while focused. Only while
 * focused, left or right moves to the nearest enabled tab and down sends focus into the current
 * tab's content.
 */
using Base.Utils;
using Godot;

namespace CardStuff.Nodes
{
    internal class TabContainerNode : TabContainer
    {
        private bool focused;

        public override void _Ready()
        {
            base._Ready();

            focused = false;
            FocusMode = FocusModeEnum.All;

            GetViewport().Connect("gui_focus_changed", this, nameof(OnFocusChanged));
        }

        private void OnFocusChanged(Control node)
        {
            if (node == this)
            {
                focused = true;
                AddColorOverride("font_selected_color", Godot.Colors.Cyan);
            }
            else
            {
                focused = false;
                RemoveColorOverride("font_selected_color");
            }
        }

        public override void _Input(InputEvent @event)
        {
            if (!focused)
                return;

            int newTab = CurrentTab;
            // Skips disabled tabs. For example, with tabs 0–3, current tab 1 and tab 2 disabled,
            // it moves to tab 3. If tabs 2 and 3 are both disabled, the loop ends without changing
            // the tab or accepting the event.
            if (@event.IsActionPressed("ui_right"))
                while (newTab < GetTabCount() - 1)
                {
                    newTab = Mathf.Clamp(newTab + 1, 0, GetTabCount());
                    if (!GetTabDisabled(newTab))
                    {
                        CurrentTab = newTab;
                        AcceptEvent();
                        return;
                    }
                }
            else if (@event.IsActionPressed("ui_left"))
                while (newTab > 0)
                {
                    newTab = Mathf.Clamp(newTab - 1, 0, GetTabCount());
                    if (!GetTabDisabled(newTab))
                    {
                        CurrentTab = newTab;
                        AcceptEvent();
                        return;
                    }
                }
            else if (@event.IsActionPressed("ui_down"))
                if (GetTabControl(newTab).GrabFocusRecursive() != null)
                    AcceptEvent();
        }
    }
}
