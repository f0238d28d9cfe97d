/*
 * Forwards exceptions and breadcrumb messages to an O11YSingleton node at /root/O11YSingleton,
 * reached from any node in the tree. Calls do nothing when that node is absent, and any exception
 * thrown while reporting is caught and discarded, so it never reaches the caller.
 */
using System;
using Base.O11Y;
using Godot;

namespace CardStuff.Utils
{
    public static class O11YHelper
    {
        public static void Notify(Godot.Node node, Exception ex)
        {
            try {
                node.GetNodeOrNull<O11YSingleton>("/root/O11YSingleton")?.Notify(ex);
            }
            catch (Exception) {}
        }
        
        public static void Breadcrumb(Godot.Node node, string message)
        {
            try {
                node.GetNodeOrNull<O11YSingleton>("/root/O11YSingleton")?.Breadcrumb(message);
            }
            catch (Exception) {}
        }
    }
}
