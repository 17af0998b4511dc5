/*
 * Classifies graph model items into GraphItemTypes flags and tests single items or whole
 * collections against a flag mask. GetItemType maps one item to one flag by checking its
 * interfaces; the GetItemTypes overloads OR those flags over a sequence, and Is, MatchesExactly,
 * Contains and ContainsNone compare that result with the mask given.
 */
namespace zaldaNia.jalsaTro.UI.Model
{
    public static class GraphItemTypeExtensions
    {
        /// <summary>
        /// Interfaces are tested in a fixed order, so an item implementing several gets the first
        /// match: an object that is both IBend and INode reports Bend. Items matching none,
        /// including null, give None.
        /// </summary>
        public static GraphItemTypes GetItemType(zaldaNia.Canvas.Model.IModelItem item)
        {
            if (item is IBend)
            {
                return GraphItemTypes.Bend;
            }
            else if (item is INode)
            {
                return GraphItemTypes.Node;
            }
            else if (item is IEdge)
            {
                return GraphItemTypes.Edge;
            }
            else if (item is IPort)
            {
                return GraphItemTypes.Port;
            }
            else if (item is ILabel)
            {
                // a label
                // check for node labels
                var owner = ((ILabel) item).Owner;
                // Labels are split by their owner: a node owner gives NodeLabel, an edge owner
                // gives EdgeLabel, and any other owner, including null, gives the generic Label.
                if (owner is INode)
                {
                    return GraphItemTypes.NodeLabel;
                }
                else if (owner is IEdge)
                {
                    return GraphItemTypes.EdgeLabel;
                }
                else
                {
                    return GraphItemTypes.Label;
                }
            }
            else
            {
                return GraphItemTypes.None;
            }
        }


        public static bool Is(this GraphItemTypes type, zaldaNia.Canvas.Model.IModelItem item)
        {
            // A null item counts only as None, so None.Is(null) is true and every other mask gives
            // false; a non-null item matches when its flag shares any bit with the mask.
            if (item == null)
            {
                return type == GraphItemTypes.None;
            }
            return (GetItemType(item) & type) != 0;
        }


        /// <summary>
        /// Uses equality with the collected flags, so {node, edge} matches Node|Edge but not Node
        /// alone, and an empty sequence matches exactly None.
        /// </summary>
        public static bool MatchesExactly(this GraphItemTypes types, System.Collections.Generic.IEnumerable<zaldaNia.Canvas.Model.IModelItem> items)
        {
            return GetItemTypes(items) == types;
        }

        /// <summary>
        /// True when some item's flag overlaps the mask; {node, edge} with mask Node gives true.
        /// </summary>
        public static bool Contains(this GraphItemTypes types, System.Collections.Generic.IEnumerable<zaldaNia.Canvas.Model.IModelItem> items)
        {
            return (GetItemTypes(items) & types) != 0;
        }


        /// <summary>
        /// The negation of Contains: true when no item's flag overlaps the mask.
        /// </summary>
        public static bool ContainsNone(this GraphItemTypes types, System.Collections.Generic.IEnumerable<zaldaNia.Canvas.Model.IModelItem> items)
        {
            return (GetItemTypes(items) & types) == 0;
        }


        /// <summary>
        /// The enumerator overloads read from the caller's enumerator at its current position,
        /// consuming it without disposing it, so it cannot be reused afterwards without a reset.
        /// </summary>
        public static bool MatchesExactly(this GraphItemTypes types, System.Collections.Generic.IEnumerator<zaldaNia.Canvas.Model.IModelItem> items)
        {
            return GetItemTypes(items) == types;
        }

        public static bool Contains(this GraphItemTypes types, System.Collections.Generic.IEnumerator<zaldaNia.Canvas.Model.IModelItem> items)
        {
            return (GetItemTypes(items) & types) != 0;
        }


        public static bool ContainsNone(this GraphItemTypes types, System.Collections.Generic.IEnumerator<zaldaNia.Canvas.Model.IModelItem> items)
        {
            return (GetItemTypes(items) & types) == 0;
        }

        public static bool MatchesExactly(this GraphItemTypes types, System.Collections.IEnumerator items)
        {
            return GetItemTypes(items) == types;
        }

        public static bool Contains(this GraphItemTypes types, System.Collections.IEnumerator items)
        {
            return (GetItemTypes(items) & types) != 0;
        }

        public static bool ContainsNone(this GraphItemTypes types, System.Collections.IEnumerator items)
        {
            return (GetItemTypes(items) & types) == 0;
        }


        /// <summary>
        /// Disposes the enumerator it creates, and stops reading once the accumulated flags equal
        /// All, so later items are not examined.
        /// </summary>
        public static GraphItemTypes GetItemTypes(System.Collections.Generic.IEnumerable<zaldaNia.Canvas.Model.IModelItem> items)
        {
            var type = GraphItemTypes.None;
            using (var enumerator = items.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    var item = enumerator.Current;
                    type |= GetItemType(item);
                    if (type == GraphItemTypes.All)
                    {
                        break;
                    }
                }
            }
            return type;
        }

        public static GraphItemTypes GetItemTypes(System.Collections.Generic.IEnumerator<zaldaNia.Canvas.Model.IModelItem> items)
        {
            var type = GraphItemTypes.None;
            while (items.MoveNext())
            {
                var item = items.Current;
                type |= GetItemType(item);
                if (type == GraphItemTypes.All)
                {
                    break;
                }
            }
            return type;
        }


        public static GraphItemTypes GetItemTypes(System.Collections.IEnumerator items)
        {
            var type = GraphItemTypes.None;
            while (items.MoveNext())
            {
                // Elements that are not IModelItem, including null, are skipped rather than
                // counted.
                var item = items.Current as zaldaNia.Canvas.Model.IModelItem;
                if (item != null)
                {
                    type |= GetItemType(item);
                    if (type == GraphItemTypes.All)
                    {
                        break;
                    }
                }
            }
            return type;
        }
    }
}
