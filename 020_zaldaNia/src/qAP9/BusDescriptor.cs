namespace qAP9
{
    /// <summary>
    /// Instances of this class correspond to busses for edges that are reported as a result of
    /// bus channel routing.
    /// The `ID` is an object that uniquely identifies a bus. Two bus descriptors (instances of 
    /// BusDescriptor) with the same ID are considered to represent the same bus.
    /// The two groups, source and target, are optional. Each pair of source and target group ID
    /// represents a tuple <em>(V<sub>S</sub>,V<sub>T</sub>)</em> in the bus hypergraph. Groups
    /// must exactly cover all edges incident to the required ports of a node.
    /// If the set of edges defined by a group appears more than once, then the IDs must be equal,
    /// otherwise behavior is undefined.
    /// </summary>
    public class BusDescriptor
    {
        private object id;
        private bool isFixed;
        private object sourceGroupId;
        private object targetGroupId;
        private Il6E routingPolicy;

        private static readonly object DefaultEdgeGroupId = "DEFAULT_EDGE_GROUP_ID";

        /// <summary>
        /// Create a new bus descriptor with the given ID. Not fixed and the default edge group ID.
        /// </summary>
        public BusDescriptor([CanBeNull] object busID)
          : this(busID, false, DefaultEdgeGroupId, DefaultEdgeGroupId)
        {
        }

        /// <summary>
        /// Create a new bus descriptor with the given ID and given source and target group ID.
        /// </summary>
        public BusDescriptor([CanBeNull] object busID, [CanBeNull] object sourceGroupID, [CanBeNull] object targetGroupID)
          : this(busID, false, sourceGroupID, targetGroupID)
        {
        }

        /// <summary>
        /// Create a new bus descriptor with the given ID and given fixed status.
        /// </summary>
        public BusDescriptor([CanBeNull] object busID, bool isFixed)
          : this(busID, isFixed, DefaultEdgeGroupId, DefaultEdgeGroupId)
        {
        }

        /// <summary>
        /// Create a new bus descriptor with the given ID, given source and target groups and 
        /// given fixed status.
        /// </summary>
        public BusDescriptor([CanBeNull] object busID, bool isFixed, [CanBeNull] object sourceGroupID, [CanBeNull] object targetGroupID)
          : this(busID, isFixed, sourceGroupID, targetGroupID, Il6E.Straight)
        {
        }

        /// <summary>
        /// Create a new bus descriptor with the given ID, given source and target groups and 
        /// given fixed status and routing policy.
        /// </summary>
        public BusDescriptor([CanBeNull] object busID, bool isFixed, [CanBeNull] object sourceGroupID, [CanBeNull] object targetGroupID, Il6E routingPolicy)
        {
            this.id = busID;
            this.isFixed = isFixed;
            this.SourceGroupId = sourceGroupID;
            this.TargetGroupId = targetGroupID;
            this.RoutingPolicy = routingPolicy;
        }

        /// <summary>
        /// Bus descriptors are equal iff their IDs are equal, their fixed status is
        /// equal and their edge groups are equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            if (obj == null || GetType() != obj.GetType())
            {
                return false;
            }
            BusDescriptor other = (BusDescriptor)obj;
            if (isFixed != other.isFixed)
            {
                return false;
            }
            if (!id.Equals(other.id))
            {
                return false;
            }
            if (!sourceGroupId.Equals(other.sourceGroupId))
            {
                return false;
            }
            return targetGroupId.Equals(other.targetGroupId);
        }

        /// <summary>
        /// Band routing descriptors hash code is the hash of their ID, fixed state and edge groups.
        /// </summary>
        public override int GetHashCode()
        {
            int a = id.GetHashCode();
            a = 31 * a + (isFixed ? 1 : 0);
            a = 31 * a + sourceGroupId.GetHashCode();
            a = 31 * a + targetGroupId.GetHashCode();
            return a;
        }

        /// <summary>
        /// The ID of this bus descriptor.
        /// Two bus descriptors with the same ID represent the same bus. The ID must be unique among
        /// all buses at a given node and must implement <code>Equals</code> and also 
        /// <code>GetHashCode</code>. 
        /// </summary>
        [CanBeNull]
        public virtual object Id
        {
            get
            {
                return id;
            }

            set
            {
                this.id = value;
            }
        }

        /// <summary>
        /// Determines how this bus should be routed: as a straight line, as an orthogonal
        /// straight-line or in any arbitrary way.
        /// </summary>
        public virtual Il6E RoutingPolicy
        {
            get
            {
                return routingPolicy;
            }

            set
            {
                if (value != Il6E.Straight && value != Il6E.Arbitrary)
                {
                    throw new System.ArgumentException("Unknown routing policy: " + value.ToString("D"));
                }
                this.routingPolicy = value;
            }
        }

        [CanBeNull]
        public virtual object SourceGroupId
        {
            get
            {
                return sourceGroupId;
            }

            set
            {
                if (value == null)
                {
                    this.sourceGroupId = DefaultEdgeGroupId;
                    return;
                }
                this.sourceGroupId = value;
            }
        }

        [CanBeNull]
        public virtual object TargetGroupId
        {
            get
            {
                return targetGroupId;
            }

            set
            {
                if (value == null)
                {
                    targetGroupId = DefaultEdgeGroupId;
                    return;
                }
                targetGroupId = value;
            }
        }

        /// <summary>
        /// Fixed buses are considered to be placed at fixed positions along a node end side
        /// along with their fixed ports.
        /// </summary>
        public virtual bool Fixed
        {
            get
            {
                return isFixed;
            }

            set
            {
                isFixed = value;
            }
        }

        /// <summary>
        /// String representation of the bus.
        /// </summary>
        public override string ToString()
        {
            return "[ID=" + id?.ToString() + " groupIDs=" + sourceGroupId?.ToString() + "," + targetGroupId?.ToString() + " fixed=" + isFixed.ToString() + "]";
        }
    }
}
