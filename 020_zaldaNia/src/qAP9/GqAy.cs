/*
 * Three tree-layout helpers work on one local root at a time. GlYB picks where edges touch a
 * node's box, either at a side midpoint or spread evenly along a side, grouping edges that share a
 * group id. plY5 splits a root's children into a primary and a secondary set. Its RootSplitter
 * moves each set under its own dummy node so that each dummy can get its own placer, and plY5
 * later merges the subtree rectangles around the root's reference values. GlYs sets a root's
 * subtrees side by side, offsets the root from them by PlYD and routes every child edge through
 * one shared coordinate. RootSplitter's Tji1 must run before its ojim, which undoes the edge
 * moves.
 */
using System;
using System.Collections.Generic;

namespace qAP9 {
/// <summary>
/// Writes the SourcePoint of each outgoing edge and the TargetPoint of the incoming edge CApn, as
/// offsets built from half the node's width and height.
/// </summary>
public class GlYB : UAFS {
    /// <summary>
    /// Side codes are distinct bits; GetSide may also return any value from BjIn(), and one outside
    /// these four falls to the default branches in njyj and AssignSides.
    /// </summary>
    private const sbyte NorthSide = 1;
    private const sbyte SouthSide = 2;
    private const sbyte EastSide = 4;
    private const sbyte WestSide = 8;

    /// <summary>
    /// Maps edge to EdgeSlot and node to SideCounts. Both are created at the start of njip and
    /// nulled at its end, so the distributed branch of njyj only finds them while njip runs.
    /// </summary>
    private XqXT edgeSlots;
    private NqCc nodeSideCounts;
    /// <summary>
    /// Kept in 0..5 by Djw6: 0 and 1 mean side-midpoint placement, 2..5 mean spread ports, with 3,
    /// 4 and 5 giving South, East and West as the default side and the rest North.
    /// </summary>
    private sbyte placementStyle;
    /// <summary>
    /// Ratio of the end margin to the gap between ports: UjyY's margin always equals alignedMargin
    /// times ejyu's gap.
    /// </summary>
    private double alignedMargin;
    /// <summary>
    /// When true, distributed offsets are multiplied by -1, which reverses slot order along a side.
    /// </summary>
    private bool mirrored;

    /// <summary>
    /// Style 0 (midpoint placement) with a margin ratio of 0.5.
    /// </summary>
    public GlYB() : this(default(UluX), 0.5) {
    }

    /// <summary>
    /// Goes through Djw6 and hjy9 so their checks apply: a style outside 0..5 or a negative margin
    /// throws ArgumentException.
    /// </summary>
    public GlYB(UluX style, double margin = 0.5) {
        Djw6 = style;
        hjy9(margin);
        mirrored = false;
    }

    /// <summary>
    /// Fresh maps per call keep slots from an earlier node from being reused. The incoming edge is
    /// handled first, then the out edges.
    /// </summary>
    public virtual void njip([NotNull] LqyC graph, [NotNull] rAp6 node) {
        edgeSlots = uhOT.ahOd();
        nodeSideCounts = uhOT.chOk();
        if (node.CApn != null) {
            YjyP(graph, node, node.CApn);
        }
        // Grouping is used only if some out edge carries a group id and EApx() exceeds 2;
        // otherwise each edge in GApt/gAyd order gets its own consecutive index.
        if (HasGroupedEdges(node, graph) && node.EApx() > 2) {
            PlaceGroupedEdges(graph, node);
        } else {
            int index = 0;
            for (zaldaNia.Algorithms.Edge edge = node.GApt; edge != null; edge = edge.gAyd) {
                njyj(graph, node, edge, index);
                index++;
            }
        }
        edgeSlots = null;
        nodeSideCounts = null;
    }

