/*
 * Damage kinds passed to ICardBehaviorWithHP.OnHPReducedToZero, with fixed values 0 to 4.
 */
using System;

namespace Core.Action
{
  public enum HurtType
  {
    Regular = 0, Fire = 1, Lightning = 2, Holy = 3, Poison = 4
  }
}
