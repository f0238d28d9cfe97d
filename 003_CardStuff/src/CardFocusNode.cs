/*
 * Shows one card enlarged in a popup, on a clone of its game entity, with its type header, keyword
 * explanations, an optional English requirements text and an optional smaller related card.
 * BeforeReady must run before the node enters the tree, because _Ready links the card node to the
 * clone that BeforeReady makes and reads the flags it stores. The upgrade buttons rewrite the
 * clone's card data and bring the related card's data along with it. _Process re-lays out the
 * popup every frame. Close unlinks both card nodes, marks both entities destroyed and frees the
 * popup.
 */
using System;
using Godot;
using System.Collections.Generic;
using System.Linq;
using Base.Card;
using Base.Utils;
using CardStuff.Base.Card;
using CardStuff.Card;
using CardStuff.Nodes;
using CardStuff.Utils;
using Core.Card;

public class CardFocusNode : PopupPanel
{
    /// <summary>
    /// Main enlarged card node, linked in _Ready to the cloned entity rather than to the board
    /// entity.
    /// </summary>
    private CardNode card;
    private CardNode relatedCard;
    /// <summary>
    /// Entity created in _Ready only when a related card is shown; Close destroys it, and the
    /// upgrade handlers refresh it only when it is non-null.
    /// </summary>
    private GameEntity? relatedCardEntity;
    private bool AllowViewingUpgrades = false;
    bool showRequirements;
    
    
    private Control relatedCardContainer;
    
    HeaderFancyNode fancyHeader;
    
    Control cardWrapper;
    Control keywordInfoContainer;
    
    GameEntity gameEntity;
    /// <summary>
    /// Quality modifier of the source entity as it was when BeforeReady ran; the reset button
    /// returns to it and is disabled while the clone matches it.
    /// </summary>
    private int initialUpgrade;
    private bool ForceFlippedUp;
    /// <summary>
    /// Present only alongside relatedCardEntity; it opens a nested focus popup for the related card
    /// and is ticked from _Process.
    /// </summary>
    private CardFocusHelper? cardFocusHelper;
    private int invariantHash;

    /// <summary>
    /// Call before adding to the tree. The popup works on a clone, so upgrade previews never change
    /// the original entity. The clone leaves out hero, board, pile, hover, UI-action and move
    /// components, so it carries none of the original's placement or interaction state.
    /// </summary>
    public void BeforeReady(GameEntity e, bool forceFlippedUp, bool allowViewingUpgrades, bool showRequirements)
    {
        gameEntity = ((Entitas.IContext<GameEntity>)Contexts.sharedInstance.game).MyCloneEntity(e, exceptIndices: new HashSet<int>
        {
            GameComponentsLookup.Hero,
            GameComponentsLookup.CardArea,
            GameComponentsLookup.BoardLocation,
            GameComponentsLookup.UIMouseHovered,
            GameComponentsLookup.CardInPileIndex,
            GameComponentsLookup.CurrentUIAction,
            GameComponentsLookup.CardMove,
        });
        
        // Putting the clone in the Focus area lets it be drawn inside this popup rather than
        // at a board position.
        gameEntity.AddCardArea(CardArea.Focus);
        // Read from the source entity rather than the clone; both hold the same value at this
        // point.
        initialUpgrade = e.card.data.QualityModifier;
        ForceFlippedUp = forceFlippedUp;
        relatedCardEntity = null;
        AllowViewingUpgrades = allowViewingUpgrades;
        this.showRequirements = showRequirements;
    }

    /// <summary>
    /// Only English gets spaced display names for the two multi-word types; every other language,
    /// and every other type, gets the raw enum name.
    /// </summary>
    private string ConvertCardTypeName(CardType cardType, string lang)
    {
        if (lang != "en")
            return cardType.ToString();
        return cardType switch
        {
            CardType.LockedDoor => "Locked Door",
            CardType.CapturedHero => "Captured Hero",
            _ => cardType.ToString(),
        };        
    }

