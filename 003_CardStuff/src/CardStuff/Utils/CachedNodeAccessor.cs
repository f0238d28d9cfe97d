/*
 * Wraps a root node and remembers each `GetNode` result by its path string. Repeated lookups of
 * the same path skip the tree search.
 */
using System;
using System.Collections.Generic;
using Godot;

namespace CardStuff.Utils {
    public class CachedNodeAccessor {
        private readonly Node root;
        private readonly IDictionary<string, Node> cache = new Dictionary<string, Node>();

        public CachedNodeAccessor(Node root) {
            this.root = root;
        }

        /// <summary>
        /// The cache is keyed by path alone, so asking for a cached path with a type the node
        /// doesn't match throws instead of searching again.
        /// </summary>
        public T Get<T>(string name) where T : Node {
            if (cache.TryGetValue(name, out var node)) {
                if (node is T t) return t;
                throw new Exception($"Cannot cast node {node} with name {name} to type {typeof(T)}");
            }

            var retNode = root.GetNode<T>(name);
            cache.Add(name, retNode);
            return retNode;
        }
    }
}
