/*
 * Makes edges long enough to hold their labels and carries label placements over when edges change
 * length. The setup overload stores the providers found under wl5v.Dl5J and wl5v.Xl5D and
 * registers replacements that raise each edge's value to a label length held in labelLengths. A
 * second overload fills labelLengths by labeling each edge on a throwaway two-node graph and
 * records every label's placement in labelPositions. Later overloads reapply those placements to
 * the real edges, place any remaining labels from scratch, and finally put the stored providers
 * back. The setup overload must run first, because it creates every map the others read.
 */
using System;

using zaldaNia.Algorithms;

namespace qAP9
{
    internal class AVoM
    {
        /// <summary>
        /// Null when the graph had no provider under wl5v.Dl5J at setup; the minimum then reads as
        /// 0, and cleanup removes the key instead of restoring it.
        /// </summary>
        private IDataProvider originalMinimumLengths;
        private IDataProvider originalPreferredLengths;
        /// <summary>
        /// Label length minus both endpoint radii, set only for labeled edges that pass the
        /// affectedNodes filter; an entry of 0 makes the apply overload skip the edge.
        /// </summary>
        private XqXT labelLengths;
        private CAMh labelPositions;
        private XqXT placedEdges;

        /// <summary>
        /// The old providers are read before ujeh replaces them: a later ijb7 would return the
        /// replacement, which would then ask itself for the original value.
        /// </summary>
        internal virtual void a(LqyC graph, double defaultLength)
        {
            this.labelPositions = uhOT.ehOg();
            this.originalPreferredLengths = graph.ijb7(wl5v.Xl5D);
            this.originalMinimumLengths = graph.ijb7(wl5v.Dl5J);
            this.placedEdges = graph.Cjb0();
            this.labelLengths = graph.Cjb0();

            IDataProvider minimumLengths = new AVoM.MinimumLengthProvider(this);

            graph.ujeh(wl5v.Dl5J, minimumLengths);
            // Both replacements share one minimumLengths instance, so the preferred length is
            // never below the minimum.
            graph.ujeh(wl5v.Xl5D, new AVoM.PreferredLengthProvider(this, minimumLengths, defaultLength));
        }

        private double GetOriginalMinimumLength(Edge edge)
        {
            if (this.originalMinimumLengths != null)
                return this.originalMinimumLengths.GetDouble((object)edge);

            return 0.0;
        }

        private double GetOriginalPreferredLength(Edge edge, double defaultLength)
        {
            if (this.originalPreferredLengths != null)
                return this.originalPreferredLengths.GetDouble((object)edge);

            return defaultLength;
        }

        /// <summary>
        /// Records a radius for every node, then stores a label length for each labeled edge that
        /// touches affectedNodes, or for every labeled edge when affectedNodes is null.
        /// </summary>
        internal virtual void a(LqyC graph, FVXo affectedNodes, IDataProvider nodeSizes)
        {
            jAYF labelingModel = AVoM.CreateLabeling();
            NqCc nodeRadii = uhOT.JhOv(new double[graph.yAmf()]);

            gqJh nodes = graph.Vjbm();
            while (nodes.vj5N())
            {
                rAp6 node = nodes.qjnJ;
                Bhm5 size = AVoM.GetNodeSize(node, graph, nodeSizes);
                nodeRadii.SetDouble(node, AVoM.GetNodeRadius(node, graph, size));
                nodes.fj57();
            }

            fqJR edges = graph.Cjbp();
            while (edges.vj5N())
            {
                Edge currentEdge = edges.SjnK;
                PAYe[] labels = graph.tj2G(currentEdge);
                if (labels != null && labels.Length != 0
                    && (affectedNodes == null || affectedNodes.a((object)currentEdge.Source) || affectedNodes.a((object)currentEdge.Target)))
                {
                    // Example: a helper distance of 120 with radii 20 and 15 stores 85. If the
                    // radii add up to more than the distance the value is negative, and
                    // MinimumLengthProvider lifts it to the old minimum, or to 0 when there is
                    // none.
                    double length = this.CalculateLabelLength(graph, currentEdge, labelingModel) - nodeRadii.GetDouble((object)currentEdge.Source) - nodeRadii.GetDouble((object)currentEdge.Target);
                    this.labelLengths.SetDouble(currentEdge, length);
                }
                edges.fj57();
            }
        }

