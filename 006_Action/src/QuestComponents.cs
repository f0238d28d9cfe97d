/*
 * Two field-less game components; the first also carries three project attributes.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;

[Game]
[SimEvent]
[GameState]
[PlayerSingletonComponent]
public class AcceptQuestComponent : IComponent
{
}

[Game]
public class BacktrackPunishmentComponent : IComponent
{
}
