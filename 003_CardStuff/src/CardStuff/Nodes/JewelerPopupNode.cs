/*
 * Vendor popup that lets the player pick one trinket to remove. BeforeOpen adds a card node for
 * each trinket-area card whose generated behaviour is a basic trinket. SelectCard keeps at most
 * one selected card and relabels the confirm button, and ConfirmButton hands the selection to the
 * entity that opened the popup, then closes it.
 */
using System;
using CardStuff.Card;
using Godot;
using System.Collections.Generic;
using System.Linq;
using Base.Card;
using CardStuff.Analytics;
using Core;

namespace CardStuff.Nodes {
  public class JewelerPopupNode : BaseCardVendorPopupNode {
    public override void BeforeOpen() {
      base.BeforeOpen();
      
      var cards = global::Core.Card.CardUtils.CardEntitiesInNaturalOrder(context._GetCardsWithCardArea((global::Base.Card.CardArea) CardArea.Trinkets)).Cast<GameEntity>();

      foreach (GameEntity card in cards) {
        if (CardRepository.GenerateCardBehaviorFromData(card.card.data) is BasicTrinketCardBehavior basicItemCardBehavior) {
          CardNode cardNode = BuildAndAddCard(card);
          options.Add(cardNode);
        }
      }

      GetNode<RichButtonNode>("%ConfirmButton").LabelText = "[center]" + TranslationServer.Translate("Remove no Trinkets");
    }

    protected override void SelectCard(CardNode cardNode) {
      if (selection.Contains(cardNode)) {
        selection.Remove(cardNode);
      } else {
        // Selecting a different card replaces the previous one; clicking the selected card again
        // empties the selection.
        selection.Clear();
        selection.Add(cardNode);
      }

      if (selection.Count == 0) {
        GetNode<RichButtonNode>("%ConfirmButton").LabelText = "[center]" + TranslationServer.Translate("Remove no Trinkets");
      } else {
        GetNode<RichButtonNode>("%ConfirmButton").LabelText = "[center]" + TranslationServer.Translate("Remove Trinket");
      }
    }

    protected override void ConfirmButton() {
      // An exception in any step is caught and discarded, and the remaining steps, including the
      // hide, are skipped.
      try {
        var selectedCardIds = selection.Select(node => node.Entity.card.data).ToArray();

        foreach (var cardId in selectedCardIds) {
          GodotAnalyticsHelper.CardRemove(root, cardId);
        }

        ((IAffectedCardsEntity) openedTriggerEntity).AddAffectedCards(selectedCardIds);
        ((ITalkToNPCEntity) openedTriggerEntity).RemoveTalkToNPC();

        openedTriggerEntity = null;

        HideDeferred();
      } catch (Exception) { }
    }
  }
}
