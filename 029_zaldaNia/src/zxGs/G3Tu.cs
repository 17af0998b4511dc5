/*
 * Reads edge view states stored as a keyed dictionary in GraphML data and writes them onto edges
 * obtained through a W3xJ item factory. y0NV first records a format version from the key
 * definition and then lets the base class parse any default. ParseDataCore turns the ViewState
 * element into EdgeKey to FoldingEdgeStateExtension pairs. SetValue resolves the node ids of each
 * key and either applies each state at once through a, or, when there is no current txO9, stores
 * the resolved pairs in the context under "EdgeViewState". Whenever the recorded version is not
 * "1.0", parts a state leaves unspecified are copied from the GxYm's KxYn.
 */
namespace zxGs {
    internal class G3Tu : M3pP<txO9, System.Collections.Generic.IDictionary<G3Tu.EdgeKey, zaldaNia.GraphML.FoldingEdgeStateExtension>> {
        private string formatVersion;
        
        public G3Tu() : base(P3pr.Lowest) {
        }
        
        public override void y0NV(YxaD context, System.Xml.Linq.XElement definition) {
            // Stored before base.y0NV so the version is known for every later call to a; a null
            // result also counts as not "1.0".
            formatVersion = c3pq.L3pU(definition);
            base.y0NV(context, definition);
        }
        
        /// <summary>
        /// Rebuilds one edge from its view state. Each property given in viewState wins; each one
        /// left at its marker value (AxyV.Exyg, a null or J3pm.O3pF.U3ph style, a null port,
        /// KxZn.NxZh, GxZY.OxZt) falls back to edgeId.KxYn only when formatVersion differs from
        /// "1.0". Under "1.0" it stays as c0Ct returned it after A0qM and S3EW.
        /// </summary>
        protected virtual void a(W3xJ context, GxYm edgeId, zaldaNia.GraphML.FoldingEdgeStateExtension viewState) {
            M3Pn edge = context.c0Ct(edgeId);
            edge.A0qM();
            edge.S3EW();
            
            string version = "1.0";
            if (viewState.Tag != (object)AxyV.Exyg) {
                edge.Tag = viewState.Tag;
            } else if (formatVersion != version) {
                edge.Tag = edgeId.KxYn.Tag;
            }
            
            if (viewState.Style == null || viewState.Style == J3pm.O3pF.U3ph) {
                if (formatVersion != version) {
                    edge.S3EL = edgeId.KxYn.Style;
                }
            } else {
                edge.S3EL = viewState.Style;
            }
            
            // Bends are inserted at indices 0, 1, 2 and onward, so they keep the order of
            // viewState.Bends.
            int place = 0;
            foreach (var bend in viewState.Bends) {
                edge.a3Pu(cxou.Ux5E(bend.Location), place++);
            }
            
            Y3Tz(edge, viewState, context.Q3g8, edgeId.KxYn);
            
            SxZH sourcePort = edge.D3Ej;
            if (viewState.SourcePort == null) {
                if (formatVersion != version) {
                    sourcePort.m0yL = edgeId.KxYn.SourcePort.m0yL;
                    sourcePort.Tag = edgeId.KxYn.SourcePort.Tag;
                    sourcePort.wSUZ = edgeId.KxYn.SourcePort.Style;
                }
            } else {
                // Each port field is copied only when it holds a real value, so a port element
                // that sets only its tag leaves m0yL as it already is on the edge.
                if (viewState.SourcePort.m0yL != KxZn.NxZh) {
                    sourcePort.m0yL = viewState.SourcePort.m0yL;
                }
                // A null port tag counts as unset here, unlike the edge tag above, where only
                // AxyV.Exyg does.
                if (viewState.SourcePort.Tag != null && viewState.SourcePort.Tag != (object)AxyV.Exyg) {
                    sourcePort.Tag = viewState.SourcePort.Tag;
                }
                if (viewState.SourcePort.Style != GxZY.OxZt) {
                    sourcePort.wSUZ = viewState.SourcePort.Style;
                } else if (formatVersion != version) {
                    sourcePort.wSUZ = edgeId.KxYn.SourcePort.Style;
                }
            }
            
            SxZH targetPort = edge.c3Ea;
            if (viewState.TargetPort == null) {
                if (formatVersion != version) {
                    targetPort.m0yL = edgeId.KxYn.TargetPort.m0yL;
                    targetPort.Tag = edgeId.KxYn.TargetPort.Tag;
                    targetPort.wSUZ = edgeId.KxYn.TargetPort.Style;
                }
            } else {
                if (viewState.TargetPort.m0yL != KxZn.NxZh) {
                    targetPort.m0yL = viewState.TargetPort.m0yL;
                }
                if (viewState.TargetPort.Tag != null && viewState.TargetPort.Tag != (object)AxyV.Exyg) {
                    targetPort.Tag = viewState.TargetPort.Tag;
                }
                if (viewState.TargetPort.Style != GxZY.OxZt) {
                    targetPort.wSUZ = viewState.TargetPort.Style;
                } else if (formatVersion != version) {
                    targetPort.wSUZ = edgeId.KxYn.TargetPort.Style;
                }
            }
        }
        
