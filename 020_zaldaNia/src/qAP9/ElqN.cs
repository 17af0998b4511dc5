/*
 * Bundles parallel edges. For each node it groups the edges that lead to the same other node,
 * keeps one leading edge per group in the map Clqg and hides the rest (Fj8y), then runs Yji9 and
 * khli.shl7(graph).nYq9() on the reduced graph. RestoreEdges brings the hidden edges back. Xj8Z
 * then offsets each group beside its leading edge with DistributeEdges, caps the spacing so the
 * lines fit between the end nodes' border lines, moves ports with AdjustPorts and clips end
 * points. Nlqx and Clqg carry state between these phases; Clqg is taken from graph.Cjb0() at the
 * start of ApplyLayout and handed to graph.Fjbv at its end, so the steps must run in that order.
 */
using zaldaNia.Algorithms;

namespace qAP9 {
  public class ElqN : nAvr {
    /// <summary>
    /// Every edge hidden by HideEdges is queued here; RestoreEdges drains it until empty.
    /// </summary>
    [NotNull]
    protected Phhn Nlqx;

    /// <summary>
    /// Maps each leading edge to the list of its parallel edges, excluding the leading edge itself;
    /// filled by Fj8y and read by Xj8Z.
    /// </summary>
    [CanBeNull]
    public XqXT Clqg;
    /// <summary>
    /// Spacing between neighbouring lines of a bundle; kept non-negative by wj8w, floored before
    /// use, and only an upper bound when the node-size caps in Xj8Z apply.
    /// </summary>
    double lineDistance;
    /// <summary>
    /// When true, Fj8y uses only the node.BApE(null) edges, and SelectLeadingEdge takes the first
    /// edge if no leading marks exist.
    /// </summary>
    internal bool Olqo;
    /// <summary>
    /// Passed on as the join flag to VlAI.glVM, except for edges where gAy7 is true; when set, Xj8Z
    /// also skips the node-size caps.
    /// </summary>
    bool joinEnds;
    /// <summary>
    /// Both join distances are passed unchanged to VlAI.glVM; the setters keep the absolute one
    /// non-negative and the relative one within [0,1].
    /// </summary>
    double absJoinEndDistance = 20;
    double relJoinEndDistance = 0.1;
    /// <summary>
    /// Centres each bundle on the leading edge in DistributeEdges, makes GetSlotCount return
    /// edges.Count + 2, and makes AdjustPorts include the leading edge, which is then shifted as
    /// well.
    /// </summary>
    bool balanced = true;
    /// <summary>
    /// When false, the spacing is never capped by node size and no ports are adjusted.
    /// </summary>
    bool adjustLeadingEdge = true;

    /// <summary>
    /// When the graph provides data under this key, Fj8y bundles only the edges for which it
    /// returns true.
    /// </summary>
    [NotNull] public static readonly phhg<bool> Elqk = new phhg<bool>(typeof(ElqN),
      "ParallelEdgeRouter", "AffectedEdgesDpKey");

    /// <summary>
    /// An edge marked true here is chosen as leading edge ahead of the count rule in
    /// SelectLeadingEdge.
    /// </summary>
    [NotNull] public static readonly phhg<bool> clqc = new phhg<bool>(typeof(ElqN),
      "ParallelEdgeRouter", "LeadingEdgeDpKey");

    /// <summary>
    /// If the graph's provider under this key is also an IDataAcceptor, RestoreEdges sets true for
    /// every edge it restores.
    /// </summary>
    [NotNull] public static readonly phhg<bool> slqd = new phhg<bool>(typeof(ElqN),
      "ParallelEdgeRouter", "RoutedParallelEdgesDpKey");

    /// <summary>
    /// The core layouter is stored in the inherited fjMc; the line distance starts at 10.
    /// </summary>
    public ElqN([CanBeNull] jAYF coreLayouter = null) : base(null) {
      Nlqx = new Phhn();
      lineDistance = 10;
      this.fjMc = coreLayouter;
    }

    public virtual bool nj8s() {
      return Olqo;
    }

    public virtual void CjNK(bool c) {
      Olqo = c;
    }

    public virtual bool Xj8D() {
      return adjustLeadingEdge;
    }

    public virtual void qj88(bool c) {
      adjustLeadingEdge = c;
    }

    public virtual double pj8f() {
      return lineDistance;
    }

