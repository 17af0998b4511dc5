/*
 * Lays out a tree of nodes by turning each group's children into solver variables and constraints,
 * solving each group from the innermost groups outward, and writing the results back as node
 * bounds. Callers register nodes and then add constraints through the Add and Set methods, which
 * attach ConstraintBuilder objects to the nodes they involve. Run then initializes every NodeInfo,
 * may separate groups that hold fixed nodes, lays out groups recursively, applies bounds top-down
 * and finally writes the grid row and column positions. During each solve a SolveListener callback
 * can detect overlapping nodes and feed separation constraints back into the solver. NodeInfo
 * objects hold each node's center, size, content box and solver variables, which all builders
 * share; a synthetic RootNode parents every node whose ij22() is null.
 */
using System;
using System.Linq;

namespace qAP9 {
   using ItemList = lqaY;
   using LayoutNode = oVK7;
   using NodeMap = Vqa3;
   using Variable = YqkS;
   using Constraint = Oqke;
   using LayoutRect = vAxE;
   using LayoutInsets = Insets;
   using LayoutSize = Bhm5;
   using LayoutOffset = nhpx;
   using CursorList = qqOh;
   using ListCursor = WVYw;
   using OverlapFinder = lAu0;
   using OverlapHandler = lAu0.wAuB;
   using OverlapItemBase = pAuO;
   using LayoutHost = khli;
   using RandomSource = SqD1;
   using CellProvider = IDataProvider;
   using CellMapping = DataProviderBase;
   using CellInfo = ihHA;
   using GridInfo = TlzK;
   using GridRow = zhHu;
   using GridColumn = alzP;
   using ItemCursor = IIterator;
   using Sequences = mqf8;
   using Comparisons = aA0I;
   using ConstraintSolver = zqk3;
   using SolverCallback = zqk3.mqkE;
   using ObjectSet = Iqap;
   using IdentitySet = oqwb;

