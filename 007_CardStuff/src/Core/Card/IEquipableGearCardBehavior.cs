/*
 * Hooks for gear the hero can equip: before and after equipping, each turn end while equipped, and
 * an auto-equip flag.
 */
using System.Collections.Generic;
using Action;
using Core.Card;

namespace Core.Card
{
  public interface IEquipableGearCardBehavior : ICardBehavior
  {
    /// <summary>
    /// Returns one action, not a sequence, for a drop with a RequestDropReason.
    /// </summary>
    IActionData OnDropRequest(IGameOrSimEntity card, RequestDropReason reason, IGameOrSimContext context);
    
    IEnumerable<IActionData> OnBeforeEquip(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context);

    IEnumerable<IActionData> OnAfterEquip(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context);

    IEnumerable<IActionData> OnEndTurnWhileEquipped(IGameOrSimEntity hero, IGameOrSimEntity card,
      IGameOrSimContext context);

    bool IsAutoEquip();
  }
}
