using System;
using Base.Board;
using CardStuff.Nodes;
using Godot;

/// <summary>
/// Popup of the two room choices; clicking one hands it to the callback given to Link.
/// </summary>
public class IngameChooseRoomPopupScene : PopupPanel
{
    private RoomChoiceNode left, right;

    public void Link(GameContext gameContext, GameEntity hero, RoomChoiceData[] choices, Action<RoomChoiceData> onChosen)
    {
        left = GetNode<RoomChoiceNode>("%LeftRoom");
        right = GetNode<RoomChoiceNode>("%RightRoom");
        var other = choices.Length > 1 ? choices[1] : choices[0];
        left.Link(gameContext, choices[0], other, () => onChosen(choices[0]), true);
        right.Visible = choices.Length > 1;
        if (choices.Length > 1)
        {
            right.Link(gameContext, choices[1], choices[0], () => onChosen(choices[1]), false);
        }
    }

    public void Unlink()
    {
        left?.Unlink();
        right?.Unlink();
    }
}
