/*
 * Configures a three-dimensional force layout for grouped graphs, so that children stay near their
 * group node. MjXK plugs a YV8X helper into the layout. One step registered through the helper
 * builds the group hierarchy and gives each group its first sizes, and another resizes groups from
 * their children's extents. A third releases the hierarchy. Two forces pull children toward their
 * parent and groups toward their children, with a strength derived from compactness. RV8y supplies
 * repulsion between nodes and jV84 supplies edge springs; l1 to l4 read and set their exponents.
 */
using System;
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
using System;
namespace qAP9
{
    internal class YV8W : YV85
    {
        /// <summary>
        /// One YV8X instance is shared by all the steps and forces added here. The step registered
        /// with g sets its hierarchy field, the e step and the group force read it, and the c step
        /// clears it.
        /// </summary>
        public override void MjXK(SVDe layout)
        {
            base.MjXK(layout);
            layout.sjiy(false);
            // Each call creates a fresh helper, so layouts set up by separate MjXK calls share no
            // group state.
            YV8X groupSupport = new YV8X();
            layout.g(groupSupport.b());
            layout.e(groupSupport.a());
            layout.c(groupSupport.e());
            // Both group forces get the same strength; for example, compactness 0.2 gives 1 + 99 ×
            // 0.2 = 20.8.
            double strength = b();
            layout.a(new nVyo(groupSupport.c(), nVyo.aVyW, 0, 200, strength));
            layout.a(new nVyo(groupSupport.d(), nVyo.aVyW, 0, 200, strength));
        }
        internal override XVsv DjJU()
        {
            return new jV84();
        }
        internal override XVsv EjJF()
        {
            return new RV8y();
        }
        /// <summary>
        /// The cast needs sVaF to hold the RV8y made by EjJF; any other type throws
        /// InvalidCastException.
        /// </summary>
        public override int l1()
        {
            return ((RV8y)sVaF.f()).a();
        }
        public override void l2(int value)
        {
            ((RV8y)sVaF.f()).a(value);
        }
        /// <summary>
        /// In the same way, aVaU must hold the jV84 made by DjJU for this cast to succeed.
        /// </summary>
        public override int l3()
        {
            return ((jV84)aVaU.f()).a();
        }
        public override void l4(int value)
        {
            ((jV84)aVaU.f()).a(value);
        }
        /// <summary>
        /// Holds the state the group steps and forces share. hierarchy and groupNodes stay null
        /// when the graph has no grouping, and every reader of hierarchy checks it for null first.
        /// </summary>
        internal sealed class YV8X
        {
            internal klQi hierarchy;
            internal Cqsf groupNodes;
            internal BVse radiusUpdate;
            internal BVse groupInitialization;
            internal XVsv groupAttraction;
            internal XVsv parentAttraction;
            public YV8X()
            {
                radiusUpdate = new vV88(this);
                groupInitialization = new bV8f(this);
                groupAttraction = new XV8a(this);
                parentAttraction = new WV8Z();
            }
            public BVse a()
            {
                return radiusUpdate;
            }
            public BVse b()
            {
                return groupInitialization;
            }
            public XVsv c()
            {
                return parentAttraction;
            }
            public XVsv d()
            {
                return groupAttraction;
            }
            /// <summary>
            /// Unlike the other getters, which return instances built in the constructor, this
            /// returns a new cleanup step on every call.
            /// </summary>
            public BVse e()
            {
                return new IV8n(this);
            }
            private sealed class IV8n : BVse
            {
                private readonly YV8X owner;
                public IV8n(YV8X owner)
                {
                    this.owner = owner;
                }
                /// <summary>
                /// Calls TjeK on the hierarchy and sets the field to null. Later radius updates and
                /// group-force calls then do nothing, and TjeK is not called twice. groupNodes is
                /// left as it is.
                /// </summary>
                public void kjJh(fVsQ context, iVD8 layoutData)
                {
                    if (owner.hierarchy != null)
                    {
                        owner.hierarchy.TjeK();
                        owner.hierarchy = null;
                    }
                }
            }
            internal sealed class XV8a : XVsv
            {
                private readonly YV8X owner;
                /// <summary>
                /// Pulls a group node toward each of its direct children. Each child adds (child −
                /// group) / radius, so the pull grows linearly with distance: with radius 10 and a
                /// child 30 units away along x, that child adds 3 in x. Non-group nodes and a null
                /// hierarchy leave the force unchanged.
                /// </summary>
                public iVIq cjJl(XV8d nodeData, fVsQ context, DVIV force)
                {
                    klQi hierarchy = owner.hierarchy;
                    rAp6 node = nodeData.lr();
                    if (hierarchy != null && hierarchy.vYUD(node))
                    {
                        iVIq position = nodeData.lj();
                        vV8G layoutGraph = context.ne();
                        double radius = nodeData.lt();
                        // A child within 0.001 of the group center contributes nothing.
                        for (HhGx cell = hierarchy.aYUs(node).kqOD; cell != null; cell = cell.ShGg())
                        {
                            rAp6 child = (rAp6)cell.AhGX;
                            iVIq childPosition = layoutGraph.GjJE(child).lj();
                            double dx = childPosition.l5() - position.l5();
                            double dy = childPosition.l6() - position.l6();
                            double dz = childPosition.l7() - position.l7();
                            double distance = System.Math.Sqrt(dx * dx + dy * dy + dz * dz);
                            if (distance < 0.001)
                            {
                                continue;
                            }
                            // A zero radius becomes 0.001 so that 1 / radius stays finite.
                            if (radius == 0)
                            {
                                radius = 0.001;
                            }
                            double factor = 1 / radius;
                            force.VjJ7(dx * factor, dy * factor, dz * factor);
                        }
                    }
                    return force;
                }
                internal XV8a(YV8X owner)
                {
                    this.owner = owner;
                }
            }
            internal sealed class vV88 : BVse
            {
                private readonly YV8X owner;
                /// <summary>
                /// Resizes each group from the box that encloses its children's spheres, using
                /// center ± radius on each axis. It takes half of the largest side, with a minimum
                /// of 50. That value is blended 60/40 with the current lt() value and passed to f:
                /// a current value of 100 and a half-side of 60 give 0.4 × 100 + 0.6 × 60 = 76.
                /// Groups where le() is true are skipped.
                /// </summary>
                public void kjJh(fVsQ context, iVD8 layoutData)
                {
                    klQi hierarchy = owner.hierarchy;
                    if (hierarchy != null)
                    {
                        for (HhGx cell = owner.groupNodes.TqOI; cell != null; cell = cell.dhG5())
                        {
                            rAp6 group = (rAp6)cell.AhGX;
                            if (hierarchy.vYUD(group) && !layoutData.GjJE(group).le())
                            {
                                Cqsf children = hierarchy.aYUs(group);
                                double minX = double.MaxValue;
                                double minY = double.MaxValue;
                                double minZ = double.MaxValue;
                                double maxX = double.MinValue;
                                double maxY = double.MinValue;
                                double maxZ = double.MinValue;
                                for (HhGx childCell = children.kqOD; childCell != null; childCell = childCell.ShGg())
                                {
                                    rAp6 child = (rAp6)childCell.AhGX;
                                    XV8d childData = layoutData.GjJE(child);
                                    double childX = childData.lk();
                                    double childY = childData.ll();
                                    double childZ = childData.lm();
                                    double childRadius = childData.lt();
                                    minX = System.Math.Min(minX, childX - childRadius);
                                    maxX = System.Math.Max(maxX, childX + childRadius);
                                    minY = System.Math.Min(minY, childY - childRadius);
                                    maxY = System.Math.Max(maxY, childY + childRadius);
                                    minZ = System.Math.Min(minZ, childZ - childRadius);
                                    maxZ = System.Math.Max(maxZ, childZ + childRadius);
                                }
                                iVD8.DV8p groupData = layoutData.b(group);
                                double extent = (maxX - minX) / 2;
                                extent = System.Math.Max(extent, (maxY - minY) / 2);
                                extent = System.Math.Max(extent, (maxZ - minZ) / 2);
                                // The floor of 50 also covers a group without children. Its
                                // untouched bounds give (MinValue − MaxValue) / 2, which is
                                // negative infinity.
                                extent = System.Math.Max(50, extent);
                                groupData.f(groupData.lt() * 0.4 + extent * 0.6);
                            }
                        }
                    }
                }
                internal vV88(YV8X owner)
                {
                    this.owner = owner;
                }
            }
            internal sealed class bV8f : BVse
            {
                private readonly YV8X owner;
                public void kjJh(fVsQ context, iVD8 layoutData)
                {
                    // Both fields are reset first, so a graph without grouping leaves them null
                    // and the radius step and group force do nothing.
                    owner.hierarchy = null;
                    owner.groupNodes = null;
                    LqyC graph = layoutData.k5();
                    if (!klQi.LlQM(graph))
                    {
                        return;
                    }
                    klQi hierarchy = new klQi(graph);
                    owner.hierarchy = hierarchy;
                    gqJh cursor = graph.Vjbm();
                    while (cursor.vj5N())
                    {
                        rAp6 node = cursor.qjnJ;
                        iVD8.DV8p data = layoutData.b(node);
                        // Group nodes get b(true) on their data. Each node below the top level
                        // gets its parent's data through a.
                        if (hierarchy.vYUD(node))
                        {
                            data.b(true);
                        }
                        if (hierarchy.kYUL != hierarchy.MYUt(node))
                        {
                            data.a(layoutData.GjJE(hierarchy.MYUt(node)));
                        }
                        cursor.fj57();
                    }
                    // The groups are listed with wYUa from the root and walked through TqOI and
                    // dhG5, and vV88 walks the same list in the same way.
                    owner.groupNodes = hierarchy.wYUa(hierarchy.kYUL);
                    // spacing is the mean of context.nm() and context.nl().
                    double spacing = context.nm() * 0.5 + context.nl() * 0.5;
                    for (HhGx cell = owner.groupNodes.TqOI; cell != null; cell = cell.dhG5())
                    {
                        rAp6 group = (rAp6)cell.AhGX;
                        if (!hierarchy.vYUD(group) || layoutData.GjJE(group).le())
                        {
                            continue;
                        }
                        // averageSize = √(Σ3r² / (n+1)) + 0.9·spacing, and estimatedRadius =
                        // averageSize·√n / 2 + spacing; g receives 90% of that. Four children of
                        // radius 10 with spacing 20 give √(1200/5) + 18 ≈ 33.5, then 33.5 × 2 / 2
                        // + 20 ≈ 53.5, so g receives about 48.1. f receives half the largest side
                        // of the children's box, with a minimum of 50.
                        double squareSum = 0;
                        Cqsf children = hierarchy.aYUs(group);
                        double minX = double.MaxValue;
                        double minY = double.MaxValue;
                        double minZ = double.MaxValue;
                        double maxX = double.MinValue;
                        double maxY = double.MinValue;
                        double maxZ = double.MinValue;
                        for (HhGx childCell = children.kqOD; childCell != null; childCell = childCell.ShGg())
                        {
                            rAp6 child = (rAp6)childCell.AhGX;
                            XV8d childData = layoutData.GjJE(child);
                            double size = childData.lt();
                            squareSum += size * size * 3;
                            double childX = childData.lk();
                            double childY = childData.ll();
                            double childZ = childData.lm();
                            double childRadius = childData.lt();
                            minX = System.Math.Min(minX, childX - childRadius);
                            maxX = System.Math.Max(maxX, childX + childRadius);
                            minY = System.Math.Min(minY, childY - childRadius);
                            maxY = System.Math.Max(maxY, childY + childRadius);
                            minZ = System.Math.Min(minZ, childZ - childRadius);
                            maxZ = System.Math.Max(maxZ, childZ + childRadius);
                        }
                        // Dividing by n + 1 keeps a group without children finite. Such a group
                        // gets averageSize 0.9·spacing and an estimatedRadius equal to spacing.
                        double averageSize = System.Math.Sqrt(squareSum / (children.Count + 1)) + spacing * 0.9;
                        double estimatedRadius = System.Math.Sqrt(averageSize * averageSize * children.Count) * 0.5 + spacing;
                        iVD8.DV8p groupData = layoutData.b(group);
                        groupData.g(estimatedRadius * 0.9);
                        double extent = (maxX - minX) / 2;
                        extent = System.Math.Max(extent, (maxY - minY) / 2);
                        extent = System.Math.Max(extent, (maxZ - minZ) / 2);
                        extent = System.Math.Max(50, extent);
                        groupData.f(extent);
                    }
                }
                internal bV8f(YV8X owner)
                {
                    this.owner = owner;
                }
            }
            internal sealed class WV8Z : XVsv
            {
                /// <summary>
                /// Pulls a node toward its parent group only once it lies farther than half the
                /// parent's lu() from the parent center. The pull has magnitude excess / halfSize,
                /// so lu 100 at distance 80 gives (80 − 50) / 50 = 0.6. When the parent's lt()
                /// exceeds lu(), the pull is scaled by √(lt/lu), so lt 400 gives 1.2. The result is
                /// added with WjJx, while the other forces use VjJ7.
                /// </summary>
                public iVIq cjJl(XV8d nodeData, fVsQ context, DVIV force)
                {
                    XV8d parent = nodeData.lf();
                    if (parent != null && !parent.le())
                    {
                        iVIq position = nodeData.lj();
                        iVIq parentPosition = parent.lj();
                        double dx = parentPosition.l5() - position.l5();
                        double dy = parentPosition.l6() - position.l6();
                        double dz = parentPosition.l7() - position.l7();
                        double distance = System.Math.Sqrt(dx * dx + dy * dy + dz * dz);
                        double excess = distance - parent.lu() * 0.5;
                        // For non-negative lu(), this also returns before the division when the
                        // node sits on the parent center, because the excess is then zero or
                        // negative.
                        if (excess < 0.001)
                        {
                            return force;
                        }
                        double halfSize = parent.lu() * 0.5;
                        if (halfSize == 0)
                        {
                            halfSize = 0.001;
                        }
                        double factor = excess / (halfSize * distance);
                        if (parent.lt() > parent.lu())
                        {
                            factor *= System.Math.Sqrt(parent.lt() / parent.lu());
                        }
                        force.WjJx(dx * factor, dy * factor, dz * factor);
                    }
                    return force;
                }
            }
        }
        /// <summary>
        /// Repulsion between nodes, with a default exponent of 2; a() and a(int) read and set the
        /// exponent.
        /// </summary>
        internal sealed class RV8y : XVsv
        {
            public int a()
            {
                return exponent;
            }
            public void a(int value)
            {
                exponent = value;
            }
            private int exponent = 2;
            /// <summary>
            /// Adds a push away from every other node in the graph, so each call is linear in the
            /// node count. Skipped are the node itself, nodes where le() is true, nodes at the same
            /// position, and ancestor–descendant pairs. An ancestor chain is walked through lf()
            /// only when the possible ancestor is a group (lg()).
            /// </summary>
            public iVIq cjJl(XV8d nodeData, fVsQ context, DVIV force)
            {
                rAp6 node = nodeData.lr();
                iVIq position = nodeData.lj();
                vV8G layoutGraph = context.ne();
                double radius = nodeData.lt();
                gqJh cursor = layoutGraph.k5().Vjbm();
                while (cursor.vj5N())
                {
                    rAp6 other = cursor.qjnJ;
                    if (other == node)
                    {
                        cursor.fj57();
                        continue;
                    }
                    XV8d otherData = layoutGraph.GjJE(other);
                    if (otherData.le())
                    {
                        cursor.fj57();
                        continue;
                    }
                    bool related = false;
                    if (nodeData.lg())
                    {
                        for (XV8d ancestor = otherData.lf(); ancestor != null; ancestor = ancestor.lf())
                        {
                            if (ancestor == nodeData)
                            {
                                related = true;
                                break;
                            }
                        }
                    }
                    if (!related && otherData.lg())
                    {
                        for (XV8d ancestor = nodeData.lf(); ancestor != null; ancestor = ancestor.lf())
                        {
                            if (ancestor == otherData)
                            {
                                related = true;
                                break;
                            }
                        }
                    }
                    if (related)
                    {
                        cursor.fj57();
                        continue;
                    }
                    iVIq otherPosition = otherData.lj();
                    double dx = position.l5() - otherPosition.l5();
                    double dy = position.l6() - otherPosition.l6();
                    double dz = position.l7() - otherPosition.l7();
                    double distance = System.Math.Sqrt(dx * dx + dy * dy + dz * dz);
                    if (distance == 0)
                    {
                        cursor.fj57();
                        continue;
                    }
                    double otherRadius = otherData.lt();
                    // The gap between the two sphere surfaces has a floor of 0.001. Overlapping
                    // nodes therefore get a very large push instead of a change of sign or a
                    // division by zero.
                    double gap = System.Math.Max(distance - (radius + otherRadius), 0.001);
                    double spacing = context.nl();
                    double factor;
                    int currentExponent = exponent;
                    // The push has magnitude (spacing / gap)^exponent, with spacing =
                    // context.nl(). Exponents 1 and 2 are computed directly rather than through
                    // MathUtil.Power. Spacing 20 and radii 10 and 15 at distance 50 give gap 25,
                    // and with exponent 2 a magnitude of (20/25)² = 0.64.
                    if (currentExponent == 1)
                    {
                        factor = spacing / (gap * distance);
                    }
                    else if (currentExponent == 2)
                    {
                        factor = spacing * spacing / (gap * gap * distance);
                    }
                    else
                    {
                        factor = MathUtil.Power(spacing / gap, exponent) / distance;
                    }
                    force.VjJ7(dx * factor, dy * factor, dz * factor);
                    cursor.fj57();
                }
                return force;
            }
        }
        /// <summary>
        /// Edge spring force with separate settings for edges whose ends have different parents.
        /// a(int) sets the normal exponent, b(int) the inter-group exponent and a(double) the
        /// inter-group length factor, so a(2) and a(2.0) change different values.
        /// </summary>
        internal sealed class jV84 : XVsv
        {
            public int a()
            {
                return exponent;
            }
            public void a(int value)
            {
                exponent = value;
            }
            public int b()
            {
                return interGroupExponent;
            }
            public void b(int value)
            {
                interGroupExponent = value;
            }
            public double c()
            {
                return interGroupLengthFactor;
            }
            public void a(double value)
            {
                interGroupLengthFactor = value;
            }
            private int exponent = 1;
            private int interGroupExponent = 1;
            private double interGroupLengthFactor = 1;
            public iVIq cjJl(XV8d nodeData, fVsQ context, DVIV force)
            {
                rAp6 node = nodeData.lr();
                iVIq position = nodeData.lj();
                XV8d parent = nodeData.lf();
                // MjJM is called on the force before any edge adds to it.
                force.MjJM();
                fqJR edgeCursor = node.QApv();
                while (edgeCursor.vj5N())
                {
                    zaldaNia.Algorithms.Edge edge = edgeCursor.SjnK;
                    rAp6 neighbor = edge.jAye(node);
                    // Self-loops are skipped.
                    if (neighbor == node)
                    {
                        edgeCursor.fj57();
                        continue;
                    }
                    vV8G layoutGraph = context.ne();
                    XV8d neighborData = layoutGraph.GjJE(neighbor);
                    double length = layoutGraph.fjJ2(edge).la();
                    int currentExponent = exponent;
                    XV8d neighborParent = neighborData.lf();
                    // When the two ends have different parents, the edge uses the scaled length
                    // and the inter-group exponent. If either end is a group, the edge is dropped
                    // when one end is an ancestor of the other along the lf() chain. So an edge
                    // from a group to its own descendant adds no pull.
                    if (parent != neighborParent)
                    {
                        length *= interGroupLengthFactor;
                        currentExponent = interGroupExponent;
                        if (nodeData.lg() || neighborData.lg())
                        {
                            bool related = false;
                            for (XV8d ancestor = neighborData.lf(); ancestor != null; ancestor = ancestor.lf())
                            {
                                if (ancestor == nodeData)
                                {
                                    related = true;
                                    break;
                                }
                            }
                            if (!related)
                            {
                                for (XV8d ancestor = parent; ancestor != null; ancestor = ancestor.lf())
                                {
                                    if (ancestor == neighborData)
                                    {
                                        related = true;
                                        break;
                                    }
                                }
                            }
                            if (related)
                            {
                                edgeCursor.fj57();
                                continue;
                            }
                        }
                    }
                    iVIq neighborPosition = neighborData.lj();
                    double dx = neighborPosition.l5() - position.l5();
                    double dy = neighborPosition.l6() - position.l6();
                    double dz = neighborPosition.l7() - position.l7();
                    double distance = System.Math.Sqrt(dx * dx + dy * dy + dz * dz);
                    if (distance < 0.001)
                    {
                        edgeCursor.fj57();
                        continue;
                    }
                    // A zero length becomes 0.001 so the divisions stay finite.
                    if (length == 0)
                    {
                        length = 0.001;
                    }
                    double factor;
                    // The pull toward the neighbor has magnitude (distance / length)^exponent.
                    // With length 40 at distance 80, exponent 1 gives 2 and exponent 2 gives 4.
                    // Other exponents go through MathUtil.Power.
                    if (currentExponent == 1)
                    {
                        factor = 1 / length;
                    }
                    else if (currentExponent == 2)
                    {
                        factor = distance / (length * length);
                    }
                    else
                    {
                        factor = MathUtil.Power(distance / length, currentExponent) / distance;
                    }
                    force.VjJ7(dx * factor, dy * factor, dz * factor);
                    edgeCursor.fj57();
                }
                return force;
            }
        }
    }
}
