/*
 * Fills caller-supplied sets with the children of a group node whose layout lies inside an area,
 * and with the bends inside that area on edges of the collected nodes. The area comes from folding
 * the rectangle each provider gives for the group into one accumulator. The sets are only added
 * to, so earlier contents stay and duplicates are absorbed.
 */
using System.Collections.Generic;
using zaldaNia.Controls;
using zaldaNia.Controls.Input;
using zaldaNia.Controls.Utils;
using zaldaNia.Geometry;
using zaldaNia.Graph;
using zaldaNia.Utils;

namespace zxGs
{
    internal class GroupContentCollector
    {
        internal static void CollectContents(ex9E context, IEnumerable<MxHz> boundsProviders, HashSet<INode> nodes, HashSet<WxLX> bends, INode groupNode)
        {
            // Starts empty; with no providers the area is whatever mxor.cxoI gives for an empty
            // accumulator.
            SxoS bounds = new SxoS((GxoV)RectD.Empty);
            foreach (MxHz item in boundsProviders)
            {
                mxor.nxoN(bounds, bounds, (GxoV)nx1A.sxk0(item, groupNode, context));
            }
            RectD area = mxor.cxoI(bounds);
            ox6I graph = Xx6i.hx62(context);
            // Without a graph, nothing is collected even though the area was computed.
            if (graph == null)
            {
                return;
            }
            foreach (INode child in zxzq.yxzO(graph).uxzr(groupNode))
            {
                GxoV layout = child.Layout;
                bool inside;
                // When graph.z0jh holds for a child, two layout points must both lie in the area;
                // otherwise one point decides. Both tests use a 0.001 tolerance.
                if (graph.z0jh(child))
                {
                    inside = area.ExrU(mxor.Rxoi(layout), 0.001) && area.ExrU(mxor.bxoA(layout), 0.001);
                }
                else
                {
                    inside = area.ExrU(mxor.qxov(layout), 0.001);
                }
                if (inside)
                {
                    nodes.Add(child);
                }
            }
            // Walks the whole nodes set, so nodes present before this call also contribute bends,
            // using edges in every direction.
            foreach (INode node in nodes)
            {
                foreach (txO9 edge in graph.D0lF((Lx9w)node, Hxv2.All))
                {
                    foreach (WxLX bend in edge.Bends)
                    {
                        if (mxor.Kxo7((GxoV)area, bend.Location))
                        {
                            bends.Add(bend);
                        }
                    }
                }
            }
        }
    }
}
