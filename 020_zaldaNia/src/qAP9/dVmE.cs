/*
 * Numbers the nodes of a graph by an iterative depth-first walk and then works through the pending
 * links of each vertex, from the highest number down. For each link it walks the boundary,
 * starting at the far endpoint and trying sides 0 and 1, until it reaches a JVmj whose number is
 * the current level. The result is written back into the graph through ApplyOrientation,
 * ExpandVirtualEdges and RebuildGraph. Every run resets the shared lists with f, then calls Ojo1,
 * then the walks, then FinishEmbedding, in that order. qjoU stops at the first link that cannot be
 * placed; c keeps going and gathers the detached items, which h returns.
 */
namespace qAP9
{
  using zaldaNia.Algorithms;

  #nullable disable
  internal class dVmE : oVmk
  {
    /// <summary>
    /// Optional source set by RunStrictTest or RunTest; while it is null, MapEdge returns null and
    /// IsExcluded returns false.
    /// </summary>
    internal XV3n gVme;
    /// <summary>
    /// Graph being processed; Ojo1, RebuildGraph and ExpandVirtualEdges remove and re-add its
    /// edges.
    /// </summary>
    internal Graph kVm2;
    /// <summary>
    /// Per-node records, indexed by each node's mApJ until BuildDfsOrder replaces the array with
    /// one indexed by DFS number.
    /// </summary>
    internal vV1Q[] uVmb;
    /// <summary>
    /// One list per side (0 and 1) that collects the links met while walking that side; each walk
    /// clears both at the start and after every step.
    /// </summary>
    protected CV1n[] kVmi;
    /// <summary>
    /// Gathers the link being placed plus the chosen side lists, then is handed to the boundary's
    /// NjeW list and cleared.
    /// </summary>
    protected CV1n wVmM;
    /// <summary>
    /// Filled only by DetachItems and cleared only by f, so it holds what the last non-strict run
    /// took out.
    /// </summary>
    private CV1n collectedList;
    /// <summary>
    /// Adjacency helper; Ojo1 builds it from kVm2 after self loops are removed, and BuildDfsOrder
    /// reads roots and incident edges from it.
    /// </summary>
    internal hV15 HVm7;

    public dVmE()
      : this((hV15) new KVmg())
    {
    }

    internal dVmE(hV15 g)
    {
      // The lists are allocated once and reused across runs; f clears them rather than replacing
      // them.
      this.kVmi = new CV1n[2];
      this.wVmM = new CV1n();
      this.collectedList = new CV1n();
      this.kVmi[0] = new CV1n();
      this.kVmi[1] = new CV1n();
      this.HVm7 = g;
    }

    /// <summary>
    /// Gives one line per node record, or a fixed message before Ojo1 has created the records.
    /// </summary>
    public override string ToString()
    {
      string empty = string.Empty;
      if (this.uVmb != null)
      {
        for (int index = 0; index < this.uVmb.Length; ++index)
          empty = empty + this.uVmb[index].ToString() + "\n";
      }
      else
        empty = "nodes not initialized yet";
      return empty;
    }

    /// <summary>
    /// Clears both side lists, collectedList and wVmM; Ojo9, TestGraph and the empty-graph branch
    /// of c call it first.
    /// </summary>
    protected virtual void f()
    {
      for (int index = 0; index < 2; ++index)
        this.kVmi[index].b();
      this.collectedList.b();
      this.wVmM.b();
    }

    /// <summary>
    /// Prepares the records: it takes self loops out of the graph, runs the DFS numbering on what
    /// remains, then puts the loops back. It always returns true.
    /// </summary>
    internal virtual bool Ojo1()
    {
      this.uVmb = new vV1Q[this.kVm2.yAmf()];
      gqJh nodes = this.kVm2.Vjbm();
      while (nodes.vj5N())
      {
        int nodeIndex = nodes.qjnJ.mApJ();
        // Each record starts with -1, the value BuildDfsOrder treats as not yet numbered.
        this.uVmb[nodeIndex] = new vV1Q(nodes.qjnJ, -1, (jV1J) null);
        for (fqJR edges = nodes.qjnJ.BApE(null); edges.vj5N(); edges.fj57())
        {
          // Only self loops that IsExcluded rejects stay in the graph. The others are stored on
          // the record and removed, so the adjacency helper built next never sees them.
          if (edges.SjnK.Target == edges.SjnK.Source && !this.IsExcluded(edges.SjnK))
          {
            this.uVmb[nodeIndex].a(edges.SjnK);
            this.kVm2.xjbP(edges.SjnK);
          }
        }
        nodes.fj57();
      }
      // The helper must be built after the loops are removed and before the DFS, because
      // BuildDfsOrder reads only from it.
      this.HVm7.a(this.kVm2);
      this.BuildDfsOrder(this.HVm7);
      this.ReinsertSelfLoops();
      return true;
    }

