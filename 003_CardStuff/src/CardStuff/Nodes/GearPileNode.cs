/*
 * Lays out and tints the framed slot that shows one hero gear pile: the weapon pile or another
 * gear area. Link must run first; it stores the entity and registers this node as its listener for
 * pile contents, and _Process does nothing while the entity is null. After each change of
 * Invariants.Hash, _Process recomputes sizes, position and the nine-patch background over several
 * frames. OnCardsInPile greys the slot and shows the empty marker whenever the pile count drops to
 * zero.
 */
using System.Linq;
using Base;
using Base.Card;
using Base.Utils;
using CardStuff.Utils;
using Godot;
using static Base.Utils.ScreenPositionUtils;
using Error = Godot.Error;
using Mathf = Godot.Mathf;
using Math = System.Math;
using Rect2 = Godot.Rect2;
using Texture = Godot.Texture;
using Vector2 = Godot.Vector2;
using Vector3 = Godot.Vector3;
using static Base.MyFont.FontUtils;
using static Base.Utils.ControlExtensions;
using static Base.Utils.Invariants;
using static CardStuff.Utils.CardGridUtils;
using static CardStuff.Utils.SceneUtils;
using static CardStuff.Utils.OSDLabels;

namespace CardStuff.Nodes
{
    public class GearPileNode : Control, IGameCardsInPileListener
    {
        /// <summary>
        /// Set only by Link; until then _Process returns early without laying anything out.
        /// </summary>
        GameEntity entity;
        /// <summary>
        /// Last Invariants.Hash for which the layout was finished; a mismatch starts a new round of
        /// layout passes.
        /// </summary>
        int hash;
        /// <summary>
        /// Extra layout passes still to run before the current hash is stored.
        /// </summary>
        int relayoutCount = 3;
        /// <summary>
        /// Starts at -1, which no real count equals, so the first OnCardsInPile call always applies
        /// the tint and the empty marker.
        /// </summary>
        int currentCardsInPile = -1;

        public override void _Ready()
        {
        }

