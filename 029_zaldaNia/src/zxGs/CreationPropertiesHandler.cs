/*
 * Creates nodes, edges and ports while a document is read, using the creation values stored under
 * "CreationProperties.*" keys in the M3Xo that PxaH.TxaJ returns for the parse context. Each
 * creation method reads the style, tag, labels and element-specific values it needs, fills any gap
 * with a default taken from the graph, creates the element through the graph, and then passes the
 * stored labels to AddLabels. When the context flag kxfZ.sxfT is true, a failed label or port
 * creation is retried with default placement and style; otherwise the exception propagates.
 */
using System;
using System.Collections;
using zaldaNia.Geometry;
using zaldaNia.Graph;
using zaldaNia.Markup.Common;

namespace zxGs
{
    /// <summary>
    /// Creation handler that creates graph elements from their serialized creation properties.
    /// </summary>
    internal class CreationPropertiesHandler : z3F7
    {
        /// <inheritdoc/>
        public virtual INode ASoV(YxaD context)
        {
            var graph = context.bS27;
            Fxkm style = null;
            RectD? layout = null;
            object vp = null;
            IEnumerable labels = null;

            // A key whose value is null or of another type leaves its local at null, so the
            // default branch below runs for that value.
            M3Xo properties = PxaH.TxaJ<M3Xo>(context);
            if (properties != null)
            {
                style = properties["CreationProperties.Style"] as Fxkm;
                if (properties["CreationProperties.Layout"] is RectD rect)
                {
                    layout = rect;
                }
                vp = properties["CreationProperties.Tag"];
                labels = properties["CreationProperties.Labels"] as IEnumerable;
            }

            // The parent is taken from I0LT only when there are at least three entries and the
            // third is an INode; for example, with Count 2, or a non-node at index 2, the node is
            // created without a parent.
            INode graphParentNode = context.I0LT.Count > 2 && context.I0LT[2] is INode ? (INode)context.I0LT[2] : null;

            INode newNode;
            // Only a boxed true selects a group node; a null, false or non-Boolean value gives an
            // ordinary node.
            if (properties != null && true.Equals(properties["CreationProperties.IsGroupNode"]))
            {
                if (style == null)
                {
                    style = zxzq.yxzU(graph);
                }
                if (!layout.HasValue)
                {
                    layout = zxzq.kxz6(graph);
                }
                newNode = graph.N0or(graphParentNode, layout, style, vp);
            }
            else
            {
                if (style == null)
                {
                    style = Xx6i.Uxvl(graph);
                }
                if (!layout.HasValue)
                {
                    // The default layout for an ordinary node sits at the origin and uses
                    // graph.w0lk.Size.
                    layout = new RectD(PointD.Origin, graph.w0lk.Size);
                }
                newNode = graph.ASoV(graphParentNode, layout, style, vp);
            }
            AddLabels(context, graph, newNode, labels);

            return newNode;
        }

        /// <inheritdoc/>
        public virtual txO9 lSog(YxaD context, INode source, YxZ2 sourcePort, INode target, YxZ2 targetPort)
        {
            ExDs style = null;
            object tag = null;
            ox6I graph = context.bS27;
            IEnumerable bends = null;
            M3Xo properties = PxaH.TxaJ<M3Xo>(context);
            IEnumerable labels = null;
            if (properties != null)
            {
                style = properties["CreationProperties.Style"] as ExDs;
                tag = properties["CreationProperties.Tag"];
                bends = properties["CreationProperties.Bends"] as IEnumerable;
                labels = properties["CreationProperties.Labels"] as IEnumerable;
            }

            if (style == null)
            {
                style = graph.M0lp.I0y5();
            }

            txO9 newEdge;
            // The port overload is used only when both ports are given; if either is null, the
            // edge is connected by its nodes.
            if (sourcePort != null)
            {
                if (targetPort != null)
                {
                    newEdge = graph.lSog(sourcePort, targetPort, style, tag);
                }
                else
                {
                    newEdge = graph.lSog(source, target, style, tag);
                }
            }
            else
            {
                newEdge = graph.lSog(source, target, style, tag);
            }

            if (bends != null)
            {
                // Each bend must be a WxLX, or the cast throws; every bend is added with an index
                // argument of -1 and keeps the tag stored with it.
                foreach (WxLX currentPoint in bends)
                {
                    graph.Q0o8(newEdge, cxou.Ux5E(currentPoint.Location), -1).Tag = currentPoint.Tag;
                }
            }
            AddLabels(context, graph, newEdge, labels);

            return newEdge;
        }