    /// <summary>
    /// Re-adds the loops that Ojo1 stored. uVmb is in DFS order by now, but each record still
    /// carries its own loops, so the order does not matter.
    /// </summary>
    private void ReinsertSelfLoops()
    {
      for (int index = 0; index < this.uVmb.Length; ++index)
      {
        if (this.uVmb[index].cjdR() != null)
        {
          IIterator cursor = this.uVmb[index].cjdR().b();
          while (cursor.HasNext())
            this.kVm2.Ajbj((Edge) cursor.Next());
        }
      }
    }

    /// <summary>
    /// Asks gVme.n first and falls back to gVme.GjMK when n gives null.
    /// </summary>
    private Edge MapEdge(Edge edge)
    {
      if (this.gVme == null)
        return (Edge) null;
      Edge mapped = this.gVme.n(edge);
      return mapped != null ? mapped : this.gVme.GjMK(edge);
    }

    /// <summary>
    /// True only when gVme is set and its Sj52 accepts the j value of the edge.
    /// </summary>
    private bool IsExcluded(Edge edge) => this.gVme != null && this.gVme.Sj52(this.gVme.j(edge));

    /// <summary>
    /// Gives every node a preorder number using an explicit stack. It records non-tree edges per
    /// lower-numbered endpoint, pushes values up the tree, buckets the JVmj links, and finally
    /// distributes the records along the tree. It always returns true.
    /// </summary>
    private bool BuildDfsOrder(hV15 adjacency)
    {
      // pending holds (parent, vertex) pairs pushed parent first, so each step pops the vertex and
      // then its parent; pendingEdges holds the matching edge, one per pair.
      Lqf3 pending = new Lqf3();
      Lqf3 pendingEdges = new Lqf3();
      vV1Q[] ordered = new vV1Q[this.uVmb.Length];
      int number = 0;
      // One list per node number, keyed by the number of the lower endpoint of each non-tree edge.
      qqOh[] backEdges = new qqOh[this.uVmb.Length];
      for (int index = 0; index < backEdges.Length; ++index)
        backEdges[index] = new qqOh();

      IIterator roots = adjacency.ajol();
      while (roots.HasNext())
      {
        rAp6 root = (rAp6) roots.Next();
        // A root that an earlier traversal already numbered starts nothing new; a fresh root is
        // pushed with a null parent and a null edge.
        if (this.uVmb[root.mApJ()].vjoR() == -1)
        {
          pending.Add(null);
          pending.Add(this.uVmb[root.mApJ()]);
          pendingEdges.Add(null);
        }
        while (!pending.rr())
        {
          vV1Q vertex = (vV1Q) pending.rm(pending.Count - 1);
          vV1Q parent = (vV1Q) pending.rm(pending.Count - 1);
          Edge treeEdge = (Edge) pendingEdges.rm(pendingEdges.Count - 1);
          // The vertex is already numbered, so this pair is a non-tree edge. Each such edge is
          // popped from both ends, and only the end where the parent has the smaller number is
          // kept.
          if (vertex.vjoR() != -1)
          {
            if (parent != null && parent.vjoR() < vertex.vjoR())
            {
              // When the parent's number equals vertex.Vjew(), the edge is added to the vertex's
              // existing link in f() instead of becoming a separate record.
              if (parent.vjoR() != vertex.Vjew())
              {
                vertex.a(parent.vjoR());
                jV1J backEdge = new jV1J((bV1W) parent, (bV1W) vertex, treeEdge);
                backEdges[parent.vjoR()].Add(backEdge);
              }
              else
                vertex.f().a(treeEdge);
            }
            continue;
          }
          // A root gets its number with no link; any other vertex gets a new JVmj between it and
          // its parent, joined by a link that both of them hold.
          if (parent == null)
          {
            vertex.a(number, (jV1J) null);
          }
          else
          {
            JVmj bridge = new JVmj(parent, vertex);
            jV1J link = new jV1J((bV1W) bridge, (bV1W) vertex, treeEdge);
            bridge.d(link);
            vertex.d(link);
            vertex.a(number, link);
            link.BjeZ();
          }
          // Numbers are handed out in visit order from 0, so ordered[n] is the n-th visited record
          // and later loops can index uVmb by number.
          ordered[number] = vertex;
          ++number;
          IIterator neighbours = adjacency.Mjoq(vertex.e());
          while (neighbours.HasNext())
          {
            Edge edge = (Edge) neighbours.Next();
            // Excluded edges and self edges are never followed.
            if (this.IsExcluded(edge) || edge.Source == edge.Target)
              continue;
            vV1Q neighbour = this.uVmb[edge.jAye(vertex.e()).mApJ()];
            // Every edge back to the parent is skipped from the child's side. A parallel edge is
            // still pushed from the parent's side, and when it is popped it falls into the f()
            // branch above.
            if (neighbour == parent)
              continue;
            pending.Add(vertex);
            pending.Add(neighbour);
            pendingEdges.Add(edge);
          }
        }
      }

      this.uVmb = ordered;
      // Works through each lower endpoint's list in turn. When the c-side record's newest link n()
      // already leads to the same b-side record, the edge is merged into it, so parallel edges
      // share one link.
      for (int index = 0; index < backEdges.Length; ++index)
      {
        while (!backEdges[index].kqOp())
        {
          jV1J backEdge = (jV1J) backEdges[index].WqO9();
          vV1Q lower = backEdge.c().qjoP();
          vV1Q upper = backEdge.b().qjoP();
          jV1J last = lower.n();
          if (last != null && (object) last.b() == (object) upper)
            last.a(backEdge.Vjew());
          else
            lower.b(backEdge);
        }
      }

      // Runs from the highest number down. A child always has a higher number than its parent, so
      // every child has passed its BjeZ value up before its parent passes its own.
      for (int index = this.uVmb.Length - 1; index >= 0; --index)
      {
        vV1Q vertex = this.uVmb[index];
        if (vertex.f() != null)
          vertex.f().b().qjoP().b(vertex.BjeZ());
      }

      // Buckets the JVmj of each non-root vertex by that vertex's BjeZ value; roots have no f()
      // and add nothing.
      qqOh[] buckets = new qqOh[this.uVmb.Length];
      for (int index = this.uVmb.Length - 1; index >= 0; --index)
      {
        vV1Q vertex = this.uVmb[index];
        int bucket = vertex.BjeZ();
        if (buckets[bucket] == null)
          buckets[bucket] = new qqOh();
        if (vertex.f() != null)
          buckets[bucket].XqOG((JVmj) (object) vertex.f().b());
      }

      for (int index = 0; index < buckets.Length; ++index)
      {
        if (buckets[index] == null)
          continue;
        IIterator cursor = buckets[index].b();
        while (cursor.HasNext())
        {
          JVmj bridge = (JVmj) cursor.Next();
          // When the child's BjeZ equals its own number or the JVmj's number, the link is cleared
          // and the JVmj goes to the parent through c. Otherwise the JVmj goes through the
          // parent's a and the result is stored. For example, a child numbered 5 with BjeZ 5 takes
          // the first branch.
          if (bridge.a().BjeZ() == bridge.a().vjoR() || bridge.a().BjeZ() == bridge.vjoR())
          {
            bridge.a((OVmF) null);
            bridge.qjoP().c(bridge);
          }
          else
            bridge.a(bridge.qjoP().a(bridge));
        }
      }

      // pending is empty again after the DFS and is reused. Starting from each root, every record
      // hands its i() links to their b-side records and then queues the children reached through
      // its a() and d() lists.
      for (int index = 0; index < this.uVmb.Length; ++index)
      {
        if (this.uVmb[index].f() == null)
          pending.Add(this.uVmb[index]);
        while (!pending.rr())
        {
          vV1Q vertex = (vV1Q) pending.rm(pending.Count - 1);
          IIterator items = vertex.i().b();
          while (items.HasNext())
          {
            jV1J item = (jV1J) items.Next();
            item.b().qjoP().a(item);
          }
          IIterator children = vertex.a().b();
          while (children.HasNext())
            pending.Add(((JVmj) children.Next()).a());
          if (vertex.d() != null)
          {
            IIterator others = vertex.d().b();
            while (others.HasNext())
              pending.Add(((JVmj) others.Next()).a());
          }
        }
      }
      return true;
    }

