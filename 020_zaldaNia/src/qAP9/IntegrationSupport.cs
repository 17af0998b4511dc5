/*
 * Groups the inner nodes of integrated components under the original of the node that holds them,
 * and later undoes that grouping. Setup walks the graph's nodes and collects keys and a substitute
 * table. It passes them to Aq3z.a and tq6k.a and keeps what comes back in fields. Cleanup consumes
 * those fields to hand the relations back and restore the constraint graph, so it must follow
 * Setup on the same instance. ApplyIntegrationConstraints clears the flag at index 2 of each
 * per-graph info array when the relations or the constraint graph contradict it, and
 * StoreNodeIndices records index pairs for mapped nodes.
 */
using System;
using System.Collections.Generic;

namespace qAP9 {

  internal class IntegrationSupport {
    private CAMh orderRelations;
    private zaldaNia.Algorithms.Graph constraintGraph;
    private Cqsf addedNodes;
    private Cqsf hiddenNodes;
    /// <summary>
    /// Read by position in Cleanup, so entry i belongs to the i-th node of hiddenNodes in its
    /// iteration order.
    /// </summary>
    private Lqf3 hiddenNodeKeys;
    private Phhn hiddenEdges;
    /// <summary>
    /// Returned by Aq3z.a in Setup and handed back to Aq3z.a in Cleanup.
    /// </summary>
    private Lqf3 relationBackup;
    private Cqsf integratedNodes;
    private NqCc componentNodes;
    private NqCc nestedComponentNodes;

    /**
     * Returns the component nodes registered for the given node, looking at the
     * directly registered ones first and at the nested ones second.
     */
    internal virtual Cqsf GetComponentNodes(rAp6 node) {
      if (componentNodes != null) {
        object nodes = componentNodes.Get(node);
        if (nodes != null) {
          return (Cqsf) nodes;
        }
      }
      // The nested map is consulted only when componentNodes has no entry for the node, so a
      // direct entry hides any merged nested set.
      if (nestedComponentNodes != null) {
        return (Cqsf) nestedComponentNodes.Get(node);
      }
      return null;
    }

    internal virtual void Setup(LqyC graph, IDataProvider componentData, bool ignoreNestedComponents) {
      // May be null; GetOriginal then falls back to the node itself.
      IDataProvider originalNodes = graph.ijb7(ElHJ.FlHK);
      bool hasFirstData = graph.ijb7(Rl8D.mlIl) != null;
      bool hasSecondData = graph.ijb7(Rl8D.xlIh) != null;
      orderRelations = Aq3z.a(graph);
      constraintGraph = tq6k.b(graph);
      integratedNodes = new Cqsf();
      Lqf3 keys = new Lqf3(graph.yAmf() + 10);
      Bqwq substitutes = new Bqwq();

      for (gqJh cursor = graph.Vjbm(); cursor.vj5N(); cursor.fj57()) {
        rAp6 node = cursor.qjnJ;
        object original = GetOriginal(node, originalNodes);
        object[] data = componentData.Get(node) as object[];
        // Only data whose first element is an Lqf3 makes the node integrated; every other node
        // contributes its own original as a key.
        if (data != null && data[0] is Lqf3) {
          integratedNodes.Add(node);
          // Component nodes are registered only when at least one of the two data providers exists
          // on the graph.
          if (hasFirstData | hasSecondData) {
            RegisterComponentNodes(node, data, false);
          }
          IIterator inner = ((Lqf3) data[0]).ri();
          while (inner.HasNext()) {
            object innerNode = inner.Next();
            // Each inner node is substituted by the outer node's original; if an inner node occurs
            // under two outer nodes, the later assignment wins.
            substitutes[innerNode] = original;
            keys.Add(innerNode);
          }
        } else {
          keys.Add(original);
        }
      }

      // Called before the nested loop below adds its entries to keys and substitutes.
      relationBackup = Aq3z.a(keys, orderRelations, substitutes);

      IDataProvider infoMap = GetIntegratedComponentsInfo(graph);
      if (infoMap != null) {
        // Each info array holds a node at index 0 and, here, a key into componentData at index 1;
        // entries with a null array or null node are skipped.
        object[][] infos = (object[][]) infoMap.Get(graph);
        if (infos != null && infos.Length != 0) {
          for (int index = 0; index < infos.Length; index++) {
            if (infos[index] == null || infos[index][0] == null) {
              continue;
            }
            rAp6 node = (rAp6) infos[index][0];
            object original = GetOriginal(node, originalNodes);
            object[] data = componentData.Get(infos[index][1]) as object[];
            if (data == null) {
              continue;
            }
            // Registration happens before the constraint-graph and ignore checks, so nested
            // component nodes are recorded even when substitution is skipped.
            if (hasFirstData | hasSecondData) {
              RegisterComponentNodes(node, data, true);
            }
            if (constraintGraph == null || ignoreNestedComponents) {
              continue;
            }
            Lqf3 innerNodes = data[0] as Lqf3;
            if (innerNodes == null) {
              continue;
            }
            for (int i = 0; i < innerNodes.Count; i++) {
              substitutes[innerNodes[i]] = original;
            }
            keys.ro(innerNodes);
          }
        }
      }

      if (constraintGraph != null) {
        // If tq6k.a returns null the four fields keep their previous values, and Cleanup skips the
        // restore block whenever addedNodes is null.
        tq6k.Lq6c result = tq6k.a(constraintGraph, keys, substitutes);
        if (result != null) {
          addedNodes = result.nq6d;
          hiddenEdges = result.gq65;
          hiddenNodes = result.xq6x;
          hiddenNodeKeys = result.cq6g;
        }
      }
    }