        /// <summary>
        /// Adds every label of d to c and fills in whatever the label leaves unspecified from Xx6i
        /// using e and f. Parameter and style are resolved first because the size computed by Px6u
        /// depends on both.
        /// </summary>
        internal static void Y3Tz(M3Pn c, zaldaNia.GraphML.FoldingEdgeStateExtension d, ox6I e, txO9 f) {
            foreach (sxyv label in d.Labels) {
                Tx8L parameter;
                if (label.LayoutParameter == zaldaNia.Markup.Common.UnspecifiedLabelStyle.UnspecifiedParameter) {
                    parameter = Xx6i.zxvo(e, f);
                } else {
                    parameter = label.LayoutParameter;
                }
                
                WxZ6 style;
                if (label.Style == zaldaNia.Markup.Common.UnspecifiedLabelStyle.Instance) {
                    style = Xx6i.kxvQ(e, f);
                } else {
                    style = label.Style;
                }
                
                zaldaNia.Geometry.SizeD size;
                if (label.PreferredSize.IsEmpty) {
                    size = Xx6i.Px6u(e, f, label.Text, parameter, style, label.Tag);
                } else {
                    size = label.PreferredSize;
                }
                
                c.AddLabel(label.Text, parameter, style, size, label.Tag);
            }
        }
        
