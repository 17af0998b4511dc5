using zaldaNia.Support.Annotations;
using System;
using System.Collections.Generic;
using zaldaNia.Support;
namespace zaldaNia.jalsaTro.UI.Model
{
    /// <summary>
    /// Provides various extension methods that make it easier to work with <see cref="IHierarchy{T}"/> instances.
    /// </summary>
    #pragma warning disable 1591
    public static class HierarchyExtensions
    {
        ///<summary>
        /// Returns all elements of the hierarchy including child elements.
        ///</summary>
        public static IEnumerable<T> Elements<T>([NotNull] this IHierarchy<T> hierarchy) 
			where T : class {
            // The root itself is not part of the returned elements.
            return hierarchy.GetDescendants(hierarchy.Root);
        }

        /// <summary>
        /// Returns all children of given node including the children's children.
        /// </summary>
        ///<param name="hierarchy">The hierarchy the node is contained in.</param>
        /// <param name="root">The node from which all children should be searched.</param>
        public static IEnumerable<T> GetDescendants<T>([NotNull] this IHierarchy<T> hierarchy, T root) 
			where T : class {
            List<T> result = new List<T>();
            List<T> toDo = new List<T>();
            // The walk is depth-first with an explicit stack, so deep hierarchies cannot overflow
            // the call stack. Items are produced in pre-order, with siblings visited last to
            // first.
            toDo.AddRange(hierarchy.GetChildren(root));
            while (toDo.Count > 0) {
                T current = toDo[toDo.Count - 1];
                toDo.RemoveAt(toDo.Count - 1);
                result.Add(current);
                if (!hierarchy.IsLeaf(current)) {
                    // only process groups that actually have children
                    if (hierarchy.GetChildCount(current) > 0) {
                        toDo.AddRange(hierarchy.GetChildren(current));
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the path from the given item up to, but excluding, the root.
        /// If the item is the root itself, a list containing only the root is returned.
        /// </summary>
        ///<param name="hierarchy">The hierarchy the node is contained in.</param>
        /// <param name="item">The node.</param>
        /// <remarks>
        /// The exception for <see cref="ArgumentOutOfRangeException"/> is only thrown if the node does not
        /// belong to the hierarchy.
        /// </remarks>
        [NotNull]
        public static IList<T> GetPathToRoot<T>([NotNull] this IHierarchy<T> hierarchy, T item) 
			where T : class {
            if (item == hierarchy.Root) {
                // For the root, the list contains only the root, which differs from the rule that
                // the root is excluded for every other item.
                return new SingletonList<T>(item);
            }
            if (!hierarchy.Contains(item)) {
                throw new ArgumentOutOfRangeException("item", "Item is not contained in the hierarchy.");            
            }

            // The result starts with the item itself and ends with the topmost ancestor below the
            // root.
            List<T> result = new List<T>();
            do {
                result.Add(item);
                item = hierarchy.GetParent(item);
            } while (item != hierarchy.Root);

            return result;
        }

        /// <summary>
        /// Returns all children of given node including the children's children,
        /// with the deepest elements first.
        /// </summary>
        ///<param name="hierarchy">The hierarchy the node is contained in.</param>
        ///<param name="root">The node from which all children should be searched.</param>
        public static IEnumerable<T> GetDescendantsBottomUp<T>([NotNull] this IHierarchy<T> hierarchy, T root) 
			where T : class {
            List<T> result = new List<T>();
            List<T> toDo = new List<T>();
            toDo.AddRange(hierarchy.GetChildren(root));
            while (toDo.Count > 0) {
                T current = toDo[toDo.Count - 1];
                toDo.RemoveAt(toDo.Count - 1);
                result.Add(current);
                if (!hierarchy.IsLeaf(current)) {
                    // only process groups that actually have children
                    if (hierarchy.GetChildCount(current) > 0) {
                        toDo.AddRange(hierarchy.GetChildren(current));
                    }
                }
            }
            // Reversing the pre-order walk puts every child before all of its ancestors, which
            // lets callers fit groups from the innermost outward.
            result.Reverse();
            return result;
        }

        /// <summary>
        /// Returns <code>true</code> if <code>node</code> is a descendant
        /// of <code>parent</code>. A node is not a descendant of itself.
        /// </summary>
        public static bool IsDescendantOf<T>([NotNull] this IHierarchy<T> hierarchy, T node, T parent) 
			where T : class {
            // A node is never its own descendant.
            if (node == parent) {
                return false;
            }
            T root = hierarchy.Root;
            // The walk stops at the root.
            while (node != root) {
                if (node == parent) {
                    return true;
                }
                node = hierarchy.GetParent(node);
            }
            // This is reached only once node has become the root, so it returns true exactly when
            // parent is the root. Every other node counts as a descendant of the root, but the
            // root itself does not, as the check at the top shows.
            return node == parent;
        }

        ///<summary>
        /// Returns the least common ancestor node of the given items.
        ///</summary>
        ///<remarks>This method runs in O(k*n) where k is the number of items in the hierarchy and
        /// n is the item with the most ancestors.</remarks>
        ///<param name="hierarchy">The hierarchy the items are contained in.</param>
        ///<param name="items">Specifies the items to determine the least common ancestor for.</param>
        ///<returns>The root if all items are contained in different roots; the least common ancestor of all items otherwise.</returns>
        public static T GetNearestCommonAncestor<T>([NotNull] this IHierarchy<T> hierarchy, params T[] items) 
			where T : class {
            return hierarchy.GetNearestCommonAncestor(((IEnumerable<T>) items).GetEnumerator());
        }

        ///<summary>
        ///Returns the least common ancestor node of the given items.
        ///</summary>
        /// <remarks>This method runs in O(k*n) where k is the number of items in the hierarchy and
        /// n is the item with the most ancestors.</remarks>
        ///<param name="hierarchy">The hierarchy the items are contained in.</param>
        ///<param name="items">Specifies the items to determine the least common ancestors for.</param>
        /// <returns>The root if all items are contained in different roots; the least common ancestor of all items otherwise.</returns>
        public static T GetNearestCommonAncestor<T>([NotNull] this IHierarchy<T> hierarchy, IEnumerator<T> items) 
			where T : class {
            // Parents whose path up to the current candidate has already been walked are
            // remembered, so later items with the same parent are skipped.
            ICollection<T> processed = new zaldaNia.Support.HashSet<T>();
            T root = hierarchy.Root;
            // The list is ordered from the nearest ancestor of the first item up to the root, so
            // ancestors[0] is always the current common candidate.
            List<T> ancestors = new List<T>();

            if (items.MoveNext()) {
                // determine parent of first item
                T parent = hierarchy.GetParent(items.Current);
                // An item directly under the root makes the root the only common ancestor, so the
                // search ends immediately.
                if (parent == root) {
                    return root;
                }

                // add all ancestors up to and including the root
                T current = parent;
                while (current != root) {
                    ancestors.Add(current);
                    current = hierarchy.GetParent(current);
                }
                ancestors.Add(root);
                processed.Add(parent);

                // process all other items
                while (items.MoveNext()) {
                    T item = items.Current;
                    T itemParent = hierarchy.GetParent(item);
                    if (itemParent == root) {
                        return root;
                    }
                    if (processed.Contains(itemParent)) {
                        // ancestors list already contains a path to this element
                        // we are done for this element
                        continue;
                    }
                    int index;
                    // The walk climbs until it meets the candidate chain. This always ends because
                    // the root is the last entry of ancestors.
                    while ((index = ancestors.IndexOf(itemParent)) < 0) {
                        processed.Add(itemParent);
                        itemParent = hierarchy.GetParent(itemParent);
                    }
                    if (index > 0) {
                        // Dropping the entries before the match makes the meeting point the new
                        // nearest candidate. For example, with a chain [A,B,C,root] and a match at
                        // B (index 1), the chain becomes [B,C,root].
                        ancestors.RemoveRange(0, index);
                    }
                }
                return ancestors[0];
            }

            // An empty sequence of items yields the root.
            return hierarchy.Root;
        }
    }
    #pragma warning restore 1591
}