        private void AddLabels(YxaD context, ox6I graph, zxZu source, IEnumerable labels)
        {
            if (labels != null)
            {
                foreach (object item in labels)
                {
                    // Every label item must be an sxyv, or the cast throws before any later label
                    // is added.
                    sxyv label = (sxyv)item;
                    SizeD prefSize = label.PreferredSize;

                    Tx8L parameter = label.LayoutParameter;
                    // Unspecified placement and style are resolved before the size is measured, so
                    // an empty preferred size is computed with the values actually used.
                    if (label.LayoutParameter == UnspecifiedLabelStyle.UnspecifiedParameter)
                    {
                        parameter = Xx6i.zxvo(graph, source);
                    }
                    object tag = null;
                    // AxyV.Exyg marks a label without a tag, and it is turned into null.
                    if (label.Tag != AxyV.Exyg)
                    {
                        tag = label.Tag;
                    }
                    WxZ6 style = label.Style;
                    if (label.Style == UnspecifiedLabelStyle.Instance)
                    {
                        style = Xx6i.kxvQ(graph, source);
                    }
                    if (prefSize.IsEmpty)
                    {
                        prefSize = Xx6i.Px6u(graph, source, label.Text, parameter, style, tag);
                    }
                    try
                    {
                        graph.AddLabel(source, label.Text, parameter, style, prefSize, tag);
                    }
                    catch (Exception)
                    {
                        // The retry keeps the preferred size found above, even though it may have
                        // been measured with the stored placement and style rather than the
                        // defaults.
                        if (context.C0y8<Boolean>(kxfZ.sxfT))
                        {
                            graph.AddLabel(source, label.Text, Xx6i.zxvo(graph, source), Xx6i.kxvQ(graph, source), prefSize, tag);
                        }
                        else
                            throw;
                    }
                }
            }
        }

        /// <inheritdoc/>
        public virtual YxZ2 r0of(YxaD context, Lx9w owner)
        {
            ox6I graph = context.bS27;

            fxZm parameter = null;
            uxZs style = null;
            object tag = null;
            IEnumerable labels = null;
            M3Xo properties = PxaH.TxaJ<M3Xo>(context);
            if (properties != null)
            {
                style = properties["CreationProperties.Style"] as uxZs;
                parameter = properties["CreationProperties.PortLocationModelParameter"] as fxZm;
                tag = properties["CreationProperties.Tag"];
                labels = properties["CreationProperties.Labels"] as IEnumerable;
            }
            if (style == null)
            {
                style = Xx6i.txv9(graph, owner);
            }
            if (parameter == null)
            {
                parameter = Xx6i.Wxvr(graph, owner, null);
            }
            YxZ2 port = null;
            try
            {
                // Labels are added inside the try block, so a label failure that AddLabels does
                // not handle itself also ends up in the catch block below.
                port = graph.r0of(owner, parameter, style, tag);

                AddLabels(context, graph, port, labels);
                return port;
            }
            catch (Exception)
            {
                // When the context flag is set, port creation is retried with default location and
                // style; the stored labels are then left out.
                // A port that was already created is returned as it is.
                if (context.C0y8<Boolean>(kxfZ.sxfT))
                {
                    if (port != null)
                    {
                        return port;
                    }
                    return graph.r0of(owner, Xx6i.Wxvr(graph, owner, null), Xx6i.txv9(graph, owner), tag);
                }
                else
                    throw;
            }
        }
    }
}
