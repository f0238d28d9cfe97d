/*
 * Runs the options screen. _Ready looks up the sliders, checkboxes and buttons by unique name and
 * connects their signals to handlers, then OnOpen fills the controls from the stored options. Each
 * setting handler reads the current options through OptionsService.GetOrDefault, changes one value
 * and writes the result back with OptionsService.Set, so handlers share state only through that
 * service. Sliders show volume as a linear 0–100 percentage, while options store decibels.
 * Purchase, restore and snapshot actions are asynchronous and show a waiting overlay that their
 * finally blocks hide again.
 */
using Base.Utils;
using CardStuff.Analytics;
using CardStuff.Utils;
using CardStuff.Service;
using Godot;
using System;
using System.Linq;

namespace CardStuff
{
    namespace Scene
    {
        public class OptionsScene : Control
        {

			private Slider musicSlider;
			private Slider sfxSlider;
			private Slider masterSlider;
			private CheckBox fullscreen;
			private CheckBox postProcessing;
			private CheckBox flashesAndParticles;

			private CheckBox languageEN;
			private CheckBox languageDE;
			private CheckBox languageCN;
			private CheckBox languageJP;

			public override void _Ready()
			{
				base._Ready();

				musicSlider = GetNode<Slider>("%SliderMusicVolume");
				musicSlider.Connect("value_changed", this, nameof(MusicVolumeChanged));

				sfxSlider = GetNode<Slider>("%SliderSFXVolume");
				sfxSlider.Connect("value_changed", this, nameof(SFXVolumeChanged));
				// Plays a sample sound at the end of a drag so the player hears the new level. The
				// master slider below reuses this handler, while the music slider has no drag
				// handler.
				sfxSlider.Connect("drag_ended", this, nameof(SFXDragEnded));

				masterSlider = GetNode<Slider>("%SliderMasterVolume");
				masterSlider.Connect("value_changed", this, nameof(MasterVolumeChanged));
				masterSlider.Connect("drag_ended", this, nameof(SFXDragEnded));

				fullscreen = GetNode<CheckBox>("%CheckboxFullscreen");
				fullscreen.Connect("toggled", this, nameof(FullscreenChanged));

				postProcessing = GetNode<CheckBox>("%CheckboxPostProcessing");
				postProcessing.Connect("toggled", this, nameof(PostProcessingChanged));
				flashesAndParticles = GetNode<CheckBox>("%CheckboxFlashesAndParticles");
				flashesAndParticles.Connect("toggled", this, nameof(FlashesAndParticlesChanged));

				// Languages
				languageEN = GetNode<CheckBox>("%LangEN");
				languageDE = GetNode<CheckBox>("%LangDE");
				languageCN = GetNode<CheckBox>("%LangCN");
				languageJP = GetNode<CheckBox>("%LangJP");
				// Each language checkbox binds its own language code, so one LanguageChanged
				// handler receives the toggled state plus that wrapped code.
				languageEN.Connect("toggled", this, nameof(LanguageChanged), SignalUtils.BindParams(new W("en")));
				languageDE.Connect("toggled", this, nameof(LanguageChanged), SignalUtils.BindParams(new W("de")));
				languageCN.Connect("toggled", this, nameof(LanguageChanged), SignalUtils.BindParams(new W("zh")));
				languageJP.Connect("toggled", this, nameof(LanguageChanged), SignalUtils.BindParams(new W("ja")));

				// A shared ButtonGroup makes the four checkboxes act as radio buttons. Picking one
				// untoggles the previous one, which is why LanguageChanged ignores the false case.
				var bg = new ButtonGroup();
				languageDE.Group = bg;
				languageEN.Group = bg;
				languageCN.Group = bg;
				languageJP.Group = bg;


				// misc
				GetNode<Button>("%UnlockContentButton").Connect("pressed", this, nameof(ClickUnlockContent));

				GetNode<PopupPanel>("%UnlockPopup").GetNode<Button>("%CloseButton").Connect("pressed", this, nameof(ClickOnCloseUnlockContent));
				// The buy button is shown only for the IAP app type. It starts disabled if the
				// unlock item is already bought.
				GetNode<Button>("%BuyFullGameButton").Visible = UnlockUtils.GetAppType() == AppType.IAP;
				GetNode<Button>("%BuyFullGameButton").Disabled = IAPManager.HasBought(IAPManager.UnlockItemID);
				GetNode<Button>("%BuyFullGameButton").Connect("pressed", this, nameof(ClickBuyFullGame));
				GetNode<Button>("%RestorePurchasesButton").Visible = OS.GetName() == "iOS"; // For apple-review, not all google platform versions have this button
				GetNode<Button>("%RestorePurchasesButton").Connect("pressed", this, nameof(ClickRestorePurchases));
				GetNode<Button>("%SendSnapshotButton").Connect("pressed", this, nameof(ClickOnSendSnapshot));
				GetNode<Button>("%UpdateUsernameButton").Visible = (UnlockUtils.AllowLeveleditor() && UnlockUtils.UserCanSetOwnUsername());
				GetNode<Button>("%UpdateUsernameButton").Connect("pressed", this, nameof(ClickOnUsernameChangeButton));

				GetNode<Button>("%BackButton").Connect("pressed", this, nameof(Back));

				if(Invariants.IsMobile())
				{
					GetNode<Control>("%Controls").Visible = false;
				}

				// Signals are already connected at this point, so values assigned in OnOpen can
				// fire the change handlers, which store the same values again.
				OnOpen();
				SetupControllerInput(init:true);

                // Set back button/main menu position better for mobile (in case of cutouts)
                GetNode<Control>("%BackButton").MarginTop = 20f + Invariants.TopSafeAreaMargin;
                // Both margins are pushed down by the top safe-area inset so content clears screen
                // cutouts.
                GetNode<Control>("%MarginContainer").MarginTop = Invariants.TopSafeAreaMargin;
			}

