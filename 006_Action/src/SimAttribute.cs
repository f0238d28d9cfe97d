/*
 * Tags components so Entitas code generation places them in the Sim context.
 */
using Entitas.CodeGeneration.Attributes;

public sealed class SimAttribute : ContextAttribute
{
    public SimAttribute() : base("Sim")
    {
    }
}
