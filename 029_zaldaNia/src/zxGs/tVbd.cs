/*
 * Walks a tree of DV0m items, with uVeZ groups as inner nodes, to update rendering, collect
 * visuals and hit-test. iVby and FVbZ use iterative depth-first walks over the First, Next and
 * Group links, entering only visible groups and climbing back when a sibling list ends. iVby
 * reports each item's visibility to the manager through O39B, FVbZ gathers visuals into a new
 * lxAF, and lVbl returns a lazy hVbq hit-test sequence. The static IVbr and OVbo size and place a
 * FrameworkElement from points or a rectangle, mapped through the context transform when one is
 * set.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using zaldaNia.Geometry;

namespace zxGs
{
  internal class tVbd
  {
    private readonly I39c manager;

    internal tVbd(I39c c)
    {
      ValidateLicense();
      manager = c;
    }

    /// <summary>
    /// Passes the validated license's string to s3rS.T3rM, or null when validation throws
    /// LicenseException or s3rS.h3rB() is false, and disposes the license. The outer catch swallows
    /// every other exception, so the constructor cannot fail here.
    /// </summary>
    private void ValidateLicense()
    {
      try
      {
        if (s3rS.h3rB())
        {
          try
          {
            var license = System.ComponentModel.LicenseManager.Validate(typeof(zaldaNia.Controls.CanvasControl), this);
            s3rS.T3rM(license?.ToString() ?? null);
            license?.Dispose();
          }
          catch (System.ComponentModel.LicenseException)
          {
            s3rS.T3rM(null);
          }
        }
        else
        {
          s3rS.T3rM(null);
        }
      }
      catch
      {
        // ignored
      }
    }

    public bool iVby(BxAn context)
    {
      uVeZ parent = manager.c();
      DV0m current = parent.First;
      uVeZ root = parent;
      // Returns the manager's Q39G value as it was on entry, and resets that value to false.
      bool result = manager.Q39G;
      manager.Q39G = false;
      while (true)
      {
        // A visible group is first reported to O39B if it is Dirty, and is then entered. An
        // invisible group is not entered and falls through to the leaf handling below.
        if (current is uVeZ && current.Visible)
        {
          if (current.Dirty)
          {
            manager.O39B(context, current, true);
          }
          parent = (uVeZ)current;
          current = parent.First;
          continue;
        }

        // End of a sibling list: the walk climbs to the group and continues with its next sibling.
        // For a starting group holding A, G and C, with G holding B, the order is A, G, B, C. The
        // walk then reaches the starting group again, calls manager.d() and returns.
        if (current == null)
        {
          current = parent;
          if (parent == root)
          {
            manager.d();
            return result;
          }
          parent = parent.Group;
          if (parent == null)
          {
            manager.d();
            return result;
          }
          current = current.Next;
          continue;
        }

        // The cursor advances before the item is handled. An item with a descriptor is handled
        // only when E06I returns true; an item without one is handled when it is Visible or Dirty.
        // A passing visibility test clears Dirty, and O39B gets the result either way.
        var descriptor = current.Descriptor;
        parent = current.Group;
        var item = current;
        current = current.Next;
        if (item.Visible || item.Dirty || (descriptor != null && descriptor.E06I(context, item)))
        {
          if (descriptor == null || descriptor.E06I(context, item))
          {
            bool visible = a(item, context.c05U, context);
            if (visible)
            {
              item.Dirty = false;
            }
            manager.O39B(context, item, visible);
          }
        }
      }
    }

    public Visual FVbZ(BxAn context)
    {
      var container = new lxAF();
      if (manager.c().Visible)
      {
        uVeZ parent = manager.c();
        DV0m current = parent.First;
        uVeZ root = parent;
        while (true)
        {
          if (current is uVeZ && current.Visible)
          {
            parent = (uVeZ)current;
            current = parent.First;
            continue;
          }

          if (current == null)
          {
            current = parent;
            if (parent == root)
            {
              return container;
            }
            parent = parent.Group;
            current = current.Next;
            continue;
          }

          // Only visible items that pass the a visibility test get a visual from their
          // descriptor's visual creator.
          if (current.Visible && a(current, context.c05U, context))
          {
            var visual = a(context, current);
            if (visual != null)
            {
              try
              {
                container.pxT3.Add(visual);
              }
              catch (Exception)
              {
                // When adding throws, the visual is detached from its current parent if that
                // parent is an o39a collection or a ContainerVisual, and is then added again; a
                // visual with any other parent is left out.
                var visualParent = VisualTreeHelper.GetParent(visual);
                if (visualParent is I39c.o39a collection)
                {
                  collection.Remove(visual);
                  container.pxT3.Add(visual);
                }
                else if (visualParent is ContainerVisual)
                {
                  ((ContainerVisual)visualParent).Children.Remove(visual);
                  container.pxT3.Add(visual);
                }
              }
            }
          }

          parent = current.Group;
          current = current.Next;
        }
      }
      return container;
    }

    public IEnumerable<DV0m> lVbl(PointD location, ex9E context, uVeZ group, [Lxvk] Predicate<DV0m> predicate)
    {
      return new hVbq(location.X, location.Y, context, manager.n39V(group), predicate);
    }

    public virtual Visual a(BxAn c, DV0m d)
    {
      return d.Descriptor.GetVisualCreator(d.UserObject).CreateVisual(c);
    }

    public virtual bool a(DV0m c, PointD d, ex9E e)
    {
      var hitTestable = c.Descriptor.GetHitTestable(c.UserObject);
      return hitTestable.IsHit(e, d);
    }

    public virtual bool a(DV0m c, RectD d, rxOl e)
    {
      var visibilityTestable = c.Descriptor.GetVisibilityTestable(c.UserObject);
      return visibilityTestable.IsVisible(e, d);
    }

    public static void IVbr(BxAn context, FrameworkElement element, lxAF container, PointD first, PointD second, vVb9 mode = vVb9.ViewTransform)
    {
      // ViewTransform selects p05I and WorldTransform selects w056. With no transform, the
      // container transform is cleared unless it is a non-identity MatrixTransform. The element is
      // then placed at the unmapped bounds, with sizes clamped to zero, and it collapses only when
      // a side is exactly zero.
      Transform transform = mode == vVb9.ViewTransform ? context.p05I : context.w056;
      if (transform == null)
      {
        if (!(container.Transform is MatrixTransform matrixTransform) || matrixTransform.Matrix.IsIdentity)
        {
          container.Transform = transform;
        }

        var bounds = new RectD(first, second);
        var x = bounds.X;
        var y = bounds.Y;
        var width = Math.Max(0, bounds.Width);
        element.Width = width;
        var height = Math.Max(0, bounds.Height);
        element.Height = height;
        element.Visibility = width == 0 || height == 0 ? Visibility.Collapsed : Visibility.Visible;
        dxTS.NxTe(element, new Rect(x, y, width, height));
        return;
      }

      if (container.Transform != transform)
      {
        container.Transform = transform;
      }

      RectD viewBounds = RectD.Empty;
      // ViewTransform maps the points with L051, and WorldTransform maps them with r05J.
      if (mode == vVb9.ViewTransform)
      {
        viewBounds = new RectD(context.L051(first), context.L051(second));
      }
      else if (mode == vVb9.WorldTransform)
      {
        viewBounds = new RectD(context.r05J(first), context.r05J(second));
      }

      ApplyBounds(element, viewBounds);
    }

    public static void OVbo(BxAn context, FrameworkElement element, lxAF container, RectD bounds, vVb9 mode = vVb9.ViewTransform)
    {
      Transform transform = mode == vVb9.ViewTransform ? context.p05I : context.w056;
      if (transform == null)
      {
        if (!(container.Transform is MatrixTransform matrixTransform) || matrixTransform.Matrix.IsIdentity)
        {
          container.Transform = transform;
        }

        var x = bounds.X;
        var y = bounds.Y;
        var width = Math.Max(0, bounds.Width);
        element.Width = width;
        var height = Math.Max(0, bounds.Height);
        element.Height = height;
        element.Visibility = width == 0 || height == 0 ? Visibility.Collapsed : Visibility.Visible;
        dxTS.NxTe(element, new Rect(x, y, width, height));
        return;
      }

      if (container.Transform != transform)
      {
        container.Transform = transform;
      }

      RectD viewBounds = RectD.Empty;
      if (mode == vVb9.ViewTransform)
      {
        var topLeft = context.L051(bounds.TopLeft);
        var bottomRight = context.L051(bounds.BottomRight);
        // Only two corners are mapped here, and negative extents are clamped to zero.
        viewBounds = new RectD(topLeft.X, topLeft.Y, Math.Max(0, bottomRight.X - topLeft.X), Math.Max(0, bottomRight.Y - topLeft.Y));
      }
      else if (mode == vVb9.WorldTransform)
      {
        // All four corners are mapped and united, starting from RectD.Empty, so the result covers
        // the mapped rectangle even when the transform does not keep it axis-aligned. Each
        // component is then truncated toward zero, so X 3.7 and Width 10.9 become 3 and 10.
        var corner = context.r05J(bounds.TopLeft);
        var topLeft = corner.ixyl();
        corner = context.r05J(bounds.TopRight);
        var topRight = corner.ixyl();
        corner = context.r05J(bounds.BottomLeft);
        var bottomLeft = corner.ixyl();
        corner = context.r05J(bounds.BottomRight);
        var bottomRight = corner.ixyl();
        viewBounds = RectD.Empty + topLeft + topRight + bottomLeft + bottomRight;
        viewBounds = new RectD(Math.Truncate(viewBounds.X), Math.Truncate(viewBounds.Y), Math.Truncate(viewBounds.Width), Math.Truncate(viewBounds.Height));
      }

      ApplyBounds(element, viewBounds);
    }

    private static void ApplyBounds(FrameworkElement element, RectD viewBounds)
    {
      // Unlike the untransformed path, any side under one unit collapses the element: a width of
      // 0.6 collapses it, while Width is still set to 0.6. Negative sizes leave Width or Height
      // unchanged, and each property is written only when its value differs.
      var visibility = viewBounds.Width < 1 || viewBounds.Height < 1 ? Visibility.Collapsed : Visibility.Visible;
      if (element.Visibility != visibility)
      {
        element.Visibility = visibility;
      }

      if (viewBounds.Width >= 0 && element.Width != viewBounds.Width)
      {
        element.Width = viewBounds.Width;
      }

      if (viewBounds.Height >= 0 && element.Height != viewBounds.Height)
      {
        element.Height = viewBounds.Height;
      }

      dxTS.NxTe(element, (Rect)viewBounds);
    }

    public Visual FVb5(DV0m c)
    {
      return manager.U39g(c);
    }

    public enum vVb9 : int
    {
      ViewTransform,
      WorldTransform,
    }
  }
}
