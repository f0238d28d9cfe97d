// Stand-in for the Godot 3 engine API, which can't run here: HTTPRequest, real HTTP to loopback addresses only.
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace Godot
{
    public class HTTPClient : Reference
    {
        public enum Method { Get, Head, Post, Put, Delete, Options, Trace, Connect, Patch, Max }
    }

    public class HTTPRequest : Node
    {
        public enum Result { Success, CantConnect = 2 }

        static readonly HttpClient client = new HttpClient();
        Task<object[]> pending;

        public Error Request(string url, string[] customHeaders = null, bool sslValidateDomain = true, HTTPClient.Method method = HTTPClient.Method.Get, string requestData = "") =>
            RequestRaw(url, customHeaders, sslValidateDomain, method, System.Text.Encoding.UTF8.GetBytes(requestData ?? ""));

        public Error RequestRaw(string url, string[] customHeaders = null, bool sslValidateDomain = true, HTTPClient.Method method = HTTPClient.Method.Get, byte[] requestDataRaw = null)
        {
            if (!IsInsideTree()) return Error.Unconfigured;
            if (pending != null) return Error.Busy;
            if (!Uri.TryCreate(url, UriKind.Absolute, out var uri) || (uri.Scheme != "http" && uri.Scheme != "https")) return Error.InvalidParameter;
            bool loopback = uri.IsLoopback || (IPAddress.TryParse(uri.Host.Trim('[', ']'), out var ip) && IPAddress.IsLoopback(ip));
            // Only this machine is reachable; any other host answers as unreachable.
            pending = loopback ? Send(uri, customHeaders, method, requestDataRaw) : Task.FromResult(Fail(Result.CantConnect));
            // Engine time follows the frames, which the host runs faster than the wall clock: the loopback answer is
            // awaited here (up to 10 s) so that it comes within the game's own timeouts, on the next frame as in Godot.
            pending.Wait(TimeSpan.FromSeconds(10));
            return Error.Ok;
        }

        static object[] Fail(Result r) => new object[] { (int)r, 0, new string[0], new byte[0] };

        async Task<object[]> Send(Uri uri, string[] headers, HTTPClient.Method method, byte[] body)
        {
            var req = new HttpRequestMessage(new HttpMethod(method.ToString().ToUpperInvariant()), uri);
            if (method != HTTPClient.Method.Get && method != HTTPClient.Method.Head) req.Content = new ByteArrayContent(body ?? new byte[0]);
            foreach (var h in headers ?? new string[0])
            {
                var i = h.IndexOf(':');
                if (i <= 0) continue;
                string k = h.Substring(0, i).Trim(), v = h.Substring(i + 1).Trim();
                if (!req.Headers.TryAddWithoutValidation(k, v)) req.Content?.Headers.TryAddWithoutValidation(k, v);
            }
            try
            {
                using var resp = await client.SendAsync(req).ConfigureAwait(false);
                var data = await resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                var hs = resp.Headers.Concat(resp.Content.Headers).SelectMany(kv => kv.Value.Select(v => kv.Key + ": " + v)).ToArray();
                return new object[] { (int)Result.Success, (int)resp.StatusCode, hs, data };
            }
            catch (Exception e) when (e is HttpRequestException || e is OperationCanceledException) { return Fail(Result.CantConnect); }
        }

        internal override void InternalProcess(float delta)
        {
            if (pending == null || !pending.IsCompleted) return;
            var r = pending.Result;
            pending = null;
            EmitSignal("request_completed", r);
        }
    }
}