        [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        protected override System.Collections.Generic.IDictionary<EdgeKey, zaldaNia.GraphML.FoldingEdgeStateExtension> ParseDataCore(YxaD context, System.Xml.Linq.XObject domNode) {
            var element = domNode as System.Xml.Linq.XElement;
            if (element == null || a3pt.d(element) == 0) return null;
            
            var viewStateElement = a3pt.A3Xe(element) as System.Xml.Linq.XElement;
            if (viewStateElement == null || a3pt.B3XS(viewStateElement) != "ViewState" || a3pt.d(viewStateElement) == 0) return null;
            
            var result = new System.Collections.Generic.Dictionary<EdgeKey, zaldaNia.GraphML.FoldingEdgeStateExtension>();
            
            foreach (System.Xml.Linq.XElement child in viewStateElement.Elements()) {
                string keyValue = null;
                System.Xml.Linq.XObject valueNode = null;
                
                // The Key attribute is looked up in three namespaces in a fixed order and the
                // first match wins; children without one are skipped.
                var keyAttr = a3pt.k3XM(child, "Key", "http://www.zaldania.com/xml/jalsatro-common/markup/3.0")
                    ?? a3pt.k3XM(child, "Key", "http://www.zaldania.com/xml/jalsatro-common/markup/2.0")
                    ?? a3pt.k3XM(child, "Key", "http://schemas.microsoft.com/winfx/2006/xaml");
                
                if (keyAttr != null) {
                    keyValue = (string)Pxam.vxah(context, keyAttr.Value, typeof(string), true);
                    // A GraphMLReference wrapper in either of the two listed namespaces is
                    // unwrapped to its a3pt.A3Xe node; any other child is itself the value.
                    if (a3pt.B3XS(child) == "GraphMLReference" && 
                        (a3pt.y3pu(child) == "http://www.zaldania.com/xml/jalsatro-common/3.0" || 
                         a3pt.y3pu(child) == "http://www.zaldania.com/xml/jalsatro-common/2.0")) {
                        valueNode = a3pt.A3Xe(child);
                    } else {
                        valueNode = child;
                    }
                }
                
                if (keyValue != null && valueNode != null) {
                    var extension = c3XZ.b3Xl<zaldaNia.GraphML.FoldingEdgeStateExtension>(context, valueNode);
                    if (extension != null) {
                        var list = new System.Collections.Generic.List<string>();
                        // Splits on each '|' not preceded by a backslash and passes every part but
                        // the last through c3pq.e3pi. After a split, the rest of the string
                        // replaces keyValue and i restarts at 0. Example: "n1|x|n2|P|e" gives n1,
                        // x, n2, P, e, while "a\|b|c" gives "a\|b" (after e3pi) and "c".
                        for (int i = 0; i < keyValue.Length; i++) {
                            if (keyValue[i] == '|') {
                                if (i == 0 || keyValue[i - 1] != '\\') {
                                    list.Add(c3pq.e3pi(keyValue.Substring(0, i)));
                                    keyValue = keyValue.Substring(i + 1);
                                    i = -1;
                                }
                            }
                        }
                        list.Add(keyValue);
                        
                        // Five parts: the ids are at 0 and 2, and an "x" in any case at 1 or 3
                        // marks that port absent, so "n1|X|n2|p|e" yields SourcePortPresent false
                        // and TargetPortPresent true. Three parts mark both ports present, and
                        // keys with any other part count are dropped.
                        if (list.Count == 5) {
                            string sourceId = list[0];
                            bool sourcePortPresent = !list[1].Equals("x", System.StringComparison.InvariantCultureIgnoreCase);
                            string targetId = list[2];
                            bool targetPortPresent = !list[3].Equals("x", System.StringComparison.InvariantCultureIgnoreCase);
                            string sourcePort = list[4];
                            // EdgeKey holds only the two ids and the two flags, so Dictionary.Add
                            // throws ArgumentException when two children agree on all four.
                            result.Add(new EdgeKey(sourcePort, sourceId, targetId, sourcePortPresent, targetPortPresent), extension);
                        } else if (list.Count == 3) {
                            string sourceId = list[0];
                            string targetId = list[1];
                            string port = list[2];
                            result.Add(new EdgeKey(port, sourceId, targetId, true, true), extension);
                        }
                    }
                }
            }
            
            return result;
        }
        
        [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        protected override void SetValue(YxaD context, txO9 key, System.Collections.Generic.IDictionary<EdgeKey, zaldaNia.GraphML.FoldingEdgeStateExtension> states) {
            U3Xr document = PxaH.ixa1<U3Xr>(context);
            W3xJ itemFactory = J3pm.W3ps(context);
            // Without an item factory, nothing is applied or stored.
            if (itemFactory == null) return;
            
            if (key != null) {
                foreach (var kvp in states) {
                    var data = kvp.Key;
                    var state = kvp.Value;
                    
                    zaldaNia.Graph.INode sourceNode = document.F0NM(context, data.SourceId);
                    zaldaNia.Graph.INode targetNode = document.F0NM(context, data.TargetId);
                    var edge = new GxYm(key, sourceNode, data.SourcePortPresent, targetNode, data.TargetPortPresent);
                    a(itemFactory, edge, state);
                }
            } else {
                // With no current item the resolved pairs are stored rather than applied, and each
                // GxYm carries a null txO9.
                var list = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<GxYm, zaldaNia.GraphML.FoldingEdgeStateExtension>>();
                foreach (var kvp in states) {
                    var data = kvp.Key;
                    var state = kvp.Value;
                    
                    zaldaNia.Graph.INode sourceNode = document.F0NM(context, data.SourceId);
                    zaldaNia.Graph.INode targetNode = document.F0NM(context, data.TargetId);
                    var edge = new GxYm((txO9)null, sourceNode, data.SourcePortPresent, targetNode, data.TargetPortPresent);
                    list.Add(new System.Collections.Generic.KeyValuePair<GxYm, zaldaNia.GraphML.FoldingEdgeStateExtension>(edge, state));
                }
                PxaH.ixa1<M3Xo>(context)["EdgeViewState"] = list;
            }
        }
        
        /// <summary>
        /// Dictionary key for one stored edge; as a struct without its own Equals, two keys compare
        /// equal when all four fields match.
        /// </summary>
        internal struct EdgeKey {
            internal readonly string SourceId;
            internal readonly string TargetId;
            internal readonly bool SourcePortPresent;
            internal readonly bool TargetPortPresent;
            
            public EdgeKey(string portId, string sourceId, string targetId, bool sourcePort, bool targetPort) {
                TargetPortPresent = targetPort;
                SourcePortPresent = sourcePort;
                SourceId = sourceId;
                TargetId = targetId;
            }
        }
    }
}
