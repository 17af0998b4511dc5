namespace GraphLayout {
   using System;
   using System.Collections.Generic;
   using zaldaNia.Graph;
   /// <summary>
   /// Defines a user-defined sequence of nodes and edges.
   /// </summary>
   /// <remarks>
   /// <para>
   /// Items can be placed before or after other items, or at the start or end of the sequence.
   /// </para>
   /// <para>
   /// In addition, items can be ordered by their <see cref="SortKeys" />: items with a greater key
   /// are placed after the items with the next smaller key.
   /// </para>
   /// </remarks>
   public class ItemOrderingConstraints : LayoutBindingBase
   {
      private readonly List<MoveRequest> requests = new List<MoveRequest>();
      private DataMap<GraphCore.GraphElement, IComparable> sortKeys;

      /// <summary>
      /// Adds a "before" relation: <paramref name="beforeItem" /> is placed before <paramref name="item" />.
      /// </summary>
      /// <param name="item">The item to insert the <paramref name="beforeItem" /> before.</param>
      /// <param name="beforeItem">The item to be inserted before the <paramref name="item" />.</param>
      public void MoveBefore([GraphCore.NotNull] GraphCore.GraphElement item, [GraphCore.NotNull] GraphCore.GraphElement beforeItem)
      {
         // MoveRequest is always built as (first, second); here beforeItem is stored first.
         requests.Add(new MoveRequest(beforeItem, item));
      }

      /// <summary>
      /// Adds an "after" relation: <paramref name="afterItem" /> is placed after <paramref name="item" />.
      /// </summary>
      /// <param name="item">The item to insert the <paramref name="afterItem" /> after.</param>
      /// <param name="afterItem">The item to be inserted after the <paramref name="item" />.</param>
      public void MoveAfter([GraphCore.NotNull] GraphCore.GraphElement item, [GraphCore.NotNull] GraphCore.GraphElement afterItem)
      {
         requests.Add(new MoveRequest(item, afterItem));
      }

      /// <summary>
      /// Places the item at the end of the sequence.
      /// </summary>
      /// <param name="item">The item to be placed.</param>
      public void MoveToEnd([GraphCore.NotNull] GraphCore.GraphElement item)
      {
         requests.Add(new MoveRequest(item, null));
      }

      /// <summary>
      /// Places the item at the start of the sequence.
      /// </summary>
      /// <param name="item">The item to be placed.</param>
      public void MoveToStart([GraphCore.NotNull] GraphCore.GraphElement item)
      {
         requests.Add(new MoveRequest(null, item));
      }

      /// <summary>
      /// Clears this instance.
      /// </summary>
      public void ClearPending()
      {
         requests.Clear();
      }

      /// <summary>
      /// Specifies keys that order the nodes and edges.
      /// </summary>
      /// <remarks>
      /// Items without a key are not ordered by key.
      /// </remarks>
      [GraphCore.NotNull]
      public DataMap<GraphCore.GraphElement, IComparable> SortKeys
      {
         get
         {
            return sortKeys ?? (sortKeys = new DataMap<GraphCore.GraphElement, IComparable>());
         }
         set
         {
            sortKeys = value;
         }
      }

      internal override void ApplyLayout(LayoutGraphAdapter adapter, AlgorithmCore.ArchiveScope scope, AlgorithmCore.GraphLayoutData layoutData)
      {
         // Skips everything when no request was recorded and SortKeys was never read or assigned.
         if (requests.Count == 0 && sortKeys == null)
         {
            return;
         }
         // Reuses the scope when it is a LayoutFactory, otherwise creates a factory just for this
         // constraint set.
         AlgorithmCore.LayoutFactory factory = scope as AlgorithmCore.LayoutFactory ?? new AlgorithmCore.LayoutFactory();
         AlgorithmCore.SequenceConstraintSet constraints = factory.u0bf(null);
         foreach (MoveRequest request in requests)
         {
            // A request with a null second item came from MoveToEnd and one with a null first item
            // from MoveToStart; MoveToEnd is checked first, so a request with both items null is
            // treated as a move to the end.
            if (request.GetAfter() == null)
            {
               constraints.OSlY(request.GetBefore());
            }
            else if (request.GetBefore() == null)
            {
               constraints.cSlt(request.GetAfter());
            }
            else
            {
               constraints.OSlh(request.GetBefore(), request.GetAfter());
            }
         }
         GraphCore.IGraph graph = adapter.AdaptedGraph;
         // Nodes and edges are ordered together, so the array holds every node followed by every
         // edge.
         int count = graph.j0l1().Count + graph.USoA().Count;
         if (sortKeys != null && count > 0)
         {
            GraphCore.EdgeBoundMap<GraphCore.GraphElement, IComparable> keys = sortKeys.CreateMapping();
            GraphCore.GraphElement[] items = new GraphCore.GraphElement[count];
            var index = 0;
            foreach (INode node in graph.j0l1())
            {
               items[index++] = node;
            }
            foreach (GraphCore.IEdge edge in graph.USoA())
            {
               items[index++] = edge;
            }
            // Keyless items are sorted to the end, so the loop can stop at the first item without
            // a key.
            AlgorithmCore.scsG.a(items, new ItemKeyComparer(keys));
            index = 0;
            List<GraphCore.GraphElement> previousGroup = new List<GraphCore.GraphElement>(), currentGroup = new List<GraphCore.GraphElement>();
            IComparable lastKey = null;
            while (index < count)
            {
               GraphCore.GraphElement item = items[index++];
               IComparable key = keys[item];
               if (key == null)
               {
                  break;
               }
               // A strictly greater key starts a new group; each item gets a before relation from
               // every item of the previous key group only. Example: keys 1,2,2 give two relations
               // from the key-1 item.
               if (lastKey != null && key.CompareTo(lastKey) > 0)
               {
                  // A new list is allocated per group instead of being recycled as in the node
                  // ordering.
                  previousGroup = currentGroup;
                  currentGroup = new List<GraphCore.GraphElement>();
               }
               lastKey = key;
               currentGroup.Add(item);
               foreach (GraphCore.GraphElement earlierItem in previousGroup)
               {
                  constraints.OSlh(earlierItem, item);
               }
            }
         }
         LayoutBindingBase.ApplySettings<object>(adapter, AlgorithmCore.LayoutFactory.uwD8, constraints.XSlA());
      }

      /// <summary>A pair of items where the first is placed before the second.</summary>
      private class MoveRequest
      {
         private GraphCore.GraphElement before;
         private GraphCore.GraphElement after;

         /// <summary>Gets the item placed first.</summary>
         /// <returns>The item placed first.</returns>
         public GraphCore.GraphElement GetBefore()
         {
            return before;
         }

         private void SetBefore(GraphCore.GraphElement value)
         {
            before = value;
         }

         /// <summary>Gets the item placed second.</summary>
         /// <returns>The item placed second.</returns>
         public GraphCore.GraphElement GetAfter()
         {
            return after;
         }

         private void SetAfter(GraphCore.GraphElement value)
         {
            after = value;
         }

         public MoveRequest(GraphCore.GraphElement before, GraphCore.GraphElement after)
         {
            SetBefore(before);
            SetAfter(after);
         }
      }

      /// <summary>Orders items by their keys; items without a key come last.</summary>
      private class ItemKeyComparer : IComparer<object>
      {
         private readonly GraphCore.EdgeBoundMap<GraphCore.GraphElement, IComparable> keys;

         public ItemKeyComparer(GraphCore.EdgeBoundMap<GraphCore.GraphElement, IComparable> keys)
         {
            this.keys = keys;
         }

         /// <summary>
         /// Keyless items sort last and compare equal to each other; keyed items are ordered by the
         /// key's own CompareTo.
         /// </summary>
         public int Compare(object first, object second)
         {
            IComparable firstKey = keys[first as GraphCore.GraphElement];
            IComparable secondKey = keys[second as GraphCore.GraphElement];
            if (firstKey == null)
            {
               return secondKey == null ? 0 : 1;
            }
            return secondKey != null ? firstKey.CompareTo(secondKey) : -1;
         }
      }
   }
}
