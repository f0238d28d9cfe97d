using Godot;
using System.Linq;
using CardStuff.Utils;
using CardStuff.Analytics;
using CardStuff.Nodes;
using CardStuff.Service;
using static Base.Utils.StringFormatter;
using Base.Utils;
using static CardStuff.Utils.LoopingUtils;

namespace CardStuff
{
	namespace Scene
	{
		/// <summary>
		/// Popup shown after a lost dungeon run. It awards hero XP and card levels once, then
		/// deletes the run save.
		/// </summary>
		public class RunLostPopupScene : PopupPanel
		{
			DungeonRunState state;
			int room;
			/// <summary>
			/// This guard makes DeleteSaveAndStreak run once per Link, because both Link and Exit
			/// can reach it.
			/// </summary>
			bool alreadyDeleted = false;
			int invariantHash;

			public override void _Ready()
			{
				base._Ready();

				GetNode<Button>("%UndoButton").Connect("pressed", this, nameof(ClickOnUndoButton));
				GetNode<Button>("%MainMenuButton").Connect("pressed", this, nameof(Exit));

				Nodes.Portraits.Load();

				GetNode<HeaderFancyNode>("%HeaderFancy").SetBannerBGFromGameType(GameType.DungeonRun);
			}

			public void Exit()
			{
				DeleteSaveAndStreak(room);

				UnlockScene.TmpUnlockSceneData.ContinueWithAfterwards = "choose";
				GetTree().ChangeScene("res://scenes/unlock.tscn");
			}

			private void ClickOnUndoButton()
			{
				if(UndoService.UndoStateExists(GameType.DungeonRun) && UndoService.UndoAllowed(Contexts.sharedInstance.game))
				{
					UndoService.Undo(GetTree(), GameType.DungeonRun);
					var soundManager = GetNode<SoundManager>("/root/SoundManager");
					soundManager.Play("res://assets/Sounds/Retro Swooosh 16.mp3", 1f);
				}
			}

			public void Link(DungeonRunState drs, int room, DungeonRunStatsV1 stats)
			{
				this.room = room;
				alreadyDeleted = false;
				var lang = OptionsService.GetOrDefault().Language;

				// Floor/Room
				var num = RomanNumerals.To(drs.NonLoopingFloor + 1, applyI1Hack: false, lang: lang);
				string floorText = StringFormatter.MyFormat(
					Godot.TranslationServer.Translate("Floor {num}"),
					("num", num)
				);
				num = RomanNumerals.To(room + 1, applyI1Hack: false, lang: lang);
				string roomText = StringFormatter.MyFormat(
					Godot.TranslationServer.Translate("Room {num}"),
					("num", num)
				);
				GetNode<RichTextLabel>("%ReachedFloor").BbcodeText = "[center]" + floorText + "\n" + roomText + "[/center]";

				state = drs; // HeroClass might be necessary
				GetNode<PortraitNode>("%Portrait").SetPortrait(state.HeroClass, "default");

				// Stats
				GetNode<DungeonRunStatsNode>("%DungeonRunStats").Set(stats);

				// Undo Button
				// Note: WebGL can not overwrite undo file with build-up.szn or build-down-up.szn, if you wonder why it can't save without reload
				bool showUndo = UndoService.UndoStateExists(GameType.DungeonRun) && UndoService.UndoAllowed(Contexts.sharedInstance.game);
				GetNode<Button>("%UndoButton").SetDisabledAndNotFocusable(!showUndo, Control.FocusModeEnum.All);

				// EmbarkTarget
				var target = EmbarkTarget.GetEmbarkTarget(drs.HeroClass, drs.TargetID);
				GetNode<HeaderFancyNode>("%HeaderFancy").Text = target.Name;
				GetNode<HeaderFancyNode>("%HeaderFancy").DifficultySetting = drs.Difficulty;
                GetNode<HeaderFancyNode>("%HeaderFancy").SubTitle = drs.TargetID == "shiftingTower" ? $"{drs.RunSeed}" : "";

                // With no undo possible, rewards and deletion happen right away. If undo is
                // possible, they wait for Exit, so undoing keeps the save.
                if(!showUndo)
				{
					DeleteSaveAndStreak(room);
				}
			}

