/*
 * Builds the placeholder edge shown while an edge is dragged, finds the node or port owner under a
 * point, and picks the target port candidate the drag should snap to. UpdateTargetPortCandidate
 * drives each step: GetTargetPortCandidates gets a provider from GetTargetPortCandidate and
 * filters its outgoing candidates. SelectTargetPortCandidate then picks the closest one through
 * FindClosestCandidate and FindClosestCandidateCore, which measure distance with the shared
 * candidateLabelPort scratch port. When the chosen owner changes, OnTargetOwnerChanged moves the
 * placeholder edge's target port between the real owner and dummyNode, so CreateDummyEdge must
 * have set up dummyNode first.
 */
using System.Collections.Generic;
using zaldaNia.Support.Extensions;

namespace zaldaNia.jalsaTro.UI.Input {
    public partial class EdgeCreationInputMode : zaldaNia.Canvas.Input.StateMachineInputMode {
        [zaldaNia.Support.Annotations.NotNull]
        protected virtual zaldaNia.jalsaTro.UI.Model.IEdge CreateDummyEdge() {
            var sourceNode= new zaldaNia.jalsaTro.UI.Model.DefaultNode(zaldaNia.Support.EmptyList<zaldaNia.jalsaTro.UI.Model.ILabel>.Instance, zaldaNia.Canvas.Geometry.Rectangle.Create(0,0,0,0),zaldaNia.Support.EmptyList<zaldaNia.jalsaTro.UI.Model.IPort>.Instance);
            var sourcePort=new zaldaNia.jalsaTro.UI.Model.Port(zaldaNia.jalsaTro.UI.PortLocationModels.AnchoredPortLocationModel.Instance.CreateLocationParameter(
          StartPoint),sourceNode);
      // The node is built with an empty port list and then given a NodePortCollection over itself,
      // so later port changes have a collection that belongs to this node.
      var sourcePorts = new zaldaNia.jalsaTro.UI.Model.NodePortCollection(sourceNode);
            sourceNode.Ports = sourcePorts;
         
            TargetPortCandidate = null;
            candidateNodes = null;

            // Stored in a field because OnTargetOwnerChanged falls back to this node whenever the
            // target port must not sit on a real owner.
            dummyNode = CreateDummyTargetNode();
            var targetPort = new zaldaNia.jalsaTro.UI.Model.Port(zaldaNia.jalsaTro.UI.PortLocationModels.AnchoredPortLocationModel.Instance.CreateLocationParameter(
          DragPoint), dummyNode);
            var targetPorts = new zaldaNia.jalsaTro.UI.Model.NodePortCollection(dummyNode);
            dummyNode.Ports = targetPorts;

            var bends = new zaldaNia.jalsaTro.UI.Model.Bends();
            return new zaldaNia.jalsaTro.UI.Model.FoldedEdge(zaldaNia.Support.EmptyList<zaldaNia.jalsaTro.UI.Model.ILabel>.Instance, sourcePort, targetPort, bends);
        }
        [zaldaNia.Support.Annotations.NotNull]
        protected virtual zaldaNia.jalsaTro.UI.Model.DefaultNode CreateDummyTargetNode()
        {
            // A zero-size node with no labels. CreateDummyEdge replaces this port list with a
            // NodePortCollection right after the call.
            return new zaldaNia.jalsaTro.UI.Model.DefaultNode(zaldaNia.Support.EmptyList<zaldaNia.jalsaTro.UI.Model.ILabel>.Instance, zaldaNia.Canvas.Geometry.Rectangle.Create(0, 0, 0, 0), new zaldaNia.Canvas.Model.WrappedListEnumerable<zaldaNia.jalsaTro.UI.Model.IPort>());
        }
        [zaldaNia.Support.Annotations.CanBeNull]
        protected virtual zaldaNia.jalsaTro.UI.Model.IEdge CreateEdge([zaldaNia.Support.Annotations.NotNull] zaldaNia.jalsaTro.UI.Model.IGraph graph, [zaldaNia.Support.Annotations.NotNull] zaldaNia.jalsaTro.UI.Model.INode sourceNode, [zaldaNia.Support.Annotations.NotNull] zaldaNia.jalsaTro.UI.Model.INode targetNode ) {
            // Delegates to the NodeBasedEdgeCreator callback with the input context and the style
            // from GetNewEdgeStyle; the result can be null, for example when that callback
            // declines to create an edge.
            return NodeBasedEdgeCreator.Invoke(GetInputContext(), graph, sourceNode, targetNode, GetNewEdgeStyle());
        }
        [zaldaNia.Support.Annotations.CanBeNull]
        protected virtual zaldaNia.jalsaTro.UI.Model.IPortOwner FindTargetPortOwner(zaldaNia.Canvas.Geometry.Structs.PointD targetPoint) {
            // When edges may be targets, any port owner under the point counts; otherwise only
            // nodes do.
            if (EdgeToEdgeConnectionsAllowed) {
                return FindPortOwnerAt(targetPoint);
            }
            return FindTargetNode(targetPoint);
        }
        [zaldaNia.Support.Annotations.CanBeNull]
        protected virtual zaldaNia.jalsaTro.UI.Model.INode FindTargetNode(zaldaNia.Canvas.Geometry.Structs.PointD targetPoint) {
            return FindNodeAt(targetPoint);
        }
        [zaldaNia.Support.Annotations.CanBeNull]
        protected virtual zaldaNia.jalsaTro.UI.Model.INode FindSourceNode(zaldaNia.Canvas.Geometry.Structs.PointD sourcePoint) {
            return FindNodeAt(sourcePoint);
        }
        [zaldaNia.Support.Annotations.CanBeNull]
        protected virtual IFilteredCandidateProvider GetTargetPortCandidate([zaldaNia.Support.Annotations.NotNull] IPortCandidate sourceCandidate,
            zaldaNia.Canvas.Geometry.Structs.PointD dragPoint) {
            // With candidate resolution, only the owner under the drag point is asked for
            // candidates; without it, the providers of all candidate edges are combined.
            if (useCandidateResolution) {
                var targetOwner=FindTargetPortOwner(dragPoint);
                if (targetOwner!=null) {
                    // When edge-to-edge connections are allowed, the owner under the pointer is
                    // asked even if it is the source's own owner.
                    if(edgeToEdgeConnectionsAllowedValue)
                    return GetTargetPortCandidate(sourceCandidate, targetOwner, dragPoint);
                    // Otherwise the source's own owner yields no provider, so dragging back onto
                    // the start owner offers no target here.
                    if (sourceCandidate.Owner!=targetOwner) {
                        return GetTargetPortCandidate(sourceCandidate, targetOwner, dragPoint);
                    }
                }
                // Returns an empty provider rather than null when nothing usable is under the drag
                // point.
                return EmptyCandidateProvider.Instance;
            }
            return CollectPortCandidates(dragPoint, sourceCandidate);
        }