    /// <summary>
    /// Zero is accepted and puts every line of a bundle on the same offset.
    /// </summary>
    public virtual void wj8w(double c) {
      if (c < 0.0) {
        throw new System.ArgumentException("Negative distance: " + c);
      }
      lineDistance = c;
    }


    /// <summary>
    /// Edges must be hidden before Yji9 and the following step run, and restored before Xj8Z, which
    /// changes the paths and ports of the restored edges.
    /// </summary>
    public override void ApplyLayout([NotNull] LqyC graph) {
      this.Clqg = graph.Cjb0();
      Fj8y(graph);
      Yji9(graph);
      khli.shl7(graph).nYq9();
      RestoreEdges(graph, graph.ijb7(slqd));
      Xj8Z(graph, this.Clqg);
      graph.Fjbv(this.Clqg);
    }

     /// <summary>
     /// A path counts as degenerate when EhpF() is 2 and bjxM() of its first segment is below 1E-3;
     /// Xj8Z then passes every parallel edge to VlAI.KlVH instead of offsetting them.
     /// </summary>
     static bool IsDegeneratePath(mhpm path) {
      return (path.EhpF() == 2) && (path.chp0(0).bjxM() < 1E-3);
    }

    /// <summary>
    /// Divisor that splits the free width over the lines of a bundle. Balanced: edges.Count + 2.
    /// Unbalanced: if fewer edges share the leading edge's source than not, it returns 2 * others +
    /// 1, because the other-source lines all take positive offsets. For example, 4 edges with 1
    /// same-source edge give 2 * 3 + 1 = 7; otherwise the result is edges.Count + 2.
    /// </summary>
    int GetSlotCount(Edge leadingEdge, Phhn edges) {
      if (!balanced) {
        rAp6 source;
        source = leadingEdge.Source;
        int sameSourceCount = 0;
        fqJR cursor;
        for (cursor = edges.thhs(); cursor.vj5N(); cursor.fj57()) {
          if (cursor.SjnK.Source != source) {
            continue;
          }
          sameSourceCount++;
        }
        int num = edges.Count - sameSourceCount;
        if (sameSourceCount < num) {
          return 2 * num + 1;
        }
        return edges.Count + 2;
      }
      return edges.Count + 2;
    }

