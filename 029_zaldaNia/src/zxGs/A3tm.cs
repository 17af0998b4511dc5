/*
 * Writes a graph to an XML writer as GraphML. P3ts is the entry point: it fills keyHandlers by
 * scope, picks an id provider, writes the document and then clears the handlers. WriteKeys gives
 * each data handler a key id and writes one key element per handler. The writer then recurses
 * through graph, node, port and edge elements, adding data children and raising an event before
 * and after each element. Edges whose ends are ports owned by other edges are written against
 * dummy nodes that carry an EdgeReference data item and copies of those ports.
 */
using System;

using System.Collections.Generic;
using System.Linq;



using System.Xml.Linq;

using zaldaNia.Geometry;

using zaldaNia.Graph;
using zaldaNia.Graph.LabelModels;
using zaldaNia.Graph.Styles;
using zaldaNia.Utils;


namespace zxGs
{
    /// <summary>
    /// Holds per-write state in its fields, so one instance must not run two writes at once.
    /// </summary>
    sealed class A3tm
    {
        /// <summary>
        /// One shared tag object is put on every dummy node that GetDummyNode creates.
        /// </summary>
        private static readonly object DummyNodeTag = new object();
        /// <summary>
        /// Maps each scope except All to its handler entries, sorted by y0NS. It is filled at the
        /// start of P3ts and cleared at its end.
        /// </summary>
        private IDictionary<S3Di, IList<A3tm.KeyHandlerEntry>> keyHandlers;
        private f3DX idProvider;
        private X3up events;
        private A3tm.EdgeInfo edgeInfo;
        /// <summary>
        /// Not null only during WriteGraphMLElement, and only when edges and ports are both written
        /// and at least one edge owns ports.
        /// </summary>
        private A3tm.KeyHandlerEntry edgeReferenceEntry;

        private f3DX IdProvider
        {
            get { return this.idProvider; }
        }

        /// <summary>
        /// The context must resolve a k3zK registry and an X3up events object through PxaH.ixa1.
        /// The id provider is optional.
        /// </summary>
        internal void P3ts([Fxfb] exai context)
        {
            k3zK registry = PxaH.ixa1<k3zK>(context);
            this.keyHandlers = (IDictionary<S3Di, IList<A3tm.KeyHandlerEntry>>) new Dictionary<S3Di, IList<A3tm.KeyHandlerEntry>>();
            foreach (S3Di scope in this.GetScopes(context))
            {
                if (scope == S3Di.All)
                    continue;
                List<A3tm.KeyHandlerEntry> entries = new List<A3tm.KeyHandlerEntry>();
                foreach (w3DD handler in registry.H06S(context, scope))
                    entries.Add(new A3tm.KeyHandlerEntry(handler, (string) null));
                // Sorts ascending by the integer value of y0NS. Writers emit data with a value of
                // zero or less before the element's content, and the rest after it. For example,
                // values -1, 2 and 0 sort to -1, 0, 2, so two data elements come before the
                // content and one after.
                entries.Sort((x, y) => (int) x.Handler.y0NS() - (int) y.Handler.y0NS());
                this.keyHandlers[scope] = (IList<A3tm.KeyHandlerEntry>) entries;
            }
            f3DX provider = PxaH.TxaJ<f3DX>(context);
            // When no provider is registered, an H3z1 is registered in a child context. Later
            // lookups through that context, such as the one in EdgeReferenceHandler.GetValue, then
            // find the same provider.
            if (provider == null)
            {
                this.idProvider = (f3DX) new H3z1();
                M3ui childContext = new M3ui(context);
                childContext.h0CR<f3DX>(this.idProvider);
                context = (exai) childContext;
            }
            else
            {
                this.idProvider = provider;
            }
            // Resolved from the possibly replaced context, so event handlers see the provider
            // registration.
            this.events = PxaH.ixa1<X3up>(context);
            this.WriteDocument(context);
            // Drops the handler lists once the document is finished.
            this.keyHandlers.Clear();
        }