    /// <summary>
    /// A direct registration overwrites any earlier entry for the node. A nested one merges: for
    /// node X with nested sets A then B, X first maps to A, then to a new Cqsf built from B with
    /// WqOY applied to A.
    /// </summary>
    private void RegisterComponentNodes(rAp6 node, object[] data, bool nested) {
      if (!(data[1] is Cqsf)) {
        return;
      }
      if (!nested) {
        if (componentNodes == null) {
          componentNodes = uhOT.chOk();
        }
        componentNodes.Set(node, data[1]);
        return;
      }
      if (nestedComponentNodes == null) {
        nestedComponentNodes = uhOT.chOk();
      }
      if (nestedComponentNodes.Get(node) == null) {
        nestedComponentNodes.Set(node, data[1]);
        return;
      }
      Cqsf merged = new Cqsf((Cqsf) data[1]);
      merged.WqOY((Cqsf) nestedComponentNodes.Get(node));
      nestedComponentNodes.Set(node, merged);
    }

    /**
     * Restores the order relations and the constraint graph to their state
     * before the setup.
     */
    internal virtual void Cleanup() {
      // Relations are handed back only when Setup produced them and integratedNodes.kqOp() is
      // false.
      if (!integratedNodes.kqOp() && orderRelations != null) {
        Aq3z.a(orderRelations, relationBackup);
      }
      // Nulling these fields means a second Cleanup call repeats none of the restoration.
      orderRelations = null;

      if (constraintGraph != null) {
        IDictionary<object, object> nodeMapping =
            (IDictionary<object, object>) constraintGraph.ijb7(vqP2.NqPb).Get(constraintGraph);
        if (!integratedNodes.kqOp()) {
          for (gqJh cursor = integratedNodes.iqsw(); cursor.vj5N(); cursor.fj57()) {
            rAp6 node = cursor.qjnJ;
            // Removes the mapping entry keyed by the original of each integrated node, resolved
            // through that node's own graph.
            nodeMapping.Remove(GetOriginal(node, node.Graph.ijb7(ElHJ.FlHK)));
          }
        }
        if (addedNodes != null) {
          if (hiddenNodes != null) {
            int index = 0;
            for (gqJh cursor = hiddenNodes.iqsw(); cursor.vj5N(); cursor.fj57()) {
              rAp6 node = cursor.qjnJ;
              constraintGraph.Ajbj(node);
              // The parallel index keeps hiddenNodeKeys aligned with the hiddenNodes iteration;
              // each hidden node is passed to Ajbj and mapped back under its stored key.
              nodeMapping[hiddenNodeKeys[index]] = node;
              index++;
            }
            hiddenNodes = null;
          }
          if (hiddenEdges != null) {
            for (fqJR cursor = hiddenEdges.thhs(); cursor.vj5N(); cursor.fj57()) {
              constraintGraph.Ajbj(cursor.SjnK);
            }
            hiddenEdges = null;
          }
          NqCc componentMap = (NqCc) constraintGraph.ijb7(vqP2.BqPi);
          // Each added node is passed to ejbq and its entry in the component map is set to null.
          for (gqJh cursor = addedNodes.iqsw(); cursor.vj5N(); cursor.fj57()) {
            rAp6 node = cursor.qjnJ;
            constraintGraph.ejbq(node);
            componentMap.Set(node, null);
          }
        }
      }
      constraintGraph = null;
    }

