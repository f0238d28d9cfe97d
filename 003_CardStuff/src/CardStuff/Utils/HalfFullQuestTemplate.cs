/*
 * Defines a goblin quest that halves the hero's HP when taken and later judges success by whether
 * the hero is at full HP. The template supplies the quest ID, a two-floor span and the initial
 * Details record. That record is immutable: Complete and Fail return new records that keep the
 * same start floor. The nested Behavior yields the action lists run when the quest starts,
 * succeeds or fails. ForceQuestStateCompletion picks the outcome from the hero's health at that
 * moment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Action;
using Base.Board;
using Base.Card;
using Base.Utils;
using CardStuff.Action;
using CardStuff.Card;
using CardStuff.Utils;
using Core.Action;
using Core.Card;
using Godot;

namespace CardStuff.Utils
{
	public class HalfFullQuestTemplate : GoblinQuestTemplate
	{
		public static int FloorSpanStatic => 2;
		protected override int FloorSpan => FloorSpanStatic;
		public static string QuestIDStatic => "halfFull";
		public override string QuestID => QuestIDStatic;

		/// <summary>
		/// The new quest starts Open and records the current floor as its start floor.
		/// </summary>
		protected override IQuestDetails CreateInitialQuestDetails(DungeonRunState drs)
		{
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
					"Set [b]HP[/b] to [b]half[/b] now. Be at [b]full HP[/b] at the end of [b]Floor {targetFloor}[/b]";
			}

			public override IEnumerable<(string, object)> GenerateDynamicDescriptionPlaceholders(IGameOrSimEntity card,
				IGameOrSimContext context, string lang)
			{
				yield return GetQuestTargetPlaceholder(card, lang, FloorSpanStatic);
			}

			public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
			{
				yield return KeywordID.Quest;
			}

			public override IEnumerable<IActionData> OnStartQuest(IGameOrSimEntity card, BoardLocation sourceLocation,
				IGameOrSimContext context)
			{
				// Takes half of max HP, rounded down, but never below 1, so a low max cannot yield
				// 0. For example, max 7 gives 3, and max 1 gives 0, which is raised to 1.
				var startHP = Math.Max(1, Mathf.FloorToInt(context.HeroEntity.health.max / 2f));
				
				yield return new ModifyHealthAction(context.HeroEntity.iD.value, startHP);
				// The delay follows the health change so it is paced before further actions.
				yield return new DelayAction(40);
			}

			public override string QuestIcon => "questIconHalfFull";

			public override bool IsCorrespondingQuestDetails(IQuestDetails qd)
			{
				return qd is Details;
			}

			public override IEnumerable<IActionData> OnSuccessfulCheck(IGameOrSimEntity goblin, IGameOrSimEntity quest,
				IGameOrSimEntity hero, IGameOrSimContext context)
			{
				// Needs at least three safe reward locations, because the next lines read indexes
				// 0 to 2 of this array.
				var locations = SafeRewardBoardLocations().Take(3).ToArray();
				yield return new CreateCardAtBoardLocationAction(new CardDataID("cellKey"), locations[0]);
				yield return new CreateCardAtBoardLocationAction(new CardDataID("unidentifiedLoot"), locations[1]);
				yield return new CreateCardAtBoardLocationAction(new CardDataID("emerald20"), locations[2]);
				yield return new TriggerSoundAction("cardCreateOnBoard");
			}

			public override IEnumerable<IActionData> OnFailedCheck(IGameOrSimEntity goblin, IGameOrSimEntity hero,
				IGameOrSimContext context)
			{
				yield return new DelayAction(40);
				// On failure the hero's health action is given 1, between a short and a longer
				// delay, with a debuff animation and sound.
				yield return new ModifyHealthAction(hero.iD.value, 1);
				yield return new TriggerAnimationAction(hero.iD.value, "debuff");
				yield return new TriggerSoundAction("debuff");
				yield return new DelayAction(60);
			}

			public override QuestState ForceQuestStateCompletion(IQuestDetails qd, IGameOrSimContext context)
			{
				// Completed only when the hero has a health component and its value equals max. A
				// hero at 29 of 30, or one with no health component, fails.
				if (context.HeroEntity.hasHealth && context.HeroEntity.health.max == context.HeroEntity.health.value)
					return QuestState.Completed;
				
				return QuestState.Failed;
			}
		}
	}
}