    /// <summary>
    /// Creates or reuses a link through a only when second.dj5b() holds; otherwise it returns
    /// second.DjeX().
    /// </summary>
    protected static jV1J b(bV1W first, bV1W second, int firstSide, int secondSide, int weight)
    {
      return second.dj5b() ? dVmE.a(first, second, firstSide, secondSide, weight) : second.DjeX();
    }

    protected internal static jV1J a(bV1W first, bV1W second, int firstSide, int secondSide, int weight)
    {
      // If the two side links already coincide, that shared link is returned. Otherwise a new wVmv
      // is made with the lower-numbered endpoint first and attached to each endpoint: through d
      // for side 1 and through e for side 0.
      if ((object) first.Vjew(firstSide) != (object) second.Vjew(secondSide))
      {
        wVmv created = first.vjoR() < second.vjoR() ? new wVmv(first, second, 1) : new wVmv(second, first, 1);
        jV1J link = created;
        if (firstSide != 0)
          first.d(link);
        else
          first.e(link);
        if (secondSide != 0)
          second.d(link);
        else
          second.e(link);
        return link;
      }
      return first.Vjew(firstSide);
    }

    /// <summary>
    /// Repeats g.a with g.a().BjeZ() for as long as g.d(j) holds, so it ends only once those calls
    /// make d false.
    /// </summary>
    protected virtual void Djom(vV1Q g, int i, int j)
    {
      while (g.d(j))
        g.a(g.a().BjeZ(), i ^ 1, i);
    }