        [zaldaNia.Support.Annotations.NotNull]
        private IFilteredCandidateProvider CollectPortCandidates(zaldaNia.Canvas.Geometry.Structs.PointD dragPoint, [zaldaNia.Support.Annotations.CanBeNull] IPortCandidate port) {
            // Never returns null: items that are skipped or have no provider are left out, and an
            // empty list still gives a composite provider.
            var providers=new System.Collections.Generic.List<IFilteredCandidateProvider>();
            foreach (var item in GetCandidateEdges()) {
                // Skips the source's owner unless edge-to-edge connections are allowed; a null
                // source candidate skips nothing.
                if (port!= null&&!edgeToEdgeConnectionsAllowedValue && port.Owner == item) {
                    continue;
                }
		        var pt= GetTargetPortCandidate(port, item,dragPoint);
                if (pt== null) {
                    continue;
                }
                providers.Add(pt);
            }
            return new CompositeCandidateProvider(providers);
        }

        [zaldaNia.Support.Annotations.CanBeNull]
        protected virtual IPortCandidate SelectTargetPortCandidate([zaldaNia.Support.Annotations.NotNull] System.Collections.Generic.IEnumerable<IPortCandidate> candidates, zaldaNia.Canvas.Geometry.Structs.PointD dragPoint) {
            // No candidate is chosen while CanStartEdgeCreation() returns true.
            if (CanStartEdgeCreation()) {
                return null;
            }
            var closest = FindClosestCandidate(candidates, dragPoint);
            double distanceToCandidate;
            if (closest != null) {
                // The distance is multiplied by the zoom, so snapDistance is measured in view
                // units. Example: a candidate 4 units away at zoom 2 gives 8, which snaps with
                // snapDistance 10; at zoom 3 it gives 12 and does not.
                distanceToCandidate = GetCandidateDistance(closest, dragPoint) * (Canvas != null ? Canvas.Zoom : 1d);
            }
            else {
                distanceToCandidate = double.MaxValue;
            }
            if (distanceToCandidate < snapDistance) {
                return closest;
            }
            // A candidate was found but lies beyond the snap distance.
            if (distanceToCandidate < double.MaxValue) {
                // Forced snapping keeps only candidates that pass a NodeOwnerFilter set to the
                // node under the drag point, and picks the closest of them at any distance; with
                // no node there, the result is null.
                if (ForceSnapToCandidate) {
                    var ownerFilter = new NodeOwnerFilter();
                    ownerFilter.Node = FindTargetNode(dragPoint);
                    closest = null;
                    if (ownerFilter.Node != null) {
                        return FindClosestCandidateCore(candidates, dragPoint, double.MaxValue, GetInputContext(), ownerFilter.Matches, true);
                    }
                    return closest;
                }
                return null;
            }
            return null;
        }
        /// <summary>
        /// Distance from the drag location to where the candidate would put its port.
        /// </summary>
        private double GetCandidateDistance([zaldaNia.Support.Annotations.NotNull] IPortCandidate candidate, zaldaNia.Canvas.Geometry.Structs.PointD location) {
            var candidateLocation= GetCandidateLocation(candidate, location);
            return location.DistanceTo(candidateLocation);
        }
        private zaldaNia.Canvas.Geometry.Structs.PointD GetCandidateLocation([zaldaNia.Support.Annotations.NotNull] IPortCandidate candidate, zaldaNia.Canvas.Geometry.Structs.PointD? dragPoint) {
            // candidateLabelPort is a shared scratch port: each call overwrites its parameter and
            // owner, so the location must be read before the next call.
            candidateLabelPort.LocationModelParameter = GetLocationParameter(candidate, dragPoint);
            candidateLabelPort.Owner = candidate.Owner;
            return candidateLabelPort.LocationModelParameter.Model.GetLocation(candidateLabelPort, candidateLabelPort.LocationModelParameter);
        }
        [zaldaNia.Support.Annotations.CanBeNull]
        protected virtual IPortCandidate ChooseClosestCandidate([zaldaNia.Support.Annotations.NotNull] System.Collections.Generic.IEnumerable<IPortCandidate> candidates, zaldaNia.Canvas.Geometry.Structs.PointD location) {
            return FindClosestCandidate(candidates, location);
        }
        [zaldaNia.Support.Annotations.CanBeNull]
        protected virtual IPortCandidate FindClosestCandidate([zaldaNia.Support.Annotations.NotNull] System.Collections.Generic.IEnumerable<IPortCandidate> candidates, zaldaNia.Canvas.Geometry.Structs.PointD dragPoint) {
            // Builds the IsCandidateValid delegate once and reuses it on later calls.
            if (defaultCandidateFilter == null) {
                defaultCandidateFilter = IsCandidateValid;
            }
            return FindClosestCandidateCore(candidates, dragPoint, double.MaxValue, GetInputContext(),defaultCandidateFilter,true);
        }
        [zaldaNia.Support.Annotations.CanBeNull]
        private IPortCandidate FindClosestCandidateCore([zaldaNia.Support.Annotations.NotNull] System.Collections.Generic.IEnumerable<IPortCandidate> candidates, zaldaNia.Canvas.Geometry.Structs.PointD location, double maxDistance, [zaldaNia.Support.Annotations.NotNull] zaldaNia.Canvas.Input.IInputModeContext context, [zaldaNia.Support.Annotations.CanBeNull] System.Predicate<IPortCandidate> filter, bool resolveDynamic) {
            IPortCandidate bestCandidate = null;
            // With maxDistance at double.MaxValue, adding double.Epsilon is lost to rounding, so
            // any candidate closer than double.MaxValue can win.
            var bestDistance = maxDistance + double.Epsilon;
            foreach (var cm in candidates) {
                var cn= cm;
                // Dynamic candidates are first fixed to the current location, so the filter and
                // the distance see the resolved candidate.
                if (resolveDynamic && cn.Validity == CandidateValidity.Dynamic) {
                    cn= cn.WithLocation(context, location);
                }
                if (filter != null&&!filter(cn)) {
                    continue;
                }
                var distance = GetCandidateDistance(cn, location);
                var ceZoomFactor = Canvas != null ? Canvas.Zoom : 1d;
                // Compared after zoom scaling, so maxDistance is in view units, like the snap
                // distance.
                var distanceToCandidate=distance * ceZoomFactor;
                // The test is strict, so among candidates at equal distance the first one
                // enumerated wins.
                if (distanceToCandidate < bestDistance) {
                    bestDistance = distanceToCandidate;
                    bestCandidate = cn;
                }
            }
            return bestCandidate;
        }
        [zaldaNia.Support.Annotations.CanBeNull]
        protected virtual IFilteredCandidateProvider GetTargetPortCandidate([zaldaNia.Support.Annotations.CanBeNull] IPortCandidate sourceCandidate,
            [zaldaNia.Support.Annotations.NotNull] zaldaNia.jalsaTro.UI.Model.IPortOwner targetItem, zaldaNia.Canvas.Geometry.Structs.PointD dragPoint) {
            // Looks the provider up from the owner; the result is null when the owner offers none.
            return targetItem.Get<IFilteredCandidateProvider>();
        }
        [zaldaNia.Support.Annotations.CanBeNull]
        protected virtual IFilteredCandidateProvider GetSourcePortOwnerCandidate([zaldaNia.Support.Annotations.NotNull] zaldaNia.jalsaTro.UI.Model.IPortOwner sourcePortOwner) {
            // Same lookup as for targets, for the owner where edge creation starts.
            return sourcePortOwner.Get<IFilteredCandidateProvider>();
        }
        [zaldaNia.Support.Annotations.CanBeNull]
        protected virtual zaldaNia.jalsaTro.UI.Model.INode FindNodeAt(zaldaNia.Canvas.Geometry.Structs.PointD location) {
            // A hit enumerator from the input context takes precedence, and its first hit is
            // returned.
            if (InputModeContext != null) {
			    var hitEnumerator=InputModeContext.Get<zaldaNia.Canvas.Drawing.IHitEnumerator<zaldaNia.jalsaTro.UI.Model.INode>>();
                if (hitEnumerator!= null) {
                    foreach (var physicalNode in zaldaNia.Canvas.Input.IInputModeOwner.EnumerateHits<zaldaNia.jalsaTro.UI.Model.INode>(hitEnumerator, location,this, InputModeContext)) {
                        return physicalNode;
                    }
                    return null;
                }
            }
            zaldaNia.Canvas.ICanvasContext cn = Canvas != null ? Canvas.Context : null;
            // The list is created only when a NodeComparer is set; without one, the first hit node
            // is returned at once.
            List<zaldaNia.jalsaTro.UI.Model.INode> hits = NodeComparer != null?new List<zaldaNia.jalsaTro.UI.Model.INode>():null;
            zaldaNia.jalsaTro.UI.Model.INode hitNode=null;
            foreach (var node in GetCandidateNodes()) {
                // Nodes are tested with their own style's hit testable, using the canvas context,
                // which is null when there is no canvas.
                if (!node.Style.Renderer.GetHitTestable(node, node.Style).IsHit(location, cn)) {
                    continue;
                }
                if (hits == null) {
                    hitNode = node;
                    break;
                }
                hits.Add(node);
            }
            if (hits == null) {
                return hitNode;
            }
            // A single hit needs no sorting.
            if (hits.Count == 1) {
                return hits[0];
            }
            if (hits.Count > 0) {
                // With several hits, the NodeComparer decides which node ranks first.
                hits.Sort(NodeComparer);
                return hits[0];
            }
            return null;
        }

