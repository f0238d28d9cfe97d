/*
 * Sends error reports by posting the serialized payload through a Godot HTTPRequest node added
 * under the singleton. The completion signal is bound to that request node, and RequestCompleted
 * then removes and frees it. Any failure is written to trace output and swallowed, so reporting
 * never throws to its caller.
 */
using System;
using System.Diagnostics;
using System.Linq;
using Bugsnag;
using CardStuff.Utils;
using Godot;

public class O11YSinglethreadedGodotBugsnagDelivery : IDelivery
{
    private readonly Base.O11Y.O11YSingleton root;

    public O11YSinglethreadedGodotBugsnagDelivery(Base.O11Y.O11YSingleton root)
    {
        this.root = root;
    }

    public void Send(IPayload payload)
    {
        try
        {
            var body = payload.Serialize();
            // A payload that serializes to null sends nothing, and no node is created for it.
            if (body == null) return;

            var http = new HTTPRequest();
            root.AddChild(http);
            http.Connect("request_completed", root, nameof(Base.O11Y.O11YSingleton.RequestCompleted),
                SignalUtils.BindParams(http));
            var mpe = http.RequestRaw(payload.Endpoint.ToString(),
                payload.Headers.Select(kv => $"{kv.Key}: {kv.Value}").ToArray(),
                true,
                HTTPClient.Method.Post,
                body);

            // A request that fails to start is turned into an exception so it reaches the same
            // trace logging as other failures.
            if (mpe != Error.Ok) throw new Exception(mpe.ToString());
        }
        catch (Exception e)
        {
            Trace.WriteLine(e);
        }
    }
}