    /// <summary>
    /// Returns the node itself when no provider exists or it has no entry, so callers always get a
    /// non-null key for a non-null node.
    /// </summary>
    private static object GetOriginal(rAp6 node, IDataProvider originalNodes) {
      if (originalNodes != null) {
        object original = originalNodes.Get(node);
        if (original != null) {
          return original;
        }
      }
      return node;
    }

    internal virtual void StoreNodeIndices(LqyC graph, wqYi layout, bool reserved) {
      IDataProvider infoMap = GetIntegratedComponentsInfo(graph);
      IDataProvider indexMap = graph.ijb7(rlDQ.Rl8G);
      // Does nothing unless layout.t() is true or integrated-component info exists, and the index
      // provider must also accept writes.
      if (!layout.t() && infoMap == null) {
        return;
      }
      IDataAcceptor indices = indexMap as IDataAcceptor;
      if (indices == null) {
        return;
      }
      for (gqJh cursor = graph.Vjbm(); cursor.vj5N(); cursor.fj57()) {
        rAp6 mapped = layout.l(cursor.qjnJ);
        // Nodes that already have an index entry keep it, so when several nodes map to one layout
        // node, the first one visited writes the pair.
        if (mapped != null && indexMap.Get(mapped) == null) {
          vqjC range = layout.BjeZ(mapped);
          indices.Set(mapped, new int[] { range.Hqjn.jjg4(), range.Jqjs.jjg4() });
        }
      }
    }

    /// <summary>
    /// Both adjustments only ever set the flag at index 2 to false and never back to true.
    /// </summary>
    internal virtual void ApplyIntegrationConstraints(LqyC graph, bool enabled) {
      IDataProvider infoMap = GetIntegratedComponentsInfo(graph);
      if (infoMap == null || !enabled) {
        return;
      }
      AdjustToOrderRelations(graph, infoMap);
      AdjustToConstraintGraph(graph, infoMap);
    }

    private static IDataProvider GetIntegratedComponentsInfo(LqyC graph) {
      // The info arrays are looked up on the graph under this fixed string key.
      return graph.ijb7("SubcomponentStage.IntegratedComponentsInfoDpKey");
    }

    private void AdjustToOrderRelations(LqyC graph, IDataProvider infoMap) {
      if (orderRelations == null) {
        return;
      }
      object[][] infos = (object[][]) infoMap.Get(graph);
      if (infos == null || infos.Length == 0) {
        return;
      }
      IDataProvider originalNodes = graph.ijb7(ElHJ.FlHK);
      Bqwq infoByNode = new Bqwq(infos.Length);
      for (int i = 0; i < infos.Length; i++) {
        object[] info = infos[i];
        bool valid = info != null && info[0] != null;
        // Infos whose priority at index 4 is High are left untouched by both adjustment methods.
        bool prioritized = valid && ((tlyo) info[4]).LY9N() == XlDn.High;
        if (valid && !prioritized) {
          rAp6 constrainedNode = (rAp6) info[1];
          // Infos are keyed by the original of the constrained node at index 1; two infos sharing
          // that node leave only the later one.
          infoByNode[GetOriginal(constrainedNode, originalNodes)] = info;
        }
      }
      if (infoByNode.Count == 0) {
        return;
      }

      Lqf3 nodes = new Lqf3(graph.yAmf());
      for (gqJh cursor = graph.Vjbm(); cursor.vj5N(); cursor.fj57()) {
        nodes.Add(GetOriginal(cursor.qjnJ, originalNodes));
      }

      for (int index = 0; index < nodes.Count; index++) {
        object node = nodes[index];
        IList<object> relations = (IList<object>) orderRelations.Get(node);
        if (relations == null) {
          continue;
        }
        bool nodeConstrained = infoByNode.ContainsKey(node);
        IIterator iterator = mqf8.c<object>(relations);
        while (iterator.HasNext()) {
          kq0M entry = (kq0M) iterator.Next();
          object other = entry.c();
          sbyte relation = entry.b();
          bool otherConstrained = infoByNode.ContainsKey(other);
          // Pairs where neither side is constrained, and self-relations, cannot affect any flag.
          if (!(nodeConstrained || otherConstrained) || node.Equals(other)) {
            continue;
          }
          // With relation 1 or -1 and exactly one constrained side, the flag clears when the other
          // side is that info's node at index 0. Example: info with node R at index 0 and C at
          // index 1; a relation from C to R of value 1 sets index 2 to false.
          if (relation == 1 || relation == -1) {
            if (nodeConstrained ^ otherConstrained) {
              object unconstrained = nodeConstrained ? other : node;
              object[] info = nodeConstrained ? (object[]) infoByNode[node] : (object[]) infoByNode[other];
              object representative = info[0];
              if (unconstrained.Equals(GetOriginal((rAp6) representative, originalNodes))) {
                info[2] = false;
              }
            }
          } else if ((relation == 2 || relation == -2) && nodeConstrained) {
            object[] info = (object[]) infoByNode[node];
            if (!false.Equals(info[2]) && !HasRelation(relation, (rAp6) info[0], originalNodes)) {
              info[2] = false;
            }
          }
        }
      }
    }

