/*
 * Adjusts edge paths and describes routing segments. cle7 walks each node's edges and moves any
 * path end that lies outside that node's box onto the box border, then writes every path back.
 * blek applies a core layouter through Yji9 and then resets the paths of the edges picked by a
 * scope-dependent predicate, placing their ends from port constraints read out of graph data
 * providers. dleg holds settings, and JleK records search state for one cell: predecessor,
 * direction, interval and non-negative costs. Tl2q and its subclass sl2H describe one edge segment
 * by direction, location range and extension range, and sl2m groups segments of one orientation
 * into a channel whose ranges grow as segments or channels are added.
 */
using System;
using zaldaNia.Algorithms;

using System.Text;
using System.Linq;


namespace qAP9 
{  
    /// <summary>Moves the first and the last bend of each edge into the bounds of the
    /// respective end node if it lies outside of them.
    /// </summary>
    public class cle7 : nAvr
    {
        /// <summary>Creates a new instance without a core layouter.</summary>
        public cle7() : base(null){}
		
        /// <summary>
        /// Visits every node and checks, for each edge from the node's cursor, only the path end
        /// that touches this node: the first point when the node is the source, the last when it is
        /// the target, and both for a self-loop. The containment test is inclusive, so a point
        /// lying exactly on the border is left alone. The point list is written back with HjaB for
        /// every visited edge, whether or not a point moved.
        /// </summary>
        public override void ApplyLayout([NotNull] LqyC graph)
        {
            gqJh nodeCursor = graph.Vjbm();
            while (nodeCursor.vj5N())
            {
                rAp6 node = nodeCursor.qjnJ;
                
                Edge edge;
                eAYX sourceBounds;
                double sourceX;
                double sourceY;
                double sourceLeft;
                double sourceTop;
                eAYX targetBounds;
                double targetX;
                double targetY;
                double targetLeft;
                fqJR edgeCursor = node.QApv();
                while (edgeCursor.vj5N())
                {
                    edge = edgeCursor.SjnK;
                    qqOh points = graph.njav(edge);
                    if (edge.Source == node)
                    {
                        // Index 0 is the source end of the path. The cell is changed in place, and
                        // the HjaB call below stores the list again.
                        HhGx cell = points.CqOX(0);
                        fhpl location = (fhpl) cell.AhGX;
                        sourceBounds = graph.yj2l(node);
                        sourceX = location.X;
                        sourceY = location.Y;
                        sourceLeft = sourceBounds.X;
                        sourceTop = sourceBounds.Y;
                        // x is compared against Aj2A and y against Vj2V, so these act as width and
                        // height of the box that starts at (X, Y).
                        if (!(sourceY >= sourceTop && sourceY <= sourceTop + sourceBounds.Vj2V && sourceX >= sourceLeft && sourceX <= sourceLeft + sourceBounds.Aj2A))
                        {
                            MoveIntoBounds(sourceBounds, cell);
                        }
                    }	
                    if (edge.Target == node)
                    {
                        // Count - 1 picks the target end. For a path of a single point this is the
                        // same cell as index 0.
                        HhGx cell = points.CqOX(points.Count - 1);
                        fhpl location = (fhpl) cell.AhGX;
                        targetBounds = graph.yj2l(node);
                        targetX = location.X;
                        targetY = location.Y;
                        targetLeft = targetBounds.X;
                        double targetTop = targetBounds.Y;
                        if (!(targetY >= targetTop && targetY <= targetTop + targetBounds.Vj2V && targetX >= targetLeft && targetX <= targetLeft + targetBounds.Aj2A))
                        {
                            MoveIntoBounds(targetBounds, cell);
                        }
                    }
                    graph.HjaB(edge, points);
                    edgeCursor.fj57();
                }
                nodeCursor.fj57();
            }
        }
        
        /// <summary>Moves the point stored in the given cell onto the nearest location
        /// inside the given node bounds.</summary>
        private void  MoveIntoBounds(eAYX bounds, HhGx cell)
        {
            // Each axis is clamped on its own, and each check builds on the already updated
            // location, so a point beyond a corner ends on that corner. Example: a box at (0,0)
            // with Aj2A 10 and Vj2V 10 and the point (15,-5); the first check gives (15,0) and the
            // last gives (10,0).
            fhpl location = (fhpl) cell.AhGX;
            double left = bounds.X;
            double top = bounds.Y;
            double x = location.X;
            double y = location.Y;
            // x and y are read before any change. Each axis is still adjusted at most once,
            // because a point cannot be both above and below the box while Vj2V is not negative.
            if (y < top)
            {
                location = new fhpl(location.rhp3, top);
                cell.AhGX = location;
            }
            if (x < left)
            {
                location = new fhpl(left, location.LhpO);
                cell.AhGX = location;
            }
            if (y > top + bounds.Vj2V)
            {
                location = new fhpl(location.rhp3, top + bounds.Vj2V);
                cell.AhGX = location;
            }
            if (x > left + bounds.Aj2A)
            {
                location = new fhpl(left + bounds.Aj2A, location.LhpO);
                cell.AhGX = location;
            }
        }
    }
    
    
    
    
    
    
    /// <summary>A straight-line router that resets the paths of the selected edges and
    /// places their end points according to their port constraints.
    /// </summary>
    public class blek : nAvr
    {
        /// <summary>
        /// Stores the Router.Scope value as an sbyte. The Qjkg setter lets only 0, 1 and 4 through,
        /// and the field starts at 0, which CreateEdgeFilter treats as routing every edge.
        /// </summary>
        private sbyte scope;
        private object edgeSelectionKey;
        private object nodeSelectionKey;

