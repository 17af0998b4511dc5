/*
 * Drags one bend of an edge, using the grid snapping it inherits from Nxvh, and can carry
 * neighbouring geometry along with it. InitializeDrag sets up the helpers for one drag: a
 * snap-result listener on the adjacency support, an fxvu segment context when an fxOv editing
 * context passes its checks, and an hx42 node resizer. HandleMove clips the pointer to the segment
 * context's move mask, lets the base move the bend, then passes the same delta to the segment
 * context and the resizer. fxvu moves neighbouring segments through SharedSegment and, for the
 * third bend from an end, moves the end node and its two bends through AdjacentNode. CancelDrag
 * and DragFinished undo or commit these helpers and unsubscribe the listeners, so InitializeDrag
 * must run first for each drag.
 */
using System;
using System.Windows.Input;
using zaldaNia.Geometry;
namespace zxGs
{
    internal sealed partial class yxvA : Nxvh<WxLX>
    {
        /// <summary>
        /// This is the same object handed to the base as its item; it is kept here for the owner
        /// and lookup calls.
        /// </summary>
        private readonly WxLX bend;
        /// <summary>
        /// Holds the bend position at drag start. OnCollectSnapResults adds the snap offset to it,
        /// and DragFinished shifts it by the final drag delta.
        /// </summary>
        private PointD bendLocation;
        /// <summary>
        /// Set only while the adjacency support is active and reports mx9u or a nonzero FxCs. A
        /// null value makes OnCollectSnapResults return at once.
        /// </summary>
        private axHg sharingHandle;
        /// <summary>
        /// Null when TryCreate finds no usable editing context; GetMoveMask then reports Floating
        /// and the bend is not clipped.
        /// </summary>
        private fxvu segmentContext;
        private hx42 nodeResizer;
        public yxvA(jxOa canvasObject, Cursor cursor, nxHS handleType, WxLX bend) : base(cursor, canvasObject, handleType, bend)
        {
            this.bend = bend;
        }

        public override void InitializeDrag(ex9E context)
        {
            // The base runs first so the snap provider is cached before any move. bendLocation is
            // read from the handle's location at drag start.
            base.InitializeDrag(context);
            bendLocation = cxou.Ux5E(this.Location);
            
            // When the context supplies a Wx9c, the bend is added to it for this drag.
            Wx9c bendSupport = PxaH.TxaJ<Wx9c>(context);
            if (bendSupport != null) {
                bendSupport.Add(bend);
            }
            // The NxC9 service is used only when it is a Tx9x. Otherwise the listener subscription
            // and the Gx7u registration below are both skipped.
            Tx9x adjacencySupport = PxaH.TxaJ<NxC9>(context) as Tx9x;
            if (adjacencySupport != null && adjacencySupport.TxCU())
            {
                if (adjacencySupport.mx9u || adjacencySupport.FxCs != 0)
                {
                    // The lookup may return null; the handler subscribed next then does nothing.
                    this.sharingHandle = PxaH.TxaJ<axHg>(bend);
                    adjacencySupport.XxqP(this.OnCollectSnapResults);
                }
            }

            // This must be created before the registration below. The Gx7u handed to B0ys is the
            // segment context's own Ix2G whenever a context exists.
            this.segmentContext = fxvu.TryCreate(context, adjacencySupport, this.bend);

            // A node resizer is only created when the edge owner has entries in S0yk; a zero count
            // sets it to null, so none is left from the previous drag.
            this.nodeResizer = bend.Owner.S0yk.Count > 0 ? hx42.jx4p(context, bend.Owner, true) : null;
            if (adjacencySupport != null && adjacencySupport.TxCU())
            {
                // Without a segment context the bend is registered as Floating, the same mask
                // HandleMove treats as unclipped.
                Gx7u segmentInfo = this.segmentContext != null
                    ? this.segmentContext.Ix2G
                    : new Gx7u(bend, Uxq4.Floating);
                adjacencySupport.B0ys(segmentInfo);
            }
        }