    /// <summary>
    /// A placement with VjIt() true leaves the target point as it is; null or vjIS() sets
    /// fhpl.qhp1. Otherwise one side midpoint is chosen, e.g. a node 40 wide and 20 high gives
    /// (0,-10), (20,0), (0,10) or (-20,0).
    /// </summary>
    protected virtual void YjyP([NotNull] LqyC graph, [NotNull] rAp6 node, [NotNull] zaldaNia.Algorithms.Edge edge) {
        Jlly placement = njyO(graph, edge);
        if (placement != null && placement.VjIt()) {
            return;
        }
        RAY7 edgeLayout = graph.Pj2h(edge);
        if (placement == null || placement.vjIS()) {
            edgeLayout.TargetPoint = fhpl.qhp1;
            return;
        }
        eAYX nodeLayout = graph.yj2l(node);
        if (placement.JjIa()) {
            edgeLayout.TargetPoint = new fhpl(0d, -nodeLayout.Vj2V * 0.5);
        } else if (placement.WjIf()) {
            edgeLayout.TargetPoint = new fhpl(nodeLayout.Aj2A * 0.5, 0d);
        } else if (placement.XjI8()) {
            edgeLayout.TargetPoint = new fhpl(0d, nodeLayout.Vj2V * 0.5);
        } else {
            edgeLayout.TargetPoint = new fhpl(-nodeLayout.Aj2A * 0.5, 0d);
        }
    }

    /// <summary>
    /// index only reaches tjy3, whose default implementation ignores it.
    /// </summary>
    protected virtual void njyj([NotNull] LqyC graph, [NotNull] rAp6 node, [NotNull] zaldaNia.Algorithms.Edge edge, int index) {
        RAY7 edgeLayout = graph.Pj2h(edge);
        eAYX nodeLayout = graph.yj2l(node);
        Jlly placement = tjy3(graph, edge, index);
        if (placement != null && placement.VjIt()) {
            return;
        }

        // Styles 0 and 1 apply the same midpoint rule as YjyP, but to the source end.
        sbyte style = (sbyte)Djw6;
        if (style == 0 || style == 1) {
            if (placement == null || placement.vjIS()) {
                edgeLayout.SourcePoint = fhpl.qhp1;
            } else if (placement.JjIa()) {
                edgeLayout.SourcePoint = new fhpl(0d, -nodeLayout.Vj2V * 0.5);
            } else if (placement.WjIf()) {
                edgeLayout.SourcePoint = new fhpl(nodeLayout.Aj2A * 0.5, 0d);
            } else if (placement.XjI8()) {
                edgeLayout.SourcePoint = new fhpl(0d, nodeLayout.Vj2V * 0.5);
            } else {
                edgeLayout.SourcePoint = new fhpl(-nodeLayout.Aj2A * 0.5, 0d);
            }
            return;
        }

        // Slots for all out edges of the node are computed in one pass the first time; later edges
        // of the same node reuse them within this njip run.
        if (nodeSideCounts.Get(node) == null || edgeSlots.Get(edge) == null) {
            AssignSides(node, graph);
        }
        SideCounts counts = (SideCounts)nodeSideCounts.Get(node);
        EdgeSlot slot = (EdgeSlot)edgeSlots.Get(edge);
        int slotIndex = slot.Index;
        double width = nodeLayout.Aj2A;
        double height = nodeLayout.Vj2V;
        int direction = mirrored ? -1 : 1;

        // Worked example: width 60, three South slots and alignedMargin 0.5 give margin 10 and gap
        // 20, so slot x offsets are -20, 0 and 20 at y = height/2; mirrored turns them into 20, 0
        // and -20.
        switch (slot.Side) {
        case SouthSide: {
            double margin = UjyY(width, counts.South);
            double gap = ejyu(width, counts.South, margin);
            edgeLayout.SourcePoint = new fhpl(direction * (margin + slotIndex * gap - width / 2d), height / 2d);
            break;
        }
        case NorthSide: {
            double margin = UjyY(width, counts.North);
            double gap = ejyu(width, counts.North, margin);
            edgeLayout.SourcePoint = new fhpl(direction * (margin + slotIndex * gap - width / 2d), -height / 2d);
            break;
        }
        case EastSide: {
            double margin = UjyY(height, counts.East);
            double gap = ejyu(height, counts.East, margin);
            edgeLayout.SourcePoint = new fhpl(width / 2d, direction * (margin + slotIndex * gap - height / 2d));
            break;
        }
        case WestSide: {
            double margin = UjyY(height, counts.West);
            double gap = ejyu(height, counts.West, margin);
            edgeLayout.SourcePoint = new fhpl(-width / 2d, direction * (margin + slotIndex * gap - height / 2d));
            break;
        }
        // An unrecognised side leaves SourcePoint unchanged.
        default:
            break;
        }
    }

