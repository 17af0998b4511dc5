/*
 * Reorders the nodes inside each layer of a layered graph so that nodes sharing a group end up
 * next to each other, keeping a move only when a crossing check allows it and a layer score rises.
 * The constructor reads every node's group and turns the work on only if some layer mixes groups.
 * It can also spread groups to ungrouped neighbours, and it records the distinct groups of each
 * layer. Each later call on one layer splits every group into contiguous segments and merges them,
 * keeping one shared positions array in step with the layer lists. A time limit and an abort
 * handler are checked before any work. A comparer that orders edges by group and a layering stage
 * that wraps another layering algorithm complete the file.
 */
using System.Collections;
using System.Collections.Generic;
using zaldaNia.Algorithms;

namespace qAP9 {
  /// <summary>
  /// Reorders the nodes within the layers so that nodes of the same group become adjacent.
  /// </summary>
  internal class LayerGroupSequencer {
    /// <summary>
    /// Set on each call to a and read by CollectMoves: 0 checks both neighbouring layers, 1 only
    /// the upper, 2 only the lower; any other value checks neither, so every move the counter
    /// permits is accepted.
    /// </summary>
    private int crossingMode;
    private bool optimizeInQuickRuns;
    private pq9p crossingCounter;
    private qqOh[] layers;
    /// <summary>
    /// Node positions within their layers, indexed by node index; MoveCell updates them for every
    /// cell a move passes, and the segment and score code reads them.
    /// </summary>
    private int[] positions;
    private IDataProvider groupProvider;
    private bool enabled;
    /// <summary>
    /// Per layer, the distinct non-null groups in the order they first appear from the layer's
    /// start; an empty list means the layer has no grouped node.
    /// </summary>
    private Lqf3[] layerGroups;
    /// <summary>
    /// Number of nodes with a group of their own, summed over all layers; it sizes the rank array
    /// of GroupComparer.
    /// </summary>
    private int groupedNodeCount;
    /// <summary>
    /// Group per node index; once set, GetGroup reads only this array, so propagated groups take
    /// effect without the provider.
    /// </summary>
    private object[] nodeGroups;
    private IDataProvider movableNodes;
    private readonly long timeLimit;
    private readonly long startTime;
    private readonly khli abortHandler;

    internal LayerGroupSequencer(LqyC graph, pVhg dataProvider, qqOh[] layers, int[] positions, AqPJ edgeData, int[] firstValues, int[] secondValues, double[] weights, long timeLimit, khli abortHandler) {
      int nodeCount = graph.vAmy();
      // A limit of 500 or less is kept only for graphs under 100 nodes, otherwise it becomes 0;
      // for example 300 nodes with a limit of 400 gives 0, and MayContinue then fails as soon as
      // any time has elapsed.
      this.timeLimit = timeLimit > 500L || nodeCount < 100 ? timeLimit : 0L;
      startTime = gqw7.d();
      this.abortHandler = abortHandler;
      // When time is already up or the run was aborted, nothing is set up and enabled stays false,
      // so a, CountExcessBlocks and CreateComparer return before touching the missing fields.
      if (MayContinue()) {
        groupProvider = graph.ijb7(ElHJ.QlHL);
        AssignGroups(graph, layers);
        if (enabled) {
          this.layers = layers;
          this.positions = positions;
          // The counter receives the same positions array that MoveCell updates during
          // optimization.
          crossingCounter = new pq9p(graph, positions, dataProvider, edgeData, firstValues, secondValues, weights);
          crossingCounter.Dq9B = movableNodes;
          // Propagation runs before CollectLayerGroups so that the per-layer group lists also
          // contain groups passed on to ungrouped nodes.
          bool propagate = ahuU.vhuB(graph);
          if (propagate) {
            PropagateGroups();
          }
          CollectLayerGroups();
          // Quick runs are optimized only with propagation, under 50 nodes, or under 300 nodes
          // with a limit above 1000; for example 200 nodes with a limit of 2000 qualify, but with
          // a limit of 800 they don't.
          optimizeInQuickRuns = propagate || nodeCount < 50 || nodeCount < 300 && this.timeLimit > 1000L;
        }
      }
    }

