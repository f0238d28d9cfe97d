/*
 * Draws a row of quest icons, one for each quest card in a linked pile, and keeps their layout and
 * details current. Link registers the node as a listener on the pile entity, and OnCardsInPile
 * rebuilds the icons and the current list whenever the card IDs change. _Process hashes the layout
 * invariants, the current list and each quest's details; on a change it reruns UpdateInvariants,
 * which sizes the panel, positions the icons and pushes fresh details into them. Unlink must only
 * follow a Link, since it dereferences pileEntity.
 */
using Godot;
using Core.Card;
using System.Collections.Generic;
using System.Linq;
using System;
using Core;
using Core.Utils;
using CardStuff.Card;
using CardStuff.Utils;
using Base.Utils;

namespace CardStuff.Nodes
{
    public class QuestsNode : Control, IGameCardsInPileListener
    {
        /// <summary>
        /// Last combined hash from _Process; a difference from the new hash triggers relayout.
        /// </summary>
        private int hash;
        /// <summary>
        /// Number of frames left in which UpdateInvariants still has to run.
        /// </summary>
        private int updateInvariants;
        /// <summary>
        /// Pairs each quest card entity with its icon; it is replaced by a new array on every
        /// rebuild, which also changes the hash in _Process.
        /// </summary>
        private (GameEntity, QuestIconNode)[] current = new (GameEntity, QuestIconNode)[] { };
        private EntityID[] currentIDs = new EntityID[] { };

        private GameEntity pileEntity;

        PackedScene questIconScene;


        // Called when the node enters the scene tree for the first time.
        public override void _Ready()
        {
            questIconScene = ResourceLoader.Load<PackedScene>("res://scenes/quest_icon.tscn");
            GetNode<Control>("%InputCatcher").Connect("mouse_entered", this, nameof(MouseEntered));
            GetNode<Control>("%InputCatcher").Connect("mouse_exited", this, nameof(MouseExited));
            UpdateInvariants();
        }

        public override void _Process(float delta)
        {
            // The array term changes when OnCardsInPile replaces current, and the summed details
            // hash codes change when any quest's details change, so both count as a change.
            var newHash = HashCode.Combine(Invariants.Hash, current) + (int)current.Select(t => (t.Item1.hasQuestDetails ? t.Item1.questDetails.details.GetHashCode() : 0L)).Sum();
            if (hash != newHash)
            {
                // Two means the layout runs on this frame and the next, so the second pass reads
                // the wrapper size as it stands one frame later.
                updateInvariants = 2;
                hash = newHash;
            }
            if (updateInvariants > 0)
            {
                UpdateInvariants();
                updateInvariants--;
            }
        }

        public void Link(GameEntity pileEntity)
        {
            this.pileEntity = pileEntity;
            this.pileEntity.AddGameCardsInPileListener(this);
        }

        public GameEntity Unlink()
        {
            GameEntity pileEntity_ = pileEntity;
            pileEntity.RemoveGameCardsInPileListener(this);
            pileEntity = null;
            return pileEntity_;
        }

