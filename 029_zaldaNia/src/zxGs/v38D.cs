/*
 * Lets one caller drive many objects through a drag sequence, and wraps another handle so extra
 * calls run around its own. CastingEnumerator presents an IEnumerator<TSource> as an
 * IEnumerator<TResult> by casting each element. CompositeDragHandler builds one wrapper per key
 * from whatever the lookup context offers. It keeps that wrapper in a collection and in a
 * key-indexed mapping, and on InitializeDrag it snapshots the collection so that HandleMove,
 * CancelDrag and DragFinished reach the same wrappers. Each wrapper turns the incoming pair of
 * points into a delta applied to the location it recorded when the drag began. PortAdjustingHandle
 * forwards its four methods to a wrapped handle and surrounds them with calls on a creator object
 * for one node.
 */
using System;
using System.Collections.Generic;
using zaldaNia.Geometry;
using zaldaNia.Graph;

namespace zxGs
{
    /// <summary>
    /// The cast goes through object, so an element that is not a TResult throws
    /// InvalidCastException when Current is read, not during MoveNext; the non-generic Current
    /// returns the element uncast.
    /// </summary>
    internal class CastingEnumerator<TSource, TResult> : IEnumerator<TResult>, System.Collections.IEnumerator, IDisposable
    {
        public CastingEnumerator(IEnumerator<TSource> source) {
            this.source = source;
        }

        public TResult Current {
            get { return (TResult)(object)source.Current; }
        }

        public void Dispose() {
            source.Dispose();
        }

        public bool MoveNext() {
            return source.MoveNext();
        }

        public void Reset() {
            source.Reset();
        }

        object System.Collections.IEnumerator.Current {
            get { return source.Current; }
        }

        private readonly IEnumerator<TSource> source;
    }

    /// <summary>
    /// Sends the four drag calls to every wrapper made through Lookup or a Create method.
    /// referencers holds the wrappers a drag will reach, and handleMapping, built over
    /// referencersById, lets a key find its wrapper again for the Get methods and Remove.
    /// </summary>
    internal class CompositeDragHandler<TKey> : Fx5n, Gx5F
    {
        public CompositeDragHandler() {
            referencers = new fVKp<Fx5n>();
            referencersById = new Dictionary<TKey, Fx5n>();
            handleMapping = new u3YR<TKey, Fx5n>(referencersById);
            draggedReferencers = new List<Fx5n>();
        }

        /// <summary>
        /// Checks the context for an Fx5n, then an sxO6, then a jxOa, and wraps only the first one
        /// found. A null result means nothing usable was found and nothing was registered.
        /// </summary>
        public virtual Fx5n Lookup(TKey handleId, VxaX context) {
            Fx5n contextItem = context.Lookup(typeof(Fx5n)) as Fx5n;
            if (contextItem != null) {
                return CreateReferencer(handleId, contextItem);
            }
            sxO6 pointContext = context.Lookup(typeof(sxO6)) as sxO6;
            if (pointContext != null) {
                return CreateReferencer(handleId, pointContext);
            }
            jxOa locationContext = context.Lookup(typeof(jxOa)) as jxOa;
            if (locationContext != null) {
                return CreateLocationReferencer(handleId, locationContext);
            }
            return null;
        }

        /// <summary>
        /// Each Create method adds the new wrapper to referencers and writes it under handleId,
        /// overwriting any earlier mapping for that key; the earlier wrapper is not taken out of
        /// referencers.
        /// </summary>
        public Fx5n CreateReferencer(TKey handleId, Fx5n context) {
            var referencer = new DelegatingReferencer(context);
            referencers.Add(referencer);
            handleMapping[handleId] = referencer;
            return referencer;
        }

        /// <summary>
        /// Yields the wrapped handler only when the key maps to a DelegatingReferencer; a point or
        /// location wrapper under that key gives null.
        /// </summary>
        public Fx5n GetReferencer(TKey handleId) {
            object referencer = handleMapping[handleId];
            if (referencer is DelegatingReferencer) {
                return ((DelegatingReferencer)referencer).Context;
            }
            return null;
        }

