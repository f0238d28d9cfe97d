using System;
using System.Collections.Generic;
using System.Linq;
using Base.Board;
using Base.Card;
using Base.Utils;
using CardStuff.Base.Card;
using CardStuff.Service;
using CardStuff.Utils;
using Core.Card;
using Godot;

namespace CardStuff.Nodes
{
    /// <summary>
    /// Panel for one room option. Link builds the cards once per option and _Process lays them out
    /// every frame, easing them from the room card's spot into a fan over one second after Link.
    /// </summary>
    class RoomChoiceNode : Control
    {
        global::System.Action onClickCard;
        PackedScene cardScene;

        float readyAtTime;

        /// <summary>
        /// Link clears and rebuilds the loot and door cards on each call, but it creates fresh
        /// monster, hero and room entities without destroying the old ones. It returns the room
        /// entity so the caller can track that option.
        /// </summary>
        public GameEntity Link(GameContext gameContext, RoomChoiceData data, RoomChoiceData otherRoomData, global::System.Action onClickCard, bool left)
        {
            this.onClickCard = onClickCard;
            this.cardScene = ResourceLoader.Load<PackedScene>("res://scenes/card.tscn");
            
            // monster card
            {
                var entity = (GameEntity)CardUtils.CreateCard(gameContext, new CardDataID("skeleton"));
                entity.AddCardArea(CardArea.Choose);
                entity.isCardFlipped = false;

                // The monster and hero cards are placed by _Process, not by their entities, so
                // entity control of position, scale and rotation is switched off.
                var GodotNode = GetNode<CardNode>("%MonsterCard");
                GodotNode.PositionControlledByEntity = false;
                GodotNode.ScaleControlledByEntity = false;
                GodotNode.RotationControlledByEntity = false;
                GodotNode.ComplexZIndexHandling = false;
                // Z index 10 draws this card above the loot and door cards, which keep their
                // default z index.
                VisualServer.CanvasItemSetZIndex(GodotNode.GetCanvasItem(), 10);
                GodotNode.Link(entity, gameContext);
            }
            
            // hero card
            GameEntity heroPlaceholderEntity = null;
            {
                heroPlaceholderEntity = (GameEntity)CardUtils.CreateCard(gameContext, new CardDataID("rogueCaptured"));
                heroPlaceholderEntity.AddCardArea(CardArea.Choose);
                heroPlaceholderEntity.isCardFlipped = false;

                var GodotNode = GetNode<CardNode>("%HeroCard");
                GodotNode.PositionControlledByEntity = false;
                GodotNode.ScaleControlledByEntity = false;
                GodotNode.RotationControlledByEntity = false;
                GodotNode.ComplexZIndexHandling = false;
                VisualServer.CanvasItemSetZIndex(GodotNode.GetCanvasItem(), 10);
                GodotNode.Link(heroPlaceholderEntity, gameContext);
            }
            
            // room card
            GameEntity roomEntity = null;
            {
                var entity = (GameEntity)CardUtils.CreateCard(gameContext, new CardDataID(data.BaseRoomConfig.ID));
                roomEntity = entity;
                entity.AddCardArea(CardArea.Choose);
                // The room card is created flipped like the loot and door cards, while the monster
                // and hero cards are not.
                entity.isCardFlipped = true;
                // The empty location array gives the room card the interactable component without
                // any board target, so it glows as selectable.
                entity.AddCardInteractable(Array.Empty<BoardLocation>(), false);
                
                var GodotNode = GetNode<CardNode>("%RoomCard");
                GodotNode.PositionControlledByEntity = false;
                GodotNode.ScaleControlledByEntity = false;
                GodotNode.ForceSelectionInteractionType = InteractionType.Move;
                GodotNode.ForceInteractibleGlow = true;
                GodotNode.ForceBlueInteractibleGlow = true;
                GodotNode.ComplexZIndexHandling = false;
                VisualServer.CanvasItemSetZIndex(GodotNode.GetCanvasItem(), 10);
                GodotNode.Link(entity, gameContext);
                
                // Each signal is bound with the entity wrapped in W, so every handler gets the
                // room entity back.
                GodotNode.GetNode<Control>("%InputCatcher").Connect("gui_input", this, nameof(ClickOnCard), SignalUtils.BindParams(new W(entity)));
                GodotNode.GetNode<Control>("%InputCatcher").Connect("mouse_entered", this, nameof(MouseEnteredOnCard), SignalUtils.BindParams(new W(entity)));
                GodotNode.GetNode<Control>("%InputCatcher").Connect("mouse_exited", this, nameof(MouseExitedOnCard), SignalUtils.BindParams(new W(entity)));
            }
            
            // loot cards
            var lootContainer = GetNode<Control>("%LootCards");
            // Old loot cards are unlinked and their entities marked destroyed before the nodes are
            // freed. Otherwise each call to Link would leave stray entities behind.
            foreach (var card in lootContainer.GetChildren<CardNode>())
            {
                var e = card.Unlink();
                if (e != null)
                {
                    e.isDestroyed = true;
                }
                // RemoveChild runs before QueueFree so the freed card stops being counted as a
                // child by _Process in the same frame.
                lootContainer.RemoveChild(card);
                card.QueueFree();
            }

            // Loot is added in reverse order, so the first loot entry ends up last among the
            // children and is drawn on top.
            foreach (var lootEntityID in data.Loot.Reverse())
            {
                var entity = (GameEntity)CardUtils.CreateCard(gameContext, lootEntityID);
                entity.AddCardArea(CardArea.Choose);
                entity.isCardFlipped = true;

                var GodotNode = cardScene.Instance<CardNode>();
                GodotNode.PositionControlledByEntity = false;
                GodotNode.ScaleControlledByEntity = false;
                GodotNode.RotationControlledByEntity = false;
                lootContainer.AddChild(GodotNode);
                GodotNode.Link(entity, gameContext);
            }

            // door cards
            var doorContainer = GetNode<Control>("%DoorCards");
            foreach (var card in doorContainer.GetChildren<CardNode>())
            {
                var e = card.Unlink();
                if (e != null)
                {
                    e.isDestroyed = true;
                }
                doorContainer.RemoveChild(card);
                card.QueueFree();
            }

            // The primary door is always present. When the door is a "backtrack" door that is not
            // forced, a locked wing door is placed in front of it, giving two door cards.
            List<CardDataID> doors = new List<CardDataID>().Append(data.PrimaryDoorID).ToList();
            if (!data.ForcedBacktrack)
            {
                if (data.PrimaryDoorID.BaseID == "backtrack")
                {
                    doors.Insert(0, new CardDataID("lockedWingDoor"));
                }
            }
            
            foreach (var doorsEntityID in doors)
            {
                var entity = (GameEntity)CardUtils.CreateCard(gameContext, doorsEntityID);
                entity.AddCardArea(CardArea.Choose);
                entity.isCardFlipped = true;

                var GodotNode = cardScene.Instance<CardNode>();
                GodotNode.PositionControlledByEntity = false;
                GodotNode.ScaleControlledByEntity = false;
                GodotNode.RotationControlledByEntity = false;
                doorContainer.AddChild(GodotNode);
                GodotNode.Link(entity, gameContext);
            }
            
            // indicators
            GetNode<CardNumberIndicator>("%MonsterIndicator").SetText($"{data.MaxNumMonsterCards}");
            // The exclamation mark flags the option with more monsters than the other option.
            // Equal counts show no mark.
            GetNode<CardNumberIndicator>("%MonsterIndicator").ShowExclamationMark = data.MaxNumMonsterCards > otherRoomData.MaxNumMonsterCards;
            VisualServer.CanvasItemSetZIndex(GetNode<CardNumberIndicator>("%MonsterIndicator").GetCanvasItem(), 10);
            
            GetNode<CardNumberIndicator>("%HeroIndicator").SetText($"{data.MaxNumHeroCards}");
            // For heroes the comparison is reversed, so the mark flags the option with fewer
            // heroes.
            GetNode<CardNumberIndicator>("%HeroIndicator").ShowExclamationMark = data.MaxNumHeroCards < otherRoomData.MaxNumHeroCards;
            VisualServer.CanvasItemSetZIndex(GetNode<CardNumberIndicator>("%HeroIndicator").GetCanvasItem(), 10);

            // This is the start time of the entry animation that _Process reads.
            readyAtTime = Time.GetTicksMsec();

            return roomEntity;
        }