    /// <summary>
    /// For each leading edge with a bundle in parallelEdges, picks one of four cases to find the
    /// spacing, distributes the bundle, adjusts ports in the two capped non-loop cases, then clips
    /// end points.
    /// </summary>
    protected virtual void Xj8Z([NotNull] LqyC graph, [NotNull] XqXT parallelEdges) {
      for (fqJR cursor = graph.Cjbp(); cursor.vj5N(); cursor.fj57()) {
        Edge leadingEdge = cursor.SjnK;
        if (parallelEdges.Get(leadingEdge) == null) {
          continue;
        }
        Phhn edges = (Phhn)parallelEdges.Get(leadingEdge);
        mhpm path = GetPath(leadingEdge, graph);
        // The degenerate case continues past ClipEndPoints as well.
        if (IsDegeneratePath(path)) {
          for (fqJR edgeCursor = edges.thhs(); edgeCursor.vj5N(); edgeCursor.fj57()) {
            VlAI.KlVH(graph, edgeCursor.SjnK, true);
          }
          continue;
        }
        // Without leading-edge adjustment, or with joined ends, the floored line distance is used
        // with no size cap; joining is switched off where gAy7 is true.
        if (!adjustLeadingEdge || joinEnds) {
          if (leadingEdge.gAy7()) {
            DistributeEdges(graph, leadingEdge, edges, System.Math.Floor(lineDistance), balanced, false,
              absJoinEndDistance, relJoinEndDistance);
          } else {
            DistributeEdges(graph, leadingEdge, edges, System.Math.Floor(lineDistance), balanced, joinEnds,
              absJoinEndDistance, relJoinEndDistance);
          }
        } else if (leadingEdge.gAy7()) {
          vAxE nodeBox = graph.QjaU(leadingEdge.Source);
          double maxDistance = System.Math.Min(nodeBox.Width, nodeBox.Height) * 0.5 / GetSlotCount(leadingEdge, edges);
          DistributeEdges(graph, leadingEdge, edges, System.Math.Floor(System.Math.Min(maxDistance, lineDistance)),
            balanced, false, absJoinEndDistance, relJoinEndDistance);
        } else if (graph.tja0(leadingEdge).kqOp()) {
          nhpx direction = new nhpx(graph.ajbS(leadingEdge), graph.wjaN(leadingEdge));
          qqOh borderLines = GetBorderLines(graph.QjaU(leadingEdge.Source), direction);
          vAxE targetBox = graph.QjaU(leadingEdge.Target);
          borderLines.sqOo(GetBorderLines(targetBox, direction));
          // After sorting by intercept, entries 1 and 2 of the four lines are the two middle ones,
          // which bound the allowed band.
          borderLines.SqO5();
          Ilqr edgeLine = new Ilqr(graph.ajbS(leadingEdge), direction);
          Ilqr firstBorder = (Ilqr)borderLines[1];
          Ilqr secondBorder = (Ilqr)borderLines[2];
          double innerDistance = GetLineDistance(firstBorder, secondBorder);
          double firstDistance = GetLineDistance(firstBorder, edgeLine);
          double secondDistance = GetLineDistance(secondBorder, edgeLine);
          double maxDistance;
          // If the edge is farther from either border than the borders are apart, it lies outside
          // the band and the spacing drops to 0. Otherwise twice the nearer border distance is
          // split over the slots; for example, borders 20 apart, the edge 8 and 12 away and 7
          // slots give 2 * 8 / 7 ≈ 2.29, floored to 2.
          if (firstDistance > innerDistance || secondDistance > innerDistance) {
            maxDistance = 0.0;
          } else {
            maxDistance = 2.0 * System.Math.Min(firstDistance, secondDistance) / GetSlotCount(leadingEdge, edges);
          }
          DistributeEdges(graph, leadingEdge, edges, System.Math.Floor(System.Math.Min(maxDistance, lineDistance)),
            balanced, joinEnds, absJoinEndDistance, relJoinEndDistance);
          AdjustPorts(edges, leadingEdge, leadingEdge.Source, graph.ajbS(leadingEdge), firstBorder, secondBorder, graph);
          AdjustPorts(edges, leadingEdge, leadingEdge.Target, graph.wjaN(leadingEdge), firstBorder, secondBorder, graph);
        } else {
          nhpx sourceDirection = path.chp0(0).Bjx7();
          qqOh sourceLines = GetBorderLines(graph.QjaU(leadingEdge.Source), sourceDirection);
          Ilqr segmentLine = new Ilqr(graph.ajbS(leadingEdge), sourceDirection);
          double sourceInner = GetLineDistance((Ilqr)sourceLines.HqOL, (Ilqr)sourceLines.AqOs);
          double sourceFirst = GetLineDistance((Ilqr)sourceLines.HqOL, segmentLine);
          double sourceSecond = GetLineDistance((Ilqr)sourceLines.AqOs, segmentLine);
          double maxDistance;
          if (sourceFirst > sourceInner || sourceSecond > sourceInner) {
            maxDistance = 0.0;
          } else {
            maxDistance = 2.0 * System.Math.Min(sourceFirst, sourceSecond) / GetSlotCount(leadingEdge, edges);
          }
          nhpx targetDirection = path.chp0(path.EhpF() - 2).Bjx7();
          qqOh targetLines = GetBorderLines(graph.QjaU(leadingEdge.Target), targetDirection);
          segmentLine = new Ilqr(graph.wjaN(leadingEdge), targetDirection);
          if (maxDistance > 0.0) {
            double targetInner = GetLineDistance((Ilqr)targetLines.HqOL, (Ilqr)targetLines.AqOs);
            double targetFirst = GetLineDistance((Ilqr)targetLines.HqOL, segmentLine);
            double targetSecond = GetLineDistance((Ilqr)targetLines.AqOs, segmentLine);
            if (targetFirst > targetInner || targetSecond > targetInner) {
              maxDistance = 0.0;
            } else {
              maxDistance = System.Math.Min(maxDistance,
                2.0 * System.Math.Min(targetFirst, targetSecond) / GetSlotCount(leadingEdge, edges));
            }
          }
          DistributeEdges(graph, leadingEdge, edges, System.Math.Floor(System.Math.Min(maxDistance, lineDistance)),
            balanced, joinEnds, absJoinEndDistance, relJoinEndDistance);
          AdjustPorts(edges, leadingEdge, leadingEdge.Source, graph.ajbS(leadingEdge),
            (Ilqr)sourceLines.HqOL, (Ilqr)sourceLines.AqOs, graph);
          AdjustPorts(edges, leadingEdge, leadingEdge.Target, graph.wjaN(leadingEdge),
            (Ilqr)targetLines.HqOL, (Ilqr)targetLines.AqOs, graph);
        }
        // Runs for every non-degenerate bundle, whichever case chose the spacing.
        ClipEndPoints(edges, leadingEdge, graph);
      }
    }