        public override void HandleMove(ex9E context, PointD originalLocation, PointD newLocation)
        {
            // Example: the mask has only the Vertical bit, original is (10, 20) and new is (15,
            // 30). The Horizontal bit is missing, so X reverts to 10, giving (10, 30). A mask with
            // neither bit keeps the original location.
            Uxq4 moveMask = this.GetMoveMask();
            if (moveMask != Uxq4.Floating)
            {
                if ((moveMask & Uxq4.Horizontal) == 0)
                {
                    newLocation = new PointD(originalLocation.X, newLocation.Y);
                }
                if ((moveMask & Uxq4.Vertical) == 0)
                {
                    newLocation = new PointD(newLocation.X, originalLocation.Y);
                }
            }
            // The "normal" move code
            base.HandleMove(context, originalLocation, newLocation);
            // The delta comes from the clipped newLocation, before any grid snap the base may have
            // applied.
            if (this.segmentContext != null)
            {
                this.segmentContext.Move(newLocation - originalLocation);
            }
            if (this.nodeResizer != null)
            {
                // Runs after the bend and the neighbouring handles have moved for this step.
                this.nodeResizer.d();
            }
        }

        private Uxq4 GetMoveMask()
        {
            // Floating when there is no segment context. Otherwise it is whatever fxvu has
            // computed, which stays Floating until its OnEditStarted runs.
            if (this.segmentContext == null) {
                return Uxq4.Floating;
            }
            return this.segmentContext.moveMask;
        }

        public override nxHS KSUI()
        {
            // While the bend is limited by a move mask, the default nxHS value is returned instead
            // of the base result.
            if (this.GetMoveMask() != Uxq4.Floating) {
                return default;
            }
            return base.KSUI();
        }

        public override void CancelDrag(ex9E context, PointD originalLocation)
        {
            // The base restores the bend first. The neighbours are then cancelled and the segment
            // context dropped, so the next drag builds a fresh one.
            base.CancelDrag(context, originalLocation);
            if (this.segmentContext != null)
            {
                this.segmentContext.Cancel();
                this.segmentContext = null;
            }
            this.nodeResizer?.e();
            // Called on both cancel and finish, so no snap handler stays subscribed after the
            // drag.
            this.DetachAdjacencySupport(context);
        }
        public override void DragFinished(ex9E context, PointD originalLocation, PointD newLocation)
        {
            base.DragFinished(context, originalLocation, newLocation);
            if (this.segmentContext != null)
            {
                this.segmentContext.Finish(newLocation - originalLocation);
                this.segmentContext = null;
            }
            this.nodeResizer?.Fx4T();

            this.DetachAdjacencySupport(context);
            // Example: bendLocation (100, 50), original (0, 0) and new (5, -3) give (105, 47).
            // InitializeDrag overwrites the value when the next drag starts.
            bendLocation = new PointD(bendLocation.X + newLocation.X - originalLocation.X, bendLocation.Y + newLocation.Y - originalLocation.Y);
        }

        private void DetachAdjacencySupport(ex9E context)
        {
            // Unsubscribes whether or not InitializeDrag subscribed. sharingHandle is cleared only
            // when a Tx9x is found.
            if (PxaH.TxaJ<NxC9>(context) is Tx9x adjacencySupport)
            {
                adjacencySupport.DxqE(OnCollectSnapResults);
                this.sharingHandle = null;
            }
        }

        /// <summary>
        /// Called by the adjacency support while it collects snap results for this drag.
        /// </summary>
        internal void OnCollectSnapResults(object sender, QxOc args)
        {
            if (this.sharingHandle == null)
            {
                return;
            }
            // Shared-handle snapping runs only while the registered Gx7u is still Floating; a
            // narrowed mask skips it.
            if (this.segmentContext != null && this.segmentContext.Ix2G != null && this.segmentContext.Ix2G.txqm() != Uxq4.Floating)
            {
                return;
            }
            // The value from args.nxOg() is added to the start position, so start (100, 50) plus
            // (4, 0) gives (104, 50). The sender is cast to Tx9x, so any other sender makes the
            // cast throw.
            PointD newLocation = this.bendLocation + args.nxOg();
            this.sharingHandle.J0yU((Tx9x)sender, args, newLocation, this.bend);
        }

