/*
 * Shows a short banner naming the room or boss phase. SetDungeonRun or SetPuzzle writes the label
 * and starts a 1.4 countdown. _Process fades in while ttl is between 1.4 and 1.3, holds, fades out
 * below 0.1, and hides the node at 0. speed scales the countdown, so at 0.5 the banner lasts 2.8
 * seconds.
 */
using System;
using Base.Utils;
using CardStuff.Utils;
using Godot;

namespace CardStuff.Nodes
{
    public class RoomOverlayNode : Control
    {
        float ttl = 0f;
        float speed = 1f;
        
        public override void _Ready()
        {
            base._Ready();
            // Z index 3 keeps the banner drawn above siblings with a lower index.
            VisualServer.CanvasItemSetZIndex(GetCanvasItem(), 3);
        }

        public void SetDungeonRun(GameContext context)
        {
            var current = context.room.room;
            var max = context.room.numRooms;
            var lang = CardStuff.Utils.OptionsService.GetOrDefault().Language;

            var tgs = Service.GameStateService.HasAliveBoss(context);
            if (tgs != null)
            {
                // With a living boss and a room index of zero or less, it returns before ttl is
                // set, so no banner appears.
                if (current <= 0)
                {
                    return;
                }
                // The phase is zero-based, so phase 0 reads as "Boss Phase I".
                GetNode<Label>("VBoxContainer/Label").Text = StringFormatter.MyFormat("Boss Phase {x}", ("x", RomanNumerals.To(((IBossPhaseEntity) tgs).bossPhase.phase + 1, true, lang)));
            }
            else
            {
                var backtrack = current >= max;
                GetNode<Label>("VBoxContainer/Label").Text =
                    backtrack ? 
                        TranslationServer.Translate("Backtracking...") : 
                        StringFormatter.MyFormat(TranslationServer.Translate("Room {x} of {y}"), ("x", RomanNumerals.To(current + 1, true, lang)), ("y", RomanNumerals.To(max, true, lang)));
            }
            
            ttl = 1.4f;
            speed = 0.5f;
        }
        
        public void SetPuzzle(PuzzleGameState tgs)
        {
            var lang = CardStuff.Utils.OptionsService.GetOrDefault().Language;
            // Puzzle mode also hides HBoxContainer and runs at full speed, lasting 1.4 seconds.
            GetNode<Label>("VBoxContainer/Label").Text = $"Room {RomanNumerals.To(tgs.Index + 1, true, lang)} of {RomanNumerals.To(CardStuff.Utils.PuzzleBuilder.NumPuzzles(tgs.TargetID), true, lang)}";
            (GetNode<Control>("HBoxContainer")).Visible = false;
            ttl = 1.4f;
            speed = 1f;
        }
        
        public override void _Process(float delta)
        {
            if (ttl > 0)
            {
                this.Visible = true;
                if (ttl > (1.4f - 0.1f))
                {
                    // Maps ttl 1.4→1.3 onto alpha 0→1, and the next branch maps 0.1→0 onto alpha
                    // 1→0.
                    this.Modulate = new Godot.Color(1, 1, 1, Mathf.RangeLerp(this.ttl, 1.4f, 1.4f - 0.1f, 0f, 1f));
                }
                else if (ttl < (0.1f))
                {
                    this.Modulate = new Godot.Color(1, 1, 1, Mathf.RangeLerp(this.ttl, 0.1f, 0f, 1f, 0f));
                }
                else
                {
                    this.Modulate = Godot.Colors.White;
                }
                ttl -= delta * speed;
            }
            else
            {
                this.Visible = false;
            }
        }
    }
}
