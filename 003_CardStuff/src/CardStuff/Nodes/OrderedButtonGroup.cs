using System.Collections.Generic;
using Godot;

namespace CardStuff.Nodes
{
    /// <summary>
    /// A ButtonGroup that remembers the order its buttons were added in, so a button's index is its
    /// level.
    /// </summary>
    public class OrderedButtonGroup
    {
        private readonly ButtonGroup group = new ButtonGroup();
        private readonly List<Button> buttons = new List<Button>();

        public void Add(Button button)
        {
            button.Group = group;
            buttons.Add(button);
        }

        public Button GetButtonByIndex(int index) => buttons[index];

        public int GetPressedButtonIndex() => buttons.FindIndex(b => b.Pressed);
    }
}
