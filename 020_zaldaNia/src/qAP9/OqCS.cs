/*
 * Lays out a grouped graph one level at a time. Each group node, and finally the root, is laid out
 * by the core while only that group's children are visible. During each run, edges crossing the
 * group boundary are re-pointed at the group node, and the group providers are replaced so the
 * current group is the only group the core sees. Visibility, edges and the original providers are
 * restored afterwards. Bjna then links each group node's BqXD into the chains the core left for
 * its children. Graphs without a marked group node, and Gjns, go straight to the core.
 */
using zaldaNia.Algorithms;
using qAP9;

namespace qAP9
{
  /// <summary>
  /// Calculates the layout of a grouped graph one group at a time. While the core algorithm
  /// runs, only the contents of the current group are visible.
  /// </summary>
  internal class OqCS : UqJ3
  {
    private readonly UqJ3 core;
    /// <summary>
    /// Built per Bjna call and disposed with TjeK on both the success path and the failure path.
    /// </summary>
    private klQi groupings;

    private zaldaNia.Algorithms.Graph graph;
    private chOO hider;

    /// <summary>
    /// Hold the graph's original providers between BackupGroupProviders and RestoreGroupProviders;
    /// savedNodeIds is also read through NodeIdProvider while a group is being laid out.
    /// </summary>
    private IDataProvider savedNodeIds;
    private IDataProvider savedParentIds;
    private IDataProvider savedGroupMarks;

    /// <summary>
    /// Map each redirected edge to its original source or target; RedirectEdges fills them and
    /// RestoreEdges reads them back.
    /// </summary>
    private Bqwq originalSources;
    private Bqwq originalTargets;

    /// <summary>
    /// Creates a new instance
    /// </summary>
    public OqCS(UqJ3 core)
    {
      this.core = core;
    }

    public virtual bool Gjns(RqtS settings)
    {
      return core.Gjns(settings);
    }

    public virtual bool Bjna(zaldaNia.Algorithms.Graph graph, NqCc nodeData, RqtS settings)
    {
      if (!HasGroups(graph))
      {
        return core.Bjna(graph, nodeData, settings);
      }

      this.groupings = new klQi(graph);
      if (!LayoutGroups(graph, nodeData, settings))
      {
        this.groupings.TjeK();
        return false;
      }

      for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57())
      {
        rAp6 node = nodes.qjnJ;
        // Only groups with at least one child are linked; a leaf group or a non-group node is
        // skipped.
        Cqsf children = groupings.vYUD(node) ? groupings.aYUs(node) : null;
        if (children == null || children.kqOp())
        {
          continue;
        }

        BqXD nodeItem = (BqXD) nodeData.Get(node);
        rAp6 firstChild = children.CqsZ();
        BqXD last = FindLast((BqXD) nodeData.Get(firstChild));
        // If the end of the first child's chain has no qqXI flag, the group's item is simply
        // appended after it; uqrP sets this flag on items it wraps.
        if (!last.qqXI)
        {
          last.bjnM(nodeItem);
          continue;
        }

        // Otherwise each child's chain is walked to the element just before the shared end, and
        // visited passes every such element to bjnM once. For example, two children whose chains
        // meet at X before last give a single X.bjnM(nodeItem).
        oqwb visited = new oqwb();
        for (gqJh childCursor = children.iqsw(); childCursor.vj5N(); childCursor.fj57())
        {
          rAp6 child = childCursor.qjnJ;
          BqXD current = (BqXD) nodeData.Get(child);
          BqXD next = current.gjnb;
          while (next != null && !ReferenceEquals(next, last) && visited.Add(current))
          {
            current = next;
            next = next.gjnb;
          }

          if (visited.Add(current))
          {
            current.bjnM(nodeItem);
          }
        }
      }

      this.groupings.TjeK();
      return true;
    }

    public override string /*!*/ ToString()
    {
      return "RecursiveGroupAggregationAlgorithm{core=" + core + "}";
    }