        public override void _Process(float delta)
        {
            // The panel size is fixed every frame to 2.5 by 1.8 card sizes, so it follows changes
            // to the card size.
            this.RectSize = this.RectMinSize = Invariants.CardSizeScreen * new Vector2(2.5f, 1.8f);
            var w = this.RectSize.x / 2f;

            var roomCardNode = GetNode<CardNode>("%RoomCard");
            // Over the first 1000 ms after Link, the easing factor goes from 0 to 1 with
            // ease-out-expo, then stays at 1.
            var animationT = EasingFunction.EaseOutExpo(0, 1, Mathf.Clamp(((float)Time.GetTicksMsec() - readyAtTime) / 1000f, 0f, 1f));
            
            // Each position starts from the room card's position, so the side cards appear to
            // slide out from under it.
            Vector2 Interpolate(Vector2 to)
            {
                return roomCardNode.RectPosition.LinearInterpolate(to, animationT);
            }
            float InterpolateAngle(float from, float to)
            {
                return Mathf.Lerp(from, to, animationT);
            }
            
            roomCardNode.RectMinSize = Invariants.CardSizeScreen;
            // The room card sits centred along the bottom edge. It is placed before the other
            // cards because their targets are offsets from it.
            roomCardNode.RectPosition = new Vector2(w - roomCardNode.RectSize.x / 2f,
                this.RectSize.y - roomCardNode.RectSize.y);
            
            var monsterCardNode = GetNode<CardNode>("%MonsterCard");
            monsterCardNode.RectRotation = InterpolateAngle(0f, 15f);
            monsterCardNode.RectMinSize = Invariants.CardSizeScreen;
            monsterCardNode.RectPosition = Interpolate(roomCardNode.RectPosition + Invariants.CardSizeScreen * new Vector2(0.65f, 0.08f));
            
            var heroCardNode = GetNode<CardNode>("%HeroCard");
            heroCardNode.RectRotation = InterpolateAngle(0f, -15f);
            heroCardNode.RectMinSize = Invariants.CardSizeScreen;
            heroCardNode.RectPosition = Interpolate(roomCardNode.RectPosition + Invariants.CardSizeScreen * new Vector2(-0.65f, 0.08f));

            (GetNode<DefaultIndicatorNode>("%MonsterIndicator")).RectPosition = monsterCardNode.RectPosition + Invariants.CardSizeScreen * new Vector2(0.8f, 0.8f);
            (GetNode<DefaultIndicatorNode>("%HeroIndicator")).RectPosition = heroCardNode.RectPosition + Invariants.CardSizeScreen * new Vector2(0.2f, 0.8f);
            
            var lootContainer = GetNode<Control>("%LootCards");
            var doorContainer = GetNode<Control>("%DoorCards");
            var childrenLootCount = lootContainer.GetChildren<CardNode>().Count();
            var childrenDoorCount = doorContainer.GetChildren<CardNode>().Count();
            
            var lootIndex = 0;
            foreach (var card in lootContainer.GetChildren<CardNode>())
            {
                card.RectMinSize = Invariants.CardSizeScreen;
                // When there are door cards, loot moves further left, to 0.6 of a card width
                // instead of 0.3, to leave room for the doors on the right.
                if (childrenDoorCount > 0)
                {
                    // Each card before the last is raised by 0.3 card heights and pushed right by
                    // 0.045 card heights. With three loot cards, the first card's offset is 2 ×
                    // 0.3 card heights, so 0.6 card heights upward.
                    card.RectPosition = Interpolate(roomCardNode.RectPosition + new Vector2(Invariants.CardSizeScreen.x * -0.6f, Invariants.CardSizeScreen.y * -0.3f) + new Vector2(0.15f, -1) * Invariants.CardSizeScreen.y * 0.3f * (childrenLootCount - lootIndex - 1));
                    card.RectRotation = InterpolateAngle(0f, -8f);
                }
                else
                {
                    card.RectPosition = Interpolate(roomCardNode.RectPosition + new Vector2(Invariants.CardSizeScreen.x * -0.3f, Invariants.CardSizeScreen.y * -0.3f) + new Vector2(0.15f, -1) * Invariants.CardSizeScreen.y * 0.3f * (childrenLootCount - lootIndex - 1));
                    card.RectRotation = InterpolateAngle(0f, -8f);
                }
                lootIndex++;
            }
            var doorIndex = 0;
            foreach (var card in doorContainer.GetChildren<CardNode>())
            {
                card.RectMinSize = Invariants.CardSizeScreen;
                // The doors mirror the loot layout, moving right and fanning the other way.
                if (childrenLootCount > 0)
                {
                    card.RectPosition = Interpolate(roomCardNode.RectPosition + new Vector2(Invariants.CardSizeScreen.x * 0.6f, Invariants.CardSizeScreen.y * -0.3f) + new Vector2(-0.15f, -1) * Invariants.CardSizeScreen.y * 0.3f * (childrenDoorCount - doorIndex - 1));
                    card.RectRotation = InterpolateAngle(0f, 8f);
                }
                else
                {
                    card.RectPosition = Interpolate(roomCardNode.RectPosition + new Vector2(Invariants.CardSizeScreen.x * 0.3f, Invariants.CardSizeScreen.y * -0.3f) + new Vector2(-0.15f, -1) * Invariants.CardSizeScreen.y * 0.3f * (childrenDoorCount - doorIndex - 1));
                    card.RectRotation = InterpolateAngle(0f, 8f);
                }
                doorIndex++;
            }
        }

