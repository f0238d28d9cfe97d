/*
 * Drives the main menu. _Ready connects each button to a callback and shows or hides buttons by
 * platform, app type and unlock state. It also starts the falling-card backdrop and gives Play the
 * focus. _Process lays out the animated tower again only when Invariants.Hash changes, but feeds
 * time to its shader and wobbles the wishlist button every frame. PlayCallback picks where to go
 * from saved state: a dungeon run save wins over a puzzle save, and a save that fails to load is
 * deleted before falling back to the new-game path through the unlock scene. _Input adds an F7
 * fullscreen toggle and, in debug builds, an R key that exports card images.
 */
using Godot;
using System;
using System.Linq;
using Base.Card;
using Base.Utils;
using CardStuff.Analytics;
using CardStuff.Base.Card;
using CardStuff.Card;
using CardStuff.Nodes;
using CardStuff.Scene;
using CardStuff.Service;
using CardStuff.Utils;
using Core.Card;
using OptionsService = CardStuff.Utils.OptionsService;

public class MainMenuScene : Control
{
  /// <summary>
  /// Last Invariants.Hash applied to the tower layout; _Process compares against it so the rect
  /// size, position and shader size are redone only when the screen invariants change.
  /// </summary>
  private int hash;

  private TextureButton steamWishlistButton;
  
  public override void _Ready()
  {
    O11YHelper.Breadcrumb(this, "Entering scene main menu");
    Portraits.Load();

    // Kept in a field because _Process animates this button every frame.
    this.steamWishlistButton = GetNode<TextureButton>("%SteamWishlist");
    GetNode<Button>("%ExitGame").Connect("pressed", this, nameof(this.QuitCallback));
    GetNode<Button>("%Play").Connect("pressed", this, nameof(this.PlayCallback));
    GetNode<Button>("%Options").Connect("pressed", this, nameof(this.OptionsCallback));
    GetNode<Button>("%CardLibrary").Connect("pressed", this, nameof(this.CardLibrary));
    GetNode<Button>("%Credits").Connect("pressed", this, nameof(this.CreditsCallback));
    GetNode<TextureButton>("%Discord").Connect("pressed", this, nameof(this.DiscordCallback));
    this.steamWishlistButton.Connect("pressed", this, nameof(this.SteamWishlistCallback));

    // Either kind of save turns Play into Continue; PlayCallback then decides which save to
    // resume.
    if (CardStuff.Service.SaveSystem.HasSave(GameType.DungeonRun) || CardStuff.Service.SaveSystem.HasSave(GameType.Puzzle))
    {
      GetNode<Button>("%Play").Text = "Continue";
    }

    // The exit button is hidden on web and mobile builds; a go-back request in _Notification still
    // calls QuitCallback.
    if (OS.GetName() == "HTML5" || OS.GetName() == "Android" || OS.GetName() == "iOS")
    {
      GetNode<Button>("%ExitGame").Visible = false;
    }

    // The rate button is connected only on Android and iOS, so on other platforms it is both
    // hidden and never wired to a callback.
    if (OS.GetName() == "Android" || OS.GetName() == "iOS")
    {
      GetNode<Button>("%RateGame").Visible = true;
      GetNode<Button>("%RateGame").Connect("pressed", this, nameof(this.RateGameCallback));
    }
    else
    {
      GetNode<Button>("%RateGame").Visible = false;
    }

    if (UnlockUtils.AllowLeveleditor())
    {
      GetNode<Button>("%Leveleditor").Visible = true;
      GetNode<Button>("%Leveleditor").Connect("pressed", this, nameof(this.LeveleditorCallback));
    }
    else
    {
      GetNode<Button>("%Leveleditor").Visible = false;
    }
    
    // The demo label, the IAP full-version badge and the wishlist button depend on the app type;
    // the badge also needs the unlock item to be bought, and the wishlist button shows for every
    // app type except Full.
    GetNode<Control>("%DemoLabel").Visible = UnlockUtils.GetAppType() == AppType.Demo;
    GetNode<Control>("%IAPFull").Visible =
      UnlockUtils.GetAppType() == AppType.IAP && IAPManager.HasBought(IAPManager.UnlockItemID);
    steamWishlistButton.Visible = UnlockUtils.GetAppType() != AppType.Full;

    GetNode<Label>("%VersionLabel").Text = "© GaldaRia, Version 1.42";

    GetNode<FallingCardsNode>("%FallingCards").Start(new CardDataID[]
    {
      new CardDataID("sword"),
      new CardDataID("hammer"),
      new CardDataID("bow"),
      new CardDataID("lance"),
      new CardDataID("helmet"),
      new CardDataID("bodyArmor"),
      new CardDataID("incinerate"),
      new CardDataID("largeHPPotion"),
      new CardDataID("hold"),
      new CardDataID("fatigue", 1),
      new CardDataID("ringOfHealth"),
    });
    
    // Play receives the initial focus, so controller or keyboard navigation starts there.
    this.SetupControllerInput(true);

    // Achievements are synced from the meta save on Steam builds only.
    if (SteamAPI.GetInstance(this).IsSteamBuild())
    {
      var metaSaveState = MetaSaveSystem.LoadOrDefault();
      SteamAchievements.UpdateSteamAchievements(this, metaSaveState);
    }
  }