    /// <summary>
    /// Builds the whole view once: it links the card, wires input and buttons, sets the header,
    /// requirements and keywords, creates the related card if there is one, and runs the first
    /// layout and button update.
    /// </summary>
    public override void _Ready()
    {
        var gameContext = Contexts.sharedInstance.game;
        var lang = OptionsService.GetOrDefault().Language;
        card = GetNode<CardNode>("%Card");
        // Size, position and rotation come from Resize and the layout containers, not from the
        // entity's board transform.
        card.PositionControlledByEntity = false;
        card.ScaleControlledByEntity = false;
        card.RotationControlledByEntity = false;
        
        card.ForceInteractibleGlow = true;
        card.ForceBlueInteractibleGlow = true;
        card.ForceHideUIElements = true;
        card.ForceFlippedUp = ForceFlippedUp;
        card.CrispScale = 2;
        card.FocusMode = FocusModeEnum.All;
        card.ForceSelectionInteractionType = InteractionType.None;
        // Linking happens only after every override is set, so the card is first drawn with them
        // in effect.
        card.Link(gameEntity, gameContext);

        relatedCard = GetNode<CardNode>("%RelatedCard");
        relatedCardContainer = GetNode<Control>("%RelatedCardContainer");
        
        cardWrapper = GetNode<Control>("%CardWrapper");
        
        fancyHeader = GetNode<HeaderFancyNode>("%HeaderFancy");

        // A mouse-button release on either the card's input catcher or the popup itself closes the
        // popup, as InputOnRoot shows.
        card.GetNode<Control>("%InputCatcher").Connect("gui_input", this, nameof(InputOnRoot));
        // Hovering moves focus onto the card, so a later ui_accept in _UnhandledInput acts on the
        // card under the pointer.
        card.GetNode<Control>("%InputCatcher").Connect("mouse_entered", this, nameof(MouseEnteredOnCard), SignalUtils.BindParams(card));
        this.Connect("gui_input", this, nameof(InputOnRoot));
        
        GetNode<Button>("%UpgradeMinusButton").Connect("pressed", this, nameof(UpgradeMinusButton));
        GetNode<Button>("%UpgradePlusButton").Connect("pressed", this, nameof(UpgradePlusButton));

        GetNode<Button>("%UpgradeResetButton").Connect("pressed", this, nameof(UpgradeResetButton));

        var cardType = gameEntity.GetCardType();
        var cardBehavior = CardRepository.GenerateCardBehaviorFromData(gameEntity.card.data);
        // Arcana cards are armor behaviors flagged IsArcana; they get their own header here and
        // their own keyword in CreateKeywords.
        var arcanaBehavior = cardBehavior as BasicArmorCardBehavior;
        if (arcanaBehavior is {IsArcana: true})
        {
            fancyHeader.Text = "Arcana";
        }
        else
        {
            fancyHeader.Text = ConvertCardTypeName(cardType, lang);
        }
        
        // The layout is picked by orientation: portrait uses the vertical keyword container and
        // hides the horizontal one, and landscape does the reverse.
        keywordInfoContainer = Invariants.PortraitMode ? GetNode<Control>("%KeywordInfoContainerVertical") : GetNode<Control>("%KeywordInfoContainerHorizontal");
        (Invariants.PortraitMode ? GetNode<Control>("%KeywordInfoContainerHorizontal") : GetNode<Control>("%KeywordInfoContainerVertical")).Visible = false;

        // Despite its name, requirementsLabelHorizontal holds the label that suits the current
        // orientation, and it is the only one ever shown. The other variable names the label that
        // always stays hidden.
        var requirementsLabelHorizontal = Invariants.PortraitMode ? GetNode<RichTextLabel>("%RequirementsVertical") : GetNode<RichTextLabel>("%RequirementsHorizontal");
        var requirementsLabelVertical = Invariants.PortraitMode ? GetNode<RichTextLabel>("%RequirementsHorizontal") : GetNode<RichTextLabel>("%RequirementsVertical");

        // Requirements text is built only for English; in other languages both labels stay hidden.
        if (lang != "en")
        {
            requirementsLabelVertical.Visible = false;
            requirementsLabelHorizontal.Visible = false;
        }
        else
        {
            var requirementsBBCode = BuildRequirements(lang);
            // An empty string from BuildRequirements means the card has no tagged behavior, so the
            // label stays hidden even when showRequirements is set.
            if (showRequirements && requirementsBBCode != "")
            {
                requirementsLabelVertical.Visible = false;
                requirementsLabelHorizontal.Visible = true;
                requirementsLabelHorizontal.BbcodeText = requirementsBBCode;
            }
            else
            {
                requirementsLabelVertical.Visible = false;
                requirementsLabelHorizontal.Visible = false;
            }
        }

        // Distinct drops repeats, for example when GenerateKeywords yields a keyword that a
        // component check has already produced, so each info panel appears once.
        var keywords = CreateKeywords().Distinct();
        var infoRes = ResourceLoader.Load<PackedScene>("res://scenes/keyword_info.tscn", noCache: false);
        foreach (var keyword in keywords)
        {
            var keywordNode = infoRes.Instance<KeywordInfoNode>();
            keywordInfoContainer.AddChild(keywordNode);
            keywordNode.SetKeyword(keyword);
        }

        // Only the first related card is used; default from FirstOrDefault means there is none.
        var relatedCardId = cardBehavior
            .GetRelatedCards(gameEntity, gameContext)
            .FirstOrDefault();

        // A related card is revealed only when the main card is face up, either flipped or forced
        // up.
        if ((ForceFlippedUp || gameEntity.isCardFlipped) && relatedCardId != default)
        {
            relatedCardContainer.Visible = true;

            // A fresh entity is created for the related card. It is shown face up in the Focus
            // area, and Close must mark it destroyed.
            relatedCardEntity = (GameEntity)gameContext.CreateCard(relatedCardId);
            relatedCardEntity.isCardFlipped = true;
            relatedCardEntity.AddCardArea(CardArea.Focus);

            relatedCard.PositionControlledByEntity = false;
            relatedCard.ScaleControlledByEntity = false;
            relatedCard.RotationControlledByEntity = false;

            relatedCard.ForceInteractibleGlow = true;
            card.ForceBlueInteractibleGlow = true;
            relatedCard.ForceHideUIElements = true;
            relatedCard.ForceFlippedUp = true;
            relatedCard.ForceSelectionInteractionType = InteractionType.None;
            relatedCard.Link(relatedCardEntity, gameContext);
            
            // The nested helper lets the related card open its own focus popup, with the same
            // flipping, requirements and upgrade-viewing options as this one.
            cardFocusHelper = new CardFocusHelper(GetTree().CurrentScene, CardFocusHelper.EnteringMode.BothLeftAndRightClick, ForceFlippedUp, showRequirements, AllowViewingUpgrades);

            relatedCard.FocusMode = FocusModeEnum.All;
            relatedCard.ForceSelectionInteractionType = InteractionType.None;
            cardFocusHelper.Bind(relatedCard, relatedCardEntity);
            relatedCard.GetNode<Control>("%InputCatcher").Connect("mouse_entered", this, nameof(MouseEnteredOnCard), SignalUtils.BindParams(relatedCard));
        }
        else
        {
            relatedCardContainer.Visible = false;
        }
        
        // Lays out once now so the first frame has the right sizes before _Process runs.
        Resize();
        
        UpdateUpgradeButtons(tryKeepFocus: false);

        // Lazily yields the keywords to explain. The first is a base keyword for the card type,
        // and armor splits into Arcana or Armor. A face-down card then adds only Hidden. A face-up
        // card adds spell-target and movement keywords, ActiveEffect, one keyword per status or
        // immunity component on the clone, and finally the behavior's own generated keywords.
        IEnumerable<KeywordID> CreateKeywords()
        {
            switch (cardType)
            {
                case CardType.Armor:
                    {
                        if (cardBehavior is BasicArmorCardBehavior { IsArcana: true })
                        {
                            yield return KeywordID.Arcana;
                        }
                        else
                        {
                            yield return KeywordID.Armor;
                        }
                    }
                    break;
                case CardType.Weapon:
                    yield return KeywordID.Weapon;
                    break;
                case CardType.Scroll:
                    yield return KeywordID.Scroll;
                    break;
                case CardType.Spell:
                    yield return KeywordID.Spell;
                    break;
                case CardType.Contraption:
                    yield return KeywordID.Contraption;
                    break;
                case CardType.Affliction:
                    yield return KeywordID.Affliction;
                    break;
                case CardType.Aura:
                    yield return KeywordID.Aura;
                    break;
                case CardType.Trinket:
                    yield return KeywordID.Trinket;
                    break;
                case CardType.Monster:
                    yield return KeywordID.Monster;
                    break;
                case CardType.Boss:
                    yield return KeywordID.Boss;
                    break;
                case CardType.Prop:
                    yield return KeywordID.Prop;
                    break;
                case CardType.Hero:
                    yield return KeywordID.Hero;
                    break;
                case CardType.LockedDoor:
                    yield return KeywordID.LockedDoor;
                    break;
                case CardType.Door:
                    yield return KeywordID.Door;
                    break;
                case CardType.Hallway:
                    yield return KeywordID.Hallway;
                    break;
                case CardType.Exit:
                    yield return KeywordID.Exit;
                    break;
                case CardType.Backtrack:
                    yield return KeywordID.Backtrack;
                    break;
                case CardType.Punishment:
                    yield return KeywordID.Punishment;
                    break;
                case CardType.Loot:
                    yield return KeywordID.Loot;
                    break;
                case CardType.Quest:
                    yield return KeywordID.Quest;
                    break;
                case CardType.Potion:
                    yield return KeywordID.Potion;
                    break;
                case CardType.Sin:
                    yield return KeywordID.Sin;
                    break;
            }

            if (!gameEntity.isCardFlipped && !ForceFlippedUp)
            {
                yield return KeywordID.Hidden;
            }
            else
            {
                if (cardBehavior is BasicSpellCardBehavior spellBehavior)
                {
                    // Any spell target not listed throws when the enumeration reaches this point,
                    // which happens inside the foreach in _Ready.
                    var spellKeyWord = spellBehavior.SpellTarget switch
                    {
                        SpellTarget.Health => KeywordID.ValidSpellTargetHealth,
                        SpellTarget.Empty => KeywordID.ValidSpellTargetEmpty,
                        SpellTarget.Scroll => KeywordID.ValidSpellTargetScroll,
                        SpellTarget.Hero => KeywordID.ValidSpellTargetHero,
                        SpellTarget.Teleport => KeywordID.ValidSpellTargetTeleport,
                        _ => throw new Exception(),
                    };
                    yield return spellKeyWord;
                }

                if (cardBehavior is IAIMovingCardBehavior moveBehavior)
                {
                    // Movement types not listed here add no keyword.
                    switch (moveBehavior.MovementType)
                    {
                        case MovementType.WalkOnlyStraightTowardsHero4Neighbor:
                            yield return KeywordID.MovementTypeWalkOnlyStraightTowardsHero4Neighbor;
                            break;
                        case MovementType.WalkOnlyDiagonalTowardsHero8Neighbor:
                            yield return KeywordID.MovementTypeWalkOnlyDiagonalTowardsHero8Neighbor;
                            break;
                        case MovementType.WalkStraightAndDiagonalTowardsHero4Neighbor:
                            yield return KeywordID.MovementTypeWalkStraightAndDiagonalTowardsHero4Neighbor;
                            break;
                    }
                }

                if (cardBehavior is IActiveEffectCardBehavior)
                {
                    yield return KeywordID.ActiveEffect;
                }

                if (gameEntity.hasSleeping)
                {
                    yield return KeywordID.Sleep;
                }

                if (gameEntity.hasPoison)
                {
                    yield return KeywordID.Poison;
                }

                if (gameEntity.hasStealth)
                {
                    yield return KeywordID.Stealth;
                }

                if (gameEntity.isEthereal)
                {
                    yield return KeywordID.Ethereal;
                }

                if (gameEntity.isTemporary)
                {
                    yield return KeywordID.Temporary;
                }

                if (gameEntity.hasImmunityToWeaponAttacks)
                {
                    yield return KeywordID.ImmunityToWeaponAttacks;
                }

                if (gameEntity.hasImmunityToAuras)
                {
                    yield return KeywordID.ImmunityToAuras;
                }

                if (gameEntity.hasImmunityToFire)
                {
                    yield return KeywordID.ImmunityToFire;
                }

                if (gameEntity.hasImmunityToHoly)
                {
                    yield return KeywordID.ImmunityToHoly;
                }

                if (gameEntity.hasImmunityToLightning)
                {
                    yield return KeywordID.ImmunityToLightning;
                }

                if (gameEntity.hasImmunityToPoison)
                {
                    yield return KeywordID.ImmunityToPoison;
                }

                if (gameEntity.hasImmunityToPush)
                {
                    yield return KeywordID.ImmunityToPush;
                }

                if (gameEntity.hasImmunityToScrolls)
                {
                    yield return KeywordID.ImmunityToScrolls;
                }

                if (gameEntity.hasImmunityToSleep)
                {
                    yield return KeywordID.ImmunityToSleep;
                }

                if (gameEntity.hasImmunityToSpells)
                {
                    yield return KeywordID.ImmunityToSpells;
                }

                if (gameEntity.hasImmunityToTrinkets)
                {
                    yield return KeywordID.ImmunityToTrinkets;
                }

                foreach (var generatedKeyword in cardBehavior.GenerateKeywords(gameEntity, gameContext))
                {
                    yield return generatedKeyword;
                }
            }
        }
    }