    /// <summary>
    /// Sets the provider that tells which nodes may be moved.
    /// If it is <c>null</c>, all nodes may be moved.
    /// </summary>
    internal virtual void SetMovableNodes(IDataProvider provider) {
      movableNodes = provider;
      // The counter exists only when the optimization is enabled; IsLocked reads the field
      // directly in any case.
      if (crossingCounter != null) {
        crossingCounter.Dq9B = provider;
      }
    }

    /// <summary>
    /// Stores the group of each node and enables the optimization if a layer holds more than one group.
    /// </summary>
    private void AssignGroups(LqyC graph, qqOh[] layers) {
      // Without a group provider enabled stays false and no group array is built.
      if (groupProvider == null) {
        return;
      }
      object[] groups = new object[graph.yAmf()];
      for (int layerIndex = 0; layerIndex < layers.Length; layerIndex++) {
        qqOh layer = layers[layerIndex];
        bool hasUngrouped = false;
        oqwb distinctGroups = new oqwb();
        IIterator cursor = layer.b();
        while (cursor.HasNext()) {
          rAp6 node = (rAp6)cursor.Next();
          object group = GetGroup(node);
          // Stored by node index, so the array size from yAmf must cover every index returned by
          // mApJ.
          groups[node.mApJ()] = group;
          if (group == null) {
            hasUngrouped = true;
          } else {
            groupedNodeCount++;
            distinctGroups.Add(group);
          }
        }
        // All ungrouped nodes together count as one extra group, so a layer qualifies with two
        // different groups or with one group plus ungrouped nodes, but not with one group alone or
        // with no grouped node.
        if (distinctGroups.get_Count() + (hasUngrouped ? 1 : 0) > 1) {
          enabled = true;
        }
      }
      if (enabled) {
        nodeGroups = groups;
      } else {
        // Clearing the provider makes GetGroup return null for every node.
        groupProvider = null;
      }
    }

    /// <summary>
    /// Fills the list of distinct groups of each layer.
    /// </summary>
    private void CollectLayerGroups() {
      layerGroups = new Lqf3[layers.Length];
      for (int layerIndex = 0; layerIndex < layers.Length; layerIndex++) {
        oqwb seen = new oqwb();
        layerGroups[layerIndex] = new Lqf3(5);
        IIterator cursor = layers[layerIndex].b();
        while (cursor.HasNext()) {
          rAp6 node = (rAp6)cursor.Next();
          object group = GetGroup(node);
          if (group == null) {
            continue;
          }
          // The set drops repeats, so each group is listed once per layer at the place it first
          // appears.
          if (!seen.Add(group)) {
            continue;
          }
          layerGroups[layerIndex].Add(group);
        }
      }
    }

    /// <summary>
    /// Passes the groups on to ungrouped neighbors, first backward and then forward through the layers.
    /// </summary>
    private void PropagateGroups() {
      // Per node: 0 not yet reached, 1 holds a group received by propagation, 2 blocked from
      // propagation; the array is shared by both passes, so a node blocked in the backward pass
      // stays blocked in the forward pass.
      int[] states = new int[nodeGroups.Length];
      PropagateGroups(states, false);
      PropagateGroups(states, true);
    }

    private void PropagateGroups(int[] states, bool forward) {
      for (int i = 0; i < layers.Length; i++) {
        // In the backward pass layers are visited from the last to the first.
        int layerIndex = forward ? i : layers.Length - 1 - i;
        IIterator cursor = layers[layerIndex].b();
        while (cursor.HasNext()) {
          rAp6 node = (rAp6)cursor.Next();
          object group = GetGroup(node);
          // Only nodes that have a group pass it on; GetGroup reads nodeGroups, so this includes
          // groups received earlier by propagation.
          if (group == null) {
            continue;
          }
          // A node is skipped when the count for the current direction, XApW forward or YAp5
          // backward, is zero or less.
          if (forward ? node.XApW() <= 0 : node.YAp5() <= 0) {
            continue;
          }
          gqJh neighbors = forward ? node.LApb() : node.cAp2();
          PropagateGroup(group, neighbors, states);
        }
      }
    }

