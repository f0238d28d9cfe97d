/*
 * Reasons a card is destroyed, each pinned to an explicit numeric value.
 */
using System;
using Base.Board;

namespace Action
{
  public enum DestroyCardReason
  {
    EndOfRoom = 0,
    Other = 1,
    Fire = 2,
    BloodyChestTrigger = 3,
    SarcophagusTrigger = 4
  }
}
