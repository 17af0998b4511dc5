/*
 * Wraps another IElementFactory so that, while GraphML is parsed, saved folding view states for
 * nodes, edges and ports are put back onto the folded views of the FoldingManager found in the
 * parse context. Each Create method reads a state collection by name from the GenericObjectParser
 * in the context. It swaps a converter into the manager, lets the inner factory create the master
 * item, and restores the previous converter in a finally block. The converters apply saved state
 * when their callbacks run; the node, edge and port paths also apply state directly after
 * creation. Without a parser, a manager or a non-empty state collection, each call goes straight
 * to the inner factory.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using zaldaNia.Canvas.Model;
using zaldaNia.jalsaTro.GraphML.Parser;
using zaldaNia.jalsaTro.GraphML.Writer;
using zaldaNia.jalsaTro.UI.Model;
using zaldaNia.jalsaTro.UI.PortLocationModels;
using zaldaNia.Support.Annotations;
using zaldaNia.Support.Extensions;
using zaldaNia.jalsaTro.UI;


namespace zaldaNia.jalsaTro.GraphML.Folding {
    public class FoldingElementFactory : IElementFactory {
        /// <summary>
        /// Creates every real master item; this class only changes what the manager holds around
        /// those calls.
        /// </summary>
        private readonly IElementFactory innerFactory;
        /// <summary>
        /// The factory is stored without a check; the NotNull annotation marks non-null as the
        /// caller's precondition.
        /// </summary>
        public FoldingElementFactory([NotNull] IElementFactory coreFactory) {
            innerFactory = coreFactory;
        }
        /// <summary>
        /// Every branch inside the loop returns, so only the first node state entry is ever used: a
        /// non-collapsed key means plain creation, a collapsed one means its state is restored.
        /// </summary>
        public INode CreateNode(IParseContext context) {
            GenericObjectParser parser = LookupExtensions.Get<GenericObjectParser>(context);
            if (parser != null) {
                // The as cast gives null when the value is missing or of another type, which leads
                // to plain creation below.
                IDictionary<NodeKey, INode> nodeStates = MapperExtensions.GetValue<object, object>(parser, "NodeViewState") as IDictionary<NodeKey, INode>;
                FoldingManager manager = GetFoldingManager(context);
                if (nodeStates != null && manager != null && nodeStates.Count > 0) {
                    foreach (KeyValuePair<NodeKey, INode> entry in nodeStates) {
                        NodeKey key = entry.Key;
                        // An expanded key needs no folded state, so the inner factory runs with
                        // the manager untouched.
                        if (!key.Collapsed) {
                            return innerFactory.CreateNode(context);
                        }
                        var filter = new ExpansionFilter();
                        // The old converter is kept so that the finally block can restore it; the
                        // new converter wraps it and delegates to it.
                        IFoldingSetup previousConverter = manager.DummyNodeConverter;
                        var converter = new FoldedNodeConverter(previousConverter, entry.Value);
                        manager.DummyNodeConverter = converter;

                        var previousPredicate = manager.DefaultExpandedPredicate;
                        // Expanded is true unless the parser's Expanded value is exactly boolean
                        // false: false gives false, while null or any non-boolean value gives
                        // true.
                        filter.Expanded = !false.Equals(MapperExtensions.GetValue<object, object>(parser, "Expanded"));
                        // During this creation the predicate gives the same answer for every node.
                        manager.DefaultExpandedPredicate = filter.IsExpanded;
                        try
                        {
                            var node = innerFactory.CreateNode(context);
                            // Applied is only set when the converter's checked callback ran. If it
                            // did not, the state is applied here to the folded node of the
                            // collapsed key, and the group's expansion is set directly.
                            if (!converter.Applied)
                            {
                                var foldedNode = manager.GetFoldedNode(new NodeKey(node, true));
                                FoldedNodeConverter.ApplyNodeState(foldedNode, entry.Value, manager.MasterGraph, node);
                                manager.SetGroupExpanded(node, filter.Expanded);
                            }
                            return node;
                        }
                        finally
                        {
                            // Both the converter and the predicate are restored even when the
                            // inner factory throws, so later creations do not see this node's
                            // state.
                            manager.DummyNodeConverter = previousConverter;
                            manager.DefaultExpandedPredicate = previousPredicate;
                        }
                    }
                }
            }

            return innerFactory.CreateNode(context);
        }

        /// <summary>
        /// The plain ConfigureFoldedNodes only delegates. Only the checked variant applies the
        /// saved node state, and it sets Applied so that CreateNode knows it need not apply the
        /// state again.
        /// </summary>
        private class FoldedNodeConverter : IFoldingSetup {
            private readonly IFoldingSetup inner;
            private readonly INode stateNode;
            /// <summary>
            /// Written here and read by CreateNode after the inner factory returns.
            /// </summary>
            internal bool Applied;

            public FoldedNodeConverter(IFoldingSetup inner, INode stateNode) {
                this.inner = inner;
                this.stateNode = stateNode;
            }

            public void ConfigureFoldedNodes(INodeFoldingCallback callback, IFoldingView foldedGraph, INode dummyNode, INode masterNode) {
                inner.ConfigureFoldedNodes(callback, foldedGraph, dummyNode, masterNode);
            }

            public void ConfigureFoldedNodesChecked(INodeFoldingCallback callback, IFoldingView foldedGraph, INode dummyNode, INode masterNode) {
                Applied = true;
                // The saved state goes first; the inner converter's plain ConfigureFoldedNodes
                // then runs on the same callback and can change it further.
                ApplyNodeState(callback, stateNode, foldedGraph.Manager.MasterGraph, masterNode);
                inner.ConfigureFoldedNodes(callback, foldedGraph, dummyNode, masterNode);
            }

            /// <summary>
            /// Resets the callback, then copies the saved layout, the style if one was saved, and the
            /// saved labels.
            /// </summary>
            internal static void ApplyNodeState(INodeFoldingCallback callback, INode stateNode, IGraph masterGraph, INode masterNode) {
                callback.ClearLabels();
                // The saved layout is turned into a RectD for the callback's bounds.
                callback.SetBounds(RectangleExtensions.ToRectD(stateNode.Layout));
                if (stateNode.Style != null) {
                    callback.SetStyle(stateNode.Style);
                }

                // The master graph and master node are passed along as context for the labels.
                FoldingSupport.AddLabels(callback, stateNode.Labels, masterGraph, masterNode);
            }
        }

        /// <summary>
        /// Returns whatever is stored under FoldingManagerKey; a missing manager makes each Create
        /// method fall back to the inner factory.
        /// </summary>
        private FoldingManager GetFoldingManager(IParseContext context) {
            return context.GetContextValue<FoldingManager>(SerializationProperties.FoldingManagerKey);
        }

        /// <summary>
        /// Unlike CreateNode, this path uses every remaining edge state entry, not just the first.
        /// </summary>
        public IEdge CreateEdge(IParseContext context, INode sourceNode, IPort sourcePort, INode targetNode, IPort targetPort) {
            GenericObjectParser parser = context.Get<GenericObjectParser>();
            if (parser != null) {
                var edgeStates = MapperExtensions.GetValue<object, object>(parser, "EdgeViewState") as IList<KeyValuePair<MasterEdgeState, EdgeViewState>>;
                FoldingManager manager = GetFoldingManager(context);
                if (edgeStates != null && manager != null && edgeStates.Count > 0) {
                    IDummyEdgeFactory previousConverter = manager.DummyEdgeConverter;
                    // The converter shares the state list by reference, so entries it removes
                    // while the edge is created are skipped by the loop below.
                    manager.DummyEdgeConverter = new FoldedEdgeConverter(previousConverter, edgeStates);
                    try
                    {
                        var edge = innerFactory.CreateEdge(context, sourceNode, sourcePort, targetNode, targetPort);
                        foreach (var entry in edgeStates)
                        {
                            // The saved key's master edge is replaced by the edge just created,
                            // while its saved endpoints and collapse flags are kept, so the
                            // manager can find the matching folded edge.
                            var masterEdgeState = new MasterEdgeState(edge, entry.Key.CurrentMasterSource, entry.Key.SourceIsCollapsed, entry.Key.CurrentMasterTarget, entry.Key.TargetIsCollapsed);
                            var foldedEdge = manager.GetFoldedEdge(masterEdgeState);
                            FoldedEdgeConverter.ApplyEdgeState(foldedEdge, entry.Value, masterEdgeState, manager);
                        }
                        return edge;
                    }
                    finally
                    {
                        // Restored even if creation throws, so the converter only lives for this
                        // one edge.
                        manager.DummyEdgeConverter = previousConverter;
                    }
                }
            }

            return innerFactory.CreateEdge(context, sourceNode, sourcePort, targetNode, targetPort);
        }

        /// <summary>
        /// Adding and updating dummy edges only delegates; saved state is used only when an
        /// appearance is created, through CreateDummyEdgeAppearance.
        /// </summary>
        private class FoldedEdgeConverter : IDummyEdgeFactory {
            private readonly IDummyEdgeFactory inner;
            private readonly IList<KeyValuePair<MasterEdgeState, EdgeViewState>> edgeStates;
            public FoldedEdgeConverter(IDummyEdgeFactory inner, IList<KeyValuePair<MasterEdgeState, EdgeViewState>> edgeStates) {
                this.inner = inner;
                this.edgeStates = edgeStates;
            }

            public IEdge AddDummyEdge(IEdgeFactory callback, IFoldingView foldedGraph, IEdge masterEdge, INode localSourceNode, bool sourceDummy, INode localTargetNode, bool targetDummy) {
                return inner.AddDummyEdge(callback, foldedGraph, masterEdge, localSourceNode, sourceDummy, localTargetNode, targetDummy);
            }

            public void UpdateDummyEdge(IEdgeEditor callback, IFoldingView foldedGraph, IEdge localDummyEdge, IList<IEdge> masterEdges) {
                inner.UpdateDummyEdge(callback, foldedGraph, localDummyEdge, masterEdges);
            }

            /// <summary>
            /// A saved entry matches only when both endpoint collapse flags and both master
            /// endpoints agree. For example, a dummy edge from collapsed group G to expanded node N
            /// matches the key with SourceIsCollapsed true, TargetIsCollapsed false, source G and
            /// target N.
            /// </summary>
            public void CreateDummyEdgeAppearance(IEdgeEditor callback, IFoldingView foldedGraph, IEdge localDummyEdge, IList<IEdge> masterEdges) {
                INode localSource = localDummyEdge.GetSourceNode();
                INode localTarget = localDummyEdge.GetTargetNode();
                if (localSource != null && localTarget != null) {
                    INode masterSource = foldedGraph.FindMasterItem<INode>(localSource);
                    INode masterTarget = foldedGraph.FindMasterItem<INode>(localTarget);
                    // Collapse is read from the folded view, as the opposite of IsExpanded for
                    // each local endpoint.
                    bool sourceCollapsed = !foldedGraph.IsExpanded(localSource);
                    bool targetCollapsed = !foldedGraph.IsExpanded(localTarget);
                    foreach (KeyValuePair<MasterEdgeState, EdgeViewState> entry in edgeStates) {
                        MasterEdgeState masterEdgeState = entry.Key;
                        if (masterEdgeState.SourceIsCollapsed == sourceCollapsed && masterEdgeState.TargetIsCollapsed == targetCollapsed && masterEdgeState.CurrentMasterSource == masterSource && masterEdgeState.CurrentMasterTarget == masterTarget) {
                            EdgeViewState edgeState = entry.Value;
                            ApplyEdgeState(callback, edgeState, masterEdgeState, foldedGraph.Manager);
                            // After the saved state is applied, the inner converter updates the
                            // dummy edge against its master edges.
                            inner.UpdateDummyEdge(callback, foldedGraph, localDummyEdge, masterEdges);
                            // The entry is removed so that it is applied once; the return right
                            // after it ends the enumeration, so the loop never moves over the
                            // changed list.
                            edgeStates.Remove(entry);
                            return;
                        }
                    }
                }

                // A missing endpoint or no matching entry leaves the appearance to the inner
                // converter.
                inner.CreateDummyEdgeAppearance(callback, foldedGraph, localDummyEdge, masterEdges);
            }

            /// <summary>
            /// Resets the editor, then applies only the saved parts: a tag left unset, and style and
            /// port properties not saved (null), keep the values already there.
            /// </summary>
            internal static void ApplyEdgeState(IEdgeEditor editor, EdgeViewState edgeState, MasterEdgeState masterEdgeState, FoldingManager manager) {
                // Labels and bends are cleared first, so the saved ones replace what is there
                // instead of adding to it.
                editor.ClearLabels();
                editor.ClearBends();
                if (edgeState.Tag != TagMode.NotSet)
                {
                    editor.SetTag(edgeState.Tag);
                }

                if (edgeState.Style != null)
                {
                    editor.SetStyle(edgeState.Style);
                }

                if (edgeState.SourcePort != null) {
                    if (edgeState.SourcePort.Style != null)
                    {
                        editor.SetSourcePortStyle(edgeState.SourcePort.Style);
                    }

                    if (edgeState.SourcePort.Tag != TagMode.NotSet)
                    {
                        editor.SetSourcePortTag(edgeState.SourcePort.Tag);
                    }

                    IPortLocationModelParameter sourceParameter = edgeState.SourcePort.LocationModelParameter;
                    IPortLocationModel sourceModel = sourceParameter != null ? sourceParameter.Model : null;
                    if (sourceParameter != null && sourceModel != null) {
                        // An anchored parameter is turned into a node-scaled one: its location,
                        // computed without a port, becomes a parameter on the master node. For a
                        // collapsed source, that node is the manager's master node for the
                        // collapsed key.
                        if (sourceModel == AnchoredPortLocationModel.Instance) {
                            INode sourceNode = masterEdgeState.SourceIsCollapsed ? manager.GetMasterNode(new NodeKey(masterEdgeState.CurrentMasterSource, true)) : masterEdgeState.CurrentMasterSource;
                            sourceParameter = NodeScaledPortLocationModel.Instance.CreateParameter(sourceNode, sourceModel.GetLocation(null, sourceParameter));
                        }
                        // This is reached only when both a parameter and its model are present;
                        // otherwise the source location stays as it is.
                        editor.SetSourceLocationParameter(sourceParameter);
                    }
                }

                if (edgeState.TargetPort != null) {
                    if (edgeState.TargetPort.Style != null)
                    {
                        editor.SetTargetPortStyle(edgeState.TargetPort.Style);
                    }

                    if (edgeState.TargetPort.Tag != TagMode.NotSet)
                    {
                        editor.SetTargetPortTag(edgeState.TargetPort.Tag);
                    }

                    IPortLocationModelParameter targetParameter = edgeState.TargetPort.LocationModelParameter;
                    IPortLocationModel targetModel = targetParameter != null ? targetParameter.Model : null;
                    if (targetParameter != null && targetModel != null) {
                        // The same anchored conversion as for the source, using the target's
                        // collapse flag and master node.
                        if (targetModel == AnchoredPortLocationModel.Instance) {
                            INode targetNode = masterEdgeState.TargetIsCollapsed ? manager.GetMasterNode(new NodeKey(masterEdgeState.CurrentMasterTarget, true)) : masterEdgeState.CurrentMasterTarget;
                            targetParameter = NodeScaledPortLocationModel.Instance.CreateParameter(targetNode, targetModel.GetLocation(null, targetParameter));
                        }
                        editor.SetTargetLocationParameter(targetParameter);
                    }
                }

                // The enumerator is handled by hand and disposed in the finally block when it
                // implements IDisposable.
                IEnumerator bends = edgeState.Bends.GetEnumerator();
                try
                {
                    int index = 0;
                    while (bends.MoveNext())
                    {
                        IBend bend = (IBend)bends.Current;
                        // Indices count up from zero, so bends keep their saved order: three saved
                        // bends go in at 0, 1 and 2.
                        editor.AddBend(index++, PointExtensions.ToPointD(bend.Location));
                    }
                }
                finally
                {
                    IDisposable disposable = bends as IDisposable;
                    if (disposable != null) {
                        disposable.Dispose();
                    }
                }

                // Labels are added last, with the master graph and the master edge as context.
                FoldingSupport.AddLabels(editor, edgeState.Labels, manager.MasterGraph, masterEdgeState.MasterEdge);
            }
        }

        /// <summary>
        /// Ports are configured through folded nodes, so this path swaps the manager's
        /// DummyNodeConverter rather than an edge converter.
        /// </summary>
        public IPort CreatePort(IParseContext context, IPortOwner portOwner) {
            GenericObjectParser parser = LookupExtensions.Get<GenericObjectParser>(context);
            if (parser != null) {
                IDictionary<EdgePortState, IPort> portStates = MapperExtensions.GetValue<object, object>(parser, "PortViewState") as IDictionary<EdgePortState, IPort>;
                FoldingManager manager = GetFoldingManager(context);
                if (portStates != null && manager != null && portStates.Count > 0) {
                    IFoldingSetup previousConverter = manager.DummyNodeConverter;
                    manager.DummyNodeConverter = new FoldedPortConverter(previousConverter, portStates);
                    try
                    {
                        var port = innerFactory.CreatePort(context, portOwner);
                        foreach (var entry in portStates)
                        {
                            var portState = entry.Key;
                            // Only entries marked AtDummy are applied right away; the rest are
                            // left to the converter.
                            if (portState.AtDummy)
                            {
                                // The cast needs portOwner to be an INode, or it throws; the
                                // folded node comes from a key with the entry's AtDummy flag.
                                var foldedNode = manager.GetFoldedNode(new NodeKey((INode)portOwner, entry.Key.AtDummy));
                                // The master port is looked up with a key built from the port just
                                // created and the entry's AtDummy flag.
                                FoldedPortConverter.ApplyPortState(foldedNode, manager.GetMasterPort(new EdgePortState(port, entry.Key.AtDummy)), entry.Value);
                            }
                        }
                        return port;
                    }
                    finally
                    {
                        manager.DummyNodeConverter = previousConverter;
                    }
                }
            }

            return innerFactory.CreatePort(context, portOwner);
        }

        /// <summary>
        /// Handles at most one saved port per ConfigureFoldedNodes call, then always passes on to
        /// the inner converter.
        /// </summary>
        private sealed class FoldedPortConverter : IFoldingSetup {
            private readonly IFoldingSetup inner;
            private readonly IDictionary<EdgePortState, IPort> portStates;
            public FoldedPortConverter(IFoldingSetup inner, IDictionary<EdgePortState, IPort> portStates) {
                this.inner = inner;
                this.portStates = portStates;
            }

            public void ConfigureFoldedNodes(INodeFoldingCallback callback, IFoldingView foldedGraph, INode dummyNode, INode masterNode) {
                foreach (var entry in portStates)
                {
                    // The first entry whose saved master port belongs to the master node being
                    // configured is chosen.
                    if (entry.Key.MasterPort.Owner == masterNode)
                    {
                        var localPort = foldedGraph.FindLocalItem<IPort>(entry.Key.MasterPort);
                        // The state is applied only when the folded view has a local counterpart
                        // for the saved master port.
                        if (localPort != null)
                        {
                            ApplyPortState(callback, foldedGraph.Manager.GetMasterPort(entry.Key), entry.Value);
                        }
                        // The entry is removed whether or not it was applied, so each one is
                        // looked at once; the break right after it ends the enumeration.
                        portStates.Remove(entry.Key);
                        break;
                    }
                }

                inner.ConfigureFoldedNodes(callback, foldedGraph, dummyNode, masterNode);
            }

            /// <summary>
            /// Style and location are set only when they were saved (not null).
            /// </summary>
            internal static void ApplyPortState(INodeFoldingCallback callback, IPort port, IPort statePort) {
                if (statePort.Style != null) {
                    callback.SetPortStyle(port, statePort.Style);
                }

                IPortLocationModelParameter parameter = statePort.LocationModelParameter;
                IPortLocationModel model = parameter != null ? parameter.Model : null;
                if (parameter != null && model != null) {
                    if (model == AnchoredPortLocationModel.Instance) {
                        // The absolute location is rebuilt against the port's own owner, which must
                        // be an INode here or the cast throws.
                        parameter = NodeScaledPortLocationModel.Instance.CreateParameter((INode)port.Owner, model.GetLocation(null, parameter));
                    }
                    callback.SetPortLocationParameter(port, parameter);
                }
            }

            /// <summary>
            /// Unlike FoldedNodeConverter, the checked variant only delegates here; port states are
            /// applied in the plain variant.
            /// </summary>
            public void ConfigureFoldedNodesChecked(INodeFoldingCallback callback, IFoldingView foldedGraph, INode dummyNode, INode masterNode) {
                inner.ConfigureFoldedNodesChecked(callback, foldedGraph, dummyNode, masterNode);
            }
        }

        /// <summary>
        /// Holds one flag. Its IsExpanded ignores the node and serves as the manager's default
        /// expanded predicate while CreateNode runs.
        /// </summary>
        private sealed class ExpansionFilter {
            public bool Expanded;

            public bool IsExpanded(INode node) {
                return Expanded;
            }
        }
    }
}