        public Fx5n CreateReferencer(TKey handleId, sxO6 context) {
            Fx5n referencer = new PointReferencer(context);
            referencers.Add(referencer);
            handleMapping[handleId] = referencer;
            return referencer;
        }

        /// <summary>
        /// Gives null unless the key maps to a PointReferencer.
        /// </summary>
        public sxO6 GetPointContext(TKey handleId) {
            object referencer = handleMapping[handleId];
            if (referencer is PointReferencer) {
                return ((PointReferencer)referencer).Context;
            }
            return null;
        }

        public Fx5n CreateLocationReferencer(TKey handleId, jxOa context) {
            Fx5n referencer = new LocationReferencer(context);
            referencers.Add(referencer);
            handleMapping[handleId] = referencer;
            return referencer;
        }

        /// <summary>
        /// Gives null unless the key maps to a LocationReferencer.
        /// </summary>
        public jxOa GetLocationContext(TKey handleId) {
            object referencer = handleMapping[handleId];
            if (referencer is LocationReferencer) {
                return (jxOa)((LocationReferencer)referencer).Location;
            }
            return null;
        }

        /// <summary>
        /// Reads the dictionary that was passed to handleMapping's constructor, not handleMapping
        /// itself.
        /// </summary>
        public IEnumerable<TKey> Keys {
            get { return referencersById.Keys; }
        }

        /// <summary>
        /// The wrapper is removed from referencers before the key leaves the mapping, because
        /// afterwards the key can no longer find it. A wrapper already copied by InitializeDrag
        /// still receives the rest of the current drag.
        /// </summary>
        public void Remove(TKey handleId) {
            Fx5n maybeReferencer = handleMapping[handleId];
            if (maybeReferencer != null) {
                referencers.Remove(maybeReferencer);
            }
            handleMapping.H3Yj(handleId);
        }

        public jxy3 Location {
            get { return location; }
        }

        public virtual void InitializeDrag(ex9E context) {
            // Copying into draggedReferencers fixes the set for the whole drag. Wrappers added or
            // removed later do not change which ones get the remaining calls, and the loops never
            // walk referencers itself.
            draggedReferencers.Clear();
            draggedReferencers.AddRange(referencers);
            foreach (Fx5n item in draggedReferencers) {
                item.InitializeDrag(context);
            }
        }

        public virtual void HandleMove(ex9E context, zaldaNia.Geometry.PointD oldLocation, zaldaNia.Geometry.PointD newLocation) {
            // The stored location is updated before the wrappers are called, so Location already
            // reports the new point while they run.
            location = newLocation;
            foreach (Fx5n item in draggedReferencers) {
                item.HandleMove(context, oldLocation, newLocation);
            }
        }

        public virtual void CancelDrag(ex9E context, zaldaNia.Geometry.PointD original) {
            location = original;
            // The finally block empties the snapshot even if a wrapper throws, so the next drag
            // copies afresh; wrappers after the throwing one are not called.
            try {
                foreach (Fx5n item in draggedReferencers) {
                    item.CancelDrag(context, original);
                }
            } finally {
                draggedReferencers.Clear();
            }
        }

        public virtual void DragFinished(ex9E context, zaldaNia.Geometry.PointD original, zaldaNia.Geometry.PointD newLocation) {
            location = newLocation;
            try {
                foreach (Fx5n item in draggedReferencers) {
                    item.DragFinished(context, original, newLocation);
                }
            } finally {
                draggedReferencers.Clear();
            }
        }

        /// <summary>
        /// Leaves draggedReferencers alone, so a drag in progress still reaches its snapshot.
        /// </summary>
        public virtual void Clear() {
            referencers.Clear();
            handleMapping.v3YG();
        }

        /// <summary>
        /// Moves a jxOa directly through cxou instead of passing the calls on to another handler.
        /// </summary>
        private class LocationReferencer : Fx5n, Gx5F
        {
            public LocationReferencer(jxOa context) {
                this.context = context;
            }