    /// <summary>
    /// Acts only when at least one leading-edge port lies on its node border per IsOnBorder. A port
    /// not on the border is replaced by a 0.001 box around it, so that end is clipped against the
    /// port rather than the node. A clipped path with EhpF() &lt;= 1 is discarded, and the edge
    /// keeps its old path.
    /// </summary>
    static void ClipEndPoints(Phhn edges, Edge leadingEdge, LqyC graph) {
      bool sourceOnBorder;
      sourceOnBorder = IsOnBorder(graph.ajbS(leadingEdge), graph.QjaU(leadingEdge.Source));
      bool targetOnBorder;
      targetOnBorder = IsOnBorder(graph.wjaN(leadingEdge), graph.QjaU(leadingEdge.Target));
      if (sourceOnBorder | targetOnBorder) {
        vAxE sourceBox;
        if (sourceOnBorder) {
          sourceBox = graph.QjaU(leadingEdge.Source);
        }
        else {
          sourceBox = CreateSmallBox(graph.ajbS(leadingEdge));
        }
        vAxE targetBox;
        if (targetOnBorder) {
          targetBox = graph.QjaU(leadingEdge.Target);
        }
        else {
          targetBox = CreateSmallBox(graph.wjaN(leadingEdge));
        }
        for (fqJR cursor = edges.thhs(); cursor.vj5N(); cursor.fj57()) {
          Edge edge = cursor.SjnK;
          mhpm clippedPath = VlAI.xlV0(graph.hja6(edge), sourceBox, targetBox);
          if (clippedPath.EhpF() <= 1) {
            continue;
          }
          graph.HjaB(edge, clippedPath);
        }
      }
    }



    // Erzeuge ein kleines Quadrat
    static vAxE CreateSmallBox(fhpl point) {
      // The box spans point.X ± 0.0005 and point.Y ± 0.0005.
      double num = 0.001;
      return new vAxE(point.X - num * 0.5, point.Y - num * 0.5, num, num);
    }


    // Prüfe ob sich der Punkt innerhalb der Grenzen oder auf dem Rand befindet.
    // Benutze eine kleine Epsilon Umgebung für numerische Analysen
    static bool IsOnBorder(fhpl point, vAxE box) {
      // Tolerance 1: the point must lie in the box grown by 1 on each side and within 1 of at
      // least one side line. With box (0,0,20,10), (20.5, 5) passes and the centre (10, 5) does
      // not.
      double num = 1;
      if (((point.Y + num) >= box.Y)  && (point.Y <= ((box.Y + box.Height) + num))     &&
          ((point.X + num) >= box.X)  && (point.X <= ((box.X + box.Width) + num))      && 
           ((((System.Math.Abs((box.X + box.Width) - point.X) < num)                 ||
              (System.Math.Abs(box.X - point.X) < num))                              ||
                 (System.Math.Abs(box.Y - point.Y) < num))                           ||
                    (System.Math.Abs((box.Y + box.Height) - point.Y) < num))) {
        return true;
      }
      return false;
    }


    /// <summary>
    /// Afterwards sameSource never holds more edges than otherSource: surplus edges are moved one
    /// at a time with Ohh8 and bqOR, so 5 and 0 end as 2 and 3. Both lists are cleared first.
    /// </summary>
    static void SplitBySource(Phhn edges, Edge leadingEdge, Phhn sameSource, Phhn otherSource) {
      sameSource.Clear();
      otherSource.Clear();
      rAp6 source = leadingEdge.Source;
      for (fqJR cursor = edges.thhs(); cursor.vj5N(); cursor.fj57()) {
        Edge edge = cursor.SjnK;
        if (edge.Source == source) {
          sameSource.Add(edge);
        } else {
          otherSource.Add(edge);
        }
      }
      while (sameSource.Count > otherSource.Count) {
        otherSource.bqOR(sameSource.Ohh8());
      }
    }

