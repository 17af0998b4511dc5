/*
 * Adds routing costs for an edge that joins the same two nodes as an earlier recorded edge, in
 * either direction. QjNc looks up an edge's path and, when its final cell is unflagged and that
 * cell's checkpoint has no extent, records the node pair and the pair together with that
 * checkpoint cell. EjN2 marks a later edge whose pair is already in routedPairs, and only a marked
 * edge can get a nonzero result from cjNi or SjN0. Both sets keep their entries from edge to edge,
 * since nothing in this class clears them.
 */
using System;

using zaldaNia.Algorithms;
using zaldaNia.Layout.Router.Polyline;

namespace qAP9
{
    internal class ParallelEdgeCost : qAoN
    {
        /// <summary>
        /// Holds NodePair keys, and reversed pairs are equal, so one entry covers every parallel
        /// edge between the same two nodes.
        /// </summary>
        private oqwb routedPairs;
        /// <summary>
        /// Holds PairCellKey entries that tie a recorded pair to the zero-extent checkpoint cell
        /// its path ended in.
        /// </summary>
        private oqwb routedPairCells;
        private double penalty;
        /// <summary>
        /// This flag and currentPair are set by EjN2 and read by cjNi, SjN0 and IsUnrecordedCell,
        /// so their results belong to whichever edge EjN2 saw last.
        /// </summary>
        private bool pairAlreadyRouted;
        private ParallelEdgeCost.NodePair currentPair;

        protected internal override void EjN2(DlNB context)
        {
            base.EjN2(context);
            this.currentPair = new ParallelEdgeCost.NodePair(context.RYh1());
            this.pairAlreadyRouted = this.routedPairs.Contains((object)this.currentPair);
        }

        protected internal override void FjNU(DlNB context)
        {
            base.FjNU(context);
            PenaltySettings settings = context.NYh0().xj7x;
            // Scales the bend penalty by 2.5, so a bend penalty of 4 gives SjN0 a penalty of 10.
            this.penalty = settings.GetBendPenalty() * 2.5;
        }

        protected internal override void QjNc(DlNB context)
        {
            base.QjNc(context);
            Edge edge = context.RYh1();
            Path path = context.wYhY.oYly(edge);
            // Paths whose final cell is flagged are never recorded, so they leave no trace for
            // later parallel edges.
            if (!ParallelEdgeCost.IsLastCellUnflagged(path))
                return;
            vliw lastCell = ParallelEdgeCost.GetLastCell(path).PYA8().wYlE;
            // Only a checkpoint whose lj5o is at most 1E-06 gets recorded; a wider one returns
            // here.
            if (ParallelEdgeCost.HasExtent(lastCell))
                return;
            ParallelEdgeCost.NodePair pair = new ParallelEdgeCost.NodePair(edge);
            this.routedPairs.Add((object)pair);
            this.routedPairCells.Add((object)new ParallelEdgeCost.PairCellKey(pair, lastCell));
        }

        protected internal override double cjNi(JleK cell)
        {
            iACM routingState = HjNB.gYh9();
            // Gives the first-segment-length penalty only to a marked edge, and only when both
            // routing-state checks hold and the bjNm value between the cell's hj80() rectangle and
            // pYhk()'s is at most AjcI.Ojky(). Any failed condition gives 0.
            if (this.pairAlreadyRouted && routingState.ljkR() && routingState.FjkG() && cell.sYAs().HYAt.hj80().bjNm((vAxE)HjNB.pYhk().hj80()) <= HjNB.XjNv().AjcI.Ojky())
                return HjNB.NYh0().xj7x.GetMinimumFirstSegmentLengthPenalty();
            return 0.0;
        }

        private static vliw GetCheckpointCell(JleK cell)
        {
            QlMh checkpoint = cell.PYA8();
            if (checkpoint == null)
                return (vliw)null;
            return checkpoint.wYlE;
        }