        /// <summary>
        /// Builds the scopes in the order All, Node, Edge, Graph, Port, GraphML, and key elements
        /// follow this order. Edge and Port depend on nodes being included. For example, excluding
        /// Node yields only All, Graph and GraphML.
        /// </summary>
        private IEnumerable<S3Di> GetScopes(exai context)
        {
            List<S3Di> scopes = new List<S3Di>();
            scopes.Add(S3Di.All);
            // Reads the excluded item types as flags stored under kxfZ.Mxfo.
            GraphItemTypes excludedTypes = context.i0Ln<GraphItemTypes>(kxfZ.Mxfo);
            bool nodesIncluded = (excludedTypes & GraphItemTypes.Node) != GraphItemTypes.Node;
            if (nodesIncluded)
                scopes.Add(S3Di.Node);
            if (nodesIncluded && (excludedTypes & GraphItemTypes.Edge) != GraphItemTypes.Edge)
                scopes.Add(S3Di.Edge);
            scopes.Add(S3Di.Graph);
            if (nodesIncluded && (excludedTypes & GraphItemTypes.Port) != GraphItemTypes.Port)
                scopes.Add(S3Di.Port);
            scopes.Add(S3Di.GraphML);
            return (IEnumerable<S3Di>) scopes;
        }

        /// <summary>
        /// Wraps the graphml element between the writer calls e0yM and y0yx and a pair of document
        /// events.
        /// </summary>
        private void WriteDocument([Fxfb] exai context)
        {
            Xxa2 writer = context.o0Lm;
            writer.e0yM();
            this.events.u3uX(this.events, new s3zs(context, (ox6I) null));
            string namespacePrefix = context.i0Ln<string>(kxfZ.vxfX);
            // The namespace prefix is passed to the writer only when it is non-empty.
            if (!string.IsNullOrEmpty(namespacePrefix))
                writer.R0yw(namespacePrefix);
            // A new EdgeInfo is made for each document. The finally block clears it even when
            // writing fails, so no stale edge data survives a failed write.
            this.edgeInfo = new A3tm.EdgeInfo();
            try
            {
                this.WriteGraphMLElement(context);
            }
            finally
            {
                this.edgeInfo = (A3tm.EdgeInfo) null;
            }
            this.events.b3uD(this.events, new s3zs(context, (ox6I) null));
            writer.y0yx();
        }

        /// <summary>
        /// Order matters here: edge info must be collected before the edge reference entry is
        /// chosen, and both must happen before WriteKeys, which may add that entry to the Node
        /// keys.
        /// </summary>
        private void WriteGraphMLElement(exai context)
        {
            context.o0Lm.N0y3("graphml", "http://graphml.graphdrawing.org/xmlns");
            this.events.Y3uY(this.events, new s3zs(context, (ox6I) null));
            this.CollectEdgeInfo(context);
            GraphItemTypes excludedTypes = context.i0Ln<GraphItemTypes>(kxfZ.Mxfo);
            // The EdgeReference key is only needed when edges and ports are both written and some
            // edge owns ports.
            bool noEdgeReferences = (excludedTypes & GraphItemTypes.Edge) == GraphItemTypes.Edge
                || (excludedTypes & GraphItemTypes.Port) == GraphItemTypes.Port;
            if (noEdgeReferences || this.edgeInfo.EdgesWithPorts.Count <= 0)
                this.edgeReferenceEntry = (A3tm.KeyHandlerEntry) null;
            else
                this.edgeReferenceEntry = new A3tm.KeyHandlerEntry((w3DD) new A3tm.EdgeReferenceHandler(), (string) null);
            this.WriteKeys(context);
            bool graphWritten = false;
            // The top-level graph goes in just before the first GraphML-scope data whose y0NS is
            // positive.
            foreach (A3tm.KeyHandlerEntry entry in (IEnumerable<A3tm.KeyHandlerEntry>) this.keyHandlers[S3Di.GraphML])
            {
                if (!graphWritten && (int) entry.Handler.y0NS() > 0)
                {
                    this.WriteGraph(context, context.bS27);
                    graphWritten = true;
                }
                this.WriteData(context, entry.KeyId, entry.Handler);
            }
            // Covers an empty list and lists where every y0NS is zero or less; the graph then
            // follows all data.
            if (!graphWritten)
                this.WriteGraph(context, context.bS27);
            this.events.X3ut(this.events, new s3zs(context, (ox6I) null));
            context.o0Lm.Y0ye();
            this.edgeReferenceEntry = (A3tm.KeyHandlerEntry) null;
        }

