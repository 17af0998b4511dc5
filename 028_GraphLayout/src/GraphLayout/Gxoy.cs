/*
 * Bridges a graph model and a layout algorithm's data types. GraphLayoutAnimation reads a finished
 * layout result, copies node boxes, edge bends, port parameters and label layouts into four maps
 * it has handed to an animation built by LayoutAnimationFactory, and then forwards the animation
 * calls to that animation. GeometryConverter turns model geometry into layout value types and
 * returns null for null input. LabelLayoutAdapter answers the layout algorithm's label queries for
 * one model label. It builds a detached node, port and label item at the box the algorithm
 * supplies, then asks the label's own model, placer or provider for the answer. An assembly-level
 * key/number attribute is declared alongside.
 */
namespace GraphLayout {
    using System;
    using YMG = zaldaNia.Graph;
    using CGI = System.Runtime.InteropServices;
    using System.Collections.Generic;
    using zaldaNia.Geometry;

    /// <summary>
    /// Allowed on the assembly only and not visible to COM; it keeps the string key and integer
    /// passed to the constructor and exposes them read-only.
    /// </summary>
    [CGI.ComVisibleAttribute(false), System.AttributeUsage((System.AttributeTargets.Assembly))]
    public sealed class AssemblyKeyValueAttribute : System.Attribute {
        private string key;
        private int number;
        public AssemblyKeyValueAttribute(string key, int number) { this.key = key; this.number = number; }
        public string Key { get { return key; } }
        public int Number { get { return number; } }
    }
    /// <summary>
    /// Turns a computed layout into an animation: the constructor fills the maps, and Initialize,
    /// Animate, CleanUp and PreferredDuration pass straight through to the inner animation.
    /// </summary>
    internal class GraphLayoutAnimation : GraphCore.IAnimation {
        private readonly GraphCore.IAnimation animation;
        /// <summary>
        /// The four maps are keyed by model items and are the same instances passed to the factory;
        /// only StoreLayout writes to them.
        /// </summary>
        private readonly GraphCore.EdgeBoundMap<YMG.INode, GraphCore.IGeometry> nodeLayouts;
        private readonly GraphCore.EdgeBoundMap<GraphCore.IEdge, GraphCore.IPoint[]> bendLocations;
        private readonly GraphCore.EdgeBoundMap<GraphCore.IPort, GraphCore.IPortParameter> portParameters;
        private readonly GraphCore.EdgeBoundMap<GraphCore.ILabel, GraphCore.ILabelLayout> labelLayouts;
        /// <summary>
        /// Works in four passes: node boxes, then edges (port parameters and bends), then node
        /// labels, then labels of the edges kept in the second pass. An edge whose layout was not
        /// read gets no label entries.
        /// </summary>
        private void StoreLayout(GraphCore.IGraph graph, AlgorithmCore.ILayoutData layout, bool filteringDisabled) {
            List<GraphCore.IEdge> laidOutEdges;
            // Each node's box becomes a new MutableRectangle from X, Y, qSlj and zSl8 of the
            // layout box.
            foreach (var node in graph.j0l1()) {
                nodeLayouts[node] = new GraphCore.MutableRectangle(layout.cSr0(node).X, layout.cSr0(node).Y, layout.cSr0(node).qSlj(), layout.cSr0(node).zSl8());
            }
            // Holds only edges whose layout was read, so the edge-label pass never queries an edge
            // skipped here.
            laidOutEdges = new List<GraphCore.IEdge>();
            foreach (var edge in graph.USoA()) {
                var edgeLayout = default(AlgorithmCore.IEdgeLayout);
                // For an ordinary edge (neither end attached to another edge) the layout is always
                // read, and an exception from the lookup propagates.
                if (!(edge.SourcePort.Owner is GraphCore.IEdge) && !(edge.TargetPort.Owner is GraphCore.IEdge)) {
                    edgeLayout = layout.vSre(edge);
                    laidOutEdges.Add(edge);
                }
                else if (!filteringDisabled) {
                    try {
                        edgeLayout = layout.vSre(edge);
                        laidOutEdges.Add(edge);
                    }
                    catch (System.Exception) { }
                }
                if (edgeLayout != null) {
                    portParameters[edge.SourcePort] = GetSourcePortParameter(edge, edgeLayout, layout);
                    portParameters[edge.TargetPort] = GetTargetPortParameter(edge, edgeLayout, layout);
                    bendLocations[edge] = GetBendPoints(edgeLayout);
                }
            }
            // Node label layouts are matched by position: the first entries belong to node.Labels
            // in order, so the array needs at least as many entries as the node has labels. With 2
            // labels and 3 entries, entries 0 and 1 go to the labels and entry 2 goes to the next
            // loop.
            foreach (var node in graph.j0l1()) {
                var nodeLabelLayouts = layout.xSrM(node);
                int index = 0;
                foreach (var label in node.Labels) {
                    labelLayouts[label] = (GraphCore.ILabelLayout)nodeLabelLayouts[index].bSlC();
                    index++;
                }
                // A leftover entry is stored only when its zSl9 object is a LabelLayoutAdapter,
                // whose GetLabel supplies the key; every other leftover entry is ignored.
                for (; index < nodeLabelLayouts.Length; index++) {
                    var adapter = nodeLabelLayouts[index].zSl9() as LabelLayoutAdapter;
                    if (adapter != null) {
                        labelLayouts[adapter.GetLabel()] = (GraphCore.ILabelLayout)nodeLabelLayouts[index].bSlC();
                    }
                }
            }
            // Same positional matching for edge labels; leftover entries are kept only when their
            // zSl9 object is an EdgeLabelBuilder and are keyed by its GetLabelItem.
            foreach (var edge in laidOutEdges) {
                var edgeLabelLayouts = layout.dSrB(edge);
                int index = 0;
                foreach (var label in edge.Labels) {
                    labelLayouts[label] = (GraphCore.ILabelLayout)edgeLabelLayouts[index].bSlC();
                    index++;
                }
                for (; index < edgeLabelLayouts.Length; index++) {
                    var builder = edgeLabelLayouts[index].zSl9() as EdgeLabelBuilder;
                    if (builder != null) {
                        labelLayouts[builder.GetLabelItem()] = (GraphCore.ILabelLayout)edgeLabelLayouts[index].bSlC();
                    }
                }
            }
        }
        public GraphLayoutAnimation(GraphCore.IGraph graph, AlgorithmCore.GraphLayoutData layoutData, System.TimeSpan duration) {
            nodeLayouts = new GraphCore.NodeDictionary<YMG.INode, GraphCore.IGeometry>();
            bendLocations = new GraphCore.NodeDictionary<GraphCore.IEdge, GraphCore.IPoint[]>();
            portParameters = new GraphCore.NodeDictionary<GraphCore.IPort, GraphCore.IPortParameter>();
            labelLayouts = new GraphCore.NodeDictionary<GraphCore.ILabel, GraphCore.ILabelLayout>();
            // The factory receives the maps while they are still empty; StoreLayout fills these
            // same instances afterwards.
            animation = GraphCore.LayoutAnimationFactory.UVGc(graph, nodeLayouts, bendLocations, portParameters, labelLayouts, duration);
            // filteringDisabled is true only when hSpb is a LayoutGraphAdapter that reports
            // IsFilteringDisabled. Any other source counts as enabled, so edges attached to other
            // edges are then tried.
            StoreLayout(graph, layoutData.XSpV(), layoutData.hSpb() is LayoutGraphAdapter && ((LayoutGraphAdapter)layoutData.hSpb()).IsFilteringDisabled());
        }

