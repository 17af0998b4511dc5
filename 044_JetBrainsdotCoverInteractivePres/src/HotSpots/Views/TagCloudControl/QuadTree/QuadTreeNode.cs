/*
 * One region of the quad tree with fixed bounds. Null Children means a leaf and null Items means
 * no items here; QuadTree checks both before use.
 */
using System.Collections.Generic;
using System.Windows;
using JetBrains.Annotations;

namespace JetBrains.dotCover.Interactive.Presentation.HotSpots.Views.TagCloudControl.QuadTree
{
    internal class QuadTreeNode<T> where T : IIntersectable<T>
    {
        public Rect BoundingRect {get { return myBoundingRect; }}

        [CanBeNull] public IList<QuadTreeNode<T>> Children { get; set; }
        [CanBeNull] public IList<T> Items { get; set; }

        private readonly Rect myBoundingRect;


        public QuadTreeNode(Rect boundingRect)
        {
            myBoundingRect = boundingRect;
        }
    }
}
