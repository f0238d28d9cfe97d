/*
 * Base types shared by quest cards: a quest details record holding a state and a start floor, and
 * a card behaviour that makes every quest card a passive, non-interactive card. Subclasses supply
 * the description text, icon and a test that matches their own details type, and everything else
 * returns nothing. Quest state lives on the card entity as its quest details, read back through
 * GetQuestDetails. At the start of a room, a quest card in the pile is moved into the quest area
 * on the first room or on a mezzanine, and an optional action interceptor is attached on the first
 * room only.
 */
using Action;
using Base.Board;
using Base.Card;
using Base.Utils;
using CardStuff.Action;
using CardStuff.Card;
using System.Collections.Generic;

namespace CardStuff.Utils
{
  /// <summary>
  /// Holds the state and start floor as get-only properties set once in the constructor, so a state
  /// change means building a new record through Complete or Fail.
  /// </summary>
  public abstract class BaseQuestDetails : IQuestDetails
  {
    public QuestState State { get; }
    public int StartFloor { get; }
    public abstract string QuestID { get; }
    public BaseQuestDetails(QuestState state, int startFloor)
    {
      State = state;
      StartFloor = startFloor;
    }
    /// <summary>
    /// Each implementation shown returns a new details object with the new state, keeps the same
    /// start floor and leaves this instance unchanged.
    /// </summary>
    public abstract IQuestDetails Complete();
    public abstract IQuestDetails Fail();
  }

  public abstract class BasicQuestCardBehavior : Core.Card.ICardBehavior
  {
    public CardType CardType => CardType.Quest;
    public Core.Card.InteractionType InteractionType => Core.Card.InteractionType.None;
    public Core.Card.CardGlowType CardGlowType => Core.Card.CardGlowType.MoveOver;
    public bool ImmuneToBeingRemovedFromBoard => true;
    public abstract string QuestIcon { get; }

    public abstract string GenerateBaseDescriptionEN(int quality, bool isEthereal);
    public abstract IEnumerable<(string, object)> GenerateDynamicDescriptionPlaceholders(IGameOrSimEntity card, IGameOrSimContext context, string lang);
    public abstract bool IsCorrespondingQuestDetails(IQuestDetails qd);

    public bool IsOriginRelevantWhenInteracting(IGameOrSimContext context) { return false; }
    /// <summary>
    /// Returns null rather than any board locations, so the card offers no way to be interacted
    /// with.
    /// </summary>
    public BoardLocation[] AllowsInteractionVia(IGameOrSimEntity card, 
                                                IGameOrSimEntity currentWeapon, 
                                                IGameOrSimEntity currentSpell, 
                                                IGameOrSimContext gameOrSimContext) { return null; }
    public bool InteractionByTeleport(IGameOrSimEntity card, 
                                      IGameOrSimEntity currentWeapon, 
                                      IGameOrSimEntity currentSpell, 
                                      IGameOrSimContext gameOrSimContext) { return false; }

    /// <summary>
    /// Builds the "targetFloor" value for a description by converting a floor number to Roman
    /// numerals in the given language. With details at StartFloor 3 and a span of 2, the floor is 5
    /// and RomanNumerals.To gets 5 + 1 + 0 = 6. Without details the fallback of 9 gives 10. A null
    /// conversion becomes an empty string.
    /// </summary>
    protected (string, object) GetQuestTargetPlaceholder(IGameOrSimEntity card, string lang, int questFloorSpan, int offset = 0)
    {
      var startFloor = 9;
      var qd = GetQuestDetails<IQuestDetails>(card);
      if (qd != null) startFloor = qd.StartFloor + questFloorSpan;

      return ("targetFloor", RomanNumerals.To(startFloor + 1 + offset, false, lang) ?? "");
    }

    /// <summary>
    /// Yields null when the card has no quest details or when they are not of type D, so callers
    /// can test both cases with one null check.
    /// </summary>
    protected static D GetQuestDetails<D>(IGameOrSimEntity card) where D : class, IQuestDetails
    {
      return card.hasQuestDetails ? card.questDetails.details as D : null;
    }

    public IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality) { yield break; }
    public virtual IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context) { yield break; }
    public virtual IEnumerable<CardDataID> GetRelatedCards(IGameOrSimEntity card, IGameOrSimContext context) { yield break; }

    public IEnumerable<IActionData> OnAfterMovedToPile(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context) { yield break; }
    public IEnumerable<IActionData> OnAfterFlip(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context) { yield break; }
    public IEnumerable<IActionData> OnExitRoomWhileOnBoardOrTrinket(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context) { yield break; }
    public void OnCreate(IGameOrSimEntity e, IGameOrSimContext context) { }
    /// <summary>
    /// Unlike its sibling hooks, this returns null instead of an empty sequence.
    /// </summary>
    public IEnumerable<IActionData> OnBeforeEnemyTurnWhileOnBoardAndFlipped(GameEntity hero, IGameOrSimEntity card, GameContext context) => null;
    public IEnumerable<IActionData> OnEnemyTurn(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context) { yield break; }
    public IEnumerable<IActionData> OnInteraction(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context) { yield break; }
    public IEnumerable<IActionData> OnSlowInteraction(IGameOrSimEntity hero, EntityID cardID, BoardLocation heroLocationBeforeEnemyTurn, BoardLocation cardLocationBeforeInteraction, IGameOrSimContext context) { yield break; }
    public IEnumerable<IActionData> OnStartRoomOnBoardOrTrinket(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext gameOrSimContext) { yield break; }
    public IEnumerable<IActionData> OnTryToRemoveFromBoard(IGameOrSimEntity card, IGameOrSimContext context, Core.Card.RemoveFromBoardReason reason) { yield break; }
    public IEnumerable<IActionData> OnTurnEndWhileOnBoardAndFlippedOrTrinket(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context) { yield break; }
    public bool RequiresAttention(IGameOrSimEntity card) => false; // move on its own, no colored indicator

    public IEnumerable<IActionData> OnStartRoomInPile(IGameOrSimEntity hero,
                                                      IGameOrSimEntity card,
                                                      IGameOrSimContext context,
                                                      bool onMezzanine)
    {
      // On a mezzanine the card is moved but gets no interceptor, so only the first room attaches
      // one.
      if (context.IsFirstRoom || onMezzanine)
      { // move to be visible always
        Core.Card.CardUtils.MoveCardToQuests(card, context); 
        if (!onMezzanine)
        {
          var interceptor = CreateActionInterceptor();
          // The default factory returns null, so nothing is attached unless a subclass overrides
          // CreateActionInterceptor.
          if (interceptor != null) card.AddActionInterceptorSource(new[] { interceptor });
        }
      }
      yield break;
    }

    protected virtual IActionInterceptor CreateActionInterceptor() => null; // most common case

    public virtual IEnumerable<IActionData> OnStartQuest(IGameOrSimEntity card, BoardLocation sourceLocation, IGameOrSimContext context) { yield break; }
  }
}
