namespace qAP9
{
    using zaldaNia.Algorithms;
    using zaldaNia.Algorithms.Geometry;

    public static class DlAc
    {
        /// <summary>
        /// Default key to store edge label layout data.
        /// </summary>
        [NotNull]
        public static readonly phhg<YlAN[]> flAd =
            new phhg<YlAN[]>(typeof (DlAc), "LabelLayoutKeys", "EdgeLabelLayoutDpKey");

        /// <summary>
        /// Default key to store node label layout data.
        /// </summary>
        [NotNull]
        public static readonly ThhK<YlAN[]> dlAx =
            new ThhK<YlAN[]>(typeof (DlAc), "LabelLayoutKeys", "NodeLabelLayoutDpKey");

        /// <summary>
        /// Key to specify labels that this layout stage should ignore.
        /// </summary>
        [NotNull]
        public static readonly dhhX<bool> DlAg =
            new dhhX<bool>(typeof(DlAc), "LabelLayoutKeys", "IgnoredLabelsDpKey");
    }

    public class FlA5 : mqZr, jAYF
    {
        /// <summary>
        /// The core layout algorithm this stage wraps.
        /// </summary>
        private jAYF coreLayout;

        /// <summary>
        /// The edge label layout data registered by this stage.
        /// </summary>
        private XqXT edgeLabelLayouts;

        /// <summary>
        /// The node label layout data registered by this stage.
        /// </summary>
        private NqCc nodeLabelLayouts;

        /// <summary>
        /// Whether node labels are converted into layout data before the core layout runs.
        /// </summary>
        private bool translateNodeLabels;

        /// <summary>
        /// Whether computed node label positions are written back.
        /// </summary>
        private bool writeBackNodeLabels;

        /// <summary>
        /// Whether written back node label boxes are relative to the owner's center.
        /// </summary>
        private bool writeBackRelativeNodeLabelLocation;

        /// <summary>
        /// Whether written back edge label boxes are relative to the source node's center.
        /// </summary>
        private bool writeBackRelativeEdgeLabelLocation;

        /// <summary>
        /// Whether node labels are given an upright orientation before the core layout runs.
        /// </summary>
        private bool resetNodeLabelOrientation;

        /// <summary>
        /// Whether edge labels are converted into layout data before the core layout runs.
        /// </summary>
        private bool translateEdgeLabels = true;

        /// <summary>
        /// Whether computed edge label positions are written back.
        /// </summary>
        private bool writeBackEdgeLabels = true;

        /// <summary>
        /// Whether edge labels are given an upright orientation before the core layout runs.
        /// </summary>
        private bool resetEdgeLabelOrientation = true;

        /// <summary>
        /// Whether edge label boxes are normalized before their positions are written back.
        /// </summary>
        private bool normalizeEdgeLabelBoxes = true;

        /// <summary>
        /// Creates a new instance with default settings.
        /// </summary>
        public FlA5()
        {
        }

        /// <summary>
        /// Gets the core layout algorithm.
        /// </summary>
        /// <value>
        /// The core layout algorithm the label layout algorithm is applied to. If it
        /// has not been set with <see cref="cjMx" /> the result of this method
        /// is <c> null </c>.
        /// </value>
        [System.Runtime.CompilerServices.SpecialName]
        public virtual jAYF jjMd()
        {return coreLayout;
        }

        /// <summary>
        /// Sets the core layout algorithm.
        /// </summary>
        /// <seealso cref="jjMd" />
        [System.Runtime.CompilerServices.SpecialName]
        public virtual void cjMx(jAYF value)
        {coreLayout = value;
        }

        /// <summary>
        /// Prepares the label layout data, applies the core layout algorithm and then
        /// writes the labels' positions back.
        /// </summary>
        /// <param name="graph">
        /// The graph to lay out. The label layout data are stored using
        /// the <c> LabelLayoutKeys.NodeLabelLayoutDpKey </c> and <c>
        /// LabelLayoutKeys.EdgeLabelLayoutDpKey </c> keys.
        /// </param>
        public virtual void ApplyLayout([NotNull] LqyC graph)
        {if (coreLayout != null)
        {
            if (Rj8t() || mj8K())
            {
                PrepareLabelLayouts(graph);
            }
        coreLayout.ApplyLayout(graph);
            WriteBackLabelLayouts(graph);
            RemoveLabelLayoutData(graph);
        }
        }