        /// <summary>
        /// In the case where CxzK holds (the same test WriteGraphContent uses to write nested
        /// graphs), edges are also bucketed by the graph level they will be written in. Both
        /// branches record edges that own ports and whether any edge has an end without a node.
        /// </summary>
        private void CollectEdgeInfo(exai context)
        {
            ox6I graph = context.bS27;
            if (zxzq.yxzO(graph).CxzK())
            {
                foreach (txO9 edge in context.bS27.VSok)
                {
                    bool hasPorts = edge.S0yk.Count > 0;
                    INode sourceNode = Xx6i.wx61(edge);
                    INode targetNode = Xx6i.wx6k(edge);
                    // A null end node marks the edge as edge-to-edge.
                    bool edgeToEdge = sourceNode == null || targetNode == null;
                    if (hasPorts)
                        this.edgeInfo.EdgesWithPorts.Add(edge);
                    if (edgeToEdge)
                        this.edgeInfo.HasEdgeToEdgeConnections = true;
                    // Edges that own ports or join edges go under the null key, which is the level
                    // where parent is null and the dummy nodes are written. Other edges go under
                    // the node that Exz9 returns for their two ends.
                    INode ancestor = hasPorts || edgeToEdge ? (INode) null : zxzq.yxzO(graph).Exz9(new INode[] { sourceNode, targetNode });
                    // A missing key yields null, so a new list is created on first use.
                    IList<txO9> edges = this.edgeInfo.EdgesByAncestor[ancestor];
                    if (edges == null)
                    {
                        edges = (IList<txO9>) new List<txO9>();
                        this.edgeInfo.EdgesByAncestor[ancestor] = edges;
                    }
                    edges.Add(edge);
                }
            }
            else
            {
                foreach (txO9 edge in context.bS27.VSok)
                {
                    if (edge.S0yk.Count > 0)
                        this.edgeInfo.EdgesWithPorts.Add(edge);
                    if (Xx6i.wx61(edge) == null || Xx6i.wx6k(edge) == null)
                        this.edgeInfo.HasEdgeToEdgeConnections = true;
                }
            }
        }

        /// <summary>
        /// Gives each handler a key id. The default is "d" plus a counter. A handler attribute
        /// named id with no namespace or the GraphML namespace overrides it. A taken id moves the
        /// counter forward until the id is free. Example: the first handler gets d0. The next
        /// declares "d1" and keeps it. A third also declares "d1", so the counter goes from 2 to 3
        /// and it gets d3.
        /// </summary>
        private void WriteKeys(exai context)
        {
            int counter = 0;
            J3Mk<string> usedIds = new J3Mk<string>();
            Dictionary<object, string> idsByHandler = new Dictionary<object, string>();
            foreach (S3Di scope in this.GetScopes(context))
            {
                if (scope == S3Di.All)
                    continue;
                IList<A3tm.KeyHandlerEntry> entries = this.keyHandlers[scope];
                // Only a copy of the Node list gets the EdgeReference entry. keyHandlers stays
                // unchanged, so regular nodes never write that data.
                if (scope == S3Di.Node && this.edgeReferenceEntry != null)
                {
                    entries = (IList<A3tm.KeyHandlerEntry>) new List<A3tm.KeyHandlerEntry>((IEnumerable<A3tm.KeyHandlerEntry>) entries);
                    entries.Add(this.edgeReferenceEntry);
                }
                foreach (A3tm.KeyHandlerEntry entry in (IEnumerable<A3tm.KeyHandlerEntry>) entries)
                {
                    w3DD handler = entry.Handler;
                    string id;
                    // A handler registered in several scopes reuses its first id and gets only one
                    // key element.
                    if (idsByHandler.TryGetValue((object) handler, out id))
                    {
                        entry.KeyId = id;
                        continue;
                    }
                    id = "d" + counter.ToString();
                    foreach (G3na attribute in entry.Handler.z0NK)
                    {
                        string namespaceName = attribute.Name.NamespaceName;
                        if ((string.IsNullOrEmpty(namespaceName) || namespaceName == "http://graphml.graphdrawing.org/xmlns") && "id" == attribute.Name.LocalName)
                        {
                            id = attribute.Value;
                            break;
                        }
                    }
                    while (usedIds.Contains(id))
                    {
                        ++counter;
                        id = "d" + counter.ToString();
                    }
                    usedIds.Add(id);
                    entry.KeyId = id;
                    idsByHandler[(object) handler] = id;
                    this.WriteKey(context, entry.Handler, id);
                    ++counter;
                }
            }
        }