        private void UpdateInvariants()
        {
            var questWrapper = GetNode<Control>("%QuestsWrapper");
            var names = questWrapper.GetChildren();

            // With a factor of 0 the margin is zero, so the height reduces to 16 pixel-art units
            // plus 39 pixels.
            var margin = Invariants.PixelartScale * 0 / 2f;
            var spacing = Invariants.PixelartScale * 1;
            var h = Invariants.PixelartScale * 16 + margin * 2 + 32 + 7;
            const float constructScale = 1.5f;
            var maxWidth = Invariants.CardSizeScreen.x * constructScale;
            var minWidth = spacing * 2 + 2 * 16 * Invariants.PixelartScale + Invariants.PixelartScale * 16;
            var expect_width = spacing * 2 + 16 * Invariants.PixelartScale;
            // With PixelartScale 4, for example: spacing 4, minWidth 8+128+64=200, expect_width
            // 8+64=72, so w = max(200, min(maxWidth, 72)) = 200.
            var w = Math.Max(minWidth, Math.Min(maxWidth, expect_width));

            RectMinSize = RectSize = new Vector2(w, h);
            var empty = GetNode<Control>("%Empty");
            // The placeholder keeps a 16x16 base size with its pivot at the centre, so the scale
            // enlarges it around its middle.
            empty.RectMinSize = empty.RectSize = new Vector2(16, 16);
            empty.RectPivotOffset = new Vector2(8, 8);
            empty.RectScale = new Vector2(Invariants.PixelartScale, Invariants.PixelartScale);
            if (current.Length == 0)
            {
                // An empty pile greys out the whole node.
                Modulate = new Color(0.5f, 0.5f, 0.5f, 1);
            }
            else
            {
                Modulate = Colors.White;
            }

            var i = 0;
            var size = questWrapper.RectSize - new Vector2(spacing * 2, margin * 2);
            foreach (object obj in names)
            {
                QuestIconNode questIconNode = obj as QuestIconNode;
                if (questIconNode != null)
                {
                    questIconNode.RectSize = new Vector2(16, 16) * (float)Invariants.PixelartScale;
                    // Icons sit along the bottom edge, centred horizontally; with two children,
                    // icon 0 is shifted one icon width left of centre and icon 1 starts at the
                    // centre. The offset uses the count of all wrapper children, not only icons.
                    questIconNode.RectPosition = size * new Vector2(0.5f, 1) + questIconNode.RectSize * new Vector2(i - names.Count / 2f, -1) + new Vector2(spacing, margin);
                    i++;
                }
            }
            
            foreach ((GameEntity, QuestIconNode) tuple in current)
            {
                var entity = tuple.Item1;
                QuestIconNode ctrl2 = tuple.Item2;
                if (entity.hasQuestDetails)
                {
                    // Details are pushed again on each pass, so an icon reflects the entity's
                    // current quest state.
                    ctrl2.SetDetails(entity.questDetails.details);
                }
            }
        }


        /// <summary>
        /// Icons are rebuilt when the number of cards changes or the card IDs differ from the
        /// last update.
        /// </summary>
        public void OnCardsInPile(GameEntity entity, EntityID[] cardEntityIDs)
        {
            if (cardEntityIDs.Length != current.Length || !cardEntityIDs.SequenceEqual(currentIDs))
            {
                // A copy is stored so the next comparison is unaffected by changes the caller
                // makes to its own array.
                currentIDs = cardEntityIDs.ToArray();
                var questWrapper = GetNode<Control>("%QuestsWrapper");
                foreach (object obj in questWrapper.GetChildren())
                {
                    Control control = obj as Control;
                    if (control != null)
                    {
                        // Removing each child before freeing it takes it out of the wrapper at
                        // once, so a layout pass before deletion does not count stale icons.
                        questWrapper.RemoveChild(control);
                        control.QueueFree();
                    }
                }
                List<(GameEntity, QuestIconNode)> result = new List<(GameEntity, QuestIconNode)>();
                bool empty = cardEntityIDs.Length == 0;
                if (!empty)
                {
                    foreach (EntityID entityID in cardEntityIDs)
                    {
                        GameEntity entityWithID = Contexts.sharedInstance.game.GetEntityWithID(entityID);
                        // IDs with no live entity, no card, or a behavior that is not a
                        // BasicQuestCardBehavior get no icon, so current can hold fewer entries
                        // than the ID array.
                        if (entityWithID != null && entityWithID.hasCard)
                        {
                            var cb = CardRepository.GenerateCardBehaviorFromData(entityWithID.card.data) as BasicQuestCardBehavior;
                            if (cb != null)
                            {
                                var questIconNode = questIconScene.Instance<QuestIconNode>();
                                // The background texture path is built from the behavior's
                                // QuestIcon name.
                                questIconNode.SetBGTexture(ResourceLoader.Load<AtlasTexture>("res://assets/TexturePacker/pa.sprites/" + cb.QuestIcon + ".tres"));
                                questWrapper.AddChild(questIconNode);
                                result.Add((entityWithID, questIconNode));
                            }
                        }
                    }
                    GetNode<Control>("%Empty").Visible = false;
                }
                else
                {
                    GetNode<Control>("%Empty").Visible = true;
                }
                current = result.ToArray();
            }
        }

        private void MouseEntered()
        {
            GetNode<Control>("%UISelectionHover").Visible = true;
        }

        private void MouseExited()
        {
            GetNode<Control>("%UISelectionHover").Visible = false;
        }
    }
}