        /// <summary>
        /// Gets whether edge label boxes are normalized before their positions are
        /// written back.
        /// </summary>
        /// <seealso cref="VjaZ" />
        [System.Runtime.CompilerServices.SpecialName]
        public virtual bool Bjaw()
        {return normalizeEdgeLabelBoxes;
        }

        /// <summary>
        /// Sets whether edge label boxes are normalized before their positions are
        /// written back.
        /// </summary>
        /// <seealso cref="Bjaw" />
        [System.Runtime.CompilerServices.SpecialName]
        public virtual void VjaZ(bool value)
        {normalizeEdgeLabelBoxes = value;
        }

        /// <summary>
        /// Gets whether node labels are given an upright orientation before the core
        /// layout runs.
        /// </summary>
        /// <seealso cref="wj8e" />
        [System.Runtime.CompilerServices.SpecialName]
        public virtual bool kj8E()
        {return resetNodeLabelOrientation;
        }

        /// <summary>
        /// Sets whether node labels are given an upright orientation before the core
        /// layout runs.
        /// </summary>
        /// <seealso cref="kj8E" />
        [System.Runtime.CompilerServices.SpecialName]
        public virtual void wj8e(bool value)
        {resetNodeLabelOrientation = value;
        }

        /// <summary>
        /// Gets whether edge labels are given an upright orientation before the core
        /// layout runs.
        /// </summary>
        /// <seealso cref="fj8i" />
        [System.Runtime.CompilerServices.SpecialName]
        public virtual bool aj8b()
        {return resetEdgeLabelOrientation;
        }

        /// <summary>
        /// Sets whether edge labels are given an upright orientation before the core
        /// layout runs.
        /// </summary>
        /// <seealso cref="aj8b" />
        [System.Runtime.CompilerServices.SpecialName]
        public virtual void fj8i(bool value)
        {resetEdgeLabelOrientation = value;
        }

        private void PrepareLabelLayouts(LqyC graph)
        {IDataProvider edgeLayoutProvider = graph.ijb7(DlAc.flAd);
            IDataProvider ignoredLabels = graph.ijb7(DlAc.DlAg);
            if (edgeLayoutProvider == null && Rj8t())
            {
                edgeLabelLayouts = graph.Cjb0();
                graph.ujeh(DlAc.flAd, edgeLabelLayouts);
                for (fqJR edges = graph.Cjbp(); edges.vj5N(); edges.fj57())
                {
                    zaldaNia.Algorithms.Edge edge = edges.SjnK;
                    eAYX sourceLayout = graph.yj2l(edge.Source);
                    eAYX targetLayout = graph.yj2l(edge.Target);
                    RAY7 edgeLayout = graph.Pj2h(edge);
                    PAYe[] labels = graph.tj2G(edge);
                    Lqf3 layouts = new Lqf3(labels.Length);
                    for (int index = 0; index < labels.Length; index++)
                    {
                        if (ignoredLabels != null && ignoredLabels.GetBool(labels[index]))
                        {
                            continue;
                        }
                        nhmK box = labels[index].hjez.HjEM(labels[index].CjeS.lj5o, edgeLayout, sourceLayout, targetLayout, labels[index].djeQ);
                        if (resetEdgeLabelOrientation)
                        {
                            fhpl anchor = box.NYl1;
                            box.UYve(0d, -1d);
                            box.NYl1 = anchor;
                        }
                        nhmK relativeBox = box.GYv7(-(sourceLayout.X + sourceLayout.Aj2A * 0.5), -(sourceLayout.Y + sourceLayout.Vj2V * 0.5));
                        layouts.Add(new YlAN(relativeBox, labels[index].mj2H));
                    }
                    edgeLabelLayouts.Set(edge, layouts.ru(new YlAN[layouts.get_Count()]));
                }
            }

            if (graph.ijb7(DlAc.dlAx) != null || !mj8K())
            {
                return;
            }

            nodeLabelLayouts = graph.IjbT();
            graph.ujeh(DlAc.dlAx, nodeLabelLayouts);
            for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57())
            {
                rAp6 node = nodes.qjnJ;
                eAYX nodeLayout = graph.yj2l(node);
                gAYd[] labels = graph.Ej2R(node);
                Lqf3 layouts = new Lqf3(labels.Length);
                for (int index = 0; index < labels.Length; index++)
                {
                    if (ignoredLabels != null && ignoredLabels.GetBool(labels[index]))
                    {
                        continue;
                    }
                    nhmK box = labels[index].hjez.HjEM(labels[index].CjeS.lj5o, nodeLayout, labels[index].djeQ);
                    if (resetNodeLabelOrientation)
                    {
                        fhpl anchor = box.NYl1;
                        box.UYve(0d, -1d);
                        box.NYl1 = anchor;
                    }
                    layouts.Add(new YlAN(box.GYv7(-(nodeLayout.X + nodeLayout.Aj2A * 0.5), -(nodeLayout.Y + nodeLayout.Vj2V * 0.5)), (YlRY) null));
                }
                nodeLabelLayouts.Set(node, layouts.ru(new YlAN[layouts.get_Count()]));
            }
        }