    /// <summary>
    /// Builds BBCode listing the floor the card starts dropping from and the tags it requires, with
    /// the tags it provides added after. A card with a drop rate of 2 and tags A, B gives
    /// "Requirements:\n[color=#b0a895]Floor III+\nTags: A, B\n[/color]". With neither a floor nor
    /// tags, the text is "None". In portrait the result is centred.
    /// </summary>
    private string BuildRequirements(string lang)
    {
        var cardDataId = gameEntity.card.data;
        // Cards with no drop-rate entry fall back to DropRateZero.
        var startsAppearingOnFloor = CardRepository.DropRates.GetOr(cardDataId.BaseID, DropRateZero.Instance).StartsAppearingOnFloor();
        var taggedCardBehavior = CardRepository
            .GenerateCardBehaviorFromData(cardDataId) as ITaggedCardBehavior;
        
        // Returns an empty string for untagged behaviors, which the caller reads as no
        // requirements to show.
        if(taggedCardBehavior == null)
            return "";

        var tags = taggedCardBehavior.RequiresTags().ToArray();
        var providesTags = taggedCardBehavior.ProvidesTags().ToArray();
        
        var portaitMode = Invariants.PortraitMode;
        // The floor is shown one-based as a Roman numeral and only when the value is above 0; tags
        // appear only when at least one is required.
        var text = (startsAppearingOnFloor > 0 || tags.Length > 0) ? 
            $"{(startsAppearingOnFloor > 0 ? $"Floor {RomanNumerals.To(startsAppearingOnFloor + 1, false, lang)}+\n" : "")}{(tags.Length > 0 ? $"Tags: {string.Join(", ", tags.Select(t => t.ToString()))}\n" : "")}" :
            "None\n";

        var textProvides = providesTags.Length > 0 ? $"\nProvides Tags:\n[color=#b0a895]{string.Join(", ", providesTags.Select(t => t.ToString()))}[/color]" : "";
        var requirementsText = "Requirements:\n[color=#b0a895]" + text + "[/color]" + textProvides;
        
        if( portaitMode)
            requirementsText = "[center]" + requirementsText + "[/center]";
        return requirementsText;
    }