        /// <summary>
        /// Encapsulates the data required to enable segment re-sizing across adjacent segments
        /// </summary>
        private sealed partial class fxvu : ex9E, rxOl, VxaX
        {
            /// <summary>
            /// The wrapped context; every lookup and property not overridden below is passed on to
            /// it.
            /// </summary>
            private readonly ex9E innerContext;
            private readonly fxOv editingContext;
            [CanBeNull]
            private readonly Tx9x adjacencySupport;
            private readonly WxLX movedBend;
            /// <summary>
            /// Starts as Floating. OnEditStarted may narrow it, and yxvA reads it on every move.
            /// </summary>
            internal Uxq4 moveMask;
            /// <summary>
            /// Neighbouring bends moved along with the dragged one. Each is null when there is no
            /// such neighbour, when no constraint could be made, or when an AdjacentNode covers
            /// that side.
            /// </summary>
            private SharedSegment previousSegment;
            private SharedSegment nextSegment;
            /// <summary>
            /// Set in the constructor only when that end was locked to Dependent; None otherwise.
            /// </summary>
            private readonly dx7Y sourceOrientation;
            private readonly dx7Y targetOrientation;
            /// <summary>
            /// Created in OnEditStarted only when the moved bend is the third bend from that end.
            /// </summary>
            private AdjacentNode sourceNode;
            private AdjacentNode targetNode;

            /// <summary>
            /// Only the first or last bend, or the third bend from either end, can reach an end node;
            /// those ends are locked to Dependent so orthogonal editing leaves them to this class.
            /// </summary>
            private fxvu([Fxfb] ex9E context, [Fxfb] fxOv editingContext, [CanBeNull] Tx9x adjacencySupport, [Fxfb] WxLX bend)
            {
                // OnEditStarted is subscribed here and removes itself when it fires, so its setup
                // runs once.
                this.moveMask = Uxq4.Floating;
                editingContext.ux79(this.OnEditStarted);
                this.innerContext = context;
                this.editingContext = editingContext;
                this.adjacencySupport = adjacencySupport;
                this.movedBend = bend;
                this.sourceOrientation = dx7Y.None;
                this.targetOrientation = dx7Y.None;
                // Segment i runs between bends i-1 and i, matching the index in
                // CreateSharedSegment. So segment 0 leads from the source to bend 0, and segment
                // Count leads from the last bend to the target.
                int index = Xx6i.Jx6X(bend);
                txO9 owner = bend.Owner;
              
                // Example: with three bends, index 0 passes this check and also equals Count - 3
                // below, so both ends can be locked.
                if (index == 0 || index == 2)
                {
                    dx7Y firstOrientation = editingContext.A0Z6(owner, 0);
                    if (firstOrientation != dx7Y.None && editingContext.S0ZI(owner, true))
                    {
                        editingContext.Gx7E(new ax7D(bend.Owner, true, Uxq4.Dependent, null), true);
                        this.sourceOrientation = firstOrientation;
                    }
                }
                if (index == owner.Bends.Count - 1 || index == owner.Bends.Count - 3)
                {
                    dx7Y lastOrientation = editingContext.A0Z6(owner, owner.Bends.Count);
                    if (lastOrientation != dx7Y.None && editingContext.S0ZI(owner, false))
                    {
                        editingContext.Gx7E(new ax7D(bend.Owner, false, Uxq4.Dependent, null), false);
                        this.targetOrientation = lastOrientation;
                    }
                }

                // Ix2G is created with the still-Floating mask and handed to the editing context.
                // OnEditStarted later updates it through Rxqs.
                this.Ix2G = new Gx7u(bend, this.moveMask);
                editingContext.PxOz(this.Ix2G);
            }

            /// <summary>
            /// Handles driven through this context find no NxC9, no Ex9P&lt;WxLX&gt; and no fxOv
            /// here, so any Nxvh among them gets no snap provider. A new qxHw is built around the
            /// editing context on each request.
            /// </summary>
            object VxaX.Lookup(Type type)
            {
                if (type == typeof(NxC9))
                {
                    return null;
                }
                if (type == typeof(fxOv.qxHw))
                {
                    return new fxOv.qxHw(this.editingContext);
                }
                if (type != typeof(Ex9P<WxLX>) && type != typeof(fxOv))
                {
                    return this.innerContext.Lookup(type);
                }
                return null;
            }

            /// <summary>
            /// These members pass the wrapped context's values through unchanged.
            /// </summary>
            public double j0yN() => this.innerContext.B0Zl;

            public double a0yi() => this.innerContext.R0Zr;

            public zaldaNia.Controls.CanvasControl P0yI() => this.innerContext.Q0Zo;

