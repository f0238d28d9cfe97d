/*
 * Builds the Sim entity context from the generated component lookup tables and gives each entity a
 * SafeAERC for reference counting.
 */
using Entitas;

public sealed partial class SimContext : Context<SimEntity> {
    public SimContext() : base(128,
        0,
        new ContextInfo(
            "Sim",
            SimComponentsLookup.componentNames,
            SimComponentsLookup.componentTypes
        ),
        (entity) => new SafeAERC(entity) as IAERC,
        () => new SimEntity()
        ) {
    }
}
