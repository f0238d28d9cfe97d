/*
 * Moving wall variant that overrides just the board direction of MovingWallBehavior, setting it to
 * East.
 */
using System.Diagnostics.CodeAnalysis;
using Action;
using Base.Board;
using Base.Card;
using Base.Utils;
using CardStuff.Action;
using Core;
using Core.Action;
using Core.Card;
using Core.Service;

namespace CardStuff.Card
{
    public class MovingWallRightBehavior : MovingWallBehavior
    {
        protected override BoardDirection BoardDirection => BoardDirection.East;
    }
}