    /// <summary>
    /// Walks outward from i to place link j at level g, trying side 0 and then side 1 from the
    /// current record. A side stops at a JVmj or at a vertex for which c(level) holds. If two such
    /// stops happen in one step, it returns false; otherwise it climbs to the boundary, and returns
    /// true once the boundary's number equals the level.
    /// </summary>
    protected virtual bool Vjop(vV1Q g, vV1Q i, jV1J j)
    {
      int level = g.vjoR();
      bool done = false;
      int count = 0;
      bool[] sideBlocked = new bool[2];
      vV1Q current = i;
      JVmj previous = null;
      int previousSide = 0;
      bV1W anchor = current;
      int anchorSide = 0;
      this.kVmi[0].b();
      this.kVmi[1].b();
      this.wVmM.b();
      this.wVmM.a(j);
      int walkSide = 0;
      bool restart = false;
      bool found = false;
      while (!done && count < 2)
      {
        // restart stays set once it is set, and also becomes set after a c(level) vertex has been
        // found.
        restart = (restart | found) || current.c(level);
        // Side 0 is closed from the start when current.dj5b() is false.
        sideBlocked[0] = !current.dj5b();
        sideBlocked[1] = false;
        bV1W node = null;
        jV1J step = null;
        JVmj boundary = null;
        int boundarySide = 0;
        if (!restart && current.d(level))
          this.Djom(current, 1, level);
        for (int side = 0; side < 2; ++side)
        {
          if (sideBlocked[side])
            continue;
          anchor = current;
          anchorSide = side;
          // After the walk has climbed (previous is set) and is not restarting, side 1 starts at
          // current itself, using the link from the opposite side.
          if (side == 1 && !restart && previous != null)
          {
            node = current;
            walkSide = side;
            step = current.Vjew(side ^ 1);
          }
          else
          {
            step = current.Vjew(side);
            node = step.a((bV1W) current);
          }
          bool stop = false;
          while (!stop && !sideBlocked[side])
          {
            if ((object) node is JVmj)
            {
              JVmj hit = (JVmj) (object) node;
              stop = true;
              if (!restart)
              {
                // On side 0 the walk connects the anchor to the JVmj it reached through b. On side
                // 1 it closes side 0 instead, which ends the outer side loop.
                if (side != 1)
                  step = dVmE.b(anchor, (bV1W) hit, anchorSide, hit.a(step, side ^ 1), 1);
                else
                  sideBlocked[0] = true;
              }
              else if (side == 1 && !sideBlocked[0])
              {
                // While restarting, side 1 joins current to the boundary found on side 0, and then
                // closes side 0.
                dVmE.b((bV1W) current, (bV1W) boundary, 0, boundarySide, 1);
                sideBlocked[0] = true;
              }
              boundary = hit;
              boundarySide = hit.a(step, side ^ 1);
            }
            else if ((object) node is vV1Q)
            {
              vV1Q vertex = (vV1Q) (object) node;
              if (vertex.c(level))
              {
                // Each c(level) vertex reached counts once. A count of 2 within one step makes the
                // walk fail.
                ++count;
                sideBlocked[side] = true;
                dVmE.b(anchor, node, anchorSide, vertex.a(step, 1 ^ walkSide), 1);
                found = true;
                stop = !sideBlocked[0];
              }
              else
              {
                if (vertex.e(level))
                {
                  // Chooses the exit side as the opposite of the side step enters on: if a(step,
                  // walkSide ^ 1) gives 0, walkSide becomes 1.
                  walkSide = vertex.a(step, walkSide ^ 1) ^ 1;
                  if (vertex.d(level))
                    this.Djom(vertex, walkSide, level);
                  // A vertex with a non-empty i() list becomes the new anchor, and its GjMK link
                  // is remembered in the list for this side.
                  if (!vertex.i().kqOp())
                  {
                    jV1J next = vertex.GjMK();
                    anchorSide = walkSide;
                    anchor = vertex;
                    if (anchorSide != 1)
                      vertex.d(next);
                    else
                      vertex.e(next);
                    step = next;
                    this.kVmi[side].a(next);
                    if (restart)
                    {
                      if (side == 1 && !sideBlocked[0])
                        dVmE.b((bV1W) current, (bV1W) boundary, 0, boundarySide, 1);
                      if (!sideBlocked[side ^ 1])
                        ++count;
                      sideBlocked[side ^ 1] = true;
                    }
                  }
                }
                // Moves on to the next link and to the record at its other end.
                step = node.c(step);
                node = step.a(node);
              }
            }
          }
        }
        // Two stops on c(level) vertices leave done false, and the loop condition then ends the
        // walk with a false result.
        if (count >= 2)
          continue;
        // Side 0 is used unless it was closed, in which case side 1 is used.
        int chosen = sideBlocked[0] ? 1 : 0;
        if (previous == null)
        {
          if (chosen != 0)
            current.d(j);
          else
            current.e(j);
          current.GjMK();
        }
        else
        {
          // After a climb, choosing the same side as the previous boundary calls previous.b()
          // before the NjeW lists are joined.
          if (previousSide == chosen)
            previous.b();
          if (chosen != 0)
            current.NjeW().a(previous.NjeW());
          else
            current.NjeW().b(previous.NjeW());
        }
        // The chosen side's links always join wVmM; the other side's are added through d only when
        // not restarting.
        this.wVmM.a(this.kVmi[chosen]);
        if (!restart)
          this.wVmM.d(this.kVmi[chosen ^ 1]);
        // A boundary below the level moves the walk up to its qjoP record and resets the count;
        // reaching the level finishes the walk.
        if (boundary.vjoR() != level)
        {
          boundary.c();
          previous = boundary;
          previousSide = boundarySide;
          current = boundary.qjoP();
          count = 0;
        }
        else
        {
          done = true;
          // Each gathered link is re-pointed to the boundary; the whole list is then added to the
          // boundary's NjeW list on boundarySide, through c for side 1 and through b for side 0.
          IIterator cursor = this.wVmM.d();
          while (cursor.HasNext())
          {
            jV1J item = (jV1J) cursor.Next();
            item.b((bV1W) boundary);
            item.BjeZ();
          }
          if (boundarySide != 0)
            boundary.NjeW().c(this.wVmM);
          else
            boundary.NjeW().b(this.wVmM);
          this.wVmM.b();
        }
        this.kVmi[0].b();
        this.kVmi[1].b();
      }
      return done;
    }

