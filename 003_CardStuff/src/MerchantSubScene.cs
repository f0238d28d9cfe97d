/*
 * Base for merchant-style screens built on an Entitas Systems pipeline over the shared contexts.
 * _Ready loads the dungeon run and builds the systems in a fixed order: a draw-pile linking
 * system, then subclass systems from AddAdditionalSystems, then event, animation and destroy
 * systems. It initializes them before any card entity is created. _PhysicsProcess executes and
 * cleans up the systems each physics frame and calls InvariantsWereUpdated for a window of frames
 * after the screen invariants change. Subclasses must implement UpdateAvailableGold;
 * UpdateHeroCardPile rebuilds the hero deck entities and the pile display, and _ExitTree tears the
 * contexts and systems down.
 */
using CardStuff.Analytics;
using CardStuff.Nodes;
using CardStuff.Service;
using CardStuff.System;
using CardStuff.Utils;
using Core.Card;
using Entitas;
using Godot;
using System.Linq;
using System.Collections.Generic;
using Base.Card;
using Base.Utils;

public abstract class MerchantSubScene : Control
{
  /// <summary>
  /// Loaded once in _Ready and shared with subclasses; UpdateHeroCardPile builds the pile from its
  /// Deck, and the surrender handler reports its floor, hero and deck.
  /// </summary>
  protected DungeonRunState gameState;
  
  private PopupPanel heroDrawPilePopup;
  private CardPileHeroNode heroCardPile;

  private Button menuButton;
  private PopupPanel menuPopup;
  
  protected Systems systems;

  protected int hash = 0;
  /// <summary>
  /// Physics frames left in which InvariantsWereUpdated still runs; set to 20 on each hash change.
  /// </summary>
  int numInvariantUpdates = 0;


  public override void _Ready()
  {
    Portraits.Load();
    var contexts = Contexts.sharedInstance;

    var cardScene = (PackedScene) ResourceLoader.Load("res://scenes/card.tscn");
    
    gameState = GameStateService._GetDungeonRunOrDefault();
    
    var cardFocusHelper = new CardFocusHelper(this, CardFocusHelper.EnteringMode.BothLeftAndRightClick);
    
    systems = new Systems()
      .Add(new LinkingCardOnDrawPileSystem(contexts, CardArea.HeroDrawPile, false, (e) =>
      {
        // Each card entity entering the hero draw pile gets a card node under the popup's InDeck
        // node; the node ignores the entity's position and scale and is always shown face up.
        var card = cardScene.Instance<CardNode>();
        card.PositionControlledByEntity = false;
        card.ForceFlippedUp = true;
        card.ScaleControlledByEntity = false;
        // Pass lets mouse events also reach the nodes behind the card's input catcher.
        card.GetNode<Control>("%InputCatcher").MouseFilter = Control.MouseFilterEnum.Pass;
        cardFocusHelper.Bind(card, e);
        card.Link(e, contexts.game);
        heroDrawPilePopup.GetNode<Node>("%InDeck").AddChild(card);
        return card;
      }));
    
    // Order matters: subclass systems run after the linking system and before the event, animation
    // and destroy systems.
    AddAdditionalSystems(systems);
    
    systems.Add(new GameEventSystems(contexts))
      .Add(new AnimationTriggerSystem(contexts))
      .Add(new DestroyEntitySystem(contexts));

    // Systems are initialized before the ID creators are set up and before any card entity is
    // created below.
    systems.Initialize();
    
    ContextIDCreator<GameEntity, GameContext>.Setup(contexts.game);
    ContextIDCreator<SimEntity, SimContext>.Setup(contexts.sim);
    ContextIDCreator<InputEntity, InputContext>.Setup(contexts.input);
    
    UpdateAvailableGold();
    
    heroCardPile = GetNode<CardPileHeroNode>("%HeroCardPile");
    heroCardPile.GetNode<Control>("%InputCatcher").Connect("gui_input", this, nameof(InputOnHeroCardPile));
    // Needs heroCardPile, which is assigned on the line above.
    UpdateHeroCardPile();
    
    heroDrawPilePopup = GetNode<PopupPanel>("%HeroDrawPilePopup");
    heroDrawPilePopup.GetNode<Button>("%CloseButton").Connect("pressed", this, nameof(ClickOnCloseHeroDrawPilePopupButton));
    
    menuPopup = GetNode<PopupPanel>("%MenuPopup");
    menuButton = GetNode<Button>("%MenuButton");
    menuButton.Connect("pressed", this, nameof(ClickOnOpenMenuButton));
    GetNode<Button>("%Surrender").Connect("pressed", this, nameof(ClickOnSurrenderButton));
    GetNode<Button>("%ToMainMenu").Connect("pressed", this, nameof(ClickOnToMainMenuButton));
    GetNode<Button>("%Continue").Connect("pressed", this, nameof(ClickOnContinueButton));
  }

