/*
 * Builds a merchant sub-screen that offers three random equipment cards and lets the player add
 * one to the run deck or banish it from future offers. _Ready sets up the hero card, the focus
 * helper and the continue buttons, then calls RerollCards to fill the offer row. The add, banish
 * and combine handlers each replace gameState through GameStateService, save it at once, refresh
 * the hero pile, rebuild the offers and update gold. Adding a card that is already in the deck
 * opens a popup that merges its copies into the next quality level, and a merge can chain into
 * another popup.
 */
using System;
using System.Collections.Generic;
using CardStuff.Utils;
using CardStuff.Service;
using Godot;
using System.Linq;
using Core.Utils;
using CardStuff.Card;
using CardStuff.Base.Card;
using Core.Card;
using Base.Card;
using Base.Utils;
using CardStuff.Analytics;

public class AddCardsScene
    : MerchantSubScene
{
    /// <summary>
    /// Template for one offer slot; each slot holds a %Card CardNode, an %InfoLabel and the
    /// %AddButton and %BanishButton.
    /// </summary>
    private PackedScene addCardScene;
    /// <summary>
    /// Number of offers per reroll; CombineCards also uses it as the most copies a merge removes.
    /// </summary>
    private const int numCards = 3;
    private PopupPanel combineCardsPopup;
    private CardFocusHelper cardFocusHelper;

    public override void _Ready()
    {
        base._Ready();

        this.addCardScene = (PackedScene)ResourceLoader.Load("res://scenes/add_card.tscn", "", false);
        this.combineCardsPopup = GetNode<PopupPanel>("%CombineCardsPopup");

        var contexts = Contexts.sharedInstance;

        // The hero is a fresh entity with full health and a card of its class at quality 0, shown
        // face up in %HeroCard.
        var hero = contexts.game.CreateEntity();
        hero.AddHealth(this.gameState.Health, this.gameState.Health);
        hero.AddHeroRoomState(HeroRoomState.InRoom);
        hero.AddCard(new CardDataID(this.gameState.HeroClass, 0, null));
        hero.isCardFlipped = true;
        hero.isHero = true;
        var heroCard = GetNode<CardNode>("%HeroCard");
        heroCard.PositionControlledByEntity = false;
        heroCard.ForceFlippedUp = true;
        heroCard.Link(hero, contexts.game);

        // Created before RerollCards, because every offered card is bound to this helper.
        this.cardFocusHelper = new CardFocusHelper(this, CardFocusHelper.EnteringMode.BothLeftAndRightClick, false, false, true);

        var continueButton = GetNodeOrNull<Button>("%ContinueButton");
        if (continueButton != null)
        {
            continueButton.Connect("pressed", this, "Continue");
        }

        var centralContinueButton = GetNodeOrNull<Button>("%CentralContinueButton");
        if (centralContinueButton != null)
        {
            centralContinueButton.Connect("pressed", this, "Continue");
        }

        RerollCards(contexts.game);
    }

    private void RerollCards(GameContext gameContext)
    {
        var cardContainer = GetNode<Control>("%CardContainer");

        //Clear cards
        foreach (var child in cardContainer.GetChildren())
        {
            var c = child as Control;
            if (c != null)
            {
                // Unlinking keeps the freed node from holding on to its entity.
                c.GetNode<CardNode>("%Card").Unlink();
                // Removing the child at once, rather than waiting for QueueFree, means the later
                // InvariantsWereUpdated pass only walks the new slots.
                cardContainer.RemoveChild(c);
                c.QueueFree();
            }
        }

        var cards = new List<Control>();

        var cardsNum = numCards;
        var filter = this.gameState.BanishedCards;
        // An empty exclusion list; only banished cards are filtered out of the offers.
        var badFilter = new CardDataID[] { };

        // The draw depends on floor, class, current deck and floor seed, so it is rerun after
        // every deck change.
        var ids = LootDropUtils.GetRandomEquipmentCards(
            cardsNum,
            this.gameState.NonLoopingFloor,
            this.gameState.HeroClass,
            this.gameState.Deck,
            this.gameState.FloorSeed,
            0,
            badFilter,
            filter);
        foreach (var cardData in ids)
        {
            var card = this.addCardScene.Instance<Control>();

            var cardEntity = (GameEntity)CardUtils.CreateCard(gameContext, cardData);
            cardEntity.isCardFlipped = true;

            var cardNode = card.GetNode<CardNode>("%Card");
            cardNode.PositionControlledByEntity = false;
            cardNode.ForceInteractibleGlow = true;
            cardNode.ForceSparkle = true;
            
            this.cardFocusHelper.Bind(cardNode, cardEntity);

            cardNode.Link(cardEntity, gameContext);
            cardNode.RectMinSize = Invariants.CardSizeScreen;

            // amount counts exact copies in the deck. similAmount counts deck cards whose
            // quality-0 form equals the offer, so it only matches when the offer is itself quality
            // 0. Example: deck holds one X+1 and the offer is X at quality 0, so amount is 0,
            // similAmount is 1 and the label reads "In Deck!".
            var amount = this.gameState.Deck.Where(c => c == cardData).Count();
            var similAmount = this.gameState.Deck.Where(c => new CardDataID(c.BaseID, 0, null) == cardData).Count();

            // An exact copy wins over a related copy, and the combine flag below uses the same
            // test.
            if (amount > 0)
            {
                card.GetNode<RichTextLabel>("%InfoLabel").BbcodeText = "[center][b]Combine Possible![/b][/center]";
            }
            else if (similAmount > 0)
            {
                card.GetNode<RichTextLabel>("%InfoLabel").BbcodeText = "[center][b]In Deck![/b][/center]";
            }
            else
            {
                card.GetNode<RichTextLabel>("%InfoLabel").BbcodeText = "";
            }

            var shouldCombine = amount >= 1;
            // The card ID and combine flag are bound at connect time, so each button carries its
            // own slot's values.
            card.GetNode<Button>("%AddButton").Connect("pressed", this, nameof(AddCard), SignalUtils.BindParams(new object[] { new W(cardData), new W(shouldCombine) }));

            card.GetNode<Button>("%BanishButton").Connect("pressed", this, nameof(BanishCard), SignalUtils.BindParams(new object[] { new W(cardData) }));

            cardContainer.AddChild(card);

            cards.Add(card);
        }

        foreach (var card in cards)
        {
            // Stays true, so all three buttons stay enabled.
            var canTrade = true;
            var addButton = card.GetNodeOrNull<Button>("%AddButton");
            var removeButton = card.GetNodeOrNull<Button>("%RemoveButton");
            var banishButton = card.GetNodeOrNull<Button>("%BanishButton");
            if (addButton != null)
            {
                addButton.Disabled = !canTrade;
            }

            if (removeButton != null)
            {
                removeButton.Disabled = !canTrade;
            }

            if (banishButton != null)
            {
                banishButton.Disabled = !canTrade;
            }
        }

        InvariantsWereUpdated();
    }

    /// <summary>
    /// Also called after rerolls and popups, so layout follows the current screen size and
    /// orientation.
    /// </summary>
    protected override void InvariantsWereUpdated()
    {
        this.combineCardsPopup.SetMarginsAndAnchorsToFullRect();

        if (Invariants.PortraitMode)
        {
            // Portrait keeps the popup narrow at the sides and tall; landscape uses equal insets.
            this.combineCardsPopup.GetChild<Control>(0).SetAnchorsFromOutside(0.05f, 0.30f);
        }
        else
        {
            this.combineCardsPopup.GetChild<Control>(0).SetAnchorsFromOutside(0.2f, 0.2f);
        }

        var cardContainer = GetNode<Control>("%CardContainer");
        foreach (var child in cardContainer.GetChildren())
        {
            var c = child as Control;
            if (c != null)
            {
                // Example: with a card width of 100 px each slot is at least 150 px wide, and the
                // separation below is 30 px.
                c.RectMinSize = new Vector2(Invariants.CardSizeScreen.x * 1.5f, 0);
            }
        }

        cardContainer.AddConstantOverride("separation", Mathf.RoundToInt(Invariants.CardSizeScreen.x * 0.3f));
    }

    private void AddCard(W cardIDW, W combineW)
    {
        var cardID = (CardDataID)cardIDW.r;
        var combine = (bool)combineW.r;

        // The deck is replaced by a new array with the card added at the end, and the run state is
        // saved before any UI refresh.
        this.gameState = GameStateService.SetDungeonRun(this.gameState.SetDeck(this.gameState.Deck.Append(cardID).ToArray()));
        SaveSystem.SaveDungeonRun(this.gameState);

        GetNode<SoundManager>("/root/SoundManager").Play("res://assets/Sounds/cardTakeOutPackage1Enh.FG.mp3", 1);

        UpdateHeroCardPile();

        RerollCards(Contexts.sharedInstance.game);

        UpdateAvailableGold();

        GodotAnalyticsHelper.CardAdd(this, cardID);

        // Check combine.
        var upgradedCardID = new CardDataID(cardID.BaseID, cardID.QualityModifier + 1, null);
        // combine was worked out before the add, so one earlier copy now makes at least two.
        if (combine && CardRepository.DoesCardExists(upgradedCardID))
        {
            OpenCombinePopup(cardID, upgradedCardID);
        }
    }

    private void BanishCard(W cardIDW)
    {
        var cardID = (CardDataID)cardIDW.r;

        // Banishing stores the card in the run's banished list, which RerollCards passes to the
        // draw as the filter.
        this.gameState = GameStateService.SetDungeonRun(this.gameState.AddBanishedCard(cardID));
        SaveSystem.SaveDungeonRun(this.gameState);

        GetNode<SoundManager>("/root/SoundManager").Play("res://assets/Sounds/random5Enh.FG.mp3", 1f);

        UpdateHeroCardPile();

        RerollCards(Contexts.sharedInstance.game);

        UpdateAvailableGold();

        GodotAnalyticsHelper.CardBanish(this, cardID);
    }

    private void OpenCombinePopup(CardDataID cardID, CardDataID upgradedCardID)
    {
        this.combineCardsPopup.PopupExclusive = true;
        this.combineCardsPopup.Popup_();
        // Disconnecting before connecting leaves one binding on the button, carrying the IDs of
        // the current merge.
        this.combineCardsPopup.GetNode<Button>("%YesButton").Disconnect("pressed", this, nameof(CombineIntoCard));
        this.combineCardsPopup.GetNode<Button>("%YesButton").Connect("pressed", this, nameof(CombineIntoCard), SignalUtils.BindParams(new object[] { new W(cardID), new W(upgradedCardID) }));
        this.combineCardsPopup.GetNode<Button>("%NoButton").Disconnect("pressed", this, nameof(DoNotCombineIntoCard));
        this.combineCardsPopup.GetNode<Button>("%NoButton").Connect("pressed", this, nameof(DoNotCombineIntoCard));
        // A z index of 100 draws the popup above the card row.
        VisualServer.CanvasItemSetZIndex(this.combineCardsPopup.GetCanvasItem(), 100);

        var oldCardNode = this.combineCardsPopup.GetNode<CardNode>("%OldCard");
        // The popup's preview nodes are reused, so each is unlinked from its previous entity
        // before a new one is linked.
        oldCardNode.Unlink();
        var oldCardEntity = (GameEntity)CardUtils.CreateCard(Contexts.sharedInstance.game, cardID);
        oldCardEntity.isCardFlipped = true;
        oldCardNode.PositionControlledByEntity = false;
        oldCardNode.ForceInteractibleGlow = true;
        // Doubled crisp scale draws the two previews larger than the offered cards.
        oldCardNode.CrispScale = 2;
        oldCardNode.Link(oldCardEntity, Contexts.sharedInstance.game);

        this.cardFocusHelper.Bind(oldCardNode, oldCardEntity);

        var upgradedCardNode = this.combineCardsPopup.GetNode<CardNode>("%NewCard");
        upgradedCardNode.Unlink();
        var upgradedCardEntity = (GameEntity)CardUtils.CreateCard(Contexts.sharedInstance.game, upgradedCardID);
        upgradedCardEntity.isCardFlipped = true;
        upgradedCardNode.PositionControlledByEntity = false;
        upgradedCardNode.ForceInteractibleGlow = true;
        upgradedCardNode.CrispScale = 2;
        upgradedCardNode.Link(upgradedCardEntity, Contexts.sharedInstance.game);

        this.cardFocusHelper.Bind(upgradedCardNode, upgradedCardEntity);

        // Applies the popup anchors now that it is showing.
        InvariantsWereUpdated();
    }

    private void DoNotCombineIntoCard()
    {
        this.combineCardsPopup.Hide();
    }

    protected override void UpdateAvailableGold()
    {
        // Clears the gold text, hides the central continue button and shows the corner one, with
        // the amount shown only through the gold indicator.
        var availableGold = this.gameState.AvailableGold;
        this.GetNode<RichTextLabel>("%AvailableGold").BbcodeText = "";
        this.GetNode<Button>("%CentralContinueButton").Visible = false;
        this.GetNode<Button>("%ContinueButton").Visible = true;
        this.GetNode<GoldIndicatorNode>("%GoldIndicator").Set(availableGold);
    }

    private void CombineIntoCard(W cardIDW, W upgradedCardIDW)
    {
        var cardID = (CardDataID)cardIDW.r;
        var upgradedCardID = (CardDataID)upgradedCardIDW.r;

        var deck = CombineCards(this.gameState.Deck, cardID, upgradedCardID);
        this.gameState = GameStateService.SetDungeonRun(this.gameState.SetDeck(deck.ToArray()));
        SaveSystem.SaveDungeonRun(this.gameState);

        GetNode<SoundManager>("/root/SoundManager").Play("res://assets/Sounds/cardTakeOutPackage1Enh.FG.mp3", 1.5f);

        UpdateHeroCardPile();

        RerollCards(Contexts.sharedInstance.game);

        UpdateAvailableGold();

        GodotAnalyticsHelper.CardCombine(this, cardID);

        // The popup is hidden before the chain check, so a follow-up merge reopens it with new
        // cards.
        this.combineCardsPopup.Hide();

        // Chains only if at least two upgraded copies now sit in the deck and a further quality
        // level exists.
        int count = this.gameState.Deck.Where(c => c == upgradedCardID).Count();
        var nextUpgradedCardID = new CardDataID(upgradedCardID.BaseID, upgradedCardID.QualityModifier + 1, null);
        if (count >= 2 && CardRepository.DoesCardExists(nextUpgradedCardID))
        {
            OpenCombinePopup(upgradedCardID, nextUpgradedCardID);
        }
    }

    /// <summary>
    /// Returns a new list: up to numCards copies of the merged card are removed and one upgraded
    /// copy is appended. Example: a deck with two X copies loses both and gains one X+1.
    /// </summary>
    private IList<CardDataID> CombineCards(IEnumerable<CardDataID> baseDeck, CardDataID combinedCardID, CardDataID upgradedCardID)
    {
        void Remove(IList<CardDataID> deck, CardDataID toRemove, int amount)
        {
            // Walking backwards keeps indices still to be visited valid after RemoveAt, and the
            // matches nearest the end are removed first.
            for (var i = deck.Count - 1; i >= 0; --i)
            {
                if (deck[i] == toRemove)
                {
                    deck.RemoveAt(i);
                    amount--;

                    // Stops after the requested count; with fewer copies, every copy is removed.
                    if (amount <= 0)
                    {
                        break;
                    }
                }
            }
        }

        // Merging across different base cards is rejected with an exception, and the deck is left
        // unchanged.
        if (combinedCardID.BaseID != upgradedCardID.BaseID)
        {
            throw new Exception("Invalid combine cards");
        }

        var deck = baseDeck.ToList();
        Remove(deck, combinedCardID, numCards);

        deck.Add(upgradedCardID);

        return deck;
    }

    private void Continue()
    {
        GetTree().ChangeScene("res://scenes/root.tscn");
    }

    /// <summary>
    /// Debug builds only, and on key release: F3 prints the object tree, F5 changes the run seed, 3
    /// and 4 take or give one gold, and F12 saves a screenshot.
    /// </summary>
    public override void _Input(InputEvent @event)
    {
        // debug
        if (OS.IsDebugBuild())
        {
            var key = @event as InputEventKey;
            if (key != null)
            {
                if (!key.Pressed)
                {
                    if (key.Scancode == (uint)KeyList.F3)
                    {
                        SceneUtils.PrintAllObjects(this);
                    }
                    else if (key.Scancode == (uint)KeyList.F5)
                    {
                        // Debug
                        SaveSystem.SaveDungeonRun(GameStateService.SetDungeonRun(this.gameState._ChangeRunSeed()));
                        // Each state change is saved before the reload, so the reloaded scene
                        // reads it back.
                        GetTree().ReloadCurrentScene();
                    }
                    else if (key.Scancode == (uint)KeyList.Key3)
                    {
                        // Debug
                        SaveSystem.SaveDungeonRun(GameStateService.SetDungeonRun(this.gameState.RemoveGold(1)));
                        GetTree().ReloadCurrentScene();
                    }
                    else if (key.Scancode == (uint)KeyList.Key4)
                    {
                        // Debug
                        SaveSystem.SaveDungeonRun(GameStateService.SetDungeonRun(this.gameState._DebugAddGold(1)));
                        GetTree().ReloadCurrentScene();
                    }
                    else if (key.Scancode == (uint)KeyList.F12)
                    {
                        // Screenshot errors are caught and dropped, so a failed save does not stop
                        // the game.
                        try
                        {
                            ScreenshotUtils.Save(this, true);
                        }
                        catch (System.Exception)
                        {
                        }
                    }
                }
            }
        }
    }
}