			public override void _Process(float delta)
			{
				base._Process(delta);

				// Margins/Anchors can't be set in code in Godot for popups, so we will manually handle the positioning
				if(Invariants.Hash != invariantHash)
				{
					this.SetMarginsAndAnchorsToFullRect();
					if(Invariants.PortraitMode)
					{
						// In portrait mode the panel is 4 card widths by 5.6 card heights; in
						// landscape it is 5.6 replaced by 5.
						GetNode<Control>("%PanelContainer").RectMinSize = new Vector2((int)(Invariants.CardSizeScreen.x * 4f), (int)(Invariants.CardSizeScreen.y * 5.6f)); // *5.1f but change of font kinda broke it - no worries, it's a popup, once the run is lost it can go to spec hell
					}
					else
					{
						GetNode<Control>("%PanelContainer").RectMinSize = new Vector2((int)(Invariants.CardSizeScreen.x * 4f), (int)(Invariants.CardSizeScreen.y * 5f));
					}

					invariantHash = Invariants.Hash;
				}
			}

			public override void _UnhandledInput(InputEvent @event) // Note: do not use _UnhandledKeyInput as it does not work for mouse, controller input
			{
				if(Visible)
				{
					if(@event.IsActionReleased("ui_accept"))
					{
						// Releases of accept and directional keys are consumed so they do not
						// reach the scene behind the popup.
						AcceptEvent();
					}
					else if(@event.IsActionReleased("ui_left") ||
						@event.IsActionReleased("ui_right") ||
						@event.IsActionReleased("ui_up") ||
						@event.IsActionReleased("ui_down")
					)
					{
						AcceptEvent();
					}
				}
			}

			/// <summary>
			/// This uses the state field set in Link, so Link must run before Exit or the undo
			/// path.
			/// </summary>
			private void DeleteSaveAndStreak(int room)
			{
				// Having done it via the _Input() handler prevents multiple calls - but not if there is a button that needs to be pressed on first
				// The alternative would be to DeleteSave in SaveSystem somewhere, but I think this is cleaner
				if(!alreadyDeleted)
				{
					// Load Meta
					var metaOrig = MetaSaveSystem.LoadOrDefault();
					MetaSaveStateV10 meta = metaOrig;

                    // Reset streak if necessary
                    if(state.LoopIndex() <= 0) // only reset streak on loop 0 (and base, but that shouldn't have a streak)
                    {
                        meta = meta.ResetStreak(state.TargetID, state.HeroClass, state.Difficulty);
                    }

                    // Add state level to hero XP
                    var floor = state.NonLoopingFloor;
					meta = meta.AddToHeroXPLevel(state.HeroClass, floor);
					// The XP summary is set only when at least one floor was gained. It holds the
					// level before the addition, the amount added, and the hero.
					if(floor > 0)
					{
						UnlockScene.TmpUnlockSceneData.HeroXP = (
							// Before level addition
							metaOrig.GetHeroXPLevel(state.HeroClass),
							// level sum
							floor,
							state.HeroClass
						);
					}

					// Unlock new cards and save
					var newCards = HeroXPUtils.GetNewlyUnlockedCardsForHero(state.HeroClass, metaOrig, meta);
					meta = meta.EnsureCardLevel(newCards, state.HeroClass, 1);

					// Save for overview
					UnlockScene.TmpUnlockSceneData.UnlockedCards = UnlockScene.TmpUnlockSceneData.UnlockedCards.Union(newCards).Distinct().ToArray();

					/// Increase level for every enemy that has been beaten
					foreach(var enemy in Contexts.sharedInstance.game.hasEnemiesDefeated ?
						Contexts.sharedInstance.game.enemiesDefeated.enemies :
						new global::Base.Card.CardDataID[0]
					)
					{
						meta = meta.IncreaseCardLevel(enemy, state.HeroClass, 1);
					}

					// Save all of that
					MetaSaveSystem.Save(meta);

					// Delete save
					GameStateService.Reset();
					// The meta save is written before the run is deleted, so rewards are kept even
					// if the delete step fails.
					SaveSystem.DeleteSave(GameType.DungeonRun);

					// Send analytics
					GodotAnalyticsHelper.DungeonRunLost(this, state.NonLoopingFloor, room, state.HeroClass, state.TargetID, state.Deck);

					alreadyDeleted = true;
				}
			}
		}
	}
}
