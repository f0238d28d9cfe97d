/*
 * Game-context components that each hold one array of card data IDs.
 */
using Base.Card;
using Entitas;
using Entitas.CodeGeneration.Attributes;

[Game]
public class AffectedCardsComponent : IComponent
{
    public CardDataID[] cardIDs;
}

[Game]
public class BanishedCardsComponent : IComponent
{
    public CardDataID[] cards;
}
