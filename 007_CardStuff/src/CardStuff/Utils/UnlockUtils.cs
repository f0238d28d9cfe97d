/*
 * Answers build and platform questions from Godot's OS feature tags, processor name and platform
 * name, plus in-app purchase state. GetAppType is the central classification that IsFullVersion
 * and AllowLeveleditor build on.
 */
using System;
using Core.Utils;
using Godot;
namespace CardStuff.Utils;


public static class UnlockUtils
{
    public static bool IsSteamDeck()
    {
        try
        {
            // Lowercased so the fixed substrings match whatever the reported case; any exception
            // while reading the processor counts as false.
            var cpuName = OS.GetProcessorName().ToLowerInvariant();
            return cpuName.Contains("amd custom apu 0405") || cpuName.Contains("amd custom apu 0932");
        }
        catch
        {
            return false;
        }
    }

    public static bool IsTrailerMaking()
    {
        return false;
    }

    public static bool IsOfflineMode() => OS.HasFeature("offline");

    public static bool AllowLeveleditor()
    {
        if (IsSteamDeck()) return false;
        if (IsOfflineMode()) return false;
        // The editor needs the full tag, a purchased IAP unlock, or a debug build.
        return OS.HasFeature("full") || (GetAppType() == AppType.IAP && BoughtProducts.HasBought(BoughtProducts.UnlockItemID)) || OS.IsDebugBuild();
    }
    public static bool AllowPreviewCards()
    {
        try
        {
            return OS.HasFeature("preview") || OS.IsDebugBuild();
        }
        catch
        {
            return true;
        }
    }

    public static bool UserCanSetOwnUsername()
    {
        return OS.GetName() == "Android" || OS.GetName() == "iOS" || OS.GetName() == "HTML5" || OS.IsDebugBuild();
    }

    public static AppType GetAppType()
    {
        // Debug builds count as Full before any feature tag is checked. Mobile platforms without a
        // full or demo tag are IAP, and anything else is FakeDemo.
        if (OS.IsDebugBuild())
            return AppType.Full;
        if (OS.HasFeature("full"))
            return AppType.Full;
        else if (OS.HasFeature("demo"))
            return AppType.Demo;
        else if (OS.GetName() == "Android" || OS.GetName() == "iOS")
            return AppType.IAP;
        else
            return AppType.FakeDemo;
    }

    public static bool IsFullVersion()
    {
        // An IAP build counts as full only once the unlock product is bought.
        return GetAppType() == AppType.Full || (GetAppType() == AppType.IAP && BoughtProducts.HasBought(BoughtProducts.UnlockItemID));
    }
}
