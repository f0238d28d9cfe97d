public sealed partial class InputEntity : IIDEntity {

    /// <summary>
    /// Casts whatever component is stored at the ID index, so read it only after hasID confirms the
    /// entity carries one.
    /// </summary>
    public IDComponent iD { get { return (IDComponent)GetComponent(InputComponentsLookup.ID); } }
    public bool hasID { get { return HasComponent(InputComponentsLookup.ID); } }

    public void AddID(EntityID newValue) {
        var index = InputComponentsLookup.ID;
        // CreateComponent can return a recycled instance from the entity's component pool, so the
        // value is always overwritten before the component is attached.
        var component = (IDComponent)CreateComponent(index, typeof(IDComponent));
        component.value = newValue;
        AddComponent(index, component);
    }

    public void ReplaceID(EntityID newValue) {
        var index = InputComponentsLookup.ID;
        var component = (IDComponent)CreateComponent(index, typeof(IDComponent));
        component.value = newValue;
        // ReplaceComponent works whether or not an ID is already present, unlike AddComponent in
        // AddID.
        ReplaceComponent(index, component);
    }

    public void RemoveID() {
        RemoveComponent(InputComponentsLookup.ID);
    }
}