            qx6N ex9E.C0yJ => this.innerContext.C0yJ;

            private void OnEditStarted(object sender, EventArgs args)
            {
                // The sender is the fxOv this handler was registered with. Unsubscribing first
                // makes the setup below run only once.
                fxOv context = (fxOv) sender;
                context.sx7Q(this.OnEditStarted);
                txO9 owner = this.movedBend.Owner;
                int index = Xx6i.Jx6X(this.movedBend);
                WxLX nextBend;
                // A neighbour is taken only when the segment between it and the moved bend has an
                // orientation and the neighbour exists. For example, index 0 has no previous bend.
                if (context.A0Z6(owner, index + 1) != dx7Y.None && index < owner.Bends.Count - 1)
                {
                    nextBend = owner.Bends[index + 1];
                }
                else
                {
                    nextBend = null;
                }

                WxLX previousBend;
                if (context.A0Z6(owner, index) != dx7Y.None && index > 0)
                {
                    previousBend = owner.Bends[index - 1];
                }
                else
                {
                    previousBend = null;
                }

                // Only the third bend from the source gets a node partner. Bends 0 and 1 are then
                // placed by AdjacentNode, so previousBend (bend 1) is dropped rather than also
                // being driven as a shared segment.
                if (this.sourceOrientation != dx7Y.None && index == 2 && this.editingContext.S0ZI(owner, true))
                {
                    ExHV nodeProvider = PxaH.TxaJ<ExHV>(owner);
                    if (nodeProvider != null)
                    {
                        sxO6 nodeHandle = nodeProvider.Q0oI(this.innerContext, owner, true);
                        if (nodeHandle != null)
                        {
                            this.sourceNode = new AdjacentNode(nodeHandle, owner.Bends[0], owner.Bends[1], this.movedBend, this.sourceOrientation);
                            this.sourceNode.BeginDrag(this, this.adjacencySupport, owner.Bends[0], owner.Bends[1]);
                            previousBend = null;
                        }
                    }
                }

                // Mirrors the source case at index Count - 3, using the last two bends and
                // clearing nextBend.
                if (this.targetOrientation != dx7Y.None && index == owner.Bends.Count - 3 && this.editingContext.S0ZI(owner, false))
                {
                    ExHV nodeProvider = PxaH.TxaJ<ExHV>(owner);
                    if (nodeProvider != null)
                    {
                        sxO6 nodeHandle = nodeProvider.Q0oI(this.innerContext, owner, false);
                        if (nodeHandle != null)
                        {
                            this.targetNode = new AdjacentNode(nodeHandle, owner.Bends[owner.Bends.Count - 1], owner.Bends[owner.Bends.Count - 2], this.movedBend, this.targetOrientation);
                            this.targetNode.BeginDrag(this, this.adjacencySupport, owner.Bends[owner.Bends.Count - 1], owner.Bends[owner.Bends.Count - 2]);
                            nextBend = null;
                        }
                    }
                }

                // cache the current move masks of the segments adjacent to the dragged segment
                Uxq4 previousMask = Uxq4.Fixed;
                Uxq4 nextMask = Uxq4.Fixed;
                if (previousBend != null)
                {
                    this.previousSegment = this.CreateSharedSegment(this.innerContext, this.editingContext, previousBend, this.adjacencySupport);
                    if (this.previousSegment != null)
                    {
                        this.previousSegment.BeginDrag(this);
                        // A side keeps Fixed when no shared segment could be built for it.
                        previousMask = this.previousSegment.Constraint.txqm();
                    }
                }

                if (nextBend != null)
                {
                    this.nextSegment = this.CreateSharedSegment(this.innerContext, this.editingContext, nextBend, this.adjacencySupport);
                    if (this.nextSegment != null)
                    {
                        // When both shared segments report the same mask, that mask is adopted.
                        // This check runs before nextSegment begins its drag.
                        if (this.previousSegment != null && this.previousSegment.Constraint.txqm() == this.nextSegment.Constraint.txqm())
                        {
                            this.moveMask = this.previousSegment.Constraint.txqm();
                        }
                        this.nextSegment.BeginDrag(this);
                        nextMask = this.nextSegment.Constraint.txqm();
                    }
                }

                if (this.sourceNode != null)
                {
                    // An adjacent node sets its side to the axis perpendicular to the end
                    // orientation: Horizontal gives Vertical, and anything else gives Horizontal.
                    previousMask = this.sourceOrientation == dx7Y.Horizontal ? Uxq4.Vertical : Uxq4.Horizontal;
                }
                if (this.targetNode != null)
                {
                    nextMask = this.targetOrientation == dx7Y.Horizontal ? Uxq4.Vertical : Uxq4.Horizontal;
                }

                // Example: the previous segment reports Vertical and the target orientation is
                // Horizontal, so nextMask is Vertical. Both sides match, moveMask becomes
                // Vertical, and HandleMove keeps X fixed.
                if (nextMask != Uxq4.Fixed && previousMask != Uxq4.Fixed && nextMask == previousMask)
                {
                    this.moveMask = nextMask;
                }
                // Pushes the final mask into the Gx7u already registered with the editing context
                // and the adjacency support.
                if (this.Ix2G != null)
                {
                    this.Ix2G.Rxqs(this.moveMask);
                }
            }

