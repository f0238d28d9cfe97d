/*
 * Shows one card keyword as a coloured header, a BBCode description and an optional icon over a
 * scalable nine-patch background. _Ready finds the child controls by unique name and, for Japanese
 * or Chinese, swaps in language-specific fonts. SetKeyword fills the text, header colour and icon.
 * _Process calls Resize every frame, which reapplies margins, icon sizing and font sizes from the
 * shared screen invariants. SetKeyword writes to the nodes found in _Ready, so it has to run after
 * the node is ready.
 */
using Godot;
using System;
using System.Linq;
using Base.Card;
using CardStuff.Nodes;
using Card = CardStuff.Card;

public class KeywordInfoNode : Control {
	private MarginContainer labelMarginContainer;
	private Label headerLabel;
	private TextureRect icon;
	private Control iconWrapper;
	private RichTextLabel descriptionLabel;
	private ScalableNinepatchWrapperNode BGWrapper;
	
	/// <summary>
	/// Extra step added to the icon scale in Resize; it is 0 unless SetImmunityKeyword sets it to
	/// 1, e.g. landscape icons go from scale 2 to 3.
	/// </summary>
	private int additionalScale;

	public override void _Ready() {
		labelMarginContainer = GetNode<MarginContainer>("%LabelMarginContainer");
		headerLabel = GetNode<Label>("%Header");
		icon = GetNode<TextureRect>("%Icon");
		iconWrapper = GetNode<Control>("%IconWrapper");
		descriptionLabel = GetNode<RichTextLabel>("%Description");
		BGWrapper = GetNode<ScalableNinepatchWrapperNode>("%BGWrapper");

		// Only "ja" and "zh" get font overrides; every other language keeps the fonts set in the
		// scene.
		var language = CardStuff.Utils.OptionsService.GetOrDefault().Language;
		if (language == "ja" || language == "zh")
        {
			DynamicFont headerFont;
			DynamicFont descriptionFontNormal;
			DynamicFont descriptionFontBold;
            if (language == "ja")
            {
				// Each loaded font is duplicated so this node holds its own instance, and later
				// changes to it do not reach other users of the same cached resource file.
				headerFont = (DynamicFont)((DynamicFont) GD.Load("res://assets/DynamicFonts/card_description_bold_jp.tres")).Duplicate();
				descriptionFontNormal = (DynamicFont)((DynamicFont) GD.Load("res://assets/DynamicFonts/card_description_normal_jp.tres")).Duplicate();
				// The header and the bold description use the same bold file but separate
				// duplicates, so each can be sized on its own.
				descriptionFontBold = (DynamicFont)((DynamicFont) GD.Load("res://assets/DynamicFonts/card_description_bold_jp.tres")).Duplicate();
            }
            else
            {
				headerFont = (DynamicFont)((DynamicFont) GD.Load("res://assets/DynamicFonts/card_description_bold_cn.tres")).Duplicate();
				descriptionFontNormal = (DynamicFont)((DynamicFont) GD.Load("res://assets/DynamicFonts/card_description_normal_cn.tres")).Duplicate();
				descriptionFontBold = (DynamicFont)((DynamicFont) GD.Load("res://assets/DynamicFonts/card_description_bold_cn.tres")).Duplicate();
			}

			// The RichTextLabel takes "normal_font" for plain text and "bold_font" for text inside
			// [b] tags.
			headerLabel.AddFontOverride("font", headerFont);
			descriptionLabel.AddFontOverride("normal_font", descriptionFontNormal);
			descriptionLabel.AddFontOverride("bold_font", descriptionFontBold);
		}
	}

	/// <summary>
	/// Resizing every frame lets changes in screen size or portrait mode reach this node without
	/// any signal, at the cost of reapplying overrides each frame.
	/// </summary>
	public override void _Process(float delta) {
		Resize();
	}

