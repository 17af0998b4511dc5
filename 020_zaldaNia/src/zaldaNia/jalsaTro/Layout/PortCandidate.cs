using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Util;
using zaldaNia.jalsaTro.Util;

namespace zaldaNia.jalsaTro.Layout
{
    /// <summary>
    /// Describes a port candidate within a node rectangle.
    /// A port candidate has a relative offset to the center of a node and a direction mask
    /// that indicates the directions that are applicable.
    /// </summary>
    public class PortCandidate
    {
        /// <summary>
        /// Shared instances are indexed by the low 8 bits of the direction mask. CACHE_NOT_FIXED
        /// holds the free candidates with cost 0, and CACHE_FIXED holds the free candidates with
        /// cost 1, despite the name. Cached instances are returned to every caller, so they must
        /// not be mutated.
        /// </summary>
        private readonly static PortCandidate[] CACHE_NOT_FIXED = new PortCandidate[256];
        private readonly static PortCandidate[] CACHE_FIXED = new PortCandidate[256];

        /// <summary>
        /// The low four direction bits are permuted per orientation. Index is the original 4-bit
        /// mask and value the mask after rotation. For example, with down-up, mask 1 becomes 2 and
        /// 2 becomes 1, while bits 4 and 8 stay in place.
        /// </summary>
        private readonly static sbyte[] sSwitchToDownUpOrientation = new sbyte[] { 0, 2, 1, 3, 4, 6, 5, 7, 8, 10, 9, 11, 12, 14, 13, 15 };
        private readonly static sbyte[] sSwitchToLeftRightOrientation = new sbyte[] { 0, 4, 8, 12, 2, 6, 10, 14, 1, 5, 9, 13, 3, 7, 11, 15 };
        private readonly static sbyte[] sSwitchToRightLeftOrientation = new sbyte[] { 0, 8, 4, 12, 1, 9, 5, 13, 2, 10, 6, 14, 3, 11, 7, 15 };
		
        /// <summary> Key used for a data provider that is used to specify a list of port candidates for an edge.</summary>
        public static readonly object SourcePcListDpKey = "y.layout.PortCandidate.SOURCE_PCLIST_DPKEY";
        /// <summary> Key used for a data provider that is used to specify a list of port candidates for an edge.</summary>
        public static readonly object TargetPcListDpKey = "y.layout.PortCandidate.TARGET_PCLIST_DPKEY";

        private double mXOffset;
        private double mYOffset;
        private bool mFixed;
        private int mDirection;
        private double mCost;
		
        /// <summary>
        /// Creates a new PortCandidate that places a port candidate at
        /// relative offset (<code>xOffset</code>, <code>yOffset</code>) to the node center with the specified directions.
        /// </summary>
        /// <param name="xOffset">the relative offset of this port candidate's position to the node center in x-dimension.</param>
        /// <param name="yOffset">the relative offset of this port candidate's position to the node center in y-dimension.</param>
        /// <param name="fixed">if true this port candidate is a fixed port and the offsets specify a fixed position.</param>
        /// <param name="directionMask">a bitmask of the directions that are applicable for a port candidate.</param>
        /// <param name="cost">the costs for using this port candidate.<see cref="zaldaNia.jalsaTro.Layout.PortCandidate.Cost"/></param>
        protected PortCandidate(double xOffset, double yOffset, bool @fixed, PortDirections directionMask,
                                 double cost)
        {
            this.mXOffset = xOffset;
            this.mYOffset = yOffset;
            this.mFixed = @fixed;
            // Only the low 8 bits of the mask are kept. This matches the cache size of 256.
            this.mDirection = (int)directionMask & 255;
            this.mCost = cost;
        }