        /// <summary>
        /// Gets whether written back edge label boxes are taken relative to the center
        /// of the edge's source node.
        /// </summary>
        /// <seealso cref="gj8d" />
        [System.Runtime.CompilerServices.SpecialName]
        public virtual bool Gj8c()
        {return writeBackRelativeEdgeLabelLocation;
        }

        /// <summary>
        /// Sets whether written back edge label boxes are taken relative to the center
        /// of the edge's source node.
        /// </summary>
        /// <seealso cref="Gj8c" />
        [System.Runtime.CompilerServices.SpecialName]
        public virtual void gj8d(bool value)
        {writeBackRelativeEdgeLabelLocation = value;
        }

        /// <summary>
        /// Gets whether computed node label positions are written back.
        /// </summary>
        /// <seealso cref="Ij85" />
        [System.Runtime.CompilerServices.SpecialName]
        public virtual bool Tj8g()
        {return writeBackNodeLabels;
        }

        /// <summary>
        /// Sets whether computed node label positions are written back.
        /// </summary>
        /// <seealso cref="Tj8g" />
        [System.Runtime.CompilerServices.SpecialName]
        public virtual void Ij85(bool value)
        {writeBackNodeLabels = value;
        }

        /// <summary>
        /// Gets whether written back node label boxes are taken relative to the center
        /// of their owner node.
        /// </summary>
        /// <seealso cref="Lj8X" />
        [System.Runtime.CompilerServices.SpecialName]
        public virtual bool Rj8W()
        {return writeBackRelativeNodeLabelLocation;
        }

        /// <summary>
        /// Sets whether written back node label boxes are taken relative to the center
        /// of their owner node.
        /// </summary>
        /// <seealso cref="Rj8W" />
        [System.Runtime.CompilerServices.SpecialName]
        public virtual void Lj8X(bool value)
        {writeBackRelativeNodeLabelLocation = value;
        }

        /// <summary>
        /// Gets whether node labels are converted into layout data before the core
        /// layout runs.
        /// </summary>
        /// <seealso cref="Ij8C" />
        [System.Runtime.CompilerServices.SpecialName]
        public virtual bool mj8K()
        {return translateNodeLabels;
        }

        /// <summary>
        /// Sets whether node labels are converted into layout data before the core
        /// layout runs.
        /// </summary>
        /// <seealso cref="mj8K" />
        [System.Runtime.CompilerServices.SpecialName]
        public virtual void Ij8C(bool value)
        {translateNodeLabels = value;
        }

        /// <summary>
        /// Gets whether edge labels are converted into layout data before the core
        /// layout runs.
        /// </summary>
        /// <seealso cref="Xj8L" />
        [System.Runtime.CompilerServices.SpecialName]
        public virtual bool Rj8t()
        {return translateEdgeLabels;
        }

        /// <summary>
        /// Sets whether edge labels are converted into layout data before the core
        /// layout runs.
        /// </summary>
        /// <seealso cref="Rj8t" />
        [System.Runtime.CompilerServices.SpecialName]
        public virtual void Xj8L(bool value)
        {translateEdgeLabels = value;
        }

        private void RemoveLabelLayoutData(LqyC graph)
        {if (edgeLabelLayouts != null)
        {
            graph.Ijbk(DlAc.flAd);
            graph.Fjbv(edgeLabelLayouts);
            edgeLabelLayouts = null;
        }
            if (nodeLabelLayouts != null)
            {
        graph.Ijbk(DlAc.dlAx);
            graph.Djb6(nodeLabelLayouts);
            nodeLabelLayouts = null;
            }
        }

