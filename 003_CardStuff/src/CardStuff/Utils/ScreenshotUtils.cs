using Godot;
using System;

namespace CardStuff.Utils
{
    public static class ScreenshotUtils
    {
        static Image mouseCursor = null;
        public static Error Save(Node node, bool includeMouseCursor = true)
        {
            return Save(node.GetViewport(), includeMouseCursor);
        }

        public static Error Save(Viewport viewport, bool includeMouseCursor = true, string filename = null)
        {
            var image = viewport.GetTexture().GetData();
            // Discord unfortunately doesn't allow us to pass flip_x, flip_y swap_xy for PNG images (warning: it works for viewport.Image)
            // So flip the image manually
            image.FlipY();

            if (includeMouseCursor)
            {
                if (mouseCursor == null)
                {
                    mouseCursor = ResourceLoader.Load<Texture>("res://assets/Textures/mouse_cursor.png").GetData();
                }
                // The cursor serves as its own mask, so its transparent pixels leave the
                // screenshot untouched. Its top-left corner lands at the mouse position.
                image.BlitRectMask(mouseCursor, mouseCursor, new Rect2(Vector2.Zero, mouseCursor.GetSize()), viewport.GetMousePosition());
            }

            if (filename == null)
            {
                // The name has one-second resolution, so two default saves within the same second
                // get the same name.
                filename = $"screenshot_{DateTime.Now.ToString("yyyyMMddHHmmss")}.png";
            }
            return image.SavePng($"user://{filename}");
        }
    }
}