        /// <summary>
        /// Writes the chosen id first and skips any id attribute the handler declares, since the id
        /// was already taken from it in WriteKeys. The handler's t0Nd output sits between two
        /// events.
        /// </summary>
        private void WriteKey(exai context, w3DD handler, string id)
        {
            context.o0Lm.N0y3("key", "http://graphml.graphdrawing.org/xmlns");
            K3zz.UVWW(context.o0Lm, "id", id);
            foreach (G3na attribute in handler.z0NK)
            {
                if (attribute.Name == XName.Get("id"))
                    continue;
                if (attribute.Name == XName.Get("id", "http://graphml.graphdrawing.org/xmlns"))
                    continue;
                K3zz.vVWP(context.o0Lm, attribute);
            }
            this.events.e3uz(this.events, new s3zs(context, handler));
            handler.t0Nd(context);
            this.events.p(this.events, new s3zs(context, handler));
            context.o0Lm.Y0ye();
        }

        /// <summary>
        /// When D0NG returns true, no data element is written at all. Any key attribute the handler
        /// declares is dropped in favour of the assigned key id.
        /// </summary>
        private void WriteData(exai context, string keyId, w3DD handler)
        {
            if (handler.D0NG(context))
                return;
            context.o0Lm.N0y3("data", "http://graphml.graphdrawing.org/xmlns");
            K3zz.UVWW(context.o0Lm, "key", keyId);
            foreach (G3na attribute in handler.D0N8)
            {
                if (attribute.Name == XName.Get("key"))
                    continue;
                if (attribute.Name == XName.Get("key", "http://graphml.graphdrawing.org/xmlns"))
                    continue;
                K3zz.vVWP(context.o0Lm, attribute);
            }
            this.events.R3uu(this.events, new s3zs(context, handler));
            handler.F0Nf(context);
            this.events.n(this.events, new s3zs(context, handler));
            context.o0Lm.Y0ye();
        }

        /// <summary>
        /// Runs in a child context that holds the graph and the Graph scope. The id attribute is
        /// written only when the provider returns non-null. Content is placed before the first
        /// Graph data whose y0NS is positive, the same way as at the top level.
        /// </summary>
        private void WriteGraph(exai context, ox6I graph)
        {
            M3ui graphContext = new M3ui(context, (object) context.bS27);
            graphContext.v0iU<S3Di>(kxfZ.axfN, S3Di.Graph);
            graphContext.h0Ls().N0y3("graph", "http://graphml.graphdrawing.org/xmlns");
            string graphId = this.IdProvider.Y0NL(graphContext, graph);
            if (graphId != null)
                K3zz.UVWW(graphContext.h0Ls(), "id", graphId);
            this.events.i(this.events, new s3zs(graphContext, graph));
            bool contentWritten = false;
            foreach (A3tm.KeyHandlerEntry entry in (IEnumerable<A3tm.KeyHandlerEntry>) this.keyHandlers[S3Di.Graph])
            {
                if (!contentWritten && (int) entry.Handler.y0NS() > 0)
                {
                    this.WriteGraphContent(graphContext);
                    contentWritten = true;
                }
                this.WriteData(graphContext, entry.KeyId, entry.Handler);
            }
            if (!contentWritten)
                this.WriteGraphContent(graphContext);
            this.events.f3uh(this.events, new s3zs(graphContext, graph));
            graphContext.h0Ls().Y0ye();
        }