        private void WriteBackLabelLayouts(LqyC graph)
        {IDataProvider edgeLayoutProvider = graph.ijb7(DlAc.flAd);
            IDataProvider nodeLayoutProvider = graph.ijb7(DlAc.dlAx);
            IDataProvider ignoredLabels = graph.ijb7(DlAc.DlAg);
            if (edgeLayoutProvider == null && nodeLayoutProvider == null)
            {
                return;
            }
            if (!writeBackEdgeLabels && !writeBackNodeLabels)
            {
                return;
            }

            for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57())
            {
                rAp6 node = nodes.qjnJ;
                if (nodeLayoutProvider != null && writeBackNodeLabels)
                {
                    YlAN[] layouts = (YlAN[]) nodeLayoutProvider.Get(node);
                    gAYd[] labels = graph.Ej2R(node);
                    if (layouts != null && labels != null)
                    {
                        if (ignoredLabels != null)
                        {
                            int layoutIndex = 0;
                            for (int index = 0; index < labels.Length; index++)
                            {
                                if (!ignoredLabels.GetBool(labels[index]))
                                {
                                    WriteBackNodeLabel(graph, node, labels[index], layouts[layoutIndex++]);
                                }
                            }
                        }
                        else if (layouts.Length == labels.Length)
                        {
                            for (int index = 0; index < labels.Length; index++)
                            {
                                WriteBackNodeLabel(graph, node, labels[index], layouts[index]);
                            }
                        }
                    }
                }

                if (edgeLayoutProvider != null && writeBackEdgeLabels)
                {
                    for (zaldaNia.Algorithms.Edge edge = node.GApt; edge != null; edge = edge.gAyd)
                    {
                        YlAN[] layouts = (YlAN[]) edgeLayoutProvider.Get(edge);
                        PAYe[] labels = graph.tj2G(edge);
                        if (layouts == null || labels == null)
                        {
                            continue;
                        }
                        if (ignoredLabels != null)
                        {
                            int layoutIndex = 0;
                            for (int index = 0; index < labels.Length; index++)
                            {
                                if (!ignoredLabels.GetBool(labels[index]))
                                {
                                    WriteBackEdgeLabel(graph, edge, labels[index], layouts[layoutIndex++]);
                                }
                            }
                        }
                        else if (layouts.Length == labels.Length)
                        {
                            for (int index = 0; index < labels.Length; index++)
                            {
                                WriteBackEdgeLabel(graph, edge, labels[index], layouts[index]);
                            }
                        }
                    }
                }
            }
        }

        private void WriteBackEdgeLabel(LqyC graph, zaldaNia.Algorithms.Edge edge, PAYe label, YlAN layout)
        {DqSw model = label.hjez;
            nhmK box = layout.zj8T;
            if (Bjaw())
            {
VlAI.JlVW(box);
            }
            RAY7 edgeLayout = graph.Pj2h(edge);
            eAYX sourceLayout = graph.yj2l(edge.Source);
            eAYX targetLayout = graph.yj2l(edge.Target);
            if (Gj8c())
            {
box = box.GYv7(sourceLayout.X + sourceLayout.Aj2A * 0.5, sourceLayout.Y + sourceLayout.Vj2V * 0.5);
            }
            object parameter = model.GjEb(box, edgeLayout, sourceLayout, targetLayout);
            nhmK placedBox = model.HjEM(box.lj5o, edgeLayout, sourceLayout, targetLayout, parameter);
            label.djeQ = parameter;label.CjeS.cY6s(placedBox);
        }

        private void WriteBackNodeLabel(LqyC graph, rAp6 node, gAYd label, YlAN layout)
        {uq4l model = label.hjez;
            eAYX nodeLayout = graph.yj2l(node);
            nhmK box = layout.zj8T;
            if (Rj8W())
            {
box = box.GYv7(nodeLayout.X + nodeLayout.Aj2A * 0.5, nodeLayout.Y + nodeLayout.Vj2V * 0.5);
            }object parameter = model.GjEb(box, nodeLayout);
            nhmK placedBox = model.HjEM(box.lj5o, nodeLayout, parameter);
            label.djeQ = parameter;label.CjeS.cY6s(placedBox);
        }

        /// <summary>
        /// Gets whether computed edge label positions are written back.
        /// </summary>
        /// <seealso cref="Wj87" />
        [System.Runtime.CompilerServices.SpecialName]
        public virtual bool dj8N()
        {return writeBackEdgeLabels;
        }

        /// <summary>
        /// Sets whether computed edge label positions are written back.
        /// </summary>
        /// <seealso cref="dj8N" />
        [System.Runtime.CompilerServices.SpecialName]
        public virtual void Wj87(bool value)
        {writeBackEdgeLabels = value;
        }
    }
}