	/// <summary>
	/// Fills header text, description, header colour and icon for one keyword; text and description
	/// come from Card.Keywords.GetKeyword as a tuple.
	/// </summary>
	public void SetKeyword(Card.KeywordID keyword) {
		(var text, var description) = Card.Keywords.GetKeyword(keyword);


		headerLabel.Text = text;
		descriptionLabel.BbcodeText = description;

		// Maps the keyword to the card type whose colour tints the header; Arcana shares Armor's
		// colour, while Trinket and every unlisted keyword yield null.
		var cardType = keyword switch {
			Card.KeywordID.Armor => (CardType?)CardType.Armor,
			Card.KeywordID.Arcana => (CardType?)CardType.Armor,
			Card.KeywordID.Weapon => (CardType?)CardType.Weapon,
			Card.KeywordID.Scroll => (CardType?)CardType.Scroll,
			Card.KeywordID.Spell => (CardType?)CardType.Spell,
			Card.KeywordID.Contraption => (CardType?)CardType.Contraption,
			Card.KeywordID.Affliction => (CardType?)CardType.Affliction,
			Card.KeywordID.Trinket => null,
			Card.KeywordID.Monster => (CardType?)CardType.Monster,
			Card.KeywordID.Boss => (CardType?)CardType.Boss,
			Card.KeywordID.Prop => (CardType?)CardType.Prop,
			Card.KeywordID.Aura => (CardType?)CardType.Aura,
			Card.KeywordID.Hero => (CardType?)CardType.Hero,
			Card.KeywordID.LockedDoor => (CardType?)CardType.LockedDoor,
			Card.KeywordID.Door => (CardType?)CardType.Door,
			Card.KeywordID.Hallway => (CardType?)CardType.Hallway,
			Card.KeywordID.Exit => (CardType?)CardType.Exit,
			Card.KeywordID.Backtrack => (CardType?)CardType.Backtrack,
			Card.KeywordID.Punishment => (CardType?)CardType.Punishment,
			Card.KeywordID.Loot => (CardType?)CardType.Loot,
			Card.KeywordID.Quest => (CardType?)CardType.Quest,
			Card.KeywordID.Potion => (CardType?)CardType.Potion,
			Card.KeywordID.Sins => (CardType?)CardType.Sin,
			Card.KeywordID.Sin => (CardType?)CardType.Sin,
			_ => null,
		};

		// A null card type leaves the header white.
		headerLabel.AddColorOverride("font_color", cardType != null ? Card.CardDescriptions.GetTextColorForCardType((CardType) cardType) : Colors.White);

		// Suffix of the icon file name; several keywords share one icon, e.g. QuickAttack,
		// QuickCast and QuickEquip all load keywordIconQuick, and unlisted keywords give "" for no
		// icon.
		var name = keyword switch {
			Card.KeywordID.DiagonalAttack => "DiagonalAttack",
			Card.KeywordID.RangedDiagonalAttack => "RangedDiagonalAttack",
			Card.KeywordID.Ranged => "RangedAttack",
			Card.KeywordID.Poison => "Poison",
			Card.KeywordID.QuickAttack => "Quick",
			Card.KeywordID.QuickCast => "Quick",
			Card.KeywordID.QuickEquip => "Quick",
			Card.KeywordID.SlowAttack => "Slow",
			Card.KeywordID.SlowCast => "Slow",
			Card.KeywordID.SlowEquip => "Slow",
			Card.KeywordID.LightningX => "Lightning",
			Card.KeywordID.Sleep => "Sleep",
			Card.KeywordID.Timer => "Timer",
			Card.KeywordID.Heal => "Heal",
			Card.KeywordID.EightNeighbor => "EightNeighbor",
			Card.KeywordID.FourNeighbor => "FourNeighbor",
			Card.KeywordID.MultipleWeaponUses => "MultipleUses",
			Card.KeywordID.MultipleSpellUses => "MultipleUses",
			Card.KeywordID.MultipleScrollUses => "MultipleUses",
			Card.KeywordID.Final => "Final",
			Card.KeywordID.Ethereal => "Ethereal",
			Card.KeywordID.OneShot => "Oneshot",
			Card.KeywordID.Temporary => "Temporary",
			Card.KeywordID.Replaceable => "Replaceable",
			Card.KeywordID.Stealth => "Stealth",
			Card.KeywordID.ActiveEffect => "ActiveEffect",
			Card.KeywordID.TeleportCharge => "TeleportCharge",
			Card.KeywordID.Origin => "Origin",
			Card.KeywordID.BossImmunity => "BossImmunity",
			Card.KeywordID.MovementTypeWalkOnlyStraightTowardsHero4Neighbor => "Walk",
			Card.KeywordID.MovementTypeWalkOnlyDiagonalTowardsHero8Neighbor => "WalkDiagonal",
			Card.KeywordID.MovementTypeWalkStraightAndDiagonalTowardsHero4Neighbor => "WalkStraightAndDiagonal",

			_ => "",
		};

		// For example Poison loads keywordIconPoison.tres; an empty name clears the texture, which
		// Resize then treats as a collapsed icon slot.
		icon.Texture = name != "" ? ((Godot.AtlasTexture)ResourceLoader.Load($"res://assets/TexturePacker/pa.sprites/keywordIcon{name}.tres")) : null;
		// Immunity keywords are not in the name switch, so their icon is null at this point and is
		// replaced here by the matching cardModifierImmunity texture.
		if (keyword == Card.KeywordID.ImmunityToWeaponAttacks) {
			SetImmunityKeyword("WeaponAttacks");
		}
		if (keyword == Card.KeywordID.ImmunityToAuras) {
			SetImmunityKeyword("Auras");
		}
		if (keyword == Card.KeywordID.ImmunityToFire) {
			SetImmunityKeyword("Fire");
		}
		if (keyword == Card.KeywordID.ImmunityToHoly) {
			SetImmunityKeyword("Holy");
		}
		if (keyword == Card.KeywordID.ImmunityToLightning) {
			SetImmunityKeyword("Lightning");
		}
		if (keyword == Card.KeywordID.ImmunityToPoison) {
			SetImmunityKeyword("Poison");
		}
		if (keyword == Card.KeywordID.ImmunityToPush) {
			SetImmunityKeyword("Push");
		}
		if (keyword == Card.KeywordID.ImmunityToScrolls) {
			SetImmunityKeyword("Scrolls");
		}
		if (keyword == Card.KeywordID.ImmunityToSleep) {
			SetImmunityKeyword("Sleep");
		}
		if (keyword == Card.KeywordID.ImmunityToSpells) {
			SetImmunityKeyword("Spells");
		}
		if (keyword == Card.KeywordID.ImmunityToTrinkets) {
			SetImmunityKeyword("Trinkets");
		}
		// Sets the larger icon scale along with the immunity texture, so both always change
		// together.
		void SetImmunityKeyword(string name) {
			additionalScale = 1;
			icon.Texture = ((Godot.AtlasTexture) ResourceLoader.Load($"res://assets/TexturePacker/pa.sprites/cardModifierImmunity{name}.tres"));
		}
	}
	private void Resize() {
		// Minimum width is the larger of 370 and two card widths; a minimum height of 0 lets the
		// content decide the height.
		RectMinSize = new Vector2(Math.Max(370f, Base.Utils.Invariants.CardSizeScreen.x * 2f), 0);
		// With PixelartScale 3 the margin is 6, and the left margin doubles to 12.
		var margin = 2 * Base.Utils.Invariants.PixelartScale;

		labelMarginContainer.AddConstantOverride("margin_left", margin * 2);
		labelMarginContainer.AddConstantOverride("margin_right", margin);
		labelMarginContainer.AddConstantOverride("margin_top", margin);
		labelMarginContainer.AddConstantOverride("margin_bottom", margin);

		// Without an icon the wrapper and the container spacing shrink to 0, so the text starts
		// right at the left margin.
		if (icon.Texture == null) {
			iconWrapper.RectMinSize = new Vector2(0, 0);
			iconWrapper.GetParent<HBoxContainer>().AddConstantOverride("separation", 0);
		} else {
			// Portrait mode uses a 48 px slot and icon scale 3, landscape a 32 px slot and scale
			// 2, each plus additionalScale.
			iconWrapper.RectMinSize = Base.Utils.Invariants.PortraitMode ? new Vector2(48, 48) : new Vector2(32, 32);
			icon.RectScale = Base.Utils.Invariants.PortraitMode ? new Vector2(3 + additionalScale, 3 + additionalScale) : new Vector2(2 + additionalScale, 2 + additionalScale);
			iconWrapper.GetParent<HBoxContainer>().AddConstantOverride("separation", 3);
		}

		BGWrapper.ScaleFactor = Base.Utils.Invariants.PixelartScale;

		// Default sizes 36 and 30 hold for portrait and for landscape at least 2000 px wide;
		// narrower landscape screens use 24 and 20.
		int headerFontSize = 36;
		int descriptionFontSize = 30;

		if (!Base.Utils.Invariants.PortraitMode && Base.Utils.Invariants.SizeScreen.x < 2000f) {
			headerFontSize = 24;
			descriptionFontSize = 20;
		}

		Base.MyFont.FontUtils.SetFontSize(headerLabel, headerFontSize);
		Base.MyFont.FontUtils.SetFontSize(descriptionLabel, descriptionFontSize);
	}

}