    /// <summary>
    /// Removes each link from its c-side record unless that record is owner, calls BjeZ on it, and
    /// appends the whole list to collectedList.
    /// </summary>
    private void DetachItems(CV1n list, vV1Q owner)
    {
      IIterator cursor = list.d();
      while (cursor.HasNext())
      {
        jV1J item = (jV1J) cursor.Next();
        if ((object) item.c() != (object) owner)
          item.c().f(item);
        item.BjeZ();
      }
      this.collectedList.a(list);
    }

    /// <summary>
    /// Same walk as Vjop, except that when two c(level) vertices stop a step it detaches the
    /// gathered links into collectedList before returning false. The side for the edge at target is
    /// held in insertSide and applied only once the walk succeeds.
    /// </summary>
    private bool TryEmbedEdge(vV1Q start, vV1Q target, jV1J edge)
    {
      int level = start.vjoR();
      bool done = false;
      int count = 0;
      bool[] sideBlocked = new bool[2];
      int insertSide = -1;
      vV1Q current = target;
      JVmj previous = null;
      int previousSide = 0;
      bV1W anchor = current;
      int anchorSide = 0;
      this.kVmi[0].b();
      this.kVmi[1].b();
      this.wVmM.b();
      this.wVmM.a(edge);
      int walkSide = 0;
      bool restart = false;
      bool found = false;
      // Called on target once, before the first step.
      current.GjMK();
      while (!done && count < 2)
      {
        restart = (restart | found) || current.c(level);
        sideBlocked[0] = !current.dj5b();
        sideBlocked[1] = false;
        bV1W node = null;
        jV1J step = null;
        JVmj boundary = null;
        int boundarySide = 0;
        if (!restart && current.d(level))
          this.Djom(current, 1, level);
        for (int side = 0; side < 2; ++side)
        {
          if (sideBlocked[side])
            continue;
          anchor = current;
          anchorSide = side;
          if (side == 1 && !restart && previous != null)
          {
            node = current;
            walkSide = side;
            step = current.Vjew(side ^ 1);
          }
          else
          {
            step = current.Vjew(side);
            node = step.a((bV1W) current);
          }
          bool stop = false;
          while (!stop && !sideBlocked[side])
          {
            if ((object) node is JVmj)
            {
              JVmj hit = (JVmj) (object) node;
              stop = true;
              if (!restart)
              {
                if (side != 1)
                  step = dVmE.b(anchor, (bV1W) hit, anchorSide, hit.a(step, side ^ 1), 1);
                else
                  sideBlocked[0] = true;
              }
              else if (side == 1 && !sideBlocked[0])
              {
                dVmE.b((bV1W) current, (bV1W) boundary, 0, boundarySide, 1);
                sideBlocked[0] = true;
              }
              boundary = hit;
              boundarySide = hit.a(step, side ^ 1);
            }
            else if ((object) node is vV1Q)
            {
              vV1Q vertex = (vV1Q) (object) node;
              if (vertex.c(level))
              {
                ++count;
                sideBlocked[side] = true;
                // While restarting, the links collected on this side are detached at once. If side
                // 0 stops after side 1 was already closed, side 1 is reopened and its count taken
                // back.
                if (restart)
                {
                  this.DetachItems(this.kVmi[side], target);
                  if (side == 0 && sideBlocked[1])
                  {
                    sideBlocked[1] = false;
                    --count;
                  }
                  dVmE.b((bV1W) current, node, side, vertex.a(step, 1 ^ walkSide), 1);
                }
                else
                  dVmE.b(anchor, node, anchorSide, vertex.a(step, 1 ^ walkSide), 1);
                found = true;
                stop = !sideBlocked[0];
              }
              else
              {
                if (vertex.e(level))
                {
                  walkSide = vertex.a(step, walkSide ^ 1) ^ 1;
                  if (vertex.d(level))
                    this.Djom(vertex, walkSide, level);
                  if (!vertex.i().kqOp())
                  {
                    jV1J next = vertex.GjMK();
                    anchorSide = walkSide;
                    anchor = vertex;
                    if (anchorSide != 1)
                      vertex.d(next);
                    else
                      vertex.e(next);
                    step = next;
                    this.kVmi[side].a(next);
                    if (restart)
                    {
                      if (side == 1 && !sideBlocked[0])
                        dVmE.b((bV1W) current, (bV1W) boundary, 0, boundarySide, 1);
                      if (!sideBlocked[side ^ 1])
                        ++count;
                      sideBlocked[side ^ 1] = true;
                    }
                  }
                }
                step = node.c(step);
                node = step.a(node);
              }
            }
          }
        }
        // Everything gathered is detached. When previous exists and previous.a(level) fails,
        // current.c(previous) is called. The count is still at least 2, so the loop then ends and
        // the method returns false.
        if (count >= 2)
        {
          this.DetachItems(this.kVmi[0], target);
          this.DetachItems(this.kVmi[1], target);
          this.DetachItems(this.wVmM, target);
          if (previous != null && !previous.a(level))
            current.c(previous);
          continue;
        }
        int chosen = sideBlocked[0] ? 1 : 0;
        if (previous == null)
        {
          // The first step decides which side of target takes the edge; later steps join previous
          // to current through a.
          insertSide = chosen;
        }
        else
        {
          previous.d();
          current.a(previous, previousSide, chosen);
        }
        this.wVmM.a(this.kVmi[chosen]);
        if (!restart)
          this.wVmM.d(this.kVmi[chosen ^ 1]);
        if (boundary.vjoR() != level)
        {
          previous = boundary;
          previousSide = boundarySide;
          current = boundary.qjoP();
          // boundary.c() runs only when previous.a(level) is false.
          if (!previous.a(level))
            boundary.c();
          count = 0;
        }
        else
        {
          done = true;
          // The edge goes on side 1 through d, or on side 0 through e, only at success.
          if (insertSide != 0)
            target.d(edge);
          else
            target.e(edge);
          IIterator cursor = this.wVmM.d();
          while (cursor.HasNext())
          {
            jV1J item = (jV1J) cursor.Next();
            item.b((bV1W) boundary);
            item.BjeZ();
          }
          if (boundarySide != 0)
            boundary.NjeW().c(this.wVmM);
          else
            boundary.NjeW().b(this.wVmM);
          this.wVmM.b();
        }
        this.kVmi[0].b();
        this.kVmi[1].b();
      }
      return done;
    }

