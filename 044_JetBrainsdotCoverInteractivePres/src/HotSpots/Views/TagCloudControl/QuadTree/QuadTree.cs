using System;
using System.Collections.Generic;
using System.Windows;
using JetBrains.Annotations;
using JetBrains.UI.Extensions;

namespace JetBrains.dotCover.Interactive.Presentation.HotSpots.Views.TagCloudControl.QuadTree
{
    /// <summary>
    /// A spatial index over items that can test intersection with each other. Each node holds at
    /// most myNodeCapacity items before it splits.
    /// </summary>
    internal class QuadTree<T> where T : IIntersectable<T>
    {
        private readonly QuadTreeNode<T> myRootNode;
        private readonly int myNodeCapacity;
        /// <summary>
        /// Caches one item together with the items it intersects. Clear resets it, so no stale
        /// results survive.
        /// </summary>
        private KeyValuePair<T, IList<T>> myIntersectionsCache = default(KeyValuePair<T, IList<T>>);


        /// <summary>
        /// The root bounds are fixed at construction, so a new area needs a new tree.
        /// </summary>
        public Rect BoundingRect { get { return myRootNode.BoundingRect; } set { throw new NotSupportedException(); }}


        public QuadTree(Rect boundingRect, int nodeCapacity)
        {
            myRootNode = new QuadTreeNode<T>(boundingRect);
            myNodeCapacity = nodeCapacity;
        }


        /// <summary>
        /// Visits items breadth-first, parents before children. The root is always queued, so an
        /// empty tree just does nothing.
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


        public void Clear()
        {
            // Dropping the root's items and children removes the whole tree while keeping its
            // bounds.
            myRootNode.Items = null;
            myRootNode.Children = null;
            myIntersectionsCache = default(KeyValuePair<T, IList<T>>);
        }
    }
}