        private static bool IsLastCellUnflagged(zaldaNia.Layout.Router.Polyline.Path path)
        {
            return !ParallelEdgeCost.GetLastCell(path).LYVG();
        }

        private static JleK GetLastCell(zaldaNia.Layout.Router.Polyline.Path path)
        {
            // Reads the element at bjxM() - 1, so the path must hold at least one cell.
            return (JleK)path.uYlJ().b(path.bjxM() - 1);
        }

        private static bool HasExtent(vliw cell)
        {
            // A null cell counts as having no extent, and lengths up to 1E-06 count as zero.
            if (cell != null)
                return cell.lj5o > 1E-06;
            return false;
        }

        protected internal override double SjN0(JleK cell)
        {
            // An unmarked edge, a flagged cell or a checkpoint with extent gives 0. Otherwise the
            // penalty applies when the checkpoint is null or is recorded for the current pair, and
            // only a non-null checkpoint not recorded for it gives 0.
            if (!this.pairAlreadyRouted)
                return 0.0;
            vliw checkpointCell = ParallelEdgeCost.GetCheckpointCell(cell);
            if (cell.LYVG() || ParallelEdgeCost.HasExtent(checkpointCell))
                return 0.0;
            if (!this.IsUnrecordedCell(checkpointCell))
                return this.penalty;
            return 0.0;
        }

        private bool IsUnrecordedCell(vliw cell)
        {
            // A null cell returns false here, which SjN0 turns into the full penalty.
            if (cell != null)
                return !this.routedPairCells.Contains((object)new ParallelEdgeCost.PairCellKey(this.currentPair, cell));
            return false;
        }

        public ParallelEdgeCost()
        {
            this.routedPairs = new oqwb();
            this.routedPairCells = new oqwb();
        }

        /// <summary>
        /// Key for routedPairCells: two keys are equal when both their pairs and their cells are
        /// equal.
        /// </summary>
        private class PairCellKey
        {
            private readonly ParallelEdgeCost.NodePair pair;
            private readonly vliw cell;

            internal PairCellKey(ParallelEdgeCost.NodePair pair, vliw cell)
            {
                this.pair = pair;
                this.cell = cell;
            }

            public override bool Equals(object obj)
            {
                if (this == obj)
                    return true;
                if (obj == null)
                    return false;
                if (this.GetType() != obj.GetType())
                    return false;
                ParallelEdgeCost.PairCellKey other = (ParallelEdgeCost.PairCellKey)obj;
                if (this.pair.Equals((object)other.pair))
                    return this.cell.Equals((object)other.cell);
                return false;
            }

            public override int GetHashCode()
            {
                // Combines the hashes as 31*a + b, and overflow wraps under C#'s default unchecked
                // arithmetic.
                return 31 * this.pair.GetHashCode() + this.cell.GetHashCode();
            }
        }

        /// <summary>
        /// Unordered node pair, so edges A to B and B to A build equal keys.
        /// </summary>
        private class NodePair
        {
            private readonly rAp6 first;
            private readonly rAp6 second;

            internal NodePair(Edge edge)
              : this(edge.Source, edge.Target)
            {
            }

            private NodePair(rAp6 source, rAp6 target)
            {
                // Orders the two nodes by mApJ(). With source 7 and target 3 the target comes
                // first, and on a tie the source stays first.
                bool sourceFirst = source.mApJ() <= target.mApJ();
                this.first = sourceFirst ? source : target;
                this.second = sourceFirst ? target : source;
            }

            public override bool Equals(object obj)
            {
                if (this == obj)
                    return true;
                if (obj == null)
                    return false;
                if (this.GetType() != obj.GetType())
                    return false;
                ParallelEdgeCost.NodePair other = (ParallelEdgeCost.NodePair)obj;
                if (this.first.Equals((object)other.first))
                    return this.second.Equals((object)other.second);
                return false;
            }

            public override int GetHashCode()
            {
                return 31 * this.first.GetHashCode() + this.second.GetHashCode();
            }
        }
    }
}