        public blek([CanBeNull] jAYF core = null): base(core)
        {
            // Default selection keys. CreateEdgeFilter looks them up with graph.ijb7 when the
            // scope needs a selection.
            this.edgeSelectionKey = ElHJ.FlHt; this.nodeSelectionKey = ElHJ.hlHr;
        }

        /// <summary>Determines which edges are routed.</summary>
        public virtual
		
        zaldaNia.Layout.Router.Scope Qjkg
        {
            get
            {
                return (zaldaNia.Layout.Router.Scope)this.scope;
            }
			
            set
            {
                // Only 0, 1 and 4 are accepted. Case 0 falls through to the break of case 1, and
                // any other value except 4 throws. Example: a scope that casts to 2 raises
                // ArgumentException, and the stored scope stays unchanged.
                sbyte num = (sbyte) value;
                switch (num)
                {
		                    case 0:
			                    
		                    case 1:break;
						
		                    default: 
			                    if (num != 4)
			                    {
				                    throw new System.ArgumentException("Argument '" + ((sbyte) value).ToString() + "' not allowed.");
			                    }
			                    break;
					
                }
                this.scope = (sbyte) value;
            }
        }
		
        /// <summary>The key of the node selection. When only edges at selected nodes are routed,
        /// an edge is routed if its source or its target node is selected.
        /// Must not be null.
        /// </summary>
        [NotNull]
        public virtual
		
        object ujkW
        {
            get
            {
                return this.nodeSelectionKey;
            }

            set
            {
                // Rejecting null here ensures that ijb7 is always called with a real key when
                // scope 4 is in use.
                if (value == null)
                {
                    throw new System.ArgumentException("Node selection key of straight-line router must not be null!");
                }
                this.nodeSelectionKey = value;
            }
        }
		
        /// <summary>The key of the edge selection. When only selected edges are routed,
        /// this selection decides which edges are routed.
        /// Must not be null.
        /// </summary>
        [NotNull]
        public virtual
		
        object PjkK
        {
            get
            {
                return this.edgeSelectionKey;
            }

            set
            {
                // Same rule as ujkW, applied to the key used by scope 1.
                if (value == null)
                {
                    throw new System.ArgumentException("Edge selection key of straight-line router must not be null!");
                }
                this.edgeSelectionKey = value;
            }
		
        }
        
        /// <summary>
        /// Maps the side of a port constraint, read as an sbyte from BjIn(), to an offset of half
        /// the box size along one axis. Example: bounds with Aj2A 40 and Vj2V 20 give (0,-10) for
        /// 1, (0,10) for 2, (20,0) for 4 and (-20,0) for 8. Any other value, such as 3, yields
        /// fhpl.qhp1, the same point ApplyLayout uses for ends without a constraint.
        /// </summary>
        private static fhpl GetPortOffset(Jlly portConstraint, eAYX bounds)
        {
            double halfWidth = bounds.Aj2A * 0.5;
            double halfHeight = bounds.Vj2V * 0.5;
            sbyte status = (sbyte) portConstraint.BjIn();
            switch (status)
            {
					
                case 1: 

                    return new fhpl(0.0, - halfHeight);
					
                case 2: 

                    return new fhpl(0.0, halfHeight);
					
                case 4: 

                    return new fhpl(halfWidth, 0.0);
					
                case 8: 

                    return new fhpl(- halfWidth, 0.0);
					
                default: 

                    return fhpl.qhp1;
				
            }
        }
        