        /// <summary>
        /// A non-null entry in nodeSizes wins; a null provider or a null entry falls back to
        /// graph.Hja9.
        /// </summary>
        private static Bhm5 GetNodeSize(rAp6 node, LqyC graph, IDataProvider nodeSizes)
        {
            if (nodeSizes != null)
            {
                Bhm5 size = (Bhm5)nodeSizes.Get((object)node);
                if (size != null)
                    return size;
            }
            return graph.Hja9((object)node);
        }

        /// <summary>
        /// Labels the edge on a fresh two-node helper graph and returns the distance between the
        /// two helper node points. As side effects it writes the new model parameter into each real
        /// label and records each label's placement. Null or empty label arrays return 0.
        /// </summary>
        private double CalculateLabelLength(LqyC graph, Edge edge, jAYF labelingModel)
        {
            PAYe[] labels = graph.tj2G(edge);
            if (labels == null)
                return 0.0;

            if (0 < labels.Length)
            {
                vqgT helperGraph = new vqgT();
                rAp6 node1 = helperGraph.tjbA();
                // Each helper node is a square whose side is the diagonal of the real node's
                // bounds, so the real box fits inside it at any rotation.
                double sourceSize = AVoM.GetDiagonal(graph.QjaU(edge.Source));
                helperGraph.Mjem(node1, new Bhm5(sourceSize, sourceSize));
                rAp6 node2 = helperGraph.tjbA();
                double targetSize = AVoM.GetDiagonal(graph.QjaU(edge.Target));
                helperGraph.Mjem(node2, new Bhm5(targetSize, targetSize));
                Edge newEdge = helperGraph.fjbV(node1, node2);

                // The labeling run works on copies, so the real labels change only in the loop
                // after it.
                PAYe[] newLabels = new PAYe[labels.Length];
                for (int i = 0; i < labels.Length; i++)
                {
                    newLabels[i] = AVoM.CopyLabel(labels[i]);
                }

                helperGraph.BjLo(newEdge, newLabels);
                khli.Hhlk(graph, helperGraph);

                labelingModel.ApplyLayout(helperGraph);

                for (int i = 0; i < labels.Length; i++)
                {
                    // Each real label takes the parameter found on the helper edge, and its
                    // placement relative to the helper edge is kept for the apply overload.
                    labels[i].djeQ = newLabels[i].djeQ;
                    AVoM.LabelPosition position = new AVoM.LabelPosition();
                    position.Record(newLabels[i], newEdge, helperGraph);
                    this.labelPositions.Set((object)labels[i], (object)position);
                }

                return fhpl.Distance(helperGraph.JjK9((object)node1), helperGraph.JjK9((object)node2));
            }
            return 0.0;
        }

        private static jAYF CreateLabeling()
        {
            return ((jAYF)new PVo0());
        }

        private static PAYe CopyLabel(PAYe label)
        {
            DAYT copy = new DAYT();
            copy.a(label.hjez);
            copy.Mjee(label.djeQ);
            copy.a(label.mj2H);
            copy.aje6(label.CjeS);
            return copy;
        }

        private static double GetDiagonal(vAxE bounds)
        {
            // Example: sides 30 and 40 give sqrt(900 + 1600) = 50.
            return System.Math.Sqrt(bounds.rhmJ * bounds.rhmJ + bounds.EhmX * bounds.EhmX);
        }