        public override void _Process(float delta)
        {
            if (hash != Invariants.Hash)
            {
                if (entity == null)
                {
                    return;
                }

                Control main= GetNode<Control>("%Main");
                // Frame size is the card size plus GearPileMargin on every side: a 100x140 card
                // with margin 8 gives 116x156.
                main.RectMinSize = main.RectSize = CardSizeScreen + Vector2.One * GearPileMargin * 2;
                // Centres the card-sized area on the screen position of this gear area, then
                // shifts it up and left by the margin so the frame surrounds the card.
                RectPosition = CalculateHeroGearPositionScreen(entity.cardArea.Area) - CardSizeScreen / 2 - Vector2.One * GearPileMargin;
                GetNode<ScalableNinepatchWrapperNode>("%NinePatchRectWrapper").ScaleFactor = Invariants.PixelartScale;

                Control label = GetNode<Godot.Label>("%Label");
                // The label sits 2 pixels below the bottom of the frame.
                label.RectPosition = new Vector2(0, main.RectSize.y + 2);
                label.RectMinSize = label.RectSize = new Vector2(CardSizeScreen.x + GearPileMargin, 40);

                Control empty = GetNode<Control>("%Empty");
                empty.RectScale = Vector2.One * PixelartScale;
                // Centres the scaled Empty marker in its parent; RectSize is unscaled, so it is
                // multiplied by RectScale before halving.
                empty.RectPosition = empty.GetParent<Control>().RectSize / 2 - empty.RectSize * empty.RectScale / 2;

                Control emptyBG = GetNode<ColorRect>("%EmptyBG");
                // Insets the empty background by the margin on each side, so it covers only the
                // card area inside the frame.
                emptyBG.MarginLeft = GearPileMargin;
                emptyBG.MarginRight = -GearPileMargin;
                emptyBG.MarginTop = GearPileMargin;
                emptyBG.MarginBottom = -GearPileMargin;

                // Raises the frame's canvas item to z-index 31 so it draws above siblings with a
                // lower z-index.
                VisualServer.CanvasItemSetZIndex(GetNode<ScalableNinepatchWrapperNode>("%NinePatchRectWrapper").GetCanvasItem(), 31);
                NinePatchRect ninePatch = GetNode<NinePatchRect>("%NinePatchRect");
                if (Invariants.PortraitMode)
                {
                    // Portrait layout uses horizontal backgrounds: the weapon pile gets the weapons
                    // one, every other area gets the armor one.
                    AtlasTexture atlasTexture = entity.cardArea.Area == CardArea.HeroGearWeapon ? ResourceLoader.Load<AtlasTexture>("res://assets/TexturePacker/pa.sprites/gearPileWeaponsHorizontalBG.tres") : ResourceLoader.Load<AtlasTexture>("res://assets/TexturePacker/pa.sprites/gearPileArmorHorizontalBG.tres");
                    ninePatch.Texture = atlasTexture;
                    ninePatch.RegionRect = new Rect2(0, 0, atlasTexture.GetWidth(), atlasTexture.GetHeight());
                    // A 12-pixel border on each side of the texture stays unstretched when the
                    // nine-patch is resized.
                    ninePatch.PatchMarginLeft = ninePatch.PatchMarginRight = ninePatch.PatchMarginTop = ninePatch.PatchMarginBottom = 12;
                }
                else
                {
                    AtlasTexture atlasTexture = ResourceLoader.Load<AtlasTexture>("res://assets/TexturePacker/pa.sprites/gearPileVerticalBG.tres");
                    ninePatch.Texture = atlasTexture;
                    ninePatch.RegionRect = new Rect2(0, 0, atlasTexture.GetWidth(), atlasTexture.GetHeight());
                    ninePatch.PatchMarginLeft = ninePatch.PatchMarginRight = ninePatch.PatchMarginTop = ninePatch.PatchMarginBottom = 12;
                }

                // With relayoutCount starting at 3, the layout runs on four consecutive frames
                // before the hash is stored. Later passes therefore see sizes the engine updated
                // in between, such as the parent size used to centre Empty.
                if (relayoutCount == 0)
                {
                    relayoutCount = 3;
                    hash = Invariants.Hash;
                }
                else
                {
                    relayoutCount--;
                }
            }
        }

        /// <summary>
        /// Must be called before the node can lay itself out. It also subscribes to pile updates,
        /// which arrive through OnCardsInPile.
        /// </summary>
        public void Link(GameEntity entity, GameContext context)
        {
            this.entity = entity;
            this.entity.AddGameCardsInPileListener(this);

            string title;
            string baseId = context.HeroEntity.card.data.BaseID;
            if (entity.cardArea.Area == CardArea.HeroGearWeapon)
            {
                // The label key depends on the hero's BaseID: "mage" gives "magic" for weapons and
                // "arcana" for other gear; any other hero gives "weapons" or "armor".
                title = baseId == "mage" ? "magic" : "weapons";
            }
            else
            {
                title = baseId == "mage" ? "arcana" : "armor";
            }

            GetNode<Godot.Label>("%Label").Text = GetLabel(title);
        }

        public void OnCardsInPile(GameEntity entity, EntityID[] cardEntityIDs)
        {
            // This checks the entity parameter, which hides the field of the same name.
            if (entity == null)
            {
                return;
            }

            int numCardsInPile = cardEntityIDs.Count();
            // Tint and marker are touched only when the count changes; repeated notifications with
            // the same count do nothing.
            if (numCardsInPile != currentCardsInPile)
            {
                if (numCardsInPile == 0)
                {
                    // An empty pile is drawn at half brightness with full alpha; any other count
                    // resets the tint to white.
                    Modulate = new Color(0.5f, 0.5f, 0.5f, 1.0f);
                }
                else
                {
                    Modulate = Godot.Colors.White;
                }

                GetNode<Control>("%EmptyWrapper").Visible = numCardsInPile == 0;

                currentCardsInPile = numCardsInPile;
            }
        }
    }
}
