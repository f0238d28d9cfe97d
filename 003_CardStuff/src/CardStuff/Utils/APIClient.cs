/*
 * Talks to a levels web service over HTTP using Godot HTTPRequest nodes. Each request adds a
 * temporary request node under the given root and connects its completion signal to a handler.
 * That handler frees the node and stores the result in a shared wrapper, while the caller polls
 * the wrapper every 0.1 seconds until it is filled or a time budget runs out. The public calls
 * build JSON bodies that identify the current user by platform and report success only on HTTP
 * 200. The service address comes from an environment variable, with a built-in fallback.
 */
using System;
using System.Buffers;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using APIBase;
using APIBase.DTO;
using CardStuff.Service;
using Godot;
using Newtonsoft.Json;

namespace CardStuff.Utils
{
    /// <summary>
    /// Holds the four values the completion signal delivers: Godot's result code, the HTTP status,
    /// the response headers and the raw body.
    /// </summary>
    public class RequestResult
    {
        public readonly int result;
        public readonly int response_code;
        public readonly string[] headers;
        public readonly byte[] body;

        public RequestResult(int result, int response_code, string[] headers, byte[] body)
        {
            this.result = result;
            this.response_code = response_code;
            this.headers = headers;
            this.body = body;
        }
    }

    /// <summary>
    /// Derives from Godot's Reference so it can be bound as an extra signal argument. The polling
    /// loops wait for result to become non-null.
    /// </summary>
    public class RequestResultWrapper : Reference
    {
        public RequestResult result;
    }

    public class MyHTTPRequest : HTTPRequest
    {
        /// <summary>
        /// Signal handler: the first four parameters come from request_completed and the last three
        /// are the values bound at connect time. It detaches and frees the request node before
        /// publishing the result, so each node serves one request.
        /// </summary>
        public void RequestCompleted(int result, int response_code, string[] headers, byte[] body, Node child, Node root, RequestResultWrapper rrw)
        {
            root.RemoveChild(child);
            child.QueueFree();
            rrw.result = new RequestResult(result, response_code, headers, body);
        }
    }
    public class APIClient
    {
        /// <summary>
        /// Passed to every request as the SSL validation flag.
        /// </summary>
        private readonly bool validateSSL = true;
        /// <summary>
        /// An unset or empty environment variable falls back to the built-in address.
        /// </summary>
        private readonly string url = OS.GetEnvironment("LEVELS_API_URL") is var u && u != "" ? u : "https://levels.example";

        private async Task<RequestResult> GetRequest(Node root, string fullURL)
        {
            MyHTTPRequest req = new MyHTTPRequest();
            root.AddChild(req);
            RequestResultWrapper rrw = new RequestResultWrapper();
            // The bound values are appended after the signal's own four arguments, which matches
            // the parameter order of RequestCompleted.
            req.Connect("request_completed", req, nameof(MyHTTPRequest.RequestCompleted), SignalUtils.BindParams(req, root, rrw));
            Error ret = req.Request(fullURL, null, this.validateSSL, HTTPClient.Method.Get);
            if (ret != Error.Ok)
            {
                throw new Exception(ret.ToString());
            }

            // A fixed 30 second budget spent in 100 ms polls, which gives at most 300 waits before
            // giving up.
            int timeout = 30000;
            
            while (rrw.result == null)
            {
                await root.ToSignal(root.GetTree().CreateTimer(0.1f), "timeout");
                // Each timer wait is counted as exactly 100 ms, whatever time actually passed.
                timeout -= 100;
                if (timeout <= 0)
                {
                    // A timeout returns null, which every public caller treats the same as a
                    // non-200 status.
                    return null;
                }
            }

            return rrw.result;
        }

        private async Task<RequestResult> PostJSONRequest(Node root, string fullURL, string requestData, int timeoutMilli)
        {
            MyHTTPRequest req = new MyHTTPRequest();
            root.AddChild(req);
            RequestResultWrapper rrw = new RequestResultWrapper();
            req.Connect("request_completed", req, nameof(MyHTTPRequest.RequestCompleted), SignalUtils.BindParams(req, root, rrw));
            Error ret = req.Request(fullURL, new string[]{"Content-Type: application/json"}, this.validateSSL, HTTPClient.Method.Post, requestData);
            if (ret != Error.Ok)
            {
                throw new Exception(ret.ToString());
            }

            // Polls the same way as GetRequest but with a budget chosen by the caller. A budget of
            // 100 or less allows a single 0.1 second wait.
            int timeout = timeoutMilli;

            while (rrw.result == null)
            {
                await root.ToSignal(root.GetTree().CreateTimer(0.1f), "timeout");
                timeout -= 100;
                if (timeout <= 0)
                {
                    return null;
                }
            }

            return rrw.result;
        }
        