    /// <summary>
    /// Other-source edges get offsets d, 2d, … and same-source edges -d, -2d, …, all plus offset.
    /// With center, offset = -d * (other - same) / 2 and the leading edge moves by it too. For
    /// example, d = 10, 3 other and 1 same give offset -10: lines at 0, 10, 20 and -20, leading
    /// edge at -10, five slots symmetric around 0.
    /// </summary>
    static void DistributeEdges(LqyC graph, Edge leadingEdge, Phhn edges, double distance, bool center, 
    bool join, double absJoinDistance, double relJoinDistance) {
      Phhn sameSource = new Phhn();
      Phhn otherSource = new Phhn();
      SplitBySource(edges, leadingEdge, sameSource, otherSource);
      double offset = 0.0;
      double shift;
      if (center) {
        int difference = otherSource.Count - sameSource.Count;
        offset -= distance * difference * 0.5;
      }
      shift = distance;
      for (fqJR cursor = otherSource.thhs(); cursor.vj5N(); cursor.fj57()) {
        VlAI.glVM(graph, leadingEdge, cursor.SjnK, shift + offset, join, absJoinDistance, relJoinDistance);
        shift += distance;
      }
      shift = -distance;
      for (fqJR cursor = sameSource.thhs(); cursor.vj5N(); cursor.fj57()) {
        VlAI.glVM(graph, leadingEdge, cursor.SjnK, shift + offset, join, absJoinDistance, relJoinDistance);
        shift -= distance;
      }
      // Without centring, or with equal counts, the leading edge keeps its path.
      if (offset != 0.0) {
        VlAI.glVM(graph, leadingEdge, leadingEdge, offset, join, absJoinDistance, relJoinDistance);
      }
    }

    static mhpm GetPath(Edge edge, LqyC graph) {
      return new mhpm(VlAI.c(graph.njav(edge)));
    }

    /// <summary>
    /// The anchor is graph.JjK9(node) when nodeBox.SjbO(port) holds, else the port itself. A
    /// horizontal or vertical line through it, chosen by IntersectHorizontally, is crossed with
    /// each affected edge's end segment at this node to give the new port.
    /// </summary>
    void AdjustPorts(Phhn edges, Edge leadingEdge, rAp6 node, fhpl port, Ilqr firstBorder, Ilqr secondBorder, LqyC graph) {
      vAxE nodeBox = graph.QjaU(node);
      fhpl anchor;
      if (nodeBox.SjbO(port)) {
        anchor = graph.JjK9(node);
      } else {
        anchor = port;
      }
      Ilqr horizontal = new Ilqr(anchor, new nhpx(1.0, 0.0));
      Ilqr vertical = new Ilqr(anchor, new nhpx(0.0, 1.0));
      bool useHorizontal = IntersectHorizontally(nodeBox, vertical, horizontal, firstBorder, secondBorder);
      Phhn affectedEdges;
      // In balanced mode DistributeEdges may have shifted the leading edge as well, so it is
      // adjusted with the bundle, through a new Phhn built from edges rather than edges itself.
      if (ujIR()) {
        affectedEdges = new Phhn(edges);
        affectedEdges.Add(leadingEdge);
      } else {
        affectedEdges = edges;
      }
      for (fqJR cursor = affectedEdges.thhs(); cursor.vj5N(); cursor.fj57()) {
        Edge edge = cursor.SjnK;
        // The end is found by comparing the source with node; at the target end the segment at
        // EhpF() - 2 is used.
        bool atSource = edge.Source == node;
        mhpm path = GetPath(edge, graph);
        AA4F segment;
        if (atSource) {
          segment = path.chp0(0);
        }
        else {
          segment = path.chp0(path.EhpF() - 2);
        }
        Ilqr segmentLine = new Ilqr(segment);
        fhpl newPort;
        if (useHorizontal) {
          newPort = Ilqr.a(horizontal, segmentLine);
        } else {
          newPort = Ilqr.a(vertical, segmentLine);
        }
        // A missing crossing ends the whole method, so the remaining edges keep their ports.
        if (newPort == null) {
          return;
        }
        // A crossing too far from the old port is skipped, and that edge keeps its port.
        if (!IsNearPort(nodeBox, affectedEdges, port, newPort)) {
          continue;
        }
        if (atSource) {
          graph.Ija7(edge, newPort);
        } else {
          graph.djak(edge, newPort);
        }
      }
    }