            public jxy3 Location {
                get { return context; }
            }

            public void InitializeDrag(ex9E context) {
                restoreLocation = cxou.Ux5E(this.context);
            }

            public void HandleMove(ex9E context, zaldaNia.Geometry.PointD oldLocation, zaldaNia.Geometry.PointD newLocation) {
                // The delta is applied to the position recorded at drag start, not to the current
                // one: restore (10,10), old (0,0) and new (5,-2) write (15,8).
                var targetLocation = restoreLocation + (newLocation - oldLocation);
                cxou.Jxoz(this.context, targetLocation);
            }

            public void CancelDrag(ex9E context, zaldaNia.Geometry.PointD original) {
                // Writes back the position recorded by InitializeDrag.
                cxou.Jxoz(this.context, restoreLocation);
            }

            /// <summary>
            /// Nothing to do here, because each HandleMove has already written its position.
            /// </summary>
            public void DragFinished(ex9E context, zaldaNia.Geometry.PointD original, zaldaNia.Geometry.PointD newLocation) {
            }

            private readonly jxOa context;
            private zaldaNia.Geometry.PointD restoreLocation;
        }

        /// <summary>
        /// Rebases every point it receives onto the wrapped handler's own start location before
        /// passing the call on.
        /// </summary>
        internal class DelegatingReferencer : Fx5n, Gx5F
        {
            public DelegatingReferencer(Fx5n context) {
                this.context = context;
            }

            public Fx5n Context {
                get { return context; }
            }

            public jxy3 Location {
                get { return context.Location; }
            }

            public void InitializeDrag(ex9E context) {
                jxy3 originalLocation = this.context.Location;
                // The start is read before the wrapped handler's InitializeDrag runs, so it is the
                // location as it was before the drag.
                startLocation = new zaldaNia.Geometry.PointD(originalLocation);
                this.context.InitializeDrag(context);
            }

            public void HandleMove(ex9E context, zaldaNia.Geometry.PointD oldLocation, zaldaNia.Geometry.PointD newLocation) {
                // Start (100,50), old (0,0) and new (3,4) give (103,54); the wrapped handler sees
                // a move from (100,50) to (103,54).
                newLocation = startLocation + newLocation - oldLocation;
                this.context.HandleMove(context, startLocation, newLocation);
            }

            public void CancelDrag(ex9E context, zaldaNia.Geometry.PointD original) {
                // The wrapped handler is cancelled back to its own start, not to the point the
                // caller passed.
                this.context.CancelDrag(context, startLocation);
            }

            public void DragFinished(ex9E context, zaldaNia.Geometry.PointD original, zaldaNia.Geometry.PointD newLocation) {
                // Here the delta is measured from original, the drag's starting point, rather than
                // from a previous move.
                newLocation = startLocation + newLocation - original;
                this.context.DragFinished(context, startLocation, newLocation);
            }

            private readonly Fx5n context;
            private zaldaNia.Geometry.PointD startLocation;
        }

        /// <summary>
        /// Same rebasing as DelegatingReferencer, but for an sxO6, with the start taken through
        /// cxou.Ux5E.
        /// </summary>
        private class PointReferencer : Fx5n, Gx5F
        {
            public PointReferencer(sxO6 context) {
                this.context = context;
            }

            public jxy3 Location {
                get { return context.Location; }
            }

            public sxO6 Context {
                get { return context; }
            }

            public void InitializeDrag(ex9E context) {
                startLocation = cxou.Ux5E(this.context.Location);
                this.context.InitializeDrag(context);
            }

            public void HandleMove(ex9E context, zaldaNia.Geometry.PointD oldLocation, zaldaNia.Geometry.PointD newLocation) {
                zaldaNia.Geometry.PointD delta = newLocation - oldLocation;
                // Start (20,20) with a delta of (-4,6) forwards a move from (20,20) to (16,26).
                this.context.HandleMove(context, startLocation, startLocation + delta);
            }