        /// <summary>
        /// Does nothing when nodes are excluded, and edges are then skipped too. When CxzK holds,
        /// the parent is the second entry of I0LT, taken only when I0LT has more than two entries.
        /// j0jn gives that parent's children, and the edges are those bucketed under it in
        /// CollectEdgeInfo.
        /// </summary>
        private void WriteGraphContent(exai context)
        {
            if ((context.i0Ln<GraphItemTypes>(kxfZ.Mxfo) & GraphItemTypes.Node) == GraphItemTypes.Node)
                return;
            ox6I graph = context.bS27;
            INode parent = (INode) null;
            bool grouped = zxzq.yxzO(graph).CxzK();
            IEnumerable<INode> nodes;
            if (!grouped)
            {
                nodes = context.bS27.bS6c;
            }
            else
            {
                if (context.I0LT.Count > 2)
                    parent = (INode) context.I0LT[1];
                nodes = graph.j0jn(parent);
            }
            foreach (INode node in nodes)
            {
                M3ui nodeContext = new M3ui(context, (object) node);
                nodeContext.v0iU<S3Di>(kxfZ.axfN, S3Di.Node);
                this.WriteNode(nodeContext, node);
            }
            if ((context.i0Ln<GraphItemTypes>(kxfZ.Mxfo) & GraphItemTypes.Edge) == GraphItemTypes.Edge)
                return;
            IEnumerable<txO9> edges;
            if (grouped)
            {
                edges = this.edgeInfo.EdgesByAncestor[parent];
                if (edges == null)
                    edges = xxDX<txO9>.YxDD;
            }
            else
            {
                edges = context.bS27.VSok;
            }
            Dictionary<YxZ2, YxZ2> dummyPorts = new Dictionary<YxZ2, YxZ2>();
            Dictionary<txO9, INode> dummyNodes = new Dictionary<txO9, INode>();
            // Dummy nodes are written only at the level where parent is null, one per edge that
            // owns ports. dummyPorts is filled here, so edge ports resolve only at this level.
            if (parent == null && this.edgeReferenceEntry != null)
            {
                foreach (txO9 edge in (IEnumerable<txO9>) this.edgeInfo.EdgesWithPorts)
                {
                    INode dummyNode = A3tm.GetDummyNode(context, edge, dummyPorts, dummyNodes);
                    M3ui dummyContext = new M3ui(context, (object) null);
                    // Puts the port-owning edge under ixfI so EdgeReferenceHandler writes its data
                    // and can read the edge.
                    dummyContext.v0iU<txO9>(kxfZ.ixfI, edge);
                    this.WriteDummyNode(dummyContext, dummyNode, (Lx9w) edge);
                }
            }
            foreach (txO9 edge in edges)
            {
                // Without edge-to-edge connections, every edge is written as is.
                if (!this.edgeInfo.HasEdgeToEdgeConnections)
                {
                    this.WriteEdge(context, edge);
                    continue;
                }
                YxZ2 sourcePort = A3tm.ResolvePort(context, edge.SourcePort, dummyPorts);
                YxZ2 targetPort = A3tm.ResolvePort(context, edge.TargetPort, dummyPorts);
                // An edge whose two ends are unchanged is written normally. One with substituted
                // ends is written against the dummy ports. An edge with an end that resolves to
                // null, for example when ports are excluded and no dummies exist, is not written.
                if (sourcePort == edge.SourcePort && targetPort == edge.TargetPort)
                {
                    this.WriteEdge(context, edge);
                }
                else if (sourcePort != null && targetPort != null)
                {
                    M3ui edgeContext = new M3ui(context, (object) edge);
                    edgeContext.v0iU<S3Di>(kxfZ.axfN, S3Di.Edge);
                    this.WriteEdge(edgeContext, edge, sourcePort, targetPort);
                }
            }
        }