    /// <summary>
    /// The threshold is the box diagonal plus edges.Count * max(1, line distance) * 10. For
    /// example, a 30 x 40 box, 3 edges and distance 10 give 50 + 300 = 350.
    /// </summary>
    bool IsNearPort(vAxE nodeBox, Phhn edges, fhpl port, fhpl newPort) {
      double width = nodeBox.Width;
      double height = nodeBox.Height;
      double num2 = System.Math.Sqrt(width * width + height * height);
      return newPort.XhpR(port) < (num2 + (((edges.Count * System.Math.Max(1.0, pj8f())) * 10.0)));
    }

    /// <summary>
    /// Returns true to use the horizontal anchor line. A vertical border forces horizontal and a
    /// horizontal border forces vertical. Otherwise the line whose crossings with both borders stay
    /// inside the box wins, with vertical checked first. If neither does, horizontal is chosen when
    /// its spread (rhp3) is smaller than the vertical one (LhpO).
    /// </summary>
    bool IntersectHorizontally(vAxE nodeBox, Ilqr vertical, Ilqr horizontal, Ilqr firstBorder, Ilqr secondBorder) {
      if (firstBorder.d()) {
        return true;
      }
      if (firstBorder.c()) {
        return false;
      }
      fhpl verticalFirst = Ilqr.a(vertical, firstBorder);
      fhpl verticalSecond = Ilqr.a(vertical, secondBorder);
      if (IsInside(nodeBox, verticalFirst) && IsInside(nodeBox, verticalSecond)) {
        return false;
      }
      fhpl horizontalFirst = Ilqr.a(horizontal, firstBorder);
      fhpl horizontalSecond = Ilqr.a(horizontal, secondBorder);
      if (IsInside(nodeBox, horizontalFirst) && IsInside(nodeBox, horizontalSecond)) {
        return true;
      }
      double horizontalSpan = System.Math.Abs(horizontalFirst.rhp3 - horizontalSecond.rhp3);
      double verticalSpan = System.Math.Abs(verticalFirst.LhpO - verticalSecond.LhpO);
      return horizontalSpan < verticalSpan;
    }

    /// <summary>
    /// Inclusive test with 1E-3 slack on every side.
    /// </summary>
    static bool IsInside(vAxE box, fhpl point) {
      return (((point.X + 1E-3) >= box.X) && ((point.X - box.X) <= (box.Width + 1E-3))) && 
        (((point.Y + 1E-3) >= box.Y) && ((point.Y - box.Y) <= (box.Height + 1E-3)));
    }

    /// <summary>
    /// Crosses both lines with the line through the origin along nhpx.whpo of the first line's
    /// direction and returns the distance between the two crossings, or 0 when either crossing is
    /// missing.
    /// </summary>
    static double GetLineDistance(Ilqr first, Ilqr second) {
      Ilqr normal = new Ilqr(0.0, 0.0, nhpx.whpo(first.b()));
      fhpl firstPoint = Ilqr.a(first, normal);
      fhpl secondPoint = Ilqr.a(second, normal);
      if (firstPoint == null || secondPoint == null) {
        return 0.0;
      }
      return fhpl.Distance(firstPoint, secondPoint);
    }

    // Bestimme die vier Anheftpunkte des Knotens
    static qqOh GetBorderLines(vAxE box, nhpx direction) {
      // Lines run through the four side midpoints along direction and are sorted by intercept;
      // only HqOL and AqOs of the sorted list are returned. For box (0,0,20,10) with direction
      // (1,0), the intercepts are 0, 5, 5, 10.
      fhpl top = new fhpl(box.X + (0.5 * box.Width), box.Y);
      fhpl left = new fhpl(box.X, box.Y + (0.5 * box.Height));
      fhpl bottom = new fhpl(box.X + (0.5 * box.Width), box.Y + box.Height);
      fhpl right = new fhpl(box.X + box.Width, box.Y + (0.5 * box.Height));
      qqOh lines = new qqOh();
      lines.Add(new Ilqr(top, direction));
      lines.Add(new Ilqr(left, direction));
      lines.Add(new Ilqr(right, direction));
      lines.Add(new Ilqr(bottom, direction));
      lines.SqO5();
      return new qqOh { lines.HqOL, lines.AqOs };
    }

