/*
 * Armor behaviour that provides the Shield tag in place of the base class's empty tag set.
 */
using System.Collections.Generic;
using CardStuff.Utils;

namespace Core.Card;

public abstract class BasicShieldCardBehavior : BasicArmorCardBehavior
{
	public override IEnumerable<CardTag> ProvidesTags()
	{
		yield return CardTag.Shield;
	}
}