        /// <summary>
        /// Returns a node-owned port unchanged, the dummy port for an edge-owned port if one
        /// exists, and null otherwise.
        /// </summary>
        private static YxZ2 ResolvePort(exai context, YxZ2 port, Dictionary<YxZ2, YxZ2> dummyPorts)
        {
            if (port.Owner is INode)
                return port;
            if (!(port.Owner is txO9))
                return (YxZ2) null;
            YxZ2 dummyPort;
            if (dummyPorts.TryGetValue(port, out dummyPort))
                return dummyPort;
            return (YxZ2) null;
        }

        /// <summary>
        /// Caches one dummy node per edge. The node has zero layout, no labels and a void style. It
        /// gets one dummy port per port of the edge, copying m0yL, Tag and Style. dummyPorts maps
        /// each original port to its copy so ResolvePort can swap edge ends.
        /// </summary>
        private static INode GetDummyNode(exai context, txO9 edge, Dictionary<YxZ2, YxZ2> dummyPorts, Dictionary<txO9, INode> dummyNodes)
        {
            INode dummy;
            if (!dummyNodes.TryGetValue(edge, out dummy))
            {
                S3Co node = new S3Co()
                {
                    Tag = A3tm.DummyNodeTag
                };
                node.A3C9(new zxAp<YxZ2>());
                node.Labels = qxAJ<sxyv>.OxA1;
                node.Layout = new SxoS(0.0, 0.0, 0.0, 0.0);
                node.Style = VoidNodeStyle.Instance;
                dummy = (INode) node;
                dummyNodes[edge] = dummy;
            }
            foreach (YxZ2 port in edge.S0yk)
            {
                YxZ2 dummyPort;
                if (!dummyPorts.TryGetValue(port, out dummyPort))
                {
                    // The port collection was built as a zxAp in the block above, so the cast
                    // succeeds.
                    List<YxZ2> ports = ((zxAp<YxZ2>) dummy.S0yk).exAD;
                    dummyPort = (YxZ2) new p3BL(dummy, port.m0yL)
                    {
                        Tag = port.Tag,
                        Style = port.Style
                    };
                    ports.Add(dummyPort);
                    dummyPorts[port] = dummyPort;
                }
            }
            return dummy;
        }

        /// <summary>
        /// Writes the edge with its own ports in an Edge-scope child context.
        /// </summary>
        private void WriteEdge(exai context, txO9 edge)
        {
            M3ui edgeContext = new M3ui(context, (object) edge);
            edgeContext.v0iU<S3Di>(kxfZ.axfN, S3Di.Edge);
            this.WriteEdge(edgeContext, edge, edge.SourcePort, edge.TargetPort);
        }

        /// <summary>
        /// Both ports must be owned by nodes, otherwise an ArgumentException is thrown.
        /// </summary>
        private void WriteEdge(exai context, txO9 edge, YxZ2 sourcePort, YxZ2 targetPort)
        {
            INode owner1 = sourcePort.Owner as INode;
            INode owner2 = targetPort.Owner as INode;
            if (owner1 == null || owner2 == null)
                throw new ArgumentException("Trying to write an edge-to-edge without dummy nodes");
            bool flag = !((context.i0Ln<GraphItemTypes>(kxfZ.Mxfo) & GraphItemTypes.Port) == GraphItemTypes.Port);
            string str1;
            // For a substituted end, the owner context carries the original port-owning edge under
            // ixfI. This mirrors the context WriteDummyNode uses, so both calls can yield the same
            // id.
            if (edge.SourcePort != null && sourcePort != edge.SourcePort)
            {
                M3ui ownerContext = new M3ui(context, sourcePort.Owner);
                ownerContext.v0iU<txO9>(kxfZ.ixfI, edge.SourcePort.Owner as txO9);
                str1 = this.IdProvider.L0Ny((exai) ownerContext, owner1);
            }
            else
                str1 = this.IdProvider.L0Ny(context, owner1);
            string str2;
            if (edge.TargetPort != null && targetPort != edge.TargetPort)
            {
                M3ui ownerContext = new M3ui(context, targetPort.Owner);
                ownerContext.v0iU<txO9>(kxfZ.ixfI, edge.TargetPort.Owner as txO9);
                str2 = this.IdProvider.L0Ny((exai) ownerContext, owner2);
            }
            else
                str2 = this.IdProvider.L0Ny(context, owner2);
            string str3 = this.IdProvider.X0NZ(context, edge);
            context.o0Lm.N0y3("edge", "http://graphml.graphdrawing.org/xmlns");
            K3zz.UVWW(context.o0Lm, "id", str3);
            K3zz.UVWW(context.o0Lm, "source", str1);
            K3zz.UVWW(context.o0Lm, "target", str2);
            // The sourceport and targetport attributes name the edge's original ports, not the
            // dummy copies.
            if (flag)
            {
                string str = this.IdProvider.q0Nl(context, edge.SourcePort);
                K3zz.UVWW(context.o0Lm, "sourceport", str);
                string str4 = this.IdProvider.q0Nl(context, edge.TargetPort);
                K3zz.UVWW(context.o0Lm, "targetport", str4);
            }
            this.events.e(this.events, new s3zs(context, (Hx6x) edge));
            // All edge data follows the edge's attributes, with no content to place between them.
            foreach (A3tm.KeyHandlerEntry entry in (IEnumerable<A3tm.KeyHandlerEntry>) this.keyHandlers[S3Di.Edge])
                this.WriteData(context, entry.KeyId, entry.Handler);
            this.events.t3us(this.events, new s3zs(context, (Hx6x) edge));
            context.o0Lm.Y0ye();
        }