        public async Task<LevelResponse[]> GetLevels(Node root, LevelSortOrder sortOrder)
        {
            // The sort order enum goes into the query string by its name.
            RequestResult res = await GetRequest(root, $"{url}/levels?ordering={sortOrder}");
            // Null means a timeout or a non-200 status; callers get no further detail.
            if (res == null || res.response_code != 200)
            {
                return null;
            }
            // The body is decoded as UTF-8 and parsed as a JSON array of levels.
            string resString = Encoding.UTF8.GetString(res.body);
            return JsonConvert.DeserializeObject<LevelResponse[]>(resString);
        }

        /// <summary>
        /// Returns the user's ID (base64, without a platform prefix), a display name and the
        /// platform. Android, iOS, web and non-Steam desktop builds use the locally saved faux ID
        /// and faux name. When the saved name is null or empty, they fall back to an anonymous
        /// label for their platform. A Steam build uses the Steam user ID and persona name.
        /// </summary>
        public (string, string, UserPlatform) GetCurrentUser(Node node, MetaSaveStateV10 m)
        {
            //Android and iOS use faux usernames currently because we just don't use steam
            string emptyOrBase64IDWithoutPlatform;
            string username;
            UserPlatform userPlatform;
            if (OS.GetName() == "Android")
            {
                string id = m.FauxUserID;
                emptyOrBase64IDWithoutPlatform = Convert.ToBase64String(Encoding.UTF8.GetBytes(id));
                username = "Anonymous Android";
                if (m.FauxUsername != null && m.FauxUsername != "")
                {
                    username = m.FauxUsername;
                }
                userPlatform = UserPlatform.Android;
            } else if (OS.GetName() == "iOS")
            {
                string id = m.FauxUserID;
                emptyOrBase64IDWithoutPlatform = Convert.ToBase64String(Encoding.UTF8.GetBytes(id));
                username = "Anonymous Apple";
                if (m.FauxUsername != null && m.FauxUsername != "")
                {
                    username = m.FauxUsername;
                }
                userPlatform = UserPlatform.IOS;
            } else if (OS.GetName() == "HTML5")
            {
                string id = m.FauxUserID;
                emptyOrBase64IDWithoutPlatform = Convert.ToBase64String(Encoding.UTF8.GetBytes(id));
                username = "Anonymous Surfer";
                if (m.FauxUsername != null && m.FauxUsername != "")
                {
                    username = m.FauxUsername;
                }
                userPlatform = UserPlatform.Web;
            } else
            {
                // Every OS name not matched above reaches this branch, and only a Steam build here
                // uses Steam identity.
                SteamAPI s = SteamAPI.GetInstance(node);
                if (s.IsSteamBuild())
                {
                    int userId = s.GetSteamUserID();
                    byte[] buff = new byte[4];
                    // The 32-bit Steam ID is written as four little-endian bytes before encoding,
                    // so it always becomes an eight-character base64 string.
                    global::System.Buffers.Binary.BinaryPrimitives.WriteInt32LittleEndian(buff, userId);
                    emptyOrBase64IDWithoutPlatform = Convert.ToBase64String(buff);
                    username = s.GetSteamPersonaName();
                    userPlatform = UserPlatform.Steam;
                }
                else
                {
                    string id = m.FauxUserID;
                    emptyOrBase64IDWithoutPlatform = Convert.ToBase64String(Encoding.UTF8.GetBytes(id));
                
                    username = "Anonymous Robot";
                    if (m.FauxUsername != null && m.FauxUsername != "")
                    {
                        username = m.FauxUsername;
                    }
                    userPlatform = UserPlatform.PC;
                }
            }

            return (emptyOrBase64IDWithoutPlatform, username, userPlatform);
        }
        