    /// <summary>
    /// Visits out edges in grouped order. The first edge of a non-null group claims a slot and
    /// later edges of that group share the same EdgeSlot, so side counts count groups, not edges.
    /// Edges whose placement has VjIt() true get no slot.
    /// </summary>
    private void AssignSides(rAp6 node, LqyC graph) {
        IDataProvider groupIds = graph.ijb7(Ulh1.ylh9);
        int northCount = 0;
        int southCount = 0;
        int eastCount = 0;
        int westCount = 0;
        Bqwq slotsByGroup = new Bqwq();
        for (fqJR cursor = GroupOutEdges(node, groupIds).thhs(); cursor.vj5N(); cursor.fj57()) {
            zaldaNia.Algorithms.Edge edge = cursor.SjnK;
            object groupId = GetGroupId(edge, groupIds);
            if (groupId != null && slotsByGroup.ContainsKey(groupId)) {
                edgeSlots.Set(edge, slotsByGroup.get_Item(groupId));
                continue;
            }
            // Passes index 0 because the edge's position in the node's list is not known here.
            Jlly placement = tjy3(graph, edge, 0);
            if (placement != null && placement.VjIt()) {
                continue;
            }
            int slotIndex = 0;
            // Each side keeps its own running counter, so the slot index is the order in which
            // that side was claimed; an unknown side gets index 0 and is not counted.
            sbyte side = GetSide(edge, graph);
            switch (side) {
            case NorthSide:
                slotIndex = northCount;
                northCount++;
                break;
            case SouthSide:
                slotIndex = southCount;
                southCount++;
                break;
            case EastSide:
                slotIndex = eastCount;
                eastCount++;
                break;
            case WestSide:
                slotIndex = westCount;
                westCount++;
                break;
            default:
                break;
            }
            EdgeSlot slot = new EdgeSlot(side, slotIndex);
            // Stored even under a null id, but the check above never reads a null id back, so
            // ungrouped edges never share slots.
            slotsByGroup.set_Item(groupId, slot);
            edgeSlots.Set(edge, slot);
        }
        nodeSideCounts.Set(node, new SideCounts(northCount, southCount, eastCount, westCount));
    }

    /// <summary>
    /// An explicit placement that is not vjIS() wins through BjIn(); otherwise the style decides,
    /// and style 2 falls to North.
    /// </summary>
    private sbyte GetSide(zaldaNia.Algorithms.Edge edge, LqyC graph) {
        Jlly placement = tjy3(graph, edge, 0);
        if (placement != null && !placement.vjIS()) {
            return (sbyte)placement.BjIn();
        }
        switch ((sbyte)Djw6) {
        case 3:
            return SouthSide;
        case 4:
            return EastSide;
        case 5:
            return WestSide;
        default:
            return NorthSide;
        }
    }

    /// <summary>
    /// Consecutive edges with the same non-null group id get the very same fhpl object as source
    /// point, so they leave the node at one spot. index counts groups from 0. lastGroupId starts
    /// null and null never matches, so each ungrouped edge is placed alone.
    /// </summary>
    private void PlaceGroupedEdges(LqyC graph, rAp6 node) {
        IDataProvider groupIds = graph.ijb7(Ulh1.ylh9);
        Phhn edges = GroupOutEdges(node, groupIds);
        int index = -1;
        object lastGroupId = null;
        fhpl lastPoint = null;
        for (fqJR cursor = edges.thhs(); cursor.vj5N(); cursor.fj57()) {
            zaldaNia.Algorithms.Edge edge = cursor.SjnK;
            RAY7 edgeLayout = graph.Pj2h(edge);
            object groupId = GetGroupId(edge, groupIds);
            if (groupId != null && groupId.Equals(lastGroupId)) {
                edgeLayout.SourcePoint = lastPoint;
            } else {
                index++;
                lastGroupId = groupId;
                njyj(graph, node, edge, index);
                // Read after njyj, so if njyj returned early the edge's existing SourcePoint is
                // what the rest of the group shares.
                lastPoint = edgeLayout.SourcePoint;
            }
        }
    }