    /// <summary>
    /// Starts from node.BApE(null) and adds each mApB(null) edge for which gAy7 is false.
    /// </summary>
    static Phhn CollectEdges(rAp6 node) {
      Phhn edges = new Phhn(node.BApE(null));
      for (fqJR cursor = node.mApB(null); cursor.vj5N(); cursor.fj57()) {
        Edge edge = cursor.SjnK;
        if (edge.gAy7()) {
          continue;
        }
        edges.Add(edge);
      }
      return edges;
    }

    /// <summary>
    /// edgesByNode gathers the current node's edges per opposite node, and oppositeNodes records
    /// each opposite once, when its list is created. Groups of two or more get a leading edge, are
    /// stored in Clqg and hidden. Each entry is reset to null so the next node starts with an empty
    /// map, and the map is handed to Djb6 at the end.
    /// </summary>
    protected virtual void Fj8y([NotNull] zaldaNia.Algorithms.Graph graph) {
      NqCc edgesByNode = graph.IjbT();
      IDataProvider affectedMarks = graph.ijb7(Elqk);
      gqJh nodeCursor;
      for (nodeCursor = graph.Vjbm(); nodeCursor.vj5N(); nodeCursor.fj57()) {
        rAp6 node = nodeCursor.qjnJ;
        Phhn nodeEdges;
        if (Olqo) {
          nodeEdges = new Phhn(node.BApE(null));
        } else {
          nodeEdges = CollectEdges(node);
        }
        
        Cqsf oppositeNodes = new Cqsf();
        for (fqJR edgeCursor = nodeEdges.thhs(); edgeCursor.vj5N(); edgeCursor.fj57()) {
          Edge edge = edgeCursor.SjnK;
          // When the Elqk provider exists, unmarked edges are left out; without it, all edges are
          // grouped.
          if (affectedMarks != null && !affectedMarks.GetBool(edge)) {
            continue;
          }
          rAp6 opposite = edge.jAye(node);
          if (edgesByNode.Get(opposite) != null) {
            ((Phhn)edgesByNode.Get(opposite)).Add(edge);
          } else {
            edgesByNode.Set(opposite, new Phhn(edge));
            oppositeNodes.Add(opposite);
          }
        }
        for (gqJh oppositeCursor = oppositeNodes.iqsw(); oppositeCursor.vj5N(); oppositeCursor.fj57()) {
          rAp6 opposite = oppositeCursor.qjnJ;
          Phhn edges = (Phhn)edgesByNode.Get(opposite);
          if (edges != null && edges.Count > 1) {
            Edge leadingEdge = SelectLeadingEdge(edges, graph);
            // SelectLeadingEdge removes the leading edge from edges, so Clqg maps it to the others
            // only and HideEdges leaves it visible.
            Clqg.Set(leadingEdge, edges);
            HideEdges(edges, graph);
          }
          edgesByNode.Set(opposite, null);
        }
      }
      graph.Djb6(edgesByNode);
    }

    /// <summary>
    /// Each hidden edge is also queued in Nlqx so that RestoreEdges can bring it back.
    /// </summary>
    void HideEdges(Phhn edges, zaldaNia.Algorithms.Graph graph) {
      for (fqJR cursor = edges.thhs(); cursor.vj5N(); cursor.fj57()) {
        Edge edge = cursor.SjnK;
        Nlqx.Add(edge);
        graph.xjbP(edge);
      }
    }

    // Bestimme die Kante, die vom Knoten anliegen soll
    Edge SelectLeadingEdge(Phhn edges, zaldaNia.Algorithms.Graph graph) {
      // Removes and returns the chosen edge. A clqc-marked edge wins; with no marks and Olqo set,
      // the first edge is taken; otherwise the first edge with a different source than the first
      // is chosen if such edges outnumber those sharing it, else the first edge. For A->B, B->A,
      // B->A, 2 > 1 picks the first B->A.
      IDataProvider leadingMarks = graph.ijb7(clqc);
      if (leadingMarks == null && Olqo) {
        return edges.Ohh8();
      }
      Edge first = edges.Vhha();
      int num = 0;
      HhGx firstOpposite = null;
      for (HhGx cell = edges.kqOD; cell != null; cell = cell.ShGg()) {
        Edge edge = (Edge)cell.AhGX;
        if (leadingMarks != null && leadingMarks.GetBool(edge)) {
          return (Edge)edges.WqOM(cell);
        }
        if (first.Source == edge.Source) {
          num++;
        } else if (firstOpposite == null) {
          firstOpposite = cell;
        }
      }
      // The first edge counts itself, so num is at least 1 and passing this test means
      // firstOpposite was set.
      if ((edges.Count - num) > num) {
        return (Edge)edges.WqOM(firstOpposite);
      }
      return edges.Ohh8();
    }

