// A plain stand-in for the game's level-sharing server, which can't be had here. It answers the six endpoints that
// APIClient calls, with the DTOs of 001_APIBase, on http://127.0.0.1:PORT, keeps what it is sent in memory for its run
// and prints a line for each request. Start: dotnet run --project stubs/LevelServer -- PORT
// and point the game at it: LEVELS_API_URL=http://127.0.0.1:PORT
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using APIBase;
using APIBase.DTO;

public class LevelServer
{
    class Level { public LevelResponse R; public string Creator; }

    readonly HttpListener listener = new HttpListener();
    readonly List<Level> levels = new List<Level>();
    readonly Dictionary<string, string> usernames = new Dictionary<string, string>();
    readonly List<SendUserSnapshotRequest> snapshots = new List<SendUserSnapshotRequest>();

    public LevelServer(int port)
    {
        listener.Prefixes.Add($"http://127.0.0.1:{port}/");
        listener.Start();
    }

    public void Run()
    {
        while (listener.IsListening)
        {
            HttpListenerContext c;
            try { c = listener.GetContext(); }
            catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is InvalidOperationException) { return; }
            Handle(c);
        }
    }

    public void Stop() => listener.Close();

    static T Read<T>(string body) => JsonSerializer.Deserialize<T>(body) ?? throw new JsonException("no body");

    // The user ID as the server keys it: the platform's four bytes, then the ID the client sends.
    string User(string idWithoutPlatformBase64, UserPlatform platform, string usernameBase64 = null)
    {
        var id = Convert.ToBase64String(Encodings.CombineUserAndPlatformToUserID(Convert.FromBase64String(idWithoutPlatformBase64), platform));
        if (usernameBase64 != null) usernames[id] = usernameBase64;
        return id;
    }

    static string Scores(LevelResponse r) =>
        $"rating {Utils.ScoreRatings(r.ThumbsUp, r.Completions)?.ToString("0.00") ?? "N/A"}, difficulty {Utils.DifficultyRatings(r.Completions, r.Attempts)?.ToString("0.00") ?? "N/A"}";

    IEnumerable<Level> Sorted(LevelSortOrder order) => order switch
    {
        LevelSortOrder.RatingsOverall => levels.OrderByDescending(l => Utils.ScoreRatings(l.R.ThumbsUp, l.R.Completions) ?? -1),
        LevelSortOrder.CompletionsOverall => levels.OrderByDescending(l => l.R.Completions),
        LevelSortOrder.DifficultyHighest => levels.OrderByDescending(l => Utils.DifficultyRatings(l.R.Completions, l.R.Attempts) ?? -1),
        _ => levels.OrderByDescending(l => l.R.CreationDate),
    };

    void Handle(HttpListenerContext c)
    {
        int status = 200;
        object answer = null;
        string note = "";
        try
        {
            var body = new StreamReader(c.Request.InputStream).ReadToEnd();
            Level level;
            switch (c.Request.HttpMethod + " " + c.Request.Url.AbsolutePath)
            {
                case "GET /levels":
                    var order = Enum.Parse<LevelSortOrder>(c.Request.QueryString["ordering"] ?? "", true);
                    foreach (var l in levels) l.R.CreatorUsernameBase64 = usernames[l.Creator];
                    answer = Sorted(order).Select(l => l.R).ToArray();
                    note = $"{levels.Count} levels by {order}";
                    break;
                case "POST /level":
                    var submission = Read<LevelSubmissionRequest>(body);
                    var name = Encodings.DecodeLevelName(submission.NameBase64);
                    if (!Utils.IsValidLevelName(name)) { status = 400; note = $"refused level name \"{name}\""; break; }
                    level = new Level { Creator = User(submission.UserIdWithoutPlatformBase64, submission.UserPlatform, submission.UsernameBase64) };
                    level.R = new LevelResponse
                    {
                        Id = Guid.NewGuid(), NameBase64 = submission.NameBase64, ContentBase64 = submission.ContentBase64, SolutionBase64 = submission.SolutionBase64,
                        UserPlatform = submission.UserPlatform, CreationDate = DateTimeOffset.UtcNow, Version = 1,
                    };
                    levels.Add(level);
                    answer = new LevelCreatedResponse { Id = level.R.Id, Version = 1, CreatorId = Convert.FromBase64String(level.Creator), CreationDate = level.R.CreationDate };
                    note = $"stored level \"{name}\" {level.R.Id} by {Encodings.DecodeUsername(submission.UsernameBase64)}";
                    break;
                case "POST /user":
                    var user = Read<UpdateUserRequest>(body);
                    User(user.UserIdWithoutPlatformBase64, user.UserPlatform, user.UsernameBase64);
                    note = "user " + Encodings.DecodeUsername(user.UsernameBase64);
                    break;
                case "POST /completed-level":
                    var completed = Read<CompletedLevelRequest>(body);
                    if ((level = levels.Find(l => l.R.Id == completed.LevelId)) == null) { status = 404; break; }
                    User(completed.IdWithoutPlatformBase64, completed.Platform, completed.UsernameBase64);
                    level.R.Completions++;
                    if (completed.ThumbsUp) level.R.ThumbsUp++;
                    note = $"completion ({(completed.ThumbsUp ? "thumbs up" : "thumbs down")}) of {level.R.Id}: {Scores(level.R)}";
                    break;
                case "POST /attempt":
                    var attempt = Read<AttemptedLevelRequest>(body);
                    if ((level = levels.Find(l => l.R.Id == attempt.LevelId)) == null) { status = 404; break; }
                    User(attempt.IdWithoutPlatformBase64, attempt.Platform, attempt.UsernameBase64);
                    level.R.Attempts++;
                    note = $"attempt of {level.R.Id}: {Scores(level.R)}";
                    break;
                case "POST /user-snapshot":
                    var snapshot = Read<SendUserSnapshotRequest>(body);
                    snapshots.Add(snapshot);
                    note = $"stored snapshot {snapshots.Count} from {User(snapshot.IdWithoutPlatformBase64, snapshot.Platform)} (game version {snapshot.GameVersion}, meta {snapshot.MetaUserdata?.Length ?? 0} chars, run {snapshot.DungeonRunUserdata?.Length ?? 0} chars)";
                    break;
                default:
                    status = 404;
                    break;
            }
        }
        catch (Exception e) when (e is JsonException || e is FormatException || e is ArgumentException)
        {
            status = 400;
            note = e.Message;
        }
        Console.WriteLine($"{c.Request.HttpMethod} {c.Request.Url.PathAndQuery} {status} {note}");
        c.Response.StatusCode = status;
        var bytes = answer == null ? new byte[0] : Encoding.UTF8.GetBytes(JsonSerializer.Serialize(answer, answer.GetType()));
        if (answer != null) c.Response.ContentType = "application/json";
        c.Response.OutputStream.Write(bytes, 0, bytes.Length);
        c.Response.Close();
    }

    public static int Main(string[] args)
    {
        if (args.Length != 1 || !int.TryParse(args[0], out var port)) { Console.Error.WriteLine("usage: LevelServer PORT"); return 2; }
        var server = new LevelServer(port);
        Console.WriteLine($"level server stand-in on http://127.0.0.1:{port}/ (LEVELS_API_URL=http://127.0.0.1:{port})");
        server.Run();
        return 0;
    }
}
