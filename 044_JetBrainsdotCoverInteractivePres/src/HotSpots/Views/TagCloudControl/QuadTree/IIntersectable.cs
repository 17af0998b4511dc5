/*
 * Intersection test for quad tree items, against another item of the same type or against a
 * rectangle.
 */
using System.Windows;

namespace JetBrains.dotCover.Interactive.Presentation.HotSpots.Views.TagCloudControl.QuadTree
{
  public interface IIntersectable<in T> where T : IIntersectable<T>
  {
    bool IntersectsWith(T item);
    bool IntersectsWith(Rect rect);
  }
}