    /// <summary>
    /// Assigns the given group to the neighbors that have no group of their own.
    /// A neighbor reached with different groups gets no group.
    /// </summary>
    private void PropagateGroup(object group, gqJh neighbors, int[] states) {
      // Example: an ungrouped neighbour first reached from group A gets A and state 1; reached
      // again from A it keeps A; reached from B it loses its group and is blocked for good. A
      // neighbour with its own group is blocked and keeps that group.
      for (; neighbors.vj5N(); neighbors.fj57()) {
        rAp6 neighbor = neighbors.qjnJ;
        int index = neighbor.mApJ();
        // Nodes with EApx equal to 1 are always blocked and receive no group.
        if (neighbor.EApx() == 1) {
          states[index] = 2;
        } else if (states[index] == 0) {
          if (GetGroup(neighbor) == null) {
            states[index] = 1;
            nodeGroups[index] = group;
          } else {
            states[index] = 2;
          }
        } else if (states[index] == 1) {
          // group is never null here because PropagateGroups skips ungrouped nodes.
          if (!group.Equals(GetGroup(neighbor))) {
            states[index] = 2;
            nodeGroups[index] = null;
          }
        }
      }
    }

    /// <summary>
    /// Checks whether there is time left and the run has not been aborted.
    /// </summary>
    private bool MayContinue() {
      if (gqw7.d() - startTime > timeLimit) {
        return false;
      }
      if (abortHandler.nYq9()) {
        return false;
      }
      return true;
    }

    /// <summary>
    /// Checks whether the optimization is enabled.
    /// </summary>
    internal virtual bool IsEnabled() {
      return enabled;
    }

    internal virtual bool HasGroups(int layerIndex) {
      // Valid only when enabled, since layerGroups is built only then.
      return !layerGroups[layerIndex].rr();
    }

    /// <summary>
    /// Reorders the given layer so that nodes of the same group become adjacent.
    /// </summary>
    /// <param name="layerIndex">the index of the layer</param>
    /// <param name="crossingMode">0 checks crossings on both sides, 1 only with the previous layer, 2 only with the next layer, 3 none</param>
    /// <param name="quick">whether only a quick run is requested</param>
    public virtual void a(int layerIndex, int crossingMode, bool quick) {
      // IsEnabled must come first because HasGroups reads layerGroups, which exists only when
      // enabled.
      if (!IsEnabled()) {
        return;
      }
      if (!HasGroups(layerIndex)) {
        return;
      }
      if (!MayContinue()) {
        return;
      }
      if (quick && !optimizeInQuickRuns) {
        return;
      }
      // Stored in the field because CollectMoves, deep in the merge calls, reads it.
      this.crossingMode = crossingMode;
      qqOh layer = layers[layerIndex];
      // Each group forms at least one block, so equal counts mean every group is already
      // contiguous and nothing can be gained.
      if (CountBlocks(layer) == layerGroups[layerIndex].get_Count()) {
        return;
      }
      OptimizeLayer(layer, layerIndex);
    }

    /// <summary>
    /// Merges the segments of each group of a layer.
    /// </summary>
    private void OptimizeLayer(qqOh layer, int layerIndex) {
      // ComputeScore returns double.MaxValue once every group is contiguous, and the loops below
      // stop as soon as they see that value.
      double score = ComputeScore(layer, layerIndex);
      Lqf3 groups = layerGroups[layerIndex];
      for (int groupIndex = 0; groupIndex < groups.get_Count(); groupIndex++) {
        object group = groups.get_Item(groupIndex);
        // Segments are built once per group, and ApplyMove then updates their bounds in place;
        // segments emptied by a merge stay in the list and are skipped.
        Lqf3 segments = GetSegments(layer, group);
        int remaining = segments.get_Count();
        // A group with one segment is already contiguous in this layer.
        if (remaining < 2) {
          continue;
        }
        Segment previousTarget = null;
        // The first pass pulls each segment toward the currently largest segment of the group;
        // remaining counts the segments not yet emptied and ends the pass at one.
        for (int i = 0; i < segments.get_Count() && remaining > 1; i++) {
          Segment segment = (Segment)segments.get_Item(i);
          if (segment.IsEmpty()) {
            continue;
          }
          Segment largest = FindLargest(segments);
          // Skips a segment that was just the merge target when the largest is the segment handled
          // just before, which would only move the same nodes back; at i equal to 0 previousTarget
          // is still null, so i - 1 is never read.
          if (segment == previousTarget && largest == segments.get_Item(i - 1)) {
            continue;
          }
          score = Merge(segment, largest, score, layer, layerIndex);
          previousTarget = largest;
          if (segment.IsEmpty() || largest.IsEmpty()) {
            remaining--;
          }
          if (score == double.MaxValue) {
            return;
          }
        }
        previousTarget = null;
        // The second pass merges what is left into the nearest non-empty segment of the same
        // group.
        for (int i = 0; i < segments.get_Count() && remaining > 1; i++) {
          Segment segment = (Segment)segments.get_Item(i);
          if (segment.IsEmpty()) {
            continue;
          }
          Segment nearest = FindNearest(segment, segments);
          if (segment == previousTarget && nearest == segments.get_Item(i - 1)) {
            continue;
          }
          score = Merge(segment, nearest, score, layer, layerIndex);
          previousTarget = nearest;
          if (segment.IsEmpty() || nearest.IsEmpty()) {
            remaining--;
          }
          if (score == double.MaxValue) {
            return;
          }
        }
      }
    }