  /// <summary>
  /// With init false nothing happens; only the call from _Ready moves focus.
  /// </summary>
  private void SetupControllerInput(bool init)
  {
    if (init)
    {
      GetNode<Button>("%Play").GrabFocus();
    }
  }

  public override void _Notification(int what)
  {
    if (what == NotificationWmGoBackRequest)
    {
      QuitCallback();
    }
  }

  /// <summary>
  /// Reacts on key release, not press. The method is async void so the R export can await each card
  /// render in turn; control goes back to the engine at the first await.
  /// </summary>
  public override async void _Input(InputEvent @event)
  {
    if (@event is InputEventKey key && !key.Pressed)
    {
      if (key.Scancode == (int)KeyList.F7)
      {
        // The option is stored as the flipped value before the window is changed; both lines read
        // OS.WindowFullscreen before it changes, so they agree.
        OptionsService.Set(OptionsService.GetOrDefault().SetFullscreen(!OS.WindowFullscreen));
        OS.WindowFullscreen = !OS.WindowFullscreen;
      }
      else if (key.Scancode == (int)KeyList.R && OS.IsDebugBuild())
      {
        // First pass: group all card IDs by card type and render only the first ID of each group,
        // naming the output after the type.
        foreach (var group in CardRepository.GetAllCardIDs().GroupBy(c => CardUtils.GetCardType(c)).Select(t => (t.Key, t.First())))
        {
          var cardType = group.Key;
          await CardFileRenderer.SaveCard(group.Item2, GetNode<Control>("%Main"), 4, false, $"{cardType}");
        }

        // Second pass: render every card whose QualityModifier is 0.
        foreach (var cardDataId in CardRepository.GetAllCardIDs().Where(id => id.QualityModifier == 0))
        {
          await CardFileRenderer.SaveCard(cardDataId, GetNode<Control>("%Main"), 4, true);
        }
      }
    }
  }

  public override void _Process(float delta)
  {
    // Looked up every frame because the time uniform below must change every frame, not only on
    // layout changes.
    var tower = GetNode<TextureRect>("%AnimatedTower");
    var shader = tower.Material as ShaderMaterial;

    if (this.hash != Invariants.Hash)
    {
      // Portrait mode gives the logo a 1:1 ratio and landscape a 2:1 ratio.
      GetNode<AspectRatioContainer>("%LogoContainer").Ratio = Invariants.PortraitMode ? 1 : 2;
      GetNode<Control>("%Spacer").SizeFlagsStretchRatio = 0;
      
      // Width is the texture width times PixelartScale and height is the full screen height; for
      // example, a 100 px texture at scale 3 gives a 300 px wide rect.
      tower.RectSize = new Vector2(tower.Texture.GetSize().x * Invariants.PixelartScale, Invariants.SizeScreen.y);
      
      if (Invariants.PortraitMode)
      {
        // Portrait centres the tower on the right screen edge, so half of it lies past that edge.
        tower.RectPosition = new Vector2(Invariants.SizeScreen.x - tower.RectSize.x / 2, 0);
      }
      else
      {
        // Landscape centres the tower at three quarters of the screen width; for example, width
        // 1280 and tower 300 give x = 960 − 150 = 810.
        tower.RectPosition = new Vector2(Invariants.SizeScreen.x * 3f / 4 - tower.RectSize.x / 2, 0);
      }

      shader!.SetShaderParam("scale", Invariants.PixelartScale);
      shader!.SetShaderParam("size", tower.RectSize);
      // Stored last, so later frames with the same hash skip this block.
      this.hash = Invariants.Hash;
    }

    // Milliseconds since engine start turned into seconds as a float.
    shader!.SetShaderParam("time", (float)OS.GetTicksMsec() / 1000);

    // The pivot sits at the centre so rotation and scaling happen around the middle of the button.
    this.steamWishlistButton.RectPivotOffset = this.steamWishlistButton.RectSize / 2;
    // RectRotation is in degrees, so the button swings between −1 and 1 degree with a period of
    // about 6.3 seconds.
    this.steamWishlistButton.RectRotation = Mathf.Cos(OS.GetTicksMsec()/1000f);
    // (cos + 1) / 2 maps to 0..1, so the scale pulses between 1 and 1.05 with a period of about
    // 3.1 seconds.
    this.steamWishlistButton.RectScale = Vector2.One * (1 + ((Mathf.Cos(OS.GetTicksMsec()/500f) + 1)/2 * 0.05f));
  }