    /// <summary>
    /// Calls c on every record; FinishEmbedding runs it after ApplyOrientation.
    /// </summary>
    protected virtual void Vjew()
    {
      for (int index = 0; index < this.uVmb.Length; ++index)
        this.uVmb[index].c();
    }

    /// <summary>
    /// Gives each tree a sign by a stack walk. Each root gets +1, and each child gets its parent's
    /// sign times the e() value of the link that is its f(). Records with a negative sign call c on
    /// their NjeW list. For example, parent -1 and e() -1 give the child +1.
    /// </summary>
    private void ApplyOrientation()
    {
      Lqf3 pending = new Lqf3();
      int[] orientation = new int[this.uVmb.Length];
      for (int index = 0; index < this.uVmb.Length; ++index)
      {
        // orientation is indexed by number and 0 means not reached; a child's sign is set when it
        // is pushed, so it is known by the time it is popped.
        if (orientation[this.uVmb[index].vjoR()] != 0)
          continue;
        orientation[this.uVmb[index].vjoR()] = 1;
        pending.Add(this.uVmb[index]);
        while (!pending.rr())
        {
          vV1Q vertex = (vV1Q) pending.rm(pending.Count - 1);
          int sign = orientation[vertex.vjoR()];
          if (sign < 0)
            vertex.NjeW().c();
          IIterator cursor = vertex.NjeW().d();
          while (cursor.HasNext())
          {
            jV1J item = (jV1J) cursor.Next();
            // Only links with an edge list and i() true are followed, and only those that are the
            // child's own f() link, so each child is reached once.
            if (item.a() == null || !item.i())
              continue;
            vV1Q child = item.a((bV1W) vertex).qjoP();
            if ((object) child.f() != (object) item)
              continue;
            pending.Add(child);
            orientation[child.vjoR()] = sign * item.e();
          }
        }
      }
    }