    private void MouseEnteredOnCard(CardNode node)
    {
        node.GrabFocus();
    }
    
    /// <summary>
    /// Raises the clone's quality by one and clamps it to MaxUpgrade. With MaxUpgrade 3, quality 2
    /// becomes 3 and 3 stays 3. The related card is then fetched again for the new data, so it
    /// follows the upgrade.
    /// </summary>
    private void UpgradePlusButton()
    {
        var cardBehavior = CardRepository.GenerateCardBehaviorFromData(gameEntity.card.data);
        if (cardBehavior is IUpgradeableCardBehavior upgradeableCardBehavior)
        {
            var maxUpgrade = upgradeableCardBehavior.MaxUpgrade;
            gameEntity.ReplaceCard(new CardDataID(gameEntity.card.data.BaseID, Math.Min(maxUpgrade, gameEntity.card.data.QualityModifier + 1)));
            if (relatedCardEntity != null)
            {
                // If the new data yields no related card, the related entity keeps its previous
                // data.
                var cardDataId = cardBehavior.GetRelatedCards(gameEntity, Contexts.sharedInstance.game).FirstOrDefault();
                if (cardDataId != default)
                {
                    relatedCardEntity.ReplaceCard(cardDataId);
                }
            }
        }
        UpdateUpgradeButtons(tryKeepFocus: true);
    }