    private bool LayoutGroups(zaldaNia.Algorithms.Graph graph, NqCc nodeData, RqtS settings)
    {
      this.graph = graph;

      hider = new chOO(graph);
      originalSources = new Bqwq();
      originalTargets = new Bqwq();

      // Combined with &= so a failing group does not stop later groups; the result is false if any
      // run failed.
      bool flag = true;

      NqCc nodeMap = graph.IjbT();
      object item = new object();
      // Maps every node to its enclosing group node, and top-level nodes to the fresh object; the
      // map is freed with Djb6 at the end.
      AssignParents(groupings.kYUL, item, nodeMap);

      // The graph's group providers are removed for the whole pass, so the core sees only the ones
      // RegisterGroupProviders installs for each group.
      BackupGroupProviders();

      XqXT edgeMap = graph.Cjb0();

      Cqsf node = groupings.wYUa(groupings.kYUL);
      khli progress = khli.shl7(graph);
      HhGx cell = node.TqOI;
      while (cell != null)
      {
        rAp6 group = (rAp6) cell.AhGX;
        if (!IsGroup(group))
        {
          cell = cell.dhG5();
          continue;
        }

        progress.nYq9();
        // GetCore returns the same core for every group, including the root call with null.
        UqJ3 groupCore = GetCore(group);
        ShowContents(group);

        if (groupCore == null)
        {
          cell = cell.dhG5();
          continue;
        }

        // Order matters: edges are redirected and providers installed only after the group's
        // contents are visible, and both are undone before the next group changes visibility.
        RedirectEdges();
        RegisterGroupProviders(group, groupings);
        flag &= groupCore.Bjna(graph, nodeData, settings);
        RemoveGroupProviders();
        RestoreEdges();
        cell = cell.dhG5();
      }

      UqJ3 rootCore = GetCore(null);
      ShowContents(groupings.kYUL);
      if (rootCore != null)
      {
        progress.nYq9();
        RedirectEdges();
        RegisterGroupProviders(groupings.kYUL, groupings);
        flag &= rootCore.Bjna(graph, nodeData, settings);
        RemoveGroupProviders();
        RestoreEdges();
      }

      // Undone in reverse: visibility first, then the edge map and the saved providers, and
      // finally the node map.
      hider.xY6i();
      graph.Fjbv(edgeMap);
      RestoreGroupProviders();
      graph.Djb6(nodeMap);

      return flag;
    }

    private static bool HasGroups(zaldaNia.Algorithms.Graph graph)
    {
      // True only if klQi.LlQM accepts the graph and at least one node has its KlQe mark set.
      if (klQi.LlQM(graph))
      {
        IDataProvider groupMarks = graph.ijb7(LlQv.KlQe);
        for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57())
        {
          if (groupMarks.GetBool(nodes.qjnJ))
          {
            return true;
          }
        }
      }

