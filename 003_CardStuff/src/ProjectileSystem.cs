/*
 * Moves each live projectile one step per Execute and flags it Destroyed once its progress reaches
 * 1. Progress is kept in ProjectileMovement.targetApproach: it is read, advanced by a rule chosen
 * by projectile type, and written back together with the new Position. Straight shots advance at a
 * pixel speed scaled by distance. Emerald and objective shots follow a seeded random cubic Bezier.
 * Keys ease toward their target.
 */
using Base.Utils;
using Entitas;
using Godot;

public class ProjectileSystem : IExecuteSystem
{
    private readonly IGroup<GameEntity> group;
    
    public ProjectileSystem(Contexts contexts)
    {
        group = contexts.game.GetGroup(GameMatcher.AllOf(GameMatcher.Projectile, GameMatcher.ProjectileMovement).NoneOf(GameMatcher.Destroyed));
    }

    public void Execute()
    {
        foreach (var e in group.GetEntities())
        {
            Vector2 newPos;
            float approach = e.projectileMovement.targetApproach;

            switch (e.projectile.type)
            {
                case ProjectileType.MageAttack:
                case ProjectileType.WizardBall:
                case ProjectileType.EnemyBuff:
                    // Progress grows by a fixed pixel speed divided by the travel distance, so
                    // speed does not depend on length: with dist 240 and PixelartScale 2 each step
                    // adds 0.1, and the flight ends after ten steps. Clamping stops progress at
                    // exactly 1.
                    approach = Mathf.Clamp(approach + 1f / e.projectile.dist * 12 * Invariants.PixelartScale, 0, 1);
                    // The end point is start plus deltaUnit times dist; the target field is not
                    // read here.
                    newPos = e.projectile.start + e.projectile.deltaUnit * e.projectile.dist * approach;
                    break;
                case (ProjectileType.Shuriken):
                    approach = Mathf.Clamp(approach + 1f / e.projectile.dist * 20 * Invariants.PixelartScale, 0, 1);
                    newPos = e.projectile.start + e.projectile.deltaUnit * e.projectile.dist * approach;
                    break;
                case (ProjectileType.Arrow):
                    approach = Mathf.Clamp(approach + 1f / e.projectile.dist * 10 * Invariants.PixelartScale, 0, 1);
                    newPos = e.projectile.start + e.projectile.deltaUnit * e.projectile.dist * approach;
                    break;
                case (ProjectileType.EmeraldSpend):
                case (ProjectileType.EmeraldCollect):
                case (ProjectileType.Objective):
                    // The generators are rebuilt from the entity ID on every frame, so the same
                    // draws repeat and the curve stays fixed during flight. Reordering or adding
                    // Range calls changes every projectile's path.
                    var rBloom = new MyRandom(e.iD.value.ID * 23492112);
                    var rBloomProps = new MyRandom(rBloom.SpawnSeed() * 9123);
                    var angleBloom = rBloomProps.Range(0, 2 * Mathf.Pi);
                    
                    // Collected emeralds swap the start and end spreads, so they start loose and
                    // end tight.
                    var minBuffer = e.projectile.type == ProjectileType.EmeraldCollect ? 0.5f : 0.2f;
                    var maxBuffer = e.projectile.type == ProjectileType.EmeraldCollect ? 0.2f : 0.5f;
                    var distStart = rBloomProps.Range(0f, minBuffer) * Invariants.CardSizeScreen.x;
                    var distEnd = rBloomProps.Range(0f, maxBuffer) * Invariants.CardSizeScreen.x;
                    // Distances are fractions of the card width. The curve leaves near the start,
                    // swings out 0.7 to 2.6 card widths along one random angle, and lands near the
                    // target on that same angle.
                    var distCenter = rBloomProps.Range(0.7f, 2.6f) * Invariants.CardSizeScreen.x;
                    
                    var posStart = e.projectile.start + new Vector2(Mathf.Cos(angleBloom), Mathf.Sin(angleBloom)) * distStart;
                    var posEnd = e.projectile.start + new Vector2(Mathf.Cos(angleBloom), Mathf.Sin(angleBloom)) * distCenter;
                    var posEnd2 = e.projectile.target + new Vector2(Mathf.Cos(angleBloom), Mathf.Sin(angleBloom)) * distEnd;

                    var randSpeed = rBloomProps.Range(1, 1.6f);
                    // Progress is not clamped here, so its last value can exceed 1. Each step adds
                    // 0.0167 to 0.0267, which gives about 38 to 60 frames per flight.
                    approach += 0.025f / 1.5f * randSpeed;
                    
                    newPos = GetBezierPoint(EasingFunction.EaseSlowMiddle(0f, 1f, approach, 0.3f), posStart,
                        posEnd, (posEnd + posEnd2)/2f,    posEnd2);
                    break;
                
                case ProjectileType.Key:
                case ProjectileType.WingedKey:
                case ProjectileType.BossKey:
                case ProjectileType.RoomKey:
                    // Fixed steps of 0.025 reach 1 after about 40 executes. The easing shapes only
                    // the position, not the timing.
                    approach += 0.025f;
                    newPos = e.projectile.start.LinearInterpolate(e.projectile.target,
                        EasingFunction.EaseOutQuad(0, 1, approach));
                    break;
                
                default:
                    // Unlisted types stay at the start, and their progress is written back
                    // unchanged.
                    newPos = e.projectile.start;
                    break;
            }

            e.ReplacePosition(newPos);
            e.ReplaceProjectileMovement(approach);

            if (approach >= 1)
            {
                e.isDestroyed = true;
            }
        }
    }

    
    /// <summary>
    /// Evaluates a cubic Bezier in polynomial form. At t 0 it returns p0, and at t 1 the terms sum
    /// to p3.
    /// </summary>
    private Vector2 GetBezierPoint(float t, Vector2 p0, Vector2 p1, Vector2 p2, Vector2 p3)
    {
        float cx = 3 * (p1.x - p0.x);
        float cy = 3 * (p1.y - p0.y);
        float bx = 3 * (p2.x - p1.x) - cx;
        float by = 3 * (p2.y - p1.y) - cy;
        float ax = p3.x - p0.x - cx - bx;
        float ay = p3.y - p0.y - cy - by;

        float Cube = t * t * t;
        float Square = t * t;

        float resultX = (ax * Cube) + (bx * Square) + (cx * t) + p0.x;
        float resultY = (ay * Cube) + (by * Square) + (cy * t) + p0.y;

        return new Vector2(resultX, resultY);
    }
}