   /// <summary>
   /// Owns one NodeInfo per registered node, stored in both nodeInfos and infoByNode. Every builder
   /// and helper reads positions and variables through GetInfo, so a node never passed to AddNode
   /// counts as unknown, and the Add methods skip it without an error.
   /// </summary>
   internal class ConstraintLayoutCore {
      /// <summary>
      /// Solver callback created once per LayoutGroup call. It holds that group's children, that
      /// group's solver and the builders gathered for that group, so MjLi only ever works on one
      /// group.
      /// </summary>
      private class SolveListener:SolverCallback {
         private readonly ItemList nodes;
         private readonly ConstraintSolver solver;
         private readonly ItemList builders;
         private readonly ConstraintLayoutCore owner;
         internal SolveListener(ConstraintLayoutCore owner,ItemList nodes,ConstraintSolver solver,ItemList builders) {
            this.owner = owner;
            this.nodes = nodes;
            this.solver = solver;
            this.builders = builders;
         }
         /// <summary>
         /// Runs when the solver invokes the callback. Overlap pairs are found from the variables'
         /// current values, so the new constraints react to the positions reached so far. Builders
         /// get AfterSolve only after that step (the automatic grid recenters its outer boundaries
         /// there), and solver.e() is called last, after every addition.
         /// </summary>
         public virtual void MjLi() {
            // Overlap removal is skipped while allNodesMovable is true. That is the default, and
            // it is also what SetMovableNodes sets when given an empty list.
            if(!owner.allNodesMovable) {
               ItemList pairs = owner.FindOverlappingPairs(nodes);
               solver.a(owner.CreateOverlapConstraints(pairs));
            }
            for(int i = 0;i < builders.a();i++)((ConstraintBuilder)builders.b(i)).AfterSolve();
            solver.e();
         }
      }
      /// <summary>
      /// The filter goes to every OverlapCollector. A false from Accept drops that pair from both
      /// node overlap handling and group overlap handling.
      /// </summary>
      internal virtual void SetOverlapFilter(IOverlapFilter filter) {
         overlapFilter = filter;
      }
      internal virtual bool AreAllNodesMovable() { return allNodesMovable; }
      /// <summary>
      /// When false, LayoutGroup stops recomputing group sizes. ApplyBounds then writes bounds only
      /// for nodes where info.children.d() holds, and it no longer recenters children inside their
      /// group.
      /// </summary>
      internal virtual void SetAdjustGroupBounds(bool adjust) {
         adjustGroupBounds = adjust;
      }
      /// <summary>
      /// The Register overloads consult this filter with each builder's Kind(). A false answer
      /// discards the builder before it is attached to any node. Register(NodeSeparationConstraint)
      /// does not consult it.
      /// </summary>
      public virtual void SetConstraintFilter(IConstraintFilter filter) {
         constraintFilter = filter;
      }
      internal virtual IGroupListener GetGroupListener() {
         return groupListener;
      }
      /// <summary>
      /// The listener is called once for each group that gets solved. The call comes after the
      /// group's children have been laid out recursively and before the group's own solve.
      /// </summary>
      internal virtual void SetGroupListener(IGroupListener listener) {
         groupListener = listener;
      }
      /// <summary>
      /// Clamps the factor into [0,1]: 1.7 becomes 1 and -0.2 becomes 0. The factor scales overlap
      /// boxes and separation distances. A value below 1 enables conflict counting in
      /// CreateOverlapConstraints, and DistributionConstraint adds slack variables only when the
      /// factor is exactly 1.
      /// </summary>
      internal virtual void SetDistanceFactor(double factor) {
         distanceFactor = Math.Min(Math.Max(factor,0),1);
      }
      /// <summary>
      /// CreateOverlapConstraints adds these spacings to its separation distances, and
      /// FindOverlappingPairs uses half of each one as the margin on every side of a node's overlap
      /// box.
      /// </summary>
      internal virtual void SetNodeSpacing(double horizontal,double vertical) {
         horizontalSpacing = horizontal;
         verticalSpacing = vertical;
      }
      /// <summary>
      /// This only flips the flag. SetMovableNodes also clears NodeInfo.isStatic for the listed
      /// nodes. With this call alone every info keeps isStatic true, and OverlapCollector skips any
      /// pair where neither item reports OjLb().
      /// </summary>
      internal virtual void SetAllNodesMovable(bool movable) { allNodesMovable = movable; }
      /// <summary>
      /// Chains to the two-argument constructor with a null host, so LayoutGroup never consults
      /// host.nYq9().
      /// </summary>
      internal ConstraintLayoutCore(ItemList nodes):this(nodes,null){}
      /// <summary>
      /// Defaults to true, which means no overlap removal and no group separation until
      /// SetMovableNodes or SetAllNodesMovable clears it.
      /// </summary>
      private bool allNodesMovable = true;
      /// <summary>
      /// Kept within [0,1] by SetDistanceFactor; the default of 1 leaves distances unscaled.
      /// </summary>
      private double distanceFactor = 1;
      /// <summary>
      /// Gates UpdateGroupSize in LayoutGroup and the recentering step in ApplyBounds.
      /// </summary>
      private bool adjustGroupBounds = true;
      /// <summary>
      /// Every node is registered through AddNodes before host is stored. Creating a NodeInfo
      /// throws ArgumentException for a node whose jj2v() is negative, so one such node aborts
      /// construction.
      /// </summary>
      internal ConstraintLayoutCore(ItemList nodes,LayoutHost layoutHost) {
         root = new RootNode();
         nodeInfos = new ItemList();
         infoByNode = new NodeMap();
         overlapFilter = null;
         AddNodes(nodes);
         host = layoutHost;
      }
      /// <summary>
      /// Synthetic parent that NodeInfo.Initialize fills with every node whose ij22() is null. Root
      /// never gets a NodeInfo, so code that can reach it checks group != root or a null info.
      /// </summary>
      private readonly RootNode root;
      private double horizontalSpacing;
      private double verticalSpacing;
      /// <summary>
      /// Keeps registration order; Run, FindOverlappingGroups and SetMovableNodes iterate over it.
      /// </summary>
      private readonly ItemList nodeInfos;
      /// <summary>
      /// Maps each node to the same NodeInfo held in nodeInfos; GetInfo and the overlap code look
      /// nodes up here.
      /// </summary>
      private readonly NodeMap infoByNode;
      private IGroupListener groupListener;
      /// <summary>
      /// Set by SetGrid. When present, it adds grid constraints only to the root's solve, and Run
      /// copies the solved row and column boundaries out afterwards.
      /// </summary>
      private GridConstraint gridConstraint;
      /// <summary>
      /// Recreated with seed 32342 at the start of each Run. CreateOverlapConstraints calls
      /// random.d() when it must settle a conflicted axis choice.
      /// </summary>
      private RandomSource random;
      /// <summary>
      /// When set, its result replaces the width and height that UpdateGroupSize computes.
      /// </summary>
      private IGroupSizeProvider groupSizeProvider;
      private IOverlapFilter overlapFilter;
      /// <summary>
      /// May be null. When it is not, LayoutGroup skips solving a group while host.nYq9() is true,
      /// and the host is passed to each ConstraintSolver.
      /// </summary>
      private readonly LayoutHost host;
      private IConstraintFilter constraintFilter;
      internal virtual void AddNodes(ItemList nodes) {
         for(int i = 0;i < nodes.a();i++) {
            LayoutNode node = (LayoutNode)nodes.b(i);
            AddNode(node);
         }
      }
      /// <summary>
      /// Only the NodeInfo shell is created here. Centers, sizes and variables are filled in by
      /// Initialize during Run. Builders read variables only inside CreateConstraints, which
      /// LayoutGroup calls after Initialize, so constraints may be added before Run.
      /// </summary>
      internal virtual void AddNode(LayoutNode node) {
         CreateInfo(node);
      }
      /// <summary>
      /// The order of steps matters. Initialize must run for every info first: it attaches
      /// top-level nodes to root, captures the centers and sizes, and creates the x and y variables
      /// that every later step reads.
      /// </summary>
      internal virtual void Run() {
         random = new RandomSource(32342L);
         for(int i = 0;i < nodeInfos.a();i++)((NodeInfo)nodeInfos.b(i)).Initialize(root);
         // Group separation adds builders through AddSeparationConstraint. It therefore has to
         // happen before LayoutGroup collects builders from the nodes.
         if(!allNodesMovable)AddGroupSeparationConstraints();
         // LayoutGroup works bottom-up and changes only NodeInfo values. ApplyBounds then walks
         // top-down and is the step that pushes bounds to the nodes through ej2E.
         LayoutGroup(root);
         ApplyBounds(root);
         // Row and column positions come from the boundary variables that GridConstraint created
         // during the root's solve.
         if(gridConstraint != null)ApplyGridLayout();
      }
      /// <summary>
      /// For each pair of overlapping groups that contain fixed nodes, finds the fixed node with
      /// the smallest left and top and the largest right and bottom across both groups. When the
      /// leftmost and rightmost fixed nodes have different parents, two axis-0 separations with
      /// distance 0 and priority 5 are added. One goes from the movable nodes of the leftmost
      /// node's group to that leftmost node, the other from the rightmost node to the other group's
      /// movable nodes. Otherwise the same is tried vertically with the top and bottom extremes.
      /// </summary>
      private void AddGroupSeparationConstraints() {
         ItemList pairs = FindOverlappingGroups();
         for(int i = 0; i < pairs.a(); i++) {
            LayoutNode[] pair = (LayoutNode[]) pairs.b(i);
            LayoutNode first = pair[0];
            LayoutNode second = pair[1];
            LayoutNode[] extremes = new LayoutNode[4];
            double[] bounds = new double[4];
            // MaxValue and MinValue seed the minimum and maximum searches, so the first fixed node
            // examined fills each slot.
            bounds[0] = Double.MaxValue;
            bounds[1] = Double.MaxValue;
            bounds[2] = Double.MinValue;
            bounds[3] = Double.MinValue;
            // Both calls update the same extremes and bounds arrays. After the second call, each
            // slot names the extreme fixed node across both groups, whichever group it belongs to.
            ItemList firstMovable = SplitByFixed(first.bj2e(), extremes, bounds);
            ItemList secondMovable = SplitByFixed(second.bj2e(), extremes, bounds);
            // The horizontal split is tried first. The vertical split is considered only when the
            // leftmost and rightmost fixed nodes share a parent; if the top and bottom ones also
            // share a parent, no constraint is added for this pair.
            if(extremes[0].ij22() != extremes[2].ij22()) {
               ItemList before;
               if(extremes[0].ij22() == first)before = firstMovable;
               else before = secondMovable;
               ItemList after;
               if(extremes[0].ij22() == first)after = secondMovable;
               else after = firstMovable;
               ItemList left = new ItemList();
               left.a(extremes[0]);
               ItemList right = new ItemList();
               right.a(extremes[2]);
               // AddSeparationConstraint returns without adding anything when IsNullOrEmpty holds
               // for either list. Register then drops the builder unless every node shares the
               // parent of the first list's first node.
               AddSeparationConstraint(before, left, 0, 0, 5);
               AddSeparationConstraint(right, after, 0, 0, 5);
            } else if(extremes[1].ij22() != extremes[3].ij22()) {
               ItemList above;
               if(extremes[1].ij22() == first)above = firstMovable;
               else above = secondMovable;
               ItemList below;
               if(extremes[1].ij22() == first)below = secondMovable;
               else below = firstMovable;
               ItemList top = new ItemList();
               top.a(extremes[1]);
               ItemList bottom = new ItemList();
               bottom.a(extremes[3]);
               AddSeparationConstraint(above, top, 1, 0, 5);
               AddSeparationConstraint(bottom, below, 1, 0, 5);
            }
         }
      }
      /// <summary>
      /// containsMovable is marked first because GroupOverlapItem.OjLb reports that flag, and
      /// OverlapCollector ignores pairs where neither side reports it. Only infos with a positive
      /// info.children.a() and hasFixedChildren become items. hasFixedChildren is set by
      /// CreateFixedPositionConstraint.
      /// </summary>
      private ItemList FindOverlappingGroups() {
         CursorList items = new CursorList();
         MarkGroupsWithMovableNodes(root);
         for(int i = 0; i < nodeInfos.a(); i++) {
            NodeInfo info = (NodeInfo) nodeInfos.b(i);
            if(!(info.children.a() > 0))continue;
            if(!info.hasFixedChildren)continue;
            items.Add(new GroupOverlapItem(info, horizontalSpacing, verticalSpacing, distanceFactor));
         }
         OverlapCollector collector = new OverlapCollector(overlapFilter);
         // collector is handed to OverlapFinder.MAu6 as its OverlapHandler. The pairs accepted in
         // Ej2q are then read back with GetPairs.
         OverlapFinder.MAu6(items, collector);
         return collector.GetPairs();
      }
      /// <summary>
      /// Recurses before reading a child's flag, so containsMovable propagates upward from the
      /// deepest nodes. A group is marked when any child is non-static or is itself marked. Root is
      /// traversed but never marked, because it has no NodeInfo.
      /// </summary>
      private void MarkGroupsWithMovableNodes(LayoutNode group) {
         NodeInfo groupInfo = GetInfo(group);
         ItemList children = group.bj2e();
         for(int i = 0; i < children.a(); i++) {
            LayoutNode child = (LayoutNode) children.b(i);
            MarkGroupsWithMovableNodes(child);
            if(group == root)continue;
            NodeInfo childInfo = GetInfo(child);
            if(childInfo.containsMovable || !childInfo.isStatic)groupInfo.containsMovable = true;
         }
      }
      /// <summary>
      /// Returns the nodes whose iy() is false (the value NodeInfo stores as isFixed), in their
      /// original order. Every node with iy() true competes instead for the four extremes slots: 0
      /// left, 1 top, 2 right, 3 bottom, measured from its Hj2B rectangle. Example: fixed
      /// rectangles (0,0,10,10) and (20,5,10,10) give left 0 and top 0 from the first, and right 30
      /// and bottom 15 from the second.
      /// </summary>
      private ItemList SplitByFixed(ItemList nodes,LayoutNode[] extremes,double[] bounds) {
         ItemList movable = new ItemList();
         for(int i = 0; i < nodes.a(); i++) {
            LayoutNode node = (LayoutNode) nodes.b(i);
            if(!node.iy()) {
               movable.a(node);
               continue;
            }
            LayoutRect rect = node.Hj2B();
            double left = rect.BAxN;
            double right = rect.BAxN + rect.EhmX;
            double top = rect.cAx7;
            double bottom = rect.cAx7 + rect.rhmJ;
            // The comparisons are strict, so on a tie the node found earlier keeps the slot.
            if(left < bounds[0]) {
               bounds[0] = left;
               extremes[0] = node;
            }
            if(top < bounds[1]) {
               bounds[1] = top;
               extremes[1] = node;
            }
            if(right > bounds[2]) {
               bounds[2] = right;
               extremes[2] = node;
            }
            if(bottom > bounds[3]) {
               bounds[3] = bottom;
               extremes[3] = node;
            }
         }
         return movable;
      }
      /// <summary>
      /// Works post-order: every child group is laid out and sized before its parent builds
      /// constraints, so the parent sees final child sizes and content boxes. The solve runs only
      /// when group.bj2e().a() is positive and host is null or host.nYq9() is false. When the solve
      /// is skipped, a non-root group with children still gets UpdateGroupSize.
      /// </summary>
      private void LayoutGroup(LayoutNode group) {
         ItemList children = group.bj2e();
         if(children.a() > 0 && (host == null || !host.nYq9())) {
            for(int i = 0; i < children.a(); i++) LayoutGroup((LayoutNode) children.b(i));
            // Centers are written to the nodes as rectangles before GroupArranged and read back
            // after it. Later steps that read centerX and centerY, such as FixedPositionConstraint
            // and DistributionConstraint's ordering, therefore see the listener's moves. Widths
            // and heights are not read back.
            if(groupListener != null) {
               for(int i = 0; i < children.a(); i++) {
                  LayoutNode child = (LayoutNode)children.b(i);
                  NodeInfo info = GetInfo(child);
                  child.ej2E(new LayoutRect(info.centerX - info.width / 2, info.centerY - info.height / 2, info.width, info.height));
               }
               groupListener.GroupArranged(children);
               for(int i = 0; i < children.a(); i++) {
                  LayoutNode child = (LayoutNode)children.b(i);
                  NodeInfo info = GetInfo(child);
                  LayoutRect rect = child.Hj2B();
                  info.centerX = rect.BAxN + rect.EhmX / 2;
                  info.centerY = rect.cAx7 + rect.rhmJ / 2;
               }
            }
            // Creating the anchor builder also sets isFixed and hasFixedChildren on the group's
            // info when any non-ap() child is fixed. UpdateGroupSize and ApplyBounds rely on those
            // flags later.
            FixedPositionConstraint anchors = CreateFixedPositionConstraint(group);
            ItemList constraints = new ItemList();
            // Before sorting, the constraint list holds grid constraints (root only), then every
            // builder's output, then the anchor constraints.
            AddGridConstraints(constraints, children, group);
            ItemList builders = CollectConstraintBuilders(children, group);
            for(int i = 0; i < builders.a(); i++) constraints.a(((ConstraintBuilder)builders.b(i)).CreateConstraints());
            ItemList anchorConstraints = anchors.CreateConstraints();
            constraints.a(anchorConstraints);
            // Variables must be collected after every constraint exists. Variables that builders
            // create internally, such as slack, separator and bound variables, are reachable only
            // through the constraints' g() and h().
            ItemList variables = CollectVariables(constraints, children);
            SortByPriority(constraints);
            ConstraintSolver solver = new ConstraintSolver(variables, constraints, host, 5);
            // The listener is attached before solver.b() is called, so MjLi can add overlap
            // constraints for this group.
            solver.a(new SolveListener(this, children, solver, builders));
            solver.b();
            // Every child is translated by the same dx and dy, the negated anchor values, unless
            // anchorConstraints.d() holds; relative positions therefore stay intact. Example: if
            // xAnchor ends at 3, every child center moves 3 to the left.
            double dx = anchorConstraints.d() ? 0 : -anchors.xAnchor.d();
            double dy = anchorConstraints.d() ? 0 : -anchors.yAnchor.d();
            for(int i = 0; i < children.a(); i++) {
               NodeInfo info = GetInfo((LayoutNode)children.b(i));
               info.centerX = info.xVariable.d() + dx;
               info.centerY = info.yVariable.d() + dy;
            }
            // Root is never resized, because it has no NodeInfo.
            if(group != root && adjustGroupBounds) UpdateGroupSize(group, children);
         } else if(children.a() > 0 && group != root && adjustGroupBounds) UpdateGroupSize(group, children);
         // Content bounds are refreshed for every non-root group, even when no solve ran.
         // NodeSeparationConstraint in ancestor groups reads them through ContentCenter.
         if(group != root) UpdateContentBounds(group, children);
      }
      /// <summary>
      /// Collects the children that have info.isFixed and are not ap(). The returned builder is
      /// never registered on a node, so LayoutGroup uses it directly. groupInfo is null only for
      /// root, whose flags are therefore never set.
      /// </summary>
      private FixedPositionConstraint CreateFixedPositionConstraint(LayoutNode group) {
         ItemList fixedNodes = new ItemList();
         ItemList children = group.bj2e();
         NodeInfo groupInfo = GetInfo(group);
         for(int i = 0; i < children.a(); i++) {
            LayoutNode child = (LayoutNode) children.b(i);
            NodeInfo info = GetInfo(child);
            if(child.ap()) continue;
            if(!info.isFixed) continue;
            if(groupInfo != null) {
               groupInfo.isFixed = true;
               groupInfo.hasFixedChildren = true;
            }
            fixedNodes.a(child);
         }
         return new FixedPositionConstraint(this, fixedNodes);
      }
      /// <summary>
      /// Grid constraints apply only to the root's solve. The cell assignment of every root child
      /// is checked first, and gridConstraint.nodes is overwritten on each call.
      /// </summary>
      private void AddGridConstraints(ItemList constraints,ItemList children,LayoutNode group) {
         if(group == root && gridConstraint != null) {
            for(int i = 0; i < children.a(); i++) ValidateCellAssignment((LayoutNode) children.b(i), (CellProvider)gridConstraint.cellMapping);
            gridConstraint.nodes = children;
            constraints.a(gridConstraint.CreateConstraints());
         }
      }
      /// <summary>
      /// Checks only nodes whose bj2e() list has a positive a(). The span count is examined only
      /// when Sequences.a(cell.MYFw) is false, and more than one entry throws. A node with a parent
      /// must map to a cell equal to its parent's cell.
      /// </summary>
      private void ValidateCellAssignment(LayoutNode node,CellProvider provider) {
         if(node.bj2e().a() > 0) {
            CellInfo cell = (CellInfo)provider.Get(node);
            if(cell != null && !Sequences.a((System.Collections.IEnumerable)cell.MYFw)) {
               if(cell.MYFw.Count() > 1) throw new ArgumentException("A group node may not span multiple cells.");
            }
            if(node.ij22() != null) {
               CellInfo other = (CellInfo)provider.Get(node.ij22());
               if(other != cell && !other.Equals(cell)) throw new ArgumentException("Nodes must be assigned to the same cell as their enclosing group nodes.");
            }
         }
      }
      /// <summary>
      /// Gathers builders attached to any child. Each builder appears once even when it is attached
      /// to several children, because seen is consulted before adding. For a group whose jb() is
      /// true, only RelativePositionConstraint builders are kept. Register attaches builders only
      /// to nodes sharing one parent, so they surface in that parent's LayoutGroup.
      /// </summary>
      private ItemList CollectConstraintBuilders(ItemList children,LayoutNode group) {
         ObjectSet seen = new ObjectSet();
         ItemList builders = new ItemList();
         for(int i = 0; i < children.a(); i++) {
            LayoutNode child = (LayoutNode) children.b(i);
            ItemList attached = GetInfo(child).builders;
            for(int j = 0; j < attached.a(); j++) {
               object builder = attached.b(j);
               if(seen.c(builder))continue;
               if(group.jb() && !(builder is RelativePositionConstraint))continue;
               seen.b(builder);
               builders.a(builder);
            }
         }
         return builders;
      }
      /// <summary>
      /// IdentitySet deduplicates by reference. Every child's x and y variables are added after the
      /// constraint scan, so they are included even when no constraint mentions them.
      /// </summary>
      private ItemList CollectVariables(ItemList constraints,ItemList nodes) {
         IdentitySet seen = new IdentitySet();
         ItemList variables = new ItemList();
         for(int i = 0; i < constraints.a(); i++) {
            Constraint constraint = (Constraint) constraints.b(i);
            if(seen.Add(constraint.g()))variables.a(constraint.g());
            if(seen.Add(constraint.h()))variables.a(constraint.h());
         }
         for(int i = 0; i < nodes.a(); i++) {
            LayoutNode node = (LayoutNode) nodes.b(i);
            NodeInfo info = GetInfo(node);
            if(seen.Add(info.xVariable)) variables.a(info.xVariable);
            if(seen.Add(info.yVariable)) variables.a(info.yVariable);
         }
         return variables;
      }
      /// <summary>
      /// Regroups the constraints by constraint.a() while keeping input order within each group.
      /// Values 1 to 5 get their own list and anything else joins list 3; then constraints.b() is
      /// called and the lists are appended in ascending order. Example: constraints valued 4, 1, 7,
      /// 1 come out as 1, 1, 7, 4.
      /// </summary>
      private void SortByPriority(ItemList constraints) {
         ItemList priority1 = new ItemList();
         ItemList priority2 = new ItemList();
         ItemList priority3 = new ItemList();
         ItemList priority4 = new ItemList();
         ItemList priority5 = new ItemList();
         for(int i = 0; i < constraints.a(); i++) {
            Constraint constraint = (Constraint) constraints.b(i);
            switch(constraint.a()) {
            case 4:
               priority4.a(constraint);
               break;
            case 5:
               priority5.a(constraint);
               break;
            case 2:
               priority2.a(constraint);
               break;
            case 1:
               priority1.a(constraint);
               break;
            case 3:
            default:
               priority3.a(constraint);
               break;
            }
         }
         constraints.b();
         constraints.a(priority1);
         constraints.a(priority2);
         constraints.a(priority3);
         constraints.a(priority4);
         constraints.a(priority5);
      }
      /// <summary>
      /// Builds an item for each node whose avoidOverlaps is set (taken from ar() in the NodeInfo
      /// constructor). Half the spacing is used as the margin on each side, so at factor 1 two
      /// boxes that just touch are a full spacing apart. SolveListener.MjLi calls this with one
      /// group's children.
      /// </summary>
      internal ItemList FindOverlappingPairs(ItemList nodes) {
         CursorList items = new CursorList();
         for(int i = 0; i < nodes.a(); i++) {
            LayoutNode node = (LayoutNode) nodes.b(i);
            NodeInfo info = GetInfo(node);
            if(!info.avoidOverlaps)continue;
            items.Add(new NodeOverlapItem(info, horizontalSpacing / 2, verticalSpacing / 2, distanceFactor));
         }
         OverlapCollector collector = new OverlapCollector(overlapFilter);
         OverlapFinder.MAu6(items, collector);
         return collector.GetPairs();
      }
      /// <summary>
      /// Turns each recorded pair into at most one separation constraint. It uses the variables'
      /// current values (d()) rather than the NodeInfo centers. For each axis, the two possible
      /// penetration depths are compared to decide which node lies before the other. The pair's
      /// nodes are looked up in infoByNode directly.
      /// </summary>
      internal ItemList CreateOverlapConstraints(ItemList pairs) {
         ItemList constraints = new ItemList();
         for(int i = 0; i < pairs.a(); i++) {
            LayoutNode first = ((LayoutNode[]) pairs.b(i))[0];
            LayoutNode second = ((LayoutNode[]) pairs.b(i))[1];
            NodeInfo firstInfo = (NodeInfo) infoByNode.b(first);
            NodeInfo secondInfo = (NodeInfo) infoByNode.b(second);
            double firstTop = firstInfo.yVariable.d() - firstInfo.TopExtent();
            double firstBottom = firstInfo.yVariable.d() + firstInfo.BottomExtent();
            double firstLeft = firstInfo.xVariable.d() - firstInfo.LeftExtent();
            double firstRight = firstInfo.xVariable.d() + firstInfo.RightExtent();
            double secondTop = secondInfo.yVariable.d() - secondInfo.TopExtent();
            double secondBottom = secondInfo.yVariable.d() + secondInfo.BottomExtent();
            double secondLeft = secondInfo.xVariable.d() - secondInfo.LeftExtent();
            double secondRight = secondInfo.xVariable.d() + secondInfo.RightExtent();
            // Example: first at x 0 and second at x 15, both with left and right extents 10.
            // overlapFirstLeft is 10 - 5 = 5 and overlapFirstRight is 25 - (-10) = 35, so
            // firstLeftOfSecond is true and horizontalDistance is 10 + 10 = 20.
            double overlapFirstBelow = secondBottom - firstTop;
            double overlapFirstAbove = firstBottom - secondTop;
            double overlapFirstRight = secondRight - firstLeft;
            double overlapFirstLeft = firstRight - secondLeft;
            bool firstLeftOfSecond = overlapFirstLeft < overlapFirstRight;
            // On a tie, firstAboveSecond is false. Two boxes at the same y, each with extents 10,
            // give depths 20 and 20, so the first node is treated as below.
            bool firstAboveSecond = overlapFirstAbove < overlapFirstBelow;
            double horizontalDistance;
            if(firstLeftOfSecond)horizontalDistance = firstInfo.RightExtent() + secondInfo.LeftExtent();
            else horizontalDistance = firstInfo.LeftExtent() + secondInfo.RightExtent();
            double verticalDistance;
            if(firstAboveSecond)verticalDistance = firstInfo.BottomExtent() + secondInfo.TopExtent();
            else verticalDistance = firstInfo.TopExtent() + secondInfo.BottomExtent();
            int conflicts = 0;
            // The horizontal axis wins only when its smaller depth is strictly below the vertical
            // one. In the example, 5 against 20 splits the pair horizontally.
            bool horizontal = Math.Min(overlapFirstLeft, overlapFirstRight) < Math.Min(overlapFirstAbove, overlapFirstBelow);
            // Below a factor of 1, conflicts are counted over the four start and end flags of the
            // chosen axis, which OverlapCollector sets. If more than two are set, random.d() picks
            // the axis, so Run must have created random.
            if(distanceFactor < 1) {
               if(horizontal) {
                  conflicts += firstInfo.horizontalStartConflict ? 1 : 0;
                  conflicts += firstInfo.horizontalEndConflict ? 1 : 0;
                  conflicts += secondInfo.horizontalStartConflict ? 1 : 0;
                  conflicts += secondInfo.horizontalEndConflict ? 1 : 0;
               } else {
                  conflicts += firstInfo.verticalStartConflict ? 1 : 0;
                  conflicts += firstInfo.verticalEndConflict ? 1 : 0;
                  conflicts += secondInfo.verticalStartConflict ? 1 : 0;
                  conflicts += secondInfo.verticalEndConflict ? 1 : 0;
               }
               if(conflicts > 2)horizontal = random.d();
            }
            // Spacing is added before scaling. Example: extents summing to 20, spacing 10 and
            // factor 0.5 give a horizontal distance of 15.
            AddSeparation(constraints, firstInfo, secondInfo, firstAboveSecond, firstLeftOfSecond, horizontal, (horizontalDistance + horizontalSpacing) * distanceFactor, (verticalDistance + verticalSpacing) * distanceFactor);
         }
         return constraints;
      }
      /// <summary>
      /// Builds a PendingConstraint on the preferred axis, ordered by firstLeft or firstAbove. If
      /// TryAddSeparation rejects it, the same pair is tried once on the other axis with that
      /// axis's distance. If the second attempt is also rejected, nothing is added for the pair.
      /// </summary>
      private void AddSeparation(ItemList constraints,NodeInfo first,NodeInfo second,bool firstAbove,bool firstLeft,bool horizontal,double horizontalDistance,double verticalDistance) {
         Variable firstVariable = horizontal ? first.xVariable : first.yVariable;
         Variable secondVariable = horizontal ? second.xVariable : second.yVariable;
         bool firstBefore = horizontal ? firstLeft : firstAbove;
         Variable from = firstBefore ? firstVariable : secondVariable;
         Variable to = firstBefore ? secondVariable : firstVariable;
         PendingConstraint pending = new PendingConstraint(from, horizontal ? horizontalDistance : verticalDistance, to, 1);
         if(!TryAddSeparation(first, second, pending, constraints, horizontal)) {
            Variable otherFirstVariable = !horizontal ? first.xVariable : first.yVariable;
            Variable otherSecondVariable = !horizontal ? second.xVariable : second.yVariable;
            bool otherFirstBefore = !horizontal ? firstLeft : firstAbove;
            Variable otherFrom = otherFirstBefore ? otherFirstVariable : otherSecondVariable;
            Variable otherTo = otherFirstBefore ? otherSecondVariable : otherFirstVariable;
            PendingConstraint alternative = new PendingConstraint(otherFrom, !horizontal ? horizontalDistance : verticalDistance, otherTo, 1);
            TryAddSeparation(first, second, alternative, constraints, !horizontal);
         }
      }
      /// <summary>
      /// Rejects the pair on this axis in two cases: firstVariable.e() holds a constraint with b()
      /// equal to 1 whose g() is secondVariable, or firstVariable.f() holds one with b() equal to 1
      /// whose h() is secondVariable. Only firstVariable's lists are searched, so the result
      /// depends on the order of the pair.
      /// </summary>
      private bool TryAddSeparation(NodeInfo first,NodeInfo second,PendingConstraint pending,ItemList constraints,bool horizontal) {
         Variable firstVariable = horizontal ? first.xVariable : first.yVariable;
         Variable secondVariable = horizontal ? second.xVariable : second.yVariable;
         ItemList sourceConstraints = firstVariable.e();
         for(int i = 0; i < sourceConstraints.a(); i++) {
            Constraint constraint = (Constraint) sourceConstraints.b(i);
            if(constraint.b() == 1 && constraint.g() == secondVariable)return false;
         }
         ItemList targetConstraints = firstVariable.f();
         for(int i = 0; i < targetConstraints.a(); i++) {
            Constraint constraint = (Constraint) targetConstraints.b(i);
            if(constraint.b() == 1 && constraint.h() == secondVariable)return false;
         }
         constraints.a(pending.Create());
         return true;
      }
      /// <summary>
      /// When children.d() is false, the content box is the children's content boxes joined by
      /// GetContentBounds and grown by the group's insets. Otherwise the content box copies the
      /// node's own center and size.
      /// </summary>
      private void UpdateContentBounds(LayoutNode group,ItemList children) {
         NodeInfo info = GetInfo(group);
         if(!children.d()) {
            LayoutRect content = GetContentBounds(children);
            LayoutRect bounds = Expand(group.p2(), content);
            info.contentWidth = bounds.EhmX;
            info.contentHeight = bounds.rhmJ;
            info.contentCenterX = bounds.BAxN + bounds.EhmX / 2;
            info.contentCenterY = bounds.cAx7 + bounds.rhmJ / 2;
            return;
         }
         info.contentWidth = info.width;
         info.contentHeight = info.height;
         info.contentCenterX = info.centerX;
         info.contentCenterY = info.centerY;
      }
      /// <summary>
      /// A group with fixed children, or with ja() true, keeps its center and may only grow. With
      /// ja() true its size stays as it is. Any other group takes the child bounding box plus
      /// insets. Afterwards groupSizeProvider, when set, has the final word on width and height.
      /// </summary>
      private void UpdateGroupSize(LayoutNode group,ItemList children) {
         NodeInfo info = GetInfo(group);
         LayoutRect childBounds = GetChildBounds(children);
         if(info.hasFixedChildren || group.ja()) {
            if(!group.ja()) {
               LayoutInsets insets = group.p2();
               double width = info.width;
               double height = info.height;
               double centerX = info.centerX;
               double centerY = info.centerY;
               for(int i = 0; i < children.a(); i++) {
                  LayoutNode child = (LayoutNode) children.b(i);
                  if(child.ap())continue;
                  NodeInfo childInfo = GetInfo(child);
                  double left = childInfo.centerX - childInfo.LeftExtent();
                  double right = childInfo.centerX + childInfo.RightExtent();
                  double top = childInfo.centerY - childInfo.TopExtent();
                  double bottom = childInfo.centerY + childInfo.BottomExtent();
                  // Sizes stay symmetric around the current center. Example: centerX 50, a child
                  // spanning 20 to 80, and insets of 5 give max(30 + 5, 30 + 5) * 2 = 70. A width
                  // of 60 grows to 70, while a width of 90 stays 90.
                  width = Math.Max(width, Math.Max(Math.Abs(left - centerX) + insets.Left, Math.Abs(right - centerX) + insets.Right) * 2);
                  height = Math.Max(height, Math.Max(Math.Abs(bottom - centerY) + insets.Bottom, Math.Abs(top - centerY) + insets.Top) * 2);
               }
               info.width = width;
               info.height = height;
            }
         } else {
            // The group takes exactly the child bounding box grown by its insets, so it can shrink
            // as well as grow.
            LayoutRect bounds = Expand(group.p2(), childBounds);
            info.width = bounds.EhmX;
            info.height = bounds.rhmJ;
         }
         if(groupSizeProvider != null) {
            LayoutSize size = groupSizeProvider.GetGroupSize(group, info.width, info.height, GetChildBounds(children, true));
            info.width = size.EhmX;
            info.height = size.rhmJ;
         }
      }
      /// <summary>
      /// Top-down pass. Each node's rectangle is centered on info.centerX and info.centerY with
      /// info.width and info.height. Children are shifted before the recursive calls, so each
      /// child's bounds are then written from its shifted center.
      /// </summary>
      private void ApplyBounds(LayoutNode node) {
         ItemList children = node.bj2e();
         if(node != root) {
            NodeInfo info = GetInfo(node);
            LayoutRect bounds = new LayoutRect(info.centerX - info.width / 2, info.centerY - info.height / 2, info.width, info.height);
            LayoutRect inner = Shrink(node.p2(), bounds);
            if(adjustGroupBounds || info.children.d()) node.ej2E(bounds);
            // Recentering runs only for groups without fixed children, with adjustGroupBounds set,
            // ja() false and children.d() false. The children's bounding box is moved onto the
            // center of the group rectangle minus its insets. Example: an inner center of 100 and
            // a child box center of 90 add 10 to every child center.
            if(!info.hasFixedChildren && adjustGroupBounds && !node.ja() && !children.d()) {
               LayoutRect childBounds = GetChildBounds(children);
               double childCenterX = childBounds.BAxN + childBounds.EhmX / 2;
               double childCenterY = childBounds.cAx7 + childBounds.rhmJ / 2;
               double innerCenterX = inner.BAxN + inner.EhmX / 2;
               double innerCenterY = inner.cAx7 + inner.rhmJ / 2;
               LayoutOffset offset = new LayoutOffset(innerCenterX - childCenterX, innerCenterY - childCenterY);
               if(offset.X != 0 || offset.Y != 0) {
                  for(int i = 0; i < children.a(); i++) {
                     LayoutNode child = (LayoutNode)children.b(i);
                     NodeInfo childInfo = GetInfo(child);
                     childInfo.centerX = childInfo.centerX + offset.X;
                     childInfo.centerY = childInfo.centerY + offset.Y;
                  }
               }
            }
         }
         for(int i = 0; i < children.a(); i++) ApplyBounds((LayoutNode)children.b(i));
      }
      /// <summary>
      /// For each row, reads the boundary pair at jjg4() and jjg4() + 1 in rowVariables. The start
      /// goes to LYFM and the difference to SYTY; columns do the same through LYFM and aYF0. A null
      /// array skips that dimension.
      /// </summary>
      private void ApplyGridLayout() {
         GridInfo grid = gridConstraint.grid;
         CursorList rows = grid.eYFs();
         CursorList columns = grid.DYFa();
         Variable[] rowVariables = gridConstraint.rowVariables;
         Variable[] columnVariables = gridConstraint.columnVariables;
         if(rowVariables != null) {
            ListCursor cursor = rows.Cursor();
            while(cursor.vj5N()) {
               GridRow row = (GridRow) cursor.sj55;
               double start = rowVariables[row.jjg4()].d(), end = rowVariables[row.jjg4() + 1].d();
               row.LYFM(start);
               row.SYTY(end - start);
               cursor.fj57();
            }
         }
         if(columnVariables != null) {
            ListCursor cursor = columns.Cursor();
            while(cursor.vj5N()) {
               GridColumn column = (GridColumn) cursor.sj55;
               double start = columnVariables[column.jjg4()].d();
               double end = columnVariables[column.jjg4() + 1].d();
               column.LYFM(start);
               column.aYF0(end - start);
               cursor.fj57();
            }
         }
      }
      /// <summary>
      /// Fixed children are included, matching the explicit two-argument call in UpdateGroupSize.
      /// </summary>
      private LayoutRect GetChildBounds(ItemList children) {
         return GetChildBounds(children,true);
      }
      /// <summary>
      /// Box spanning the children's extents around their centers, skipping ap() children and, when
      /// includeFixed is false, fixed ones. Returns null when nothing was counted. Example: centers
      /// 0 and 50 with extents 10 give a box from -10 with width 70.
      /// </summary>
      private LayoutRect GetChildBounds(ItemList children,bool includeFixed) {
         double minX = Double.MaxValue, maxX = Double.MinValue, minY = Double.MaxValue, maxY = Double.MinValue;
         bool found = false;
         for(int i = 0; i < children.a(); i++) {
            LayoutNode child = (LayoutNode) children.b(i);
            NodeInfo info = GetInfo(child);
            if(child.ap()) continue;
            if(!includeFixed && info.isFixed) continue;
            minX = Math.Min(info.centerX - info.LeftExtent(), minX);
            maxX = Math.Max(info.centerX + info.RightExtent(), maxX);
            minY = Math.Min(info.centerY - info.TopExtent(), minY);
            maxY = Math.Max(info.centerY + info.BottomExtent(), maxY);
            found = true;
         }
         if(!(found))return null;
         double width = maxX - minX, height = maxY - minY;
         return new LayoutRect(minX, minY, width, height);
      }
      /// <summary>
      /// Same scan as GetChildBounds, but over content boxes: contentCenter plus or minus half of
      /// contentWidth and contentHeight. UpdateContentBounds fills those values for groups; for
      /// leaves, Initialize sets the content size only.
      /// </summary>
      private LayoutRect GetContentBounds(ItemList children) {
         double minX = Double.MaxValue, maxX = Double.MinValue, minY = Double.MaxValue, maxY = Double.MinValue;
         bool found = false;
         for(int i = 0; i < children.a(); i++) {
            LayoutNode child = (LayoutNode) children.b(i);
            NodeInfo info = GetInfo(child);
            if(child.ap()) continue;
            minX = Math.Min(info.contentCenterX - info.contentWidth * 0.5, minX);
            maxX = Math.Max(info.contentCenterX + info.contentWidth * 0.5, maxX);
            minY = Math.Min(info.contentCenterY - info.contentHeight * 0.5, minY);
            maxY = Math.Max(info.contentCenterY + info.contentHeight * 0.5, maxY);
            found = true;
         }
         if(!(found))return null;
         double width = maxX - minX, height = maxY - minY;
         return new LayoutRect(minX, minY, width, height);
      }
      /// <summary>
      /// Unknown or null nodes make the call a silent no-op, while an axis other than 0 or 1
      /// throws. The builder is kept only when both nodes share a parent.
      /// </summary>
      internal void AddProximityConstraint(LayoutNode first,LayoutNode second,double distance,sbyte axis) {
         CheckAxis(axis);
         if(IsUnknown(first))return;
         if(IsUnknown(second))return;
         ProximityConstraint constraint = new ProximityConstraint(this, first, second, axis, distance);
         Register(constraint, first, second);
      }
      /// <summary>
      /// Registers two builders: axis 0 with horizontalDistances and axis 1 with verticalDistances.
      /// </summary>
      internal void AddRelativePositionConstraints(LayoutNode reference,ItemList nodes,double[] horizontalDistances,double[] verticalDistances) {
         AddRelativePositionConstraint(reference, nodes, horizontalDistances, (sbyte)0);
         AddRelativePositionConstraint(reference, nodes, verticalDistances, (sbyte)1);
      }
      /// <summary>
      /// nodes is filtered first, so distances[j] pairs with the j-th node that survives
      /// FilterKnown. A negative distance reverses the constraint's direction in Build instead of
      /// being rejected.
      /// </summary>
      internal void AddRelativePositionConstraint(LayoutNode reference,ItemList nodes,double[] distances,sbyte axis) {
         CheckAxis(axis);
         nodes = FilterKnown(nodes);
         NodeInfo info = GetInfo(reference);
         // Because nodes already passed FilterKnown, the node taken from it has info, so this loop
         // ends after one step unless nodes.d() stops it first.
         while(info == null) {
            if(nodes.d()) break;
            reference = (LayoutNode) nodes.a(nodes.a() - 1);
            info = GetInfo(reference);
         }
         if(IsUnknown(reference)) return;
         if(IsNullOrEmpty(nodes)) return;
         RelativePositionConstraint constraint = new RelativePositionConstraint(this, reference, nodes, distances, axis);
         Register(constraint, reference, nodes);
      }
      /// <summary>
      /// Uses priority 3 and exactDistance false.
      /// </summary>
      internal void AddSeparationConstraint(ItemList first,ItemList second,sbyte axis,double distance) {
         AddSeparationConstraint(first, second, axis, distance, 3);
      }
      internal void AddSeparationConstraint(ItemList first,ItemList second,sbyte axis,double distance,sbyte priority) {
         AddSeparationConstraint(first, second, axis, distance, priority, false);
      }
      /// <summary>
      /// With exactDistance true, SetSeparationConstraint uses distance as the whole gap and
      /// ignores the node extents. Otherwise the extents are added to it.
      /// </summary>
      internal void AddSeparationConstraint(ItemList first,ItemList second,sbyte axis,double distance,sbyte priority,bool exactDistance) {
         CheckAxis(axis);
         // Negative distances are rejected before any filtering, so the exception fires even when
         // none of the nodes is known.
         if(distance < 0)throw new ArgumentException("Negative distances for separation constraints are not supported");
         first = FilterKnown(first);
         second = FilterKnown(second);
         if(IsNullOrEmpty(first))return;
         if(IsNullOrEmpty(second))return;
         SetSeparationConstraint constraint = new SetSeparationConstraint(this, first, axis, second, distance, priority, exactDistance);
         Register(constraint, first, second);
      }
      /// <summary>
      /// Unlike the other Add methods, this path skips constraintFilter and the same-parent check.
      /// Register(NodeSeparationConstraint) drops the constraint when ResolveRepresentatives fails,
      /// which happens when one node is an ancestor of the other.
      /// </summary>
      public void AddNodeSeparationConstraint(LayoutNode first,LayoutNode second,sbyte axis,double distance) {
         CheckAxis(axis);
         if(distance < 0)throw new ArgumentException("Negative distances for separation constraints are not supported");
         if(IsUnknown(first))return;
         if(IsUnknown(second))return;
         NodeSeparationConstraint constraint = new NodeSeparationConstraint(this, first, axis, second, distance, 3);
         Register(constraint);
      }
      /// <summary>
      /// All nodes get the same coordinate on the axis through hard constraints. In
      /// AlignmentConstraint, axis 0 aligns y values and axis 1 aligns x values.
      /// </summary>
      internal void AddAlignmentConstraint(ItemList nodes,sbyte axis) {
         CheckAxis(axis);
         nodes = FilterKnown(nodes);
         if(IsNullOrEmpty(nodes))return;
         AlignmentConstraint constraint = new AlignmentConstraint(this, nodes, axis);
         Register(constraint, nodes);
      }
      /// <summary>
      /// range keeps the nodes within a band of that width around the first node's coordinate,
      /// rather than forcing them equal.
      /// </summary>
      internal void AddAlignmentConstraint(ItemList nodes,sbyte axis,double range) {
         CheckAxis(axis);
         nodes = FilterKnown(nodes);
         if(IsNullOrEmpty(nodes))return;
         AlignmentConstraint constraint = new AlignmentConstraint(this, nodes, axis, range);
         Register(constraint, nodes);
      }
      /// <summary>
      /// FilterKnown runs before CheckAxis here, unlike in the other Add methods. The list order is
      /// the order that SequenceConstraint enforces.
      /// </summary>
      internal void AddSequenceConstraint(ItemList nodes,sbyte axis) {
         nodes = FilterKnown(nodes);
         CheckAxis(axis);
         if(IsNullOrEmpty(nodes))return;
         SequenceConstraint constraint = new SequenceConstraint(this, nodes, axis);
         Register(constraint, nodes);
      }
      /// <summary>
      /// Axis 1 carries x and width and axis 0 carries y and height, because RangeConstraint uses 0
      /// to select y. Both builders use the position constructor, so their limit variables get
      /// weight 1000000 and priority 1.
      /// </summary>
      internal void AddBoundsConstraint(ItemList nodes,double x,double y,double width,double height) {
         nodes = FilterKnown(nodes);
         if(IsNullOrEmpty(nodes))return;
         RangeConstraint horizontal = new RangeConstraint(this, nodes, 1, x, width, 1);
         RangeConstraint vertical = new RangeConstraint(this, nodes, 0, y, height, 1);
         Register(horizontal, nodes);
         Register(vertical, nodes);
      }
      internal void AddRangeConstraint(ItemList nodes,double width,double height) {
         AddRangeConstraint(nodes, width, height, (sbyte)1);
      }
      /// <summary>
      /// The free-range constructor leaves the limit variables at weight 0, so only the size of the
      /// box is constrained, not its position.
      /// </summary>
      internal void AddRangeConstraint(ItemList nodes,double width,double height,sbyte priority) {
         nodes = FilterKnown(nodes);
         if(IsNullOrEmpty(nodes))return;
         RangeConstraint horizontal = new RangeConstraint(this, nodes, 1, width, priority);
         RangeConstraint vertical = new RangeConstraint(this, nodes, 0, height, priority);
         Register(horizontal, nodes);
         Register(vertical, nodes);
      }
      /// <summary>
      /// Each of the three nodes must be known and all must share a parent, or nothing is
      /// registered. The soft and hard variants differ only in the flag passed to
      /// BetweenConstraint.
      /// </summary>
      internal void AddBetweenConstraint(LayoutNode first,LayoutNode second,LayoutNode middle) {
         if(IsUnknown(first))return;
         if(IsUnknown(second))return;
         if(IsUnknown(middle))return;
         BetweenConstraint constraint = new BetweenConstraint(this, first, second, middle, false);
         Register(constraint, new LayoutNode[]{first,second,middle});
      }
      internal void AddHardBetweenConstraint(LayoutNode first,LayoutNode second,LayoutNode middle) {
         if(IsUnknown(first))return;
         if(IsUnknown(second))return;
         if(IsUnknown(middle))return;
         BetweenConstraint constraint = new BetweenConstraint(this, first, second, middle, true);
         Register(constraint, new LayoutNode[]{first,second,middle});
      }
      /// <summary>
      /// Both nodes must be registered and share a parent; InsideConstraint then limits how far
      /// inner's center may move from outer's.
      /// </summary>
      internal void AddInsideConstraint(LayoutNode outer,LayoutNode inner) {
         if(IsUnknown(outer))return;
         if(IsUnknown(inner))return;
         InsideConstraint constraint = new InsideConstraint(this, outer, inner);
         Register(constraint, new LayoutNode[]{outer,inner});
      }
      /// <summary>
      /// This overload selects automatic mode, in which GridConstraint creates its own boundary
      /// variables and recenters them after each solve.
      /// </summary>
      internal void SetGrid(GridInfo grid,CellMapping cellMapping) {
         gridConstraint = new GridConstraint(this, grid, cellMapping);
      }
      /// <summary>
      /// Returns silently when IsNullOrEmpty holds for either delimiter list. Otherwise the counts
      /// must equal the rows plus one and the columns plus one; for example, three rows need four
      /// row delimiters, or ArgumentException is thrown.
      /// </summary>
      internal void SetGrid(ItemList rowDelimiters,ItemList columnDelimiters,GridInfo grid,CellMapping cellMapping) {
         if(IsNullOrEmpty(rowDelimiters) || IsNullOrEmpty(columnDelimiters))return;
         if(rowDelimiters.a() != grid.eYFs().Count+1)throw new ArgumentException("The number of row delimiters must be equal to the number of rows in the grid + 1");
         if(columnDelimiters.a() != grid.DYFa().Count+1)throw new ArgumentException("The number of column delimiters must be equal to the number of columns in the grid + 1");
         gridConstraint = new GridConstraint(this, rowDelimiters, columnDelimiters, grid, cellMapping);
      }
      internal void AddDistributionConstraint(ItemList nodes,sbyte axis) {
         nodes = FilterKnown(nodes);
         if(IsNullOrEmpty(nodes))return;
         // The three-argument builder stores minimumGap -1, so CreateConstraints may derive the
         // gap from AverageGap.
         DistributionConstraint constraint = new DistributionConstraint(this, nodes, axis);
         Register(constraint, nodes);
      }
      internal void AddDistributionConstraint(ItemList nodes,sbyte axis,double minimumGap) {
         nodes = FilterKnown(nodes);
         if(IsNullOrEmpty(nodes))return;
         // A non-negative minimumGap turns off AverageGap. The gap is then the larger of
         // minimumGap and the widest margin sum.
         DistributionConstraint constraint = new DistributionConstraint(this, nodes, axis, minimumGap);
         Register(constraint, nodes);
      }
      /// <summary>
      /// isStatic is reset on every info first, so each call replaces the previous movable set
      /// rather than adding to it. An empty list switches overlap handling back off through
      /// allNodesMovable.
      /// </summary>
      internal void SetMovableNodes(ItemList nodes) {
         nodes = FilterKnown(nodes);
         for(int i = 0;i < nodeInfos.a();i++)((NodeInfo)nodeInfos.b(i)).isStatic = true;
         for(int i = 0;i < nodes.a();i++) {
            LayoutNode node = (LayoutNode)nodes.b(i);
            GetInfo(node).isStatic = false;
         }
         if(nodes.a() == 0)allNodesMovable = true;
         else allNodesMovable = false;
      }
      /// <summary>
      /// The same NodeInfo instance goes into both nodeInfos and infoByNode, so changes made
      /// through either are shared.
      /// </summary>
      private void CreateInfo(LayoutNode node) {
         NodeInfo info = new NodeInfo(node);
         nodeInfos.a(info);
         infoByNode.a(node,info);
      }
      private NodeInfo GetInfo(LayoutNode node) {
         return (NodeInfo) infoByNode.b(node);
      }
      /// <summary>
      /// Returns a new list without null or unregistered nodes, in input order; the caller's list
      /// is left as it was.
      /// </summary>
      private ItemList FilterKnown(ItemList nodes) {
         ItemList known = new ItemList();
         for(int i = 0;i < nodes.a();i++) {
            LayoutNode node = (LayoutNode) nodes.b(i);
            if(IsUnknown(node))continue;
            known.a(node);
         }
         return known;
      }
      private bool IsUnknown(LayoutNode node) {
         return (node == null) || (GetInfo(node) == null);
      }
      private bool IsNullOrEmpty(ItemList nodes) {
         if(nodes == null)
         return true;
         return nodes.a() == 0;
      }
      /// <summary>
      /// The builder adopts the parent of the first node and is attached only if every node shares
      /// that parent. Otherwise it is silently dropped, even when constraintFilter accepted it.
      /// </summary>
      private void Register(ConstraintBuilder builder,ItemList nodes) {
         if(constraintFilter != null &&!constraintFilter.AcceptList(builder.Kind(), nodes))return;
         builder.AdoptParent((LayoutNode)nodes.b(0));
         if(!builder.HaveSameParent(nodes))return;
         builder.AttachAll(nodes);
      }
      /// <summary>
      /// All parents are checked before anything is attached, so a mismatch leaves no node holding
      /// a partial registration.
      /// </summary>
      private void Register(ConstraintBuilder builder,LayoutNode[] nodes) {
         if(constraintFilter != null &&!constraintFilter.AcceptNodes(builder.Kind(), nodes))return;
         builder.AdoptParent(nodes[0]);
         for(int i = 0;i < nodes.Length;i++) {
            if(!builder.HasSameParent(nodes[i]))return;
         }
         for(int i = 0;i < nodes.Length;i++)builder.Attach(nodes[i]);
      }
      /// <summary>
      /// The single node sets the parent, and both it and every list entry are attached.
      /// </summary>
      private void Register(ConstraintBuilder builder,LayoutNode node,ItemList nodes) {
         if(constraintFilter != null &&!constraintFilter.AcceptNodeAndList(builder.Kind(), node, nodes))return;
         builder.AdoptParent(node);
         if(!builder.HaveSameParent(nodes))return;
         builder.AttachAll(nodes);
         builder.Attach(node);
      }
      private void Register(ConstraintBuilder builder,LayoutNode first,LayoutNode second) {
         if(constraintFilter != null &&!constraintFilter.AcceptNodePair(builder.Kind(), first, second))return;
         builder.AdoptParent(first);
         if(!builder.HasSameParent(second))return;
         builder.Attach(first);
         builder.Attach(second);
      }
      /// <summary>
      /// The first list's first node sets the parent, and both lists must match it before either
      /// list is attached.
      /// </summary>
      private void Register(ConstraintBuilder builder,ItemList first,ItemList second) {
         if(constraintFilter != null &&!constraintFilter.AcceptListPair(builder.Kind(), first, second))return;
         builder.AdoptParent((LayoutNode)first.b(0));
         if(!builder.HaveSameParent(first))return;
         if(!builder.HaveSameParent(second))return;
         builder.AttachAll(first);
         builder.AttachAll(second);
      }
      /// <summary>
      /// Attaches to the representatives, not the original nodes, so the constraint is collected in
      /// the LayoutGroup of their common parent.
      /// </summary>
      private void Register(NodeSeparationConstraint constraint) {
         if(constraint.ResolveRepresentatives()) {
            constraint.Attach(constraint.firstRepresentative);
            constraint.Attach(constraint.secondRepresentative);
         }
      }
      /// <summary>
      /// Only 0 and 1 are accepted; any other value throws ArgumentException.
      /// </summary>
      private void CheckAxis(sbyte axis) {
         if(axis != 0 && axis != 1) {
            throw new ArgumentException("Unsupported axis specified");
         }
      }
      /// <summary>
      /// Example: rectangle (10,20,100,50) with insets left 5, top 3, right 7, bottom 2 becomes
      /// (5,17,112,55).
      /// </summary>
      private LayoutRect Expand(LayoutInsets insets,LayoutRect rect) {
         return new LayoutRect(rect.BAxN - insets.Left,rect.cAx7 - insets.Top,rect.EhmX + insets.Left + insets.Right,rect.rhmJ + insets.Top + insets.Bottom);
      }
      /// <summary>
      /// Returns rect unchanged when insets is null. Otherwise it is the inverse of Expand, so
      /// (5,17,112,55) shrinks back to (10,20,100,50).
      /// </summary>
      private LayoutRect Shrink(LayoutInsets insets,LayoutRect rect) {
         if(insets == null)return rect;
         return new LayoutRect(rect.BAxN + insets.Left,rect.cAx7 + insets.Top,rect.EhmX - (insets.Left + insets.Right),rect.rhmJ - (insets.Top + insets.Bottom));
      }
      internal virtual void SetGroupSizeProvider(IGroupSizeProvider provider) {
         groupSizeProvider = provider;
      }
      /// <summary>
      /// Per-node state that all builders share. The two Variable fields carry the solver's
      /// positions, the center and size fields carry the values between groups and into
      /// ApplyBounds, and the content fields describe the box that NodeSeparationConstraint
      /// measures.
      /// </summary>
      private class NodeInfo {
         internal NodeInfo(LayoutNode layoutNode) {
            builders = new ItemList();
            node = layoutNode;
            // Weight is validated when the node is registered, even though Initialize reads jj2v()
            // again later for the variables.
            if(node.jj2v() < 0)throw new ArgumentException("The weight needs to be non-negative.");
            avoidOverlaps = layoutNode.ar();
         }
         internal bool isFixed;
         internal bool hasFixedChildren;
         internal bool containsMovable;
         internal LayoutNode node;
         internal ItemList builders;
         internal Variable xVariable;
         internal Variable yVariable;
         /// <summary>
         /// The four conflict flags are set by OverlapCollector and read by
         /// CreateOverlapConstraints when distanceFactor is below 1.
         /// </summary>
         internal bool horizontalStartConflict;
         internal bool horizontalEndConflict;
         internal bool verticalStartConflict;
         internal bool verticalEndConflict;
         internal double centerX;
         internal double centerY;
         internal double width;
         internal double height;
         internal double weight;
         internal double contentWidth;
         internal double contentHeight;
         internal double contentCenterX;
         internal double contentCenterY;
         /// <summary>
         /// Starts true, so nodes count as static until SetMovableNodes lists them.
         /// </summary>
         internal bool isStatic = true;
         internal bool avoidOverlaps = true;
         internal ItemList children;
         internal LayoutNode parent;
         /// <summary>
         /// Attaches top-level nodes to root, then captures the rectangle's center and size.
         /// Variables start at the current centers and are weighted by jj2v(). Example: bounds
         /// (10,20,40,30) give center (30,35), and both variables start at those values.
         /// </summary>
         public virtual void Initialize(RootNode root) {
            if(node.ij22() == null)root.AddChild(node);
            children = node.bj2e();
            LayoutRect bounds = node.Hj2B();
            centerX = bounds.X + bounds.EhmX / 2;
            centerY = bounds.Y + bounds.rhmJ / 2;
            weight = node.jj2v();
            width = bounds.EhmX;
            height = bounds.rhmJ;
            contentWidth = bounds.EhmX;
            contentHeight = bounds.rhmJ;
            parent = node.ij22();
            xVariable = new Variable(weight, centerX);
            yVariable = new Variable(weight, centerY);
            isFixed = node.iy();
         }
         /// <summary>
         /// Each extent is half the size plus the node's margin on that side: Dj2b right, Uj2i
         /// left, aj2M bottom, Xj2N top. Every separation, range and grid distance is built from
         /// these four values.
         /// </summary>
         public virtual double RightExtent() {
            return width / 2 + node.Dj2b();
         }
         internal virtual double LeftExtent() {
            return width / 2 + node.Uj2i();
         }
         internal virtual double BottomExtent() {
            return height / 2 + node.aj2M();
         }
         internal virtual double TopExtent() {
            return height / 2 + node.Xj2N();
         }
      }
      /// <summary>
      /// Places each node at a fixed offset from the reference on one axis through hard
      /// constraints. It is the only builder kind kept for groups whose jb() is true.
      /// </summary>
      private class RelativePositionConstraint:ConstraintBuilder {
         internal RelativePositionConstraint(ConstraintLayoutCore owner,LayoutNode reference,ItemList nodes,double[] distances,sbyte axis):base(owner) {
            this.owner = owner;
            this.distances = distances;
            this.reference = reference;
            this.axis = axis;
            this.nodes = nodes;
         }
         private readonly double[] distances;
         private readonly LayoutNode reference;
         private readonly sbyte axis;
         private readonly ItemList nodes;
         private readonly ConstraintLayoutCore owner;
         public override ItemList CreateConstraints() {
            // Build takes the axis as its direction: 0 uses x variables and 1 uses y variables.
            if(axis == 0)return Build(nodes, 0);
            if(axis == 1) return Build(nodes, 1);
            throw new ArgumentException("The type is not correctly defined");
         }
         private ItemList Build(ItemList targets,sbyte direction) {
            ItemList constraints = new ItemList();
            NodeInfo referenceInfo = owner.GetInfo(reference);
            for(int j = 0; j < targets.a();j++) {
               LayoutNode target = (LayoutNode) targets.b(j);
               NodeInfo targetInfo = owner.GetInfo(target);
               Variable from;
               Variable to;
               if(direction == 0) {
                  from = referenceInfo.xVariable;
                  to = targetInfo.xVariable;
               } else {
                  from = referenceInfo.yVariable;
                  to = targetInfo.yVariable;
               }
               double distance = distances[j];
               // A negative distance swaps the variables and negates the value, so the constraint
               // always carries a non-negative distance. Example: -30 from reference to target
               // becomes target to reference with 30.
               if(distance >= 0)constraints.a(Constraint.a(from, distance, to,true));
               else constraints.a(Constraint.a(to, -distance, from,true));
            }
            return constraints;
         }
         public override void AfterSolve() {
         }
         internal override sbyte Kind() {
            return 12;
         }
      }
      /// <summary>
      /// Base for every constraint kind. parent is fixed by AdoptParent and then checked by
      /// reference through the ij22() comparisons. Attach records the builder in the node's
      /// NodeInfo.builders list, which CollectConstraintBuilders reads. Kind() is the code handed
      /// to IConstraintFilter.
      /// </summary>
      internal abstract class ConstraintBuilder {
         internal ConstraintBuilder(ConstraintLayoutCore owner) {
            this.owner = owner;
         }
         internal LayoutNode parent;
         private readonly ConstraintLayoutCore owner;
         public abstract ItemList CreateConstraints();
         public abstract void AfterSolve();
         internal abstract sbyte Kind();
         /// <summary>
         /// Stops at the first mismatch and returns true for a list where IsNullOrEmpty holds.
         /// </summary>
         internal virtual bool HaveSameParent(ItemList nodes) {
            for(int i = 0;i < nodes.a();i++) {
               LayoutNode node = (LayoutNode) nodes.b(i);
               if(!HasSameParent(node))return false;
            }
            return true;
         }
         internal virtual bool HasSameParent(LayoutNode node) {
            if(node.ij22() != parent)return false;
            return true;
         }
         public virtual void AdoptParent(LayoutNode node) {
            parent = node.ij22();
         }
         internal virtual void Attach(LayoutNode node) {
            owner.GetInfo(node).builders.a(this);
         }
         internal virtual void AttachAll(ItemList nodes) {
            for(int i = 0;i < nodes.a();i++)Attach((LayoutNode) nodes.b(i));
         }
      }
      /// <summary>
      /// Spaces the nodes one after another on one axis, using at least a common gap, and keeps
      /// them aligned across it. The nodes list is shared with the Add call and is reordered in
      /// place by CreateConstraints.
      /// </summary>
      private class DistributionConstraint:ConstraintBuilder {
         internal DistributionConstraint(ConstraintLayoutCore owner,ItemList nodes,sbyte axis):this(owner,nodes,axis,-1){}
         internal DistributionConstraint(ConstraintLayoutCore owner,ItemList nodes,sbyte axis,double minimumGap):base(owner) {
            this.owner = owner;
            this.nodes = nodes;
            this.axis = axis;
            this.minimumGap = minimumGap;
         }
         internal ItemList nodes;
         internal sbyte axis;
         internal double minimumGap;
         private readonly ConstraintLayoutCore owner;
         public override ItemList CreateConstraints() {
            ItemList constraints = new ItemList();
            // The comparer orders nodes by their far edge, center plus half the size, taken from
            // the NodeInfo values that the current layout holds.
            nodes.a(new PositionComparer(this));
            // The gap is at least the largest margin sum between consecutive nodes. When
            // minimumGap is negative and more than one node exists, the average free space can
            // raise it further.
            double gap = Math.Max(MaximumMarginSum(),minimumGap);
            if(minimumGap < 0)if(nodes.a() > 1)gap = Math.Max(AverageGap(), gap);
            for(int k = 1; k < nodes.a(); k++) {
               LayoutNode previousNode = (LayoutNode) nodes.b(k - 1);
               NodeInfo previous = owner.GetInfo(previousNode);
               Variable previousVariable;
               if(axis == 0)previousVariable = previous.xVariable;
               else previousVariable = previous.yVariable;
               LayoutNode currentNode = (LayoutNode) nodes.b(k);
               NodeInfo current = owner.GetInfo(currentNode);
               Variable currentVariable;
               if(axis == 0)currentVariable = current.xVariable;
               else currentVariable = current.yVariable;
               double distance = gap;
               if(axis == 0) {
                  distance += previous.width / 2;
                  distance += current.width / 2;
               } else {
                  distance += previous.height / 2;
                  distance += current.height / 2;
               }
               // Example: gap 10 between widths 20 and 40 gives 10 + 10 + 20 = 40, which a factor
               // of 0.5 halves to 20.
               distance *= owner.distanceFactor;
               // Only at a factor of exactly 1 is a weight-0 slack variable linked to both nodes
               // by two further constraints. The spacing constraint itself is always added, with
               // value 5.
               if(owner.distanceFactor == 1) {
                  Variable slack = new Variable(0,0);
                  constraints.a(Constraint.a(previousVariable, distance, slack,true));
                  constraints.a(Constraint.a(currentVariable, 0, slack));
               }
               Constraint spacing = Constraint.a(previousVariable, distance, currentVariable);
               spacing.a((sbyte)5);
               constraints.a(spacing);
            }
            // The alignment uses the same axis value, and AlignmentConstraint maps axis 0 to y. A
            // horizontal distribution therefore also equalizes the nodes' y coordinates.
            AlignmentConstraint alignment = new AlignmentConstraint(owner, nodes, axis);
            constraints.a(alignment.CreateConstraints());
            return constraints;
         }
         /// <summary>
         /// Largest far-side margin of one node plus near-side margin of the next, over consecutive
         /// pairs in the current order. The result is 0 for fewer than two nodes.
         /// </summary>
         private double MaximumMarginSum() {
            double sum = 0;
            for(int h = 1; h < nodes.a(); h++) {
               LayoutNode previous = (LayoutNode) nodes.b(h - 1);
               LayoutNode current = (LayoutNode) nodes.b(h);
               if(axis != 0) sum = Math.Max(previous.aj2M() + current.Xj2N(), sum);
               else sum = Math.Max(previous.Dj2b() + current.Uj2i(), sum);
            }
            return sum;
         }
         /// <summary>
         /// Free space across the span of the nodes' Hj2B rectangles, divided by the number of gaps
         /// and floored at 0. Example: widths 10, 20 and 30 spanning 0 to 100 give (100 - 60) / 2 =
         /// 20.
         /// </summary>
         private double AverageGap() {
            double totalSize = 0;
            double minimum = Double.MaxValue;
            double maximum = Double.MinValue;
            for(int k = 0;k < nodes.a();k++) {
               LayoutRect bounds = ((LayoutNode) nodes.b(k)).Hj2B();
               double size = 0;
               if(axis != 0)size = bounds.Height;
               else size = bounds.Width;
               totalSize += size;
               double start;
               if(axis == 0)start = bounds.X;
               else start = bounds.Y;
               minimum = Math.Min(start, minimum);
               double end;
               if(axis == 0) end = bounds.X + size;
               else end = bounds.Y + size;
               maximum = Math.Max(end, maximum);
            }
            return Math.Max((maximum - minimum - totalSize) / (nodes.a() - 1), 0);
         }
         public override void AfterSolve() {
         }
         internal override sbyte Kind() {
            return 11;
         }
         private sealed class PositionComparer:System.Collections.Generic.IComparer<object> {
            public PositionComparer(DistributionConstraint constraint) {
               this.constraint = constraint;
            }
            private readonly DistributionConstraint constraint;
            public int Compare(object first,object second) {
               LayoutNode firstNode = (LayoutNode) first;
               LayoutNode secondNode = (LayoutNode) second;
               NodeInfo firstInfo = constraint.owner.GetInfo(firstNode);
               NodeInfo secondInfo = constraint.owner.GetInfo(secondNode);
               double firstPosition;
               if(constraint.axis == 0) firstPosition = firstInfo.centerX + firstInfo.width / 2;
               else firstPosition = firstInfo.centerY + firstInfo.height / 2;
               double secondPosition;
               if(constraint.axis == 0) secondPosition = secondInfo.centerX + secondInfo.width / 2;
               else secondPosition = secondInfo.centerY + secondInfo.height / 2;
               return Comparisons.uA6H(firstPosition, secondPosition);
            }
         }
      }
      /// <summary>
      /// Four constraints in both directions per axis, each using half of outer's size minus half
      /// of inner's. The last argument tags the x pair with 0 and the y pair with 1.
      /// </summary>
      private class InsideConstraint:ConstraintBuilder {
         internal InsideConstraint(ConstraintLayoutCore owner,LayoutNode outer,LayoutNode inner):base(owner) {
            this.owner = owner;
            this.outer = outer;
            this.inner = inner;
         }
         internal readonly LayoutNode outer;
         internal readonly LayoutNode inner;
         private readonly ConstraintLayoutCore owner;
         public override ItemList CreateConstraints() {
            NodeInfo innerInfo = owner.GetInfo(inner);
            NodeInfo outerInfo = owner.GetInfo(outer);
            ItemList constraints = new ItemList();
            constraints.a(Constraint.a(outerInfo.xVariable,outerInfo.width / 2 - innerInfo.width / 2,innerInfo.xVariable, (sbyte)0));
            constraints.a(Constraint.a(outerInfo.yVariable,outerInfo.height / 2 - innerInfo.height / 2,innerInfo.yVariable, (sbyte)1));
            constraints.a(Constraint.a(innerInfo.xVariable,outerInfo.width / 2 - innerInfo.width / 2,outerInfo.xVariable, (sbyte)0));
            constraints.a(Constraint.a(innerInfo.yVariable,outerInfo.height / 2 - innerInfo.height / 2,outerInfo.yVariable, (sbyte)1));
            return constraints;
         }
         public override void AfterSolve() {
         }
         internal override sbyte Kind() {
            return 10;
         }
      }
      /// <summary>
      /// Links first to middle and middle to second on both axes, with half of middle's size as the
      /// distance each time. hard is passed straight to every constraint.
      /// </summary>
      private class BetweenConstraint:ConstraintBuilder {
         internal BetweenConstraint(ConstraintLayoutCore owner,LayoutNode first,LayoutNode second,LayoutNode middle,bool hard):base(owner) {
            this.owner = owner;
            this.first = first;
            this.second = second;
            this.middle = middle;
            this.hard = hard;
         }
         internal readonly LayoutNode first;
         internal readonly LayoutNode second;
         internal readonly LayoutNode middle;
         internal readonly bool hard;
         private readonly ConstraintLayoutCore owner;
         public override ItemList CreateConstraints() {
            NodeInfo firstInfo = owner.GetInfo(first);
            NodeInfo secondInfo = owner.GetInfo(second);
            NodeInfo middleInfo = owner.GetInfo(middle);
            ItemList constraints = new ItemList();
            constraints.a(Constraint.a(firstInfo.xVariable,middleInfo.width / 2,middleInfo.xVariable,hard));
            constraints.a(Constraint.a(firstInfo.yVariable,middleInfo.height / 2,middleInfo.yVariable,hard));
            constraints.a(Constraint.a(middleInfo.xVariable,middleInfo.width / 2, secondInfo.xVariable, hard));
            constraints.a(Constraint.a(middleInfo.yVariable,middleInfo.height / 2,secondInfo.yVariable, hard));
            return constraints;
         }
         public override void AfterSolve() {
         }
         internal override sbyte Kind() {
            return 9;
         }
      }
      /// <summary>
      /// Keeps two node sets apart on one axis. When either side has a single node, one constraint
      /// per node on the other side is built from that node. Otherwise a shared separator variable
      /// sits between all nodes.
      /// </summary>
      private class SetSeparationConstraint:ConstraintBuilder {
         internal readonly ItemList firstNodes;
         internal readonly ItemList secondNodes;
         internal readonly sbyte axis;
         internal readonly sbyte priority;
         internal readonly bool exactDistance;
         private readonly double distance;
         internal SetSeparationConstraint(ConstraintLayoutCore owner,ItemList firstNodes,sbyte axis,ItemList secondNodes,double distance,sbyte priority,bool exactDistance):base(owner) {
            this.owner = owner;
            this.axis = axis;
            this.firstNodes = firstNodes;
            this.secondNodes = secondNodes;
            this.distance = distance;
            this.priority = priority;
            this.exactDistance = exactDistance;
         }
         private readonly ConstraintLayoutCore owner;
         public override ItemList CreateConstraints() {
            ItemList constraints = new ItemList();
            // When both lists hold one node, singleFirst is true, so the first list's node serves
            // as the reference.
            if(firstNodes.a() == 1 || secondNodes.a() == 1) {
               bool singleFirst = firstNodes.a() == 1;
               object single = singleFirst ? firstNodes.b(0) : secondNodes.b(0);
               LayoutNode singleNode = (LayoutNode) single;
               NodeInfo info = owner.GetInfo(singleNode);
               Variable reference;
               if(axis == 0) reference = info.xVariable;
               else reference = info.yVariable;
               double extent = Extent(info,singleFirst);
               ItemList others = singleFirst ? secondNodes : firstNodes;
               for(int i = 0; i < others.a();i++) {
                  LayoutNode other = (LayoutNode) others.b(i);
                  constraints.a(CreateSingleConstraint(reference, extent, other, singleFirst));
               }
            } else {
               // Fresh weight-0 variable. Each first node links to it and it links to each second
               // node, with half the distance on each side.
               Variable separator = new Variable(0, 0);
               for(int i = 0; i < firstNodes.a();i++) {
                  LayoutNode node = (LayoutNode) firstNodes.b(i);
                  constraints.a(CreateSharedConstraint(separator, node, true));
               }
               for(int i = 0; i < secondNodes.a();i++) {
                  LayoutNode node = (LayoutNode) secondNodes.b(i);
                  constraints.a(CreateSharedConstraint(separator, node, false));
               }
            }
            return constraints;
         }
         private Constraint CreateSingleConstraint(Variable reference,double extent,LayoutNode node,bool referenceFirst) {
            NodeInfo info = owner.GetInfo(node);
            // Without exactDistance, the gap is the reference's extent plus distance plus the
            // other node's extent on the facing side. Example: right extent 15, distance 5 and
            // left extent 10 give 30.
            double gap = (exactDistance) ? distance : (extent + distance + Extent(info, !referenceFirst));
            Variable variable = (axis == 0) ? info.xVariable : info.yVariable;
            Variable from = (referenceFirst) ? reference : variable;
            Variable to = referenceFirst ? variable : reference;
            Constraint constraint = Constraint.a(from, gap, to);
            constraint.a(priority);
            return constraint;
         }
         private Constraint CreateSharedConstraint(Variable separator,LayoutNode node,bool before) {
            NodeInfo info = owner.GetInfo(node);
            // Example: distance 10 gives each node 5 plus its extent toward the separator: the far
            // extent for first nodes, the near extent for second nodes.
            double gap = exactDistance ? distance / 2 : Extent(info, before) + distance / 2;
            Variable variable = (axis == 0) ? info.xVariable : info.yVariable;
            Variable from = (before) ? variable : separator;
            Variable to = (before) ? separator : variable;
            Constraint constraint = Constraint.a(from, gap, to);
            constraint.a(priority);
            return constraint;
         }
         /// <summary>
         /// farSide picks the right or bottom extent; otherwise the left or top extent is used,
         /// depending on axis.
         /// </summary>
         private double Extent(NodeInfo info,bool farSide) {
            return (farSide) ? ((axis == 0) ? info.RightExtent() : info.BottomExtent()) : ((axis == 0) ? info.LeftExtent() : info.TopExtent());
         }
         public override void AfterSolve() {
         }
         internal override sbyte Kind() {
            return 8;
         }
      }
      /// <summary>
      /// Separates two nodes that may sit in different groups. The constraint is placed on their
      /// representatives, the ancestors that are siblings, and the content-center offsets from
      /// CreateConstraints translate the distance between the representatives.
      /// </summary>
      private class NodeSeparationConstraint:ConstraintBuilder {
         internal readonly LayoutNode first;
         internal readonly LayoutNode second;
         internal LayoutNode firstRepresentative;
         internal LayoutNode secondRepresentative;
         internal readonly sbyte axis;
         internal readonly sbyte priority;
         private readonly double distance;
         internal NodeSeparationConstraint(ConstraintLayoutCore owner,LayoutNode first,sbyte axis,LayoutNode second,double distance,sbyte priority):base(owner) {
            this.owner = owner;
            this.axis = axis;
            this.first = first;
            this.second = second;
            this.distance = distance;
            this.priority = priority;
         }
         private readonly ConstraintLayoutCore owner;
         /// <summary>
         /// When a representative differs from its node, the distance grows by the gap between the
         /// node's center and the representative's content center. Example: first 20 right of its
         /// group's content center, distance 10 and second at its group's content center give 30.
         /// </summary>
         public override ItemList CreateConstraints() {
            ItemList constraints = new ItemList();
            bool horizontal = axis == 0;
            double firstOffset;
            if(firstRepresentative == first) firstOffset = 0;
            else {
            double center = ContentCenter(firstRepresentative, horizontal);
            NodeInfo info = owner.GetInfo(first);
            firstOffset = (horizontal ? info.centerX : info.centerY) - center;
            }
            double secondOffset;
            if(secondRepresentative == second) secondOffset = 0;
            else {
            double center = ContentCenter(secondRepresentative, horizontal);
            NodeInfo info = owner.GetInfo(second);
            secondOffset = center - (horizontal ? info.centerX : info.centerY);
            }
            Variable from = horizontal ? owner.GetInfo(firstRepresentative).xVariable : owner.GetInfo(firstRepresentative).yVariable;
            Variable to = horizontal ? owner.GetInfo(secondRepresentative).xVariable : owner.GetInfo(secondRepresentative).yVariable;
            Constraint constraint=Constraint.a(from, firstOffset + distance + secondOffset, to);
            constraints.a(constraint);
            return constraints;
         }
         /// <summary>
         /// Midpoint of the children's content boxes on one axis. Example: content spans 0 to 40
         /// and 60 to 100 give 50.
         /// </summary>
         private double ContentCenter(LayoutNode group,bool horizontal) {
            double minimum = Double.MaxValue;
            double maximum = Double.MinValue;
            ItemList children = group.bj2e();
            for(int k = 0;k < children.a();k++) {
               NodeInfo info = owner.GetInfo((LayoutNode) children.b(k));
               minimum = Math.Min(minimum,horizontal ? info.contentCenterX - info.contentWidth * 0.5 : info.contentCenterY - info.contentHeight * 0.5);
               maximum = Math.Max(maximum,horizontal ? info.contentCenterX + info.contentWidth * 0.5 : info.contentCenterY + info.contentHeight * 0.5);
            }
            return minimum + (maximum - minimum) * 0.5;
         }
         /// <summary>
         /// Same node or same parent: each node is its own representative. Otherwise first's
         /// ancestors are collected, and second climbs until its parent is one of them. Either node
         /// being an ancestor of the other returns false. Example: A under G1 under R and B under
         /// G2 under R give representatives G1 and G2.
         /// </summary>
         public virtual bool ResolveRepresentatives() {
            if(first == second || first.ij22() == second.ij22()) {
            firstRepresentative = first;
            secondRepresentative = second;
            return true;
            }
            ItemList ancestors = new ItemList();
            IdentitySet visited = new IdentitySet();
            if(first.ij22() != null) {
            LayoutNode ancestor = first;
            while(ancestor.ij22() != null) {
               ancestor = ancestor.ij22();
               if(ancestor == second)return false;
               visited.Add(ancestor);
               ancestors.a(ancestor);
            }
            } else firstRepresentative = first;
            // The null entry stands for the top level. When second's top-most ancestor has a null
            // parent, commonParent matches it, and first's top-most ancestor becomes
            // firstRepresentative.
            ancestors.a((object)null);
            LayoutNode current = second;
            while(current.ij22() != null) {
            LayoutNode parentNode = current.ij22();
            if(parentNode == first)return false;
            if(visited.Contains(parentNode))break;
            current = parentNode;
            }
            secondRepresentative = current;
            LayoutNode commonParent = secondRepresentative.ij22();
            for(int n = 0; n < ancestors.a();n++) {
            if(ancestors.b(n) != (object)commonParent)continue;
            if(n > 0) firstRepresentative = (LayoutNode)ancestors.b(n - 1);
            else firstRepresentative = first;
            }
            return true;
         }
         public override void AfterSolve() {
         }
         internal override sbyte Kind() {
            return 7;
         }
      }
      /// <summary>
      /// Axis 0 constrains y variables and axis 1 constrains x variables. A NaN range means the
      /// coordinates must be equal; a number means they must stay within a band around the first
      /// node.
      /// </summary>
      private class AlignmentConstraint:ConstraintBuilder {
         internal AlignmentConstraint(ConstraintLayoutCore owner,ItemList nodes,sbyte axis,double range):this(owner,nodes,axis) {
            this.range = range;
         }
         internal AlignmentConstraint(ConstraintLayoutCore owner,ItemList nodes,sbyte axis):base(owner) {
            this.owner = owner;
            this.axis = axis;
            this.nodes = nodes;
            range = Double.NaN;
         }
         internal ItemList nodes;
         internal sbyte axis;
         internal double range;
         private readonly ConstraintLayoutCore owner;
         public override ItemList CreateConstraints() {
            if(Double.IsNaN(range))return CreateSameCoordinate();
            return CreateWithinRange();
         }
         /// <summary>
         /// Each further node is tied to the first by a hard zero-distance constraint.
         /// </summary>
         private ItemList CreateSameCoordinate() {
            ItemList constraints = new ItemList();
            if(nodes.d()) return constraints;
            LayoutNode first = (LayoutNode) nodes.b(0);
            for(int j = 1;j < nodes.a() ;j++) {
            LayoutNode node=(LayoutNode)nodes.b(j);
            constraints.a(CreateEqual(first,node));}
            return constraints;
         }
         /// <summary>
         /// Fresh lower and upper variables sit range/2 on either side of the first node's
         /// coordinate through hard constraints, and every other node must lie between them with
         /// value 2. Example: range 40 allows 20 either way.
         /// </summary>
         private ItemList CreateWithinRange() {
            ItemList constraints = new ItemList();
            if(nodes.d() == true) return constraints;
            Variable lower = new Variable(0, 0);
            Variable upper = new Variable(0, 0);
            Variable reference;
            LayoutNode first = (LayoutNode) nodes.b(0);
            if(axis == 0) {
            reference = owner.GetInfo(first).yVariable;
            }else {
            reference = owner.GetInfo(first).xVariable;
            }
            constraints.a(Constraint.a(lower, range / 2, reference,true));
            constraints.a(Constraint.a(reference, range / 2, upper,true));
            for(int m = 1; m < nodes.a();m++) {
            LayoutNode node = (LayoutNode) nodes.b(m);
            constraints.a(CreateBound(node, true, lower, upper));
            constraints.a(CreateBound(node, false, lower, upper));
            }
            return constraints;
         }
         private Constraint CreateEqual(LayoutNode first,LayoutNode second) {
            Variable from;
            Variable to;
            if(axis == 0) {
            from = owner.GetInfo(first).yVariable;
            to = owner.GetInfo(second).yVariable;
            } else {
            from = owner.GetInfo(first).xVariable;
            to = owner.GetInfo(second).xVariable;
            }
            Constraint constraint = Constraint.a(from, 0, to,true);
            return constraint;
         }
         private Constraint CreateBound(LayoutNode node,bool lowerBound,Variable lower,Variable upper) {
            Variable variable;
            if(axis == 0) {
            variable = owner.GetInfo(node).yVariable;
            } else {
            variable = owner.GetInfo(node).xVariable;
            }
            if(lowerBound) {
               Constraint constraint = Constraint.a(lower, 0, variable);
               constraint.a((sbyte)2);
               return constraint;
            }
            Constraint upperConstraint = Constraint.a(variable, 0, upper);
            upperConstraint.a((sbyte)2);
            return upperConstraint;
         }
         public override void AfterSolve() {
         }
         internal override sbyte Kind() {
            return 6;
         }
      }
      /// <summary>
      /// Confines nodes to a box on one axis: axis 0 uses y and the top and bottom extents, and
      /// axis 1 uses x and the left and right extents. A fixed range pins its limits with weight
      /// 1000000 at position and position + size; a free one uses weight 0.
      /// </summary>
      private class RangeConstraint:ConstraintBuilder {
         internal RangeConstraint(ConstraintLayoutCore owner,ItemList nodes,sbyte axis,double size,bool isFixed,double position,sbyte priority):base(owner) {
            this.owner = owner;
            this.nodes = nodes;
            this.axis = axis;
            this.size = size;
            this.isFixed = isFixed;
            this.position = position;
            this.priority = priority;
         }
         internal RangeConstraint(ConstraintLayoutCore owner,ItemList nodes,sbyte axis,double size,sbyte priority):this(owner,nodes,axis,size,false,0,priority){}
         internal RangeConstraint(ConstraintLayoutCore owner,ItemList nodes,sbyte axis,double position,double size,sbyte priority):this(owner,nodes,axis,size,true,position,priority){}
         internal readonly ItemList nodes;
         internal readonly sbyte axis;
         internal readonly double size;
         internal readonly bool isFixed;
         internal readonly double position;
         private readonly ConstraintLayoutCore owner;
         /// <summary>
         /// The initializer is overwritten by every constructor through the priority argument.
         /// </summary>
         private sbyte priority = 3;
         public override ItemList CreateConstraints() {
            ItemList constraints = new ItemList();
            double weight;
            if(isFixed)weight = 1000000;
            else weight = 0;
            Variable lower = new Variable(weight, position);
            if(isFixed)weight = 1000000;
            else weight = 0;
            Variable upper = new Variable(weight, position + size);
            // A hard constraint relates the two limits by size. Each node is then kept within them
            // by its near extent from lower and its far extent to upper.
            constraints.a(Constraint.a(lower, size, upper,true));
            for(int k = 0; k < nodes.a();k++) {
            LayoutNode node = (LayoutNode) nodes.b(k);
            NodeInfo info = owner.GetInfo(node);
            Variable variable;
            if(axis == 0)variable = info.yVariable;
            else variable = info.xVariable;
            double before;
            if(axis == 0)before = info.TopExtent();
            else before = info.LeftExtent();
            Constraint start = Constraint.a(lower, before, variable);
            start.a(priority);
            constraints.a(start);
            double after;
            if(axis == 0)after = info.BottomExtent();
            else after = info.RightExtent();
            Constraint end = Constraint.a(variable, after, upper);
            end.a(priority);
            constraints.a(end);
            }
            return constraints;
         }
         public override void AfterSolve() {
         }
         internal override sbyte Kind() {
            return 5;
         }
      }
      /// <summary>
      /// The constructor's same-parent result is not what decides registration; Register repeats
      /// the check when the builder is added.
      /// </summary>
      private class SequenceConstraint:ConstraintBuilder {
         internal SequenceConstraint(ConstraintLayoutCore owner,ItemList nodes,sbyte axis):base(owner) {
            this.owner = owner;
            AdoptParent((LayoutNode) nodes.b(0));
            HaveSameParent(nodes);
            this.nodes = nodes;
            this.axis = axis;
         }
         internal ItemList nodes;
         internal sbyte axis;
         private readonly ConstraintLayoutCore owner;
         public override ItemList CreateConstraints() {
            ItemList constraints = new ItemList();
            for(int h = 0; h < nodes.a() - 1;h++) {
            LayoutNode current = (LayoutNode) nodes.b(h);
            LayoutNode next = (LayoutNode) nodes.b(h + 1);
            constraints.a(CreateOrder(current, next));
            }
            return constraints;
         }
         /// <summary>
         /// Consecutive nodes are linked with the first node's far extent plus the next node's near
         /// extent. Example: right extent 15 and left extent 10 give 25.
         /// </summary>
         private Constraint CreateOrder(LayoutNode first,LayoutNode second) {
            NodeInfo firstInfo = owner.GetInfo(first);
            Variable from;
            if(axis == 0) from = firstInfo.xVariable;
            else from = firstInfo.yVariable;
            NodeInfo secondInfo = owner.GetInfo(second);
            Variable to;
            if(axis == 0) to = secondInfo.xVariable;
            else to = secondInfo.yVariable;
            double firstExtent, secondExtent;
            if(axis == 0) firstExtent = firstInfo.RightExtent();
            else firstExtent = firstInfo.BottomExtent();
            if(axis == 0) secondExtent = secondInfo.LeftExtent();
            else secondExtent = secondInfo.TopExtent();
            double distance = firstExtent + secondExtent;
            return Constraint.a(from, distance, to);
         }
         public override void AfterSolve() {
         }
         internal override sbyte Kind() {
            return 4;
         }
      }
      /// <summary>
      /// Anchors each fixed node to shared anchor variables of weight 1000000 that start at 0.
      /// LayoutGroup subtracts the solved anchor values afterwards, which keeps fixed nodes at
      /// their captured offsets.
      /// </summary>
      private class FixedPositionConstraint:ConstraintBuilder {
         internal FixedPositionConstraint(ConstraintLayoutCore owner,ItemList nodes):base(owner) {
            this.owner = owner;
            this.nodes = nodes;
            xAnchor = new Variable(1000000, 0);
            yAnchor = new Variable(1000000, 0);
         }
         internal ItemList nodes;
         internal Variable xAnchor;
         internal Variable yAnchor;
         private readonly ConstraintLayoutCore owner;
         public override ItemList CreateConstraints() {
            ItemList constraints = new ItemList();
            for(int h = 0; h < nodes.a();h++) {
            LayoutNode node = (LayoutNode) nodes.b(h);
            NodeInfo info = owner.GetInfo(node);
            Constraint horizontal;
            // A negative center swaps the order and negates the value, so the distance stays
            // non-negative. Example: centerX -40 becomes xVariable to xAnchor with 40.
            if(info.centerX < 0) horizontal = Constraint.a(info.xVariable, -info.centerX, xAnchor, true);
            else horizontal = Constraint.a(xAnchor, info.centerX, info.xVariable, true);
            Constraint vertical;
            if(info.centerY < 0) vertical = Constraint.a(info.yVariable, -info.centerY, yAnchor, true);
            else vertical = Constraint.a(yAnchor, info.centerY, info.yVariable, true);
            horizontal.a((sbyte)1);
            vertical.a((sbyte)1);
            constraints.a(horizontal);
            constraints.a(vertical);
            }
            return constraints;
         }
         public override void AfterSolve() {
         }
         internal override sbyte Kind() {
            return 3;
         }
      }
      /// <summary>
      /// Lays root nodes into grid cells. With delimiters, the boundaries are the y and x variables
      /// of the delimiter nodes. In automatic mode it creates its own boundary variables and
      /// centers the grid on them, and ApplyGridLayout later reads the boundaries through
      /// rowVariables and columnVariables.
      /// </summary>
      private class GridConstraint:ConstraintBuilder {
         internal ItemList nodes;
         internal readonly GridInfo grid;
         internal readonly CellMapping cellMapping;
         internal ItemList rowDelimiters;
         internal ItemList columnDelimiters;
         internal Variable[] rowVariables;
         internal Variable[] columnVariables;
         internal Variable rowCenter;
         internal Variable columnCenter;
         internal int nodeCount;
         internal GridConstraint(ConstraintLayoutCore owner,ItemList rowDelimiters,ItemList columnDelimiters,GridInfo grid,CellMapping cellMapping):base(owner) {
            this.owner = owner;
            this.rowDelimiters = rowDelimiters;
            this.columnDelimiters = columnDelimiters;
            this.grid = grid;
            this.cellMapping = cellMapping;
         }
         internal GridConstraint(ConstraintLayoutCore owner,GridInfo grid,CellMapping cellMapping):base(owner) {
            this.owner = owner;
            this.grid = grid;
            this.cellMapping = cellMapping;
            automatic = true;
         }
         private readonly ConstraintLayoutCore owner;
         internal ItemList constraints;
         internal bool automatic;
         /// <summary>
         /// The delimiter mode returns early and adds no centering constraints. The automatic mode
         /// records nodeCount and then centers the rows and columns on half of their summed sizes.
         /// </summary>
         public override ItemList CreateConstraints() {
         constraints = new ItemList();
            if(!automatic) {
               rowVariables = new Variable[rowDelimiters.a()];
               for(int m = 0; m < rowDelimiters.a();m++) {
                  NodeInfo info = owner.GetInfo((LayoutNode) rowDelimiters.b(m));
                  rowVariables[m] = info.yVariable;
               }
               columnVariables = new Variable[columnDelimiters.a()];
               for(int m = 0; m < columnDelimiters.a();m++) {
                  NodeInfo info = owner.GetInfo((LayoutNode) columnDelimiters.b(m));
                  columnVariables[m] = info.xVariable;
               }
               AddRowConstraints(grid);
               AddColumnConstraints(grid);
               AddCellConstraints(nodes,cellMapping);
               return constraints;
            }
            int rowCount = grid.eYFs().Count;
            int columnCount = grid.DYFa().Count;
            nodeCount = nodes.a();
            constraints = new ItemList();
            rowVariables = new Variable[rowCount + 1];
            columnVariables = new Variable[columnCount + 1];
            rowCenter = new Variable(0,0);
            columnCenter = new Variable(0,0);
            double height=AddRowConstraints(grid);
            double width=AddColumnConstraints(grid);
            AddCellConstraints(nodes,cellMapping);
            double halfHeight = height / 2;
            CenterRows(halfHeight);
            double halfWidth = width / 2;
            CenterColumns(halfWidth);
            return constraints;
         }
         /// <summary>
         /// Each row links boundary jjg4() to jjg4() + 1 with value 2, using the larger of the
         /// row's JYTH() and its two insets. jjg4() must stay below the row count, or the automatic
         /// arrays are indexed out of range.
         /// </summary>
         private double AddRowConstraints(GridInfo gridInfo) {
            CursorList rows = gridInfo.eYFs();
            if(automatic) {
            rowVariables[0] = new Variable(1, 0);
            }
            double total = 0;
            for(ListCursor cursor = rows.Cursor();cursor.vj5N();cursor.fj57()) {
            GridRow row = (GridRow) cursor.sj55;
            int index = row.jjg4();
            double bottomInset = row.jYTR();
            double topInset = row.HYTq();
            double size = Math.Max(row.JYTH(), bottomInset + topInset);
            total += size;
            if(automatic) {
            rowVariables[index + 1] = new Variable(0, 0);
            }
            Constraint constraint = Constraint.a(rowVariables[index], size, rowVariables[index + 1]);
            constraint.a((sbyte)2);
            constraints.a(constraint);
            }
            return total;
         }
         /// <summary>
         /// Mirrors AddRowConstraints for columns. The size is the larger of IYFu() and the sum of
         /// the two insets, and the returned total is the summed sizes.
         /// </summary>
         private double AddColumnConstraints(GridInfo gridInfo) {
            CursorList columns = gridInfo.DYFa();
            if(automatic) {
            columnVariables[0] = new Variable(1, 0);
            }
            double total = 0;
            for(ListCursor cursor = columns.Cursor();cursor.vj5N();cursor.fj57()) {
            GridColumn column = (GridColumn) cursor.sj55;
            int index = column.jjg4();
            double leftInset = column.sYF1();
            double rightInset = column.IYF9();
            double size = Math.Max(column.IYFu(), leftInset + rightInset);
            total += size;
            if(automatic) {
            columnVariables[index + 1] = new Variable(0, 0);
            }
            Constraint constraint = Constraint.a(columnVariables[index], size, columnVariables[index + 1]);
            constraint.a((sbyte)2);
            constraints.a(constraint);
            }
            return total;
         }
         /// <summary>
         /// Scans the cell's MYFw entries for the lowest and highest column jjg4(). Example:
         /// columns 2, 4 and 3 give first 2 and last 4. With no entries both results stay null.
         /// </summary>
         private GridColumn[] GetColumnSpan(CellInfo cell) {
            int minimum = Int32.MaxValue;
            int maximum = Int32.MinValue;
            GridColumn first = null;
            GridColumn last = null;
            ItemCursor cursor = Sequences.b((System.Collections.IEnumerable)cell.MYFw);
            while(cursor.HasNext()) {
            GridColumn column = ((CellInfo.Cell) cursor.Next()).EhHR;
            int index = column.jjg4();
            if(minimum > index) {
               minimum = index;
               first = column;
            }
            if(maximum < index) {
               maximum = index;
               last = column;
            }
            }
            return new GridColumn[]{first,last};
         }
         private GridRow[] GetRowSpan(CellInfo cell) {
            int minimum = Int32.MaxValue;
            int maximum = Int32.MinValue;
            GridRow first = null;
            GridRow last = null;
            ItemCursor cursor = Sequences.b((System.Collections.IEnumerable)cell.MYFw);
            while(cursor.HasNext()) {
            GridRow row = ((CellInfo.Cell) cursor.Next()).Row;
            int index = row.jjg4();
            if(minimum > index) {
               minimum = index;
               first = row;
            }
            if(maximum < index) {
               maximum = index;
               last = row;
            }
            }
            return new GridRow[]{first,last};
         }
         /// <summary>
         /// Only nodes whose ij22() is null and that have a cell are placed. Each one stays inside
         /// its span's outer boundaries, offset by the spanning rows' and columns' insets plus the
         /// node's extents.
         /// </summary>
         private void AddCellConstraints(ItemList cellNodes,CellMapping mapping) {
            for(int g = 0; g < cellNodes.a();g++) {
            LayoutNode node = (LayoutNode) cellNodes.b(g);
            if(node.ij22() != null)continue;
            NodeInfo info = (NodeInfo) owner.infoByNode.b(node);
            CellInfo cell = (CellInfo) mapping.Get(node);
            if(cell == null)continue;
            GridRow[] rows = GetRowSpan(cell);
            GridRow firstRow = rows[0];
            GridRow lastRow = rows[1];
            Variable top = rowVariables[firstRow.jjg4()];
            Variable bottom = rowVariables[lastRow.jjg4() + 1];
            constraints.a(Constraint.a(top, firstRow.HYTq() + info.TopExtent(), info.yVariable));
            constraints.a(Constraint.a(info.yVariable, lastRow.jYTR() + info.BottomExtent(), bottom));
            GridColumn[] columns = GetColumnSpan(cell);
            GridColumn firstColumn = columns[0];
            GridColumn lastColumn = columns[1];
            Variable left = columnVariables[firstColumn.jjg4()];
            Variable right = columnVariables[lastColumn.jjg4() + 1];
            constraints.a(Constraint.a(left, firstColumn.sYF1() + info.LeftExtent(), info.xVariable));
            constraints.a(Constraint.a(info.xVariable, lastColumn.IYF9() + info.RightExtent(), right));
            }
         }
         /// <summary>
         /// Sets both outer boundaries and rowCenter to half of the total height, calls c(1) on the
         /// last boundary, and adds two constraints with value 2 linking each outer boundary to
         /// rowCenter by that half.
         /// </summary>
         private void CenterRows(double half) {
            rowCenter.b(half);
            rowVariables[0].b(half);
            rowVariables[rowVariables.Length - 1].b(half);
            rowVariables[rowVariables.Length - 1].c(1);
            Constraint upper = Constraint.a(rowVariables[0], half, rowCenter);
            upper.a((sbyte)2);
            Constraint lower = Constraint.a(rowCenter, half,rowVariables[rowVariables.Length - 1]);
            lower.a((sbyte)2);
            constraints.a(upper);
            constraints.a(lower);
         }
         private void CenterColumns(double half) {
            columnCenter.b(half);
            columnVariables[0].b(half);
            columnVariables[columnVariables.Length - 1].b(half);
            columnVariables[columnVariables.Length - 1].c(1);
            Constraint left = Constraint.a(columnVariables[0], half, columnCenter);
            left.a((sbyte)2);
            Constraint right = Constraint.a(columnCenter, half, columnVariables[columnVariables.Length - 1]);
            right.a((sbyte)2);
            constraints.a(left);
            constraints.a(right);
         }
         public virtual ItemList GetConstraints() {
            return constraints;
         }
         /// <summary>
         /// Automatic mode only. Both outer boundaries and the center variable move to the midpoint
         /// of the outer boundaries' current values. Example: 0 and 120 give 60.
         /// </summary>
         public override void AfterSolve() {
            if(!automatic)return;
            double rowMiddle = (rowVariables[0].d() + rowVariables[rowVariables.Length - 1].d()) / 2;
            rowCenter.b(rowMiddle);
            rowVariables[0].b(rowMiddle);
            rowVariables[rowVariables.Length - 1].b(rowMiddle);
            double columnMiddle = (columnVariables[0].d() + columnVariables[columnVariables.Length - 1].d()) / 2;
            columnCenter.b(columnMiddle);
            columnVariables[0].b(columnMiddle);
            columnVariables[columnVariables.Length - 1].b(columnMiddle);
         }
         internal override sbyte Kind() {
            return 2;
         }
      }
      /// <summary>
      /// Keeps other within a window around node. Fresh lower and upper variables are tied to
      /// node's variable by hard constraints, with distances made of facing extents plus gap, and
      /// other must lie between them.
      /// </summary>
      private class ProximityConstraint:ConstraintBuilder {
         private readonly LayoutNode firstNode;
         private readonly LayoutNode secondNode;
         private readonly sbyte axis;
         private readonly double distance;
         public ProximityConstraint(ConstraintLayoutCore owner,LayoutNode firstNode,LayoutNode secondNode,sbyte axis,double distance):base(owner) {
            this.owner = owner;
            this.firstNode = firstNode;
            this.secondNode = secondNode;
            this.axis = axis;
            this.distance = distance;
         }
         private readonly ConstraintLayoutCore owner;
         public override ItemList CreateConstraints() {
            return Build(firstNode, secondNode, axis, distance);
         }
         public override void AfterSolve() {
         }
         internal override sbyte Kind() {
            return 1;
         }
         private ItemList Build(LayoutNode node,LayoutNode other,sbyte direction,double gap) {
            ItemList constraints = new ItemList(4);
            Variable lower = new Variable(0,0);
            Variable upper = new Variable(0,0);
            NodeInfo nodeInfo = owner.GetInfo(node);
            Variable nodeVariable = direction == 0 ? nodeInfo.xVariable : nodeInfo.yVariable;
            NodeInfo otherInfo = owner.GetInfo(other);
            Variable otherVariable = direction == 0 ? otherInfo.xVariable : otherInfo.yVariable;
            // Example on axis 0: node left extent 10, other right extent 5 and gap 4 give 19 for
            // before.
            double before = (direction == 0 ? nodeInfo.LeftExtent() + otherInfo.RightExtent() : nodeInfo.TopExtent() + otherInfo.BottomExtent()) + gap;
            constraints.a(Constraint.a(lower, before, nodeVariable, true));
            double after = (direction == 0 ? nodeInfo.RightExtent() + otherInfo.LeftExtent() : nodeInfo.BottomExtent() + otherInfo.TopExtent()) + gap;
            constraints.a(Constraint.a(nodeVariable, after, upper, true));
            constraints.a(Constraint.a(lower, 0, otherVariable));
            constraints.a(Constraint.a(otherVariable, 0, upper));
            return constraints;
         }
      }
      /// <summary>
      /// Defers creation of an overlap constraint until TryAddSeparation accepts it. AddSeparation
      /// always passes kind 1, so Create takes the kind branch.
      /// </summary>
      private class PendingConstraint {
         internal PendingConstraint(Variable from,double distance,Variable to,sbyte kind) {
            this.from = from;
            this.distance = distance;
            this.to = to;
            this.kind = kind;
         }
         internal Variable from;
         internal Variable to;
         internal double distance;
         internal bool hard;
         internal sbyte kind = -1;
         public virtual Constraint Create() {
            Constraint constraint = null;
            if(kind == -1)constraint = Constraint.a(from, distance, to, hard);
            else {
            constraint = Constraint.a(from, distance, to, kind);
            }
            // Every created constraint gets value 4.
            constraint.a((sbyte)4);
            return constraint;
         }
      }
      /// <summary>
      /// Collects overlapping node pairs as two-element LayoutNode arrays and marks the conflict
      /// flags on the NodeInfo of each side.
      /// </summary>
      private class OverlapCollector:OverlapHandler {
         internal ItemList pairs;
         internal OverlapCollector(IOverlapFilter filter) {
            pairs = new ItemList();
            this.filter = filter;
         }
         internal readonly IOverlapFilter filter;
         /// <summary>
         /// Both items are cast to NodeOverlapItem, which also covers GroupOverlapItem. A pair is
         /// skipped when neither item reports OjLb(), when the smaller overlap is not above 0.001,
         /// or when the filter rejects it.
         /// </summary>
         public virtual void Ej2q(object first,object second) {
            NodeOverlapItem firstItem = (NodeOverlapItem)first, secondItem = (NodeOverlapItem)second;
            if(!firstItem.OjLb() && !secondItem.OjLb())return;
            LayoutRect firstBounds = firstItem.sjev(), secondBounds = secondItem.sjev();
            double firstLeft = firstBounds.BAxN, firstRight = firstLeft + firstBounds.EhmX, secondLeft = secondBounds.BAxN;
            double secondRight = secondLeft + secondBounds.EhmX;
            double horizontalOverlap = Math.Min(firstRight - secondLeft,secondRight - firstLeft);
            double firstTop = firstBounds.cAx7, firstBottom = firstTop + firstBounds.rhmJ;
            double secondTop = secondBounds.cAx7, secondBottom = secondTop + secondBounds.rhmJ;
            double verticalOverlap = Math.Min(firstBottom - secondTop, secondBottom - firstTop);
            if(!(Math.Min(horizontalOverlap, verticalOverlap) > .001))return;
            LayoutNode firstNode = firstItem.info.node;
            LayoutNode secondNode = secondItem.info.node;
            if(filter!=null && !filter.Accept(firstNode, secondNode))return;
            pairs.a(new LayoutNode[]{firstNode, secondNode});
            // Example: first spans 0 to 10 and second spans 5 to 20. First gets start and end
            // flags, second gets only a start flag, and the horizontal overlap is min(5, 20) = 5.
            if(firstRight > secondLeft + .001)firstItem.info.horizontalStartConflict = true;
            if(secondRight > firstRight + .001)firstItem.info.horizontalEndConflict = true;
            if(secondLeft > firstLeft + .001)secondItem.info.horizontalStartConflict = true;
            if(firstRight > secondRight + .001)secondItem.info.horizontalEndConflict = true;
            if(firstBottom > secondTop + .001)firstItem.info.verticalStartConflict = true;
            if(secondBottom > firstBottom + .001)firstItem.info.verticalEndConflict = true;
            if(secondTop > firstTop + .001)secondItem.info.verticalStartConflict = true;
            if(firstBottom > secondBottom + .001)secondItem.info.verticalEndConflict = true;
         }
         public virtual ItemList GetPairs() {
            return pairs;
         }
      }
      /// <summary>
      /// Overlap box of one node, computed once in the constructor from the variables' values at
      /// that moment.
      /// </summary>
      private class NodeOverlapItem:OverlapItemBase {
         internal readonly NodeInfo info;
         internal readonly LayoutRect bounds;
         internal NodeOverlapItem(NodeInfo info,double horizontalMargin,double verticalMargin,double factor) {
            this.info = info;
            // info is assigned before ComputeBounds runs, so the override in GroupOverlapItem can
            // use it during base construction.
            bounds = ComputeBounds(horizontalMargin,verticalMargin,factor);
         }
         public virtual LayoutRect sjev() {
            return bounds;
         }
         /// <summary>
         /// The box is centered on the variables' values, widened by the margins and scaled by
         /// factor. Example: x 100, extents 20, margin 5 and factor 1 give a left edge of 75 and a
         /// width of 50.
         /// </summary>
         protected virtual LayoutRect ComputeBounds(double horizontalMargin,double verticalMargin,double factor) {
            NodeInfo nodeInfo = info;
            double width = ((nodeInfo.LeftExtent() + nodeInfo.RightExtent()) * factor);
            double height = ((nodeInfo.TopExtent() + nodeInfo.BottomExtent()) * factor);
            return new LayoutRect(nodeInfo.xVariable.d() - (nodeInfo.LeftExtent() + horizontalMargin) * factor,nodeInfo.yVariable.d() - (nodeInfo.TopExtent() + verticalMargin) * factor,width + horizontalMargin * 2 * factor,height + verticalMargin * 2 * factor);
         }
         /// <summary>
         /// Only nodes with isStatic false count as movable here.
         /// </summary>
         public virtual bool OjLb() {
            return info.isStatic == false;
         }
      }
      /// <summary>
      /// Box of a group taken from its children's rectangles plus their margins. The margins and
      /// factor are not applied. FindOverlappingGroups creates these only for infos with a positive
      /// info.children.a(), because the first child is read unconditionally.
      /// </summary>
      private sealed class GroupOverlapItem:NodeOverlapItem {
         internal GroupOverlapItem(NodeInfo info,double horizontalMargin,double verticalMargin,double factor):base(info,horizontalMargin,verticalMargin,factor){}
         protected override LayoutRect ComputeBounds(double horizontalMargin,double verticalMargin,double factor) {
            ItemList children = info.node.bj2e();
            LayoutNode child = (LayoutNode) children.b(0);
            LayoutRect rect = child.Hj2B();
            double left = rect.BAxN - child.Uj2i();
            double right = rect.BAxN + rect.EhmX + child.Dj2b();
            double top = rect.cAx7 - child.Xj2N();
            double bottom = rect.cAx7 + rect.rhmJ + child.aj2M();
            for(int r = 1;r < children.a();r++) {
               child = (LayoutNode) children.b(r);
               rect = child.Hj2B();
               left = Math.Min(left,rect.BAxN - child.Uj2i());
               top = Math.Min(top,rect.cAx7 - child.Xj2N());
               right = Math.Max(right,rect.BAxN + rect.EhmX + child.Dj2b());
               bottom = Math.Max(bottom,rect.cAx7 + rect.rhmJ + child.aj2M());
            }
            return new LayoutRect(left,top,right - left,bottom - top);
         }
         /// <summary>
         /// A group counts as movable when MarkGroupsWithMovableNodes set containsMovable on it.
         /// </summary>
         public override bool OjLb() {
            return info.containsMovable;
         }
      }
      /// <summary>
      /// Synthetic root. It has no parent, zero insets and zero margins, iy(), ja() and jb() return
      /// false, and ej2E ignores bounds. Its children list grows only through AddChild.
      /// </summary>
      private class RootNode:LayoutNode {
         private readonly ItemList children;
         public virtual void AddChild(LayoutNode child) {
            children.a((object)child);
         }
         public virtual LayoutRect Hj2B() {
            return new LayoutRect(0,0,8.988465674311579E+307,8.988465674311579E+307);
         }
         public virtual LayoutInsets p2() {
            return new LayoutInsets(0,0,0,0);
         }
         public virtual bool iy() {
            return false;
         }
         public virtual bool ja() {
            return false;
         }
         public virtual bool jb() {
            return false;
         }
         public virtual object iz() {
            return null;
         }
         public virtual void ej2E(LayoutRect bounds) {
         }
         public virtual double jj2v() {
            return 0;
         }
         public virtual LayoutNode ij22() {
            return null;
         }
         public virtual ItemList bj2e() {
            return children;
         }
         public virtual int p3() {
            return -1;
         }
         public virtual double Dj2b() {
            return 0;
         }
         public virtual double Uj2i() {
            return 0;
         }
         public virtual double aj2M() {
            return 0;
         }
         public virtual double Xj2N() {
            return 0;
         }
         public virtual bool ar() {
            return false;
         }
         /// <summary>
         /// Returning true keeps root out of the ap() checks, such as the bounds scans and the
         /// fixed-child collection.
         /// </summary>
         public virtual bool ap() {
            return true;
         }
         public RootNode() {
            children = new ItemList();
         }
      }
      /// <summary>
      /// Each method receives the builder's Kind() and the nodes from the matching Register
      /// overload; returning false keeps the builder from being attached.
      /// </summary>
      internal interface IConstraintFilter {
         bool AcceptNodePair(sbyte kind,LayoutNode first, LayoutNode second);
         bool AcceptListPair(sbyte kind, ItemList first, ItemList second);
         bool AcceptNodes(sbyte kind, LayoutNode[] nodes);
         bool AcceptList(sbyte kind, ItemList nodes);
         bool AcceptNodeAndList(sbyte kind, LayoutNode node, ItemList nodes);
      }
      /// <summary>
      /// GroupArranged receives a group's children after their current centers were written to the
      /// nodes. Centers present on the nodes afterwards are read back.
      /// </summary>
      internal interface IGroupListener {
         void GroupArranged(ItemList children);
      }
      /// <summary>
      /// Returning false removes the pair from overlap handling in both node and group passes.
      /// </summary>
      internal interface IOverlapFilter {
         bool Accept(LayoutNode first,LayoutNode second);
      }
      /// <summary>
      /// Called at the end of UpdateGroupSize with the computed width and height and the children's
      /// bounding box, which is null when no child counted; the returned size replaces both values.
      /// </summary>
      internal interface IGroupSizeProvider {
         LayoutSize GetGroupSize(LayoutNode group, double width, double height, LayoutRect childBounds);
      }
   }
}
