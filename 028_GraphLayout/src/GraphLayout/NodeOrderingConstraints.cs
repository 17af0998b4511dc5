namespace GraphLayout {

   using System;
   using System.Collections.Generic;
   using System.Linq;
   using zaldaNia.Graph;

   /// <summary>
   /// Defines user-defined layering of nodes.
   /// </summary>
   /// <remarks>
   /// <para>
   /// Nodes can be placed above, below or in the same layer as other nodes, or in the first or last layer.
   /// </para>
   /// <para>
   /// In addition, nodes can be layered by their <see cref="SortKeys" />: nodes with a greater key
   /// are placed below the nodes with the next smaller key.
   /// </para>
   /// </remarks>
   public class NodeOrderingConstraints : LayoutBindingBase
   {
      private readonly List<IPlacementCommand> commands = new List<IPlacementCommand>();
      private DataMap<INode, IComparable> sortKeys;

      /// <summary>
      /// Adds a "below" relation: <paramref name="belowNode" /> is placed below <paramref name="referenceNode" />.
      /// </summary>
      /// <param name="referenceNode">The node to insert the <paramref name="belowNode" /> below.</param>
      /// <param name="belowNode">The node to be inserted below the <paramref name="referenceNode" />.</param>
      /// <param name="minDistance">The minimum layer distance.</param>
      /// <param name="weight">The weight of the relation.</param>
      public void PlaceBelow([GraphCore.NotNull] INode referenceNode, [GraphCore.NotNull] INode belowNode, int minDistance = 1, int weight = 0)
      {
         if (referenceNode == null)
         {
            throw new ArgumentNullException("referenceNode");
         }
         if (belowNode == null)
         {
            throw new ArgumentNullException("belowNode");
         }
         commands.Add(new BelowPlacement(referenceNode, belowNode, minDistance, weight));
      }

      /// <summary>
      /// Adds an "above" relation: <paramref name="aboveNode" /> is placed above <paramref name="referenceNode" />.
      /// </summary>
      /// <param name="referenceNode">The node to insert the <paramref name="aboveNode" /> above.</param>
      /// <param name="aboveNode">The node to be inserted above the <paramref name="referenceNode" />.</param>
      /// <param name="minDistance">The minimum layer distance.</param>
      /// <param name="weight">The weight of the relation.</param>
      public void PlaceAbove([GraphCore.NotNull] INode referenceNode, [GraphCore.NotNull] INode aboveNode, int minDistance = 1, int weight = 0)
      {
         if (referenceNode == null)
         {
            throw new ArgumentNullException("referenceNode");
         }
         if (aboveNode == null)
         {
            throw new ArgumentNullException("aboveNode");
         }
         // Stored as a below relation with the arguments swapped, so the reference node is the one
         // placed below aboveNode.
         commands.Add(new BelowPlacement(aboveNode, referenceNode, minDistance, weight));
      }

      /// <summary>
      /// Adds a "same" relation: both nodes are placed in the same layer.
      /// </summary>
      /// <param name="referenceNode">First node that should be in the same layer.</param>
      /// <param name="sameLayerNode">Second node that should be in the same layer.</param>
      public void PlaceInSameLayer([GraphCore.NotNull] INode referenceNode, [GraphCore.NotNull] INode sameLayerNode)
      {
         if (referenceNode == null)
         {
            throw new ArgumentNullException("referenceNode");
         }
         if (sameLayerNode == null)
         {
            throw new ArgumentNullException("sameLayerNode");
         }
         commands.Add(new SameLayerPlacement(referenceNode, sameLayerNode));
      }

      /// <summary>
      /// Places <paramref name="node" /> in the first layer.
      /// </summary>
      /// <param name="node">Node whose layer is to be changed.</param>
      public void PlaceFirst([GraphCore.NotNull] INode node)
      {
         if (node == null)
         {
            throw new ArgumentNullException("node");
         }
         commands.Add(new FirstPlacement(node));
      }

      /// <summary>
      /// Places <paramref name="node" /> in the last layer.
      /// </summary>
      /// <param name="node">Node whose layer is to be changed.</param>
      public void PlaceLast([GraphCore.NotNull] INode node)
      {
         if (node == null)
         {
            throw new ArgumentNullException("node");
         }
         commands.Add(new LastPlacement(node));
      }

      /// <summary>
      /// Resets the layering.
      /// </summary>
      public void Clear()
      {
         commands.Clear();
      }

      /// <summary>
      /// Specifies keys that order the nodes into consecutive layers.
      /// </summary>
      /// <remarks>
      /// Nodes without a key are not layered by key.
      /// </remarks>
      [GraphCore.NotNull]
      public DataMap<INode, IComparable> SortKeys
      {
         get
         {
            return sortKeys ?? (sortKeys = new DataMap<INode, IComparable>());
         }
         set
         {
            sortKeys = value;
         }
      }

      /// <summary>
      /// Runs before a layout; does nothing when no command was recorded and SortKeys was never
      /// read or assigned, so an untouched instance adds no constraint set to the adapter.
      /// </summary>
      internal override void ApplyLayout(LayoutGraphAdapter adapter, AlgorithmCore.ArchiveScope scope, AlgorithmCore.GraphLayoutData layoutData)
      {
         // Reading SortKeys alone creates an empty map, which makes sortKeys non-null and forces
         // the key pass below even when no node has a key.
         if (commands.Count == 0 && sortKeys == null)
         {
            return;
         }
         // Reuses the scope when it is a LayoutFactory so the constraint set comes from the same
         // factory as the rest of the layout; otherwise a fresh factory is used.
         AlgorithmCore.LayoutFactory factory = scope as AlgorithmCore.LayoutFactory ?? new AlgorithmCore.LayoutFactory();
         AlgorithmCore.LayerConstraintSet constraints = factory.q0bd(null);
         // Recorded commands are replayed in the order they were added, before any key-derived
         // relations.
         foreach (IPlacementCommand command in commands)
         {
            command.Apply(constraints);
         }
         GraphCore.IGraph graph = adapter.AdaptedGraph;
         int count = graph.j0l1().Count;
         // An empty graph skips the key pass, so an empty node array is never sorted.
         if (sortKeys != null && count > 0)
         {
            GraphCore.EdgeBoundMap<INode, IComparable> keys = sortKeys.CreateMapping();
            INode[] nodes = graph.j0l1().ToArray();
            // NodeKeyComparer puts keyless nodes after all keyed nodes, which lets the loop stop
            // at the first null key.
            AlgorithmCore.scsG.a(nodes, new NodeKeyComparer(keys));
            List<INode> previousLayer = new List<INode>();
            List<INode> currentLayer = new List<INode>();
            IComparable lastKey = null;
            int index = 0;
            // Walks the sorted nodes, grouping equal keys into one layer; each node is placed
            // below every node of the previous key group only, not of all earlier groups. Example:
            // keys 1,1,2,3 give the two key-1 nodes above the key-2 node, and the key-2 node above
            // the key-3 node.
            while (index < count)
            {
               INode node = nodes[index];
               IComparable key = keys[node];
               // Every later node is keyless as well, since the sort moved them all to the end.
               if (key == null)
               {
                  break;
               }
               // A strictly greater key starts a new layer; keys that compare equal stay in the
               // current one.
               if (lastKey != null && key.CompareTo(lastKey) > 0)
               {
                  // The old previous list is cleared and reused as the new current list, so only
                  // two lists are ever allocated.
                  List<INode> recycled = previousLayer;
                  recycled.Clear();
                  previousLayer = currentLayer;
                  currentLayer = recycled;
               }
               lastKey = key;
               currentLayer.Add(node);
               if (previousLayer.Count > 0)
               {
                  foreach (INode upperNode in previousLayer)
                  {
                     // Uses the shorter USlp overload; minimum distance and weight are left to its
                     // defaults rather than the ones PlaceBelow records.
                     constraints.USlp(upperNode, node);
                  }
               }
               index++;
            }
         }
         LayoutBindingBase.ApplySettings<object>(adapter, AlgorithmCore.LayoutFactory.QwDa, constraints.XSlA());
      }

      /// <summary>Places one node below a reference node.</summary>
      private class BelowPlacement : IPlacementCommand
      {
         private INode referenceNode;
         private INode belowNode;
         private int minDistance;
         private int weight;

         public BelowPlacement([GraphCore.NotNull] INode referenceNode, [GraphCore.NotNull] INode belowNode, int minDistance, int weight)
         {
            this.referenceNode = referenceNode;
            this.belowNode = belowNode;
            this.minDistance = minDistance;
            this.weight = weight;
         }

         public void Apply([GraphCore.NotNull] AlgorithmCore.LayerConstraintSet constraints)
         {
            constraints.USlp(referenceNode, belowNode, minDistance, weight);
         }
      }

      /// <summary>Places two nodes in the same layer.</summary>
      private class SameLayerPlacement : IPlacementCommand
      {
         private readonly INode firstNode;
         private readonly INode secondNode;

         public SameLayerPlacement([GraphCore.NotNull] INode firstNode, [GraphCore.NotNull] INode secondNode)
         {
            this.firstNode = firstNode;
            this.secondNode = secondNode;
         }

         public void Apply([GraphCore.NotNull] AlgorithmCore.LayerConstraintSet constraints)
         {
            constraints.lSlD(firstNode, secondNode);
         }
      }

      /// <summary>Places a node in the first layer.</summary>
      private class FirstPlacement : IPlacementCommand
      {
         private readonly INode node;

         public FirstPlacement([GraphCore.NotNull] INode node)
         {
            this.node = node;
         }

         public void Apply([GraphCore.NotNull] AlgorithmCore.LayerConstraintSet constraints)
         {
            constraints.DSlm(node);
         }
      }

      /// <summary>Places a node in the last layer.</summary>
      private class LastPlacement : IPlacementCommand
      {
         private readonly INode node;

         public LastPlacement([GraphCore.NotNull] INode node)
         {
            this.node = node;
         }

         public void Apply([GraphCore.NotNull] AlgorithmCore.LayerConstraintSet constraints)
         {
            constraints.CSls(node);
         }
      }

      /// <summary>A recorded layering constraint.</summary>
      private interface IPlacementCommand
      {
         /// <summary>Adds the constraint to the given set.</summary>
         /// <param name="constraints">The constraint set.</param>
         void Apply(AlgorithmCore.LayerConstraintSet constraints);
      }

      /// <summary>Orders nodes by their keys; nodes without a key come last.</summary>
      private class NodeKeyComparer : IComparer<object>
      {
         private readonly GraphCore.EdgeBoundMap<INode, IComparable> keys;

         public NodeKeyComparer([GraphCore.NotNull] GraphCore.EdgeBoundMap<INode, IComparable> keys)
         {
            this.keys = keys;
         }

         /// <summary>
         /// Keyless items sort after keyed ones and compare equal to each other; keyed pairs use
         /// the key's own CompareTo, so keys of mixed types can throw.
         /// </summary>
         public int Compare(object first, object second)
         {
            IComparable firstKey = keys[first as INode];
            IComparable secondKey = keys[second as INode];
            if (firstKey == null)
            {
               return secondKey == null ? 0 : 1;
            }
            return secondKey != null ? firstKey.CompareTo(secondKey) : -1;
         }
      }
   }
}