        /// <summary>
        /// Takes the smaller of the two half extents, each widened by the smaller of its two halo
        /// values. Example: EhmX 40, rhmJ 30 and halo values plqu 5, ilqO 2, ilqY 3, Mlq3 4 give
        /// min(20 + 2, 15 + 3) = 18.
        /// </summary>
        private static double GetNodeRadius(rAp6 node, LqyC graph, Bhm5 size)
        {
            Wlql halo = Wlql.xlqR(graph, node);
            double num1 = size.EhmX * 0.5 + System.Math.Min(halo.plqu, halo.ilqO);
            double num2 = size.rhmJ * 0.5 + System.Math.Min(halo.ilqY, halo.Mlq3);
            return System.Math.Min(num1, num2);
        }

        /// <summary>
        /// Applies the recorded placements and marks each edge it handles in placedEdges. It skips
        /// edges whose label length is 0 and edges that touch excludedNodes. Every label of a
        /// handled edge needs an entry in labelPositions, so the overload that fills it must run
        /// first.
        /// </summary>
        internal virtual void a(LqyC graph, qVtA excludedNodes)
        {
            fqJR edges = graph.Cjbp();
            while (edges.vj5N())
            {
                Edge currentEdge = edges.SjnK;
                if (this.labelLengths.GetDouble((object)currentEdge) != 0.0 && (excludedNodes == null || !excludedNodes.a(currentEdge.Source) && !excludedNodes.a(currentEdge.Target)))
                {
                    PAYe[] labels = graph.tj2G(currentEdge);
                    for (int index = 0; index < labels.Length; ++index)
                        ((AVoM.LabelPosition)this.labelPositions.Get((object)labels[index])).Apply(labels[index], currentEdge, graph);
                    this.placedEdges.SetBool(currentEdge, true);
                }
                edges.fj57();
            }
        }

        /// <summary>
        /// Unlike CalculateLabelLength, the helper nodes keep the real sizes from Hja9, and the
        /// result is converted onto the real edge at once instead of being stored.
        /// </summary>
        private void PlaceLabels(Edge edge, LqyC graph, jAYF labelingModel)
        {
            PAYe[] labels = graph.tj2G(edge);
            if (labels == null)
                return;

            if (0 < labels.Length)
            {
                vqgT helperGraph = new vqgT();
                rAp6 node1 = helperGraph.tjbA();
                helperGraph.Mjem(node1, graph.Hja9((object)edge.Source));
                rAp6 node2 = helperGraph.tjbA();
                helperGraph.Mjem(node2, graph.Hja9((object)edge.Target));
                Edge newEdge = helperGraph.fjbV(node1, node2);

                PAYe[] newLabels = new PAYe[labels.Length];
                for (int i = 0; i < labels.Length; i++)
                {
                    newLabels[i] = AVoM.CopyLabel(labels[i]);
                }

                helperGraph.BjLo(newEdge, newLabels);
                khli.Hhlk(graph, helperGraph);
                IDataProvider originalNodeMapper = graph.ijb7(Wlql.LlqP);
                // Wraps the graph's Wlql.LlqP provider in a NodeMapper, so a lookup on a helper
                // node returns the entry of the matching real endpoint. The mapper is removed
                // right after labeling.
                helperGraph.ujeh(Wlql.LlqP, (IDataProvider)new AVoM.NodeMapper(originalNodeMapper, node1, node2, edge));

                labelingModel.ApplyLayout(helperGraph);

                helperGraph.Ijbk(Wlql.LlqP);

                for (int i = 0; i < labels.Length; i++)
                {
                    AVoM.LabelPosition position = new AVoM.LabelPosition();
                    position.Record(newLabels[i], newEdge, helperGraph);
                    position.Apply(labels[i], edge, graph);
                }
            }
        }

        /// <summary>
        /// Handles only edges not yet marked in placedEdges. Among those, it places labels only on
        /// edges that touch affectedNodes, or on all of them when affectedNodes is null.
        /// </summary>
        internal virtual void a(LqyC graph, FVXo affectedNodes)
        {
            jAYF labelingModel = AVoM.CreateLabeling();
            fqJR edges = graph.Cjbp();
            while (edges.vj5N())
            {
                Edge currentEdge = edges.SjnK;
                if (!this.placedEdges.GetBool(currentEdge))
                {
                    if (affectedNodes == null || affectedNodes.a((object)currentEdge.Source) || affectedNodes.a((object)currentEdge.Target))
                        this.PlaceLabels(currentEdge, graph, labelingModel);
                }
                edges.fj57();
            }
        }