    /// <summary>
    /// Checks whether the segment holds a node that must not be moved.
    /// </summary>
    private bool IsLocked(Segment segment) {
      if (movableNodes == null) {
        return false;
      }
      HhGx end = segment.End.ShGg();
      // The loop stops at the cell after End, so End itself is checked too.
      for (HhGx cell = segment.Start; cell != end; cell = cell.ShGg()) {
        if (!movableNodes.GetBool(cell.AhGX)) {
          return true;
        }
      }
      return false;
    }

    private double Merge(Segment first, Segment second, double score, qqOh layer, int layerIndex) {
      // FindLargest can return the segment itself, and that pair needs no move.
      if (first == second) {
        return score;
      }
      bool firstLocked = IsLocked(first);
      bool secondLocked = IsLocked(second);
      if (firstLocked && secondLocked) {
        return score;
      }
      // With exactly one segment locked, only the unlocked one may move, always toward the locked
      // one.
      if (firstLocked || secondLocked) {
        Segment target = firstLocked ? first : second;
        Segment moving = firstLocked ? second : first;
        return TryMove(moving, target, score, layer, layerIndex);
      }
      // Neither is locked: the smaller moves first, and only if some of its cells were refused is
      // the larger tried the other way; on equal sizes second counts as the smaller.
      Segment smaller = first.Size() < second.Size() ? first : second;
      Segment larger = smaller == first ? second : first;
      double result = TryMove(smaller, larger, score, layer, layerIndex);
      if (!smaller.IsEmpty()) {
        result = TryMove(larger, smaller, result, layer, layerIndex);
      }
      return result;
    }

    /// <summary>
    /// Moves the nodes of a segment next to the target and keeps the result only if the score improves.
    /// </summary>
    private double TryMove(Segment moving, Segment target, double score, qqOh layer, int layerIndex) {
      // CollectMoves already applies each accepted move to the layer and the positions, so the new
      // score below describes the changed layer.
      Lqf3 moves = CollectMoves(moving, target, layer);
      if (moves.rr()) {
        return score;
      }
      double newScore = ComputeScore(layer, layerIndex);
      // Only a strict rise is kept; an equal score is undone. A fully grouped layer returns
      // double.MaxValue, which any finite score is below.
      if (newScore > score) {
        return newScore;
      }
      UndoMoves(moving, target, layer, moves);
      return score;
    }

