/*
 * Decides which features and edition the running build exposes. It uses Godot export feature tags,
 * the OS name, debug status and, on mobile, whether the unlock item has been bought through
 * IAPManager.
 */
namespace CardStuff.Utils
{
    public static class UnlockUtils
    {
        public static bool AllowLeveleditor()
        {
            return
                Godot.OS.HasFeature("full") ||
                (
                    GetAppType() == AppType.IAP &&
                    IAPManager.HasBought(IAPManager.UnlockItemID)
                ) ||
                Godot.OS.IsDebugBuild();
        }
        /// <summary>
        /// Quests need the preview feature tag or a debug build; if either check throws, quests are
        /// allowed.
        /// </summary>
        public static bool AllowQuests()
        {
            try
            {
                return Godot.OS.HasFeature("preview") || Godot.OS.IsDebugBuild();
            }
            catch
            {
                return true;
            }
        }
        public static bool UserCanSetOwnUsername()
        {
            return
                Godot.OS.GetName() == "Android" ||
                Godot.OS.GetName() == "iOS" ||
                Godot.OS.GetName() == "HTML5" ||
                Godot.OS.IsDebugBuild();
        }
        /// <summary>
        /// Checks run in priority order. A debug build counts as Full even if it also has the demo
        /// tag; then come the full tag, then demo, then Android or iOS as IAP. Anything else is
        /// FakeDemo.
        /// </summary>
        public static AppType GetAppType()
        {
            if (Godot.OS.IsDebugBuild())
                return AppType.Full;
            if (Godot.OS.HasFeature("full"))
                return AppType.Full;
            if (Godot.OS.HasFeature("demo"))
                return AppType.Demo;
            if (Godot.OS.GetName() == "Android" || Godot.OS.GetName() == "iOS")
                return AppType.IAP;
            return AppType.FakeDemo;
        }
        /// <summary>
        /// An IAP build counts as full only after the unlock item is bought; AllowLeveleditor uses
        /// the same condition.
        /// </summary>
        public static bool IsFullVersion()
        {
            return
                GetAppType() == AppType.Full ||
                (
                    GetAppType() == AppType.IAP &&
                    IAPManager.HasBought(IAPManager.UnlockItemID)
                );
        }
    }
}