    /// <summary>
    /// Lowers the quality by one with a floor of 0, so 0 stays 0. The related card is refreshed the
    /// same way as in UpgradePlusButton.
    /// </summary>
    private void UpgradeMinusButton()
    {
        var cardBehavior = CardRepository.GenerateCardBehaviorFromData(gameEntity.card.data);
        if (cardBehavior is IUpgradeableCardBehavior)
        {
            gameEntity.ReplaceCard(new CardDataID(gameEntity.card.data.BaseID, Math.Max(0, gameEntity.card.data.QualityModifier - 1)));
            if (relatedCardEntity != null)
            {
                var cardDataId = cardBehavior.GetRelatedCards(gameEntity, Contexts.sharedInstance.game).FirstOrDefault();
                if (cardDataId != default)
                {
                    relatedCardEntity.ReplaceCard(cardDataId);
                }
            }
        }
        UpdateUpgradeButtons(tryKeepFocus: true);
    }

    /// <summary>
    /// Restores the quality captured in BeforeReady and refreshes the related card to match.
    /// </summary>
    private void UpgradeResetButton()
    {
        var cardBehavior = CardRepository.GenerateCardBehaviorFromData(gameEntity.card.data);
        if (cardBehavior is IUpgradeableCardBehavior)
        {
            gameEntity.ReplaceCard(new CardDataID(gameEntity.card.data.BaseID, initialUpgrade));
            if (relatedCardEntity != null)
            {
                var cardDataId = cardBehavior.GetRelatedCards(gameEntity, Contexts.sharedInstance.game).FirstOrDefault();
                if (cardDataId != default)
                {
                    relatedCardEntity.ReplaceCard(cardDataId);
                }
            }
        }
        UpdateUpgradeButtons(tryKeepFocus: true);
    }

