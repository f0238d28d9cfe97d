/*
 * Lists the CardTag values a card provides and those it requires.
 */
using System.Collections.Generic;
using CardStuff.Utils;

namespace Core.Card
{
  public interface ITaggedCardBehavior
  {
    IEnumerable<CardTag> ProvidesTags();
    IEnumerable<CardTag> RequiresTags();
  }
}
