/*
 * Hosts child visuals for a canvas and lays out each child at a rectangle stored on the child
 * itself. Children live in a list backed by a VisualCollection owned by this layer, and the
 * VisualChildrenCount and GetVisualChild overrides expose that list to the visual tree. Measure
 * and arrange read each child's locally set CanvasControlArrangeRectProperty, falling back to
 * unbounded measuring and placement at the origin. Adding or inserting a UIElement invalidates
 * measure. When the layer is attached under a parent whose flow direction differs from the old
 * parent's, every UIElement child is removed and reinserted to force a new layout.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Resources;
using ScrollViewer=System.Windows.Controls.ScrollViewer;
using Timer=System.Timers.Timer;

using zaldaNia.Support;
using yInteger = System.UInt32;

namespace zaldaNia.Canvas
{
/// <summary>
/// A simple visual canvas (panel) with a default layout strategy.
/// </summary>
public class CanvasLayer : UIElement, CanvasObjectTree.IVisualContainer
{
  /// <summary>
  /// Created once in the constructor with this layer as owner, so the layer's visual children are
  /// exactly the entries of this list.
  /// </summary>
  private readonly ChildVisualList children;

  static CanvasLayer()
  {
    // Type-wide defaults: the arrange rect defaults to 1x1 at the origin, clipping is off,
    // AllowDrop is false and inherited by descendants, and stylus press-and-hold is disabled.
    CanvasControl.CanvasControlArrangeRectProperty.OverrideMetadata(typeof (CanvasLayer),
                                           new FrameworkPropertyMetadata(new Rect(0, 0, 1, 1)));
    ClipToBoundsProperty.OverrideMetadata(typeof (CanvasLayer), new FrameworkPropertyMetadata(false));
    AllowDropProperty.OverrideMetadata(typeof(CanvasLayer), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.Inherits));
    Stylus.IsPressAndHoldEnabledProperty.OverrideMetadata(typeof(CanvasLayer), new FrameworkPropertyMetadata(false));
  }


  /// <summary>
  /// Creates a new instance of the CanvasLayer class.
  /// </summary>
  public CanvasLayer()
  {
    children = new ChildVisualList(this);
    
    // hack to disable press-and-hold behavior that shows that ugly feedback clip
    Stylus.SetIsPressAndHoldEnabled(this, false);
  }

  /// <see cref="UIElement.GetLayoutClip"/>
  protected override System.Windows.Media.Geometry GetLayoutClip(Size layoutSlotSize)
  {
    // With clipping off, which is the type default, returning null lets children draw beyond the
    // layer's own 1x1 layout size.
    if (ClipToBounds == false)
    {
      return null;
    }
    return base.GetLayoutClip(layoutSlotSize);
  }

  /// <summary>
  /// A FrameworkElement gives its own FlowDirection. Any other object gives its local value, or
  /// else the result for its nearest visual ancestor. Null, or a chain with neither, gives
  /// LeftToRight.
  /// </summary>
  private FlowDirection GetFlowDirection(DependencyObject dependencyObject)
  {
    FlowDirection result = FlowDirection.LeftToRight;
    
    if (dependencyObject is FrameworkElement)
    {
      var frameworkElement = (FrameworkElement)dependencyObject;
      result = frameworkElement.FlowDirection;
    }
    else
    {
      if (dependencyObject != null)
      {
        object flowDirection = dependencyObject.ReadLocalValue(FrameworkElement.FlowDirectionProperty);

        if (flowDirection != DependencyProperty.UnsetValue)
          return (FlowDirection) flowDirection;

        var parent = VisualTreeHelper.GetParent(dependencyObject);
        if (parent != null)
          return GetFlowDirection(parent);
      }
    }
    
    return result;
  }

  /// <inheritdoc/>
  protected override void OnVisualParentChanged(DependencyObject oldParent)
  {
    var newParent = VisualParent;
    // Only an attach is handled; on detach VisualParent is null and nothing is re-laid out. A null
    // oldParent compares as LeftToRight.
    if (newParent != null)
    {
      var oldFlowDir = GetFlowDirection(oldParent);
      var newFlowDir = GetFlowDirection(newParent);
      if (oldFlowDir != newFlowDir)
      {
        // re-insert all child elements so that they are laid out again
        foreach (Visual child in new List<Visual>(Children))
        {
          var childElement = child as UIElement;
          if (childElement == null)
            continue;
          int index = Children.IndexOf(childElement);
          // Removing and inserting at the same index keeps the child order, and Insert of a
          // UIElement invalidates this layer's measure.
          Children.RemoveAt(index);
          Children.Insert(index, childElement);
        }
      }
    }
    base.OnVisualParentChanged(oldParent);
  }
  
  public Transform Transform
  {
    get { return RenderTransform; }
    set { RenderTransform = value; }
  }

  public BitmapScalingMode BitmapScalingMode
  {
    get { return VisualBitmapScalingMode; }
    set { VisualBitmapScalingMode = value; }
  }

  public EdgeMode EdgeMode
  {
    get { return VisualEdgeMode; }
    set { VisualEdgeMode = value; }
  }

  /// <see cref="UIElement.MeasureCore"/>
  protected override Size MeasureCore(Size availableSize)
  {
    base.MeasureCore(availableSize);
    foreach (var childVisual in Children)
    {
      if (childVisual is UIElement)
      {
        UIElement childElement = (UIElement)childVisual;
        // ReadLocalValue ignores the metadata default, so only a rect set directly on the child
        // counts. For example, a child with a local rect of (10,20,50,40) is measured with 50x40.
        object property = childElement.ReadLocalValue(CanvasControl.CanvasControlArrangeRectProperty);
        if (property is Rect)
        {
          Rect r = (Rect)property;
          childElement.Measure(new Size(r.Width, r.Height));
        }
        else
        {
          childElement.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
        }
      }
    }
    // The layer always reports 1x1, whatever size its children need.
    return new Size(1, 1);
  }

  /// <see cref="UIElement.ArrangeCore"/>
  protected override void ArrangeCore(Rect finalRect)
  {
    base.ArrangeCore(finalRect);
    foreach (var childVisual in Children)
    {
      if (childVisual is UIElement)
      {
        UIElement childElement = (UIElement)childVisual;
        // A rect is used as given, in the layer's coordinates. Without one, the child is placed at
        // (0,0) at the DesiredSize that MeasureCore produced.
        object property = childElement.ReadLocalValue(CanvasControl.CanvasControlArrangeRectProperty);
        if (property is Rect)
        {
          Rect r = (Rect)property;
          childElement.Arrange(r);
        }
        else
        {
          Size desiredSize = childElement.DesiredSize;
          childElement.Arrange(new Rect(0, 0, desiredSize.Width, desiredSize.Height));
        }
      }
    }
  }

  /// <summary>
  /// Adds the given child.
  /// </summary>
  public void Add(Visual child)
  {
    Children.Add(child);
  }

  /// <summary>
  /// Removes the given child.
  /// </summary>
  public void Remove(Visual child)
  {
    // The bool result of the list's Remove is discarded, and removal does not invalidate measure.
    Children.Remove(child);
  }

  public IList<Visual> Children
  {
    get { return children; }
  }

  /// <see cref="FrameworkElement.VisualChildrenCount"/>
  protected sealed override int VisualChildrenCount
  {
    get { return children.Count; }
  }

  /// <see cref="UIElement.GetVisualChild"/>
  protected sealed override Visual GetVisualChild(int index)
  {
    return children[index];
  }

  /// <summary>
  /// Adapts VisualCollection to IList&lt;Visual&gt;. Add, Insert and the indexer setter invalidate
  /// the owner's measure when the item is a UIElement. Remove, RemoveAt and Clear do not.
  /// </summary>
  private sealed class ChildVisualList : IList<Visual>
  {
    private readonly UIElement owner;
    private readonly VisualCollection collection;

    public ChildVisualList(UIElement owner)
    {
      this.owner = owner;
      this.collection = new VisualCollection(owner);
    }

    public IEnumerator<Visual> GetEnumerator()
    {
      return new CastingEnumerator<Visual>(collection.GetEnumerator());
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return GetEnumerator();
    }

    public void Add(Visual item)
    {
      collection.Add(item);
      if (item is UIElement)
        owner.InvalidateMeasure();
    }

    public void Clear()
    {
      collection.Clear();
    }

    public bool Contains(Visual item)
    {
      return collection.Contains(item);
    }

    public void CopyTo(Visual[] array, int arrayIndex)
    {
      collection.CopyTo(array, arrayIndex);
    }

    public bool Remove(Visual item)
    {
      // Contains is checked first so the result reports whether the item was actually present.
      if (collection.Contains(item))
      {
        collection.Remove(item);
        return true;
      }
      return false;
    }

    public int Count
    {
      get { return collection.Count; }
    }

    public bool IsReadOnly
    {
      get { return false; }
    }

    public int IndexOf(Visual item)
    {
      return collection.IndexOf(item);
    }

    public void Insert(int index, Visual item)
    {
      collection.Insert(index, item);
      if (item is UIElement)
        owner.InvalidateMeasure();
    }

    public void RemoveAt(int index)
    {
      collection.RemoveAt(index);
    }

    public Visual this[int index]
    {
      get { return collection[index]; }
      set
      {
        // Assigning the same reference does nothing. A different value replaces the old entry by
        // removing and reinserting at the same index.
        if (collection[index] != value)
        {
          collection.RemoveAt(index);
          collection.Insert(index, value);
          if (value is UIElement)
            owner.InvalidateMeasure();
        }
      }
    }
  }
}

}
