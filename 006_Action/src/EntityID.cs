/*
 * Wraps an int identifier in a value type whose equality, ordering, hash and text all come from
 * that int; JsonConstructor lets Newtonsoft.Json rebuild it from its serialized id.
 */
using System;
using Newtonsoft.Json;

public readonly struct EntityID : IEquatable<EntityID>, IComparable<EntityID> {
    public readonly int ID;

    [JsonConstructor]
    public EntityID(int id) { ID = id; }

    public bool Equals(EntityID other) => ID == other.ID;
    public int CompareTo(EntityID other) => ID.CompareTo(other.ID);
    public override bool Equals(object obj) => obj is EntityID other && Equals(other);
    public override int GetHashCode() => ID;
    public override string ToString() => ID.ToString();
    public static bool operator ==(EntityID a, EntityID b) => a.ID == b.ID;
    public static bool operator !=(EntityID a, EntityID b) => a.ID != b.ID;
}