            /// <summary>
            /// Returns null when the context has no fxOv or when its jx73 or k0ZN check fails; yxvA
            /// then drags the bend alone.
            /// </summary>
            internal static fxvu TryCreate([Fxfb] ex9E context, [CanBeNull] Tx9x adjacencySupport, [Fxfb] WxLX bend)
            {
                fxOv editingContext = PxaH.TxaJ<fxOv>(context);
                if (editingContext != null)
                {
                    if (editingContext.jx73())
                    {
                        if (editingContext.k0ZN(context, bend.Owner))
                        {
                            return new fxvu(context, editingContext, adjacencySupport, bend);
                        }
                    }
                }
                return null;
            }

            [CanBeNull]
            private SharedSegment CreateSharedSegment([Fxfb] ex9E context, [Fxfb] fxOv editingContext, [Fxfb] WxLX bend, [CanBeNull] Tx9x adjacencySupport)
            {
                // Example: moved bend 3 with neighbour 4 gives segment 4, and with neighbour 2
                // gives segment 3, which is the segment between the two bends.
                int segmentIndex = Math.Min(Xx6i.Jx6X(this.movedBend), Xx6i.Jx6X(bend)) + 1;

                dx7Y segmentOrientation = editingContext.A0Z6(this.movedBend.Owner, segmentIndex);
                if (segmentOrientation != dx7Y.None)
                {
                    // The neighbour's own handle does the moving. Without a handle or a
                    // constraint, no shared segment is made. Ix2G is passed in the second argument
                    // for a vertical segment and in the third argument otherwise.
                    sxO6 handle = PxaH.TxaJ<sxO6>(bend);
                    if (handle != null)
                    {
                        CxqI constraint = segmentOrientation == dx7Y.Vertical
                            ? editingContext.IxOu(bend, this.Ix2G, null)
                            : editingContext.IxOu(bend, null, this.Ix2G);
                        if (constraint != null)
                        {
                            // The constraint is registered with the adjacency support only while
                            // TxCU() holds.
                            if (adjacencySupport != null && adjacencySupport.TxCU())
                            {
                                adjacencySupport.B0ys(constraint);
                            }
                            return new SharedSegment(bend, handle, constraint);
                        }
                    }
                }
                return null;
            }

            /// <summary>
            /// Commits each helper with the final delta in a fixed order and clears it, so a later
            /// Finish or Cancel finds nothing left to do.
            /// </summary>
            internal void Finish(PointD delta)
            {
                if (this.previousSegment != null)
                {
                    this.previousSegment.Finish(this, delta);
                    this.previousSegment = null;
                }
                if (this.nextSegment != null)
                {
                    this.nextSegment.Finish(this, delta);
                    this.nextSegment = null;
                }
                if (this.sourceNode != null)
                {
                    this.sourceNode.Finish(this, delta, this.adjacencySupport);
                    this.sourceNode = null;
                }
                if (this.targetNode != null)
                {
                    this.targetNode.Finish(this, delta, this.adjacencySupport);
                    this.targetNode = null;
                }
            }