        /// <summary>
        /// Copies the bends in order into new Points; an edge layout with zero bends gives an empty
        /// array.
        /// </summary>
        private static GraphCore.IPoint[] GetBendPoints(AlgorithmCore.IEdgeLayout edgeLayout) {
            GraphCore.IPoint[] res = new GraphCore.IPoint[edgeLayout.eSld()];
            for (int i = 0; i < edgeLayout.eSld(); i++) {
                var point = edgeLayout.mSlL(i);
                var x = point.TxGM();
                var y = point.sxGB();
                res[i] = new GraphCore.Point(x, y);
            }
            return res;
        }

        private static GraphCore.IPortParameter GetTargetPortParameter(GraphCore.IEdge edge, AlgorithmCore.IEdgeLayout edgeLayout, AlgorithmCore.ILayoutData layout) {
            AlgorithmCore.LayoutPoint targetPoint = edgeLayout.TargetPoint;
            GraphCore.IPort port = edge.TargetPort;
            GraphCore.IPortOwner owner = port.Owner;
            // The model comes from the port's current parameter, so the new parameter is made by
            // the same model.
            GraphCore.IPortModel portModel = port.h0yy().G0Lv();
            // Node owner: a detached NodeBuilder is placed at the owner's laid-out box and given
            // its style and tag. The parameter is then created for the target point offset by qxov
            // of that node's layout.
            if (owner is YMG.INode) {
                GraphCore.NodeBuilder node = new GraphCore.NodeBuilder();
                node.G3C5(new zaldaNia.Geometry.RectD(layout.cSr0((YMG.INode)owner).X, layout.cSr0((YMG.INode)owner).Y, layout.cSr0((YMG.INode)owner).qSlj(), layout.cSr0((YMG.INode)owner).zSl8()));
                node.D3C4(((YMG.INode)owner).Style);
                node.Tag = ((GraphCore.ITaggable)owner).Tag;
                return portModel.CreateParameter(node, GeometryExtensions.ToPointDFromVector(targetPoint) + GraphCore.GeometryHelper.qxov(node.Layout));
            } else if (owner is GraphCore.IEdge) {
                AlgorithmCore.IBox portBox = layout.cSr0(port);
                GraphCore.NodeBuilder sourceNode = new GraphCore.NodeBuilder();
                GraphCore.NodeBuilder targetNode = new GraphCore.NodeBuilder();

                GraphCore.IEdge ownerEdge = (GraphCore.IEdge)owner;
                AlgorithmCore.IEdgeLayout ownerLayout = layout.vSre(ownerEdge);
                // Each end box is looked up by the port itself when that end is not attached to a
                // node; otherwise it is looked up by the EdgeEndpoints index.
                var sourceBox = layout.cSr0(!(ownerEdge.SourcePort.Owner is YMG.INode) ? (object)ownerEdge.SourcePort : GraphCore.EdgeEndpoints.GetSourceIndex(ownerEdge));
                var targetBox = layout.cSr0(!(ownerEdge.TargetPort.Owner is YMG.INode) ? (object)ownerEdge.TargetPort : GraphCore.EdgeEndpoints.GetTargetIndex(ownerEdge));
                sourceNode.G3C5(new zaldaNia.Geometry.RectD(sourceBox.X, sourceBox.Y, sourceBox.qSlj(), sourceBox.zSl8()));
                targetNode.G3C5(new zaldaNia.Geometry.RectD(targetBox.X, targetBox.Y, targetBox.qSlj(), targetBox.zSl8()));
                // Both ports are anchored at node centers, so the copied edge runs from the center
                // of one end box to the center of the other.
                GraphCore.PortLocator sourcePort = new GraphCore.PortLocator(sourceNode, YMG.PortLocationModels.FreeNodePortLocationModel.NodeCenterAnchored);
                GraphCore.PortLocator targetPort = new GraphCore.PortLocator(targetNode, YMG.PortLocationModels.FreeNodePortLocationModel.NodeCenterAnchored);
                var edgeCopy = new GraphCore.EdgeRealizer(sourcePort, targetPort);
                edgeCopy.J3Cx(ownerEdge.Style);
                edgeCopy.Tag = ((GraphCore.ITaggable)ownerEdge).Tag;
                var bends = new List<GraphCore.IBend>();
                // Inserting at i into a list of length i appends, so the bends keep the owner
                // layout's order.
                for (int i = 0; i < ownerLayout.eSld(); i++) {
                    bends.Insert(i, new GraphCore.Bend(edgeCopy, (GeometryExtensions.ToPointDFromVector(ownerLayout.mSlL(i)).Oxyb())));
                }
                edgeCopy.u3C3(new GraphCore.BendList<GraphCore.IBend>(bends));
                // The offset is the port box center: X plus half qSlj, Y plus half zSl8. For X=10,
                // qSlj=4, Y=20, zSl8=6 the point (12, 23) is added to the target point.
                return portModel.CreateParameter(edgeCopy, GeometryExtensions.ToPointDFromVector(targetPoint) + new PointD(portBox.X + portBox.qSlj() * 0.5, portBox.Y + portBox.zSl8() * 0.5));
            }
            // If the owner is neither a node nor an edge, the port's existing parameter is
            // returned unchanged.
            return edge.TargetPort.h0yy();
        }

