/*
 * Builds a min-cost flow network from a planar embedding and optional per-node bundle orders,
 * solves it, and writes the flows back as angle values and bend strings per edge. Oj5u drives a
 * run: it creates bundleStartEdges, then either applies presetOrder or builds, applies and
 * releases its own order map. GjoM builds the network: a source and sink, port and vertex nodes,
 * one node per face, and dart and crossing nodes around each node. It also fills the shared edge
 * maps (tVT8, WVTI, vVTs, hVTa, xVTD, kandinskyBendEdges, aVTf, DVTw). bjoN reads those maps after
 * solving and then releases them, so it depends on a preceding GjoM on the same instance.
 */
namespace qAP9
{
    using System.Text;

    internal class mVTb : xVTt
    {
        /// <summary>
        /// Order lists per node (qqOh of sV0v). GjoM reads them without null checks for every
        /// bundle node, for every non-bundle node when this is set, and for the target of every
        /// marked edge.
        /// </summary>
        protected NqCc JVT5;
        
        /// <summary>
        /// Per-edge weight. It prices each face-to-face link and both crossing edges at a dart, and
        /// is replaced through a(IDataProvider).
        /// </summary>
        protected IDataProvider uVTo;
        
        protected bool eVTW;
        
        /// <summary>
        /// Network edge that lets flow bend a marked edge into its bundle, keyed by that marked
        /// edge. GjoM fills it, the bundle pass reprices it, and bjoN reads and releases it.
        /// </summary>
        private XqXT kandinskyBendEdges;
        /// <summary>
        /// Per bundle node, the edge recorded as the bundle start in phase 0. Oj5u creates it and
        /// releases it only at the end, because GjoM writes it and bjoN reads it.
        /// </summary>
        private NqCc bundleStartEdges;
        private XqXT presetOrder;
        /// <summary>
        /// Edges whose bend side is looked up in the order list at their target; null disables
        /// every marked-edge step.
        /// </summary>
        private XqXT markedEdges;
        /// <summary>
        /// Gates the TV6R.a call in Oj5u.
        /// </summary>
        private bool enabled;
        
        public mVTb() : base()
        {
            // With this default every edge weighs 1, so links and crossings cost the same until
            // a(IDataProvider) replaces it.
            uVTo = new UnitWeight();
        }
        
        /// <summary>
        /// When non-null, Oj5u passes this map to c() and skips building, applying and releasing an
        /// order map of its own.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public virtual void a(XqXT value)
        {
            presetOrder = value;
        }
        
        /// <summary>
        /// Setting null turns off bend-side lookup, Kandinsky bend edges and the bend move in bjoN.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public virtual void b(XqXT value)
        {
            markedEdges = value;
        }
        
        [System.Runtime.CompilerServices.SpecialName]
        public virtual void a(IDataProvider value)
        {
            uVTo = value;
        }
        
        /// <summary>
        /// Once set, phase 1 adds a bundle node per order at every non-bundle node.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public virtual void a(NqCc value)
        {
            JVT5 = value;
        }
        
        [System.Runtime.CompilerServices.SpecialName]
        public virtual void a(bool value)
        {
            eVTW = value;
        }
        
        /// <summary>
        /// Read by Oj5u before it calls TV6R.a.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public override bool gr()
        {
            return enabled;
        }
        
        [System.Runtime.CompilerServices.SpecialName]
        public override void gs(bool value)
        {
            enabled = value;
        }
        
        /// <summary>
        /// presetOrder, when present, is never passed to Fjbv here; only the locally created order
        /// map is released.
        /// </summary>
        public override void Oj5u()
        {
            fV0V = gqw7.d();
            EV0q = khli.shl7(WVTL);
            bundleStartEdges = WVTL.IjbT();
            if (presetOrder != null) {
                c(presetOrder);
            } else {
                XqXT order = WVTL.Cjb0();
                c(order);
                // The edge argument is the first element of a fresh edge cursor from WVTL.
                lVTn.a(order, WVTL.Cjbp().SjnK, VVeD.rVe8);
                // `&&` means this.a(WVTL) is evaluated only when enabled is set.
                if (gr() && this.a(WVTL)) {
                    TV6R.a(lVTn);
                }
                WVTL.Fjbv(order);
            }
            // Released last, after the whole run has used it.
            WVTL.Djb6(bundleStartEdges);
        }
        
