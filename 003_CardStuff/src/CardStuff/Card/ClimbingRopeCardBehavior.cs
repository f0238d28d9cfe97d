using System.Collections.Generic;
using Action;
using Base.Utils;
using CardStuff.Utils;
using Core.Card;

namespace CardStuff.Card
{
    /// <summary>
    /// Loot of the rope room before Floor I: taking it starts The Rope quest and climbs past the
    /// floor's fight straight into the first room after it, the one The Rope puts there.
    /// </summary>
    public class ClimbingRopeCardBehavior : BasicLootCardBehavior
    {
        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "[b]Skip Floor I[/b]";

        public override IEnumerable<IActionData> OnCollect(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return new StartQuestAction(new TheRopeQuestTemplate.Details(QuestState.Open), card.boardLocation.location);
            yield return new DestroyCardAction(card.iD.value, DestroyCardReason.Other, true);
            hero.ReplaceForcedNextMezzanineNumber(1);
            yield return new ModifyHeroRoomStateAction(hero.iD.value, HeroRoomState.ExitFloor);
        }
    }
}