    /// <summary>
    /// Buckets out edges by group id, keeping both the order in which ids first appear and the edge
    /// order inside each bucket: edges a(g1), b(g2), c(g1) come out as a, c, b.
    /// </summary>
    internal static Phhn GroupOutEdges(rAp6 node, IDataProvider groupIds) {
        Bqwq edgesByGroup = new Bqwq();
        IList<object> groupOrder = new Lqf3();
        for (fqJR cursor = node.BApE(null); cursor.vj5N(); cursor.fj57()) {
            zaldaNia.Algorithms.Edge edge = cursor.SjnK;
            object groupId = GetGroupId(edge, groupIds);
            IList<object> groupEdges = (IList<object>)edgesByGroup.get_Item(groupId);
            if (groupEdges == null) {
                groupEdges = new Lqf3();
                edgesByGroup.set_Item(groupId, groupEdges);
                groupOrder.Add(groupId);
            }
            groupEdges.Add(edge);
        }
        Phhn result = new Phhn();
        IIterator groups = mqf8.c<object>(groupOrder);
        while (groups.HasNext()) {
            object groupId = groups.Next();
            IList<object> groupEdges = (IList<object>)edgesByGroup.get_Item(groupId);
            result.WqOY(groupEdges);
        }
        return result;
    }

    /// <summary>
    /// Without a provider every edge has a null id.
    /// </summary>
    internal static object GetGroupId(zaldaNia.Algorithms.Edge edge, IDataProvider groupIds) {
        if (groupIds == null) {
            return null;
        }
        return groupIds.Get(edge);
    }