        /// <summary>
        /// Content cells are joined with semicolons, and default card IDs become empty strings so
        /// that empty cells keep their position; for example, A, default, B gives "A;;B". The
        /// solution is sent as integer board locations, and the call returns true only on HTTP 200
        /// within 30 seconds.
        /// </summary>
        public async Task<bool> SubmitLevel(Node root, global::Base.Card.CardDataID[] content, string name, global::Base.Board.BoardLocation[] solution, MetaSaveStateV10 m)
        {
            var (emptyOrBase64IDWithoutPlatform, username, userPlatform) = GetCurrentUser(root, m);
            string requestData = JsonConvert.SerializeObject(new LevelSubmissionRequest
            {
                ContentBase64 = Encodings.EncodeLevelContentForSubmission(string.Join(";", content.Select(c => c == default(global::Base.Card.CardDataID) ? "" : c.ToString()))),
                NameBase64 = Encodings.EncodeLevelNameForSubmission(name),
                SolutionBase64 = Encodings.EncodeLevelSolutionForSubmission(solution.Select(l => l.ToInt())),
                
                UserIdWithoutPlatformBase64 = emptyOrBase64IDWithoutPlatform,
                UsernameBase64 = Encodings.EncodeUsernameForSubmission(username),
                UserPlatform = userPlatform
            });

            RequestResult res = await PostJSONRequest(root, url + "/level", requestData, 30000);
            if (res == null || res.response_code != 200)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Sends the current identity and display name to the service and returns true only on HTTP
        /// 200 within 30 seconds.
        /// </summary>
        public async Task<bool> UpdateUser(Node root, MetaSaveStateV10 m)
        {
            var (emptyOrBase64IDWithoutPlatform, username, userPlatform) = GetCurrentUser(root, m);
            string requestData = JsonConvert.SerializeObject(new UpdateUserRequest()
            {
                UserIdWithoutPlatformBase64 = emptyOrBase64IDWithoutPlatform,
                UsernameBase64 = Encodings.EncodeUsernameForSubmission(username),
                UserPlatform = userPlatform
            });

            RequestResult res = await PostJSONRequest(root, url + "/user", requestData, 30000);
            if (res == null || res.response_code != 200)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reports a finished level together with the player's thumbs-up choice, using a timeout
        /// chosen by the caller.
        /// </summary>
        public async Task<bool> MarkLevelAsCompleted(Node root, MetaSaveStateV10 m, Guid levelID, bool thumbsUp, int timeoutMilli)
        {
            var (emptyOrBase64IDWithoutPlatform, username, userPlatform) = GetCurrentUser(root, m);
            string requestData = JsonConvert.SerializeObject(new CompletedLevelRequest()
            {
                IdWithoutPlatformBase64 = emptyOrBase64IDWithoutPlatform,
                UsernameBase64 = Encodings.EncodeUsernameForSubmission(username),
                Platform = userPlatform,
                LevelId = levelID,
                ThumbsUp = thumbsUp
            });

            RequestResult res = await PostJSONRequest(root, url + "/completed-level", requestData, timeoutMilli);
            if (res == null || res.response_code != 200)
            {
                return false;
            }

            return true;
        }
        
        /// <summary>
        /// Records an attempt on a level, with a default budget of 5 seconds.
        /// </summary>
        public async Task<bool> AddAttempt(Node root, MetaSaveStateV10 m, Guid levelID, int timeoutMilli = 5000)
        {
            var (emptyOrBase64IDWithoutPlatform, username, userPlatform) = GetCurrentUser(root, m);
            string requestData = JsonConvert.SerializeObject(new AttemptedLevelRequest()
            {
                IdWithoutPlatformBase64 = emptyOrBase64IDWithoutPlatform,
                UsernameBase64 = Encodings.EncodeUsernameForSubmission(username),
                Platform = userPlatform,
                LevelId = levelID,
            });

            RequestResult res = await PostJSONRequest(root, url + "/attempt", requestData, timeoutMilli);
            if (res == null || res.response_code != 200)
            {
                return false;
            }

            return true;
        }

        public async Task<bool> SendUserSnapshot(Node root, MetaSaveStateV10 m, string metaData, string dungeonRunData, int timeoutMilli)
        {
            //Ignore username for this request
            var (emptyOrBase64IDWithoutPlatform, _, userPlatform) = GetCurrentUser(root, m);
            // Both saved-data strings are forwarded unchanged, together with a fixed game version
            // string.
            string requestData = JsonConvert.SerializeObject(new SendUserSnapshotRequest()
            {
                IdWithoutPlatformBase64 = emptyOrBase64IDWithoutPlatform,
                Platform = userPlatform,
                DungeonRunUserdata = dungeonRunData,
                MetaUserdata = metaData,
                GameVersion = "1.42.1",
            });

            RequestResult res = await PostJSONRequest(root, url + "/user-snapshot", requestData, timeoutMilli);
            if (res == null || res.response_code != 200)
            {
                return false;
            }

            return true;
        }
    }
}