        /// <summary>
        /// Without any bundle this defers to base.a. With a bundle it instead fixes values on
        /// qualifying degree-four nodes, and nodeOrder is not used.
        /// </summary>
        protected override void Ijoi(XqXT nodeOrder)
        {
            bool hasBundles = false;
            gqJh nodes = WVTL.Vjbm();
            // Stops at the first node that has a non-empty order list or passes lVTn.sj2T; if
            // neither is found, hasBundles stays false.
            while (nodes.vj5N()) {
                rAp6 node = nodes.qjnJ;
                qqOh orders;
                if (JVT5 == null) {
                    orders = null;
                } else {
                    orders = (qqOh)JVT5.Get(node);
                }
                if (orders != null && !orders.kqOp()) {
                    hasBundles = true;
                    break;
                }
                if (lVTn.sj2T(node)) {
                    hasBundles = true;
                    break;
                }
                nodes.fj57();
            }
            if (!hasBundles) {
                base.a(lVTn, nodeOrder);
                return;
            }
            //  nodes of degree four whose opposite edges share a face are fixed
            gqJh candidates = WVTL.Vjbm();
            while (candidates.vj5N()) {
                rAp6 node = candidates.qjnJ;
                // A null JVT5 makes HasRelevantBundle return false, so without order lists every
                // degree-four node that fails sj2T qualifies.
                if (node.EApx() == 4 && !lVTn.sj2T(node) && !HasRelevantBundle(node, (IDataProvider)JVT5)) {
                    zaldaNia.Algorithms.Edge first = node.GApt;
                    zaldaNia.Algorithms.Edge second = node.LApa;
                    // Faces are compared by reference. When GApt and LApa lie on the same face,
                    // both get value 2.
                    if ((object)lVTn.d(first) == (object)lVTn.d(second)) {
                        lVTn.a(first, 2);
                        lVTn.a(second, 2);
                    }
                }
                candidates.fj57();
            }
        }
        
        /// <summary>
        /// Null or empty order lists are not relevant, and two or more orders always are. A single
        /// order counts unless its b() is 3 and its edge cursor ends on the edge it started with.
        /// Example: a cursor yielding e1,e2,e1 gives false; e1,e2 gives true.
        /// </summary>
        private static bool HasRelevantBundle(rAp6 node, IDataProvider pathOrders)
        {
            qqOh orders;
            if (pathOrders == null) {
                orders = null;
            } else {
                orders = (qqOh)pathOrders.Get(node);
            }
            if (orders == null || orders.kqOp()) {
                return false;
            }
            if (orders.Count != 1) {
                return true;
            }
            sV0v order = (sV0v)orders[0];
            if (order.b() != 3) {
                return true;
            }
            //  a bundle with a direction change counts only if it does not end where it starts
            fqJR bundle = order.c();
            // last is advanced through every later element, so it ends as the final one. A
            // one-element cursor leaves first == last, which returns false.
            zaldaNia.Algorithms.Edge first = bundle.SjnK;
            zaldaNia.Algorithms.Edge last = bundle.SjnK;
            bundle.fj57();
            while (bundle.vj5N()) {
                last = bundle.SjnK;
                bundle.fj57();
            }
            return (object)first != (object)last;
        }
        
