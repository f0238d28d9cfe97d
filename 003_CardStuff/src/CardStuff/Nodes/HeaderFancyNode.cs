/*
 * Draws a banner header: a nine-patch background sized to fit a translated title, an optional
 * subtitle centred on the lower edge, and an optional difficulty badge. It is a tool script, so it
 * also updates in the editor. _Process copies the exported Text and SubTitle into the labels. When
 * a hash of the global invariants, both texts and the difficulty changes, it resizes through
 * UpdateInvariants on the next two frames. SetBannerBG and SetBannerBGFromGameType swap the
 * background texture.
 */
using System;
using Base;
using Base.MyFont;
using Base.Utils;
using CardStuff.Utils;
using Godot;
using static Base.Utils.ControlExtensions;
using static Base.Utils.ScreenPositionUtils;
using static CardStuff.Utils.SceneUtils;
using Error = Godot.Error;
using Mathf = Godot.Mathf;
using NodePath = Godot.NodePath;
using ResourceLoader = Godot.ResourceLoader;
using Vector2 = Godot.Vector2;

namespace CardStuff.Nodes
{
    [Godot.Tool]
    public class HeaderFancyNode : Control
    {
        [Export] public string Text = "Text";
        [Export] public string SubTitle = "";
        [Export] public bool SetsWidthItself = false;
        [Export] public int OverrideScale = -1;
        /// <summary>
        /// When null, the texture set in the scene is kept; otherwise _Ready loads the sprite with
        /// this name.
        /// </summary>
        [Export] public string OverrideBannerBG = null;
        /// <summary>
        /// Zero hides the difficulty badge; any other value is shown signed.
        /// </summary>
        [Export] public int DifficultySetting = 0;

        ScalableNinepatchWrapperNode ninepatchWrapper;
        Label label;
        Label subtitle;

        int hash = 0;
        /// <summary>
        /// Number of frames on which UpdateInvariants still has to run.
        /// </summary>
        int update = 0;

        public override void _Ready()
        {
            ninepatchWrapper = GetNode<ScalableNinepatchWrapperNode>("%NinePatchWrapper");
            label = GetNode<Label>("%Label");
            subtitle = GetNode<Label>("%Subtitle");

            label.Text = Text;

            UpdateInvariants();

            if (OverrideBannerBG != null)
            {
                SetBannerBG(OverrideBannerBG);
            }
        }

        public override void _Process(float delta)
        {
            if (Text != label.Text)
            {
                label.Text = Text;
            }

            if (SubTitle != subtitle.Text)
            {
                subtitle.Text = SubTitle;
                // An empty subtitle hides its label, which also skips subtitle positioning in
                // UpdateInvariants.
                subtitle.Visible = SubTitle != "";
            }

            int newHash = global::System.HashCode.Combine(Invariants.Hash, Text, SubTitle, DifficultySetting);
            if (hash != newHash)
            {
                // Runs the resize twice, so the second pass uses label and wrapper sizes the
                // engine updated after the first.
                update = 2;
                hash = newHash;
            }

            if (update > 0)
            {
                UpdateInvariants();
                update--;
            }
        }

        public void SetBannerBG(string bg)
        {
            GetNode<NinePatchRect>("%NinePatch").Texture = ResourceLoader.Load<AtlasTexture>($"res://assets/TexturePacker/pa.sprites/{bg}.tres"); ;
        }

        public void SetBannerBGFromGameType(GameType gameType)
        {
            // Puzzle maps to purple, Level to green, and every other game type to red.
            string tex = gameType == GameType.Puzzle ? "bannerPurple" : gameType == GameType.Level ? "bannerGreen" : "bannerRed";
            SetBannerBG(tex);
        }

        void UpdateInvariants()
        {
            // A positive OverrideScale wins over the global pixel-art scale; the default of -1
            // means no override.
            int scale = OverrideScale > 0 ? OverrideScale : Invariants.PixelartScale;
            if (GetFont("font") is BitmapFont bitmapFont)
            {
                label.SetMargins(24, -24, 3, -8);
                // Measures the translated text, not the key held in label.Text, so the size
                // matches what is displayed.
                Vector2 stringSize = bitmapFont.GetStringSize(TranslationServer.Translate(label.Text)) * scale;
                // Adds 24 scaled pixels of padding per side and 8 vertically: with scale 2 and a
                // 50x12 string, 100x24 becomes a minimum of 196x40.
                RectMinSize = new Vector2(stringSize.x + scale * 48, stringSize.y + scale * 8);
                // The width is forced to the minimum only when SetsWidthItself is set; otherwise
                // the current width stays and only the height is fixed.
                RectSize = new Vector2(SetsWidthItself ? RectMinSize.x : RectSize.x, RectMinSize.y);
            }
            else
            {
                // With a dynamic font the padding scales: 20*scale on each side horizontally, and
                // 6*scale above and 8*scale below.
                label.SetMargins(scale * 20, -scale * 20, scale * 6, -scale * 8);
                DynamicFont font = GetFont("font") as DynamicFont;
                Vector2 stringSize = FontUtils.GenerateTextSize(font, font.Size, TranslationServer.Translate(label.Text));
                RectSize = RectMinSize = stringSize + new Vector2(scale * 40, scale * 14);
            }
            ninepatchWrapper.ScaleFactor = scale;

            DefaultIndicatorNode di = GetNode<DefaultIndicatorNode>("%DifficultyIndicator");
            di.OverrideScale = 1;
            di.Visible = DifficultySetting != 0;
            if (di.Visible)
            {
                // Positive values get an explicit plus sign, e.g. "+2"; negative ones already
                // carry "-".
                di.SetText(DifficultySetting > 0 ? $"+{DifficultySetting}" : $"{DifficultySetting}");
                // Pins the badge near the bottom-right corner of the banner.
                di.RectPosition = ninepatchWrapper.RectSize - new Vector2(34, 21);
            }

            if (subtitle.Visible)
            {
                // Centres the subtitle horizontally on the banner's bottom edge, with half its
                // height above the edge and half below.
                subtitle.RectPosition = ninepatchWrapper.RectSize * new Vector2(0.5f, 1) - subtitle.RectSize * new Vector2(0.5f, 0.5f);
            }
        }
    }
}