			/// <summary>
			/// Result 0 means bought, -2 means the player cancelled and is ignored, and any other
			/// code is sent to analytics and thrown. The catch block then reports it through
			/// O11YHelper, because exceptions escaping an async void handler would not reach any
			/// caller.
			/// </summary>
			private async void ClickBuyFullGame()
			{
				// Wait screen
				GetNode<ColorRect>("%WaitingOverlay").Visible = true;

				try
				{
					// Try Buy
					var iapManager = GetNode<IAPManager>("/root/IapManager");
					(int result, var debugString) = await iapManager.Buy(IAPManager.UnlockItemID);

					if(result == 0)
					{
						Analytics.GodotAnalyticsHelper.FullGameUnlocked(this);

						GetNode<SoundManager>("/root/SoundManager").Play("res://assets/Sounds/roomClearedEnh.FG.mp3", 1f);
						// The button state is read back from IAPManager instead of being set to
						// disabled directly.
						GetNode<Button>("%BuyFullGameButton").Disabled = IAPManager.HasBought(IAPManager.UnlockItemID);

						// Recalculate levels
						MetaSaveSystem.Save(
							MetaSaveSystem.LoadOrDefault().ForceRecalculateUnlockTargets()
						);
					}
					else if(result == -2)
					{
						// Don't do anything if player cancelled during the buy-screen
					}
					else
					{
						Analytics.GodotAnalyticsHelper.FullGameUnlockError(this, result, debugString);
						throw new Exception($"Error buying full game: {result}, {debugString}");
					}
				}
				catch(Exception e)
				{
					O11YHelper.Notify(this, e);
				}
				finally
				{
					GetNode<ColorRect>("%WaitingOverlay").Visible = false;
				}
			}

