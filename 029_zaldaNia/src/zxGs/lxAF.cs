/*
 * Hosts arbitrary child visuals in a lightweight UIElement. Each UIElement child is laid out at
 * the rectangle stored locally in CanvasControlArrangeRectProperty, or at its desired size at the
 * origin when none is set. The private ChildCollection owns the VisualCollection behind both the
 * public pxT3 list and the WPF visual-child overrides, and requests a new measure pass whenever a
 * UIElement is added, inserted or set. The host reports a fixed 1x1 desired size. When its render
 * origin is zero, it applies its own offset and transform directly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using I39c;

namespace zxGs;

/// <summary>
/// A <see cref="UIElement"/> that hosts child visuals and arranges them according to their reserved arrange rectangles.
/// </summary>
/// <seealso cref="zaldaNia.Controls.CanvasControl.CanvasControlArrangeRectProperty"/>
public class lxAF : UIElement, o39a
{
  private readonly ChildCollection children;

  /// <summary>
  /// Calls JxTj on the context for each current child, removing the callbacks registered for that
  /// visual; it always returns null.
  /// </summary>
  internal Visual hxAh(BxAn context, Visual visual, bool value)
  {
    if (pxT3.Count > 0)
    {
      foreach (Visual item in pxT3)
      {
        context.JxTj(item);
      }
    }
    return null;
  }

  /// <summary>
  /// Type-wide defaults: arrange rect (0,0,1,1), no clipping, drop disabled and inherited by
  /// descendants, and press-and-hold off.
  /// </summary>
  static lxAF()
  {
    zaldaNia.Controls.CanvasControl.CanvasControlArrangeRectProperty.OverrideMetadata(typeof(lxAF), new FrameworkPropertyMetadata(new Rect(0.0, 0.0, 1.0, 1.0)));
    UIElement.ClipToBoundsProperty.OverrideMetadata(typeof(lxAF), new FrameworkPropertyMetadata(false));
    UIElement.AllowDropProperty.OverrideMetadata(typeof(lxAF), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.Inherits));
    Stylus.IsPressAndHoldEnabledProperty.OverrideMetadata(typeof(lxAF), new FrameworkPropertyMetadata(false));
  }

  /// <summary>
  /// Creates a new instance and sets default dependency properties.
  /// </summary>
  public lxAF()
  {
    children = new ChildCollection(this);
    Stylus.SetIsPressAndHoldEnabled(this, false);
  }

  /// <summary>
  /// Returns no layout clip unless <see cref="UIElement.ClipToBounds"/> is set.
  /// </summary>
  protected override Geometry GetLayoutClip(Size layoutSlotSize)
  {
    if (!((UIElement)this).ClipToBounds)
    {
      return null;
    }
    return base.GetLayoutClip(layoutSlotSize);
  }

  /// <summary>
  /// Re-inserts the child elements when the flow direction of the new parent differs from the old one.
  /// </summary>
  protected override void OnVisualParentChanged(DependencyObject oldParent)
  {
    var visualParent = base.VisualParent;
    if (visualParent != null && GetFlowDirection(oldParent) != GetFlowDirection(visualParent))
    {
      // Works on a snapshot so edits do not throw off the loop. Each UIElement child is taken out
      // and put back at the same index, so it is detached from and re-attached to this host while
      // the order is kept.
      var list = new List<Visual>(pxT3);
      for (int index = 0; index < list.Count; index++)
      {
        if (!(list[index] is UIElement element))
        {
          continue;
        }
        pxT3.RemoveAt(index);
        pxT3.Insert(index, element);
      }
    }

    base.OnVisualParentChanged(oldParent);
  }

  /// <summary>
  /// Returns a FrameworkElement's own FlowDirection; otherwise a locally set value; otherwise the
  /// nearest visual ancestor's. It falls back to LeftToRight for null or when no ancestor supplies
  /// one.
  /// </summary>
  private FlowDirection GetFlowDirection(DependencyObject element)
  {
    FlowDirection result = FlowDirection.LeftToRight;
    if (element is FrameworkElement frameworkElement)
    {
      return frameworkElement.FlowDirection;
    }
    if (element == null)
    {
      return result;
    }
    object obj = element.ReadLocalValue(FrameworkElement.FlowDirectionProperty);
    if (obj != DependencyProperty.UnsetValue)
    {
      return (FlowDirection)obj;
    }
    DependencyObject parent = VisualTreeHelper.GetParent(element);
    if (parent != null)
    {
      return GetFlowDirection(parent);
    }
    return result;
  }

  /// <summary>
  /// Gets or sets the render transform of this element.
  /// </summary>
  [CanBeNull]
  public Transform Transform
  {
    get
    {
      return ((UIElement)this).RenderTransform;
    }
    set
    {
      ((UIElement)this).RenderTransform = value;
    }
  }

  /// <summary>
  /// Gets the bitmap scaling mode of this visual.
  /// </summary>
  public BitmapScalingMode JxAz()
  {
    return base.VisualBitmapScalingMode;
  }

  /// <summary>
  /// Sets the bitmap scaling mode of this visual.
  /// </summary>
  public void KxTW(BitmapScalingMode scalingMode)
  {
    base.VisualBitmapScalingMode = scalingMode;
  }

  /// <summary>
  /// Gets 
  /// the edge aliasing mode of a visual. 
  /// </summary>
  /// <returns><c>Unspecified</c>, <c>Aliased</c></returns>
  public EdgeMode yxTE()
  {
    return base.VisualEdgeMode;
  }

  /// <summary>
  /// Sets 
  /// the edge aliasing mode of a visual. 
  /// </summary>
  /// <param name="edgeMode"><c>Unspecified</c>, <c>Aliased</c></param>
  public void KxTc(EdgeMode edgeMode)
  {
    base.VisualEdgeMode = edgeMode;
  }

  protected override Size MeasureCore(Size availableSize)
  {
    // Each UIElement child is measured at the size of its locally set arrange rect, so rect
    // (10,20,30,40) gives 30x40. A child with no rect is measured with infinite space.
    base.MeasureCore(availableSize);
    foreach (Visual item in pxT3)
    {
      if (!(item is UIElement uIElement))
      {
        continue;
      }
      // ReadLocalValue yields UnsetValue when no rect was assigned, so the metadata default never
      // counts as a set rect.
      object obj = uIElement.ReadLocalValue(zaldaNia.Controls.CanvasControl.CanvasControlArrangeRectProperty);
      if (obj is Rect)
      {
        Rect rect = (Rect)obj;
        uIElement.Measure(new Size(rect.Width, rect.Height));
        continue;
      }
      uIElement.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
    }
    return new Size(1.0, 1.0);
  }

  protected override void ArrangeCore(Rect finalRect)
  {
    // With a zero render origin, the element sets RenderSize, VisualOffset and VisualTransform
    // itself instead of running the base arrange. Each is assigned only when it differs.
    if (base.RenderTransformOrigin.X == 0.0 && base.RenderTransformOrigin.Y == 0.0)
    {
      base.RenderSize = finalRect.Size;
      if (base.VisualOffset.X != finalRect.X || base.VisualOffset.Y != finalRect.Y)
      {
        base.VisualOffset = new Vector(finalRect.X, finalRect.Y);
      }

      Transform transform = Transform;
      // An identity Transform is treated as none, so VisualTransform is cleared instead of holding
      // an identity.
      if (transform == Transform.Identity)
      {
        transform = null;
      }
      if (base.VisualTransform != transform)
      {
        base.VisualTransform = transform;
      }
    }
    else
    {
      base.ArrangeCore(finalRect);
    }

    // Children go to their set arrange rect, or to the origin at their desired size, so desired
    // 50x20 becomes (0,0,50,20). DesiredSize comes from the measure pass above.
    foreach (Visual item in pxT3)
    {
      if (!(item is UIElement uIElement))
      {
        continue;
      }
      object obj = uIElement.ReadLocalValue(zaldaNia.Controls.CanvasControl.CanvasControlArrangeRectProperty);
      if (obj is Rect)
      {
        Rect rect = (Rect)obj;
        uIElement.Arrange(rect);
      }
      else
      {
        Size desiredSize = uIElement.DesiredSize;
        uIElement.Arrange(new Rect(0.0, 0.0, desiredSize.Width, desiredSize.Height));
      }
    }
  }

  /// <summary>
  /// Adds a visual to the children collection.
  /// </summary>
  public void Add([CanBeNull] Visual child)
  {
    pxT3.Add(child);
  }

  /// <summary>
  /// Removes a visual from the children collection.
  /// </summary>
  public void Remove([CanBeNull] Visual child)
  {
    pxT3.Remove(child);
  }

  /// <summary>
  /// Gets the collection of child visuals of this element.
  /// </summary>
  [Fxfb]
  public IList<Visual> pxT3 => children;

  /// <summary>
  /// Visual children are served straight from the same collection as pxT3, so list order is the
  /// visual order.
  /// </summary>
  protected sealed override Visual GetVisualChild(int index)
  {
    return children[index];
  }

  protected sealed override int VisualChildrenCount => children.Count;

  /// <summary>
  /// Adapts a VisualCollection owned by the host, which parents every added visual to it, to
  /// IList&lt;Visual&gt;. Add, Insert and the indexer setter request a new measure for UIElement
  /// items; Clear, Remove and RemoveAt do not.
  /// </summary>
  private sealed class ChildCollection : IList<Visual>, ICollection<Visual>, IEnumerable<Visual>, IEnumerable
  {
    private readonly UIElement owner;

    private readonly VisualCollection visuals;

    public ChildCollection(UIElement owner)
    {
      this.owner = owner;
      visuals = new VisualCollection(owner);
    }

    public IEnumerator<Visual> GetEnumerator()
    {
      return new z39y<Visual>(visuals.GetEnumerator());
    }

    public void Add(Visual item)
    {
      visuals.Add(item);
      if (item is UIElement)
      {
        owner.InvalidateMeasure();
      }
    }

    public void Clear()
    {
      visuals.Clear();
    }

    public bool Contains(Visual item)
    {
      return visuals.Contains(item);
    }

    public void CopyTo(Visual[] array, int arrayIndex)
    {
      visuals.CopyTo(array, arrayIndex);
    }

    public bool Remove(Visual item)
    {
      // Checks membership first so the result reports whether a visual was actually removed.
      if (visuals.Contains(item))
      {
        visuals.Remove(item);
        return true;
      }

      return false;
    }

    public int Count => visuals.Count;

    public bool IsReadOnly => false;

    public int IndexOf(Visual item)
    {
      return visuals.IndexOf(item);
    }

    public void Insert(int index, Visual item)
    {
      visuals.Insert(index, item);
      if (item is UIElement)
      {
        owner.InvalidateMeasure();
      }
    }

    public void RemoveAt(int index)
    {
      visuals.RemoveAt(index);
    }

    public Visual this[int index]
    {
      get
      {
        return visuals[index];
      }
      set
      {
        // Setting the same visual again does nothing. Otherwise the slot is cleared first, so the
        // old visual is disconnected before the new one is connected.
        if (visuals[index] != value)
        {
          visuals[index] = null;
          visuals[index] = value;
          if (value is UIElement)
          {
            owner.InvalidateMeasure();
          }
        }
      }
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return GetEnumerator();
    }
  }
}
