/*
 * Reports errors from inside the Godot scene. On ready it sets up the reporter with the
 * debug-build flag, whether any mods are loaded, and a delivery that sends HTTP requests as
 * children of this node. An unhandled exception is reported first, and then a two-second one-shot
 * timer quits the game with exit code -1. The delay gives the report request time to go out before
 * the process ends.
 */
using System;
using Godot;

namespace Base.O11Y
{
    public class O11YSingleton : Node
    {
        private readonly O11Y o11y = new O11Y();

        public override void _Ready()
        {
            o11y.Init("1.42.1", OS.IsDebugBuild(), CardStuff.Utils.ModLoader.LoadedMods.Count > 0,
                new O11YSinglethreadedGodotBugsnagDelivery(this));

            GD.UnhandledException += (sender, args) =>
            {
                o11y.Notify(args.Exception);

                var timer = new Timer()
                {
                    WaitTime = 2, OneShot = true
                };
                // The timer calls back by method name, so UnhandledExceptionWaitTimer must stay
                // public and keep this name.
                timer.Connect("timeout", this, nameof(UnhandledExceptionWaitTimer));
                AddChild(timer);
                timer.Start();
            };
        }

        public void UnhandledExceptionWaitTimer()
        {
            GetTree().Quit(-1);
        }

        public void RequestCompleted(int result, int response_code, string[] headers, byte[] body, Node child)
        {
            // The delivery binds the request node as the extra signal argument, so each finished
            // request detaches and frees itself here.
            RemoveChild(child);
            child.QueueFree();
        }

        public void Notify(Exception e)
        {
            o11y.Notify(e);
        }

        public void Breadcrumb(string message)
        {
            o11y.Breadcrumb(message);
        }
    }
}