        /// <summary>
        /// Creates a new fixed PortCandidate that places a port candidate at
        /// relative offset (<code>xOffset</code>, <code>yOffset</code>) to the node center with the specified directions.
        /// The cost to use this port candidate is set to <code>0</code>.<see cref="zaldaNia.jalsaTro.Layout.PortCandidate.Cost"/>
        /// </summary>
        /// <param name="xOffset">the relative offset of this port candidate's position to the node center in x-dimension.</param>
        /// <param name="yOffset">the relative offset of this port candidate's position to the node center in y-dimension.</param>
        /// <param name="directionMask">a bitmask of the directions that are applicable for a port candidate.</param>
        protected PortCandidate(double xOffset, double yOffset, PortDirections directionMask)
            : this(xOffset, yOffset, true, directionMask, 0)
        {
        }
        
        /// <summary>
        /// This creates a free candidate at offset (0,0) with cost 0.
        /// </summary>
        protected PortCandidate(PortDirections directionMask)
            : this(0, 0, false, directionMask, 0)
        {
        }

        protected PortCandidate(PortDirections directionMask, double cost)
            : this(0, 0, false, directionMask, cost)
        {
        }

        /// <summary>
        /// This is true if any bit of the given mask is set on this candidate, not all of them.
        /// </summary>
        public virtual bool HasDirection(PortDirections directionMask)
        {
            return (((mDirection & 255) & ((int)directionMask & 255)) != 0);
        }

        /// <summary>
        /// Gets the mask of directions that this port candidate is applicable for.
        /// </summary>
        public virtual PortDirections Direction
        {
            get { return (PortDirections)mDirection; }
        }

        /// <summary>
        /// Returns true if this port candidate is a fixed port.
        /// </summary>
        public virtual bool Fixed { get { return mFixed; } }

        /// <summary>
        /// Gets the relative offset to the center of a node in x-dimension.
        /// </summary>
        public virtual double XOffset { get { return mXOffset; } }

        /// <summary>
        /// Gets the relative offset to the center of a node in y-dimension.
        /// </summary>
        public virtual double YOffset { get { return mYOffset; } }

        public static PortCandidate Create(PortDirections directionMask)
        {
            return Create(directionMask, 0);
        }

        /// <summary>
        /// Costs 0 and 1 return shared cached instances. Any other cost yields a new instance each
        /// call. A mask above 255 is cut to its low 8 bits for the cache index.
        /// </summary>
        public static PortCandidate Create(PortDirections directionMask, double cost)
        {
            int dirMask = (int)directionMask & 255;
            if (cost == 0.0)
            {
                PortCandidate pc = CACHE_NOT_FIXED[dirMask];
                if (pc == null)
                {
                    pc = new PortCandidate(directionMask);
                    CACHE_NOT_FIXED[dirMask] = pc;
                }
                return pc;
            }
            if (cost == 1.0)
            {
                PortCandidate pc = CACHE_FIXED[dirMask];
                if (pc != null)
                {
                    return pc;
                }
                pc = new PortCandidate(directionMask);
                // The cost is set after construction because the cost-taking constructor is only
                // used for uncached candidates.
                pc.mCost = 1.0;
                CACHE_FIXED[dirMask] = pc;
                return pc;
            }

            return new PortCandidate(directionMask, cost);
        }

        /// <summary>
        /// Creates a new fixed port candidate at the given offsets.
        /// </summary>
        /// <param name="xOffset">the relative offset to the node center in x-dimension.</param>
        /// <param name="yOffset">the relative offset to the node center in y-dimension.</param>
        /// <param name="directionMask">specifies the directions accepted at this new port candidate.</param>
        /// <returns>the new port candidate.</returns>
        public static PortCandidate Create(double xOffset, double yOffset, PortDirections directionMask)
        {
            return Create(xOffset, yOffset, directionMask, 0);
        }

        /// <summary>
        /// Creates a new fixed port candidate at the given offsets with a connection cost.
        /// </summary>
        /// <param name="xOffset">the relative offset to the node center in x-dimension.</param>
        /// <param name="yOffset">the relative offset to the node center in y-dimension.</param>
        /// <param name="directionMask">specifies the directions accepted at this new port candidate.</param>
        /// <param name="cost">optional costs.</param>
        /// <returns>the new port candidate.</returns>
        public static PortCandidate Create(double xOffset, double yOffset, PortDirections directionMask,
                                             double cost)
        {
            return new PortCandidate(xOffset, yOffset, true, directionMask, cost);
        }