        [zaldaNia.Support.Annotations.CanBeNull]
        protected virtual zaldaNia.jalsaTro.UI.Model.IPortOwner FindPortOwnerAt(zaldaNia.Canvas.Geometry.Structs.PointD location) {
            // Without edge-to-edge connections this falls back to FindNodeAt, so only nodes are
            // found.
            if (EdgeToEdgeConnectionsAllowed) {
                var context = InputModeContext;
                var parentHitEnumerator = context != null ?context.Get<zaldaNia.Canvas.Drawing.IHitEnumerator<zaldaNia.Canvas.Model.IModelItem>>():null;
                if (parentHitEnumerator != null) {
                    foreach (var logicalNode in zaldaNia.Canvas.Input.IInputModeOwner.EnumerateHits<zaldaNia.Canvas.Model.IModelItem>(parentHitEnumerator,location, this, InputModeContext)) {
                        // Hits that are not port owners are skipped, and the first port owner
                        // wins.
                        if (logicalNode is zaldaNia.jalsaTro.UI.Model.IPortOwner) {
                            return (zaldaNia.jalsaTro.UI.Model.IPortOwner)logicalNode;
                        }
                    }
                    return null;
                }
                // This fallback uses HitTestContext.Default and not the canvas context that
                // FindNodeAt uses.
                zaldaNia.Canvas.ICanvasContext hitTestContext = zaldaNia.Canvas.HitTestContext.Default;
                List<zaldaNia.jalsaTro.UI.Model.IPortOwner> candidates = PortOwnerComparer != null?new List<zaldaNia.jalsaTro.UI.Model.IPortOwner>():null;
                foreach (var node in GetCandidateEdges()) {
                    // Items that are neither edges nor nodes keep HitTests.Never and so are never
                    // hit.
                    zaldaNia.Canvas.Drawing.IHitTestable hitTestable=zaldaNia.Canvas.Drawing.HitTests.Never;
                    if (node is zaldaNia.jalsaTro.UI.Model.IEdge) {
                        var edge = (zaldaNia.jalsaTro.UI.Model.IEdge)node;
                        hitTestable= edge.Style.Renderer.GetHitTestable(edge, edge.Style);
                    } else if (node is zaldaNia.jalsaTro.UI.Model.INode) {
                        var ownerNode= (zaldaNia.jalsaTro.UI.Model.INode)node;
                        hitTestable = ownerNode.Style.Renderer.GetHitTestable(ownerNode, ownerNode.Style);
                    }
                    if (!hitTestable.IsHit(location, hitTestContext)) {
                        continue;
		            }
                    // Without a PortOwnerComparer the first hit item is returned; with one, all
                    // hits are collected and sorted.
                    if (candidates == null) {
                        return node;
                    }
                    candidates.Add(node);
                }
                if (candidates == null) {
                    return null;
                }
                if (candidates.Count == 1) {
                    return candidates[0];
                }
                if (candidates.Count > 0) {
                    candidates.Sort(PortOwnerComparer);
                    return candidates[0];
                }
                return null;
            }
            return FindNodeAt(location);
        }

