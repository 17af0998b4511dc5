/*
 * Keeps items in a quad tree over a fixed rectangle so that the stored items overlapping a given
 * item can be found without checking every item. Insert walks down from the root while the item
 * meets exactly one child region, stores it at the node where it stops, and splits a leaf once it
 * holds more items than the capacity. GetIntersections walks only the nodes whose regions the
 * queried item meets. It keeps the last answer in a one-entry cache, which Insert and Clear reset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using JetBrains.Annotations;
using JetBrains.UI.Extensions;

namespace JetBrains.dotCover.Interactive.Presentation.HotSpots.Views.TagCloudControl.QuadTree
{
    internal class QuadTree<T> where T : IIntersectable<T>
    {
        private readonly QuadTreeNode<T> myRootNode;
        private readonly int myNodeCapacity;
        /// <summary>
        /// Cache of the last query: the key is the item asked about and the value is its result
        /// list. The default entry has a null Value, and GetIntersections treats that as no cached
        /// answer. It must be reset on every change, or a stale list would be returned.
        /// </summary>
        private KeyValuePair<T, IList<T>> myIntersectionsCache = default(KeyValuePair<T, IList<T>>);


        /// <summary>
        /// The bounds are fixed when the tree is built, so the setter always throws.
        /// </summary>
        public Rect BoundingRect { get { return myRootNode.BoundingRect; } set { throw new NotSupportedException(); }}


        /// <summary>
        /// A leaf splits on the insert that takes it past nodeCapacity; with capacity 4, the fifth
        /// item stored in a leaf triggers the split.
        /// </summary>
        public QuadTree(Rect boundingRect, int nodeCapacity)
        {
            myRootNode = new QuadTreeNode<T>(boundingRect);
            myNodeCapacity = nodeCapacity;
        }


        /// <summary>
        /// Breadth-first walk, so each node's own items are processed before those of its children.
        /// The do-while is safe because the queue starts with the root.
        /// </summary>
        public void TraverseTree(Action<T> processor)
        {
            var queue = new Queue<QuadTreeNode<T>>();
            queue.Enqueue(myRootNode);
            do
            {
                QuadTreeNode<T> node = queue.Dequeue();
                if (node.Items != null)
                {
                    foreach (var item in node.Items)
                    {
                        processor(item);
                    }
                }

                if (node.Children != null)
                {
                    foreach (QuadTreeNode<T> childNode in node.Children)
                    {
                        queue.Enqueue(childNode);
                    }
                }
            }
            while (queue.Count > 0);
        }


        /// <summary>Puts the item in the deepest node of which exactly one child's region it meets; a node that holds more
        /// items than its capacity is split in four, its items moved down where they meet one quarter only.</summary>
        public void Insert(T item)
        {
            // Any insert can change query results, so the cached answer is dropped first.
            myIntersectionsCache = default(KeyValuePair<T, IList<T>>);
            var node = myRootNode;
            while (node.Children != null)
            {
                // An item meeting no child, or several children (for example one straddling the
                // vertical midline), stops here and stays at the parent node.
                var children = node.Children.Where(child => item.IntersectsWith(child.BoundingRect)).ToList();
                if (children.Count != 1)
                    break;
                node = children[0];
            }
            (node.Items ?? (node.Items = new List<T>())).Add(item);
            // Only leaves split. A node that already has children keeps taking straddling items
            // with no limit. Split moves items down one level only, so a quarter that receives
            // more than the capacity waits for its next insert to split.
            if (node.Children == null && node.Items.Count > myNodeCapacity)
                Split(node);
        }

        private void Split(QuadTreeNode<T> node)
        {
            var rect = node.BoundingRect;
            // For a 100x60 rect at (0,0), the quarters are 50x30 at (0,0), (50,0), (0,30) and
            // (50,30).
            var half = new Size(rect.Width / 2, rect.Height / 2);
            node.Children = new List<QuadTreeNode<T>>
            {
                new QuadTreeNode<T>(new Rect(rect.TopLeft, half)),
                new QuadTreeNode<T>(new Rect(new Point(rect.Left + half.Width, rect.Top), half)),
                new QuadTreeNode<T>(new Rect(new Point(rect.Left, rect.Top + half.Height), half)),
                new QuadTreeNode<T>(new Rect(new Point(rect.Left + half.Width, rect.Top + half.Height), half))
            };
            var items = node.Items;
            // The node's list is detached before redistribution, so items that meet no quarter, or
            // several, are added back to a fresh list on the node itself.
            node.Items = null;
            foreach (var item in items)
            {
                var children = node.Children.Where(child => item.IntersectsWith(child.BoundingRect)).ToList();
                var target = children.Count == 1 ? children[0] : node;
                (target.Items ?? (target.Items = new List<T>())).Add(item);
            }
        }

        /// <summary>The items that the item meets, from the nodes whose regions it meets; the last answer is kept until the
        /// tree changes.</summary>
        public IList<T> GetIntersections(T item)
        {
            // A hit needs a non-null cached list and an Equals match on the key. The same list
            // instance is handed back, not a copy.
            if (myIntersectionsCache.Value != null && Equals(myIntersectionsCache.Key, item))
                return myIntersectionsCache.Value;
            var intersections = new List<T>();
            var queue = new Queue<QuadTreeNode<T>>();
            queue.Enqueue(myRootNode);
            while (queue.Count > 0)
            {
                var node = queue.Dequeue();
                if (node.Items != null)
                    intersections.AddRange(node.Items.Where(other => !Equals(other, item) && item.IntersectsWith(other)));
                if (node.Children != null)
                    foreach (var child in node.Children.Where(child => item.IntersectsWith(child.BoundingRect)))
                        queue.Enqueue(child);
            }
            myIntersectionsCache = new KeyValuePair<T, IList<T>>(item, intersections);
            return intersections;
        }

        /// <summary>
        /// Keeps the bounding rect and capacity; only the contents and the cache are dropped.
        /// </summary>
        public void Clear()
        {
            myRootNode.Items = null;
            myRootNode.Children = null;
            myIntersectionsCache = default(KeyValuePair<T, IList<T>>);
        }
    }
}
