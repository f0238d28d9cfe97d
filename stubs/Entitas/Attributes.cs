// Replacement for the Entitas ECS framework, which no registry serves here: code generator attributes and the one DesperateDevs helper.
using System;
using System.Reflection;

namespace Entitas.CodeGeneration.Attributes
{
    public class ContextAttribute : Attribute
    {
        /// <summary>
        /// The name is dropped here; in Entitas, ContextAttribute keeps it in a public field for
        /// its code generator.
        /// </summary>
        public ContextAttribute(string contextName) { }
    }

    public enum EventTarget { Any, Self }
    public enum EventType { Added, Removed }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class EventAttribute : Attribute
    {
        public EventAttribute(EventTarget eventTarget, EventType eventType = EventType.Added, int priority = 0) { }
    }

    public class UniqueAttribute : Attribute { }

    public class DontGenerateAttribute : Attribute
    {
        public DontGenerateAttribute(bool generateIndex = true) { }
    }

    public class FlagPrefixAttribute : Attribute
    {
        public FlagPrefixAttribute(string prefix) { }
    }

    public class EntityIndexAttribute : Attribute { }
    public class PrimaryEntityIndexAttribute : Attribute { }
    public class PostConstructorAttribute : Attribute { }
}

namespace DesperateDevs.Utils
{
    public static class PublicMemberInfoExtension
    {
        public static void CopyPublicMemberValues(this object source, object target)
        {
            foreach (var field in source.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                field.SetValue(target, field.GetValue(source));
            foreach (var property in source.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
                if (property.CanRead && property.CanWrite && property.GetIndexParameters().Length == 0)
                    property.SetValue(target, property.GetValue(source));
        }
    }
}
