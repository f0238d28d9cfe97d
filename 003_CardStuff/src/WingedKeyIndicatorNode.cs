/*
 * Shows a progress widget made of a health-style bar, a counter and a key icon of one of three
 * kinds. Init picks the key sprite and bar style, and SetProgress changes the display only when
 * the values differ from the bar's. When progress reaches zero it swaps to the collected sprite
 * and starts particles. It also records trigger times that _Process turns into a scale pulse and a
 * white flash. _Process also re-runs the pixel-art layout in Resize when the global invariants
 * change.
 */
using Base.Utils;
using CardStuff.Nodes;
using Godot;

public class WingedKeyIndicatorNode : Control
{
    public enum Type
    {
        WingedKey,
        Key,
        Boss
    }
    private HealthbarNode healthbar;
    private DefaultIndicatorNode indicator;
    private TextureRect key;
    private CPUParticles2D particlesShiny;
    private ShaderMaterial keyShaderMaterial;

    private float time;
    /// <summary>
    /// Starting far in the past keeps both effects off until SetProgress sets a trigger.
    /// </summary>
    private float lastScaleTriggerKey = -999;
    private float lastWhitenTriggerKey = -999;
    private float keyScale = 1;
    private int invariantHash = 0;
    private int numResizes = 0;

    private Type type;

    public override void _Ready()
    {
        this.healthbar = GetNode<HealthbarNode>("%Healthbar");
        this.indicator = GetNode<DefaultIndicatorNode>("%ObjectiveIndicator");
        this.key = GetNode<TextureRect>("%Key");
        this.particlesShiny = GetNode<CPUParticles2D>("%ParticlesShiny");
        this.particlesShiny.Emitting = false;

        // Duplicated so setting shader parameters on this key does not change other users of the
        // shared material.
        this.keyShaderMaterial = (ShaderMaterial)ResourceLoader.Load<ShaderMaterial>("res://assets/Shaders/portrait_shader_material.tres").Duplicate();

        Resize();
    }

    public void Init(Type type)
    {
        // WingedKey keeps the texture set in the scene; only Key and Boss load a sprite here.
        this.type = type;
        if (type == Type.Key)
        {
            this.key.Texture = ResourceLoader.Load<AtlasTexture>("res://assets/TexturePacker/pa.sprites/roomKeyCollected.tres");
        }
        else if (type == Type.Boss)
        {
            this.key.Texture = ResourceLoader.Load<AtlasTexture>("res://assets/TexturePacker/pa.sprites/bossKey.tres");
        }
        this.healthbar.SetType(type == Type.Boss ? HealthbarNode.Type.Boss : HealthbarNode.Type.Health);
    }

    public override void _Process(float delta)
    {
        time += delta;

        var dt = time - this.lastScaleTriggerKey;
        const float scaleDt = 0.6f;
        if (dt <= scaleDt)
        {
            var p = dt / scaleDt;
            // For 0.6 s after a trigger the scale is 1 plus an eased term of 1 − p, so the extra
            // size falls away as p nears 1 and the scale ends at 1.
            this.keyScale = 1 + EasingFunction.EaseInQuad(0, 1, 1 - p) * (2f - 1f);
        }
        else
        {
            this.keyScale = 1f;
        }

        this.key.RectScale = new Vector2(this.keyScale, this.keyScale);
        this.key.RectSize = new Vector2(36, 36) * Invariants.PixelartScale;
        // Resetting size and pivot each frame makes the pulse scale about the key's centre.
        this.key.RectPivotOffset = this.key.RectSize / 2;

        var dt2 = time - this.lastWhitenTriggerKey;
        const float shadeDt = 1.5f;
        if (dt2 <= shadeDt)
        {
            // For 1.5 s the whitening parameter eases from 1 toward 0. The shader material is
            // attached only during the flash and removed afterwards.
            var whitening = Mathf.Max(0, 1 - EasingFunction.EaseOutExpo(0, 1, Mathf.RangeLerp(dt2, 0, shadeDt, 0, 1)));
            this.key.Material = this.keyShaderMaterial;
            this.keyShaderMaterial.SetShaderParam("whitening", whitening);
            this.keyShaderMaterial.SetShaderParam("ethereal", 0f);
        }
        else
        {
            this.key.Material = null;
        }

        var newInvariantsHash = Invariants.Hash;
		if (this.invariantHash != newInvariantsHash)
		{
			this.numResizes = 2; // waiting for dimensions to update
			this.invariantHash = newInvariantsHash;
		}
		if (this.numResizes > 0)
		{
			Resize();
			this.numResizes--;
		}
    }

    public void SetProgress(int cur, int max)
    {
        // The bar shows what remains: cur 2 of max 5 gives a bar of 3/5 and a counter of 2. Equal
        // values skip all effects.
        if (max - cur != this.healthbar.Cur || max != this.healthbar.Max)
        {
            this.healthbar.Set(max - cur, max);
            this.indicator.SetValue(cur);
            if (this.type == Type.Boss)
            {
                this.indicator.Visible = false;
            }

            if (cur <= 0)
            {
                this.indicator.Visible = false;
                if (this.type == Type.Key)
                {
                    this.key.Texture = ResourceLoader.Load<AtlasTexture>("res://assets/TexturePacker/pa.sprites/roomKeyCollected.tres");
                }
                else if (this.type == Type.Boss)
                {
                    this.key.Texture = ResourceLoader.Load<AtlasTexture>("res://assets/TexturePacker/pa.sprites/bossKey.tres");
                }
                else
                {
                    this.key.Texture = ResourceLoader.Load<AtlasTexture>("res://assets/TexturePacker/pa.sprites/wingedKeyCollected.tres");
                }
                this.particlesShiny.Emitting = true;

                // A key that is already complete during the first 0.1 s skips the flash but still
                // gets the collected sprite and particles.
                if (this.time > 0.1f)
                {
                    this.lastWhitenTriggerKey = this.time;
                }
            }

            // Every real change triggers the scale pulse, including the first one.
            this.lastScaleTriggerKey = this.time;
        }
    }
    
    private void Resize()
    {
        // Layout is 80×32 art pixels. Example: at pixel-art scale 2 the widget is 160×64, the key
        // sits at x 92, and the counter's left margin is 136.
        var sz = new Vector2(80 * Invariants.PixelartScale, 32 * Invariants.PixelartScale);

        this.key.RectPosition = new Vector2(sz.x - 34 * Invariants.PixelartScale, 0);
        this.healthbar.MarginTop = 11 * Invariants.PixelartScale;
        this.healthbar.MarginLeft = 0 * Invariants.PixelartScale;
        this.healthbar.MarginRight = -16 * Invariants.PixelartScale;
        this.indicator.MarginTop = 16 * Invariants.PixelartScale;
        this.indicator.MarginLeft = sz.x - 0 * (Invariants.PixelartScale * 16) - 12 * Invariants.PixelartScale;

        // The particles are centred on the key and scale with the pixel-art factor.
        this.particlesShiny.Position = this.key.RectPosition + this.key.RectSize / 2;
        this.particlesShiny.ScaleAmount = Invariants.PixelartScale;
        this.particlesShiny.EmissionSphereRadius = 10 * Invariants.PixelartScale;

        RectMinSize = RectSize = sz;
    }
}