        /// <summary>
        /// Converts a {@link y.layout.PortConstraint} into a corresponding PortCandidate
        /// instance.
        /// </summary>
        /// <param name="fromPortConstraint">the port constraint.</param>
        /// <returns>a PortCandidate instance.</returns>
        public static PortCandidate Create(PortConstraint fromPortConstraint)
        {
            // An "any side" constraint maps to a free candidate allowing all four absolute sides.
            // Otherwise the side value is cast directly to a direction mask, so the two enums must
            // share bit values for those sides.
            if (fromPortConstraint.AtAnySide)
            {
                return Create(PortDirections.North | PortDirections.East | PortDirections.West | PortDirections.South);
            }

            return Create((PortDirections)fromPortConstraint.Side);
        }

        /// <summary>
        /// Fixed candidates are offset by 4096 so they hash apart from free candidates with the
        /// same direction, cost and offsets. This stays consistent with Equals, which compares the
        /// same fields.
        /// </summary>
        public override int GetHashCode()
        {
            int result = Fixed ? 4096 : 0;
            result += mDirection;
            result += MathUtils.ToDeterministicHashCode(mCost) + MathUtils.ToDeterministicHashCode(mXOffset) + MathUtils.ToDeterministicHashCode(mYOffset);
            return result;
        }

        /// <summary>
        /// Converts to a new instance of {@link y.layout.PortConstraint}
        /// that is strong if this candidate is fixed.
        /// </summary>
        /// <returns>a new {@link PortConstraint} instance.</returns>
        public virtual PortConstraint ToPortConstraint()
        {
            SideDirection side;
            // Only a mask with exactly one single direction bit maps to a side. Any combination of
            // bits gives SideDirection.Any, and the flow directions map to absolute sides as in a
            // top-to-bottom layout.
            switch (mDirection)
            {
                case (int)PortDirections.North:
                case (int)PortDirections.South:
                case (int)PortDirections.East:
                case (int)PortDirections.West:
                    side = (SideDirection)mDirection;
                    break;
                case (int)PortDirections.WithTheFlow:
                    side = SideDirection.South;
                    break;
                case (int)PortDirections.AgainstTheFlow:
                    side = SideDirection.North;
                    break;
                case (int)PortDirections.LeftInFlow:
                    side = SideDirection.East;
                    break;
                case (int)PortDirections.RightInFlow:
                    side = SideDirection.West;
                    break;
                default:
                    side = SideDirection.Any; // no constraint
                    break;
            }
            return PortConstraint.Create(side, Fixed);
        }

        /// <summary>
        /// Converts to a new instance of {@link y.layout.PortConstraint} for the given layout orientation
        /// that is strong if this candidate is fixed.
        /// </summary>
        /// <param name="layoutOrientation">the layout orientation</param>
        /// <returns>a new {@link PortConstraint} instance.</returns>
        public virtual PortConstraint ToPortConstraint(LayoutOrientation layoutOrientation)
        {
            SideDirection side;
            // The mask is rotated into the given orientation first, so flow-relative directions
            // are resolved the same way as in the overload without orientation.
            int direction = (int)GetOrientedDirection(layoutOrientation);
            switch (direction)
            {
                case (int)PortDirections.North:
                case (int)PortDirections.South:
                case (int)PortDirections.East:
                case (int)PortDirections.West:
                    side = (SideDirection)direction;
                    break;
                case (int)PortDirections.WithTheFlow:
                    side = SideDirection.South;
                    break;
                case (int)PortDirections.AgainstTheFlow:
                    side = SideDirection.North;
                    break;
                case (int)PortDirections.LeftInFlow:
                    side = SideDirection.East;
                    break;
                case (int)PortDirections.RightInFlow:
                    side = SideDirection.West;
                    break;
                default:
                    side = SideDirection.Any; // no constraint
                    break;
            }
            return PortConstraint.Create(side, Fixed);
        }
        
