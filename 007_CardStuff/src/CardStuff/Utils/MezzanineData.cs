/*
 * Builds small fixed boards. Each subclass's Build places a set of cards at hard-coded board
 * locations through the shared AddCard helper, which creates each card on the board and flips it.
 * Every layout puts the caller's exit card at (0, 2), and the rest are fixed card IDs, a
 * caller-chosen NPC or options fixed at construction. Only the binary layout reads the run state,
 * and only the unavoidable NPC layout runs a caller hook. Callers construct a subclass, then call
 * Build with the run state, the game context and the exit card.
 */
using System;
using Base.Card;
using CardStuff.Card;
using Core.Card;

namespace CardStuff.Utils
{
    /// <summary>
    /// Base for the layouts. Name is the fixed string each subclass constructor passes in, and it
    /// is the only state they share.
    /// </summary>
    public abstract class MezzanineData
    {
        public readonly string Name;

        /// <summary>
        /// Implementations place exitCID at (0, 2) next to their own cards.
        /// </summary>
        public abstract void Build(DungeonRunState drs, GameContext context, CardDataID exitCID);

        protected MezzanineData(string name)
        {
            Name = name;
        }
        
        /// <summary>
        /// Creates the card on the board through CardUtils and sets isCardFlipped before returning,
        /// so every card a layout adds starts flipped. The entity is returned so a caller can act
        /// on it, as the unavoidable NPC layout does.
        /// </summary>
        protected IGameOrSimEntity AddCard(GameContext context, CardDataID id, global::Base.Board.BoardLocation t)
        {
            var cEntity = Core.Card.CardUtils.CreateCardOnBoard(context, id, t);
            cEntity.isCardFlipped = true;
            return cEntity;
        }
    }
    
    
    

    public class MezzanineDataMerchant : MezzanineData
    {
        /// <summary>
        /// Both flags are fixed at construction, so one instance builds the same board each time.
        /// </summary>
        private readonly bool includeHerotrap;
        private readonly bool includeRope;

        public MezzanineDataMerchant(bool includeHerotrap, bool includeRope) : base("merchant")
        {
            this.includeHerotrap = includeHerotrap;
            this.includeRope = includeRope;
        }

        public override void Build(DungeonRunState drs, GameContext context, CardDataID exitCID)
        {
            // Merchant at (2, 2), with pillars at (1, 3) and (1, 1).
            AddCard(context, new CardDataID("merchant"), global::Base.Board.BoardLocation.Create(2, 2));
            AddCard(context, new CardDataID("pillar"), global::Base.Board.BoardLocation.Create(1, 3));
            AddCard(context, new CardDataID("pillar"), global::Base.Board.BoardLocation.Create(1, 1));

            AddCard(context, exitCID, global::Base.Board.BoardLocation.Create(0, 2));
            // The optional cards use (3, 4) and (3, 0), which no other card in this layout uses,
            // so the two flags work independently.
            if (includeHerotrap)
            {
                AddCard(context, new CardDataID("herotrap"), global::Base.Board.BoardLocation.Create(3, 4));
            }

            if (includeRope)
            {
                AddCard(context, new CardDataID("rope"), global::Base.Board.BoardLocation.Create(3, 0));
            }
        }
    }
    
    public class MezzanineDataApothecary : MezzanineData
    {
        public MezzanineDataApothecary() : base("apothecary")
        {
        }

        public override void Build(DungeonRunState drs, GameContext context, CardDataID exitCID)
        {
            // The shelf at (2, 4) sits beside the apothecary at (2, 3), with pillars at (1, 4) and
            // (3, 4) on either side of the shelf.
            AddCard(context, new CardDataID("apothecary"), global::Base.Board.BoardLocation.Create(2, 3));
            AddCard(context, new CardDataID("potionShelf"), global::Base.Board.BoardLocation.Create(2, 4));
            AddCard(context, new CardDataID("pillar"), global::Base.Board.BoardLocation.Create(1, 4));
            AddCard(context, new CardDataID("pillar"), global::Base.Board.BoardLocation.Create(3, 4));
            AddCard(context, exitCID, global::Base.Board.BoardLocation.Create(0, 2));
        }
    }
    
    public class MezzanineDataPeddler : MezzanineData
    {
        public MezzanineDataPeddler() : base("peddler")
        {
        }