      return false;
    }

    private UqJ3 GetCore(rAp6 group)
    {
      return core;
    }

    private void ShowContents(rAp6 group)
    {
      // bY6B runs before each vY6M call with the group's children; for the root, the children of
      // kYUL are passed.
      hider.bY6B();
      hider.vY6M(groupings.aYUs(group), true);
    }

    private bool IsGroup(rAp6 node)
    {
      return groupings.gYU8(node);
    }

    private void AssignParents(rAp6 group, object parent, NqCc parentMap)
    {
      // Recurses into nested groups, so every descendant gets its direct enclosing group as its
      // parent, not the top group.
      for (gqJh children = groupings.aYUs(group).iqsw(); children.vj5N(); children.fj57())
      {
        rAp6 child = children.qjnJ;
        parentMap.Set(child, parent);
        if (IsGroup(child))
        {
          AssignParents(child, child, parentMap);
        }
      }
    }

    private void BackupGroupProviders()
    {
      savedGroupMarks = graph.ijb7(LlQv.KlQe);
      savedNodeIds = graph.ijb7(LlQv.QlQB);
      savedParentIds = graph.ijb7(LlQv.ilQE);

      graph.Ijbk(LlQv.KlQe);
      graph.Ijbk(LlQv.QlQB);
      graph.Ijbk(LlQv.ilQE);
    }

    /// <summary>
    /// Returns early when no mark provider is present, which happens when RegisterGroupProviders
    /// did not find the current group among the visible nodes and installed nothing.
    /// </summary>
    private void RemoveGroupProviders()
    {
      if (graph.ijb7(LlQv.KlQe) == null)
      {
        return;
      }

      graph.Ijbk(LlQv.KlQe);
      graph.Ijbk(LlQv.QlQB);
      graph.Ijbk(LlQv.ilQE);
    }

    private void RegisterGroupProviders(rAp6 currentGroup, klQi hierarchy)
    {
      // Only the current group is marked as a group, and only its children get a parent id, which
      // is the group's saved node id; other visible group nodes look like plain nodes to the core.
      // The providers are installed only if the current group is itself a visible node.
      NqCc groupMarks = uhOT.chOk();
      NqCc parentIds = uhOT.chOk();
      bool flag = false;
      for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57())
      {
        rAp6 node = nodes.qjnJ;
        if (IsGroup(node))
        {
          if (node != currentGroup)
          {
            continue;
          }

          flag = true;
          groupMarks.SetBool(node, true);
          for (gqJh children = hierarchy.aYUs(node).iqsw(); children.vj5N(); children.fj57())
          {
            rAp6 child = children.qjnJ;
            parentIds.Set(child, savedNodeIds.Get(node));
          }
        }
      }

      if (flag)
      {
        graph.ujeh(LlQv.KlQe, groupMarks);
        graph.ujeh(LlQv.ilQE, parentIds);
        graph.ujeh(LlQv.QlQB, new NodeIdProvider(this));
      }
    }

    private void RestoreGroupProviders()
    {
      graph.ujeh(LlQv.KlQe, savedGroupMarks);
      graph.ujeh(LlQv.QlQB, savedNodeIds);
      graph.ujeh(LlQv.ilQE, savedParentIds);
    }

    /// <summary>
    /// For every visible group node, edges into or out of its contents are re-pointed at the group
    /// node. If the outside endpoint is hidden, the node gYUZ returns for it relative to
    /// MYUt(group) is used instead; the edge is skipped when there is no such node or it is hidden
    /// too. The old endpoint is recorded first so RestoreEdges can put it back, and a hidden edge
    /// is reinserted so the core sees it.
    /// </summary>
    private void RedirectEdges()
    {
      for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57())
      {
        rAp6 group = nodes.qjnJ;
        if (!IsGroup(group))
        {
          continue;
        }

        for (fqJR inEdges = groupings.DYUf(group).thhs(); inEdges.vj5N(); inEdges.fj57())
        {
          Edge edge = inEdges.SjnK;
          if (edge.Target == group)
          {
            continue;
          }

          if (edge.Source.Graph != null)
          {
            originalTargets.set_Item(edge, edge.Target);
            ChangeEdge(edge, edge.Source, group);
            if (edge.Graph == null)
            {
              graph.Ajbj(edge);
            }
            continue;
          }

          rAp6 representative = groupings.gYUZ(edge.Source, groupings.MYUt(group));
          if (representative == null || representative.Graph == null)
          {
            continue;
          }

          originalTargets.set_Item(edge, edge.Target);
          ChangeEdge(edge, representative, group);
          if (edge.Graph == null)
          {
            graph.Ajbj(edge);
          }
        }

        for (fqJR outEdges = groupings.XYUw(group).thhs(); outEdges.vj5N(); outEdges.fj57())
        {
          Edge edge = outEdges.SjnK;
          if (edge.Source == group)
          {
            continue;
          }

          if (edge.Target.Graph != null)
          {
            originalSources.set_Item(edge, edge.Source);
            ChangeEdge(edge, group, edge.Target);
            if (edge.Graph == null)
            {
              graph.Ajbj(edge);
            }
            continue;
          }

          rAp6 representative = groupings.gYUZ(edge.Target, groupings.MYUt(group));
          if (representative == null || representative.Graph == null)
          {
            continue;
          }

          originalSources.set_Item(edge, edge.Source);
          ChangeEdge(edge, group, representative);
          if (edge.Graph == null)
          {
            graph.Ajbj(edge);
          }
        }
      }
    }

    /// <summary>
    /// Provides node ids while a group is being laid out, reading through the owner's savedNodeIds
    /// on every Get.
    /// </summary>
    private sealed class NodeIdProvider : DataProviderBase
    {
      private readonly OqCS owner;

      public NodeIdProvider(OqCS owner)
      {
        this.owner = owner;
      }

      public override object Get(object key)
      {
        return owner.savedNodeIds.Get(key);
      }
    }

    private void RestoreEdges()
    {
      // The edges are copied first, since hiding restored edges inside the loops changes the
      // graph's edge list. Sources are put back in one pass and targets in a second, and each
      // restored edge that is visible is hidden again.
      Phhn edges = new Phhn(graph.Cjbp());

      for (fqJR cursor = edges.thhs(); cursor.vj5N(); cursor.fj57())
      {
        Edge edge = cursor.SjnK;
        rAp6 source = (rAp6) originalSources.get_Item(edge);
        if (source == null)
        {
          continue;
        }

        ChangeEdge(edge, source, edge.Target);
        if (edge.Graph != null)
        {
          graph.xjbP(edge);
        }
      }

      for (fqJR cursor = edges.thhs(); cursor.vj5N(); cursor.fj57())
      {
        Edge edge = cursor.SjnK;
        rAp6 target = (rAp6) originalTargets.get_Item(edge);
        if (target == null)
        {
          continue;
        }

        ChangeEdge(edge, edge.Source, target);
        if (edge.Graph != null)
        {
          graph.xjbP(edge);
        }
      }
    }

    /// <summary>
    /// xjbG is applied while both old endpoints and the edge are visible. Anything hidden is
    /// reinserted only for the change and hidden again afterwards, the edge before its old
    /// endpoints.
    /// </summary>
    private void ChangeEdge(Edge edge, rAp6 newSource, rAp6 newTarget)
    {
      bool sourceShown = false;
      rAp6 source = edge.Source;
      if (source.Graph == null)
      {
        graph.Ajbj(source);
        sourceShown = true;
      }

      bool targetShown = false;
      rAp6 target = edge.Target;
      if (target.Graph == null)
      {
        graph.Ajbj(target);
        targetShown = true;
      }

      bool edgeShown = false;
      if (edge.Graph == null)
      {
        graph.Ajbj(edge);
        edgeShown = true;
      }

      graph.xjbG(edge, newSource, newTarget);

      if (edgeShown)
      {
        graph.xjbP(edge);
      }

      if (sourceShown)
      {
        graph.xjbP(source);
      }

      if (targetShown)
      {
        graph.xjbP(target);
      }
    }

    /// <summary>
    /// Follows gjnb links to the last BqXD of a chain; start must not be null.
    /// </summary>
    private static BqXD /*!*/ FindLast(BqXD /*!*/ start)
    {
      BqXD bqXD = start;
      while (bqXD.gjnb != null)
      {
        bqXD = bqXD.gjnb;
      }

      return bqXD;
    }
  }
}