        public override bool Equals(object other)
        {
            if (this == other)
            {
                return true;
            }
            if (!(other is PortCandidate))
                return false;

			// The exact runtime types must match, so a subclass instance never equals a base
			// instance with the same fields.
			if (other.GetType() != GetType())
                return false;

			PortCandidate o = (PortCandidate)other;
            if (o.mFixed != this.mFixed)
                return false;
            if (o.mXOffset != this.mXOffset)
                return false;
            if (o.mCost != this.mCost)
                return false;
            if (o.mYOffset != this.mYOffset)
                return false;
            if (o.mDirection != this.mDirection)
                return false;

            return true;
        }

        /// <summary>
        /// Gets the costs for connecting an edge to this port candidate.
        /// </summary>
        public virtual double Cost { get { return mCost; } }

        /// <summary>
        /// Only the low four bits are remapped through the table. Higher bits such as the
        /// flow-relative directions are passed through unchanged. Orientations not listed return
        /// the mask as is.
        /// </summary>
        public virtual PortDirections GetOrientedDirection(LayoutOrientation layoutOrientation)
        {
            sbyte[] orientationTable;
            switch (layoutOrientation)
            {
                default:
                    return Direction;
                case LayoutOrientation.BottomToTop:
                    {
                        orientationTable = sSwitchToDownUpOrientation;
                        break;
                    }
                case LayoutOrientation.RightToLeft:
                    {
                        orientationTable = sSwitchToRightLeftOrientation;
                        break;
                    }

                case LayoutOrientation.LeftToRight:
                    {
                        orientationTable = sSwitchToLeftRightOrientation;
                        break;
                    }
            }
            int flags = (int)Direction;
            int direction = flags & 15;
            flags &= ~15;
            return (PortDirections)(flags | orientationTable[direction]);
        }

        /// <summary>
        /// The sign for the non-mirrored case depends on the orientation. For bottom-to-top and
        /// left-to-right, setting the mirror flag cancels a negation instead of adding one.
        /// </summary>
        public virtual double GetMirroredX(LayoutOrientation layoutOrientation, FlowDirection mirrorMask)
        {
            switch (layoutOrientation)
            {
                default:
                    {
                        if ((mirrorMask & FlowDirection.TopToBottom) != 0)
                        {
                            return -XOffset;
                        }
                        else
                        {
                            return XOffset;
                        }
                    }
                case LayoutOrientation.BottomToTop:
                    {
                        if ((mirrorMask & FlowDirection.BottomToTop) != 0)
                        {
                            return XOffset;
                        }
                        else
                        {
                            return -XOffset;
                        }
                    }
                case LayoutOrientation.RightToLeft:
                    {
                        if ((mirrorMask & FlowDirection.RightToLeft) != 0)
                        {
                            return -YOffset;
                        }
                        else
                        {
                            return YOffset;
                        }
                    }

                case LayoutOrientation.LeftToRight:
                    {
                        if ((mirrorMask & FlowDirection.LeftToRight) != 0)
                        {
                            return YOffset;
                        }
                        else
                        {
                            return -YOffset;
                        }
                    }

            }
        }

        /// <summary>
        /// This returns the same values as GetOrientedY. Mirroring does not affect the y value.
        /// </summary>
        public virtual double GetMirroredY(LayoutOrientation layoutOrientation, FlowDirection mirrorMask)
        {
            switch (layoutOrientation)
            {
                default:
                    {
                        return YOffset;
                    }
                case LayoutOrientation.BottomToTop:
                    {
                        return -YOffset;
                    }
                case LayoutOrientation.RightToLeft:
                    {
                        return -XOffset;
                    }

                case LayoutOrientation.LeftToRight:
                    {
                        return XOffset;
                    }

            }
        }

        public virtual double GetOrientedY(LayoutOrientation layoutOrientation)
        {
            switch (layoutOrientation)
            {
                default:
                    {
                        return YOffset;
                    }
                case LayoutOrientation.BottomToTop:
                    {
                        return -YOffset;
                    }
                case LayoutOrientation.RightToLeft:
                    {
                        return -XOffset;
                    }

                case LayoutOrientation.LeftToRight:
                    {
                        return XOffset;
                    }

            }
        }

