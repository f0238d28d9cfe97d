/*
 * Runs a vendor popup where the player picks cards to buy with collected gold. BeforeOpen turns
 * the trigger entity's offered card IDs into Buy-area entities and builds a priced, clickable card
 * control for each. SelectCard toggles a card in the shared selection, and every change goes
 * through UpdateSelectedCards, which totals the prices against context.collectedGold and refreshes
 * the confirm button and the card highlights. All prices come from GetBuyPrice, which subclasses
 * shape through GetBuyCostRange. ConfirmButton charges the selection, writes the bought cards back
 * onto the trigger entity, destroys the Buy entities and hides the popup.
 */
using System.Collections.Generic;
using System.Linq;
using Base.Card;
using Base.Utils;
using CardStuff.Analytics;
using CardStuff.Service;
using CardStuff.Utils;
using Core;
using Core.Card;
using Godot;
using MoreLinq;

// ReSharper disable StringLiteralTypo

namespace CardStuff.Nodes
{
    public abstract class BaseBuyCardVendorPopupNode : BaseCardVendorPopupNode
    {
        /// <summary>
        /// Subclasses supply the unmodified (min, max) bounds for a card's price; GetBuyPrice
        /// adjusts both ends before drawing a price between them.
        /// </summary>
        protected abstract (int, int) GetBuyCostRange(GameEntity card);

        public override void BeforeOpen()
        {
            base.BeforeOpen();

            // One Buy-area entity per offered card ID, so duplicate IDs produce separate
            // offers.
            foreach (var cardId in (openedTriggerEntity as IAffectedCardsEntity).affectedCards.cardIDs)
            {
                var entity = context.CreateEntity();
                entity.AddScale(1f);
                entity.AddCard(cardId);
                entity.AddCardArea(CardArea.Buy);
            }

            var cardWithPriceScene = (PackedScene) ResourceLoader.Load("res://scenes/card_with_price.tscn");
            
            // Builds one priced card control per Buy entity; these same entities are
            // destroyed again on confirm.
            foreach (var e in context._GetCardsWithCardArea(CardArea.Buy).Cast<GameEntity>())
            {
                var control = cardWithPriceScene.Instance<Control>();
                var cardNode = control.GetNode<CardNode>("%Card");
                // Position and scale come from the priced-card scene instead of the entity, and
                // the card is always shown face up.
                cardNode.PositionControlledByEntity = false;
                cardNode.ForceFlippedUp = true;
                cardNode.ScaleControlledByEntity = false;
                cardNode.ForceBlueInteractibleGlow = true;
                cardNode.ForceSelectionInteractionType = InteractionType.Collect;
                cardNode.FocusMode = Control.FocusModeEnum.All;
                cardNode.Link(e, context);
                
                // With Pass, the input catcher receives the gui_input and mouse_entered events
                // wired below and still lets events reach its parent.
                cardNode.GetNode<Control>("%InputCatcher").MouseFilter = Control.MouseFilterEnum.Pass;
                    
                rightClickCardFocusHelper.Bind(cardNode, e);
                cardNode.GetNode<Control>("%InputCatcher").Connect(
                    "gui_input",
                    this,
                    nameof(SelectCardByMouse),
                    SignalUtils.BindParams(cardNode)
                );
                cardNode.GetNode<Control>("%InputCatcher").Connect(
                    "mouse_entered",
                    this,
                    nameof(MouseEnteredOnGridCard),
                    SignalUtils.BindParams(cardNode)
                );

                // The label uses the same GetBuyPrice call as the totals, so the shown price
                // matches what the card adds to the selection cost.
                var cardBuyPrice = GetBuyPrice(e);
                control.GetNode<Label>("%Price").Text = $"{cardBuyPrice}";
                
                options.Add(cardNode);
                
                AddNonCard(control);
            }
            
            // Runs once so the confirm button and the greyed-out states match the current
            // selection and gold before any click.
            UpdateSelectedCards();
        }
        
        /// <summary>
        /// A click toggles the card in or out of the selection. The count is not limited here; only
        /// the gold check in UpdateSelectedCards can disable confirming.
        /// </summary>
        protected override void SelectCard(CardNode cardNode)
        {
            if (selection.Contains(cardNode))
            {
                selection.Remove(cardNode);
            } else {
                selection.Add(cardNode);
            }
            UpdateSelectedCards();
        }