            public void CancelDrag(ex9E context, zaldaNia.Geometry.PointD original) {
                this.context.CancelDrag(context, startLocation);
            }

            public void DragFinished(ex9E context, zaldaNia.Geometry.PointD original, zaldaNia.Geometry.PointD newLocation) {
                zaldaNia.Geometry.PointD delta = newLocation - original;
                this.context.DragFinished(context, startLocation, startLocation + delta);
            }

            private readonly sxO6 context;
            private zaldaNia.Geometry.PointD startLocation;
        }

        private readonly ICollection<Fx5n> referencers;
        private readonly u3YR<TKey, Fx5n> handleMapping;
        private zaldaNia.Geometry.PointD location;

        private readonly IDictionary<TKey, Fx5n> referencersById;
        private readonly List<Fx5n> draggedReferencers;
    }

    /// <summary>
    /// Wraps a yxs2 for one node. L041 sets up isAdjustingPorts and adjustingContext, and the other
    /// three methods always call the wrapped handle first and then use that state.
    /// </summary>
    internal sealed class PortAdjustingHandle : yxs2
    {
        public GxoV QSDl {
            get { return this.wrappedHandle.QSDl; }
        }

        public void L041(ex9E context) {
            object o = context.Lookup(typeof(T3LO));
            // True only when the ex9E context can supply a T3LO; this flag decides whether the
            // creator's r3Mq and i3MO calls run.
            isAdjustingPorts = o is T3LO;

            // May be null; every later use checks for null first.
            adjustingContext = this.creator.f3MQ(this.node);

            if (adjustingContext != null) {
                adjustingContext.j3L7(context);
            }
            // r3Mq and i3MO depend on the same flag, so each r3Mq call made here is matched by one
            // i3MO call in N04A or M04T.
            if (!isAdjustingPorts) {
                this.creator.r3Mq(this.node);
            }
            this.wrappedHandle.L041(context);
        }

        public void l04k(ex9E context, zaldaNia.Geometry.RectD oldPort, zaldaNia.Geometry.RectD newPort) {
            // inform delegating implementation / decorated instance
            this.wrappedHandle.l04k(context, oldPort, newPort);
            // The wrapped handle is told about the new port before adjustingContext receives y3LU.
            if (adjustingContext != null) {
                adjustingContext.y3LU();
            }
        }

        public void N04A(ex9E context, zaldaNia.Geometry.RectD oldPort) {
            // inform delegating implementation / decorated instance
            this.wrappedHandle.N04A(context, oldPort);
            if (adjustingContext != null) {
                // This passes false where M04T passes true. Setting the field to null afterwards
                // keeps a later call from handing the same context to W3MC again.
                this.creator.W3MC(adjustingContext, this.node, false);
                adjustingContext = null;
            }
            if (!isAdjustingPorts) {
                this.creator.i3MO(this.node);
            }
        }

        public void M04T(ex9E context, zaldaNia.Geometry.RectD oldPort, zaldaNia.Geometry.RectD newPort) {
            // inform delegating implementation / decorated instance
            this.wrappedHandle.M04T(context, oldPort, newPort);

            if (adjustingContext != null) {
                // Same cleanup as N04A but with true, after the wrapped handle has handled
                // newPort.
                this.creator.W3MC(adjustingContext, this.node, true);
                adjustingContext = null;
            }
            if (!isAdjustingPorts) {
                this.creator.i3MO(this.node);
            }
        }

        public PortAdjustingHandle(H3Mb creator, zaldaNia.Graph.INode node, yxs2 portAdjustmentHandle) {
            this.creator = creator;
            this.node = node;
            this.wrappedHandle = portAdjustmentHandle;
        }

        private readonly H3Mb creator;
        private readonly zaldaNia.Graph.INode node;
        private readonly yxs2 wrappedHandle;
        private bool isAdjustingPorts;
        private T3LO adjustingContext;
    }
}
