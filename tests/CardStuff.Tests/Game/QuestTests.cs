/*
 * Walks a Keyhoarder quest from start to close on a game with one collected key and an empty run
 * deck. StartQuestAction puts the quest card in the Quests area and adds it to the run deck. The
 * behavior reports Failed at one key and Completed once keys are set to 3, and closing with that
 * result stores Completed in the quest details.
 */
using System.Linq;
using Base.Board;
using Base.Card;
using Base.Utils;
using CardStuff.Card;
using CardStuff.Utils;
using Xunit;

namespace CardStuff.Tests.Game
{
    [Collection("ContextIDCreator")]
    public class QuestTests
    {
        [Fact]
        public void KeyhoarderQuestIsAcceptedCheckedAndCompleted()
        {
            var game = World.NewGame();
            World.Hero(game, 10);
            game.SetDungeonRunDeck(new CardDataID[0]);
            game.SetCollectedKeys(1);
            var details = new KeyhoarderQuestTemplate.Details(QuestState.Open, 0, 3);

            World.Run(game, new global::Action.StartQuestAction(details, BoardLocation.Create(2, 2)));

            var quest = game._GetCardsWithCardArea(CardArea.Quests).Single();
            Assert.Equal(new CardDataID(KeyhoarderQuestTemplate.QuestIDStatic), quest.card.data);
            Assert.Contains(quest.card.data, game.dungeonRunDeck.cards);
            var behavior = (KeyhoarderQuestTemplate.Behavior)quest.card.data.GenerateCardBehaviorFromData();
            Assert.Equal(QuestState.Failed, behavior.ForceQuestStateCompletion(quest.questDetails.details, game));

            game.ReplaceCollectedKeys(3);
            var state = behavior.ForceQuestStateCompletion(quest.questDetails.details, game);
            Assert.Equal(QuestState.Completed, state);

            World.Run(game, new global::Action.TryCloseQuestAction(KeyhoarderQuestTemplate.QuestIDStatic, state == QuestState.Completed));
            Assert.Equal(QuestState.Completed, quest.questDetails.details.State);
        }
    }
}