        /// <summary>
        /// Places ports and any nested graph before the first Node data whose y0NS is positive.
        /// </summary>
        private void WriteNode(exai context, INode node)
        {
            string str = this.IdProvider.L0Ny(context, node);
            context.o0Lm.N0y3("node", "http://graphml.graphdrawing.org/xmlns");
            K3zz.UVWW(context.o0Lm, "id", str);
            this.events.U3um(this.events, new s3zs(context, (Hx6x) node));
            bool contentWritten = false;
            foreach (A3tm.KeyHandlerEntry entry in (IEnumerable<A3tm.KeyHandlerEntry>) this.keyHandlers[S3Di.Node])
            {
                if (!contentWritten && (int) entry.Handler.y0NS() > 0)
                {
                    this.WriteNodeContent(context, node);
                    contentWritten = true;
                }
                this.WriteData(context, entry.KeyId, entry.Handler);
            }
            if (!contentWritten)
                this.WriteNodeContent(context, node);
            this.events.d(this.events, new s3zs(context, (Hx6x) node));
            context.o0Lm.Y0ye();
        }

        /// <summary>
        /// Writes only the id, the EdgeReference data and the edge's own ports. It raises no node
        /// events and writes no other Node data.
        /// </summary>
        private void WriteDummyNode(exai context, [Fxfb] INode node, [Fxfb] Lx9w portOwner)
        {
            M3ui nodeContext = new M3ui(context, (object) node);
            string id = this.IdProvider.L0Ny((exai) nodeContext, node);
            context.o0Lm.N0y3("node", "http://graphml.graphdrawing.org/xmlns");
            K3zz.UVWW(context.o0Lm, "id", id);
            this.WriteData(context, this.edgeReferenceEntry.KeyId, this.edgeReferenceEntry.Handler);
            this.WritePorts(context, portOwner);
            context.o0Lm.Y0ye();
        }

        private void WriteNodeContent(exai context, INode node)
        {
            // When z0jh holds for the node, its nested graph is written inside the node element,
            // before its ports.
            if (context.bS27.z0jh(node))
                this.WriteGraph(context, context.bS27);
            if ((context.i0Ln<GraphItemTypes>(kxfZ.Mxfo) & GraphItemTypes.Port) != GraphItemTypes.Port)
                this.WritePorts(context, (Lx9w) node);
        }

        private void WritePorts(exai context, Lx9w owner)
        {
            foreach (YxZ2 port in owner.S0yk)
                this.WritePort(context, port);
        }

