/*
 * Defines a goblin quest fulfilled by leaving a room while at least two unflipped monsters remain
 * on the board. Like the other quest templates, it supplies the ID, a two-floor span and an
 * immutable Details record whose Complete and Fail return new copies. The Behavior attaches an
 * Interceptor that reacts to exit-room actions. When this quest card is in the Quests area and
 * still Open, and the condition holds, the Interceptor asks TryCloseQuestAction to close it. A
 * quest still Open when forced to end fails, and the failure costs 100 gold.
 */
using System.Collections.Generic;
using System.Linq;
using Action;
using Base.Board;
using Base.Card;
using CardStuff.Action;
using CardStuff.Card;
using Core.Action;
using Base.Utils;
using CardStuff.Utils;
using Core.Card;

namespace CardStuff.Utils
{
	public class TreadLightlyQuestTemplate : GoblinQuestTemplate
	{
		public static int FloorSpanStatic => 2;
		protected override int FloorSpan => FloorSpanStatic;
		public static string QuestIDStatic => "treadLightly";
		public override string QuestID => QuestIDStatic;

		protected override IQuestDetails CreateInitialQuestDetails(DungeonRunState drs)
		{
			// The quest starts Open with the current floor as its start floor.
			return new Details(QuestState.Open, drs.Floor);
		}

		public class Details : BaseQuestDetails
		{
			public Details(QuestState state, int startFloor) : base(state, startFloor)
			{
			}
			
			public override string QuestID =>QuestIDStatic;

			public override IQuestDetails Complete()
			{
				return new Details(QuestState.Completed, StartFloor);
			}

			public override IQuestDetails Fail()
			{
				return new Details(QuestState.Failed, StartFloor);
			}
		}
		
		public class Behavior : GoblinQuestCardBehavior
		{
			public override string GenerateBaseDescriptionEN(int quality, bool isEthereal)
			{
				return
					"[b]Exit[/b] a room with [b]2 or more unflipped Monsters[/b] before [b]Floor {targetFloor}[/b]";
			}
			
			public override IEnumerable<(string, object)> GenerateDynamicDescriptionPlaceholders(IGameOrSimEntity card,IGameOrSimContext context, string lang)
			{
				yield return GetQuestTargetPlaceholder(card, lang, FloorSpanStatic, 1);
			}

			public override string QuestIcon => "questIconTreadLightly";

			public override bool IsCorrespondingQuestDetails(IQuestDetails qd)
			{
				return qd is Details;
			}


			/// <summary>
			/// The base behavior obtains this quest's exit-room watcher through this factory.
			/// </summary>
			protected override IActionInterceptor CreateActionInterceptor()
			{
				return new Interceptor();
			}

			public class Interceptor : IActionInterceptor
			{
				/// <summary>
				/// Only exit-room placeholder actions reach OnEndAction.
				/// </summary>
				public bool Prefilter(IActionData a, IGameOrSimEntity self, ActionExecutionContext context)
				{
					return a is ExitRoomPlaceholderAction;
				}

				public IEnumerable<IActionData> OnEndAction(IActionData a, IGameOrSimEntity self, ActionExecutionContext context)
				{
					if (a is ExitRoomPlaceholderAction)
					{
						// Only the card sitting in the Quests area reacts; copies anywhere else do
						// nothing.
						if (!self.hasCardArea || self.cardArea.Area != CardArea.Quests)
							yield break;
						
						// Null when the quest details are missing or belong to another quest type.
						var qd = GetQuestDetails<Details>(self);

						if (qd == null)
							yield break;

						// A quest that has already completed or failed is not closed again.
						if (qd.State != QuestState.Open)
							yield break;
				
						// Counts enemy cards on the board that are not flipped. Three monsters
						// with one flipped counts as 2, which meets the threshold.
						if (context.GameOrSimContext._GetEnemyCardsOnBoard(false).Where(e => !e.isCardFlipped).Count() >= 2)
						{
							// The close runs between activating and deactivating the quest card,
							// with a delay before the deactivation.
							yield return new ActivateCardAction(self.iD.value, true);
							yield return new TryCloseQuestAction(qd.QuestID, true);
							yield return new DelayAction(30);
							yield return new DeactivateCardAction(self.iD.value);
						}
					}
				}
			}

			public override IEnumerable<IActionData> OnSuccessfulCheck(IGameOrSimEntity goblin, IGameOrSimEntity quest, IGameOrSimEntity hero, IGameOrSimContext context)
			{
				// Needs at least three safe reward locations, because indexes 0 to 2 are read
				// below.
				var locations = SafeRewardBoardLocations().Take(3).ToArray();
				yield return new CreateCardAtBoardLocationAction(new CardDataID("fountainOfVitality"), locations[0]);
				yield return new CreateCardAtBoardLocationAction(new CardDataID("unidentifiedLoot"), locations[1]);
				yield return new CreateCardAtBoardLocationAction(new CardDataID("emerald20"), locations[2]);
				yield return new TriggerSoundAction("cardCreateOnBoard");
			}

			public override IEnumerable<IActionData> OnFailedCheck(IGameOrSimEntity goblin, IGameOrSimEntity hero, IGameOrSimContext context)
			{
				// Failing this quest costs 100 gold and has no other effect.
				yield return new LoseGoldAction(100);
			}

			public override QuestState ForceQuestStateCompletion(IQuestDetails qd, IGameOrSimContext context)
			{
				// A quest still Open when forced to end fails; one already closed keeps its state.
				if (qd.State == QuestState.Open)
					return QuestState.Failed;
				
				return qd.State;
			}
		}
		
	}
}
