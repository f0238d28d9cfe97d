/*
 * Concrete quest cards built on BasicQuestCardBehavior, each setting an English description, an
 * icon key and the card IDs shown as related. The Pilgrim and Thief texts keep a {targetFloor}
 * token that the base class fills with the resolved floor, while the Brother and Rope texts have
 * no token.
 */
using System.Collections.Generic;
using Base.Board;
using Base.Card;
using Action;
using Core.Action;

namespace CardStuff.Card
{
    public class ThePilgrimQuestBehavior : BasicQuestCardBehavior {        
        /// <summary>
        /// Inside the interpolated string the doubled braces produce a literal {targetFloor}, which
        /// the base class placeholder then replaces.
        /// </summary>
        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => $"Bring the [b]Ceremonial Staff[/b] to the [b]Statue[/b] on [b]Floor {{targetFloor}}[/b]\n[b]Reward: 100 Emeralds[/b]";
        public override IEnumerable<CardDataID> GetRelatedCards(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return new CardDataID("ceremonialStaff");
        }
        public override string QuestIcon => "questIconThePilgrim";
    }
    
    public class TheBrotherQuestBehavior : BasicQuestCardBehavior {        
        /// <summary>
        /// Names no floor, so only the base class's targetFloor placeholder is offered and this
        /// text has no slot for it.
        /// </summary>
        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => $"Find the [b]Brother[/b] and escort him to the next Floor\n[b]Reward: 2 Unidentified Loot[/b]";
        public override IEnumerable<CardDataID> GetRelatedCards(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return new CardDataID("kidnapper");
        }
        public override string QuestIcon => "questIconTheBrother";
    }
    
    
    public class TheThiefQuestBehavior : BasicQuestCardBehavior {        
        /// <summary>
        /// Lists two related cards, and they are yielded in this order.
        /// </summary>
        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => $"Add [b]Stolen Locket[/b] to Deck, fight a [b]Guardian[/b] on [b]Floor {{targetFloor}}[/b]";
        public override IEnumerable<CardDataID> GetRelatedCards(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return new CardDataID("stolenLocket");
            yield return new CardDataID("guardian");
        }
        public override string QuestIcon => "questIconTheGuardian";
    }
    
    
    public class TheRopeQuestBehavior : BasicQuestCardBehavior {        
        /// <summary>
        /// The floor is written directly into the text, so the resolved target floor does not
        /// appear in this description.
        /// </summary>
        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => $"Used a rope to skip the battle on [b]Floor I[/b]";
        public override IEnumerable<CardDataID> GetRelatedCards(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return new CardDataID("climbingRope");
        }
        public override string QuestIcon => "questIconTheRope";
    }
}