    /// <summary>
    /// True as soon as one out edge has a non-null group id; false when the provider is absent.
    /// </summary>
    private static bool HasGroupedEdges(rAp6 node, LqyC graph) {
        IDataProvider groupIds = graph.ijb7(Ulh1.ylh9);
        if (groupIds != null) {
            for (fqJR cursor = node.BApE(null); cursor.vj5N(); cursor.fj57()) {
                if (groupIds.Get(cursor.SjnK) != null) {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// With 0 or 1 port the margin is half the side, which puts the port at its middle. For 60
    /// long, 3 ports and ratio 0.5: 0.5 × 60 / (2 + 1) = 10.
    /// </summary>
    protected virtual double UjyY(double length, int ports) {
        if (ports <= 1) {
            return length * 0.5;
        }
        return alignedMargin * (length / (ports - 1 + 2d * alignedMargin));
    }

    /// <summary>
    /// Spreads the length left after both margins over ports - 1 intervals: (60 - 20) / 2 = 20.
    /// </summary>
    protected virtual double ejyu(double length, int ports, double margin) {
        if (ports <= 1) {
            return 0d;
        }
        return (length - 2d * margin) / (ports - 1);
    }

    [CanBeNull]
    protected virtual Jlly tjy3([NotNull] LqyC graph, [NotNull] zaldaNia.Algorithms.Edge edge, int index) {
        return Jlly.zllz(graph, edge);
    }

    [CanBeNull]
    protected virtual Jlly njyO([NotNull] LqyC graph, [NotNull] zaldaNia.Algorithms.Edge edge) {
        return Jlly.QlhH(graph, edge);
    }

    public virtual UluX Djw6 {
        get {
            return (UluX)placementStyle;
        }
        set {
            sbyte style = (sbyte)value;
            // Values outside 0..5 throw, so GetSide and njyj only ever see those six styles.
            if (style >= 0 && style <= 5) {
                placementStyle = style;
                return;
            }
            throw new ArgumentException();
        }
    }

    public virtual double ljyp() {
        return alignedMargin;
    }

    /// <summary>
    /// Zero puts the first and last ports at the very ends of the side.
    /// </summary>
    public virtual void hjy9(double value) {
        if (value < 0d) {
            throw new ArgumentException();
        }
        alignedMargin = value;
    }

    public virtual bool vjyF() {
        return mirrored;
    }

    public virtual void ajyT(bool value) {
        mirrored = value;
    }

    /// <summary>
    /// Immutable side code plus its index on that side; one instance is shared by all edges of a
    /// group.
    /// </summary>
    private class EdgeSlot {
        internal readonly sbyte Side;
        internal readonly int Index;
        internal EdgeSlot(sbyte side, int index) {
            Side = side;
            Index = index;
        }
    }

    /// <summary>
    /// Slot totals per side, used as the port count in UjyY and ejyu.
    /// </summary>
    private class SideCounts {
        internal readonly int North;
        internal readonly int South;
        internal readonly int East;
        internal readonly int West;
        internal SideCounts(int north, int south, int east, int west) {
            North = north;
            South = south;
            East = east;
            West = west;
        }
    }
}

/// <summary>
/// Places a root's children as two sets: the nodes marked true by the zlYo provider count as
/// primary, and without that provider the children are split by count.
/// </summary>
public class plY5 : KAFY {
    private readonly cAUo primaryPlacer;
    private readonly cAUo secondaryPlacer;
    private sbyte strategy;

    /// <summary>
    /// Either placer may be null; each is handed as it stands to RootSplitter for its dummy node.
    /// </summary>
    public plY5([NotNull] KAFY.Ql1F modificationMatrix, [CanBeNull] cAUo primaryPlacer, [CanBeNull] cAUo secondaryPlacer)
        : base(modificationMatrix) {
        this.primaryPlacer = primaryPlacer;
        this.secondaryPlacer = secondaryPlacer;
    }

    [CanBeNull]
    public override SAFK ajbZ([NotNull] IlmA layouter, [NotNull] LqyC graph, [NotNull] rAp6 currentRoot) {
        // A new RootSplitter for every call, bound to this graph and root.
        return new RootSplitter(this, graph, currentRoot);
    }

    public override void Mjbf([NotNull] rAp6 localRoot, [NotNull] CAMh connectorMap) {
        // do nothing
    }

    [NotNull]
    public override IlmA.nlpX njbw([NotNull] IDataProvider nodeShapeProvider, [NotNull] IDataProvider subtreeShapeProvider, [NotNull] LqyC graph, [NotNull] rAp6 localRoot, hl3A placement) {
        // A leaf just returns its own node shape.
        if (localRoot.XApW() == 0) {
            return (IlmA.nlpX)nodeShapeProvider.Get(localRoot);
        }

        // The inherited fields get this call's providers, graph and a new list before the
        // rectangle calls below.
        gAFp = nodeShapeProvider;
        VAFm = subtreeShapeProvider;
        iAFO = graph;
        rAF9 = new Lqf3();

        jl1W rootRect = Tjbz(localRoot);
        IlmA.nlpX.ml92 sb = rootRect.SjSE();
        double x0 = sb.a();
        double y0 = sb.c();
        double x1 = sb.b();
        double y1 = sb.d();
        double x2 = sb.e();
        double y2 = sb.f();

        // The two sets come from the same split rules RootSplitter uses, so both sides agree on
        // membership.
        Cqsf pPlacers = Rjy6(localRoot, graph);
        Cqsf sPlacers = ujy0(localRoot, graph);

        // place the primary trees
        for (int iP = 0; iP < pPlacers.Count; iP++) {
            rAp6 n = (rAp6)pPlacers[iP];
            jl1W nodeRect = SjiH(n);
            jl1W nodeTreeRect = Tjbz(n);
            // Strategy 0 aligns primaries with x0 and y2; a nonzero strategy aligns them with x2
            // and y0.
            if (strategy != 0) {
                nodeRect.EjSJ(-nodeTreeRect.ajKU() + x2);
                nodeRect.AjSo(-nodeTreeRect.rjS7() + y0);
            } else {
                nodeRect.EjSJ(-nodeTreeRect.KjSN() + x0);
                nodeRect.AjSo(-nodeTreeRect.EjKF() + y2);
            }
            rootRect.ojSx(nodeRect);
        }

        // then place the secondary trees
        for (int iS = 0; iS < sPlacers.Count; iS++) {
            rAp6 n = (rAp6)sPlacers[iS];
            jl1W nodeRect = SjiH(n);
            jl1W nodeTreeRect = Tjbz(n);
            // Secondaries share x2 with the primaries under a nonzero strategy but use y1; under
            // strategy 0 they use x1 and y2.
            if (strategy != 0) {
                nodeRect.EjSJ(-nodeTreeRect.ajKU() + x2);
                nodeRect.AjSo(-nodeTreeRect.PjSi() + y1);
            } else {
                nodeRect.EjSJ(-nodeTreeRect.PjSM() + x1);
                nodeRect.AjSo(-nodeTreeRect.EjKF() + y2);
            }
            rootRect.ojSx(nodeRect);
        }

        rootRect.WjSr();
        return rootRect.njSC();
    }

    [NotNull]
    protected internal virtual Cqsf ujy0([NotNull] rAp6 localRoot, [NotNull] LqyC graph) {
        Cqsf list = new Cqsf();
        IDataProvider primaryNodes = graph.ijb7(zlYo);
        if (primaryNodes != null) {
            for (fqJR cursor = localRoot.BApE(null); cursor.vj5N(); cursor.fj57()) {
                zaldaNia.Algorithms.Edge edge = cursor.SjnK;
                if (!primaryNodes.GetBool(edge.Target)) {
                    list.bqOR(edge.Target);
                }
            }
        } else {
            int sn = localRoot.XApW() / 2;
            int pn = localRoot.XApW() - sn;
            int j = 0;
            for (zaldaNia.Algorithms.Edge edge = localRoot.LApa; edge != null && j < pn; edge = edge.YAyo) {
                list.Add(edge.Target);
                j++;
            }
        }
        return list;
    }

    [NotNull]
    protected internal virtual Cqsf Rjy6([NotNull] rAp6 localRoot, [NotNull] LqyC graph) {
        Cqsf list = new Cqsf();
        IDataProvider primaryNodes = graph.ijb7(zlYo);
        if (primaryNodes != null) {
            for (fqJR cursor = localRoot.BApE(null); cursor.vj5N(); cursor.fj57()) {
                zaldaNia.Algorithms.Edge edge = cursor.SjnK;
                if (primaryNodes.GetBool(edge.Target)) {
                    list.Add(edge.Target);
                }
            }
        } else {
            int sn = localRoot.XApW() / 2;
            int j = 0;
            for (zaldaNia.Algorithms.Edge edge = localRoot.GApt; edge != null && j < sn; edge = edge.gAyd) {
                list.Add(edge.Target);
                j++;
            }
        }
        return list;
    }

    protected override hl3A bjby(rAp6 node) {
        // Throws InvalidOperationException on any call; the public njbw above never calls these.
        throw new InvalidOperationException("Should not reach");
    }

    protected override jl1W njbw(rAp6 node, hl3A placement) {
        throw new InvalidOperationException("Should not reach");
    }

    [Obsolete]
    internal virtual aAU0 JjMQ {
        get {
            return (aAU0)strategy;
        }
        set {
            sbyte value2 = (sbyte)value;
            // Only 0 and 1 are accepted; other values throw ArgumentException.
            if (value2 >= 0 && value2 <= 1) {
                strategy = value2;
                return;
            }
            throw new ArgumentException();
        }
    }

    [NotNull]
    public static readonly ThhK<bool> zlYo = new ThhK<bool>(typeof(plY5), "DelegatingNodePlacer", "PrimaryNodesDpKey");

    /// <summary>
    /// Returns the secondary placer; vjyE returns the primary one.
    /// </summary>
    [CanBeNull] public virtual cAUo pjyv {
        get {
            return secondaryPlacer;
        }
    }

    [CanBeNull] public virtual cAUo vjyE {
        get {
            return primaryPlacer;
        }
    }

    /// <summary>
    /// Tji1 must run before ojim, since ojim reads the dummy fields that Tji1 sets.
    /// </summary>
    private class RootSplitter : SAFK {
        private LqyC graph;
        private rAp6 root;
        private rAp6 primaryDummy;
        private rAp6 secondaryDummy;

        private readonly plY5 owner;
        internal RootSplitter(plY5 owner, LqyC graph, rAp6 root) {
            this.owner = owner;
            this.graph = graph;
            this.root = root;
        }

        public virtual void Tji1(CAMh placerMap, CAMh firstDataMap, CAMh secondDataMap) {
            eAYX rootLayout = graph.yj2l(root);
            // Each dummy copies the root's size and position, so a placer treats it like the root.
            primaryDummy = graph.tjbA();
            eAYX m = graph.OjLx(primaryDummy);
            m.Mjem(rootLayout.Aj2A, rootLayout.Vj2V);
            m.Hje1(rootLayout.X, rootLayout.Y);
            placerMap.Set(primaryDummy, owner.primaryPlacer);
            // The root's entries in both data maps are copied, so anything reading them for a
            // dummy sees the root's values.
            firstDataMap.Set(primaryDummy, firstDataMap.Get(root));
            secondDataMap.Set(primaryDummy, secondDataMap.Get(root));

            secondaryDummy = graph.tjbA();
            eAYX n = graph.OjLx(secondaryDummy);
            n.Mjem(rootLayout.Aj2A, rootLayout.Vj2V);
            n.Hje1(rootLayout.X, rootLayout.Y);
            placerMap.Set(secondaryDummy, owner.secondaryPlacer);
            firstDataMap.Set(secondaryDummy, firstDataMap.Get(root));
            secondDataMap.Set(secondaryDummy, secondDataMap.Get(root));

            Cqsf pplacers = owner.Rjy6(root, graph);
            Cqsf splacers = owner.ujy0(root, graph);
            for (gqJh primaryIt = pplacers.iqsw(); primaryIt.vj5N(); primaryIt.fj57()) {
                rAp6 primaryNode = primaryIt.qjnJ;
                // Each child edge is moved to start at the dummy while keeping its target, so the
                // two sets become subtrees of separate nodes.
                zaldaNia.Algorithms.Edge edge = root.MApN(primaryNode);
                graph.xjbG(edge, primaryDummy, edge.Target);
            }

            for (gqJh secondaryIt = splacers.iqsw(); secondaryIt.vj5N(); secondaryIt.fj57()) {
                rAp6 secondaryNode = secondaryIt.qjnJ;
                zaldaNia.Algorithms.Edge edge = root.MApN(secondaryNode);
                graph.xjbG(edge, secondaryDummy, edge.Target);
            }

            graph.fjbV(root, primaryDummy);
            graph.fjbV(root, secondaryDummy);
        }

        public virtual void ojim() {
            zaldaNia.Algorithms.Edge edge = primaryDummy.GApt;
            while (edge != null) {
                // The successor is saved before xjbG, so the walk never reads gAyd from an edge
                // that has already moved to the root.
                zaldaNia.Algorithms.Edge succ = edge.gAyd;
                graph.xjbG(edge, root, edge.Target);
                edge = succ;
            }
            // Removed only after all its edges are moved back to the root.
            graph.ejbq(primaryDummy);

            edge = secondaryDummy.GApt;
            while (edge != null) {
                zaldaNia.Algorithms.Edge succ = edge.gAyd;
                graph.xjbG(edge, root, edge.Target);
                edge = succ;
            }
            graph.ejbq(secondaryDummy);
        }
    }
}

public class GlYs : ClPA, cAUo {
    /// <summary>
    /// MlYa is the spacing between packed subtrees and the offset in the final bound changes
    /// (ujyN); PlYD is the gap between the root and the subtrees' minY. Both start at 30.
    /// </summary>
    private double MlYa = 30d;
    private double PlYD = 30d;

    public GlYs() {
    }

    public virtual double Ijyb() {
        return PlYD;
    }

    /// <summary>
    /// Negative values throw ArgumentException; the same rule holds in Ujy7.
    /// </summary>
    public virtual void Fjyi(double a) {
        if (a < 0d) {
            throw new ArgumentException();
        }
        PlYD = a;
    }

    public virtual double ujyN() {
        return MlYa;
    }

    public virtual void Ujy7(double a) {
        if (a < 0d) {
            throw new ArgumentException();
        }
        MlYa = a;
    }

    /// <summary>
    /// Gives every child the connector value 0.
    /// </summary>
    public virtual void Mjbf([NotNull] rAp6 localRoot, [NotNull] CAMh connectorMap) {
        for (zaldaNia.Algorithms.Edge edge = localRoot.GApt; edge != null; edge = edge.gAyd) {
            rAp6 element = edge.Target;
            connectorMap.SetInt(element, 0);
        }
    }

    [NotNull]
    public virtual IComparer<object> FjiR() {
        return new mA08();
    }

    [NotNull]
    public virtual IlmA.nlpX njbw([NotNull] IDataProvider nodeShapeProvider, [NotNull] IDataProvider subtreeShapeProvider,
        [NotNull] LqyC graph, [NotNull] rAp6 localRoot, hl3A placement)
    {
        IlmA.nlpX localBounds = (IlmA.nlpX)nodeShapeProvider.Get(localRoot);
        // A leaf returns its own shape unchanged.
        if (localRoot.XApW() == 0) {
            return localBounds;
        }

        // referenceBorder stays at 0, so each subtree is moved against the same base;
        // accumulatedBorder grows as subtrees are added.
        zh1E referenceBorder = new zh1E(0d);
        zh1E accumulatedBorder = new zh1E(0d);
        double levelSize = MlYa;
        double minY = double.MaxValue;
        double minX = double.MaxValue;
        double maxX = double.MinValue;

        // Each child edge first gets a new qqOh. Its subtree is then shifted so it packs beside
        // those already placed, and its extent is added to the border and to minY, minX and maxX.
        for (zaldaNia.Algorithms.Edge outEdge = localRoot.GApt; outEdge != null; outEdge = outEdge.gAyd) {
            rAp6 target = outEdge.Target;
            graph.hjaE(outEdge, new qqOh());
            IlmA.nlpX subtreeShape = (IlmA.nlpX)subtreeShapeProvider.Get(target);

            double moveDown = subtreeShape.Olps(2).UYvP(referenceBorder);
            subtreeShape.zlpa(0d, moveDown);

            zh1E subtreeBorder = subtreeShape.Olps(3).YjbH(false, false);
            subtreeBorder.CYvj(levelSize, levelSize, false);
            double moveLeft = accumulatedBorder.UYvP(subtreeBorder);
            double moveRight = subtreeShape.wlpy() - accumulatedBorder.BY6y();
            // The smaller of the two distances wins, and levelSize is taken back off it so a
            // spacing of MlYa remains.
            subtreeShape.zlpa(-(Math.Min(moveLeft, moveRight) - levelSize), 0d);

            accumulatedBorder.KY6z(subtreeShape.Olps(1));
            accumulatedBorder.KY6z(new zh1E(double.MinValue, 20d, subtreeShape.wlpy()));

            minY = Math.Min(minY, subtreeShape.il9q());
            IlmA.nlpX.ml92 subtreeBounds = subtreeShape.a();
            minX = Math.Min(minX, subtreeBounds.a());
            maxX = Math.Max(maxX, subtreeBounds.b());
        }

        double middleX;
        zaldaNia.Algorithms.Edge lastEdge = IlmA.a(localBounds.c(), graph);
        // When IlmA.a finds an edge, the root is centred on that edge's target; otherwise on the
        // midpoint of all subtree bounds.
        if (lastEdge != null) {
            middleX = graph.ajKU(lastEdge.Target);
        } else {
            middleX = (minX + maxX) * 0.5;
        }

        double rootX = graph.ajKU(localRoot);
        double height = localBounds.Fl9G();
        // Example: minY 100, height 40 and PlYD 30 give a vertical offset of 30. Then x = 100 - 15
        // = 85, halfway through the gap; x lies on the same axis as minY despite its name.
        localBounds.zlpa(middleX - rootX, minY - height - PlYD);
        double x = minY - PlYD * 0.5;

        // realize the subtrees
        for (zaldaNia.Algorithms.Edge outEdge = localRoot.GApt; outEdge != null; outEdge = outEdge.gAyd) {
            rAp6 target = outEdge.Target;
            IlmA.nlpX subtreeShape = (IlmA.nlpX)subtreeShapeProvider.Get(target);
            subtreeShape.Mlpt(subtreeShape.wlpy(), subtreeShape.tlp4(), subtreeShape.wlpy(), x);
            subtreeShape.flpK(subtreeShape.wlpy(), x);

            subtreeShape.Mlpt(subtreeShape.wlpy(), subtreeShape.tlp4(), graph.ajbS(outEdge).rhp3, x);
            subtreeShape.flpK(graph.ajbS(outEdge).rhp3, x);

            subtreeShape.plpr(graph.Pj2h(outEdge));

            localBounds.Ulpn(subtreeShape);
        }

        // When YAp5() is 0 or less, the bounds are returned without the placement-specific
        // extension.
        if (localRoot.YAp5() <= 0) {
            return localBounds;
        }

        // Placements 1, 2 and 3 each add points to the bounds using ujyN as the offset, then call
        // vlpJ; any other value leaves them as they are.
        switch ((sbyte)placement) {
        case 1:
            localBounds.flpK(localBounds.wlpy(), localBounds.il9q() - ujyN());
            localBounds.flpK(localBounds.Nl9h(), localBounds.tlp4());
            localBounds.vlpJ();
            break;
        case 2:
            localBounds.flpK(localBounds.wlpy(), localBounds.il9q() - ujyN());
            localBounds.flpK(localBounds.kl9A() - ujyN(), localBounds.tlp4());
            localBounds.flpK(localBounds.wlpy(), localBounds.Fl9G());
            localBounds.vlpJ();
            break;
        case 3:
            localBounds.flpK(localBounds.wlpy(), localBounds.il9q() - ujyN());
            localBounds.flpK(localBounds.kl9A(), localBounds.tlp4());
            localBounds.vlpJ();
            break;
        default:
            break;
        }
        return localBounds;
    }

    [CanBeNull]
    public virtual SAFK ajbZ([NotNull] IlmA layouter, [NotNull] LqyC graph, [NotNull] rAp6 currentRoot) {
        return null;
    }

    [NotNull]
    public virtual IComparer<object> ijiO()
    {
        return FjiR();
    }
}
}
