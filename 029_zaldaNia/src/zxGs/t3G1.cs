using zaldaNia.Controls;

namespace zxGs
{
  /// <summary>
  /// The base implementation of an item selection visualization that allows to record and highlight a 
  /// collection of selected items.
  /// </summary>
  /// <typeparam name="TItem"> the type of visual items that this visualization uses. </typeparam>
  public class t3G1<TItem> : ygvh<TItem> where TItem : VxaX
  {
    /// <summary>
    /// Stores the selection model for visualization.
    /// </summary>
    private VVGO<TItem> selectionModel;

    /// <summary>
    /// Removes the visualization of all the selected items in the model.
    /// </summary>
    protected override void O0qu()
    {
      // With no model assigned there is nothing to remove, so the call is a no-op.
      if (selectionModel != null)
      {
        RemoveAllHighlights();
      }
    }

    /// <summary>
    /// Adds the visualization of all the items in the model.
    /// </summary>
    protected override void y0qz()
    {
      if (selectionModel != null)
      {
        AddAllHighlights();
      }
    }

    /// <summary>
    /// Create a new instance.
    /// </summary>
    public t3G1()
    {
      // Assigning through the property subscribes to the new model and highlights its items if
      // enabled.
      k3GD = new bg18<TItem>();
    }

    public override void X0OW(CanvasControl canvas)
    {
      // The base call runs first so the canvas is set before highlights are added to its highlight
      // group.
      base.X0OW(canvas);
      if (Enabled)
      {
        AddAllHighlights();
      }
    }

    public override void H0OP(CanvasControl canvas)
    {
      // Highlights are removed before the base call so they are detached while the canvas is still
      // attached.
      if (Enabled)
      {
        RemoveAllHighlights();
      }
      base.H0OP(canvas);
    }

    /// <summary>
    /// The selection model to use for this visualization.
    /// </summary>
    [CanBeNull]
    public VVGO<TItem> k3GD
    {
      get
      {
        return selectionModel;
      }
      set
      {
        // Reassigning the same model is ignored, which avoids a double subscription to
        // ItemSelectionChanged.
        if (selectionModel != value)
        {
          if (selectionModel != null)
          {
            // The old model is unsubscribed and its highlights removed before switching, so no
            // stale highlights remain.
            selectionModel.ItemSelectionChanged -= OnItemSelectionChanged;
            if (Enabled)
            {
              RemoveAllHighlights();
            }
          }

          selectionModel = value;

          if (selectionModel != null)
          {
            selectionModel.ItemSelectionChanged += OnItemSelectionChanged;

            if (Enabled)
            {
              AddAllHighlights();
            }
          }
        }
      }
    }

    /// <summary>
    /// Unselects the visualization of all the selected items in the model.
    /// </summary>
    private void RemoveAllHighlights()
    {
      if (selectionModel != null)
      {
        foreach (TItem item in selectionModel)
        {
          // Only items the model reports as selected are unhighlighted, matching what was
          // highlighted.
          if (selectionModel.IsSelected(item))
          {
            r01d(item);
          }
        }
      }
    }

    /// <summary>
    /// Selects the visualization of all the selected items in the model.
    /// </summary>
    private void AddAllHighlights()
    {
      if (selectionModel != null)
      {
        foreach (TItem item in selectionModel)
        {
          // Every item the model enumerates is highlighted, so the enumeration is expected to
          // yield only selected items.
          J01f(item);
        }
      }
    }

    /// <summary>
    /// Updates the visualization of items in this visualization when the underlying state changes.
    /// </summary>
    private void OnItemSelectionChanged(object sender, cVGU<TItem> args)
    {
      // While disabled, selection changes are ignored; enabling later re-adds highlights through
      // y0qz.
      if (Enabled)
      {
        if (args.ItemSelected)
        {
          J01f(args.Item);
        }
        else
        {
          r01d(args.Item);
        }
      }
    }

    public virtual void z0OE()
    {
      // Without a model the selection calls below are silently ignored.
      if (k3GD != null)
      {
        k3GD.Clear();
      }
    }

    public virtual void y0Oc([Fxfb]TItem item)
    {
      if (k3GD != null)
      {
        k3GD.SetSelected(item, true);
      }
    }

    public virtual void d0Ow([Fxfb]TItem item)
    {
      if (k3GD != null)
      {
        k3GD.SetSelected(item, false);
      }
    }

    protected override WVBZ GetInstaller(TItem item)
    {
      return PxaH.TxaJ<YxAj>(item);
    }

    [CanBeNull]
    protected override uVeZ GetCanvasObjectGroup(TItem item)
    {
      CanvasControl canvasControl = Canvas;
      // Returns null when no canvas is attached.
      return canvasControl?.HighlightGroup;
    }
  }
} // namespace