    /// <summary>
    /// Removes every edge from the graph, then adds them back record by record following each NjeW
    /// list, followed by the record's self loops.
    /// </summary>
    private void RebuildGraph()
    {
      fqJR edges = this.kVm2.Cjbp();
      while (edges.vj5N())
      {
        this.kVm2.xjbP(edges.SjnK);
        edges.fj57();
      }
      for (int index = 0; index < this.uVmb.Length; ++index)
      {
        vV1Q vertex = this.uVmb[index];
        IIterator cursor = vertex.NjeW().d();
        while (cursor.HasNext())
        {
          jV1J item = (jV1J) cursor.Next();
          if (item.a() == null || !item.i())
            continue;
          IIterator originals = item.a().b();
          while (originals.HasNext())
          {
            Edge original = (Edge) originals.Next();
            // An edge is re-added only from the record of its Source node, so an edge shared by
            // two records is added once.
            if (original.Source == vertex.e())
              this.kVm2.Ajbj(original);
          }
        }
        if (vertex.cjdR() != null)
        {
          IIterator selfLoops = vertex.cjdR().b();
          while (selfLoops.HasNext())
            this.kVm2.Ajbj((Edge) selfLoops.Next());
        }
      }
    }

    /// <summary>
    /// Visits each link once, from the lower-numbered endpoint. Links with i() false remove their
    /// edges from the graph; links with i() true get their edges mapped through MapEdge.
    /// </summary>
    private void ExpandVirtualEdges()
    {
      qqOh mapped = new qqOh();
      for (int index = 0; index < this.uVmb.Length; ++index)
      {
        IIterator cursor = this.uVmb[index].NjeW().d();
        while (cursor.HasNext())
        {
          jV1J item = (jV1J) cursor.Next();
          if (item.a() == null)
            continue;
          if (item.a((bV1W) this.uVmb[index]).vjoR() <= index)
            continue;
          if (!item.i())
          {
            IIterator removed = item.a().b();
            while (removed.HasNext())
              this.kVm2.xjbP((Edge) removed.Next());
          }
          else
          {
            // The mapped list is shared and is cleared before each link.
            mapped.Clear();
            IIterator originals = item.a().b();
            while (originals.HasNext())
              mapped.bqOR(this.MapEdge((Edge) originals.Next()));
            item.a().WqOY(mapped);
          }
        }
        if (this.uVmb[index].cjdR() != null)
        {
          qqOh selfLoops = new qqOh();
          IIterator loops = this.uVmb[index].cjdR().b();
          while (loops.HasNext())
          {
            Edge loop = (Edge) loops.Next();
            // Each self loop is kept together with its mapped edge, in pairs.
            selfLoops.XqOG(loop);
            selfLoops.XqOG(this.MapEdge(loop));
          }
          this.uVmb[index].a(selfLoops);
        }
      }
    }

    /// <summary>
    /// Returns false for a null embedding; otherwise sets gVme first, because IsExcluded and
    /// MapEdge read it during the run.
    /// </summary>
    private bool RunStrictTest(XV3n embedding)
    {
      if (embedding == null)
        return false;
      this.gVme = embedding;
      return this.Ojo9(embedding.j());
    }

