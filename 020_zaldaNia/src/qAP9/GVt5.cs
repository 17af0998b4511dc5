/*
 * Lays out every node in a grid whose rows run alternately left to right and right to left, with
 * spacing between neighbors and between rows. The row count is chosen from aspectRatio. A first
 * pass records each node's size and each row's tallest size, and a second pass places the centers;
 * VlAI.blAz then runs on the result.
 */
using System;

namespace qAP9
{
    internal class GVt5 : IVCf
    {
        private double spacing = 5;
        private double aspectRatio = 1;

        public virtual double a()
        {
            return spacing;
        }

        public virtual void a(double value)
        {
            spacing = value;
        }

        public virtual double b()
        {
            return aspectRatio;
        }

        public virtual void b(double value)
        {
            aspectRatio = value;
        }

        protected internal override void yjWw(LqyC graph)
        {
            ArrangeInRows(graph);
            VlAI.blAz(graph, true);
        }

        private void ArrangeInRows(LqyC graph)
        {
            // With 10 from both qAm8 and yAmf and aspectRatio 1, rows = ceil(sqrt(10)) = 4 and
            // columns = ceil(10 / 4) = 3, so the last row holds only one node.
            int rowCount = gqw7.a(Math.Ceiling(Math.Sqrt(graph.qAm8() / aspectRatio)));
            int columnCount = gqw7.a(Math.Ceiling((double)graph.yAmf() / rowCount));
            double[] rowHeights = new double[rowCount];
            gqJh nodes = graph.Vjbm();
            // Sizes are stored in the first pass so the placing pass can reuse them without
            // computing them again.
            NqCc sizes = uhOT.JhOv(new double[graph.yAmf()]);
            for (int row = 0; row < rowCount; row++)
            {
                double rowHeight = 0;
                for (int column = 0; column < columnCount && nodes.vj5N(); column++)
                {
                    double size = EVnq.a(graph, nodes.qjnJ);
                    sizes.SetDouble(nodes.qjnJ, size);
                    rowHeight = Math.Max(rowHeight, size);
                    nodes.fj57();
                }
                rowHeights[row] = rowHeight;
            }
            nodes.nj5c();
            // The first center sits half its size from 0, so the node's edge starts at the origin.
            double x = sizes.GetDouble(nodes.qjnJ) * 0.5;
            double y = 0;
            bool leftToRight = true;
            for (int row = 0; row < rowCount; row++)
            {
                y += rowHeights[row] * 0.5;
                double previousSize = 0;
                for (int column = 0; column < columnCount && nodes.vj5N(); column++)
                {
                    rAp6 node = nodes.qjnJ;
                    double size = sizes.GetDouble(node);
                    if (column > 0)
                    {
                        // Centers step by half of each neighbor's size plus spacing: sizes 10 and
                        // 20 with spacing 5 give 5 + 5 + 10 = 20.
                        double step = previousSize * 0.5 + spacing + size * 0.5;
                        if (leftToRight)
                        {
                            x += step;
                        }
                        else
                        {
                            x -= step;
                        }
                    }
                    graph.djKu(node, x, y);
                    previousSize = size;
                    nodes.fj57();
                }
                y += rowHeights[row] * 0.5 + spacing;
                // x is not reset, so each row starts under the point where the previous row ended
                // and runs back the other way.
                leftToRight = !leftToRight;
            }
        }
    }
}
