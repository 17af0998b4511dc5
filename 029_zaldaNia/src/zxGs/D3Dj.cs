/*
 * Serializes an edge's per-context view states as an "EdgeViewState" data entry: GetValue gathers
 * the states for the current edge from the context returned by c3pq.u3pN and keys each one by a
 * string built from two resolved ids plus a suffix, and WriteValueCore turns each state into a
 * FoldingEdgeStateExtension and writes it as a keyed entry inside a "ViewState" element. Before
 * writing, a state's style, tag and ports are blanked out wherever they match the current edge, so
 * only differences are stored. D0NG decides which edges take part at all.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using zaldaNia.Graph;
using zaldaNia.GraphML;
namespace zxGs
{
    class D3Dj : O3Da<txO9, IDictionary<string, M3Pn>>
    {
        /// <summary>
        /// Registers the entry for edges, as complex data, under a fixed name and URI.
        /// </summary>
        public D3Dj()
            : base(S3Di.Edge,"EdgeViewState", z3D6.Complex)
        {
            // Clearing L3Dq stops the base class t0Nd from writing a default block, even if a
            // default value is assigned later.
            L3Dq = false;
            k3Dd("http://www.zaldania.com/xml/jalsatro-common/2.0/folding/1.1/EdgeViewState");
        }

        /// <summary>
        /// Returns false only when the current item is an edge, both its ports belong to nodes, and
        /// the context from c3pq.u3pN yields at least one state for it; every other case returns
        /// true.
        /// </summary>
        public override bool D0NG(exai context)
        {
            if (!(context.GetCurrent<object>() is txO9)) return true;
            var edge = context.GetCurrent<txO9>();
            if (edge == null || edge.SourcePort.Owner is not zaldaNia.Graph.INode || edge.TargetPort.Owner is not zaldaNia.Graph.INode) return true;
            var foldingContext = c3pq.u3pN(context);
            if (foldingContext != null && foldingContext.e33L(edge).Any()) return false;
            return true;
        }

        [ObfuscationAttribute(Exclude = true, StripAfterObfuscation = false)]
        protected override void WriteValueCore(exai context, IDictionary<string, M3Pn> data)
        {
            // A null dictionary and an empty one both write nothing, not even the enclosing
            // element.
            if (data == null) return;
            if (data.Count > 0)
            {
                // Opened here and closed after the loop, so every entry of this edge shares one
                // "ViewState" element.
                context.o0Lm.N0y3("ViewState", "http://www.zaldania.com/xml/jalsatro-common/3.0");
                foreach (var entry in data)
                {
                    var state = entry.Value;
                    var foldingStateExtension = new FoldingEdgeStateExtension();
                    // Each flag read from the context is a GraphItemTypes bit mask; a set Edge bit
                    // here means the style is written as null.
                    var exclude = (context.i0Ln<GraphItemTypes>(kxfZ.gxfr) & GraphItemTypes.Edge) == GraphItemTypes.Edge;
                    foldingStateExtension.Style = exclude ? null : state.S3EL;
                    var excludeTag = (context.i0Ln<GraphItemTypes>(kxfZ.Vxfl) & GraphItemTypes.Edge) == GraphItemTypes.Edge;
                    foldingStateExtension.Tag = excludeTag ? AxyV.Exyg : state.Tag;
                    // Labels are copied only when the mask under Mxfo lacks EdgeLabel.
                    if (!((context.i0Ln<GraphItemTypes>(kxfZ.Mxfo) & GraphItemTypes.EdgeLabel) == GraphItemTypes.EdgeLabel))
                    {
                        foreach (var elementState in state.r0q0)
                        {
                            foldingStateExtension.Labels.Add(elementState.Yxys());
                        }
                    }
                    // Bends are skipped if the mask under Gxf5 has Edge or Bend, or the mask under
                    // Mxfo has Bend.
                    if (!((context.i0Ln<GraphItemTypes>(kxfZ.Gxf5) & GraphItemTypes.Edge) == GraphItemTypes.Edge || (context.i0Ln<GraphItemTypes>(kxfZ.Gxf5) & GraphItemTypes.Bend) == GraphItemTypes.Bend ||
                        (context.i0Ln<GraphItemTypes>(kxfZ.Mxfo) & GraphItemTypes.Bend) == GraphItemTypes.Bend))
                    {
                        foreach (var t in state.W3EG)
                        {
                            // Each bend keeps only its location, gets no owner, and gets the
                            // placeholder tag.
                            foldingStateExtension.Bends.Add(new d3Cp(null, (jxy3)t.Location) { Tag = AxyV.Exyg });
                        }
                    }
                    foldingStateExtension.SourcePort = state.D3Ej.H0yo();
                    foldingStateExtension.TargetPort = state.c3Ea.H0yo();
                    // Everything that equals the live edge is reduced here, so only the parts that
                    // differ from the edge are stored.
                    var currentEdge = context.GetCurrent<txO9>();
                    if (currentEdge != null)
                    {
                        if (ReferenceEquals(foldingStateExtension.Style, currentEdge.Style))
                        {
                            foldingStateExtension.Style = null;
                        }
                        if (foldingStateExtension.Tag == currentEdge.Tag)
                        {
                            foldingStateExtension.Tag = AxyV.Exyg;
                        }
                        // Either port can become null when it matches the edge's port completely;
                        // see v3D8.
                        foldingStateExtension.SourcePort = v3D8(foldingStateExtension.SourcePort, currentEdge.SourcePort);
                        foldingStateExtension.TargetPort = v3D8(foldingStateExtension.TargetPort, currentEdge.TargetPort);
                    }
                    // The dictionary key becomes the entry key, and R3DA may switch to a child
                    // context when a different shared item is set.
                    context.R3DA(new ReferenceEntryData(entry.Key, foldingStateExtension));
                }
                context.o0Lm.Y0ye();
            }
        }
        /// <summary>
        /// Reduces a stored port against the edge's port: style and model parameter are compared by
        /// reference and the tag with ==.
        /// </summary>
        internal static YxZ2 v3D8(YxZ2 statePort, YxZ2 edgePort)
        {
            var styleDifferent = !ReferenceEquals(statePort.Style, edgePort.Style);
            var tagDifferent = !(statePort.Tag == edgePort.Tag);
            var modelParamDifferent = !ReferenceEquals(statePort.m0yL, edgePort.m0yL);
            // An identical port with no labels needs no record, so null is returned.
            if (!styleDifferent && !tagDifferent && !modelParamDifferent && statePort.Labels.Count == 0) return null;
            // When all three values differ, the stored port is returned as it is.
            if (styleDifferent & tagDifferent & modelParamDifferent) return statePort;
            // Otherwise a new port keeps only the differing values and uses placeholders for the
            // rest. For example, if only the style differs, the result has the stored style, tag
            // AxyV.Exyg and parameter KxZn.NxZh. Labels share the stored port's collection.
            return new p3BL(statePort.Owner, modelParamDifferent ? statePort.m0yL : KxZn.NxZh)
            {
                Style = styleDifferent ? statePort.Style : GxZY.OxZt,
                Tag = tagDifferent ? statePort.Tag : AxyV.Exyg,
                Labels = statePort.Labels
            };
        }

        [ObfuscationAttribute(Exclude = true, StripAfterObfuscation = false)]
        protected override IDictionary<string, M3Pn> GetValue(exai context, txO9 edge)
        {
            // Both contexts are required; if either is missing, the edge has no value.
            var ctx = c3pq.u3pN(context);
            if (ctx == null) return null;
            var currentContext = PxaH.TxaJ<f3DX>(context);
            if (currentContext == null) return null;

            var states = ctx.e33L(edge);
            var result = new Dictionary<string, M3Pn>();
            foreach (var keyValuePair in states)
            {
                var key = keyValuePair.Key;
                var state = keyValuePair.Value;
                string resultKey;
                // When both flags are true the key has three parts, "A|B|C", where A and B are the
                // resolved ids of cxYh and PxYt and C comes from ctx.A3g0().
                if (key.qxYu() && key.MxtW())
                {
                    resultKey = c3pq.F3pI(currentContext.L0Ny(context, key.cxYh))
                                + "|"
                                + c3pq.F3pI(currentContext.L0Ny(context, key.PxYt))
                                + "|"
                             + c3pq.F3pI(ctx.A3g0());

                }
                else
                {
                    // Otherwise each id is followed by "|c" for a true flag and "|x" for a false
                    // one. For example, qxYu true and MxtW false gives "A|c|B|x|C".
                    resultKey = c3pq.F3pI(currentContext.L0Ny(context, key.cxYh))
                                + (key.qxYu() ? "|c" : "|x")
                                + "|"
                                + c3pq.F3pI(currentContext.L0Ny(context, key.PxYt))
                                + (key.MxtW() ? "|c" : "|x")
                                + "|"
                                + c3pq.F3pI(ctx.A3g0());
                }

                // Dictionary.Add throws if two states produce the same key string.
                result.Add(resultKey, state);
            }
            return result;
        }
    }
}