        /// <summary>
        /// Recomputes the selection total and restyles the confirm button and every offered card;
        /// it runs after opening and after each toggle.
        /// </summary>
        private void UpdateSelectedCards()
        {
            var collectableGold = context.collectedGold.value;
            var selectedGoldSum = selection.Sum(node =>
            {
                var card = node.Entity;
                return GetBuyPrice(card);
            });
            // The test is strictly greater, so spending exactly all collected gold is allowed: 10
            // gold with a 10-gold selection keeps the button enabled.
            var cantPurchase = selectedGoldSum > collectableGold;
            GetNode<Button>("%ConfirmButton").SetDisabledAndNotFocusable(cantPurchase, Control.FocusModeEnum.All);
            
            // Update Buy Button
            if (selection.Count == 0)
            {
                GetNode<RichButtonNode>("%ConfirmButton").LabelText = "[center]" + TranslationServer.Translate("Buy no Cards");
            } else {
                // Only English shows a zero total as the word "free"; other languages show 0 with
                // the ruby icon. The plural suffix is "s" only when more than one card is
                // selected.
                if (OptionsPersistence.LoadOrDefault().Language == "en")
                {
                    var zeroText = "free";
                    GetNode<RichButtonNode>("%ConfirmButton").LabelText = "[center]" +
                        (cantPurchase
                            ? TranslationServer.Translate("Cannot buy {count} Card{cardPlural} for {price}").MyFormat(
                                ("count", selection.Count),
                                ("cardPlural", selection.Count > 1 ? "s" : ""),
                                ("price", $"{selectedGoldSum}[img=36]res://assets/TexturePacker/pa.sprites/inline_ruby.tres[/img]")
                            )
                            : TranslationServer.Translate("Buy {count} Card{cardPlural} for {price}").MyFormat(
                                ("count", selection.Count),
                                ("cardPlural", selection.Count > 1 ? "s" : ""),
                                ("price", selectedGoldSum <= 0 ? zeroText : $"{selectedGoldSum}[img=36]res://assets/TexturePacker/pa.sprites/inline_ruby.tres[/img]")
                            )
                        );
                }
                else
                {
                    var zeroText = "0[img=36]res://assets/TexturePacker/pa.sprites/inline_ruby.tres[/img]";
                    GetNode<RichButtonNode>("%ConfirmButton").LabelText = "[center]" +
                        (cantPurchase
                            ? TranslationServer.Translate("Cannot buy {count} Card{cardPlural} for {price}").MyFormat(
                                ("count", selection.Count),
                                ("cardPlural", selection.Count > 1 ? "s" : ""),
                                ("price", $"{selectedGoldSum}[img=36]res://assets/TexturePacker/pa.sprites/inline_ruby.tres[/img]")
                            )
                            : TranslationServer.Translate("Buy {count} Card{cardPlural} for {price}").MyFormat(
                                ("count", selection.Count),
                                ("cardPlural", selection.Count > 1 ? "s" : ""),
                                ("price", selectedGoldSum <= 0 ? zeroText : $"{selectedGoldSum}[img=36]res://assets/TexturePacker/pa.sprites/inline_ruby.tres[/img]")
                            )
                        );
                }

            }

            // Update Card States
            foreach (var cardNode in options)
            {
                var isSelected = selection.Contains(cardNode);
                cardNode.ForceInteractibleGlow = isSelected;
                cardNode.ForceSparkle = isSelected;
                
                // This is the gold left after the current selection, and an unselected card greys
                // out when it no longer fits. Example: 10 gold and a selection totalling 6 leave
                // 4, so a card costing 5 greys out. Selected cards never grey out.
                var availableMoney = collectableGold - selectedGoldSum;
                var cardBuyPrice = GetBuyPrice(cardNode.Entity);
                var notEnoughMoney = availableMoney < cardBuyPrice;
                cardNode.ForceGreyedOut = notEnoughMoney && !isSelected;
            }
        }
        
        /// <summary>
        /// Each call builds a fresh MyRandom seeded from the floor seed and the hash of the card's
        /// BaseID, so BeforeOpen, UpdateSelectedCards and ConfirmButton all get the same price for
        /// a card, and cards sharing a BaseID on one floor share a price. Both bounds pass through
        /// the difficulty modifier and then the looping modifier before the draw, with max + 1 as
        /// the upper argument.
        /// </summary>
        private int GetBuyPrice(GameEntity card)
        {
            var (min, max) = GetBuyCostRange(card);
            min = LoopingUtils.GetNPCVendorPriceModifier(CardStuff.Utils.DifficultyUtils.GetNPCVendorPriceModifier(min, context), context);
            max = LoopingUtils.GetNPCVendorPriceModifier(CardStuff.Utils.DifficultyUtils.GetNPCVendorPriceModifier(max, context), context);
            
            return new MyRandom(MyRandom.DeriveSeed(
                GameStateService._GetDungeonRunOrDefault().FloorSeed,
                card.card.data.BaseID.GetHashCode()
            )).Range(min, max + 1);
        }

        /// <summary>
        /// The order matters: prices and card data are read through the selected nodes' entities
        /// before those entities are flagged destroyed. The summed price then becomes the trigger's
        /// spent money.
        /// </summary>
        protected override void ConfirmButton()
        {
            try
            {
                var goldCost = selection.Sum(node =>
                {
                    var card = node.Entity;
                    return GetBuyPrice(card);
                });
                
                // Card data is captured before the Buy entities are destroyed below.
                var selectedCardIds = selection.Select(node => node.Entity.card.data).ToArray();
                foreach (var cardId in selectedCardIds)
                {
                    GodotAnalyticsHelper.CardBuy(root, cardId);
                }
                
                // Every Buy-area entity is flagged, bought or not, so no offer outlives the popup.
                foreach (IGameOrSimEntity e in context._GetCardsWithCardArea(CardArea.Buy))
                {
                    ((IDestroyedEntity) e).isDestroyed = true;
                }

                (openedTriggerEntity as ISpentMoneyEntity)!.AddSpentMoney(goldCost);
                (openedTriggerEntity as IAffectedCardsEntity)!.ReplaceAffectedCards(selectedCardIds);
                (openedTriggerEntity as ITalkToNPCEntity)!.RemoveTalkToNPC();
                // Cleared after its components are updated, so this popup keeps no reference to
                // the handled trigger.
                openedTriggerEntity = null;
                
                HideDeferred();
            }
            catch (global::System.Exception)
            {
            }
        }
    }
}