        public virtual double GetOrientedX(LayoutOrientation layoutOrientation)
        {
            switch (layoutOrientation)
            {
                default:
                    {
                        return XOffset;
                    }
                case LayoutOrientation.BottomToTop:
                    {
                        return XOffset;
                    }
                case LayoutOrientation.RightToLeft:
                    {
                        return YOffset;
                    }

                case LayoutOrientation.LeftToRight:
                    {
                        return -YOffset;
                    }

            }
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder(50);
            sb.Append("PortCandidate(");
            sb.Append("(" + mXOffset + ":" + mYOffset + ")");
            if (Fixed)
            {
                sb.Append("[fixed]");
            }
            else
            {
                sb.Append("[free]");
            }
            if (HasDirection(PortDirections.North))
            {
                sb.Append(" NORTH");
            }
            if (HasDirection(PortDirections.East))
            {
                sb.Append(" EAST");
            }
            if (HasDirection(PortDirections.South))
            {
                sb.Append(" SOUTH");
            }
            if (HasDirection(PortDirections.West))
            {
                sb.Append(" WEST");
            }
            if (HasDirection(PortDirections.AgainstTheFlow))
            {
                sb.Append(" AGAINST_THE_FLOW");
            }
            if (HasDirection(PortDirections.WithTheFlow))
            {
                sb.Append(" WITH_THE_FLOW");
            }
            if (HasDirection(PortDirections.LeftInFlow))
            {
                sb.Append(" LEFT_IN_FLOW");
            }
            if (HasDirection(PortDirections.RightInFlow))
            {
                sb.Append(" RIGHT_IN_FLOW");
            }
            sb.Append(", cost=");
            sb.Append(mCost);
            sb.Append(")");
            return sb.ToString();
        }
    }

    /// <summary>
    /// A set of PortCandidate instances with known multiplicities.
    /// The multiplicity of a port candidate indicates the count of edges that could be connected to that port.
    /// </summary>
    /// <seealso cref="zaldaNia.jalsaTro.Layout.PortCandidate"/>
    /// <seealso cref="zaldaNia.jalsaTro.Layout.PortConstraint"/>
	public class PortCandidateSet
    {
        /// <summary>
        /// Key used for a data provider that is used to specify node specific port candidates for the edges adjacent to a node.
        /// </summary>
        public static readonly object NodeDpKey = "y.layout.PortCandidateSet.DP_KEY";

        /// <summary>
        /// Holds PortCandidateEntry objects in insertion order. Entries are never merged, so adding
        /// an equal candidate twice gives two entries.
        /// </summary>
        private IList mEntries;
        // total number of connections
        private long mConnections;

        /// <summary> Type returned by the iterator.</summary>
        public interface IPortCandidateEntry
        {
            PortCandidate PortCandidate { get; }
            int Connections { get; }
        }

        /// <summary>
        /// Used to traverse a PortCandidateSet.
        /// Does not modify the set.
        /// </summary>
        public interface IPortCandidateIterator
        {
            IPortCandidateEntry NextCandidate(Edge edge, bool source, double xOffset, double yOffset, int directionMask);
            IPortCandidateEntry NextCandidate(Edge edge, bool source, int directionMask);
            IPortCandidateEntry NextCandidate();
        }

        /// <summary>
        /// Creates an empty PortCandidateSet.
        /// </summary>
        public PortCandidateSet()
        {
            mEntries = new ObjectList();
        }

        /// <summary>
        /// Adds a port candidate to this PortCandidateSet with connection count 1.
        /// </summary>
        public virtual void Add(PortCandidate p)
        {
            Add(p, 1);
        }

        /// <summary>
        /// Adds a port candidate to this PortCandidateSet with a given
        /// number of connections. Non-positive counts are ignored.
        /// </summary>
        public virtual void Add(PortCandidate p, int connections)
        {
            // A zero or negative count would leave an entry that can never be handed out, so it is
            // dropped before it touches the total.
            if (connections <= 0)
            {
                return;
            }
            // The total is kept in a long so that many large counts can be summed without
            // overflow. ConnectionCount clamps it to int.MaxValue.
            mConnections += connections;
            mEntries.Add(new PortCandidateEntry(p, connections));
        }