        /// <summary>
        /// Mirrors GetTargetPortParameter for the source end; a change to one method needs the same
        /// change in the other.
        /// </summary>
        private static GraphCore.IPortParameter GetSourcePortParameter(GraphCore.IEdge edge, AlgorithmCore.IEdgeLayout edgeLayout, AlgorithmCore.ILayoutData layout) {
            AlgorithmCore.LayoutPoint sourcePoint = edgeLayout.SourcePoint;
            GraphCore.IPort port = edge.SourcePort;
            GraphCore.IPortOwner owner = port.Owner;
            GraphCore.IPortModel portModel = port.h0yy().G0Lv();
            if (owner is YMG.INode) {
                GraphCore.NodeBuilder node = new GraphCore.NodeBuilder();
                node.G3C5(new zaldaNia.Geometry.RectD(layout.cSr0((YMG.INode)owner).X, layout.cSr0((YMG.INode)owner).Y, layout.cSr0((YMG.INode)owner).qSlj(), layout.cSr0((YMG.INode)owner).zSl8()));
                node.D3C4(((YMG.INode)owner).Style);
                node.Tag = ((GraphCore.ITaggable)owner).Tag;
                return portModel.CreateParameter(node, GeometryExtensions.ToPointDFromVector(sourcePoint) + GraphCore.GeometryHelper.qxov(node.Layout));
            } else if (owner is GraphCore.IEdge) {
                AlgorithmCore.IBox portBox = layout.cSr0(port);
                GraphCore.NodeBuilder sourceNode = new GraphCore.NodeBuilder();
                GraphCore.NodeBuilder targetNode = new GraphCore.NodeBuilder();
                GraphCore.IEdge ownerEdge = (GraphCore.IEdge)owner;
                AlgorithmCore.IEdgeLayout ownerLayout = layout.vSre(ownerEdge);
                var sourceBox = layout.cSr0(!(ownerEdge.SourcePort.Owner is YMG.INode) ? (object)ownerEdge.SourcePort : GraphCore.EdgeEndpoints.GetSourceIndex(ownerEdge));
                var targetBox = layout.cSr0(!(ownerEdge.TargetPort.Owner is YMG.INode) ? (object)ownerEdge.TargetPort : GraphCore.EdgeEndpoints.GetTargetIndex(ownerEdge));
                sourceNode.G3C5(new zaldaNia.Geometry.RectD(sourceBox.X, sourceBox.Y, sourceBox.qSlj(), sourceBox.zSl8()));
                targetNode.G3C5(new zaldaNia.Geometry.RectD(targetBox.X, targetBox.Y, targetBox.qSlj(), targetBox.zSl8()));
                GraphCore.PortLocator sourcePort = new GraphCore.PortLocator(sourceNode, YMG.PortLocationModels.FreeNodePortLocationModel.NodeCenterAnchored);
                GraphCore.PortLocator targetPort = new GraphCore.PortLocator(targetNode, YMG.PortLocationModels.FreeNodePortLocationModel.NodeCenterAnchored);
                var edgeCopy = new GraphCore.EdgeRealizer(sourcePort, targetPort);
                edgeCopy.J3Cx(ownerEdge.Style);
                edgeCopy.Tag = ((GraphCore.ITaggable)ownerEdge).Tag;
                var bends = new List<GraphCore.IBend>();
                for (int i = 0; i < ownerLayout.eSld(); i++) {
                    bends.Insert(i, new GraphCore.Bend(edgeCopy, (GeometryExtensions.ToPointDFromVector(ownerLayout.mSlL(i)).Oxyb())));
                }
                edgeCopy.u3C3(new GraphCore.BendList<GraphCore.IBend>(bends));
                return portModel.CreateParameter(edgeCopy, GeometryExtensions.ToPointDFromVector(sourcePoint) + new PointD(portBox.X + portBox.qSlj() * 0.5, portBox.Y + portBox.zSl8() * 0.5));
            }
            return edge.SourcePort.h0yy();
        }