    /// <summary>
    /// Shows the upgrade controls only when viewing upgrades is allowed, the behavior is
    /// upgradeable and the card is face up. Each button is disabled at its limit: Plus at
    /// MaxUpgrade, Minus at 0, Reset at the initial quality. When the controls are hidden, all
    /// three are disabled.
    /// </summary>
    private void UpdateUpgradeButtons(bool tryKeepFocus)
    {
        var cardBehavior = CardRepository.GenerateCardBehaviorFromData( gameEntity.card.data );
        if ( AllowViewingUpgrades && cardBehavior is IUpgradeableCardBehavior upgradeableCardBehavior &&
            (gameEntity.isCardFlipped || ForceFlippedUp))
        {
            GetNode<Button>("%UpgradePlusButton").SetDisabledAndNotFocusable(gameEntity.card.data.QualityModifier >= upgradeableCardBehavior.MaxUpgrade);
            GetNode<Button>("%UpgradeMinusButton").SetDisabledAndNotFocusable(gameEntity.card.data.QualityModifier <= 0);
            GetNode<Button>("%UpgradeResetButton").SetDisabledAndNotFocusable(gameEntity.card.data.QualityModifier == initialUpgrade);
            GetNode<Control>("%UpgradeControls").Visible = true;
        }
        else
        {
            GetNode<Button>("%UpgradePlusButton").SetDisabledAndNotFocusable(true);
            GetNode<Button>("%UpgradeMinusButton").SetDisabledAndNotFocusable(true);
            GetNode<Button>("%UpgradeResetButton").SetDisabledAndNotFocusable(true);
            GetNode<Control>("%UpgradeControls").Visible = false;
        }
        
        // After a press, if none of the three buttons holds focus, focus goes to the first enabled
        // one in the order Reset, Plus, Minus. So pressing Plus up to the maximum, which disables
        // Plus, leaves focus on Reset.
        if (tryKeepFocus && !(GetNode<Button>("%UpgradePlusButton").HasFocus() || GetNode<Button>("%UpgradeMinusButton").HasFocus() || GetNode<Button>("%UpgradeResetButton").HasFocus()))
        {
            if (!GetNode<Button>("%UpgradeResetButton").Disabled && !GetNode<Button>("%UpgradeResetButton").HasFocus())
            {
                GetNode<Button>("%UpgradeResetButton").GrabFocus();
            }
            else if (!GetNode<Button>("%UpgradePlusButton").Disabled && !GetNode<Button>("%UpgradePlusButton").HasFocus())
            {
                GetNode<Button>("%UpgradePlusButton").GrabFocus();
            }
            else if (!GetNode<Button>("%UpgradeMinusButton").Disabled && !GetNode<Button>("%UpgradeMinusButton").HasFocus())
            {
                GetNode<Button>("%UpgradeMinusButton").GrabFocus();
            }
        }
    }