        public override void Build(DungeonRunState drs, GameContext context, CardDataID exitCID)
        {
            // Pillars at (1, 0) and (3, 0) flank the peddler's column, and the peddler sits at (2,
            // 1).
            AddCard(context, new CardDataID("peddler"), global::Base.Board.BoardLocation.Create(2, 1));
            AddCard(context, new CardDataID("pillar"), global::Base.Board.BoardLocation.Create(1, 0));
            AddCard(context, new CardDataID("pillar"), global::Base.Board.BoardLocation.Create(3, 0));
            AddCard(context, exitCID, global::Base.Board.BoardLocation.Create(0, 2));
        }
    }

    public class MezzanineDataNPCOnly : MezzanineData
    {
        /// <summary>
        /// The caller chooses the NPC card placed at (2, 2), so one class serves any NPC.
        /// </summary>
        private readonly CardDataID npcID;

        public MezzanineDataNPCOnly(CardDataID npcID) : base("npcOnly")
        {
            this.npcID = npcID;
        }


        public override void Build(DungeonRunState drs, GameContext context, CardDataID exitCID)
        {
            AddCard(context, npcID, global::Base.Board.BoardLocation.Create(2, 2));
            AddCard(context, exitCID, global::Base.Board.BoardLocation.Create(0, 2));
            // Pillars take all four corners: (0, 0), (0, 4), (4, 0) and (4, 4).
            AddCard(context, new CardDataID("pillar"), global::Base.Board.BoardLocation.Create(0, 0));
            AddCard(context, new CardDataID("pillar"), global::Base.Board.BoardLocation.Create(0, 4));
            AddCard(context, new CardDataID("pillar"), global::Base.Board.BoardLocation.Create(4, 0));
            AddCard(context, new CardDataID("pillar"), global::Base.Board.BoardLocation.Create(4, 4));
        }
    }
    public class MezzanineDataNPCOnlyUnavoidable : MezzanineData
    {
        private readonly CardDataID npcID;
        /// <summary>
        /// Optional hook, null by default, in which case the NPC is placed with no extra step.
        /// </summary>
        private readonly Action<IGameOrSimEntity> afterAddF;

        public MezzanineDataNPCOnlyUnavoidable(CardDataID npcID,
            Action<IGameOrSimEntity> afterNPCAddF = null) : base(
            "npcOnlyUnavoidable")
        {
            this.npcID = npcID;
            this.afterAddF = afterNPCAddF;
        }


        public override void Build(DungeonRunState drs, GameContext context, CardDataID exitCID)
        {
            // The NPC goes to (1, 2), next to the exit at (0, 2). Walls take the other four
            // locations whose first coordinate is 0, and pillars take (4, 0) and (4, 4).
            var npcCEntity = AddCard(context, npcID, global::Base.Board.BoardLocation.Create(1, 2));
            if (afterAddF != null)
            {
                // The hook runs on the new NPC entity before the exit, walls and pillars are
                // created.
                afterAddF(npcCEntity);
            }
           
            AddCard(context, exitCID, global::Base.Board.BoardLocation.Create(0, 2));
            AddCard(context, new CardDataID("wall"), global::Base.Board.BoardLocation.Create(0, 0));
            AddCard(context, new CardDataID("wall"), global::Base.Board.BoardLocation.Create(0, 1));
            AddCard(context, new CardDataID("wall"), global::Base.Board.BoardLocation.Create(0, 3));
            AddCard(context, new CardDataID("wall"), global::Base.Board.BoardLocation.Create(0, 4));
            AddCard(context, new CardDataID("pillar"), global::Base.Board.BoardLocation.Create(4, 0));
            AddCard(context, new CardDataID("pillar"), global::Base.Board.BoardLocation.Create(4, 4));
        }
    }

    public class MezzanineDataClimbingRope : MezzanineData
    {
        public MezzanineDataClimbingRope() : base("climbingRope")
        {
        }