    private Lqf3 CollectMoves(Segment moving, Segment target, qqOh layer) {
      Lqf3 moves = new Lqf3();
      if (moving.IsEmpty()) {
        return moves;
      }
      if (moving == target) {
        return moves;
      }
      // Cells are taken starting with the one closest to the target: from the end when the moving
      // segment lies before the target, from the start when it lies after.
      bool afterTarget = moving.StartPosition() > target.EndPosition();
      IIterator cursor = moving.GetCells(!afterTarget).b();
      while (cursor.HasNext()) {
        HhGx cell = (HhGx)cursor.Next();
        // Recomputed for every cell, because each accepted move widens the target and shifts
        // positions.
        int[] targetPositions = GetTargetPositions(target, afterTarget);
        int position = positions[((rAp6)cell.AhGX).mApJ()];
        for (int i = 0; i < targetPositions.Length; i++) {
          int delta = targetPositions[i] - position;
          // The counter first decides whether the move is allowed at all; refused candidate
          // positions are simply skipped.
          if (!crossingCounter.a(cell, delta)) {
            continue;
          }
          double upper = 0.0;
          double lower = 0.0;
          if (crossingMode == 0) {
            upper = crossingCounter.a(cell, delta, true);
            lower = crossingCounter.a(cell, delta, false);
          } else if (crossingMode == 1) {
            upper = crossingCounter.a(cell, delta, true);
          } else if (crossingMode == 2) {
            lower = crossingCounter.a(cell, delta, false);
          }
          // A position is taken only if no checked side gains crossings; the first such candidate
          // wins, so the cell lands as close to the moving segment's side of the target as
          // possible.
          if (upper <= 0.0 && lower <= 0.0) {
            ApplyMove(moving, target, layer, cell, delta);
            Move move = new Move();
            move.Delta = delta;
            move.Cell = cell;
            moves.Add(move);
            break;
          }
        }
      }
      return moves;
    }

    private int[] GetTargetPositions(Segment target, bool fromEnd) {
      // Example for a target at positions 4 to 6: coming from after it the candidates are 7, 6, 5,
      // 4; coming from before it they are 3, 4, 5, 6, so the first candidate is always the free
      // place just outside the target.
      int first = target.StartPosition() - (!fromEnd ? 1 : 0);
      int last = target.EndPosition() + (fromEnd ? 1 : 0);
      int[] result = new int[1 + (last - first)];
      int position = fromEnd ? last : first;
      for (int i = 0; i < result.Length; i++) {
        result[i] = position;
        if (fromEnd) {
          position--;
        } else {
          position++;
        }
      }
      return result;
    }

    private Segment FindLargest(Lqf3 segments) {
      int largestSize = 0;
      Segment largest = null;
      IIterator cursor = segments.ri();
      while (cursor.HasNext()) {
        Segment segment = (Segment)cursor.Next();
        int size = segment.Size();
        // Strict comparison keeps the first segment of maximal size in list order; null only when
        // every segment is empty.
        if (size > largestSize) {
          largest = segment;
          largestSize = size;
        }
      }
      return largest;
    }

    private Segment FindNearest(Segment segment, Lqf3 segments) {
      int smallestDistance = int.MaxValue;
      Segment nearest = null;
      IIterator cursor = segments.ri();
      while (cursor.HasNext()) {
        Segment other = (Segment)cursor.Next();
        if (other == segment) {
          continue;
        }
        if (other.IsEmpty()) {
          continue;
        }
        int distance = segment.DistanceTo(other);
        if (distance >= smallestDistance) {
          continue;
        }
        nearest = other;
        smallestDistance = distance;
        // Two segments of the same group always have at least one foreign node between them, so 2
        // is the smallest possible distance and no closer segment can follow.
        if (distance == 2) {
          return nearest;
        }
      }
      return nearest;
    }

    /// <summary>
    /// Moves a cell within its layer and updates the positions.
    /// </summary>
    /// <param name="layer">the layer holding the cell</param>
    /// <param name="cell">the cell to be moved</param>
    /// <param name="delta">the number of places to move, negative to move backward</param>
    private void MoveCell(qqOh layer, HhGx cell, int delta) {
      if (delta == 0) {
        return;
      }
      bool backward = delta < 0;
      int steps = System.Math.Abs(delta);
      HhGx neighbor = cell;
      // Each passed neighbour shifts one place toward the cell's old place: a cell at 2 moved by 3
      // passes neighbours at 3, 4, 5, which become 2, 3, 4, while the cell becomes 5.
      for (int i = 0; i < steps; i++) {
        neighbor = backward ? neighbor.dhG5() : neighbor.ShGg();
        if (neighbor == null) {
          throw new System.ArgumentException("Cannot move cell by delta " + delta);
        }
        if (!backward) {
          positions[((rAp6)neighbor.AhGX).mApJ()]--;
        } else {
          positions[((rAp6)neighbor.AhGX).mApJ()]++;
        }
      }
      int index = ((rAp6)cell.AhGX).mApJ();
      positions[index] = positions[index] + delta;
      // The cell is unlinked and relinked beside the last neighbour it passed, so list order
      // matches the updated positions.
      layer.WqOM(cell);
      if (!backward) {
        layer.jqO1(cell, neighbor);
      } else {
        layer.VqOO(cell, neighbor);
      }
    }

