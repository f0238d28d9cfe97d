/*
 * Shows hit feedback on an enemy card pile. Once linked to an entity, the node listens for that
 * entity's animation triggers. For each "damageNumber" trigger it spawns a floating number and
 * sets wiggle. For each "hurtRegular" trigger it spawns a burst of hit particles, but only when
 * the flashes-and-particles option is on. Both scenes are loaded in _Ready, so triggers are
 * handled after the node is ready.
 */
using System.Collections.Generic;
using Godot;
using Base.Card;
using Base.Utils;
using CardStuff.Nodes;
using CardStuff.Utils;

public class CardPileEnemyNode : BaseCardPileNode, IAnyAnimationTriggerListener
{
    public CardPileEnemyNode()
    {
        // Enemy piles put their indicator on the right, while the hero pile puts it on the left.
        indicatorLeftAligned = false;
    }

    PackedScene floatingDamageNumberScene;
    PackedScene particlesHit;

    public override void _Ready()
    {
        base._Ready();

        floatingDamageNumberScene = (PackedScene)GD.Load("res://scenes/floating_damage_number.tscn");
        particlesHit = (PackedScene)GD.Load("res://scenes/particles_hit.tscn");
    }

    public override void Link(GameEntity entity, GameContext context)
    {
        base.Link(entity, context);

        entity.AddAnyAnimationTriggerListener(this);
    }
    public override GameEntity Unlink()
    {
        // Removes the listener from the same entity it was added to in Link, before the base class
        // unlinks it.
        entity.RemoveAnyAnimationTriggerListener(this);

        return base.Unlink();
    }

    public void OnAnyAnimationTrigger(GameEntity e, ISet<AnimationTrigger> triggers)
    {
        // Only enemies in the enemy draw pile react, so cards in any other area get no numbers
        // or particles.
        if (e.isEnemy && e.hasCardArea && e.cardArea.Area == CardArea.EnemyDrawPile)
        {
            var floatsPerEntity = 0;
            foreach (var trigger in triggers)
            {

                if (trigger.AnimationID == "damageNumber")
                {
                    var amount = (int)((IDictionary<string, object>)trigger.Parameters)["amount"];
                    // Combines the current engine ticks, the entity ID and a per-entity counter;
                    // e.g. ticks 5000 and ID 7 give 5007, so numbers from different enemies in the
                    // same frame get different values.
                    var ageOffsetMs = Time.GetTicksMsec() + (ulong)e.iD.value.ID + (ulong)floatsPerEntity;
                    FloatingNode.SpawnDamageNumber(GetTree(), e, amount, ageOffsetMs, floatingDamageNumberScene, RectGlobalPosition + RectSize/2);
                    this.wiggle = 1;
                }

                if (trigger.AnimationID == "hurtRegular" && OptionsService.GetOrDefault().FlashesAndParticles)
                {
                    var particles = particlesHit.Instance<CPUParticles2D>();
                    particles.Position = RectGlobalPosition + RectSize/2;
                    particles.EmissionShape = CPUParticles2D.EmissionShapeEnum.Rectangle;
                    // Extents are half sizes, so particles emit from a rectangle as wide as a card
                    // and a quarter of a card width tall, centred on the pile.
                    particles.EmissionRectExtents = new Vector2(Invariants.CardSizeScreen.x/2, Invariants.CardSizeScreen.x/8);
                    particles.ScaleAmount = Invariants.PixelartScale;
                    particles.InitialVelocity = 400 * Invariants.PixelartScale;
                    // Damping scales with speed; with PixelartScale 3 the velocity is 1200 and the
                    // damping 1800, so a particle stops after about two thirds of a second.
                    particles.Damping = 1.5f * particles.InitialVelocity;
                    particles.Restart();
                    // The burst is added to the parent rather than to this node, and z index 2
                    // draws it above canvas items with a lower z index.
                    GetParent().AddChild(particles);
                    VisualServer.CanvasItemSetZIndex(particles.GetCanvasItem(), 2);
                }
            }
        }
    }
}