        /// <summary>
        /// Names the port through the provider in a Port-scope context, then writes all Port data
        /// between two events.
        /// </summary>
        private void WritePort(exai context, YxZ2 port)
        {
            M3ui portContext = new M3ui(context, (object) port);
            portContext.v0iU<S3Di>(kxfZ.axfN, S3Di.Port);
            string name = this.IdProvider.q0Nl((exai) portContext, port);
            portContext.v0iU<S3Di>(kxfZ.axfN, S3Di.Port);
            portContext.h0Ls().N0y3("port", "http://graphml.graphdrawing.org/xmlns");
            K3zz.UVWW(portContext.h0Ls(), "name", name);
            this.events.U3un(this.events, new s3zs(portContext, (Hx6x) port));
            foreach (A3tm.KeyHandlerEntry entry in (IEnumerable<A3tm.KeyHandlerEntry>) this.keyHandlers[S3Di.Port])
                this.WriteData(portContext, entry.KeyId, entry.Handler);
            this.events.r3uF(this.events, new s3zs(portContext, (Hx6x) port));
            portContext.h0Ls().Y0ye();
        }

        /// <summary>
        /// Pairs a handler with the key id that WriteKeys assigns later. Only KeyId can change
        /// after construction.
        /// </summary>
        private class KeyHandlerEntry
        {
            private w3DD handler;
            private string keyId;

            public KeyHandlerEntry(w3DD handler, string keyId)
            {
                this.Handler = handler;
                this.KeyId = keyId;
            }

            public w3DD Handler
            {
                get { return this.handler; }
                private set { this.handler = value; }
            }

            public string KeyId
            {
                get { return this.keyId; }
                set { this.keyId = value; }
            }
        }

        /// <summary>
        /// Holds the edge data gathered once per document by CollectEdgeInfo.
        /// </summary>
        private class EdgeInfo
        {
            private bool hasEdgeToEdgeConnections;
            private V3BR<INode, IList<txO9>> edgesByAncestor = (V3BR<INode, IList<txO9>>) new u3YR<INode, IList<txO9>>();
            private IList<txO9> edgesWithPorts = (IList<txO9>) new List<txO9>();

            public bool HasEdgeToEdgeConnections
            {
                get { return this.hasEdgeToEdgeConnections; }
                set { this.hasEdgeToEdgeConnections = value; }
            }

            public V3BR<INode, IList<txO9>> EdgesByAncestor
            {
                get { return this.edgesByAncestor; }
            }

            public IList<txO9> EdgesWithPorts
            {
                get { return this.edgesWithPorts; }
            }
        }

        /// <summary>
        /// Writes, on dummy nodes, the id of the edge that owns the dummy's ports. It is named
        /// "EdgeReference" and registered under its own namespace URI.
        /// </summary>
        private class EdgeReferenceHandler : M3uL<INode, string>
        {
            public EdgeReferenceHandler()
                : base("EdgeReference")
            {
                this.k3Dd("http://www.zaldania.com/xml/jalsatro-common/2.0/EdgeReference");
                this.L3Dq = false;
            }

            /// <summary>
            /// Returns true to skip the data whenever no edge is stored under ixfI, which is the
            /// case for every node except a dummy one.
            /// </summary>
            public override bool D0NG(exai context)
            {
                return context.i0Ln<txO9>(kxfZ.ixfI) == null;
            }

            /// <summary>
            /// Gets the edge id from the context's id provider, in a child context that holds the
            /// edge.
            /// </summary>
            protected override string GetValue(exai context, INode node)
            {
                txO9 edge = context.i0Ln<txO9>(kxfZ.ixfI);
                f3DX provider = PxaH.ixa1<f3DX>(context);
                M3ui edgeContext = new M3ui(context);
                edgeContext.v0iU<txO9>(kxfZ.ixfI, edge);
                return provider.X0NZ((exai) edgeContext, edge);
            }

            /// <summary>
            /// Values that match Y3DF.W3nS go to x0y0, and all other values go to C0yG.
            /// </summary>
            protected override void WriteValueCore(exai context, string value)
            {
                if (Y3DF.W3nS.IsMatch(value))
                    context.o0Lm.x0y0(value);
                else
                    context.o0Lm.C0yG(value);
            }
        }
    }
}