    /// <summary>
    /// Moves a cell from one segment to another and updates both segments.
    /// </summary>
    private void ApplyMove(Segment source, Segment target, qqOh layer, HhGx cell, int delta) {
      // The new bounds are taken before the move because moving the cell changes its links.
      bool single = source.Size() == 1;
      HhGx newStart = cell == source.Start ? cell.ShGg() : source.Start;
      HhGx newEnd = cell == source.End ? cell.dhG5() : source.End;
      MoveCell(layer, cell, delta);
      if (single) {
        source.Start = null;
        source.End = null;
      } else {
        source.Start = newStart;
        source.End = newEnd;
      }
      // The target grows when the cell lands directly after its end or before its start, or when
      // the target is empty, which happens when an undo refills a source that a move emptied.
      if (target.End == null || target.End.ShGg() == cell) {
        target.End = cell;
      }
      if (target.Start == null || target.Start.dhG5() == cell) {
        target.Start = cell;
      }
    }

    /// <summary>
    /// Reverts the given moves in reverse order.
    /// </summary>
    private void UndoMoves(Segment moving, Segment target, qqOh layer, Lqf3 moves) {
      for (int i = moves.get_Count() - 1; i >= 0; i--) {
        Move move = (Move)moves.get_Item(i);
        // Roles are swapped and the delta negated; undoing from the last move back means each cell
        // returns from the exact layer order its move produced.
        ApplyMove(target, moving, layer, move.Cell, -move.Delta);
      }
    }

    /// <summary>
    /// Counts how many more blocks of grouped nodes there are than groups, summed over all layers.
    /// </summary>
    internal virtual int CountExcessBlocks() {
      if (!IsEnabled()) {
        return 0;
      }
      int total = 0;
      for (int layerIndex = 0; layerIndex < layers.Length; layerIndex++) {
        total += CountExcessBlocks(layerIndex);
      }
      return total;
    }

    /// <summary>
    /// Zero when every group of the layer forms one block.
    /// </summary>
    private int CountExcessBlocks(int layerIndex) {
      if (!HasGroups(layerIndex)) {
        return 0;
      }
      int blocks = CountBlocks(layers[layerIndex]);
      int groupCount = layerGroups[layerIndex].get_Count();
      return blocks - groupCount;
    }

    private double ComputeScore(qqOh layer, int layerIndex) {
      int[] counts = CountBlocksAndPairs(layer);
      int blocks = counts[0];
      int adjacentPairs = counts[1];
      if (blocks == layerGroups[layerIndex].get_Count()) {
        return double.MaxValue;
      }
      // Example: layer A A B A x with x ungrouped gives 3 blocks and 1 pair, so score 1 + (5 - 3)
      // = 3; after reordering to A A A B x there are 2 blocks for 2 groups, which returns
      // double.MaxValue.
      return adjacentPairs + (layer.Count - blocks);
    }

    /// <summary>
    /// Creates the list of contiguous segments of the given group within the layer.
    /// </summary>
    internal virtual Lqf3 GetSegments(qqOh layer, object group) {
      Lqf3 segments = new Lqf3();
      object previous = null;
      int index = 0;
      HhGx segmentStart = layer.kqOD;
      // A segment closes when the group changes and ends at the cell before the change; a run
      // still open at the end closes at the layer's last cell. An empty layer gives an empty list.
      for (HhGx cell = layer.kqOD; cell != null; cell = cell.ShGg(), index++) {
        object current = GetGroup((rAp6)cell.AhGX);
        // object.Equals is used because either value may be null for ungrouped nodes.
        if (index > 0 && !object.Equals(current, previous)) {
          if (group.Equals(previous)) {
            Segment segment = new Segment(this);
            segment.Group = previous;
            segment.Start = segmentStart;
            segment.End = cell.dhG5();
            segments.Add(segment);
          }
          segmentStart = cell;
        }
        previous = current;
      }
      if (group.Equals(previous)) {
        Segment segment = new Segment(this);
        segment.Group = previous;
        segment.Start = segmentStart;
        segment.End = layer.TqOI;
        segments.Add(segment);
      }
      return segments;
    }