  protected virtual void AddAdditionalSystems(Systems systems)
  {
    
  }

  private void ClickOnSurrenderButton()
  {
    GameStateService.Reset();
    
    SaveSystem.DeleteSave(GameType.DungeonRun);
    
    // The run is reported as lost after the reset and save deletion; gameState was loaded in
    // _Ready, so its values are still available here.
    GodotAnalyticsHelper.DungeonRunLost(this, gameState.NonLoopingFloor, 0, gameState.HeroClass, gameState.TargetID, gameState.Deck);
    
    GetTree().ChangeScene("res://scenes/choose.tscn");
  }

  private void ClickOnToMainMenuButton() => GetTree().ChangeScene("res://scenes/main_menu.tscn");
  
  private void ClickOnOpenMenuButton()
  {
    // Exclusive, so clicking outside does not close the menu; z-index 100 draws it above the rest
    // of the scene.
    menuPopup.PopupExclusive = true;
    menuPopup.Popup_();
    VisualServer.CanvasItemSetZIndex(menuPopup.GetCanvasItem(), 100);
  }

  private void ClickOnContinueButton() => menuPopup.Hide();

  public override void _PhysicsProcess(float delta) 
  {
    systems.Execute();
    // cleanup systems, for reactive systems that where executed, but not cleand up
    systems.Cleanup();

    if (hash != Invariants.Hash)
    {
      // A change opens a 20-frame window in which InvariantsWereUpdated runs on this frame and the
      // next 19.
      numInvariantUpdates = 20;
      hash = Invariants.Hash;
    }

    if (numInvariantUpdates > 0)
    {
      InvariantsWereUpdated();
      numInvariantUpdates--;
    }
  }

  protected virtual void InvariantsWereUpdated()
  {
    
  }

  private void InputOnHeroCardPile(InputEvent ie)
  {
    // Opens on mouse button release; the popup is not exclusive, so clicking outside closes it.
    if (ie is InputEventMouseButton imb && !imb.Pressed)
    {
      heroDrawPilePopup.PopupExclusive = false;
      heroDrawPilePopup.PopupCentered();
      VisualServer.CanvasItemSetZIndex(heroDrawPilePopup.GetCanvasItem(), 100);
    }
  }
  
  protected void UpdateHeroCardPile()
  {
    // Existing draw-pile card entities are flagged as destroyed before new ones are created from
    // the deck, so repeated calls replace the pile instead of adding to it.
    foreach (var entity in Contexts.sharedInstance.game.GetEntities(GameMatcher.AllOf(GameMatcher.Card, GameMatcher.CardArea)).Where(e => e.cardArea.Area == CardArea.HeroDrawPile))
    {
      entity.isDestroyed = true;
    }
    
    var cardEntities = new List<IGameOrSimEntity>();
    // Cards are created in the order from CardUtils.InNaturalOrder, and the IDs are passed to the
    // pile node in that same order.
    foreach (var cardData in CardUtils.InNaturalOrder(gameState.Deck))
    {
      var cardEntity = CardUtils.CreateCard(Contexts.sharedInstance.game, cardData);
      cardEntity.ReplaceCardArea(CardArea.HeroDrawPile);
      cardEntities.Add(cardEntity);
    }

    var typeToCardDataDict = cardEntities.GroupBy(c => CardUtils.GetCardType(c))
      .ToDictionary(
        group => group.Key, // CardType
        group => group.Select(c => c.card.data).ToArray() // CardDataId array
      );

    var ids = cardEntities.Select(c => c.iD.value).ToArray();

    // The pile node receives the entity IDs with null as its first argument.
    heroCardPile.OnCardsInPile(null, ids);
  }

  private void ClickOnCloseHeroDrawPilePopupButton() => heroDrawPilePopup.Hide();

  public override void _ExitTree() => systems.TeardownContextAndSystems();
  
  protected abstract void UpdateAvailableGold();
}
