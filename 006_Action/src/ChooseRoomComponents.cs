/*
 * Game components holding a list of room choices and one chosen room.
 */
using Base.Board;
using Entitas;
using Entitas.CodeGeneration.Attributes;

[Game]
public class ChooseRoomComponent : IComponent
{
    public RoomChoiceData[] choices;
}

[Game]
public class ChosenRoomComponent : IComponent
{
    public RoomChoiceData choice;
}