        /// <summary>
        /// Adds all nodes and edges to network, records capacities as zV6L constraints and costs in
        /// costs, and names nodes through labels. terminals needs at least two slots: source at 0,
        /// sink at 1. Returns the total units placed on source-outgoing edges.
        /// </summary>
        protected override int GjoM(zaldaNia.Algorithms.Graph network, XqXT costs, Lqf3 constraints, rAp6[] terminals, NqCc labels, Lqf3 constraintGroups)
        {
            tVT8 = WVTL.Cjb0();
            WVTI = WVTL.Cjb0();
            vVTs = WVTL.Cjb0();
            hVTa = WVTL.Cjb0();
            xVTD = WVTL.Cjb0();
            kandinskyBendEdges = WVTL.Cjb0();
            // Per original edge, the network node where its angle flow enters a face: a split
            // port, a bundle node or the vertex of its node.
            XqXT portNodes = WVTL.Cjb0();
            BVuo faceNodes = lVTn.BjeZ();
            DVTw = network.Cjb0();
            aVTf = network.Cjb0();
            rAp6 source = network.tjbA();
            labels.Set(source, "S");
            rAp6 sink = network.tjbA();
            labels.Set(sink, "T");
            terminals[0] = source;
            terminals[1] = sink;
            int supply = 0;
            
            // Per marked edge: 1 when the matching order has b() 0, 2 when b() is 2, and 0
            // otherwise. The dart step reads it to choose the right or left crossing node.
            XqXT bendSides = WVTL.Cjb0();
            
            if (markedEdges != null) {
                fqJR edges = WVTL.Cjbp();
                while (edges.vj5N()) {
                    zaldaNia.Algorithms.Edge edge = edges.SjnK;
                    
                    if (markedEdges.GetBool(edge)) {
                        qqOh orders = (qqOh)JVT5.Get(edge.Target);
                        zaldaNia.Algorithms.Edge reverse = lVTn.c(edge);
                        
                        WVYw orderCursor = orders.Cursor();
                        while (orderCursor.vj5N()) {
                            sV0v order = (sV0v)orderCursor.sj55;
                            // An order matches when its first bundle edge is, by reference, the
                            // reverse of edge; if several match, the last one wins.
                            if ((object)order.c().SjnK == (object)reverse) {
                                if (order.b() == 0) {
                                    bendSides.SetInt(edge, 1);
                                } else if (order.b() == 2) {
                                    bendSides.SetInt(edge, 2);
                                } else {
                                    bendSides.SetInt(edge, 0);
                                }
                            }
                            orderCursor.fj57();
                        }
                    }
                    edges.fj57();
                }
            }
            
            //  phase 0: split bundles
            gqJh bundleNodes = WVTL.Vjbm();
            // The last order with b() 0 sets last to its cursor's first element and first to the
            // element after wj5d(). Without such an order, first stays null.
            while (bundleNodes.vj5N()) {
                rAp6 node = bundleNodes.qjnJ;
                if (lVTn.sj2T(node)) {
                    zaldaNia.Algorithms.Edge first = null;
                    zaldaNia.Algorithms.Edge last = null;
                    WVYw orderCursor = ((qqOh)JVT5.Get(node)).Cursor();
                    while (orderCursor.vj5N()) {
                        sV0v order = (sV0v)orderCursor.sj55;
                        if (order.b() == 0) {
                            fqJR bundle = order.c();
                            last = bundle.SjnK;
                            bundle.wj5d();
                            first = bundle.SjnK;
                        }
                        orderCursor.fj57();
                    }
                    
                    // Each incident edge gets its own port with one unit from the source. The
                    // array has two slots, so this branch needs at most two incident edges; with
                    // two edges, supply grows by 2.
                    if (first == null) {
                        rAp6[] ports = new rAp6[2];
                        int index = 0;
                        fqJR incident = node.BApE(null);
                        while (incident.vj5N()) {
                            zaldaNia.Algorithms.Edge edge = incident.SjnK;
                            ports[index] = network.tjbA();
                            zaldaNia.Algorithms.Edge supplyEdge = network.fjbV(source, ports[index]);
                            costs.Set(supplyEdge, (object)xVTt.sVTy);
                            constraints.Add(new zV6L(supplyEdge, 1));
                            supply++;
                            portNodes.Set(edge, ports[index]);
                            index++;
                            incident.fj57();
                        }
                    } else {
                        //  first segment split, from the source to the first port
                        rAp6[] ports = new rAp6[2];
                        zaldaNia.Algorithms.Edge edge = first;
                        // Walks two steps from first through lVTn.b().p, giving each edge a port.
                        // Only the step that lands on last gets a supply edge of 2; if neither
                        // step reaches last, this node adds no supply.
                        for (int index = 0; index < 2; index++) {
                            ports[index] = network.tjbA();
                            portNodes.Set(edge, ports[index]);
                            if ((object)edge == (object)last) {
                                zaldaNia.Algorithms.Edge supplyEdge = network.fjbV(source, ports[index]);
                                costs.Set(supplyEdge, (object)xVTt.sVTy);
                                constraints.Add(new zV6L(supplyEdge, 2));
                                supply += 2;
                            }
                            edge = lVTn.b().p(edge);
                        }
                        // Connects the second port to the first with constraint 1; last is then
                        // recorded as the bundle start that bjoN later adjusts.
                        zaldaNia.Algorithms.Edge portEdge = network.fjbV(ports[1], ports[0]);
                        constraints.Add(new zV6L(portEdge, 1));
                        bundleStartEdges.Set(node, last);
                    }
                }
                
                bundleNodes.fj57();
            }
            
            //  phase 1: split vertices
            gqJh vertexNodes = WVTL.Vjbm();
            while (vertexNodes.vj5N()) {
                rAp6 node = vertexNodes.qjnJ;
                if (!lVTn.sj2T(node)) {
                    rAp6 vertex = network.tjbA();
                    labels.Set(vertex, "V(" + node + ")");
                    // Example: YAp5() 3 leaves 1 unit of supply, and YAp5() 6 leaves a demand of 2
                    // through the sink, before the bundle orders adjust it.
                    int slack = 4 - node.YAp5();
                    if (JVT5 != null) {
                        WVYw orderCursor = ((qqOh)JVT5.Get(node)).Cursor();
                        while (orderCursor.vj5N()) {
                            sV0v order = (sV0v)orderCursor.sj55;
                            rAp6 bundleNode = network.tjbA();
                            // The bundle node has an in-edge to the vertex limited by node.YAp5()
                            // and an out-edge limited by 3, both priced by order.a().
                            zaldaNia.Algorithms.Edge inEdge = network.fjbV(bundleNode, vertex);
                            costs.Set(inEdge, (object)order.a());
                            constraints.Add(new zV6L(inEdge, node.YAp5()));
                            zaldaNia.Algorithms.Edge outEdge = network.fjbV(vertex, bundleNode);
                            costs.Set(outEdge, (object)order.a());
                            constraints.Add(new zV6L(outEdge, 3));
                            // Example: b() 3 and d() 1 give 2 units from source to the bundle node
                            // and lower the vertex slack by 2. A negative value instead sends the
                            // difference to the sink.
                            int bundleSlack = order.b() - order.d();
                            //  slack of a bundle acts like a bend
                            slack -= bundleSlack;
                            if (bundleSlack > 0) {
                                zaldaNia.Algorithms.Edge slackEdge = network.fjbV(source, bundleNode);
                                costs.Set(slackEdge, (object)xVTt.sVTy);
                                constraints.Add(new zV6L(slackEdge, bundleSlack));
                                supply += bundleSlack;
                            } else if (bundleSlack < 0) {
                                zaldaNia.Algorithms.Edge slackEdge = network.fjbV(bundleNode, sink);
                                costs.Set(slackEdge, (object)xVTt.sVTy);
                                constraints.Add(new zV6L(slackEdge, -bundleSlack));
                            }
                            
                            fqJR bundle = order.c();
                            // Skips the bundle's first edge; every later edge uses the bundle node
                            // as its port.
                            bundle.fj57();
                            while (bundle.vj5N()) {
                                portNodes.Set(bundle.SjnK, bundleNode);
                                bundle.fj57();
                            }
                            orderCursor.fj57();
                        }
                    }
                    
                    //  every remaining edge at the node gets the vertex as its port
                    fqJR incident = node.BApE(null);
                    while (incident.vj5N()) {
                        zaldaNia.Algorithms.Edge edge = incident.SjnK;
                        // Edges already assigned to a bundle node keep it; all others, including
                        // each bundle's first edge, use the vertex.
                        if ((rAp6)portNodes.Get(edge) == null) {
                            portNodes.Set(edge, vertex);
                        }
                        incident.fj57();
                    }
                    
                    // The slack left after all orders decides between supply and sink demand; zero
                    // adds neither.
                    if (slack > 0) {
                        zaldaNia.Algorithms.Edge slackEdge = network.fjbV(source, vertex);
                        costs.Set(slackEdge, (object)xVTt.sVTy);
                        constraints.Add(new zV6L(slackEdge, slack));
                        supply += slack;
                    }
                    if (slack < 0) {
                        zaldaNia.Algorithms.Edge slackEdge = network.fjbV(vertex, sink);
                        costs.Set(slackEdge, (object)xVTt.sVTy);
                        constraints.Add(new zV6L(slackEdge, -slack));
                    }
                }
                vertexNodes.fj57();
            }
            
            //  one node per face, small faces supply and large faces consume
            int faceIndex = 0;
            FVuA faces = lVTn.c();
            while (faces.vj5N()) {
                VVY4 face = faces.eu();
                rAp6 faceNode = network.tjbA();
                labels.Set(faceNode, "F(" + faceIndex++ + ")");
                // Inner faces with fewer than 4 edges supply 4 minus their size, and larger ones
                // demand size minus 4. Example: 3 edges supply 1, 6 edges demand 2, and 4 edges
                // add nothing.
                if (face.b().lj5o < 4 && (object)lVTn.d() != (object)face) {
                    zaldaNia.Algorithms.Edge slackEdge = network.fjbV(source, faceNode);
                    costs.Set(slackEdge, (object)xVTt.sVTy);
                    constraints.Add(new zV6L(slackEdge, 4 - face.b().lj5o));
                    supply += 4 - face.b().lj5o;
                }
                if (face.b().lj5o > 4 && (object)lVTn.d() != (object)face) {
                    zaldaNia.Algorithms.Edge slackEdge = network.fjbV(faceNode, sink);
                    costs.Set(slackEdge, (object)xVTt.sVTy);
                    constraints.Add(new zV6L(slackEdge, face.b().lj5o - 4));
                }
                // The face equal to lVTn.d() always demands size plus 4; for example, 5 edges
                // demand 9.
                if ((object)lVTn.d() == (object)face) {
                    zaldaNia.Algorithms.Edge slackEdge = network.fjbV(faceNode, sink);
                    costs.Set(slackEdge, (object)xVTt.sVTy);
                    constraints.Add(new zV6L(slackEdge, face.b().lj5o + 4));
                }
                faceNodes.nj5K(face, faceNode);
                faces.fj57();
            }
            
            FVuA linkFaces = lVTn.c();
            while (linkFaces.vj5N()) {
                VVY4 face = linkFaces.eu();
                rAp6 faceNode = (rAp6)faceNodes.Get(face);
                fqJR faceEdges = face.b();
                while (faceEdges.vj5N()) {
                    zaldaNia.Algorithms.Edge edge = faceEdges.SjnK;
                    // The neighbouring face is the face of the reverse edge lVTn.c(edge).
                    VVY4 opposite = lVTn.d(lVTn.c(edge));
                    //  link to the face on the other side
                    rAp6 oppositeNode = (rAp6)faceNodes.Get(opposite);
                    zaldaNia.Algorithms.Edge link = network.fjbV(faceNode, oppositeNode);
                    costs.Set(link, (object)uVTo.GetInt(edge));
                    vVTs.Set(edge, link);
                    // The link is bounded only by int.MaxValue and priced by uVTo. vVTs keeps it
                    // for the bend strings in bjoN.
                    constraints.Add(new zV6L(link, int.MaxValue));
                    //  the port node of the edge
                    rAp6 port = (rAp6)portNodes.Get(edge);
                    zaldaNia.Algorithms.Edge angleEdge = network.fjbV(port, faceNode);
                    costs.Set(angleEdge, (object)xVTt.sVTy);
                    // Flow from the edge's port into its face is limited to 0 when the source
                    // passes lVTn.e, and to 3 otherwise. tVT8 keeps this edge for the angle value
                    // in bjoN.
                    if (lVTn.e(edge.Source)) {
                        constraints.Add(new zV6L(angleEdge, 0));
                    } else {
                        constraints.Add(new zV6L(angleEdge, 3));
                    }
                    tVT8.Set(edge, angleEdge);
                    faceEdges.fj57();
                }
                linkFaces.fj57();
            }
            
            //  darts for every node
            XqXT dartNodes = WVTL.Cjb0();
            // Collects every left and right crossing node for the cost shift at the end.
            Lqf3 crossingNodes = new Lqf3();
            gqJh nodeCursor = WVTL.Vjbm();
            while (nodeCursor.vj5N()) {
                rAp6 node = nodeCursor.qjnJ;
                if (!IsAuxiliaryNode(node)) {
                    // With PVTS unset every non-auxiliary node gets darts; with it set, only nodes
                    // whose YAp5() exceeds 4.
                    if (!PVTS || node.YAp5() > 4) {
                        fqJR incident = node.BApE(null);
                        while (incident.vj5N()) {
                            zaldaNia.Algorithms.Edge edge = incident.SjnK;
                            // Each incident edge gets a dart node feeding its port with constraint
                            // 1; WVTI keeps that dart edge for bjoN.
                            rAp6 dartNode = network.tjbA();
                            rAp6 port = (rAp6)portNodes.Get(edge);
                            labels.Set(dartNode, "H(" + node.mApJ() + "," + labels.Get(faceNodes.Get(lVTn.d(edge))) + ")");
                            dartNodes.Set(edge, dartNode);
                            zaldaNia.Algorithms.Edge dartEdge = network.fjbV(dartNode, port);
                            costs.Set(dartEdge, (object)xVTt.sVTy);
                            constraints.Add(new zV6L(dartEdge, 1));
                            WVTI.Set(edge, dartEdge);
                            incident.fj57();
                        }
                        // After nj5c the loop runs XApW() times, stepping with qjnW, so each step
                        // pairs an edge (previous) with the next one (current) around the node.
                        incident.nj5c();
                        zaldaNia.Algorithms.Edge current = incident.SjnK;
                        zaldaNia.Algorithms.Edge previous = null;
                        zaldaNia.Algorithms.Edge lastLeft = null;
                        zaldaNia.Algorithms.Edge lastRight = null;
                        zaldaNia.Algorithms.Edge firstLeft = null;
                        zaldaNia.Algorithms.Edge firstRight = null;
                        Lqf3 group = new Lqf3();
                        for (int index = 0; index < node.XApW(); index++) {
                            incident.qjnW();
                            previous = current;
                            current = incident.SjnK;
                            VVY4 currentFace = lVTn.d(current);
                            VVY4 previousFace = lVTn.d(previous);
                            //  for each crossing put a node to the left and one to the right of the edge
                            rAp6 leftNode = network.tjbA();
                            rAp6 rightNode = network.tjbA();
                            crossingNodes.Add(leftNode);
                            crossingNodes.Add(rightNode);
                            labels.Set(leftNode, "NC-L (" + previous.Target + "," + node + ")");
                            labels.Set(rightNode, "NC-R (" + previous.Target + "," + node + ")");
                            int weight = uVTo.GetInt(previous);
                            // The left node is fed from the face of current and the right node
                            // from the face of previous; both edges cost the weight of previous
                            // and are limited to 1.
                            zaldaNia.Algorithms.Edge leftEdge = network.fjbV((rAp6)faceNodes.Get(currentFace), leftNode);
                            costs.SetInt(leftEdge, weight);
                            constraints.Add(new zV6L(leftEdge, 1));
                            xVTD.Set(previous, leftEdge);
                            zaldaNia.Algorithms.Edge rightEdge = network.fjbV((rAp6)faceNodes.Get(previousFace), rightNode);
                            costs.SetInt(rightEdge, weight);
                            constraints.Add(new zV6L(rightEdge, 1));
                            hVTa.Set(previous, rightEdge);
                            //  connect the crossings to the darts
                            zaldaNia.Algorithms.Edge leftDart = network.fjbV(leftNode, (rAp6)dartNodes.Get(previous));
                            costs.Set(leftDart, (object)xVTt.sVTy);
                            zaldaNia.Algorithms.Edge rightDart = network.fjbV(rightNode, (rAp6)dartNodes.Get(current));
                            costs.Set(rightDart, (object)xVTt.sVTy);
                            if (lastLeft != null) {
                                aVTf.Set(leftDart, lastLeft);
                                DVTw.Set(lastLeft, leftDart);
                            }
                            if (lastRight != null) {
                                DVTw.Set(rightDart, lastRight);
                                aVTf.Set(lastRight, rightDart);
                            }
                            lastRight = rightDart;
                            lastLeft = leftDart;
                            //  keep these for the border
                            if (firstRight == null) {
                                firstRight = lastRight;
                            }
                            if (firstLeft == null) {
                                firstLeft = lastLeft;
                            }
                            
                            // One constraint of 1 spans both darts of a step. All constraints of
                            // one node form a single group added to constraintGroups.
                            zV6L crossing = new zV6L(1);
                            crossing.a(rightDart);
                            crossing.a(leftDart);
                            constraints.Add(crossing);
                            group.Add(crossing);
                            // Only marked edges whose target passes sj2T get a bend edge.
                            // bendSides 2 picks the left node, 1 the right node, 0 none, and any
                            // other value throws.
                            if (markedEdges != null && markedEdges.GetBool(previous) && lVTn.sj2T(previous.Target)) {
                                rAp6 bendNode = null;
                                if (bendSides.GetInt(previous) == 2) {
                                    bendNode = leftNode;
                                } else if (bendSides.GetInt(previous) == 1) {
                                    bendNode = rightNode;
                                } else if (bendSides.GetInt(previous) == 0) {
                                    //  created by the bundle splitting step
                                    bendNode = null;
                                } else {
                                    throw new System.Exception("Cannot assign kandinsky bend !!!!! " + previous);
                                }
                                // Requires a bundle start recorded in phase 0 for the target; the
                                // start port is the port of the edge that follows that start edge
                                // through lVTn.b().p.
                                if (bendNode != null && previous != null && bundleStartEdges.Get(previous.Target) != null) {
                                    rAp6 startPort = (rAp6)portNodes.Get(lVTn.b().p((zaldaNia.Algorithms.Edge)bundleStartEdges.Get(previous.Target)));
                                    zaldaNia.Algorithms.Edge bendEdge = network.fjbV(startPort, bendNode);
                                    costs.SetInt(bendEdge, weight);
                                    constraints.Add(new zV6L(bendEdge, 1));
                                    kandinskyBendEdges.Set(previous, bendEdge);
                                }
                            }
                        }
                        constraintGroups.Add(group);
                        aVTf.Set(firstLeft, lastLeft);
                        DVTw.Set(lastLeft, firstLeft);
                        DVTw.Set(firstRight, lastRight);
                        aVTf.Set(lastRight, firstRight);
                    }
                }
                nodeCursor.fj57();
            }
            
            gqJh bundleCursor = WVTL.Vjbm();
            while (bundleCursor.vj5N()) {
                rAp6 node = bundleCursor.qjnJ;
                if (lVTn.sj2T(node)) {
                    qqOh orders = (qqOh)JVT5.Get(node);
                    // Large default, used when the node has no order with b() 2.
                    int directionChangeCost = 1073741823;
                    WVYw orderCursor = orders.Cursor();
                    while (orderCursor.vj5N()) {
                        sV0v order = (sV0v)orderCursor.sj55;
                        int cost = gqw7.b((System.IConvertible)order.a());
                        fqJR bundle = order.c();
                        bundle.fj57();
                        // The cursor was advanced once, so this prices the angle edge of each
                        // bundle's second edge with gqw7.b(order.a()).
                        zaldaNia.Algorithms.Edge angleEdge = (zaldaNia.Algorithms.Edge)tVT8.Get(bundle.SjnK);
                        //  weight for the bend links
                        costs.SetInt(angleEdge, cost);
                        if (order.b() == 2) {
                            directionChangeCost = cost;
                        }
                        orderCursor.fj57();
                    }
                    fqJR incident = node.BApE(null);
                    while (incident.vj5N()) {
                        // Bend edges are keyed by the marked edge pointing into the node, which is
                        // found as lVTn.c of each incident edge.
                        zaldaNia.Algorithms.Edge bendEdge = (zaldaNia.Algorithms.Edge)kandinskyBendEdges.Get(lVTn.c(incident.SjnK));
                        if (bendEdge != null) {
                            costs.SetInt(bendEdge, directionChangeCost);
                        }
                        incident.fj57();
                    }
                }
                bundleCursor.fj57();
            }
            
            for (int index = 0; index < crossingNodes.Count; index++) {
                rAp6 crossingNode = (rAp6)crossingNodes[index];
                // On a crossing node with at most one edge in each count, a positive cost on CApn
                // moves to GApt when GApt costs 0. Example: 1 and 0 become 0 and 1, leaving the
                // sum unchanged.
                if (crossingNode.YAp5() <= 1 && crossingNode.XApW() <= 1 && costs.GetInt(crossingNode.CApn) > 0 && costs.GetInt(crossingNode.GApt) == 0) {
                    costs.SetInt(crossingNode.GApt, costs.GetInt(crossingNode.CApn));
                    costs.SetInt(crossingNode.CApn, 0);
                }
            }
            
            // bundleStartEdges is not released here because bjoN still needs it.
            WVTL.Fjbv(dartNodes);
            WVTL.Fjbv(portNodes);
            WVTL.Fjbv(bendSides);
            return supply;
        }
        