    /// <summary>
    /// Compares only the relation value and ignores the other end of each entry.
    /// </summary>
    private bool HasRelation(sbyte relation, rAp6 node, IDataProvider originalNodes) {
      IList<object> relations = (IList<object>) orderRelations.Get(GetOriginal(node, originalNodes));
      if (relations != null) {
        IIterator iterator = mqf8.c<object>(relations);
        while (iterator.HasNext()) {
          if (relation == ((kq0M) iterator.Next()).b()) {
            return true;
          }
        }
      }
      return false;
    }

    private void AdjustToConstraintGraph(LqyC graph, IDataProvider infoMap) {
      object[][] infos = (object[][]) infoMap.Get(graph);
      if (infos == null || infos.Length == 0 || constraintGraph == null) {
        return;
      }
      IDataProvider originalNodes = graph.ijb7(ElHJ.FlHK);
      IDictionary<object, object> representatives =
          (IDictionary<object, object>) constraintGraph.ijb7(vqP2.NqPb).Get(graph);
      NqCc components = (NqCc) constraintGraph.ijb7(vqP2.BqPi);
      if (representatives == null || components == null) {
        return;
      }
      for (int i = 0; i < infos.Length; i++) {
        object[] info = infos[i];
        bool valid = info != null && info[0] != null;
        bool prioritized = valid && ((tlyo) info[4]).LY9N() == XlDn.High;
        if (!valid || prioritized) {
          continue;
        }
        // Both info nodes are translated to their representatives in the constraint graph through
        // their originals.
        rAp6 first = (rAp6) representatives[GetOriginal((rAp6) info[0], originalNodes)];
        rAp6 second = (rAp6) representatives[GetOriginal((rAp6) info[1], originalNodes)];
        // Representatives that lie in different components always clear the flag.
        if (second != null && components.Get(second) != null && first != null
            && components.Get(second) != components.Get(first)) {
          info[2] = false;
          continue;
        }
        sbyte relation = GetEdgeRelation(constraintGraph, first, second);
        if (relation == -1) {
          info[2] = false;
          continue;
        }
        // Relation 1 clears the flag when Vqwk accepts the value at index 3, relation 2 clears it
        // when Vqwk rejects it, and relation 0 leaves it as is.
        bool oppositeValid = gqw7.Vqwk((IConvertible) info[3]);
        if (relation == 1 & oppositeValid) {
          info[2] = false;
        } else if (relation == 2 && !oppositeValid) {
          info[2] = false;
        }
      }
    }

    /**
     * @return 1 if an edge leads from second to first,
     *         2 if an edge leads from first to second,
     *         -1 if both exist,
     *         0 otherwise
     */
    private static sbyte GetEdgeRelation(zaldaNia.Algorithms.Graph graph, rAp6 first, rAp6 second) {
      // A null node yields 0 before the graph membership check, so only non-null nodes can trigger
      // the exception.
      if (first == null || second == null) {
        return 0;
      }
      if (first.Graph != graph || second.Graph != graph) {
        throw new ArgumentException("Both nodes must have representative in constraintGraph");
      }
      bool toSecond = false;
      bool fromSecond = false;
      // Scans the edges from BApE for one whose target is second, then the edges from mApB for one
      // whose source is second; each scan stops at its first match.
      for (fqJR cursor = first.BApE(null); cursor.vj5N(); cursor.fj57()) {
        if (cursor.SjnK.Target == second) {
          toSecond = true;
          break;
        }
      }
      for (fqJR cursor = first.mApB(null); cursor.vj5N(); cursor.fj57()) {
        if (cursor.SjnK.Source == second) {
          fromSecond = true;
          break;
        }
      }
      if (fromSecond & toSecond) return -1;
      if (fromSecond) return 1;
      if (toSecond) return 2;
      return 0;
    }

    public IntegrationSupport() {
    }
  }
}