  public void QuitCallback() => GetTree().Quit();
  
  /// <summary>
  /// Opens the store page of the current platform and does nothing elsewhere; the button is only
  /// connected on Android and iOS.
  /// </summary>
  public void RateGameCallback()
  {
    if (OS.GetName() == "Android")
    {
      OS.ShellOpen("market://details?id=org.example.game");
    }
    else if (OS.GetName() == "iOS")
    {
      OS.ShellOpen("itms-apps://itunes.apple.com/app/0000000000");
    }
  }

  public void DiscordCallback()
  {
    OS.ShellOpen("https://discord.gg/EXAMPLE");
  }

  public void LeveleditorCallback() => GetTree().ChangeScene("res://scenes/level_browser.tscn");

  public void SteamWishlistCallback()
  {
    OS.ShellOpen("https://store.steampowered.com/app/0000000");
  }

  public void PlayCallback()
  {
    // The dungeon run save is checked first, so it takes priority when both saves exist.
    if (SaveSystem.HasSave(GameType.DungeonRun))
    {
      O11YHelper.Breadcrumb(this, "Continue current run from main menu");

      try
      {
        var (gameState, ingameState) = SaveSystem.LoadDungeonRun();
      
        // The loaded run becomes the active game state before switching to the root scene.
        GameStateService.SetDungeonRun(gameState);

        if (ingameState != null)
        {
          GetTree().ChangeScene("res://scenes/root.tscn");
        }
        else
        {
          GetTree().ChangeScene("res://scenes/root.tscn");
        }
      }
      catch (Exception e)
      {
        // A save that fails to load is deleted, so the next Play does not run into it again. The
        // flow then continues like a new game, and the error is reported last.
        SaveSystem.DeleteSave(GameType.DungeonRun);
        TmpMapSceneData.ComingFromTargetID = null;
        UnlockScene.TmpUnlockSceneData.ContinueWithAfterwards = "choose_hero";
        GetTree().ChangeScene("res://scenes/unlock.tscn");
        O11YHelper.Notify(this, e);
      }
    }
    else if (SaveSystem.HasSave(GameType.Puzzle))
    {
      O11YHelper.Breadcrumb(this, "Continue current puzzle from main menu");

      try
      {
        var (gameState, ingameState) = SaveSystem.LoadPuzzle();
      
        GameStateService.SetPuzzle(gameState);

        GetTree().ChangeScene("res://scenes/root.tscn");
      }
      catch (Exception e)
      {
        SaveSystem.DeleteSave(GameType.Puzzle);
        TmpMapSceneData.ComingFromTargetID = null;
        UnlockScene.TmpUnlockSceneData.ContinueWithAfterwards = "choose_hero";
        GetTree().ChangeScene("res://scenes/unlock.tscn");
      }
    }
    else
    {
      // New game: there is no map target to come back to, and the unlock scene is told to continue
      // to hero selection afterwards.
      TmpMapSceneData.ComingFromTargetID = null;
      UnlockScene.TmpUnlockSceneData.ContinueWithAfterwards = "choose_hero";
      GetTree().ChangeScene("res://scenes/unlock.tscn");
    }
  }

  public void OptionsCallback() => GetTree().ChangeScene("res://scenes/options.tscn");

  public void CardLibrary() => GetTree().ChangeScene("res://scenes/card_library.tscn");

  public void CreditsCallback() => GetTree().ChangeScene("res://scenes/credits.tscn");
}
