/*
 * Attack indicator that chooses its background texture by attack type and can show two particle
 * emitters, one for quick attacks and one for slow ones. The textures are loaded in _Ready, so
 * SetAttackType gives a null texture if it runs before _Ready. Particle placement comes from the
 * inherited background size and scale. Whenever the invariants hash changes, _Process places any
 * emitters that exist again, on that frame and the next.
 */
using Base.Utils;
using Base.Card;
using Godot;

namespace CardStuff.Nodes {
    public class AttackIndicatorNode : DefaultIndicatorNode {
        private Texture closeRangeBGTex;
        private Texture diagonalBGTex;
        private Texture rangedDiagonalBGTex;
        private Texture rangedBGTex;
        private Texture omniBGTex;

        private CPUParticles2D quickParticles;
        private CPUParticles2D slowParticles;

        /// <summary>
        /// Last value of Invariants.Hash that was seen. It starts at 0, so a nonzero hash on the
        /// first frame triggers a placement pass.
        /// </summary>
        private int invariantHash;
        /// <summary>
        /// Frames of particle placement still to run. It is set to 2 on each hash change and counts
        /// down in _Process.
        /// </summary>
        private int numResizes;

        public override void _Ready() {
            base._Ready();

            closeRangeBGTex = GD.Load<AtlasTexture>("res://assets/TexturePacker/pa.sprites/indicatorBGAttackMeleeAlt.tres");
            rangedBGTex = GD.Load<AtlasTexture>("res://assets/TexturePacker/pa.sprites/indicatorBGAttackRangedAlt.tres");
            omniBGTex = GD.Load<AtlasTexture>("res://assets/TexturePacker/pa.sprites/indicatorBGAttackOmniAlt.tres");
            diagonalBGTex = GD.Load<AtlasTexture>("res://assets/TexturePacker/pa.sprites/indicatorBGAttackDiagonalAlt.tres");
            rangedDiagonalBGTex = GD.Load<AtlasTexture>("res://assets/TexturePacker/pa.sprites/indicatorBGAttackRangedDiagonalAlt.tres");
        }

        /// <summary>
        /// Attack types not listed here give a null texture, which is passed on to SetBGTexture
        /// unchanged.
        /// </summary>
        public void SetAttackType(AttackType attackType) {
            var tex = (attackType) switch {
                AttackType.CloseRange => closeRangeBGTex,
                AttackType.Ranged => rangedBGTex,
                AttackType.Omni => omniBGTex,
                AttackType.Diagonal => diagonalBGTex,
                AttackType.RangedDiagonal => rangedDiagonalBGTex,
                _ => null,
            };

            SetBGTexture(tex);
        }

        public void SetQuick(bool q) {
            // The animation time and particle layout are set only when the helper returns true.
            // When it returns false, this method changes nothing else.
            if (this.MemoizedAddRemoveNode(this, ref quickParticles, q, "particles_quick_attack")) {
                animTime = animationDuration;
                UpdateQuickParticles();
            }
        }

        public void SetSlow(bool s) {
            if (this.MemoizedAddRemoveNode(this, ref slowParticles, s, "particles_slow_attack")) {
                animTime = animationDuration;
                UpdateSlowParticles();
            }
        }

        private void UpdateQuickParticles() {
            // The emitter sits a quarter of the background height left of the centre and the same
            // amount below it. For example, with bgSize.y at 40 it sits at RectSize / 2 + (-10,
            // 10).
            quickParticles.Position = RectSize / 2 + new Vector2(-bgSize.y / 4, bgSize.y / 4);
            quickParticles.EmissionSphereRadius = bgSize.x * 0.33f;
            quickParticles.InitialVelocity = bgSize.x * 1f;
            quickParticles.ScaleAmount = scale.x;
        }

        private void UpdateSlowParticles() {
            // Compared with the quick emitter, the slow one sits an eighth of the height above the
            // centre, uses a wider radius (half the width instead of a third) and has a quarter of
            // the initial velocity.
            slowParticles.Position = RectSize / 2 - new Vector2(0, bgSize.y / 8);
            slowParticles.EmissionSphereRadius = bgSize.x * 0.5f;
            slowParticles.InitialVelocity = bgSize.x * 0.25f;
            slowParticles.ScaleAmount = scale.x;
        }

        public override void _Process(float delta) {
            base._Process(delta);

            int hash = Invariants.Hash;
            if (invariantHash != hash) {
                numResizes = 2;

                invariantHash = hash;
            }
            // Emitters that were never set are skipped, so a hash change before SetQuick or
            // SetSlow does no harm.
            if (numResizes > 0) {
                if (quickParticles != null) {
                    UpdateQuickParticles();
                }
                if (slowParticles != null) {
                    UpdateSlowParticles();
                }

                numResizes--;
            }
        }
    }
}
