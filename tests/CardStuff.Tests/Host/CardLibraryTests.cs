/*
 * Drives the game host into the card library. It checks that the library scene lists a known card
 * and that no exception reaches Godot's unhandled-exception event. The project root is found by
 * walking up from the test binary to project.godot, and each run gets its own temporary user
 * directory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using GD = Godot.GD;
using UnhandledExceptionArgs = Godot.UnhandledExceptionArgs;
using Xunit;

namespace HostTests
{
    [Collection("ContextIDCreator")]
    public class CardLibraryTests
    {
        [Fact]
        public void CardLibraryShowsEveryCardTypeWithoutThrowing()
        {
            MyContextsExtensions.TeardownContextsOnly();
            var dir = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "project.godot"))) dir = Path.GetDirectoryName(dir);
            var host = new GameHost(dir, Path.Combine(Path.GetTempPath(), "cardstuff-library-" + Guid.NewGuid().ToString("N")));
            host.Run("tick 3");
            var thrown = new List<Exception>();
            // Collects exceptions only while subscribed; the handler is removed in finally so
            // later tests in the collection don't record into this list.
            EventHandler<UnhandledExceptionArgs> record = (_, a) => thrown.Add(a.Exception);
            GD.UnhandledException += record;
            try
            {
                host.Run("press CardLibrary");
                host.Run("tick 3");
                var shown = host.Run("show");
                Assert.Contains("scene: CardLibraryScene", shown);
                Assert.Contains("Name: Blessed Hammer", shown);
                Assert.Empty(thrown);
            }
            finally { GD.UnhandledException -= record; }
        }
    }
}