        /// <summary>
        /// Gets the total number of connections allowed for this PortCandidateSet.
        /// </summary>
        public virtual int ConnectionCount {
			get
			{
				if (mConnections > int.MaxValue)
				{
					return int.MaxValue;
				}
				return (int)mConnections;
			}
		}

        /// <summary>
        /// Removes the entry from the candidate list.
        /// </summary>
        /// <param name="entry"> entry to be removed.</param>
        public virtual void Remove(IPortCandidateEntry entry)
        {
            int index = mEntries.IndexOf(entry);
            if (index < 0)
            {
                return;
            }
            mConnections -= entry.Connections;
            mEntries.Remove(index);
        }

        /// <summary>
        /// Gets an iterator over the entries of this PortCandidateSet in the order they were added.
        /// </summary>
        public virtual IIterator Entries {
            get
            {
                return mEntries.GetIterator();
            }
        }

        /// <summary>
        /// Creates an iterator that hands out the candidates of this
        /// PortCandidateSet.
        /// </summary>
        public virtual IPortCandidateIterator CreateIterator()
        {
            // Each iterator works on copies of the entries, so handing out candidates never
            // changes this set's counts.
            return new PortCandidateIterator(this, mEntries);
        }

        /// <summary>
        /// Returns the cost of using the entry's port candidate for the given edge end.
        /// The default implementation returns the candidate's cost.
        /// </summary>
        protected internal virtual double GetPortCost(IPortCandidateEntry entry, Edge edge, bool source, double xOffset, double yOffset)
        {
            // Both branches return the plain cost. Subclasses may override this to make the cost
            // depend on the edge end and offsets.
            if (entry.PortCandidate.Fixed)
            {
                return entry.PortCandidate.Cost;
            }
            else
            {
                return entry.PortCandidate.Cost;
            }
        }

        /// <summary>
        /// Returns the negated cost of using the entry's port candidate for the given edge end.
        /// </summary>
        /// <returns>the negated cost, the largest value is preferred.</returns>
        protected internal virtual double GetNegatedCost(IPortCandidateEntry entry, Edge edge, bool source)
        {
            return -entry.PortCandidate.Cost;
        }

        internal sealed class PortCandidateIterator : IPortCandidateIterator
        {
            internal DoublyLinkedList sortedEntries;
            private readonly PortCandidateSet parent;
			
			internal PortCandidateIterator(PortCandidateSet owner, ICollection entries)
			{
				parent = owner;
				this.sortedEntries = new DoublyLinkedList();
				IIterator it = entries.GetIterator();
				while (it.HasNext)
				{
					PortCandidateEntry v = (PortCandidateEntry)it.Next();
					// The copy starts from the entry's remaining count, which in the set equals
					// its total.
					this.sortedEntries.Add(new PortCandidateEntry(v));
				}
				// The comparer sorts by ascending cost, so the cheapest entry comes first.
				this.sortedEntries.Sort(PortCandidateSet.costComparer);
			}

			public IPortCandidateEntry NextCandidate()
			{
				if (this.sortedEntries.Empty) 
					throw new InvalidOperationException("No candidates left");
				// Takes the first entry, which after the ascending sort is the cheapest
				// one. Each call uses up one connection, and an entry is unlinked once its count
				// reaches zero.
				PortCandidateEntry v = (PortCandidateEntry)this.sortedEntries.First;
				v.remainingConnections--;
				if (v.remainingConnections <= 0)
				{
					this.sortedEntries.RemoveCell(this.sortedEntries.FirstCell);
				}
				return v;
			}