            /// <summary>
            /// Every helper gets the same delta. The fields are not cleared here because Move
            /// repeats throughout the drag.
            /// </summary>
            internal void Move(PointD delta)
            {
                if (this.previousSegment != null)
                {
                    this.previousSegment.Move(this, delta);
                }
                if (this.nextSegment != null)
                {
                    this.nextSegment.Move(this, delta);
                }
                if (this.sourceNode != null)
                {
                    this.sourceNode.Move(this, delta);
                }
                if (this.targetNode != null)
                {
                    this.targetNode.Move(this, delta);
                }
            }

            /// <summary>
            /// Restores each helper to its start and clears it, in the same order as Finish.
            /// </summary>
            internal void Cancel()
            {
                if (this.previousSegment != null)
                {
                    this.previousSegment.Cancel(this);
                    this.previousSegment = null;
                }
                if (this.nextSegment != null)
                {
                    this.nextSegment.Cancel(this);
                    this.nextSegment = null;
                }
                if (this.sourceNode != null)
                {
                    this.sourceNode.Cancel(this, this.adjacencySupport);
                    this.sourceNode = null;
                }
                if (this.targetNode != null)
                {
                    this.targetNode.Cancel(this, this.adjacencySupport);
                    this.targetNode = null;
                }
            }

            /// <summary>
            /// Encapsulates resize information of one node that is adjacent to the moved bend / port.
            /// </summary>
            private class AdjacentNode
            {
                /// <summary>
                /// Handles for the end node and for the two bends between it and segmentBend; all
                /// three are driven together.
                /// </summary>
                private readonly sxO6 nodeHandle;
                private readonly sxO6 firstBendHandle;
                private readonly sxO6 secondBendHandle;
                private readonly WxLX segmentBend;
                private readonly dx7Y orientation;
                /// <summary>
                /// Start positions captured in BeginDrag. Every move is computed from these, not
                /// built up step by step.
                /// </summary>
                private PointD nodeStart;
                private PointD firstBendStart;
                private PointD secondBendStart;

                /// <summary>
                /// Inits this adjacent node with given data.
                /// </summary>
                /// <param name="nodeHandle">The handle of the adjacent node.</param>
                /// <param name="firstBend">The first bend of the segment at the adjacent node.</param>
                /// <param name="secondBend">The second bend of the segment at the adjacent node.</param>
                /// <param name="segmentBend">is either end of the segment that is moved.</param>
                /// <param name="orientation">can be either Vertical or Horizontal and details whether the segment that is moved is
                /// vertical or horizontal, respectively.</param>
                public AdjacentNode(sxO6 nodeHandle, WxLX firstBend, WxLX secondBend, WxLX segmentBend, dx7Y orientation)
                {
                    this.nodeHandle = nodeHandle;
                    this.firstBendHandle = PxaH.TxaJ<sxO6>(firstBend);
                    this.secondBendHandle = PxaH.TxaJ<sxO6>(secondBend);
                    this.segmentBend = segmentBend;
                    this.orientation = orientation;
                }

                /// <summary>
                /// Inits a new drag for the adjacent node that will be resized.
                /// </summary>
                internal void BeginDrag(ex9E context, Tx9x adjacencySupport, WxLX firstBend, WxLX secondBend)
                {
                    // Each handle begins its own drag with the wrapping context before its start
                    // location is read.
                    this.nodeHandle.InitializeDrag(context);
                    this.nodeStart = cxou.Ux5E(this.nodeHandle.Location);
                    
                    this.firstBendHandle.InitializeDrag(context);
                    this.firstBendStart = cxou.Ux5E(this.firstBendHandle.Location);
                    
                    this.secondBendHandle.InitializeDrag(context);
                    this.secondBendStart = cxou.Ux5E(this.secondBendHandle.Location);

                    if (adjacencySupport != null)
                    {
                        // The listener is added only when hx9h is true, but Unsubscribe removes it
                        // either way.
                        if (adjacencySupport.hx9h)
                        {
                            adjacencySupport.XxqP(this.OnCollectSnapResults);
                        }
                        if (adjacencySupport.TxCU())
                        {
                            // The first bend is registered as fully Dependent. The second is
                            // Dependent only on the axis that matches the orientation.
                            adjacencySupport.B0ys(new Gx7u(firstBend, Uxq4.Dependent));
                            if (this.orientation == dx7Y.Horizontal)
                            {
                                adjacencySupport.B0ys(new Gx7u(secondBend, Uxq4.DependentHorizontal));
                            }
                            else
                            {
                                adjacencySupport.B0ys(new Gx7u(secondBend, Uxq4.DependentVertical));
                            }
                        }
                    }
                }