        public bool SnapToTargetCandidate {
            // Only stores the flag; nothing in this part reads it.
            get { return showPortCandidatesFlag;}
            set { showPortCandidatesFlag = value;}
        }

        public bool SnapToTargetCandidateOwner {
            // OnTargetOwnerChanged reads this flag to decide whether the placeholder edge may
            // attach to any hovered owner.
            get { return isSnappingActive; }
            set { isSnappingActive = value; }
        }

        [zaldaNia.Support.Annotations.NotNull]
        public zaldaNia.Canvas.Drawing.IHitTestable BeginHitTestable { get { return beginHitTestable; } set { beginHitTestable = value; } }

        [zaldaNia.Support.Annotations.NotNull]
        public zaldaNia.Canvas.Drawing.IHitTestable EndHitTestable { get { return endHitTestable; } set { endHitTestable = value; } }

        [zaldaNia.Support.Annotations.NotNull]
        public zaldaNia.Canvas.Drawing.IHitTestable ValidBendHitTestable { get { return beginHitTestable2; } set { beginHitTestable2 = value; } }

        [zaldaNia.Support.Annotations.NotNull]
        public zaldaNia.Canvas.Geometry.IMutablePoint StartPoint {
            get {
                // Created on first access by CreateStartPoint; CreateDummyEdge builds the source
                // port's location parameter from this point.
                if (edgeLocation == null) {
                    edgeLocation = CreateStartPoint();
                }
                return edgeLocation;
            }
        }
        [zaldaNia.Support.Annotations.NotNull]
        public zaldaNia.Canvas.Geometry.IMutablePoint DragPoint {
            get {
                // Created on first access by CreateEndPoint; CreateDummyEdge builds the dummy
                // target port's location parameter from this point.
                if (dragPoint == null) {
                    dragPoint = CreateEndPoint();
                }
                return dragPoint;
            }
        }
        