    /// <summary>
    /// Resets, prepares, then places every b() link that is not yet i(), going from the highest
    /// number down. It returns false on the first failed walk and leaves the state partly built.
    /// </summary>
    public virtual bool Ojo9(Graph g)
    {
      this.kVm2 = g;
      this.f();
      this.Ojo1();
      for (int index = this.uVmb.Length - 1; index >= 0; --index)
      {
        IIterator cursor = this.uVmb[index].b().b();
        while (cursor.HasNext())
        {
          jV1J item = (jV1J) cursor.Next();
          if (item.i())
            continue;
          if (!this.Vjop(this.uVmb[index], item.a((bV1W) this.uVmb[index]).qjoP(), item))
            return false;
        }
      }
      return true;
    }

    /// <summary>
    /// Returns false for a null embedding; otherwise sets gVme and runs the non-strict pass.
    /// </summary>
    private bool RunTest(XV3n embedding)
    {
      if (embedding == null)
        return false;
      this.gVme = embedding;
      return this.TestGraph(embedding.j());
    }

    /// <summary>
    /// Like Ojo9, but a failed walk only sets the result to false and the loop moves on, so every
    /// link is tried.
    /// </summary>
    private bool TestGraph(Graph graph)
    {
      this.kVm2 = graph;
      this.f();
      this.Ojo1();
      bool result = true;
      for (int index = this.uVmb.Length - 1; index >= 0; --index)
      {
        IIterator cursor = this.uVmb[index].b().b();
        while (cursor.HasNext())
        {
          jV1J item = (jV1J) cursor.Next();
          if (item.i())
            continue;
          if (!this.TryEmbedEdge(this.uVmb[index], item.a((bV1W) this.uVmb[index]).qjoP(), item))
            result = false;
        }
      }
      return result;
    }

    /// <summary>
    /// The order matters: signs before c on each record, and both before ExpandVirtualEdges and
    /// RebuildGraph read the NjeW lists.
    /// </summary>
    private void FinishEmbedding()
    {
      this.ApplyOrientation();
      this.Vjew();
      this.ExpandVirtualEdges();
      this.RebuildGraph();
    }

    /// <summary>
    /// Counts by stepping a cursor, so it costs time in proportion to the size.
    /// </summary>
    private int CountEdges(VVY4 face)
    {
      int count = 0;
      for (fqJR cursor = face.b(); cursor.vj5N(); cursor.fj57())
        ++count;
      return count;
    }

    /// <summary>
    /// Strict run. When Kj26 yields anything, it picks the VVY4 with the most edges, passes it to
    /// d, and throws if q() then fails. Ties keep the first: counts 3, 5, 5 select the first 5.
    /// </summary>
    public virtual bool qjoU(XV3n g)
    {
      if (!this.RunStrictTest(g))
        return false;
      this.FinishEmbedding();
      g.cjdR();
      FVuA fvuA1 = g.Kj26();
      if (fvuA1.vj5N())
      {
        VVY4 edgeOrder = null;
        int num1 = 0;
        FVuA fvuA2 = g.Kj26();
        for (; fvuA2.vj5N(); fvuA2.fj57())
        {
          int num2 = this.CountEdges(fvuA2.eu());
          if (num2 > num1)
          {
            edgeOrder = fvuA2.eu();
            num1 = num2;
          }
        }
        g.d(edgeOrder);
        if (!g.q())
          throw new System.Exception("Constructed planar embedding was corrupt!");
      }
      return true;
    }

    /// <summary>
    /// Gathers the a() list of each link in collectedList. After qjoU this is empty, because its
    /// Ojo9 call runs f and DetachItems is never reached.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public virtual Phhn h()
    {
      Phhn edges = new Phhn();
      IIterator cursor = this.collectedList.d();
      while (cursor.HasNext())
        edges.WqOY(((jV1J) cursor.Next()).a());
      return edges;
    }

    public virtual bool c(XV3n A_0)
    {
      // A graph whose vAmy() is 0 only resets the lists and counts as success, without setting
      // gVme.
      if (A_0.j().vAmy() == 0)
      {
        this.f();
        return true;
      }
      // The embedding is finished and written back even when some links could not be placed; the
      // first VVY4 from Kj26 goes to d with no size search and no q() check.
      bool result = this.RunTest(A_0);
      this.FinishEmbedding();
      A_0.cjdR();
      VVY4 edgeOrder = A_0.Kj26().eu();
      A_0.d(edgeOrder);
      return result;
    }

    /// <summary>
    /// Sets the graph and runs Ojo1 only: no reset and no walks.
    /// </summary>
    internal virtual void gjoF(Graph g)
    {
      this.kVm2 = g;
      this.Ojo1();
    }
  }
}