    private int CountBlocks(qqOh layer) {
      return CountBlocksAndPairs(layer)[0];
    }

    /// <summary>
    /// Counts the blocks of grouped nodes and the pairs of adjacent nodes of the same group.
    /// </summary>
    private int[] CountBlocksAndPairs(qqOh layer) {
      int blocks = 0;
      int adjacentPairs = 0;
      object previous = null;
      int index = 0;
      for (HhGx cell = layer.kqOD; cell != null; cell = cell.ShGg(), index++) {
        object current = GetGroup((rAp6)cell.AhGX);
        if (index > 0) {
          // A run of a group counts as a block when the next node differs or, after the loop, when
          // the layer ends; runs of ungrouped nodes never count.
          if (current != null && current.Equals(previous)) {
            adjacentPairs++;
          } else if (previous != null) {
            blocks++;
          }
        }
        previous = current;
      }
      if (previous != null) {
        blocks++;
      }
      return new int[] { blocks, adjacentPairs };
    }

    /// <summary>
    /// Returns the group of the given node.
    /// </summary>
    internal object GetGroup(rAp6 node) {
      // Groups from AssignGroups and propagation take precedence over the provider.
      if (nodeGroups != null) {
        return nodeGroups[node.mApJ()];
      }
      if (groupProvider != null) {
        return groupProvider.Get(node);
      }
      return null;
    }

    /// <summary>
    /// Returns a comparer that orders edges by the groups of their end nodes
    /// after the given comparer.
    /// </summary>
    internal virtual System.Collections.Generic.IComparer<object> CreateComparer(System.Collections.Generic.IComparer<object> inner, bool useSource, hqDO random) {
      // When disabled, the given comparer is returned unchanged, which can be null.
      if (enabled) {
        return new GroupComparer(this, inner, useSource, random);
      }
      return inner;
    }

    private class Move {
      internal HhGx Cell;
      internal int Delta;

      public Move() {
      }
    }

    private class GroupComparer : System.Collections.Generic.IComparer<object> {
      private readonly System.Collections.Generic.IComparer<object> inner;
      private readonly bool useSource;
      private readonly int[] groupRanks;
      private readonly CAMh rankMap;
      /// <summary>
      /// Next unused slot in groupRanks; each group takes a slot the first time it is ranked, so
      /// ranks follow the order in which groups are first compared.
      /// </summary>
      private int nextRank;
      private readonly LayerGroupSequencer owner;

      internal GroupComparer(LayerGroupSequencer owner, System.Collections.Generic.IComparer<object> inner, bool useSource, hqDO random) {
        this.owner = owner;
        this.inner = inner;
        this.useSource = useSource;
        nextRank = 0;
        rankMap = uhOT.ehOg();
        if (random == null) {
          // Without random ranks, groups are ranked 1, 2, 3 and so on in order of first use.
          groupRanks = new int[owner.groupedNodeCount];
          for (int i = 0; i < groupRanks.Length; i++) {
            groupRanks[i] = i + 1;
          }
        } else {
          groupRanks = random.a(owner.groupedNodeCount * 2, 1, owner.groupedNodeCount * 4);
        }
      }

      private int GetRank(rAp6 node) {
        object group = owner.GetGroup(node);
        if (group != null) {
          if (rankMap.Get(group) == null) {
            rankMap.SetInt(group, groupRanks[nextRank++]);
          }
          return rankMap.GetInt(group);
        }
        // Ungrouped nodes all share rank 0.
        return 0;
      }

      public virtual int Compare(object first, object second) {
        // The inner comparer decides first; group ranks only break its ties.
        if (inner != null) {
          int result = inner.Compare(first, second);
          if (result != 0) {
            return result;
          }
        }
        // Both arguments must be Edge objects; useSource chooses which end's group is compared.
        rAp6 firstNode = useSource ? ((Edge)first).Source : ((Edge)first).Target;
        rAp6 secondNode = useSource ? ((Edge)second).Source : ((Edge)second).Target;
        return aA0I.a(GetRank(firstNode), GetRank(secondNode));
      }
    }

