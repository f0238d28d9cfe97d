/*
 * Runs the level-sharing client calls against a local level server on a free loopback port, one
 * server per test instance. The constructor points the client at that server through
 * LEVELS_API_URL and gives each test its own user data directory and meta save. It also attaches a
 * node to a fresh scene tree; that node is passed to every client call. The helpers block on each
 * returned task by stepping the tree, so replies arrive while frames run. The tests then read back
 * listings to check names, content, ratings, difficulty and sort orders.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using APIBase;
using APIBase.DTO;
using Base.Board;
using Base.Card;
using CardStuff.Service;
using CardStuff.Utils;
using Godot;
using Xunit;

namespace CardStuff.Tests.Levels
{
    // The level-sharing jobs through APIClient, against the level server stand-in started on a free loopback port.
    [Collection("ContextIDCreator")]
    public class LevelSharingTests : IDisposable
    {
        readonly LevelServer server;
        readonly APIClient client;
        readonly SceneTree tree = new SceneTree();
        readonly Node root = new Node();
        MetaSaveStateV10 meta;

        // The level server stand-in on a free loopback port.
        internal static (LevelServer, int) StartServer()
        {
            // Port 0 makes the OS pick a free port; the probe is stopped right away so LevelServer
            // can bind that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var server = new LevelServer(port);
            // A background thread keeps the server loop from holding the test process open once
            // the tests end.
            new Thread(server.Run) { IsBackground = true }.Start();
            return (server, port);
        }

        public LevelSharingTests()
        {
            (server, var port) = StartServer();
            // The variable is set only around the APIClient constructor and then restored to its
            // earlier value, null included; the test relies on the client taking the URL at
            // construction.
            var old = Environment.GetEnvironmentVariable("LEVELS_API_URL");
            try
            {
                Environment.SetEnvironmentVariable("LEVELS_API_URL", "http://127.0.0.1:" + port);
                client = new APIClient();
            }
            finally
            {
                Environment.SetEnvironmentVariable("LEVELS_API_URL", old);
            }
            // A unique user directory keeps each test's meta save apart, so meta starts from
            // whatever LoadOrDefault gives for an empty directory.
            OS.UserDataDir = Path.Combine(Path.GetTempPath(), "cardstuff-levels-" + Guid.NewGuid().ToString("N"));
            meta = MetaSaveSystem.LoadOrDefault();
            tree.Root.AddChild(root);
            tree.Init();
        }

        /// <summary>
        /// xUnit builds a new instance for each test, so each test starts and stops its own server.
        /// </summary>
        public void Dispose() => server.Stop();

        // Runs frames, as the engine would, until the client's answer has come.
        T Wait<T>(Task<T> task)
        {
            while (!task.IsCompleted) tree.Iteration(1 / 60f);
            return task.Result;
        }

        /// <summary>
        /// Submits three slots, hammer at level 0, an empty slot and knife at level 1, with the
        /// single solution location (1, 2); the listing encodes them as hammer0;;knife1.
        /// </summary>
        bool Submit(string name) => Wait(client.SubmitLevel(root, new[] { new CardDataID("hammer"), new CardDataID(), new CardDataID("knife", 1) }, name,
            new[] { BoardLocation.Create(1, 2) }, meta));

        LevelResponse[] Levels(LevelSortOrder order = LevelSortOrder.CreationDate) => Wait(client.GetLevels(root, order));

        void Complete(LevelResponse level, params bool[] thumbsUp)
        {
            // Makes one completion call per flag and asserts each succeeds; true counts as a
            // thumbs up.
            foreach (var up in thumbsUp) Assert.True(Wait(client.MarkLevelAsCompleted(root, meta, level.Id, up, 30000)));
        }

        void Attempt(LevelResponse level, int times)
        {
            for (int i = 0; i < times; i++) Assert.True(Wait(client.AddAttempt(root, meta, level.Id, 30000)));
        }

        [Fact]
        public void SubmittedLevelIsListedUnderItsCreatorsName()
        {
            Assert.True(Submit("Crypt of rats"));
            // The username changes after the level was submitted, yet the listing shows the new
            // name, so the creator's name is read at listing time.
            meta = meta.UpdateFauxUsername("rat king");
            Assert.True(Wait(client.UpdateUser(root, meta)));

            var level = Assert.Single(Levels());
            Assert.Equal("Crypt of rats", Encodings.DecodeLevelName(level.NameBase64));
            Assert.Equal("hammer0;;knife1", Encodings.DecodeLevelContent(level.ContentBase64));
            Assert.Equal(Encodings.EncodeLevelSolutionForSubmission(new[] { BoardLocation.Create(1, 2).ToInt() }), level.SolutionBase64);
            Assert.Equal("rat king", Encodings.DecodeUsername(level.CreatorUsernameBase64));
            Assert.Equal(UserPlatform.PC, level.UserPlatform);
        }

        [Fact]
        public void LevelWithARefusedNameIsRefused()
        {
            // Both names are refused and neither level is stored, so the listing stays empty.
            Assert.False(Submit("Cave"));
            Assert.False(Submit("A name longer than allowed"));
            Assert.Empty(Levels());
        }

        [Fact]
        public void CompletionChangesTheRatingAndAttemptsTheDifficulty()
        {
            Submit("Crypt of rats");
            var level = Levels().Single();
            // With no completions the score rating is null; after one thumbs-up completion it must
            // equal ScoreRatings(1, 1).
            Assert.Null(APIBase.Utils.ScoreRatings(level.ThumbsUp, level.Completions));

            Complete(level, true);
            level = Levels().Single();
            Assert.Equal(APIBase.Utils.ScoreRatings(1, 1), APIBase.Utils.ScoreRatings(level.ThumbsUp, level.Completions));
            // Difficulty stays null with one completion and no attempts; two attempts then give
            // DifficultyRatings(1, 2).
            Assert.Null(APIBase.Utils.DifficultyRatings(level.Completions, level.Attempts));

            Attempt(level, 2);
            level = Levels().Single();
            Assert.Equal(APIBase.Utils.DifficultyRatings(1, 2), APIBase.Utils.DifficultyRatings(level.Completions, level.Attempts));
            // Completing an unknown level id returns false.
            Assert.False(Wait(client.MarkLevelAsCompleted(root, meta, Guid.NewGuid(), true, 30000)));
        }

        [Fact]
        public void EachOrderingSorts()
        {
            foreach (var name in new[] { "Level A", "Level B", "Level C" }) Submit(name);
            var byName = Levels().ToDictionary(l => Encodings.DecodeLevelName(l.NameBase64));
            Complete(byName["Level A"], true);
            // The resulting counts: A has 1 completion with 1 up and 2 attempts, B has 3
            // completions all up, and C has 2 completions both down and 2 attempts.
            Complete(byName["Level B"], true, true, true);
            Complete(byName["Level C"], false, false);
            Attempt(byName["Level A"], 2);
            Attempt(byName["Level C"], 2);

            // Reduces a listing to the last letter of each name: Level C, Level B, Level A gives
            // "CBA".
            string Order(LevelSortOrder o) => string.Concat(Levels(o).Select(l => Encodings.DecodeLevelName(l.NameBase64).Last()));
            // Newest first gives CBA. Rating puts B's three ups before A's one and C's downs last.
            // Completions give B (3), C (2), A (1). Difficulty puts A, with 1 completion in 2
            // attempts, before C, with 2 in 2, and B, with no attempts.
            Assert.Equal("CBA", Order(LevelSortOrder.CreationDate));
            Assert.Equal("BAC", Order(LevelSortOrder.RatingsOverall));
            Assert.Equal("BCA", Order(LevelSortOrder.CompletionsOverall));
            Assert.Equal("ACB", Order(LevelSortOrder.DifficultyHighest));
        }
    }
}
