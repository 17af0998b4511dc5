/*
 * Walks a tree of canvas objects to draw them, to build a layer of visuals from them, or to
 * hit-test them, and places framework elements in view coordinates. All three walks use the same
 * iterative depth-first scheme. A visible group is entered through its GroupAction and its First
 * child is taken; each other item is handled and followed by its Next sibling; a null sibling
 * closes the group and resumes after it in the parent. Per-item work goes through the item's
 * descriptor via the virtual methods, so subclasses can change visuals, hit tests and view tests.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support.Annotations;
using zaldaNia.Support.Extensions;
using zaldaNia.Support.Windows;

namespace zaldaNia.Canvas
{
  internal class CanvasRenderer
  {
    private readonly CanvasObjectTree owner;

    internal CanvasRenderer(CanvasObjectTree owner)
    {
      this.owner = owner;
    }

    /// <summary>
    /// Example: a root holding visible group A with items a and b, then item C, is visited as enter
    /// A, a, b, exit A, C, exit root, then return. Unlike the other walks, this one does not check
    /// the root's visibility first.
    /// </summary>
    public void UpdateVisuals(IPaintContext context)
    {
      ICanvasObjectGroup group = owner.Root;
      ICanvasObject current = group.First;
      ICanvasObjectGroup root = group;
      while (true)
      {
        // A group that is not visible fails this test and falls through to the item branch below,
        // so its children are never visited.
        if (current is ICanvasObjectGroup && current.Visible)
        {
          group = (ICanvasObjectGroup)current;
          if (group.GroupAction != null)
          {
            group.GroupAction.EnterGroup(group, context);
          }
          current = group.First;
          continue;
        }

        // At the end of a sibling list, the finished group becomes current so that its Next
        // sibling in the parent is visited after the exit action.
        if (current == null)
        {
          current = group;
          if (group.GroupAction != null)
          {
            group.GroupAction.ExitGroup(group, context);
          }
          if (ReferenceEquals(group, root)) { return; }
          group = group.Group;
          current = current.Next;
          continue;
        }

        ICanvasObjectDescriptor descriptor = current.Descriptor;
        // An item is drawn when it is visible, dirty or accepted by its descriptor, and, if it has
        // a descriptor, only when that descriptor accepts it.
        bool candidate = current.Visible || current.Dirty || (descriptor != null && descriptor.Accepts(current, context));
        if (candidate && (descriptor == null || descriptor.Accepts(current, context)))
        {
          bool inView = IsItemInView(current, context.Clip, context);
          // Only items inside the clip lose their dirty flag; items outside stay dirty but are
          // still passed to DrawItem with inView false.
          if (inView)
          {
            current.Dirty = false;
          }
          owner.DrawItem(context, current, inView);
        }

        // Taking group from the item keeps it pointing at the item's parent for the null check on
        // the next pass.
        group = current.Group;
        current = current.Next;
      }
    }


    /// <summary>
    /// Builds a new layer holding the visuals of visible items inside the clip, using the same
    /// walk; a hidden root yields an empty layer.
    /// </summary>
    public Visual CreateVisualTree(IPaintContext context)
    {
      var layer = new CanvasLayer();
      if (owner.Root.Visible)
      {
        ICanvasObjectGroup group = owner.Root;
        ICanvasObject current = group.First;
        ICanvasObjectGroup root = group;
        while (true)
        {
          if (current is ICanvasObjectGroup && current.Visible)
          {
            group = (ICanvasObjectGroup)current;
            if (group.GroupAction != null)
            {
              group.GroupAction.EnterGroup(group, context);
            }
            current = group.First;
            continue;
          }

          if (current == null)
          {
            current = group;
            if (group.GroupAction != null)
            {
              group.GroupAction.ExitGroup(group, context);
            }
            if (ReferenceEquals(group, root)) { return layer; }
            group = group.Group;
            current = current.Next;
            continue;
          }

          if (current.Visible && IsItemInView(current, context.Clip, context))
          {
            var visual = CreateItemVisual(context, current);
            if (visual != null)
            {
              try
              {
                layer.Children.Add(visual);
              }
              catch (Exception)
              {
                // the visual still has another parent: detach it there and add it here
                var parent = VisualTreeHelper.GetParent(visual);
                // If the old parent is neither kind of container, the visual is left out of this
                // layer.
                var container = parent as CanvasObjectTree.IVisualContainer;
                if (container != null)
                {
                  container.Remove(visual);
                  layer.Children.Add(visual);
                }
                else if (parent is ContainerVisual)
                {
                  ((ContainerVisual)parent).Children.Remove(visual);
                  layer.Children.Add(visual);
                }
              }
            }
          }

          group = current.Group;
          current = current.Next;
        }
      }
      return layer;
    }

    /// <summary>
    /// Items are produced lazily from a post-order walk of group, so children come before the group
    /// that holds them; filter may be null.
    /// </summary>
    public IEnumerator<ICanvasObject> GetItemsAt(PointD location, ICanvasContext context, ICanvasObjectGroup group, [CanBeNull] Predicate<ICanvasObject> filter)
    {
      return new HitTestEnumerator(location.X, location.Y, context, owner.EnumeratePostOrder(group), filter);
    }

    /// <summary>
    /// Calls predicate for each visible item hit at location, in drawing order; group actions
    /// prepare the context before a group's children are tested.
    /// </summary>
    public void HitTestItems(PointD location, ICanvasContext context, CanvasObjectPredicate predicate)
    {
      ICanvasObjectGroup group = owner.Root;
      if (group.Visible)
      {
        ICanvasObject current = group.First;
        ICanvasObjectGroup root = group;
        while (true)
        {
          if (current is ICanvasObjectGroup && current.Visible)
          {
            group = (ICanvasObjectGroup)current;
            if (group.GroupAction != null)
            {
              group.GroupAction.EnterGroup(group, context);
            }
            current = group.First;
            continue;
          }

          if (current == null)
          {
            current = group;
            if (group.GroupAction != null)
            {
              group.GroupAction.ExitGroup(group, context);
            }
            if (ReferenceEquals(group, root)) { return; }
            group = group.Group;
            current = current.Next;
            continue;
          }

          if (current.Visible && IsItemHit(current, location, context))
          {
            // A false result ends the walk at once, and the exit actions of groups still open are
            // not run.
            if (!predicate(current)) return;
          }

          group = current.Group;
          current = current.Next;
        }
      }
    }

    /// <summary>
    /// These three hooks ask the item's descriptor for a helper for its UserObject; a null visual
    /// creator means the item has no visual.
    /// </summary>
    public virtual Visual CreateItemVisual(IPaintContext context, ICanvasObject item)
    {
      IVisualCreator creator = item.Descriptor.GetVisualCreator(item.UserObject);
      return creator != null ? creator.CreateVisual(context) : null;
    }

    public virtual bool IsItemHit(ICanvasObject item, PointD location, ICanvasContext context)
    {
      return item.Descriptor.GetHitTestable(item.UserObject).IsHit(location, context);
    }

    public virtual bool IsItemInView(ICanvasObject item, RectD clip, ICanvasContext context)
    {
      return item.Descriptor.GetVisibilityTest(item.UserObject).IsVisible(clip, context);
    }

    /// <summary>
    /// Sizes and places element for the world rectangle bounds, keeping the layer's transform in
    /// step with the view transform.
    /// </summary>
    public static void ArrangeElement(IPaintContext context, FrameworkElement element, CanvasLayer layer, RectD bounds)
    {
      var transform = context.ViewTransform;

      double x = bounds.X;
      double y = bounds.Y;
      if (transform == null)
      {
        // Without a view transform, a non-identity MatrixTransform already on the layer is kept;
        // any other transform is replaced by null.
        if (!(layer.Transform is MatrixTransform) || ((MatrixTransform)layer.Transform).Matrix.IsIdentity)
        {
          layer.Transform = transform;
        }

        double width = Math.Max(0, bounds.Width);
        element.Width = width;
        double height = Math.Max(0, bounds.Height);
        element.Height = height;

        // Bounds are used unchanged, with negative sizes clamped to 0; an element with zero width
        // or height is collapsed.
        element.Visibility = (width != 0 && height != 0) ? Visibility.Visible : Visibility.Collapsed;
        WindowsExtensions.SetBounds(element, new Rect(x, y, width, height));
      }
      else
      {
        if (layer.Transform != transform)
        {
          layer.Transform = transform;
        }

        // With a view transform, both corners are mapped to view coordinates and rounded, so the
        // element is sized in whole pixels. Example: corners mapping to (10, 20) and (13, 20) give
        // width 3 and height 0, so the element is collapsed.
        PointD topLeft = context.WorldToView(RectangleExtensions.GetLocation(bounds)).Rounded();
        PointD bottomRight = context.WorldToView(RectangleExtensions.GetBottomRight(bounds)).Rounded();

        int intWidth = (int)Math.Max(0, bottomRight.X - topLeft.X);
        int intHeight = (int)Math.Max(0, bottomRight.Y - topLeft.Y);

        var visibility = (intWidth < 1 || intHeight < 1) ? Visibility.Collapsed : Visibility.Visible;
        if (element.Visibility != visibility)
        {
          element.Visibility = visibility;
        }

        if (intWidth >= 0)
        {
          // Width and Height are written only when they differ, so an unchanged size causes no
          // property writes.
          if (element.Width != intWidth)
          {
            element.Width = intWidth;
          }
        }
        if (intHeight >= 0)
        {
          if (element.Height != intHeight)
          {
            element.Height = intHeight;
          }
        }

        WindowsExtensions.SetBounds(element, new Rect(topLeft.X, topLeft.Y, intWidth, intHeight));
      }
    }

    /// <summary>
    /// Returns the visual that the owning tree keeps for item.
    /// </summary>
    public Visual GetItemVisual(ICanvasObject item)
    {
      return owner.GetVisual(item);
    }
  }
}
