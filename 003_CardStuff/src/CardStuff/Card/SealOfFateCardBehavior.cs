namespace CardStuff.Card
{
    /// <summary>
    /// Trinket the run wins when it loops; it lets LoopingUtils loop the tower and does nothing else.
    /// </summary>
    public class SealOfFateCardBehavior : BasicTrinketCardBehavior
    {
        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "[b]???[/b]";

        public override bool CanGetMultiple() => false;
    }
}
