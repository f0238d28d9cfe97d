/*
 * Defines the shared rules for spell cards; concrete spells supply the target kind, the validity
 * check and the cast effects. Collecting a spell moves the hero onto it, or teleports the hero
 * while TheBlinkFruitBuff is active, and then requests that the card be equipped. Equipping runs
 * OnPrepare and then a prepare placeholder. Casting emits a placeholder, a cast animation and a
 * sound before the subclass's _OnCast actions, and OnAfterCast then asks for a drop marked Used.
 * OnDropRequest spends the card's sticky count before destroying an ethereal spell or dropping it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Action;
using Base.Board;
using Base.Card;
using Core.Action;
using Core.Card;
using Core.Service;
using CardStuff.Action;
using CardStuff.Utils;

// ReSharper disable ConvertToPrimaryConstructor
namespace CardStuff.Card;

public abstract class BasicSpellCardBehavior: IUpgradeableCardBehavior, ICardBehavior, IEquipableGearCardBehavior, IStickyCardBehavior, ITaggedCardBehavior
{
    public CardType CardType => CardType.Spell;
    public InteractionType InteractionType => InteractionType.Collect;
    public CardGlowType CardGlowType => CardGlowType.MoveOver;
    public bool ImmuneToBeingRemovedFromBoard => false;
    public abstract SpellTarget SpellTarget { get; }
    /// <summary>
    /// Both flags default to false unless a subclass overrides them, and OnCast passes them to the
    /// hero's "cast" animation as its "quick" and "slow" parameters.
    /// </summary>
    public virtual bool IsSlowCast { get; }
    public virtual bool IsQuickCast { get; }

    /// <summary>
    /// Called only from OnCast, after the shared placeholder, animation and sound actions have been
    /// yielded.
    /// </summary>
    public abstract IEnumerable<IActionData> _OnCast(GameEntity hero, IGameOrSimEntity spell, BoardLocation targetLocation,
        GameContext context);

    public abstract bool IsValidTarget(IGameOrSimEntity hero, IGameOrSimEntity spell, IGameOrSimEntity target,
        BoardLocation targetLocation, IGameOrSimContext context);

    public virtual int MaxUpgrade => CardRepository.GlobalMaxUpgrade; 
    protected virtual int StickyBase(IGameOrSimEntity card, IGameOrSimContext context) => 0;
    /// <summary>
    /// Sticky is the base value plus the stored offset, so a base of 1 with an offset of -1 gives
    /// 0.
    /// </summary>
    public int Sticky(IGameOrSimEntity card, IGameOrSimContext context) => StickyBase(card, context) + StickyOffset(card);
    /// <summary>
    /// A card without a StickyOffset component counts as offset 0.
    /// </summary>
    protected int StickyOffset(IGameOrSimEntity card) => !card.hasStickyOffset ? 0 : card.stickyOffset.offset;

    /// <summary>
    /// Three results are possible: an empty array, null, or the card's smoothed path.
    /// </summary>
    public BoardLocation[]? AllowsInteractionVia(IGameOrSimEntity card, IGameOrSimEntity? currentWeapon,
        IGameOrSimEntity? currentSpell, IGameOrSimContext gameOrSimContext)
    {
        // Under TheBlinkFruitBuff this returns an empty array rather than a path, matching the
        // teleport branch of InteractionByTeleport and OnInteraction.
        if (gameOrSimContext.FilterBuffs<TheBlinkFruitBuff>().Any()) return Array.Empty<BoardLocation>();
        // Without a reachableVia component the result is null, not an empty array.
        if (!card.hasReachableVia) return null;
        return card.reachableVia.smoothedOnTargetPath;
    }
    public bool IsOriginRelevantWhenInteracting(IGameOrSimContext context) => false;
    public virtual bool IsOriginRelevantWhenCasting(IGameOrSimContext context) => false;
    public bool InteractionByTeleport(IGameOrSimEntity card, IGameOrSimEntity? currentWeapon,
        IGameOrSimEntity? currentSpell, IGameOrSimContext gameOrSimContext) => gameOrSimContext.FilterBuffs<TheBlinkFruitBuff>().Any();

    /// <summary>
    /// The move action is yielded before the equip request, so the hero reaches the card's location
    /// before the card is equipped.
    /// </summary>
    public IEnumerable<IActionData> OnInteraction(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
    {
        // This is the same buff check used by InteractionByTeleport, so the teleport and walking
        // paths stay consistent.
        if (context.FilterBuffs<TheBlinkFruitBuff>().Any())
        {
            yield return new MoveCardOnBoardAction(hero.iD.value, card.boardLocation.location, MoveReason.Teleport );
        }
        else
        {
            yield return CombatService.MoveHeroOntoActions(context, card);
        }

        yield return new RequestEquipCardAction(card.iD.value);
    }

    /// <summary>
    /// While TheBlinkFruitBuff is active, spells on the board are flipped at the start of each
    /// room; otherwise nothing is yielded.
    /// </summary>
    public IEnumerable<IActionData> OnStartRoomOnBoardOrTrinket(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
    {
        if (context.FilterBuffs<TheBlinkFruitBuff>().Any())
        {
            yield return new FlipCardAction(card.iD.value);
        }
    }

    public virtual IEnumerable<IActionData> OnSlowInteraction(IGameOrSimEntity hero, EntityID cardID, BoardLocation heroLocationBeforeEnemyTurn,
        BoardLocation cardLocationAtStartOfTurn, IGameOrSimContext context)
    {
        yield break;
    }
    public IEnumerable<IActionData>? OnTurnEndWhileOnBoardAndFlippedOrTrinket(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
    {
        return null;
    }

    public IEnumerable<IActionData>? OnBeforeEnemyTurnWhileOnBoardAndFlipped(GameEntity hero, IGameOrSimEntity card, GameContext context)
    {
        return null;
    }

    public IEnumerable<IActionData> OnEnemyTurn(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
    {
        yield break;
    }

    public IEnumerable<IActionData> OnStartRoomInPile(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext gameOrSimContext, bool onMezzanine)
    {
        yield break;
    }
    public IEnumerable<IActionData>? OnExitRoomWhileOnBoardOrTrinket(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
    {
        return null;
    }

    /// <summary>
    /// An ethereal spell is destroyed with its destroy triggers. Any other spell goes back to the
    /// draw pile.
    /// </summary>
    public IEnumerable<IActionData>? OnTryToRemoveFromBoard(IGameOrSimEntity card, IGameOrSimContext context, RemoveFromBoardReason reason)
    {
        if (card.isEthereal)
        {
            // EndOfRound maps to EndOfRoom. Every other removal reason is recorded as Other.
            yield return new DestroyCardAction(card.iD.value,
                reason == RemoveFromBoardReason.EndOfRound ? DestroyCardReason.EndOfRoom : DestroyCardReason.Other,
                runDestroyTriggers: true);
        }
        else
        {
            yield return new MoveCardToDrawPileAction(card.iD.value, true, 20);
        }
    }

    public IEnumerable<IActionData> OnAfterFlip(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
    {
        yield break;
    }

    public IEnumerable<IActionData> OnAfterMovedToPile(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
    {
        yield break;
    }

    public virtual void OnCreate(IGameOrSimEntity e, IGameOrSimContext context)
    {
    }

    public virtual IEnumerable<IActionData> OnPrepare(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
    {
        yield break;
    }

    public virtual IEnumerable<IActionData>? OnEndTurnWhileEquipped(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
    {
        return null;
    }

    public IActionData OnDropRequest(IGameOrSimEntity card, RequestDropReason reason, IGameOrSimContext context)
    {
        // Only a Used drop consumes stickiness. With a base of 2 and an offset of 0, the first use
        // sets the offset to -1 (Sticky 1) and the second to -2 (Sticky 0). The third use falls
        // through to destroy or drop, so the card can be cast Sticky + 1 times in total.
        if (reason == RequestDropReason.Used && Sticky(card, context) > 0)
        {
            // The offset is lowered rather than the base, because StickyBase is computed and
            // cannot be stored.
            card.ReplaceStickyOffset(StickyOffset(card) - 1);
            return new TriggerAnimationAction(card.iD.value,
                new AnimationTrigger("re-use", null));
        }

        // Once the card is no longer kept, an ethereal spell is destroyed instead of dropped.
        if (card.isEthereal)
        {
            return new DestroyCardAction(card.iD.value, DestroyCardReason.Other, runDestroyTriggers: true);
        }

        return new DropCardAction(card.iD.value);
    }

    public virtual IEnumerable<IActionData> OnBeforeEquip(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
    {
        yield break;
    }

    /// <summary>
    /// Subclass preparation actions come first, followed by the placeholder that marks the spell as
    /// prepared.
    /// </summary>
    public IEnumerable<IActionData> OnAfterEquip(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
    {
        foreach (var data in this.OnPrepare(hero, card, context)) yield return data;
        yield return new PrepareSpellPlaceholderAction();
    }

    public virtual bool IsAutoEquip() => false;

   /// <summary>
   /// The order is fixed: the placeholder, then the hero's cast animation, then the sound, then the
   /// spell-specific actions from _OnCast.
   /// </summary>
   public IEnumerable<IActionData> OnCast(GameEntity hero, IGameOrSimEntity spell, BoardLocation targetLocation, GameContext context)
    {
        yield return new CastSpellPlaceholderAction();
        yield return new TriggerAnimationAction(hero.iD.value,
            new AnimationTrigger("cast", new Dictionary<string, object>
            {
                {"quick", this.IsQuickCast}, {"slow", this.IsSlowCast}
            }));
        yield return new TriggerSoundAction("cast");
        foreach (var data in this._OnCast(hero, spell, targetLocation, context)) yield return data;
    }
    
    /// <summary>
    /// The Used reason here is what lets OnDropRequest spend a sticky use instead of dropping the
    /// spell.
    /// </summary>
    public virtual IEnumerable<IActionData> OnAfterCast(GameEntity hero, IGameOrSimEntity spell, BoardLocation targetLocation, BoardLocation heroLocationBeforeCast, GameContext context)
    {
        yield return new RequestDropCardAction(spell.iD.value, RequestDropReason.Used);
    }

    public bool RequiresAttention(IGameOrSimEntity card)
    {
        return false;
    }

    public virtual string GenerateBaseDescriptionEN(int quality, bool isEthereal)
    {
        return "";
    }

    public virtual IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality)
    {
        yield break;
    }

    public virtual IEnumerable<(string, object)>? GenerateDynamicDescriptionPlaceholders(IGameOrSimEntity card, IGameOrSimContext context, string lang)
    {
        return null;
    }

    public virtual IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
    {
        yield break;
    }

    public virtual IEnumerable<CardDataID> GetRelatedCards(IGameOrSimEntity card, IGameOrSimContext context)
    {
        yield break;
    }

    /// <summary>
    /// Every spell provides the Spell tag unless a subclass overrides this method without it.
    /// </summary>
    public virtual IEnumerable<CardTag> ProvidesTags()
    {
        yield return CardTag.Spell;
    }

    public virtual IEnumerable<CardTag> RequiresTags()
    {
        yield break;
    }
}