        /// <summary>
        /// Puts each stored provider back, or removes the key when there was no provider at setup,
        /// so the label-adjusted lengths stop applying.
        /// </summary>
        internal virtual void a(LqyC graph)
        {
            if (this.originalMinimumLengths != null)
                graph.ujeh(wl5v.Dl5J, (IDataProvider)this.originalMinimumLengths);
            else if (graph.ijb7(wl5v.Dl5J) != null)
                graph.Ijbk(wl5v.Dl5J);
            graph.Fjbv(this.labelLengths);
            graph.Fjbv(this.placedEdges);
            if (this.originalPreferredLengths != null)
                graph.ujeh(wl5v.Xl5D, (IDataProvider)this.originalPreferredLengths);
            else if (graph.ijb7(wl5v.Xl5D) != null)
                graph.Ijbk(wl5v.Xl5D);
        }

        /// <summary>
        /// Answers only for the two helper nodes, by forwarding the matching real endpoint to the
        /// original provider; other keys, or a null original provider, yield null.
        /// </summary>
        private sealed class NodeMapper : DataProviderBase
        {
            private readonly IDataProvider originalMapper;

            private readonly rAp6 sourceNode;

            private readonly rAp6 targetNode;

            private readonly zaldaNia.Algorithms.Edge originalEdge;

            public NodeMapper(IDataProvider originalMapper, rAp6 sourceNode, rAp6 targetNode, zaldaNia.Algorithms.Edge originalEdge)
            {
                this.originalMapper = originalMapper;
                this.sourceNode = sourceNode;
                this.targetNode = targetNode;
                this.originalEdge = originalEdge;
            }

            public override object Get(object key)
            {
                if (this.originalMapper == null)
                {
                    return null;
                }
                if (key != (object)this.sourceNode && key != (object)this.targetNode)
                {
                    return null;
                }
                rAp6 node;
                if (key == (object)this.sourceNode)
                {
                    node = this.originalEdge.Source;
                }
                else
                {
                    node = this.originalEdge.Target;
                }
                return this.originalMapper.Get(node);
            }
        }

        /// <summary>
        /// Example: a minimum of 85 with no old provider and a default of 60 gives 85; a default of
        /// 100 gives 100. Items that are not edges give 0.
        /// </summary>
        private sealed class PreferredLengthProvider : DataProviderBase
        {
            private readonly IDataProvider minimumLengths;

            private readonly double defaultLength;

            private readonly AVoM owner;

            public PreferredLengthProvider(AVoM owner, IDataProvider minimumLengths, double defaultLength)
            {
                this.owner = owner;
                this.minimumLengths = minimumLengths;
                this.defaultLength = defaultLength;
            }

            public override double GetDouble(object item)
            {
                if (!(item is zaldaNia.Algorithms.Edge))
                {
                    return 0.0;
                }
                zaldaNia.Algorithms.Edge edge = (zaldaNia.Algorithms.Edge)item;
                return System.Math.Max(this.minimumLengths.GetDouble(edge), this.owner.GetOriginalPreferredLength(edge, this.defaultLength));
            }

            public override object Get(object item)
            {
                return this.GetDouble(item);
            }
        }

        /// <summary>
        /// The item must be an Edge, since the cast throws otherwise. Example: a label length of -5
        /// with no old provider gives max(-5, 0) = 0.
        /// </summary>
        private sealed class MinimumLengthProvider : DataProviderBase
        {
            private readonly AVoM owner;

            public MinimumLengthProvider(AVoM owner)
            {
                this.owner = owner;
            }