        /// <summary>
        /// The lifecycle calls only forward to the inner animation; the maps are not touched after
        /// construction.
        /// </summary>
        public virtual void Initialize() {
            animation.Initialize();
        }

        public virtual void Animate(double time) {
            animation.Animate(time);
        }

        public virtual void CleanUp() {
            animation.CleanUp();
        }

        public System.TimeSpan PreferredDuration { get { return animation.PreferredDuration; } }
    }
    /// <summary>
    /// Each converter returns null for null input, so optional geometry stays optional.
    /// </summary>
    internal static class GeometryConverter {
        public static AlgorithmCore.ILayoutSize ToRectData(GraphCore.IGeometry geometry) {
            if (geometry == null) {
                return null;
            }
            return new AlgorithmCore.ILayoutSize(geometry.X, geometry.Y, geometry.Width, geometry.Height);
        }
        public static AlgorithmCore.LayoutPoint ToPointData(GraphCore.IPoint point) {
            if (point == null) {
                return null;
            }
            return new AlgorithmCore.LayoutPoint(point.X, point.Y);
        }
        public static AlgorithmCore.LayoutSize ToSizeData(GraphCore.ISize size) {
            if (size == null) {
                return null;
            }
            return new AlgorithmCore.LayoutSize(size.Width, size.Height);
        }
        /// <summary>
        /// Null input gives null, and an empty sequence gives an empty list; points are appended to
        /// dxGQ in enumeration order.
        /// </summary>
        public static AlgorithmCore.PointDataList ToPointList(IEnumerable<GraphCore.IPoint> points) {
            if (points != null) {
                var pointList = new AlgorithmCore.PointDataList();
                var items = pointList.dxGQ;
                foreach (GraphCore.IPoint point in points) {
                    items.Add(new AlgorithmCore.LayoutPoint(point.X, point.Y));
                }
                return pointList;
            }
            return null;
        }
    }
    /// <summary>
    /// Serves the layout algorithm's label queries for one model label. Each query builds a fresh
    /// label item placed at the given box, then defers to the label's own model, placer or model
    /// provider.
    /// </summary>
    internal class LabelLayoutAdapter : AlgorithmCore.ILabelLayoutModel {
        private readonly GraphCore.ILabel label;
        private readonly LayoutGraphAdapter graphAdapter;
        public LabelLayoutAdapter(GraphCore.ILabel label, LayoutGraphAdapter graphAdapter) {
            this.label = label;
            this.graphAdapter = graphAdapter;
        }
        /// <summary>
        /// A label owned by a port goes to CreatePortLabelItem. Any other owner is cast to INode,
        /// so an owner of another type throws InvalidCastException.
        /// </summary>
        private GraphCore.LabelItem CreateLabelItem(GraphCore.ILabel original) {
            if (original.Owner is GraphCore.IPort) {
                return CreatePortLabelItem((GraphCore.IPort)original.Owner, original);
            }
            else {
                // The node starts with an empty rectangle that CreatePlacedLabelItem later moves
                // to the box. The item has empty text and the InteriorLabelModel.Center parameter;
                // only the style and tag are copied from the original.
                GraphCore.NodeBuilder node = new GraphCore.NodeBuilder();
                node.G3C5(new GraphCore.MutableRectangle());
                GraphCore.LabelItem item = new GraphCore.LabelItem(node, string.Empty, YMG.LabelModels.InteriorLabelModel.Center);
                item.cxkt(original.Style);
                item.Tag = ((GraphCore.ITaggable)original).Tag;
                node.D3C4(graphAdapter.GetCachedNodeStyle(((YMG.INode)original.Owner).Style));
                node.Tag = ((GraphCore.ITaggable)original.Owner).Tag;
                return item;
            }
        }
        /// <summary>
        /// The port copy keeps the port's parameter from h0yy, its style and its tag on a detached
        /// node; the port's owner must be an INode or the cast throws. The label uses
        /// FreePortLabelModel.
        /// </summary>
        private GraphCore.LabelItem CreatePortLabelItem(GraphCore.IPort port, GraphCore.ILabel original) {
            GraphCore.NodeBuilder node = new GraphCore.NodeBuilder();
            node.G3C5(new GraphCore.MutableRectangle());
            node.D3C4(graphAdapter.GetCachedNodeStyle(((YMG.INode)port.Owner).Style));
            node.Tag = ((GraphCore.ITaggable)port.Owner).Tag;
            GraphCore.PortLocator portCopy = new GraphCore.PortLocator(node, port.h0yy());
            portCopy.A3BZ(port.Style);
            portCopy.Tag = ((GraphCore.ITaggable)port).Tag;
            GraphCore.LabelItem item = new GraphCore.LabelItem(portCopy, string.Empty, YMG.LabelModels.FreePortLabelModel.Instance.V0LJ());
            item.cxkt(original.Style);
            item.Tag = ((GraphCore.ITaggable)original).Tag;
            return item;
        }
        /// <summary>
        /// A new item is built on each call. The node holding it is either the item's owner or the
        /// owner of its port; that node is moved to the box with Vxo5, and the item is sized to
        /// width by height.
        /// </summary>
        private GraphCore.LabelItem CreatePlacedLabelItem(AlgorithmCore.IBox box, double width, double height) {
            GraphCore.LabelItem item = CreateLabelItem(label);
            GraphCore.NodeBuilder node = null;
            if (item.Owner is YMG.INode) node = (GraphCore.NodeBuilder)item.Owner;
            else node = (GraphCore.NodeBuilder)((GraphCore.IPort)item.Owner).Owner;
            GraphCore.GeometryHelper.Vxo5((GraphCore.ILayout)node.Layout, box.X, box.Y, box.qSlj(), box.zSl8());
            item.Lxkz(new SizeD(width, height));
            return item;
        }
        /// <summary>
        /// Used as the fallback result of GetLabelPlacement.
        /// </summary>
        public object GetLayoutModel() {
            return label.LayoutParameter.G0Lv().V0LJ();
        }

