using System.Collections.Generic;
using Action;

namespace CardStuff.Card
{
    /// <summary>
    /// The NPCs that only stand in a scene (king, stoned king, quartermaster, tax collector): no
    /// description and nothing happens on interaction.
    /// </summary>
    public class PlainNPCCardBehavior : BasicInCombatNPCCardBehavior
    {
        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "";

        protected override IEnumerable<IActionData> OnInteract(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield break;
        }
    }
}
