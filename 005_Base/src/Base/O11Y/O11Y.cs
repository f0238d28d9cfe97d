/*
 * Sets up a Bugsnag error-reporting client and passes exceptions and breadcrumb messages to it.
 * Every method catches its own exceptions, so a reporting failure never reaches the caller. Init
 * must run first. Until it succeeds, and always when development is true, the client field stays
 * null and Notify and Breadcrumb do nothing.
 */
using System;
using Bugsnag;
using Bugsnag.Payload;
using Exception = System.Exception;
using Godot;

namespace Base.O11Y;

public class O11Y
{
    private Client bugsnag;
    
    public void Init(string version, bool development, bool modsEnabled, IDelivery delivery)
    {
        // Because of this early return, development is always false by the time ReleaseStage is
        // chosen below.
        if (development)
        {
            return;
        }
        try
        {
            var config = new Configuration("YOUR_BUGSNAG_API_KEY")
            {
                AppVersion = version,
                ReleaseStage = development ? "development" : "production",
                GlobalMetadata = new[]
                {
                    new System.Collections.Generic.KeyValuePair<string, object>("modsEnabled", modsEnabled),
                }
            };

            bugsnag = new Client(config, delivery, new Breadcrumbs(config), new SessionTracker(config));
            // The callback runs for each report and adds the Godot OS name to the device data. Its
            // own try block keeps a failing lookup from stopping the report.
            bugsnag.BeforeNotify((Report report) =>
            {
                try
                {
                    report.Event.Device["osName"] = OS.GetName();
                }
                catch (Exception e)
                {
                    // Ignored
                }
            });
        }
        catch (Exception e)
        {
            // Ignored
        }
    }

    public void Notify(Exception ex)
    {
        try
        {
            // The null-conditional call makes this a no-op when Init returned early or threw
            // before the client was assigned.
            bugsnag?.Notify(ex);
        }
        catch (Exception e)
        {
            // Ignored
        }
    }
    
    public void Breadcrumb(string message)
    {
        try
        {
            bugsnag?.Breadcrumbs.Leave(message);
        }
        catch (Exception e)
        {
            // Ignored
        }
    }
}