    /// <summary>
    /// The keyword container is forced visible every frame and the nested helper is ticked. Resize
    /// is repeated so the layout follows screen or scale changes.
    /// </summary>
    public override void _Process(float delta)
    {
        keywordInfoContainer.Visible = true;
        cardFocusHelper?.Update();
        
        Resize();
    }
    
    /// <summary>
    /// The main card is drawn at twice the screen card size and the related card at the base size.
    /// The header overhangs the card by 20 pixel-art units on each side. With a PixelartScale of 2,
    /// it starts at -40 and is 80 wider than the card. The keyword margin drops to 0 on screens 720
    /// wide or narrower.
    /// </summary>
    private void Resize()
    {

        card.RectMinSize = Invariants.CardSizeScreen * 2;
        
        if (relatedCardContainer.Visible)
        {
            relatedCard.RectMinSize = Invariants.CardSizeScreen;
        }
        
        fancyHeader.GetParent<Control>().RectMinSize = new Vector2(0, Invariants.PixelartScale * 30);
        fancyHeader.RectPosition = new Vector2(-Invariants.PixelartScale * 20, 0);
        fancyHeader.RectSize = new Vector2( card.RectMinSize.x + Invariants.PixelartScale * 20 * 2, 0);
        
        GetNode<MarginContainer>("%KeywordInfoMarginContainer").AddConstantOverride("margin_left",
            Invariants.SizeScreen.x <= 720 ? 0 : Invariants.PixelartScale * 2 * 5);
    }

    /// <summary>
    /// A platform back request closes the popup, but only while it is visible.
    /// </summary>
    public override void _Notification(int what)
    {
        if (Visible && 
            what == MainLoop.NotificationWmGoBackRequest)
        {
            Close();
        }
    }

    /// <summary>
    /// While visible, ui_cancel always closes. ui_accept closes if the main card has focus, or
    /// opens the related card's popup if that card has focus. ui_inspect only opens the related
    /// popup. Directional actions are consumed so they do not reach nodes outside the popup.
    /// </summary>
    public override void _UnhandledInput(InputEvent @event)
    {
        if (Visible)
        {
            if (@event.IsActionReleased("ui_cancel"))
            {
                AcceptEvent();
                Close();
            }
            else if (@event.IsActionReleased("ui_accept"))
            {
                AcceptEvent();
                if (GetFocusOwner() == card)
                {
                    Close();
                }
                else if (
                    relatedCard != null &&
                    GetFocusOwner() == relatedCard &&
                    relatedCardEntity != null)
                {
                    // cardFocusHelper is non-null here because relatedCardEntity is set only in
                    // the same branch that creates the helper.
                    cardFocusHelper.OpenPopup(relatedCardEntity);
                }
            }
            else if (@event.IsActionReleased("ui_inspect"))
            {
                AcceptEvent();
                if (relatedCard != null &&
                    GetFocusOwner() == relatedCard &&
                    relatedCardEntity != null)
                {
                    cardFocusHelper.OpenPopup(relatedCardEntity);
                }
            }
            else if(@event.IsActionReleased("ui_left") || @event.IsActionReleased("ui_right") || @event.IsActionReleased("ui_up") || @event.IsActionReleased("ui_down") )
            {  
                // Keep navigation input from reaching other nodes
                AcceptEvent();
            }
        }
    }

    /// <summary>
    /// Acts on button releases only, so the press that opened the popup elsewhere does not
    /// immediately close it with its release.
    /// </summary>
    private void InputOnRoot(InputEvent ie)
    {
        if (ie is InputEventMouseButton { Pressed: false })
        {
            Close();
        }
    }

    /// <summary>
    /// Unlinks each card node before its entity is marked destroyed, so neither node stays bound to
    /// a destroyed entity. The null checks let Close run even if BeforeReady or _Ready never ran.
    /// The popup detaches itself from its parent and is then queued for freeing.
    /// </summary>
    private void Close()
    {
        if (card != null)
        {
            card.Unlink();
        }

        if (gameEntity != null)
        {
            gameEntity.isDestroyed = true;
        }

        if (relatedCard != null)
        {
            relatedCard.Unlink();
        }

        if (relatedCardEntity != null)
        {
            relatedCardEntity.isDestroyed = true;
        }

        Hide();
        GetParent().RemoveChild(this);
        QueueFree();
    }
}
