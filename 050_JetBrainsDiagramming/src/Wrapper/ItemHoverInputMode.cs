using System;

using zaldaNia.Canvas;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Model;
using zaldaNia.jalsaTro.UI;
using zaldaNia.jalsaTro.UI.Input;
using zaldaNia.jalsaTro.UI.Model;
using zaldaNia.Support.Annotations;
using zaldaNia.Canvas.Input;

namespace JetBrains.Diagramming.Wrapper
{
  /// <summary>
  /// A mode that fires <see cref="ItemHover"/> events when the mouse hovers over items.
  /// </summary>
  public class ItemHoverInputMode : InputModeBase
  {
    /// <summary>
    /// Last item reported as hovered; null when nothing is hovered.
    /// </summary>
    private IModelItem hoverItem;
    private GraphControl graphControl;

    public event MouseHoverEvent ItemHover;

    /// <summary>
    /// Initializes a new instance of the <see cref="ItemHoverInputMode"/> class.
    /// </summary>
    public ItemHoverInputMode()
    {
      HoverItems = GraphItemTypes.All;
    }

    /// <summary>
    /// Gets or sets which model items fire <see cref="ItemHoverInputMode.ItemHover"/> events.
    /// </summary>
    public GraphItemTypes HoverItems { get; set; }

    /// <summary>
    /// Installs a mouse move listener on the current canvas control, which must be a <see cref="GraphControl"/>.
    /// </summary>
    /// <param name="context">The input context to install in.</param>
    public override void Install(IInputModeContext context)
    {
      base.Install(context);
      // Hit testing needs the graph of a GraphControl, so any other canvas is rejected at install
      // time.
      if (Canvas is GraphControl)
      {
        graphControl = (GraphControl)Canvas;
      }
      else
      {
        throw new Exception("Canvas is not a GraphControl!");
      }
      Canvas.Mouse2DMoved += OnMouseMove;
    }

    /// <summary>
    /// Removes the mouse move listener from the current canvas control.
    /// </summary>
    /// <param name="context">The input context to uninstall from.</param>
    public override void Uninstall(IInputModeContext context)
    {
      if (Canvas != null)
      {
        Canvas.Mouse2DMoved -= OnMouseMove;
      }
      hoverItem = null;
      base.Uninstall(context);
    }


    /// <summary>
    /// Updates the hovered item and fires <see cref="ItemHover"/> when it changes.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="me">The event argument.</param>
    private void OnMouseMove(object sender, MouseInputEventArgs me)
    {
      // While any mouse button is held, hovering is suspended: a current hover is ended with a
      // null item once.
      if(me.ButtonPressedState != 0)
      {
        if (hoverItem != null)
        {
          OnMouseHover(null, hoverItem);
          hoverItem = null;  
        }
        return;
      }

      IModelItem modelItem = CheckModelItemUnderMouseCursor(me.Location);

      // Events fire only on change, carrying both the new and the previous item.
      if (hoverItem != modelItem)
      {
        OnMouseHover(modelItem, hoverItem);
        hoverItem = modelItem;
      }
    }

    /// <summary>
    /// Returns the first hit matching HoverItems, or null when none does.
    /// </summary>
    private IModelItem CheckModelItemUnderMouseCursor(PointD location)
    {
      var hitsMouseLocation = graphControl.GraphModelManager.EnumerateHits(location);
      IModelItem modelItem = null;
      while (hitsMouseLocation.MoveNext() && modelItem == null)
      {
        IModelItem hit = hitsMouseLocation.Current;
        if (HoverItems.Is(hit))
        {
          modelItem = hit;
        }
      }

      return modelItem;
    }

    private void OnMouseHover(IModelItem modelItem, IModelItem oldItem)
    {
      if (ItemHover != null)
      {
        ItemHover(this, new MouseHoverEventArgs(modelItem, oldItem));
      }
    }
  }

  /// <summary>
  /// Represents the method that will handle the <see cref="ItemHoverInputMode.ItemHover"/>  event.
  /// </summary>
  public delegate void MouseHoverEvent(object sender, MouseHoverEventArgs args);

  /// <summary>
  /// Provides data for the <see cref="ItemHoverInputMode.ItemHover"/> event.
  /// </summary>
  public class MouseHoverEventArgs : EventArgs
  {
    public MouseHoverEventArgs(IModelItem modelItem, IModelItem oldItem)
    {
      Item = modelItem;
      OldItem = oldItem;
    }

    /// <summary>
    /// Gets the model item that is hovered.
    /// </summary>
    [CanBeNull]
    public IModelItem Item { get; private set; }

    /// <summary>
    /// The previously hovered item; null when the hover starts from empty space.
    /// </summary>
    [CanBeNull]
    public IModelItem OldItem { get; private set; }
  }
}