        /// <summary>
        /// The click fires when the left mouse button is released, not when it is pressed.
        /// </summary>
        void ClickOnCard(InputEvent ie, W w)
        {
            if (ie is InputEventMouseButton iemb && iemb.ButtonIndex == (int) ButtonList.Left &&
                !iemb.Pressed)
            {
                this.onClickCard();
            }
        }
        
        /// <summary>
        /// Only one entity may be hovered at a time, so the previous hover is cleared first.
        /// </summary>
        void MouseEnteredOnCard(W w)
        {
            if (Contexts.sharedInstance.game.uIMouseHoveredEntity != null)
            {
                Contexts.sharedInstance.game.uIMouseHoveredEntity.isUIMouseHovered = false;
            }
            ((GameEntity) w.r).isUIMouseHovered = true;
        }
        
        void MouseExitedOnCard(W w)
        {
            ((GameEntity) w.r).isUIMouseHovered = false;
        }

        internal void Unlink()
        {
        }
        
        /// <summary>
        /// The accept action picks this option only while the panel is visible, and it consumes the
        /// event so no other handler sees it.
        /// </summary>
        public override void _UnhandledInput(InputEvent @event)
        {
            if (Visible)
            {
                if (@event.IsActionReleased("ui_accept"))
                {
                    AcceptEvent();
                    this.onClickCard();
                }
            }
        }
    }
}