        /// <summary>
        /// Runs Yji9 on the graph first. Then, only when vAmy() is positive, it resets each edge
        /// the predicate accepts with VlAI.KlVH and sets both ends. For each end, a Jlly whose
        /// VjIt() is false sets the port from GetPortOffset and that end node's bounds. A Jlly
        /// whose VjIt() is true leaves that end unset here. A missing or non-Jlly value sets the
        /// end to fhpl.qhp1.
        /// </summary>
        public override void ApplyLayout([NotNull] LqyC graph)
        {
            Yji9(graph);
            
            if (graph.vAmy() > 0)
            {
                System.Predicate<Edge> rerouteCrossingEdgePredicate = this.CreateEdgeFilter(graph);
                // The predicate is null only when scope 1 or 4 finds no provider for its selection
                // key. The method then returns after Yji9 without touching any edge.
                if (rerouteCrossingEdgePredicate == null)
                {
                    return ;
                }

                fhpl point = fhpl.qhp1;

                // Either provider may be absent. Each lookup below then treats the value as null,
                // and the end falls back to fhpl.qhp1.
                IDataProvider jackStyleSelectedEdgesMap = graph.ijb7(Ulh1.Wlhm);
                IDataProvider jackStyleSelectedNodesMap = graph.ijb7(Ulh1.Rlhp);

                fqJR edgeCursor = graph.Cjbp();
                while (edgeCursor.vj5N())
                {
                    Edge edge = edgeCursor.SjnK;
                    if (rerouteCrossingEdgePredicate.Invoke(edge))
                    {
                        // The reset runs before either end is set, so the port offsets written
                        // below are not overwritten by it within this loop.
                        VlAI.KlVH(graph, edge, false);
                        object o_sourcePortCon = jackStyleSelectedEdgesMap != null ? jackStyleSelectedEdgesMap.Get(edge) : null;
                        if (o_sourcePortCon is Jlly)
                        {
                            if (!((Jlly) o_sourcePortCon).VjIt())
                            {
                                graph.sjai(edge, blek.GetPortOffset((Jlly) o_sourcePortCon, graph.yj2l(edge.Source)));
                            }
                        }
                        else
                        {
                            graph.sjai(edge, point);
                        }
                        // The target constraint is looked up by the edge itself in the second
                        // provider, just as the source lookup does in the first.
                        object o_targetPortCon = jackStyleSelectedNodesMap != null ? jackStyleSelectedNodesMap.Get(edge) : null;
                        if (o_targetPortCon is Jlly)
                        {
                            if (!((Jlly) o_targetPortCon).VjIt())
                            {
                                graph.PjaM(edge, blek.GetPortOffset((Jlly) o_targetPortCon, graph.yj2l(edge.Target)));
                            }
                        }
                        else
                        {
                            graph.PjaM(edge, point);
                        }
                    }
                    edgeCursor.fj57();
                }

            }
        }
        
        /// <summary>
        /// Builds the routing predicate from the scope. Scope 1 routes edges marked true in the
        /// PjkK map. Scope 4 routes an edge when its source or its target is true in the ujkW map.
        /// Scope 0 and every other value route all edges. The lambdas capture the provider, so each
        /// value is read when the predicate runs.
        /// </summary>
        private System.Predicate<Edge> CreateEdgeFilter(LqyC graph)
        {
            sbyte style = (sbyte) Qjkg;

            switch (style)
            {
					
                case 1: 
                    IDataProvider edgeSelectionMap = graph.ijb7(PjkK);
                    if (edgeSelectionMap != null)
                    {
                        return edge => edgeSelectionMap.GetBool(edge);
                    }
                    break;
					
                case 4: 
                    IDataProvider nodeSelectionMap = graph.ijb7(ujkW);
                    if (nodeSelectionMap != null)
                    {
                        return edge => nodeSelectionMap.GetBool(edge.Source) || nodeSelectionMap.GetBool(edge.Target);
                    }
                    break;
					
                case 0: 
                    return edge => true;
					
                case 2: 
                case 3: 
                default: 
                    return edge => true;
            }
            // Reached only from cases 1 and 4 when their provider is missing, which ApplyLayout
            // treats as a reason to route nothing.
            return null;
        }
    }
    
    
    
    

    /// <summary>Holds settings of a backbone layout, such as the minimum backbone segment length.</summary>
    public class dleg
    {
        /// <summary>
        /// A value callers may set freely, including null. The separate hYAg changes only through
        /// OYAo.
        /// </summary>
        [CanBeNull]
		
        public virtual mhpm  lYAc
        {
            get
            {
                return this.configuredValue;
            }
					
            set
            {
                this.configuredValue = value;
            }
            
        }

        /// <summary>
        /// Read-only to callers. Code in the same assembly replaces it through OYAo.
        /// </summary>
        [CanBeNull]
		
        public virtual mhpm  hYAg
        {
            get
            {
                return this.internalValue;
            }
            
        }
        
        internal virtual void  OYAo(mhpm  value)
        {
            this.internalValue = value;
        }
        
        [System.Runtime.CompilerServices.SpecialName]
        public virtual double BYHh()
        {
            return this.minimumSegmentLength;
        }

