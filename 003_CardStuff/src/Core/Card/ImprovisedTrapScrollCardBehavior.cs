/*
 * A Scroll that does nothing when cast and acts in OnAfterCast at the spot it last occupied. It
 * draws from the enemy draw pile onto that spot and applies Sleep of 2 plus quality to an enemy
 * found there. It then creates an oBarrel on each 4-neighbour that holds no card. Without a last
 * board location, nothing happens.
 */
using System.Collections.Generic;
using System.Linq;
using Action;
using Base.Board;
using Base.Card;
using CardStuff.Utils;
using KeywordID = CardStuff.Card.KeywordID;

namespace Core.Card
{
    /// <summary>
    /// After the cast, a monster is drawn onto the scroll's spot, put to sleep and walled in by
    /// O-Barrels on its empty 4-neighbours.
    /// </summary>
    public class ImprovisedTrapScrollCardBehavior : BasicScrollCardBehavior
    {
        public int Sleep(int quality) => 2 + quality;

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal)
        {
            return "Draw Monster, apply [b]{sleep} Sleep[/b] and place [b]O-Barrels[/b] on its 4-neighbors";
        }

        public override IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality)
        {
            yield return ("sleep", Sleep(quality));
        }

        public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return KeywordID.Sleep;
            yield return KeywordID.FourNeighbor;
        }

        public override IEnumerable<CardDataID> GetRelatedCards(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return new CardDataID("oBarrel");
        }

        public override IEnumerable<CardTag> ProvidesTags()
        {
            yield return CardTag.Scroll;
            yield return CardTag.Sleep;
        }

        public override IEnumerable<IActionData> OnCast(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            // Every effect is deferred to OnAfterCast, which is the method that receives the
            // scroll's last board location.
            yield break;
        }

        public override IEnumerable<IActionData> OnAfterCast(IGameOrSimEntity hero, EntityID cardID, int qualityModifier,
            IGameOrSimContext context, BoardLocation? lastBoardLocation)
        {
            if (lastBoardLocation == null) yield break;
            var location = lastBoardLocation.Value;
            yield return new DrawCardAction(location, CardArea.EnemyDrawPile);
            // The monster is looked up on the spot after the draw is queued, not taken from the
            // draw. If no enemy is found, no sleep is applied, but barrels are still placed.
            var monster = context._GetCardsWithBoardLocation(location).FirstOrDefault(c => c.isEnemy);
            if (monster != null)
            {
                // Sleep is 2 plus the quality passed to OnAfterCast: quality 1 gives 3.
                yield return new TrySleepAction(monster.iD.value, Sleep(qualityModifier));
            }
            // Neighbours are filtered and materialised with ToList before any barrel is yielded,
            // so creating one barrel doesn't affect the emptiness check for the others. Occupied
            // neighbours get no barrel.
            foreach (var l in location.Get4Neighbors().Where(l => !context._GetCardsWithBoardLocation(l).Any()).ToList())
            {
                yield return new CreateCardAtBoardLocationAction(new CardDataID("oBarrel"), l, true);
            }
        }
    }
}