        /// <summary>
        /// The parameter must be an ILabelLayout or ArgumentException is thrown. Its model's R0LH
        /// computes the geometry for the placed item, which ToLabelBox converts.
        /// </summary>
        AlgorithmCore.ILabelBounds AlgorithmCore.ILabelLayoutModel.CreateLabelBounds(AlgorithmCore.LayoutSize size, AlgorithmCore.IBox box, object parameter) {
            var labelLayout = parameter as GraphCore.ILabelLayout;
            if (labelLayout != null) {
                var item = CreatePlacedLabelItem(box, size.RxR6(), size.YxRv());
                return GeometryExtensions.ToLabelBox(labelLayout.G0Lv().R0LH(item, labelLayout));
            }
            else throw new ArgumentException("Wrong parameter type");
        }

        /// <summary>
        /// Looks up an ILabelPlacer on the label. If one is found it places a new item with the
        /// bounds' qSlj and zSl8 sizes; otherwise the label's layout model is returned.
        /// </summary>
        public object GetLabelPlacement(AlgorithmCore.ILabelBounds bounds, AlgorithmCore.IBox box) {
            var placer = ((GraphCore.ILookup)label).Lookup(typeof(GraphCore.ILabelPlacer)) as GraphCore.ILabelPlacer;
            if (placer != null) {
                var item = CreatePlacedLabelItem(box, bounds.qSlj(), bounds.zSl8());
                return placer.p04q(item, label.LayoutParameter.G0Lv(), GeometryExtensions.ToQxot(bounds));
            }
            return GetLayoutModel();
        }
        /// <summary>
        /// Same parameter rule as CreateLabelBounds, but only the X and Y of the N3Ob bounds are
        /// returned.
        /// </summary>
        public AlgorithmCore.LayoutPoint GetLabelLocation(AlgorithmCore.LayoutSize size, AlgorithmCore.IBox box, object parameter) {
            var labelLayout = parameter as GraphCore.ILabelLayout;
            if (labelLayout != null) {
                var item = CreatePlacedLabelItem(box, size.RxR6(), size.YxRv());
                var bounds = GraphCore.LabelGeometryHelper.N3Ob(labelLayout.G0Lv().R0LH(item, labelLayout));
                return new AlgorithmCore.LayoutPoint(bounds.X, bounds.Y);
            }
            else throw new ArgumentException("Wrong parameter type");
        }
        /// <summary>
        /// Returns an empty list when the label's model offers no ILabelModelProvider. The item is
        /// sized from owner.kSlr rather than from the label. One item is reused: each candidate is
        /// set on it with gxkh before CreateNodeLabelLayout is called, and null results are
        /// dropped.
        /// </summary>
        public AlgorithmCore.ResultList CollectLabelShapes(AlgorithmCore.GroupOwner owner, AlgorithmCore.IBox box) {
            AlgorithmCore.ResultList result = new AlgorithmCore.ResultList();
            var provider = ((GraphCore.ILookup)label.LayoutParameter.G0Lv()).Lookup(typeof(GraphCore.ILabelModelProvider)) as GraphCore.ILabelModelProvider;
            if (provider != null) {
                double width = owner.kSlr().qSlj();
                double height = owner.kSlr().zSl8();
                var item = CreatePlacedLabelItem(box, width, height);
                foreach (GraphCore.ILabelLayout candidate in provider.x0LA(item, label.LayoutParameter.G0Lv())) {
                    item.gxkh(candidate);
                    AlgorithmCore.ILabelVisual visual = graphAdapter.CreateNodeLabelLayout(label, item, candidate, owner);
                    if (visual != null) {
                        result.Add(visual);
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// StoreLayout uses this to key the label layouts of leftover node-label entries.
        /// </summary>
        internal GraphCore.ILabel GetLabel() {
            return label;
        }
    }
}