        /// <summary>
        /// Rejects values below 1.0 and keeps the old length. Example: 0.5 throws and 1.0 is
        /// stored. NaN passes, because comparing NaN with 1.0 is false.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public virtual void uYHR(double value)
        {
            if (value < 1.0)
            {
                throw new System.ArgumentException("Invalid minimum backbone segment length: " + value.ToString());
            }
            else
            {
                this.minimumSegmentLength = value;
            }
        }

        [System.Runtime.CompilerServices.SpecialName]
        public virtual bool eYAX()
        {
            return this.firstOption;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public virtual void dYAJ(bool value)
        {
            this.firstOption = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public virtual bool rYAC()
        {
            return this.secondOption;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public virtual void YYAr(bool value)
        {
            this.secondOption = value;
        }
        /// <summary>
        /// The default of 100 meets the same lower bound of 1.0 that uYHR enforces.
        /// </summary>
        private double minimumSegmentLength = 100.0;
        /// <summary>
        /// Both boolean settings start true until dYAJ or YYAr changes them.
        /// </summary>
        private bool firstOption = true;
        private bool secondOption = true;
        private mhpm  configuredValue;
        private mhpm  internalValue;
    }
        

        


                    
                    
        
    /// <summary>Stores an obstacle cell together with the direction, the interval and the
    /// costs of the edge segment that reaches it.
    /// </summary>
    public class JleK
    {
        /// <summary>Copy constructor.</summary>
        public JleK([NotNull] JleK other)
            : this(other.cell)
        {
            // Copies predecessor, interval, direction, the marked, visited and blocked flags, both
            // costs, info, Yle8 and NleI. The data, secondaryInterval, EleD, uleQ, hlez and nle4
            // fields are not copied and keep their defaults.
            this.predecessor = other.predecessor;
            this.interval = other.interval;
            this.direction = other.direction;
            this.marked = other.marked;
            this.costs = other.costs;
            this.additionalCosts = other.additionalCosts;
            this.Yle8 = other.Yle8;
            this.NleI = other.NleI;
            this.visited = other.visited;
            this.blocked = other.blocked;
            this.info = other.info;
        }
        
        public JleK([NotNull] wlMu cell)
        {
            // Apart from the cell, every field keeps its default: null references, false flags and
            // zero costs.
            this.cell = cell;
        }
        public override string  ToString()
        {
            // A null direction adds nothing after its label, and a null interval prints "-".
            // Otherwise the interval's wYlE is printed.
            return "cellRect: " + this.cell.fjyZ.ToString() + "\ndirection: " + (this.direction == null?null:this.direction.ToString()) + "\ninterval: " + (this.interval == null?"-":this.interval.wYlE.ToString()) + "\ncosts: " + this.costs + "\n";
        }

        public virtual wlMu HYAt
        {
            get
            {
                return this.cell;
            }
        }
        
        [System.Runtime.CompilerServices.SpecialName]
        public virtual JleK sYAs()
        {
            return this.predecessor;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public virtual void BYAa(JleK value)
        {
            this.predecessor = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public virtual QlMh PYA8()
        {
            return this.interval;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public virtual void EYAI(QlMh value)
        {
            this.interval = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public virtual hqSe VYAw()
        {
            return this.direction;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public virtual void aYAZ(hqSe value)
        {
            this.direction = value;
        }

        internal virtual bool NYAy()
        {
            return this.marked;
        }

        internal virtual void dYAS(bool value)
        {
            this.marked = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public virtual double lYAQ()
        {
            return this.costs;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public virtual void DYAz(double value)
        {
            // Rejects negative costs. Zero is allowed, and NaN passes because NaN < 0 is false.
            if (value < 0)
            {
                throw new System.ArgumentException("Costs must be non-negative: " + value.ToString());
            }
            else
            {
                this.costs = value;
            }
        }

        [System.Runtime.CompilerServices.SpecialName]
        public virtual double UYVA()
        {
            return this.additionalCosts;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public virtual void NYVV(double value)
        {
            // Same rule as DYAz, applied to the additional costs.
            if (value < 0)
            {
                throw new System.ArgumentException("Costs must be non-negative: " + value.ToString());
            }
            else
            {
                this.additionalCosts = value;
            }
        }

        internal virtual bool TYVq()
        {
            return this.visited;
        }

        internal virtual void kYVl(bool value)
        {
            this.visited = value;
        }

        internal virtual QlMh TYVh()
        {
            return this.secondaryInterval;
        }

        internal virtual void oYVR(QlMh value)
        {
            this.secondaryInterval = value;
        }

        internal virtual bool LYVG()
        {
            return this.blocked;
        }

        internal virtual void AYVP(bool value)
        {
            this.blocked = value;
        }

        internal virtual object qYVj()
        {
            return this.data;
        }

        internal virtual void MYVY(object value)
        {
            this.data = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public virtual ulb3 sYV3()
        {
            return this.info;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public virtual void rYVO(ulb3 value)
        {
            this.info = value;
        }
        private wlMu cell;
        private JleK predecessor;
        private QlMh interval;
        private hqSe direction;
        private bool marked;
        private double costs;
        private double additionalCosts;
        private bool visited;
        private bool blocked;
        private QlMh secondaryInterval;
        private object data;
        private ulb3 info;

        /// <summary>
        /// These fields are read and written directly inside the assembly without accessors. Of
        /// them, only Yle8 and NleI are carried over by the copy constructor.
        /// </summary>
        internal bool EleD;
        internal lqaY Yle8;
        internal TAoI.KAoS NleI;
        internal Bqwq uleQ;
        internal lqaY hlez;
        internal JleK nle4;
    }
    
            
        
        
    /// <summary>A segment that also references the obstacle cell that preceded it.</summary>
    public class sl2H : Tl2q
    {
        /// <summary>Creates a new segment.</summary>
        /// <param name="edgeOrNodeGroup">the edge or edge group for which this segment has been created</param>
        /// <param name="segmentIndex">the index of the segment within the edge</param>
        /// <param name="direction">the direction of the segment</param>
        /// <param name="location">the possible locations for the segment</param>
        /// <param name="minExtension">the smallest possible extension of the segment</param>
        /// <param name="maxExtension">the biggest possible extension of the segment</param>
        /// <param name="orthPred">the preceding obstacle cell</param>
        public sl2H(object edgeOrNodeGroup, int segmentIndex, hqSe direction, vliw location, vliw minExtension, vliw maxExtension, wlMu orthPred)
            : base(edgeOrNodeGroup, segmentIndex, direction, location, minExtension, maxExtension)
        {
            // The preceding cell is set once here and read back through HYAt. It cannot change
            // afterwards because the field is readonly.
            this.orthogonalPredecessor = orthPred;
        }

        /// <summary>Retrieves the direction of the segment.</summary>
        [System.Runtime.CompilerServices.SpecialName]
        public override hqSe WjI7()
        {
            // Adds no behaviour. It returns the direction stored by the base constructor.
            return base.WjI7();
        }


        public virtual wlMu HYAt
        {
            get
            {
                return this.orthogonalPredecessor;
            }
        }
        private readonly wlMu orthogonalPredecessor;
        /// <summary>
        /// An internal flag with no accessor. It starts false for every new segment.
        /// </summary>
        internal bool wl2V;
    }
                    
                  
    /// <summary>A segment of an edge or edge group with a direction, a range of possible
    /// locations and a range of extensions.</summary>
    public abstract class Tl2q
    {
        /// <summary>
        /// Identifies a segment by its owner, an edge or a group, together with its index. Two keys
        /// are equal when the indices match and the owners are equal by Equals, and two null owners
        /// count as equal.
        /// </summary>
        private class SegmentKey
        {
            internal object element;
            internal int index;

            internal SegmentKey(object element, int segmentIndex)
            {
                this.element = element;
                this.index = segmentIndex;
            }
            
            public  override bool Equals(object o)
            {
                if (this == o)
                {
                    return true;
                }
                // Comparing exact runtime types means an instance of a derived type never equals a
                // SegmentKey, which keeps Equals symmetric.
                if (o == null || GetType() != o.GetType())
                {
                    return false;
                }
                
                Tl2q.SegmentKey that = (Tl2q.SegmentKey) o;
                return index == that.index && (element != null?element.Equals(that.element):that.element == null);
            }
            
            public override int GetHashCode()
            {
                int result;
                
                result = (element != null?element.GetHashCode():0);
                // Example: an owner hash of 7 and index 2 give 31*7+2 = 219. A null owner
                // contributes 0, so the hash is just the index.
                result = 31 * result + index;
                return result;
            }
            
            public static Tl2q.SegmentKey Create(object element, int segmentIndex)
            {
                return new Tl2q.SegmentKey(element, segmentIndex);
            }
        }

        /// <summary>Creates a new segment.</summary>
        /// <param name="edgeOrNodeGroup">the edge or edge group for which this segment has been created</param>
        /// <param name="segmentIndex">the index of the segment within the edge</param>
        /// <param name="direction">the direction of the segment</param>
        /// <param name="location">the possible locations for the segment</param>
        /// <param name="minExtension">the smallest possible extension of the segment</param>
        /// <param name="maxExtension">the biggest possible extension of the segment</param>
        protected Tl2q(object edgeOrNodeGroup, int segmentIndex, hqSe direction, vliw location, vliw minExtension, vliw maxExtension)
        {
            // Segments built this way start movable. The location stays 0 and unfixed until NjDB
            // is set within the given range.
            this.direction = direction;
            this.key = new Tl2q.SegmentKey(edgeOrNodeGroup, segmentIndex);

            this.locationFixed = false;
            this.locked = false;
            this.locationRange = location;
            this.minExtension = minExtension;
            this.maxExtension = maxExtension;
        }
        
        protected Tl2q(object edgeOrNodeGroup, int segmentIndex, AA4F polylineSegment)
        {
            // Wraps an existing polyline piece as a segment whose location is already fixed and
            // locked. The range collapses to that single location, and the minimum and maximum
            // extension are the same range. A zero-length piece makes a throw, so such a piece
            // cannot be wrapped.
            this.direction = a(polylineSegment);
            this.key = new Tl2q.SegmentKey(edgeOrNodeGroup, segmentIndex);

            this.location = c(polylineSegment);
            this.locationRange = new vliw(location, location);
            this.minExtension = this.maxExtension = b(polylineSegment);
            this.locationFixed = true;
            this.locked = true;
        }

        public override string ToString()
        {
            object owner = this.key.element;
            // Only an Edge owner shows its end nodes. Any other owner, including null, prints as a
            // grouped segment.
            zaldaNia.Algorithms.Edge edge = owner is zaldaNia.Algorithms.Edge ? (zaldaNia.Algorithms.Edge) owner : null;
            
            return "SegmentInfo{" + (edge != null?"edge=" + edge.Source.mApJ() + "->" + edge.Target.mApJ():"grouped Segment") + ", segmentIndex=" + lYVM() + ", direction=" + direction + ", location range=" + locationRange + ", min extension=" + minExtension + ", max extension=" + maxExtension + "}";
        }

        /// <summary>Calculates the x- (alt. y-) coordinate of the polyline segment, depending on its orientation.</summary>
        /// <returns> x- (alt. y-) coordinate of the polyline segment.</returns>
        internal static double c(AA4F segment)
        {
            // Treats the piece as vertical when the rhp3 values of its ends differ by less than
            // 1e-6, and returns that shared rhp3. Every other piece is taken as horizontal, and
            // the start's LhpO is returned. Example: (5,0) to (5,10) gives 5, and (0,3) to (8,3)
            // gives 3.
            fhpl start = segment.mjxT;
            fhpl end = segment.djx6;

            if (System.Math.Abs(start.rhp3 - end.rhp3) < 1e-06)
            {
                // vertical case
                return start.rhp3;
            }
            else
            {
                // horizontal case
                return start.LhpO;
            }
        }
        
        /// <summary>Calculates the extension range of the polyline segment, depending on its orientation.</summary>
        /// <returns>the extension range of the polyline segment.</returns>
        internal static vliw b(AA4F segment)
        {
            // Uses the same 1e-6 test as c. A vertical piece gives the range of its LhpO values,
            // and any other piece the range of its rhp3 values, both passed in start-then-end
            // order. Example: (5,0) to (5,10) gives vliw(0,10).
            fhpl start = segment.mjxT;
            fhpl end = segment.djx6;
            
            if (System.Math.Abs(start.rhp3 - end.rhp3) < 1e-06)
            {
                // vertical case
                return new vliw(start.LhpO, end.LhpO);
            }
            else
            {
                // horizontal case
                return new vliw(start.rhp3, end.rhp3);
            }
        }
        
        /// <summary>Calculates the direction of the polyline segment.</summary>
        /// <returns> the direction of the polyline segment.</returns>
        internal static hqSe a(AA4F segment)
        {
            // Checks x first and then y, each with a 1e-6 tolerance, so a diagonal piece is
            // classified by its horizontal part. Example: (0,0) to (0,5) fails both x tests and,
            // because y grows, returns nqSg. Ends that coincide within 1e-6 reach the throw below.
            fhpl start = segment.mjxT;
            fhpl end = segment.djx6;
            
            double x1 = start.rhp3;
            double y1 = start.LhpO;
            double x2 = end.rhp3;
            double y2 = end.LhpO;
            
            if (x1 > x2 + 1e-06)
            {
                return hqSe.Left;
            }
            else
            {
                if (x1 + 1e-06 < x2)
                {
                    return hqSe.Right;
                }
                else
                {
                    if (y1 > y2 + 1e-06)
                    {
                        return hqSe.cqSx;
                    }
                    else
                    {
                        if (y1 + 1e-06 < y2)
                        {
                            return hqSe.nqSg;
                        }
                    }
                }
            }

            System.String message = "could not determine direction for segment " + segment;
            throw new System.Exception(message);
        }

        [System.Runtime.CompilerServices.SpecialName]
        public virtual vliw jYVm()
        {
            return this.minExtension;
        }
        
        /// <summary>
        /// Only the minimum extension can be replaced after construction, because maxExtension is
        /// readonly.
        /// </summary>
        internal virtual void OYVp(vliw extension)
        {
            this.minExtension = extension;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public virtual vliw tYVU()
        {
            return this.maxExtension;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public virtual vliw dYVT()
        {
            return this.locationRange;
        }

        internal virtual void bYV0(vliw range)
        {
            this.locationRange = range;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public virtual rli6 NYVv()
        {
            return (rli6) this.alignment;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public virtual void AYVB(rli6 value)
        {
            // Stores only -1, 0 and 1. Any other value throws and keeps the previous alignment,
            // which starts at 0.
            sbyte status = (sbyte) value;
            switch (status)
            {
					
                case - 1: 
					
                case 0: 
					
                case 1: 
                    this.alignment = (sbyte) value;
                    break;
					
                default: 

                    throw new System.ArgumentException("Unknown alignment " + ((sbyte) value).ToString());
				
            }
        }

        public virtual double NjDB
        {
            get
            {
                return this.location;
            }
            set
            {
                // A location can be set only once. The first successful set marks the segment
                // fixed, so any later set throws, as does any set on a segment built from a
                // polyline.
                if (XjIk)
                 {throw new System.InvalidOperationException("try to change location for a fixed segment");}

                // The range check allows 1e-6 of slack at both ends. With range [10,20], the value
                // 20.0000005 is accepted and 20.01 is rejected.
                if (value < locationRange.fYlu() - 1e-06 ||
                value > locationRange.BYlO() + 1e-06)
                {
                    throw new System.ArgumentException("location " + value + " does not lie in location range " + (locationRange == null?null:locationRange.ToString()) + "!");
                }

                this.location = value;
                this.locationFixed = true;
            }
        }
        
        public virtual bool XjIk
        {
            get
            {
                return locationFixed;
            }
        }

        internal virtual bool HYVE()
        {
            return this.locked;
        }

        internal virtual void MYVe(bool value)
        {
            this.locked = value;
        }

        public virtual bool CYV2
        {
            get
            {
                // Orientation comes only from the direction, so it never changes during the
                // segment's life.
                return this.direction.Vertical;
            }
        }
        
        [System.Runtime.CompilerServices.SpecialName]
        public virtual hqSe WjI7()
        {
            return this.direction;
        }
        
        [System.Runtime.CompilerServices.SpecialName]
        public virtual int lYVM()
        {
            return this.key.index;
        }

        /// <summary>
        /// The index is part of the key's equality and hash, so after this call the key matches the
        /// new index.
        /// </summary>
        internal virtual void KYVN(int index)
        {
            this.key.index = index;
        }
        
        private Tl2q.SegmentKey GetKey()
        {
            return this.key;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public virtual Ul7q LYVk()
        {
            return this.interval;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public virtual void IYVc(Ul7q value)
        {
            // Setting an interval also replaces the location range with the interval's hYhw(), so
            // later NjDB sets are checked against that range.
            this.interval = value;
            this.locationRange = value.hYhw();
        }
        private readonly hqSe direction;
        private readonly Tl2q.SegmentKey key;
        private double location;
        private bool locationFixed;
        private bool locked;
        private vliw locationRange;
        private vliw minExtension;
        private readonly vliw maxExtension;
        private Ul7q interval;
        private sbyte alignment;
    }



    /// <summary>A channel of parallel segments.</summary>
    public class sl2m
    {
        /// <summary>Creates a new channel</summary>
        /// <param name="firstSeg"> the first segment of the channel.</param>
        public sl2m(ql7P firstSeg)
        {
            // The channel takes its orientation and first kYRl from the first segment. LYH0 then
            // adds that segment and sets width and length from its ranges. The intervals list is
            // created only after that call, and LYH0 does not use it.
            this.dl2v = firstSeg.kYRl();
            this.vertical = firstSeg.CYV2;
            this.segments = new lqaY();
            this.locations = new Bqwq();
            this.LYH0(firstSeg);
            this.intervals = new lqaY();
        }
        
        /// <summary>Adds another channel segment.</summary>
        /// <param name="seg"> the channel segment to be added.</param>
        public virtual void  LYH0(ql7P seg)
        {
            // Mixing orientations is refused, so every segment in the list shares the channel's
            // orientation.
            if (seg.CYV2 != this.vertical)
            {
                throw new System.ArgumentException("segment is not " + (this.vertical?"vertical!":"horizontal!"));
            }
            
            this.segments.a((System.Object) seg);
            // dl2v keeps the largest kYRl of all added segments.
            this.dl2v = System.Math.Max(this.dl2v, seg.kYRl());
            // width is null only before the first segment is added. After that, each new segment's
            // location and extension ranges are merged in with vliw.xliy.
            if (this.width != null)
            {
                this.width = vliw.xliy(this.width, seg.dYVT());
                this.length = vliw.xliy(this.length, seg.tYVU());
            }
            else
            {
                this.width = seg.dYVT();
                this.length = seg.tYVU();
            }
        }

        /// <summary>Returns the combined location range of the contained segments.</summary>
        [System.Runtime.CompilerServices.SpecialName]
        public virtual vliw TYVx()
        {
            return this.width;
        }

        /// <summary>Returns the combined extension range of the contained segments.</summary>
        [System.Runtime.CompilerServices.SpecialName]
        public virtual vliw zYV5()
        {
            return this.length;
        }

        /// <summary>Returns the number of contained segments.</summary>
        public virtual int SegmentCount()
        {
            return this.segments.a();
        }

        public virtual bool CYV2
        {
            get
            {
                return vertical;
            }
        }

        /// <summary>Returns the internal channel segment list.</summary>
        internal virtual lqaY lYVo()
        {
            return this.segments;
        }

        /// <summary>Returns the segment specified by the <code>index</code>.</summary>
        /// <param name="index"> the index of channel segment to be returned.</param>
        public virtual ql7P XYVW(int index)
        {
            return (ql7P) this.segments.b(index);
        }

        public virtual int UYVX()
        {
            return this.intervals.a();
        }

        public virtual void GYVJ(Ul7q interval)
        {
            this.intervals.a((System.Object) interval);
        }

        public virtual Ul7q rYVK(int index)
        {
            return (Ul7q) this.intervals.b(index);
        }

        internal virtual bool OYVC()
        {
            return this.marked;
        }

        internal virtual void dYVr(bool value)
        {
            this.marked = value;
        }

        public virtual double dYVt(ql7P segment)
        {
            // Returns NaN for a segment that has no location stored through kYVL.
            System.Nullable<double> location = (System.Nullable<double>) this.locations.get_Item((System.Object) segment);
            return location != null?gqw7.f((System.IConvertible)location):double.NaN;
        }

        public virtual void kYVL(ql7P segment, double location)
        {
            // Stores the location keyed by segment, replacing any earlier value for that segment.
            this.locations.set_Item((System.Object) segment, (System.Object) location);
        }

        /// <summary>Returns the two dimensional <code>Rect2D</code> of the channel,
        /// including the possible widths as values in the orthogonal axis
        /// and the possible lengths as values in the axis in the direction of the segments.</summary>
        [System.Runtime.CompilerServices.SpecialName]
        public virtual vAxE hj80()
        {
            // A vertical channel passes its width as the first range and its length as the second.
            // A horizontal channel swaps them, so the width always lies on the axis across the
            // segments.
            return vliw.gliQ(this.vertical?this.width:this.length, this.vertical?this.length:this.width);
        }

        /// <summary>Appends the segments of the given channel to this channel and widens its ranges.</summary>
        /// <param name="other"> the channel to be merged into this instance</param>
        internal virtual void  mYVn(sl2m other)
        {
            // Merging a channel into itself does nothing, and merging channels of different
            // orientation throws.
            if (other == this)
            {
                return;
            }
            if (vertical != other.vertical)
            {
                throw new System.InvalidOperationException("cannot splice channels!");
            }

            // Only the segment list, dl2v and the two ranges are merged. The other channel's
            // intervals, stored locations and marked flag are not taken over.
            this.segments.a(other.segments);
            this.dl2v = System.Math.Max(this.dl2v, other.dl2v);
            this.width = vliw.xliy(this.width, other.width);
            this.length = vliw.xliy(this.length, other.length);
        }

        public override string ToString()
        {
            System.Text.StringBuilder buf = new System.Text.StringBuilder();
            // Writes each segment on its own tab-indented line inside the channel text.
            for (int i = 0; i < this.segments.a(); i++)
            {
                ql7P seg = (ql7P) this.segments.b(i);
                buf.Append('\n');
                buf.Append('\t');
                buf.Append(seg);
            }
            return "Channel{" + "isVertical=" + this.vertical + ", width=" + this.width + ", length=" + this.length + ", segments=" + buf + "}";
        }

        private readonly bool vertical;
        /// <summary>
        /// The largest kYRl over all added or merged segments. Code inside the assembly reads it
        /// directly.
        /// </summary>
        internal double dl2v;
        private bool marked;
        private readonly lqaY segments;
        private readonly Bqwq locations;
        private vliw width;
        private vliw length;
        /// <summary>
        /// Filled only through GYVJ and kept apart from the segment list, so its indices do not
        /// follow segment indices.
        /// </summary>
        private lqaY intervals;
    }
}
