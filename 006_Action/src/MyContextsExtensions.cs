using Entitas;

public static class MyContextsExtensions
{
    /// <summary>
    /// Fully reset the game after e.g. leaving a game and going to the main meny
    /// </summary>
    public static void TeardownContextAndSystems(this Systems systems)
    {
        // This always resets the shared instance, whatever contexts the given systems were built
        // with.
        var contexts = Contexts.sharedInstance;

        // Entities are only flagged as destroyed here. The Execute and Cleanup calls below let the
        // systems react to the flags and remove them.
        foreach (var e in contexts.game.GetEntities())
            e.isDestroyed = true;
        foreach (var e in contexts.input.GetEntities())
            e.isDestroyed = true;
        foreach (var e in contexts.sim.GetEntities())
            e.isDestroyed = true;

        // With null systems, only the context-level teardown runs.
        if (systems != null)
        {
            try
            {
                systems.Execute();
            }
            catch (System.Exception)
            {
                // Don't care about potential exception in destroyed systems.
            }
            // Cleanup runs even when Execute threw, so the destroyed flags are still processed.
            systems.Cleanup();
            systems.TearDown();
            // Reactive systems are deactivated so that entity destruction during the context reset
            // does not feed their collectors.
            systems.DeactivateReactiveSystems();
        }

        TeardownContextsOnly();
    }

    /// <summary>
    /// Only used for showing the splash screens at program start to guarantee a state where not all systems have been initialized
    /// </summary>
    public static void TeardownContextsOnly()
    {
        // Each context is reset on its own, so a failure in one does not stop the others.
        foreach (var con in Contexts.sharedInstance.allContexts)
        {
            try
            {
                con.DestroyAllEntities();
                con.RemoveAllEventHandlers();
            }
            catch (System.Exception)
            {
                // Don't care.
            }
        }
        // Resetting the contexts runs after all entities are destroyed and handlers removed.
        Contexts.sharedInstance.Reset();
    }
}
