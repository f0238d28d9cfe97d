/*
 * Converts a mastered-card count into vetoes: one to start, a second after 5 cards, and one more
 * for each further 10.
 */
namespace CardStuff.Utils
{
    public static class VetoUtils
    {
        /// <summary>
        /// Returns the veto count, the size of the next step and the progress toward it. 17 cards
        /// give (3, 10, 2), and 0 gives (1, 5, 0).
        /// </summary>
        public static (int numVetos, int numCardsNeededForNextVeto, int numCardsTowardsNextVeto) GetNumVetosAndReminders(
            int cardsMastered)
        {
            int numVetos = 1;
            int numCardsNeededForNextVeto = 5;
            while (cardsMastered >= numCardsNeededForNextVeto)
            {
                numVetos++;
                cardsMastered -= numCardsNeededForNextVeto;
                numCardsNeededForNextVeto = 10;
            }

            return (numVetos, numCardsNeededForNextVeto, cardsMastered);
        }
    }
}