			public IPortCandidateEntry NextCandidate(Edge edge, bool source, int directionMask)
			{
				if (this.sortedEntries.Empty) 
					throw new InvalidOperationException("No candidates left");
				LinkedNode result = null;
				// The loop starts at the first cell and follows Previous, which links the cells
				// tail-ward, so it visits every cell. On ties, the earlier cell is kept because the
				// test is strictly greater.
				double minCost = double.MinValue;
				LinkedNode cell = this.sortedEntries.FirstCell;
				while (cell != null)
				{
					PortCandidateEntry v = (PortCandidateEntry)cell.Info;
					if (v.candidate.HasDirection((PortDirections)directionMask))
					{
						double currCost = this.parent.GetNegatedCost(v, edge, source);
						if (currCost > minCost)
						{
							minCost = currCost;
							result = cell;
						}
					}
					cell = cell.Previous();
				}
				if (result == null)
				{
					throw new InvalidOperationException("No candidates left");
				}
				PortCandidateEntry chosen = (PortCandidateEntry)result.Info;
				chosen.remainingConnections--;
				if (chosen.remainingConnections <= 0)
				{
					this.sortedEntries.RemoveCell(result);
				}
				return chosen;
			}

			/// <summary>
			/// This picks the matching entry with the lowest port cost. A cost of zero or below, or
			/// NaN, is taken at once as the best possible result.
			/// </summary>
			public IPortCandidateEntry NextCandidate(Edge edge, bool source, double xOffset, double yOffset, int directionMask)
			{
				if (this.sortedEntries.Empty) 
					throw new InvalidOperationException("No candidates left");
				LinkedNode result = null;
				// The search uses the same walk from the first cell via Previous as the overload
				// that uses negated cost.
				double minCost = double.MaxValue;
				LinkedNode cell = this.sortedEntries.FirstCell;
				while (cell != null)
				{
					PortCandidateEntry v = (PortCandidateEntry)cell.Info;
					if (v.candidate.HasDirection((PortDirections)directionMask))
					{
						double currCost = this.parent.GetPortCost(v, edge, source, xOffset, yOffset);
						// The negated test also catches NaN, so a NaN cost is accepted at once
						// rather than never winning the comparison.
						if (!(currCost > 0.0))
						{
							// best possible result:
							result = cell;
							break;
						}
						if (currCost < minCost)
						{
							minCost = currCost;
							result = cell;
						}
					}
					cell = cell.Previous();
				}
				if (result == null)
				{
					throw new InvalidOperationException("No candidates left");
				}
				PortCandidateEntry chosen = (PortCandidateEntry)result.Info;
				chosen.remainingConnections--;
				if (chosen.remainingConnections <= 0)
				{
					this.sortedEntries.RemoveCell(result);
				}
				return chosen;
			}

        }

        internal static readonly System.Collections.IComparer costComparer = new CostComparer();

        internal sealed class PortCandidateEntry : IPortCandidateEntry
        {
            internal PortCandidate candidate;
            internal int totalConnections;
            internal int remainingConnections;

            internal PortCandidateEntry(PortCandidate p, int connections)
            {
                this.candidate = p;
                this.remainingConnections = connections;
                this.totalConnections = connections;
            }

            /// <summary>
            /// The copy constructor sets both total and remaining to the source's remaining count.
            /// </summary>
            public PortCandidateEntry(PortCandidateEntry that) : this(that.candidate, that.remainingConnections)
            {
            }

            /// <summary>
            /// This returns the total count given at creation, not what is left. Connections
            /// exposes the same value through the interface.
            /// </summary>
            public int Connections2
            {
                get
                {
                    return totalConnections;
                }
            }

            int IPortCandidateEntry.Connections
            {
                get
                {
                    return Connections2;
                }
            }

            public PortCandidate PortCandidate
            {
                get
                {
                    return candidate;
                }
            }

            public override string ToString()
            {
                return "PortCandidateSet.Entry(candidate=" + candidate + ", connections=" + totalConnections + ")";
            }
        }

        internal sealed class CostComparer : System.Collections.IComparer
        {
            public int Compare(object o1, object o2)
            {
                PortCandidateEntry ThisVariable = (PortCandidateEntry)o1;
                PortCandidateEntry o = (PortCandidateEntry)o2;

                // Lower costs sort first. For example, costs 0, 2 and 1 are ordered 0, 1, 2.
                return SortHelper.Compare(ThisVariable.PortCandidate.Cost,
                    o.PortCandidate.Cost);
            }
        }
    }
}
