using System.Collections.Generic;
using Godot;
using Array = Godot.Collections.Array;
using Directory = Godot.Directory;
using Base.Utils;

namespace CardStuff.Utils
{
    public static class GifUtils
    {
        private static readonly List<Image> frames = new List<Image>();
        private static bool isRunning = false;
        private static float frameAccum = 0f;
        private static int renderedFrameIndex = 0;
        /// <summary>
        /// Capture keeps only ticks divisible by this; 2 means every other 60 Hz tick, about 30
        /// captured frames per second.
        /// </summary>
        private static int frameSkip = 2;
        private static Image mouseCursor = null;
        private static Rect2 crop;
        
        /// <summary>
        /// Pool of crop-sized images, refilled in Start and used by Process when cropping.
        /// </summary>
        private static readonly global::System.Collections.Generic.Queue<Image> imagePool = new global::System.Collections.Generic.Queue<Image>();
        
        /// <summary>
        /// A default crop has zero size, which turns off cropping in Process.
        /// </summary>
        public static void Start(int skip = 2, Rect2 _crop = default)
        {
            frameSkip = skip;
            crop = _crop;

            if (mouseCursor == null)
            {
                // For some reason the mouse cursor texture has transparent pixels so we do the mask blit thing
                mouseCursor = ((Texture)ResourceLoader.Load("res://assets/Textures/mouse_cursor.png")).GetData();
            }

            var dir = new Directory();
            // Deletes plain files only; subfolders are left, and nothing is deleted if the folder
            // cannot be opened.
            if (dir.Open("user://gif/") == Error.Ok)
            {
                dir.ListDirBegin(false);
                var fileName = dir.GetNext();
                while (!fileName.Empty())
                {
                    if(!dir.CurrentIsDir())
                        dir.Remove(fileName);
                    fileName = dir.GetNext();
                }
            }

            frames.Clear();
            // Set to -1 so that tick 0 counts as new and can be captured on the first Process
            // call.
            renderedFrameIndex = -1;
            frameAccum = 0f;

            foreach (var i in imagePool)
            {
                i.Dispose();
            }

            imagePool.Clear();
            // Preallocates crop-sized images; each cropped frame takes one from the queue. Once the
            // queue is empty, new images are created as needed.
            for (var i = 0; i < 1000; i++)
            {
                var img = new Image();
                img.Create((int)crop.Size.x, (int)crop.Size.y, false, Image.Format.Rgba8);
                imagePool.Enqueue(img);
            }

            isRunning = true;
        }
        
        /// <summary>
        /// Does nothing until Start has set isRunning.
        /// </summary>
        public static void Process(Node n, float delta)
        {
            if (!isRunning)
                return;
            
            frameAccum += delta;
            
            // Converts elapsed seconds to a 60 Hz tick: 0.05 s gives tick 3.
            var frame = Mathf.FloorToInt(frameAccum*60);
            
            // Skips calls where the tick has not advanced, so higher frame rates do not capture
            // duplicates.
            if (frame <= renderedFrameIndex)
                return;
            // Only the exact tick is tested, so a slow frame can jump over a capture: with skip 2,
            // going from tick 3 straight to 5 captures nothing.
            if (frame % frameSkip == 0)
            {
                // Fixes for the weird upside-down images from the render
                var img = n.GetViewport().GetTexture().GetData();
                img.FlipY();
                
                // Crop, if we need to
                if (crop.Size.x > 0f)
                {
                    Image imgCrop;
                    if (imagePool.Count > 0)
                        imgCrop = imagePool.Dequeue();
                    else
                    {
                        imgCrop = new Image();
                        imgCrop.Create((int)crop.Size.x, (int)crop.Size.y, false, Image.Format.Rgba8);
                    }
                    imgCrop.BlitRect(img, crop, Vector2.Zero);
                    img = imgCrop;
                }
                
                // Render the mouse in, just because
                img.BlitRectMask(mouseCursor, mouseCursor, new Rect2(Vector2.Zero, mouseCursor.GetSize()), n.GetViewport().GetMousePosition()-crop.Position);

                frames.Add(img);
            }

            renderedFrameIndex = frame;
        }

        /// <summary>
        /// Toggles recording; when starting it uses the defaults, skip 2 and no crop.
        /// </summary>
        public static void StartStop()
        {
            if (isRunning)
            {
                End();
                return;
            }
            Start();
        }

        /// <summary>
        /// Runs ImageMagick's convert through WSL over every PNG in a fixed folder, writing
        /// output.gif there with the given size, delay and endless looping.
        /// </summary>
        public static void RunConversionToGif(int width, int height, int delay = 3)
        {
            var processStartInfo = new global::System.Diagnostics.ProcessStartInfo
            {
                FileName = $"wsl",
                Arguments =
                    $"-e bash -c \"convert -size {width}x{height} -delay {delay} -loop 0 '/mnt/c/Users/player/AppData/Roaming/Godot/app_userdata/Card Stuff/gif/*.png' '/mnt/c/Users/player/AppData/Roaming/Godot/app_userdata/Card Stuff/gif/output.gif'\"",
            };
            var process = global::System.Diagnostics.Process.Start(processStartInfo);
            // Blocks the calling thread by spinning until the conversion process exits.
            if (process != null)
                while(!process.HasExited) {}
        }

        /// <summary>
        /// With no frames captured it returns early and leaves isRunning set, so recording
        /// continues.
        /// </summary>
        public static void End()
        {
            if (frames.Empty())
            {
                return;
            }
            
            for (var i = 0; i < frames.Count; i++)
            {
                // Four-digit zero-padded names such as 0007.png keep the files sorted in capture
                // order for the wildcard used by the conversion.
                frames[i].SavePng($"user://gif/{i:D4}.png");
            }
            frames.Clear();
            isRunning = false;
        }
        
    }
}