        protected static readonly System.Nullable<int> BVTg = new System.Nullable<int>(2);
        
        /// <summary>
        /// Solves the network, then for every edge builds a bend string and sets its angle value.
        /// Next it moves bends at bundle nodes onto the bundle start. Finally it releases the maps
        /// GjoM created and returns the solver result.
        /// </summary>
        protected override double bjoN(zaldaNia.Algorithms.Graph network, int supply, XqXT costs, rAp6[] terminals, Lqf3 constraints, Lqf3 constraintGroups, XqXT shapes, NqCc labels)
        {
            nqat watch = new nqat();
            XqXT flow = network.Cjb0();
            double result = -1d;
            // The solver receives the dart chains aVTf and DVTw and the per-node constraint groups
            // built in GjoM.
            result = PVT4.NjoT(network, terminals[0], terminals[1], costs, flow, supply, constraints, constraintGroups, aVTf, DVTw);
            watch.fqaL();
            fqJR edges = WVTL.Cjbp();
            while (edges.vj5N()) {
                zaldaNia.Algorithms.Edge edge = edges.SjnK;
                zaldaNia.Algorithms.Edge reverse = lVTn.c(edges.SjnK);
                // The shape joins the flows of this edge's crossing and link edges with those of
                // its reverse, in mirrored order. An edge and its reverse therefore describe the
                // same bends, and cVTZ is halved at the end.
                StringBuilder shape = new StringBuilder();
                object leftEdge = xVTD.Get(edge);
                object rightEdge = hVTa.Get(edge);
                int leftFlow = leftEdge == null ? 0 : flow.GetInt(leftEdge);
                int rightFlow = rightEdge == null ? 0 : flow.GetInt(rightEdge);
                xVTt.a(shape, rightFlow, '<');
                xVTt.a(shape, leftFlow, '>');
                int linkFlow = flow.GetInt(vVTs.Get(edge));
                int reverseLinkFlow = flow.GetInt(vVTs.Get(reverse));
                xVTt.a(shape, reverseLinkFlow, '>');
                xVTt.a(shape, linkFlow, '<');
                leftEdge = xVTD.Get(reverse);
                rightEdge = hVTa.Get(reverse);
                int reverseLeftFlow = leftEdge == null ? 0 : flow.GetInt(leftEdge);
                int reverseRightFlow = rightEdge == null ? 0 : flow.GetInt(rightEdge);
                xVTt.a(shape, reverseLeftFlow, '<');
                xVTt.a(shape, reverseRightFlow, '>');
                cVTZ += shape.Length;
                shapes.Set(edge, shape.ToString());
                int angleFlow = flow.GetInt(tVT8.Get(edge));
                int dartFlow = 0;
                // Auxiliary sources have no dart edge, so their dart flow counts as 0.
                if (!IsAuxiliaryNode(edge.Source)) {
                    dartFlow = flow.GetInt(WVTI.Get(edge));
                }
                // Example: angle flow 1 and dart flow 0 give value 2; angle flow 3 and dart flow 1
                // give 3.
                lVTn.a(edge, angleFlow - dartFlow + 1);
                edges.fj57();
            }
            
            //  move the bends of a direction change to the start of the bundle
            gqJh nodes = WVTL.Vjbm();
            // At bundle nodes, any flow on a marked edge's bend edge is added to the bundle
            // start's value, and that edge pair's shapes are handed to the neighbouring edge.
            while (nodes.vj5N()) {
                rAp6 node = nodes.qjnJ;
                if (lVTn.sj2T(node)) {
                    fqJR incident = node.BApE(null);
                    while (incident.vj5N()) {
                        zaldaNia.Algorithms.Edge reverse = lVTn.c(incident.SjnK);
                        if (markedEdges != null && markedEdges.GetBool(reverse)) {
                            zaldaNia.Algorithms.Edge bundleStart = (zaldaNia.Algorithms.Edge)bundleStartEdges.Get(node);
                            zaldaNia.Algorithms.Edge bendEdge = (zaldaNia.Algorithms.Edge)kandinskyBendEdges.Get(reverse);
                            if (bendEdge != null) {
                                int bendFlow = flow.GetInt(bendEdge);
                                if (bendFlow > 0) {
                                    // Example: a current value 1 and bend flow 2 give the bundle
                                    // start 3.
                                    lVTn.a(bundleStart, lVTn.Vjew(bundleStart) + bendFlow);
                                    zaldaNia.Algorithms.Edge original = lVTn.c(reverse);
                                    string reverseShape = (string)shapes.Get(reverse);
                                    string originalShape = (string)shapes.Get(original);
                                    fqJR neighbours = node.BApE(original);
                                    // The neighbour is the element reached after one qjnW step on
                                    // the cursor started at original.
                                    neighbours.qjnW();
                                    zaldaNia.Algorithms.Edge neighbour = neighbours.SjnK;
                                    zaldaNia.Algorithms.Edge neighbourReverse = lVTn.c(neighbours.SjnK);
                                    string neighbourShape = (string)shapes.Get(neighbour);
                                    string neighbourReverseShape = (string)shapes.Get(neighbourReverse);
                                    // reverseShape is prepended to the neighbour's shape and
                                    // originalShape appended to its reverse's shape. The marked
                                    // pair is then cleared, so the total string length stays the
                                    // same.
                                    shapes.Set(neighbour, reverseShape + neighbourShape);
                                    shapes.Set(neighbourReverse, neighbourReverseShape + originalShape);
                                    shapes.Set(reverse, string.Empty);
                                    shapes.Set(original, string.Empty);
                                }
                            }
                        }
                        incident.fj57();
                    }
                }
                nodes.fj57();
            }
            
            // Each bend was counted once for an edge and once for its reverse.
            cVTZ /= 2;
            WVTL.Fjbv(tVT8);
            WVTL.Fjbv(WVTI);
            WVTL.Fjbv(vVTs);
            WVTL.Fjbv(hVTa);
            WVTL.Fjbv(xVTD);
            WVTL.Fjbv(kandinskyBendEdges);
            // The flow map is released here, so flow values are not available after return.
            network.Fjbv(flow);
            network.Fjbv(DVTw);
            network.Fjbv(aVTf);
            return result;
        }
        
        /// <summary>
        /// Auxiliary nodes get no darts and contribute no dart flow to angle values.
        /// </summary>
        private bool IsAuxiliaryNode(rAp6 node)
        {
            return lVTn.e(node) || lVTn.sj2T(node);
        }
        
        /// <summary>
        /// Gives weight 1 to every item, whatever it is.
        /// </summary>
        private sealed class UnitWeight : DataProviderBase
        {
            public UnitWeight() : base()
            {
            }
            
            public override int GetInt(object item)
            {
                return 1;
            }
        }
    }
}