    /// <summary>
    /// Drains Nlqx, unhiding each edge with Ajbj; edges are marked only when the provider accepts
    /// data.
    /// </summary>
    void RestoreEdges(zaldaNia.Algorithms.Graph graph, IDataProvider routedMarks) {
      while (!Nlqx.kqOp()) {
        Edge edge = Nlqx.Ohh8();
        graph.Ajbj(edge);
        if (!(routedMarks is IDataAcceptor)) {
          continue;
        }
        ((IDataAcceptor)routedMarks).SetBool(edge, true);
      }
    }


    public virtual bool oj84() {
      return joinEnds;
    }

    public virtual void aj8Q(bool c) {
      joinEnds = c;
    }

    public virtual double SjIH() {
      return absJoinEndDistance;
    }

    public virtual void NjIA(double c) {
      if (c < 0.0) {
        throw new System.ArgumentException("Negative distance: " + c);
      }
      absJoinEndDistance = c;
    }

    public virtual double hjIq() {
      return relJoinEndDistance;
    }

    public virtual void njIl(double c) {
      if (!((c < 0.0) || (c > 1.0))) {
        relJoinEndDistance = c;
        return;
      }
      throw new System.ArgumentException("The relative distance needs to be within [0,1].");
    }

    /// <summary>
    /// AdjustPorts reads the balanced flag through this virtual getter, so an override changes
    /// which edges it adjusts.
    /// </summary>
    public virtual bool ujIR() {
      return balanced;
    }

    public virtual void HjIG(bool c) {
      balanced = c;
    }

    /// <summary>
    /// A line given by a start point and a direction vector; lines compare by intercept, which
    /// GetBorderLines uses to sort parallel lines.
    /// </summary>
    internal class Ilqr : System.IComparable {
      readonly double startX;
      readonly double startY;
      readonly double endX;
      readonly double endY;
      readonly double intercept;
      readonly nhpx direction;
      internal Ilqr(AA4F segment) : this(segment.mjxT, segment.Bjx7()) {
      }

      internal Ilqr(double x, double y, nhpx vector) : this(x, y, vector.X, vector.Y) {
      }

      internal Ilqr(fhpl point, nhpx vector) : this(point.X, point.Y, vector.X, vector.Y) {
      }

      internal Ilqr(double x, double y, double dx, double dy) {
        startX = x;
        startY = y;
        endX = x + dx;
        endY = y + dy;
        direction = new nhpx(dx, dy);
        intercept = this.ComputeIntercept();
      }

      public virtual nhpx b() {
        return this.direction;
      }

      /// <summary>
      /// Horizontal within 1E-05; d below is the matching vertical test.
      /// </summary>
      public virtual bool c() {
        return (System.Math.Abs(this.direction.X) > 1E-05) && (System.Math.Abs(this.direction.Y) < 1E-05);
      }

      public virtual bool d() {
        return (System.Math.Abs(this.direction.X) < 1E-05) && (System.Math.Abs(this.direction.Y) > 1E-05);
      }

      /// <summary>
      /// Non-vertical lines give the y value at x = 0, startY - startX * slope; for example,
      /// through (4,3) with slope 0.5 this is 3 - 2 = 1. Vertical lines give -startX, so they sort
      /// by descending x.
      /// </summary>
      double ComputeIntercept() {
        if (System.Math.Abs(this.startX - this.endX) < 1E-05) {
          return -this.startX;
        }
        double num = (this.endY - this.startY) / (this.endX - this.startX);
        return this.startY - (this.startX * num);
      }

      /// <summary>
      /// Passes both lines' two defining points to ih1s.Yh14; callers treat a null result as no
      /// crossing.
      /// </summary>
      public static fhpl a(Ilqr first, Ilqr second) {
        return ih1s.Yh14(first.startX, first.startY, first.endX, first.endY, second.startX, second.startY, second.endX, second.endY);
      }

      public virtual int CompareTo(object e) {
        Ilqr other = (Ilqr)e;
        if (this.intercept < other.intercept) {
          return -1;
        }
        if (this.intercept > other.intercept) {
          return 1;
        }
        return 0;
      }
    }
  }
}