                private void OnCollectSnapResults(object sender, QxOc args)
                {
                    // Keeps only the offset component the node may move along: Y for Horizontal, X
                    // otherwise.
                    PointD delta = args.nxOg();
                    if (this.orientation == dx7Y.Horizontal)
                    {
                        delta = new PointD(0, delta.Y);
                    }
                    else
                    {
                        delta = new PointD(delta.X, 0);
                    }
                    PointD currentLocation = cxou.Ux5E(this.nodeHandle.Location);
                    // The node is moved on trial to see where it actually lands; offset is the gap
                    // between that spot and the requested one.
                    this.nodeHandle.HandleMove(args.Context, this.nodeStart, this.nodeStart + delta);
                    PointD offset = cxou.Ux5E(this.nodeHandle.Location) - (this.nodeStart + delta);
                    // A zero offset adds nothing, and this check also avoids dividing by a zero
                    // squared length.
                    if (offset != PointD.Origin)
                    {
                        if (this.orientation == dx7Y.Horizontal)
                        {
                            if (Math.Abs(offset.Y) < args.uxO0())
                            {
                                // The second argument is 10 divided by the squared offset length,
                                // so an offset of (0, 2) gives 2.5 and smaller offsets give larger
                                // values. The result is added only when |offset.Y| is below
                                // args.uxO0().
                                args.A0ZZ(px21.Fx2k(args.hxO3() + offset, 10 / offset.SquaredVectorLength, this.segmentBend, fx2C.Ex2q, nx2X.Horizontal));
                            }
                        }
                        else if (Math.Abs(offset.X) < args.uxO0())
                        {
                            args.A0ZZ(px21.Fx2k(args.hxO3() + offset, 10 / offset.SquaredVectorLength, this.segmentBend, fx2C.Ex2q, nx2X.Vertical));
                        }
                    }
                    // Moves the node back to where it stood before the trial, so collecting snap
                    // results leaves the node where it was.
                    this.nodeHandle.HandleMove(args.Context, this.nodeStart, currentLocation);
                }

                public void Move(ex9E context, PointD delta)
                {
                    PointD nodeDelta = delta;
                    if (this.orientation == dx7Y.Horizontal)
                    {
                        nodeDelta = new PointD(0, nodeDelta.Y);
                    }
                    else
                    {
                        nodeDelta = new PointD(nodeDelta.X, 0);
                    }
                    // The node moves from its start by the filtered delta. Its resulting location
                    // feeds the bend positions and may differ from the requested one.
                    this.nodeHandle.HandleMove(context, this.nodeStart, this.nodeStart + nodeDelta);
                    PointD nodeLocation = cxou.Ux5E(this.nodeHandle.Location);
                    PointD segmentBendLocation = cxou.Ux5E(this.segmentBend.Location);
                    PointD firstBendLocation;
                    PointD secondBendLocation;
                    if (this.orientation == dx7Y.Horizontal)
                    {
                        // Example: node at (0, 10) and segmentBend at (40, 30) give center 20, so
                        // the first bend goes to (20, 10) and the second to (20, 30).
                        double center = (nodeLocation.X + segmentBendLocation.X) * 0.5;
                        firstBendLocation = new PointD(center, nodeLocation.Y);
                        secondBendLocation = new PointD(center, segmentBendLocation.Y);
                    }
                    else
                    {
                        double center = (nodeLocation.Y + segmentBendLocation.Y) * 0.5;
                        firstBendLocation = new PointD(nodeLocation.X, center);
                        secondBendLocation = new PointD(segmentBendLocation.X, center);
                    }
                    this.firstBendHandle.HandleMove(context, this.firstBendStart, firstBendLocation);
                    this.secondBendHandle.HandleMove(context, this.secondBendStart, secondBendLocation);
                }