        public override void Build(DungeonRunState drs, GameContext context, CardDataID exitCID)
        {
            // Uses the same four corner pillars as the NPC-only layout, with the climbingRope card
            // at (2, 2).
            AddCard(context, new CardDataID("climbingRope"), global::Base.Board.BoardLocation.Create(2, 2));
            AddCard(context, new CardDataID("pillar"), global::Base.Board.BoardLocation.Create(0, 0));
            AddCard(context, new CardDataID("pillar"), global::Base.Board.BoardLocation.Create(0, 4));
            AddCard(context, new CardDataID("pillar"), global::Base.Board.BoardLocation.Create(4, 0));
            AddCard(context, new CardDataID("pillar"), global::Base.Board.BoardLocation.Create(4, 4));
            AddCard(context, exitCID, global::Base.Board.BoardLocation.Create(0, 2));
        }
    }

    public class MezzanineDataSkippingFirstFloor : MezzanineData
    {
        public MezzanineDataSkippingFirstFloor() : base("firstFloorSkip")
        {
        }

        public override void Build(DungeonRunState drs, GameContext context, CardDataID exitCID)
        {
            // No NPC here: two unidentifiedLoot cards, emerald20 and cellKey surround a pillar at
            // (2, 2). Walls fill every location with first coordinate 0 except the exit's.
            AddCard(context, new CardDataID("emerald20"), global::Base.Board.BoardLocation.Create(3, 1));
            AddCard(context, new CardDataID("cellKey"), global::Base.Board.BoardLocation.Create(3, 3));
            AddCard(context, new CardDataID("unidentifiedLoot"), global::Base.Board.BoardLocation.Create(1, 1));
            AddCard(context, new CardDataID("unidentifiedLoot"), global::Base.Board.BoardLocation.Create(1, 3));
            AddCard(context, new CardDataID("pillar"), global::Base.Board.BoardLocation.Create(2, 2));
            AddCard(context, new CardDataID("wall"), global::Base.Board.BoardLocation.Create(0, 0));
            AddCard(context, new CardDataID("wall"), global::Base.Board.BoardLocation.Create(0, 1));
            AddCard(context, new CardDataID("wall"), global::Base.Board.BoardLocation.Create(0, 3));
            AddCard(context, new CardDataID("wall"), global::Base.Board.BoardLocation.Create(0, 4));
            AddCard(context, exitCID, global::Base.Board.BoardLocation.Create(0, 2));
        }
    }

    public class MezzanineDataRegularBinary : MezzanineData
    {
        public MezzanineDataRegularBinary() : base("binary")
        {
        }

        public override void Build(DungeonRunState drs, GameContext context, CardDataID exitCID)
        {
            // Walls at (1, 2) and (3, 2) flank the middle card at (2, 2). Walls at (3, 0) and (3,
            // 4) leave (3, 1) and (3, 3) for the two eitherDoor cards.
            AddCard(context, new CardDataID("wall"), global::Base.Board.BoardLocation.Create(1, 2));
            var m3CID = new CardDataID("spikes");
            // The middle card depends on run health: narrowTunnel at 6 or less, otherwise spikes.
            // E.g. Health 6 gives narrowTunnel, and 7 gives spikes.
            if (drs.Health <= 6)
            {
                m3CID = new CardDataID("narrowTunnel");
            }

            AddCard(context, m3CID, global::Base.Board.BoardLocation.Create(2, 2));
            AddCard(context, new CardDataID("wall"), global::Base.Board.BoardLocation.Create(3, 2));
            AddCard(context, new CardDataID("wall"), global::Base.Board.BoardLocation.Create(3, 0));
            AddCard(context, new CardDataID("wall"), global::Base.Board.BoardLocation.Create(3, 4));

            // The other occupied locations are the pyromaniac at (1, 1), the cardsmith at (1, 3),
            // emerald20 at (2, 4) and cellKey at (2, 0).
            AddCard(context, new CardDataID("pyromaniac"), global::Base.Board.BoardLocation.Create(1, 1));
            AddCard(context, new CardDataID("cardsmith"), global::Base.Board.BoardLocation.Create(1, 3));

            AddCard(context, new CardDataID("emerald20"), global::Base.Board.BoardLocation.Create(2, 4));
            AddCard(context, new CardDataID("cellKey"), global::Base.Board.BoardLocation.Create(2, 0));
            AddCard(context, new CardDataID("eitherDoor"), global::Base.Board.BoardLocation.Create(3, 1));
            AddCard(context, new CardDataID("eitherDoor"), global::Base.Board.BoardLocation.Create(3, 3));
            AddCard(context, exitCID, global::Base.Board.BoardLocation.Create(0, 2));
        }
    }
}