        [zaldaNia.Support.Annotations.NotNull]
        public zaldaNia.Canvas.Drawing.IVisualCreator EdgeVisualCreator {
            get {
                // Created on first access by CreateDummyEdgeHandle and kept in the selectionStyle
                // field.
                if (selectionStyle == null) {
                    selectionStyle = CreateDummyEdgeHandle();
                }
                return selectionStyle;
            }
        }

        [zaldaNia.Support.Annotations.NotNull]
        protected virtual System.Collections.Generic.IEnumerable<IPortCandidate> GetTargetPortCandidates(zaldaNia.Canvas.Geometry.Structs.PointD dragPoint, bool resolveCandidates) {
            // Yields an empty sequence when there is no source candidate, no provider, or no
            // graph.
            if (SourcePortCandidate != null) {
                var provider = GetTargetPortCandidate(SourcePortCandidate, dragPoint);
                var model = Graph;
                if (provider!= null&&model!=null) {
                    var candidates= provider.GetOutgoingCandidates(GetInputContext(), SourcePortCandidate);
                    // Without resolution the candidates are filtered with no location; with it,
                    // the drag point is passed so location-dependent candidates can be handled.
                    if (!resolveCandidates) {
                        return FilterCandidates(candidates, null);
                    }
                    return FilterCandidates(candidates, dragPoint);
                }
            }
            return zaldaNia.Support.EmptyEnumerable<IPortCandidate>.Instance;
        }
        protected virtual void UpdateTargetPortCandidate(zaldaNia.Canvas.Geometry.Structs.PointD dragPoint) {
            // Invalidate runs first so the view repaints whatever candidate is chosen.
            Invalidate();
            var cai = this;
            var cn = this;
            var co = dragPoint;
            // Resolution is used only when ResolveTargetPortCandidates is set and
            // IsPortCandidateResolutionHit also returns true.
            var cs=ResolveTargetPortCandidates && IsPortCandidateResolutionHit();
            cai.candidateNodes = cn.GetTargetPortCandidates(co,cs);
            zaldaNia.jalsaTro.UI.Model.IPortOwner ck=null, cl=null;
            // The old owner is read before TargetPortCandidate is replaced so the change can be
            // detected.
            if (TargetPortCandidate != null) {
                cl = TargetPortCandidate.Owner;
            }
            TargetPortCandidate = SelectTargetPortCandidate(candidateNodes, dragPoint);
            if (TargetPortCandidate != null) {
                ck = TargetPortCandidate.Owner;
            }
            // Fires also when snapping starts or stops. Example: an earlier candidate on node A
            // and no new candidate calls OnTargetOwnerChanged(A, null).
            if (ck!=cl) {
                OnTargetOwnerChanged(cl, ck);
            }
        }
        protected virtual void OnTargetOwnerChanged([zaldaNia.Support.Annotations.CanBeNull] zaldaNia.jalsaTro.UI.Model.IPortOwner oldOwner,
            [zaldaNia.Support.Annotations.CanBeNull] zaldaNia.jalsaTro.UI.Model.IPortOwner newOwner) {
            // With owner snapping off, the target port attaches to the new owner only when that
            // owner is the source's owner; every other owner leaves it on dummyNode.
            if (!isSnappingActive) {
                var cl = SourcePortCandidate != null ? SourcePortCandidate.Owner : null;
                if (cl!=null&&cl == newOwner) {
                    ((zaldaNia.jalsaTro.UI.Model.Port)dummyEdge.TargetPort).Owner = newOwner;
                } else {
                    ((zaldaNia.jalsaTro.UI.Model.Port)dummyEdge.TargetPort).Owner = dummyNode;
                }
            } else {
                // With owner snapping on, any non-null new owner takes the target port; null
                // returns it to dummyNode. The cast needs the target port to be a Port, as
                // CreateDummyEdge makes it.
                if (newOwner != null) {
                    ((zaldaNia.jalsaTro.UI.Model.Port)dummyEdge.TargetPort).Owner = newOwner;
                } else {
                    ((zaldaNia.jalsaTro.UI.Model.Port)dummyEdge.TargetPort).Owner = dummyNode;
                }
            }
        }
    }
}