    /// <summary>
    /// A contiguous run of nodes of one group within a layer.
    /// </summary>
    internal class Segment {
      /// <summary>
      /// Both bounds are inclusive; a null bound marks a segment emptied by moves.
      /// </summary>
      internal HhGx Start;
      internal HhGx End;
      internal object Group;
      private readonly LayerGroupSequencer owner;

      internal virtual int Size() {
        if (IsEmpty()) {
          return 0;
        }
        // Relies on the shared positions array; a segment from 3 to 5 has size 3.
        return 1 + (EndPosition() - StartPosition());
      }

      internal virtual bool IsEmpty() {
        return Start == null || End == null;
      }

      internal virtual int EndPosition() {
        return owner.positions[((rAp6)End.AhGX).mApJ()];
      }

      internal virtual int StartPosition() {
        return owner.positions[((rAp6)Start.AhGX).mApJ()];
      }

      /// <summary>
      /// Returns the cells of this segment.
      /// </summary>
      /// <param name="reversed">if <c>true</c>, the cells are returned from the end to the start</param>
      internal virtual qqOh GetCells(bool reversed) {
        HhGx first = Start;
        HhGx end = End.ShGg();
        qqOh cells = new qqOh();
        for (HhGx cell = first; cell != end; cell = cell.ShGg()) {
          if (reversed) {
            cells.bqOR(cell);
          } else {
            cells.Add(cell);
          }
        }
        return cells;
      }

      /// <summary>
      /// Returns the distance in positions between this segment and the other one.
      /// </summary>
      internal virtual int DistanceTo(Segment other) {
        if (StartPosition() < other.StartPosition()) {
          // Measured between the facing ends: for this segment ending at 5 and the other starting
          // at 7, the distance is 2.
          return other.StartPosition() - EndPosition();
        }
        return StartPosition() - other.EndPosition();
      }

      internal Segment(LayerGroupSequencer owner) {
        this.owner = owner;
      }
    }
  }

  /// <summary>
  /// A layering stage that assigns the nodes to layers by means of a wrapped layering algorithm.
  /// </summary>
  internal class WrappedLayerer : UqAo {
    private MqA5 coreLayerer;

    /// <summary>
    /// Creates an instance of this stage.
    /// </summary>
    /// <param name="layerer">the layering algorithm to be used</param>
    public WrappedLayerer(MqA5 layerer) {
      if (layerer == null) {
        throw new System.ArgumentException();
      }
      coreLayerer = layerer;
    }

    public virtual void qjrj(LqyC graph, TVhJ layers, pVhg dataProvider) {
      Phhn reversedEdges = new Phhn();
      NqCc layerIds = graph.IjbT();
      // The core layerer writes each node's layer index into layerIds, records edges to reverse
      // and returns the number of layers.
      int layerCount = coreLayerer.njrP(graph, layerIds, reversedEdges);
      for (int i = 0; i < layerCount; i++) {
        // All layers are created first so that Hjgy can address any index the core layerer
        // assigned.
        layers.HjgS(olD3.Normal, i);
      }
      for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57()) {
        rAp6 node = nodes.qjnJ;
        int layer = layerIds.GetInt(node);
        layers.Hjgy(layer).Add(node);
      }
      // The recorded edges are reversed only after every node has been placed in its layer.
      for (HhGx cell = reversedEdges.kqOD; cell != null; cell = cell.ShGg()) {
        graph.ReverseEdge((Edge)cell.AhGX);
      }
      // layerIds is passed to Djb6 after its last read.
      graph.Djb6(layerIds);
    }

    /// <summary>
    /// The wrapped layering algorithm.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public virtual MqA5 a() {
      return coreLayerer;
    }

    /// <summary>
    /// The wrapped layering algorithm.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public virtual void a(MqA5 layerer) {
      // Null is rejected, as in the constructor, so coreLayerer is never null.
      if (layerer == null) {
        throw new System.ArgumentException();
      }
      coreLayerer = layerer;
    }
  }
}