			/// <summary>
			/// Follows the same pattern as ClickBuyFullGame. Code 0 plays the success sound and
			/// recomputes unlocks, -2 is silent, and other codes are thrown into the catch block.
			/// No analytics event is sent here.
			/// </summary>
			private async void ClickRestorePurchases()
			{
				// Wait screen
				GetNode<ColorRect>("%WaitingOverlay").Visible = true;

				try
				{
					var iapManager = GetNode<IAPManager>("/root/IapManager");
					var result = await iapManager.RestorePurchases();

					if(result == 0)
					{
						GetNode<SoundManager>("/root/SoundManager").Play("res://assets/Sounds/roomClearedEnh.FG.mp3", 1f);

						// Recalculate levels
						MetaSaveSystem.Save(
							MetaSaveSystem.LoadOrDefault().ForceRecalculateUnlockTargets()
						);
					}
					else if(result != -2)
					{
						throw new Exception($"Error restoring purchases. Result code: {result}");
					}
				}
				catch(Exception e)
				{
					O11YHelper.Notify(this, e);
				}
				finally
				{
					GetNode<ColorRect>("%WaitingOverlay").Visible = false;
				}
			}

			private async void ClickOnSendSnapshot()
			{
				// Wait screen
				GetNode<ColorRect>("%WaitingOverlay").Visible = true;

				try
				{
					var apiClient = new APIClient();
					var meta = MetaSaveSystem.LoadOrDefault();
					// The raw latest meta save is sent alongside the loaded one. The raw
					// dungeon-run save is sent only if one exists, otherwise an empty string.
					var metaCompat = MetaSaveSystem._LoadRaw(MetaSaveSystem.LatestVersion);
					var dungeonCompat = SaveSystem.HasSave(GameType.DungeonRun) ?
						SaveSystem._LoadRaw(GameType.DungeonRun) : "";

					_ = await apiClient.SendUserSnapshot(this, meta, metaCompat, dungeonCompat, timeoutMilli:10000); // 10 sec lifetime for close on request
				}
				catch(Exception e)
				{
					O11YHelper.Notify(this, e);
				}
				finally
				{
					GetNode<ColorRect>("%WaitingOverlay").Visible = false;
				}
			}

			private void ClickUnlockContent()
			{
				GetNode<PopupPanel>("%UnlockPopup").PopupCentered();
				// Focus moves to the close button so controller users can dismiss the popup.
				GetNode<PopupPanel>("%UnlockPopup").GetNode<Button>("%CloseButton").GrabFocus();
			}

			private void ClickOnCloseUnlockContent()
			{
				GetNode<PopupPanel>("%UnlockPopup").Hide();
			}

			/// <summary>
			/// Only the init call does anything. It gives the music slider initial focus so
			/// controller navigation has a starting point.
			/// </summary>
			private void SetupControllerInput(bool init)
			{
				if(init)
				{
					GetNode<Control>("%SliderMusicVolume").GrabFocus();
				}
			}

			public override void _Input(InputEvent @event)
			{
				if(@event.IsActionPressed("ui_cancel"))
				{
					Back();
				}
			}

			public override void _Notification(int what)
			{
				const int MainLoopNotificationWmGoBackRequest = 1007; // different from 15 (ui_cancel) for Android

				if(what == MainLoopNotificationWmGoBackRequest) {
					Back();
				}
			}

			private void OnOpen()
			{
				var options = OptionsService.GetOrDefault();
				// Stored decibels become slider percentages. For example, -6 dB gives about 0.5
				// linear, which shows as 50.
				musicSlider.Value = GD.Db2Linear(options.MusicVolumeDB) * 100f;
				sfxSlider.Value = GD.Db2Linear(options.SFXVolumeDB) * 100f;
				masterSlider.Value = GD.Db2Linear(options.MasterVolumeDB) * 100f;

				// Fullscreen seems to be unsupported on mobile and Godot crashes if you try
				if(OS.GetName() == "HTML5" || OS.GetName() == "Android" || OS.GetName() == "iOS")
				{
					// On web and mobile the checkbox is disabled and never reflects the stored
					// fullscreen value.
					fullscreen.SetDisabledAndNotFocusable(true, Control.FocusModeEnum.All);
				}
				else
				{
					fullscreen.Pressed = options.Fullscreen;
				}

				postProcessing.Pressed = options.PostProcessing;
				flashesAndParticles.Pressed = options.FlashesAndParticles;

				// At most one box ends up pressed. A stored language outside these four codes
				// leaves all of them unpressed.
				languageEN.Pressed = options.Language == "en";
				languageDE.Pressed = options.Language == "de";
				languageCN.Pressed = options.Language == "zh";
				languageJP.Pressed = options.Language == "ja";
			}

