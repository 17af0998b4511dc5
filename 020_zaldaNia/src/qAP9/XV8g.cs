/*
 * Runs an optional core layout over the whole graph, then handles each group node flagged by a
 * marker data provider, one at a time. First every other node is mapped to its nearest marked
 * ancestor, or to the hierarchy root, in a temporary node map. A GhOA view built on that map is
 * switched to each group with OY6v. LlUU.ilU0 is then called with the group's bounds shrunk by its
 * insets. The view, the node map and the hierarchy helper are released at the end.
 */
using zaldaNia.Canvas;
using ny;
using zaldaNia.Algorithms;
using zaldaNia.Algorithms.Util;
using zaldaNia.Geometry;
using zaldaNia.Layout;
using zaldaNia.Layout.Organic;
using zaldaNia.Layout.Radial;
using zaldaNia.Layout.Sparse;
using zaldaNia.Layout.Tree;
using zaldaNia.Layout.Router.Polyline;
using zaldaNia.Lang;
using zaldaNia.Lang.Annotations;
using zaldaNia.Lang.Collections;
using zaldaNia.Utils;
using zaldaNia.Layout.Router;
using zaldaNia.Layout.Diagnostics;
using zaldaNia.Layout.Hierarchics;
using zaldaNia.Layout.Hierarchics.Incremental;
using zaldaNia.Layout.Sequence;
using zaldaNia.Layout.Organic.Remove;
using zaldaNia.Layout.Tree.Smart.Grid;
using zaldaNia.Layout.Tree.Smart;
using System.Runtime.CompilerServices;
using zaldaNia.Algorithms;
using zaldaNia.Algorithms.Labeling;
using zaldaNia.Algorithms.Util;
using zaldaNia.Geometry;
using zaldaNia.Geometry.Routing;
using zaldaNia.Layout;
using zaldaNia.Layout.Label;
using zaldaNia.Lang;
using zaldaNia.Lang.Annotations;
using zaldaNia.Lang.Collections;
using zaldaNia.Lang.Collections.ObjectModel;
using zaldaNia.Layout.Tree;
using zaldaNia.Layout.Tree.Smart.Grid;
using zaldaNia.Layout.Tree.Smart;
using zaldaNia.Utils;
namespace qAP9
{
    internal class XV8g : nAvr
    {
        public XV8g(jAYF a)
            : base(a)
        {
        }
        public XV8g()
            : this(null)
        {
        }
        public override void ApplyLayout(LqyC graph)
        {
            // The core layout, when set, runs before any group is handled, so the group bounds
            // read below are the ones it produced.
            if (fjMc != null)
            {
                fjMc.ApplyLayout(graph);
            }
            IDataProvider insetsProvider = graph.ijb7(LlQv.TlQ2);
            IDataProvider marker = graph.ijb7(eVDR.gVDG);
            // Both early returns happen before any hierarchy helper, node map or view is created,
            // so they leave nothing to release.
            if (klQi.XlQN(graph))
            {
                return;
            }
            if (marker == null)
            {
                return;
            }
            // This 5-unit default applies on every side when there is no insets provider, or when
            // gqw7.a yields null for a group's entry.
            Insets defaultInsets = new Insets(5, 5, 5, 5);
            klQi hierarchy = new klQi(graph);
            NqCc parentMap = graph.IjbT();
            oqwb visited = new oqwb();
            Cqsf groups = new Cqsf();
            gqJh nodeCursor = graph.Vjbm();
            while (nodeCursor.vj5N())
            {
                rAp6 node = nodeCursor.qjnJ;
                // A node is collected only when the hierarchy treats it as a group and its marker
                // is true. The visited set keeps the same group from being listed twice.
                if (hierarchy.vYUD(node) && marker.GetBool(node))
                {
                    if (visited.Add(node))
                    {
                        groups.Add(node);
                    }
                }
                else
                {
                    // All other nodes are mapped, including unmarked groups and marked non-groups.
                    // The walk starts at the parent, so a node is never mapped to itself. It stops
                    // at the hierarchy root kYUL without checking the root's marker.
                    rAp6 ancestor = hierarchy.MYUt(node);
                    while (ancestor != hierarchy.kYUL && !marker.GetBool(ancestor))
                    {
                        ancestor = hierarchy.MYUt(ancestor);
                    }
                    parentMap.Set(node, ancestor);
                }
                nodeCursor.fj57();
            }
            GhOA subgraph = new GhOA(graph, parentMap);
            gqJh groupCursor = groups.iqsw();
            while (groupCursor.vj5N())
            {
                rAp6 group = groupCursor.qjnJ;
                subgraph.OY6v(group);
                Insets insets = defaultInsets;
                if (insetsProvider != null)
                {
                    Insets groupInsets = gqw7.a(insetsProvider.Get(group));
                    if (groupInsets != null)
                    {
                        insets = groupInsets;
                    }
                }
                // The inner rectangle is the group's box minus its insets. A group at x=100, y=50,
                // 200 wide and 120 tall with default insets gives x=105, y=55, width 190, height
                // 110.
                double x = graph.nja3(group) + insets.Left;
                double y = graph.rjaO(group) + insets.Top;
                double width = graph.rjam(group) - insets.Left - insets.Right;
                double height = graph.Cjap(group) - insets.Top - insets.Bottom;
                // A new chOO is made for each group. When the DldW.uldJ provider exists, every
                // node whose flag is false goes to xjbP before ilU0 runs, and xY6i is called right
                // after. The exclusion therefore covers only this group's call.
                chOO hider = new chOO(graph);
                IDataProvider includedNodes = graph.ijb7(DldW.uldJ);
                if (includedNodes != null)
                {
                    gqJh cursor = graph.Vjbm();
                    while (cursor.vj5N())
                    {
                        rAp6 candidate = cursor.qjnJ;
                        if (!includedNodes.GetBool(candidate))
                        {
                            hider.xjbP(candidate);
                        }
                        cursor.fj57();
                    }
                }
                LlUU.ilU0(graph, x, y, width, height);
                if (includedNodes != null)
                {
                    hider.xY6i();
                }
                groupCursor.fj57();
            }
            // The view is ended first, then the node map is handed back with Djb6, and finally
            // TjeK is called on the hierarchy helper.
            subgraph.xY6i();
            graph.Djb6(parentMap);
            hierarchy.TjeK();
        }
    }
}