                public void Finish(ex9E context, PointD delta, Tx9x adjacencySupport)
                {
                    PointD nodeDelta = delta;
                    if (this.orientation == dx7Y.Horizontal)
                    {
                        nodeDelta = new PointD(0, nodeDelta.Y);
                    }
                    else
                    {
                        nodeDelta = new PointD(nodeDelta.X, 0);
                    }
                    // DragFinished on the node comes first, so the bends are recomputed from its
                    // final location before they are moved and committed.
                    this.nodeHandle.DragFinished(context, this.nodeStart, this.nodeStart + nodeDelta);
                    PointD nodeLocation = cxou.Ux5E(this.nodeHandle.Location);
                    PointD segmentBendLocation = cxou.Ux5E(this.segmentBend.Location);
                    PointD firstBendLocation;
                    PointD secondBendLocation;
                    if (this.orientation == dx7Y.Horizontal)
                    {
                        double center = (nodeLocation.X + segmentBendLocation.X) * 0.5;
                        firstBendLocation = new PointD(center, nodeLocation.Y);
                        secondBendLocation = new PointD(center, segmentBendLocation.Y);
                    }
                    else
                    {
                        double center = (nodeLocation.Y + segmentBendLocation.Y) * 0.5;
                        firstBendLocation = new PointD(nodeLocation.X, center);
                        secondBendLocation = new PointD(segmentBendLocation.X, center);
                    }
                    this.firstBendHandle.HandleMove(context, this.firstBendStart, firstBendLocation);
                    this.secondBendHandle.HandleMove(context, this.secondBendStart, secondBendLocation);
                    this.firstBendHandle.DragFinished(context, this.firstBendStart, firstBendLocation);
                    this.secondBendHandle.DragFinished(context, this.secondBendStart, secondBendLocation);
                    this.Unsubscribe(adjacencySupport);
                }

                public void Cancel(ex9E context, Tx9x adjacencySupport)
                {
                    // Each of the three handles returns to its start position.
                    this.nodeHandle.CancelDrag(context, this.nodeStart);
                    this.firstBendHandle.CancelDrag(context, this.firstBendStart);
                    this.secondBendHandle.CancelDrag(context, this.secondBendStart);
                    this.Unsubscribe(adjacencySupport);
                }

                private void Unsubscribe(Tx9x adjacencySupport)
                {
                    // A null support is accepted, since the wrapping context may have none.
                    if (adjacencySupport == null)
                    {
                        return;
                    }
                    adjacencySupport.DxqE(this.OnCollectSnapResults);
                }
            }

            /// <summary>
            /// Encapsulates the segment resizing information to enable resizing of segments sharing a coordinate with
            /// the moved segment.
            /// </summary>
            private sealed class SharedSegment
            {
                /// <summary>
                /// Bend location taken at construction; it is used for any axis the constraint
                /// keeps fixed.
                /// </summary>
                private readonly jxy3 originalLocation;
                private readonly sxO6 handle;
                /// <summary>
                /// Read by fxvu to compare masks through txqm().
                /// </summary>
                internal readonly CxqI Constraint;
                private PointD handleStart;

                internal SharedSegment([Fxfb] WxLX bend, [Fxfb] sxO6 handle, [Fxfb] CxqI constraint)
                {
                    this.originalLocation = bend.Location;
                    this.handle = handle;
                    this.Constraint = constraint;
                }

                internal void BeginDrag(ex9E context)
                {
                    // handleStart is the handle's location after InitializeDrag; Move, Cancel and
                    // Finish pass it as the original location.
                    this.handle.InitializeDrag(context);
                    this.handleStart = cxou.Ux5E(this.handle.Location);
                }

                internal void Move(ex9E context, PointD delta)
                {
                    PointD newLocation = this.Constrain(delta);
                    this.handle.HandleMove(context, this.handleStart, newLocation);
                }

                private PointD Constrain(PointD delta)
                {
                    // For each axis, when oxqY() or TxqF() returns true the original coordinate is
                    // kept. Otherwise the constraint maps that delta component, and its result is
                    // used directly as the coordinate.
                    double x = this.Constraint.oxqY() ? this.originalLocation.X : this.Constraint.Exq6(delta.X);
                    double y = this.Constraint.TxqF() ? this.originalLocation.Y : this.Constraint.Gxqv(delta.Y);
                    return new PointD(x, y);
                }

                internal void Cancel(ex9E context)
                {
                    this.handle.CancelDrag(context, this.handleStart);
                }

                internal void Finish(ex9E context, PointD delta)
                {
                    // Commits with the same constrained location that Move would produce for this
                    // delta.
                    this.handle.DragFinished(context, this.handleStart, this.Constrain(delta));
                }
            }
        }
    }
}