			private void ClickOnUsernameChangeButton()
			{
				// Open popup
				var popup = (UsernamePopupScene)ResourceLoader.Load<PackedScene>("res://scenes/username_popup.tscn").Instance();
				AddChild(popup);
				var apiClient = new APIClient();
				var meta = MetaSaveSystem.LoadOrDefault();
				// The second item of GetCurrentUser is taken as the current username that the
				// popup starts from.
				string oldUsername = apiClient.GetCurrentUser(this, meta).Item2;
				popup.Link(
					oldUsername,
					(string newName) =>
					{
						UpdateFauxUsername(newName);
					},
					this
				);
				// The popup is modal, centred and drawn at z-index 100 so it sits above the
				// options controls.
				popup.PopupExclusive = true;
				popup.PopupCentered();
				VisualServer.CanvasItemSetZIndex(popup.GetCanvasItem(), 100);
			}

			/// <summary>
			/// The name is saved locally before the server call, so the local change stands no
			/// matter what the awaited UpdateUser does.
			/// </summary>
			private async void UpdateFauxUsername(string newName)
			{
				// Update local data
				var meta = MetaSaveSystem.LoadOrDefault();
				meta = meta.UpdateFauxUsername(newName);
				MetaSaveSystem.Save(meta);

				// Update on server
				var apiClient = new APIClient();
				await apiClient.UpdateUser(this, meta);
			}

			public void Back()
			{
				GetTree().ChangeScene("res://scenes/main_menu.tscn");
			}

			// Handlers for setting options
			// For some reason we always get: "The argument 0 is not a variant."
			// when trying to use the options service via signal straight away
			// so we set it by hand. :(
			private void MusicVolumeChanged(float vLinear)
			{
				// This reverses the conversion in OnOpen. For example, a slider value of 50
				// becomes 0.5 linear, about -6.02 dB.
				var vDB = GD.Linear2Db(vLinear / 100f);
				OptionsService.Set(OptionsService.GetOrDefault().SetMusicVolumeDB(vDB));
			}

			private void SFXVolumeChanged(float vLinear)
			{
				var vDB = GD.Linear2Db(vLinear / 100f);
				OptionsService.Set(OptionsService.GetOrDefault().SetSFXVolumeDB(vDB));
			}

			private void MasterVolumeChanged(float vLinear)
			{
				var vDB = GD.Linear2Db(vLinear / 100f);
				OptionsService.Set(OptionsService.GetOrDefault().SetMasterVolumeDB(vDB));
			}

			private void FullscreenChanged(bool on)
			{
				OptionsService.Set(OptionsService.GetOrDefault().SetFullscreen(on));
				// The window mode changes at once as well as being stored, so the player sees the
				// effect without a restart.
				OS.WindowFullscreen = on;
			}

			private void PostProcessingChanged(bool on)
			{
				OptionsService.Set(OptionsService.GetOrDefault().SetPostProcessing(on));
			}

			private void FlashesAndParticlesChanged(bool on)
			{
				OptionsService.Set(OptionsService.GetOrDefault().SetFlashesAndParticles(on));
			}

			private void LanguageChanged(bool on, W r)
			{
				if(on)
				{
					// The code bound in _Ready is read back as a string. It is stored and reported
					// to analytics only when the box becomes pressed.
					var language = (string)r.r;
					OptionsService.Set(OptionsService.GetOrDefault().SetLanguage(language));
					GodotAnalyticsHelper.AppLang(this, language);
				}
			}

			private void SFXDragEnded(bool changed)
			{
				GetNode<SoundManager>("/root/SoundManager").Play("res://assets/Sounds/sell_buy_itemEnh.FG.mp3", 1f);
			}
    	}
    }
}
