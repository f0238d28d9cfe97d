/*
 * A Button that draws its caption through a child RichTextLabel, so the caption can use BBCode.
 * Each frame it clears the Button's own text, copies LabelText into the label, syncs sizes, picks
 * the theme colour for the current state and moves the content down 3 pixels while pressed. Being
 * a Tool script, it also does this in the editor.
 */
using Godot;

namespace CardStuff.Nodes
{
    [Tool]
    public class RichButtonNode : Button
    {
        [Export(PropertyHint.PlaceholderText)]
        public string LabelText = @"[center]test";
        CenterContainer centerContainer;
        RichTextLabel label;

        public override void _Ready()
        {
            centerContainer = GetNode<CenterContainer>("%CenterContainer");
            label = GetNode<RichTextLabel>("%Label");
            // The label uses the button's theme font so both render alike.
            Font font = GetFont("font");
            label.AddFontOverride("normal_font", font);
        }
        
        public override void _Process(float delta)
        {
            // Clearing the built-in text stops it from drawing under the rich label.
            Text = "";
            label.BbcodeText = LabelText;
            label.RectMinSize = new Vector2(RectSize.x, 0);
            // The label width follows the button, and the button's minimum height follows the
            // label, so wrapped text makes the button taller.
            RectMinSize = new Vector2(0, label.RectSize.y);
            if (Disabled)
            {
                label.AddColorOverride("default_color", GetColor("font_color_disabled"));
            }
            else if (IsHovered())
            {
                label.AddColorOverride("default_color", GetColor("font_color_hover"));
            }
            else
            {
                label.AddColorOverride("default_color", GetColor("font_color"));
            }

            if (Pressed)
            {
                centerContainer.MarginTop = 3;
            }
            else
            {
                centerContainer.MarginTop = 0;
            }
            centerContainer.MarginBottom = -3;
        }
    }
}