            public override double GetDouble(object item)
            {
                zaldaNia.Algorithms.Edge edge = (zaldaNia.Algorithms.Edge)item;
                return System.Math.Max(this.owner.labelLengths.GetDouble(edge), this.owner.GetOriginalMinimumLength(edge));
            }
        }

        /// <summary>
        /// Apply reads offset.Y as a distance along the edge and offset.X as a sideways distance.
        /// It turns upVector by the angle between ReferenceDirection (0, 1) and the current edge.
        /// </summary>
        private class LabelPosition
        {
            private static readonly nhpx ReferenceDirection = new nhpx(0.0, 1.0);

            private fhpl offset;

            private nhpx upVector;

            private double edgeLength;

            internal virtual void Record(PAYe label, zaldaNia.Algorithms.Edge edge, LqyC graph)
            {
                fhpl sourcePoint = graph.JjK9((object)edge.Source);
                fhpl targetPoint = graph.JjK9((object)edge.Target);
                RAY7 edgeLayout = graph.Pj2h(edge);
                nhmK labelBox = label.hjez.HjEM(label.CjeS.lj5o, edgeLayout, graph.yj2l((object)edge.Source), graph.yj2l((object)edge.Target), label.djeQ);
                fhpl labelLocation = labelBox.NYl1;
                // X keeps its sign, but Y is stored as an absolute distance from the source point.
                this.offset = new fhpl(labelLocation.X - sourcePoint.X, System.Math.Abs(labelBox.NYl1.Y - sourcePoint.Y));
                this.edgeLength = fhpl.Distance(sourcePoint, targetPoint);
                this.upVector = new nhpx(labelBox.BYvb(), labelBox.lYvM());
            }

            internal virtual void Apply(PAYe label, zaldaNia.Algorithms.Edge edge, LqyC graph)
            {
                fhpl sourcePoint = graph.JjK9((object)edge.Source);
                fhpl targetPoint = graph.JjK9((object)edge.Target);
                nhpx direction = new nhpx(targetPoint, sourcePoint);
                double angle = nhpx.Angle(LabelPosition.ReferenceDirection, direction);
                nhpx rotatedUp = this.upVector.lYTS(angle);
                // Compares the current edge with the length at Record time; a recorded 100 against
                // a current 200 gives 2.
                double ratio = direction.bjxM() / this.edgeLength;
                direction.tYvc();
                nhpx orthogonal = nhpx.whpo(direction);
                orthogonal.tYvc();
                fhpl anchor;
                YlRY placement = label.mj2H;
                // Worked factors for a recorded edgeLength of 100, offset.Y of 30 and ratio 2: the
                // first branch gives 30 from the source, the sjfe branch 60 from the source, and
                // the last branch -70 from the target. With ratio 0.5 they give 15, 15 and -35.
                if (placement.KjfB() || placement.AjfM())
                {
                    direction.EjfS(this.offset.Y * System.Math.Min(1.0, ratio));
                    anchor = nhpx.Add(sourcePoint, direction);
                }
                else if (placement.sjfe())
                {
                    direction.EjfS(this.offset.Y * ratio);
                    anchor = nhpx.Add(sourcePoint, direction);
                }
                else
                {
                    direction.EjfS(-((this.edgeLength - this.offset.Y) * System.Math.Min(1.0, ratio)));
                    anchor = nhpx.Add(targetPoint, direction);
                }
                orthogonal.EjfS(-this.offset.X);
                fhpl labelLocation = nhpx.Add(anchor, orthogonal);
                nhmK labelBox = new nhmK(0.0, 0.0, label.CjeS.Aj2A, label.CjeS.Vj2V, rotatedUp.X, rotatedUp.Y);
                labelBox.NYl1 = labelLocation;
                RAY7 edgeLayout = graph.Pj2h(edge);

                // The label model turns the rotated box into a parameter, which replaces djeQ.
                object modelParameter = label.hjez.GjEb(labelBox, edgeLayout, graph.yj2l(edge.Source), graph.yj2l(edge.Target));
                label.djeQ = modelParameter;
            }
        }
    }
}
