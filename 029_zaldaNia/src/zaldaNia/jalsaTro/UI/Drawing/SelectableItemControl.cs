using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using zaldaNia.Canvas;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Model;
using zaldaNia.Support.Annotations;
using ISelectionModel = zaldaNia.jalsaTro.UI.Model.ISelectionModel;

namespace zaldaNia.jalsaTro.UI.Drawing
{
  /// <summary>
  /// Base class for common decoration control types.
  /// </summary>
  public abstract class SelectableItemControl<TModelItem> : ContentControl where TModelItem : class, IModelItem
  {
    /// <summary>
    /// Dependency Property for <see cref="Canvas"/> instances.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public static readonly DependencyProperty CanvasProperty =
        DependencyProperty.Register("Canvas", typeof(CanvasControl), typeof(SelectableItemControl<TModelItem>), new PropertyMetadata(null));

    /// <summary>
    /// A reference to the control.
    /// </summary>
    ///  <value>This returns the value for the <see cref="CanvasProperty"/>.</value>
    [CanBeNull]
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public CanvasControl Canvas
    {
      get { return (CanvasControl)GetValue(CanvasProperty); }
      protected set { SetValue(CanvasProperty, value); }
    }

    #region ItemSelected property
    /// <summary>
    /// Dependency Property for <see cref="ItemSelected"/> instances.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public static readonly DependencyProperty ItemSelectedProperty =
        DependencyProperty.Register("ItemSelected", typeof(bool), typeof(SelectableItemControl<TModelItem>), new PropertyMetadata(false, OnItemSelectedChanged));

    /// <summary>
    /// The cast assumes the property is only ever set on instances of this class; any other owner
    /// would throw here.
    /// </summary>
    private static void OnItemSelectedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      ((SelectableItemControl<TModelItem>)d).OnItemSelectedChanged((bool)e.OldValue, (bool)e.NewValue);
    }

    /// <summary>
    /// Called whenever the value of the <see cref="ItemSelected"/> property changed.
    /// </summary>
    /// <param name="oldValue">old value</param>
    /// <param name="newValue">new value</param>
    protected virtual void OnItemSelectedChanged(bool oldValue, bool newValue)
    {
      // Get the selection model from the canvas control
      if (Canvas != null)
      {
        // Without a canvas or a registered selection model the new value stays on this control
        // only and the drawing surface's selection is left unchanged.
        var model = Canvas.Lookup(typeof(ISelectionModel)) as ISelectionModel;
        if (model != null)
        {
          // Update the selection state of the item
          model.SetSelected(Item, newValue);
        }
      }
    }

    /// <summary>
    /// Gets or sets the value whether the item is selected.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public bool ItemSelected
    {
      get
      {
        return (bool)GetValue(ItemSelectedProperty);
      }
      set
      {
        SetValue(ItemSelectedProperty, value);
      }
    }

    #endregion

    #region ItemFocused property

    /// <summary>
    /// Dependency Property for <see cref="ItemFocused"/> instances.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public static readonly DependencyProperty ItemFocusedProperty =
        DependencyProperty.Register("ItemFocused", typeof(bool), typeof(SelectableItemControl<TModelItem>), new PropertyMetadata(((d, e) =>
                                                                                                                              {
                                                                                                                                // Unlike the other callbacks this one uses a soft
                                                                                                                                // cast, so a foreign owner is silently ignored
                                                                                                                                // instead of throwing.
                                                                                                                                var control = d as SelectableItemControl<TModelItem>;
                                                                                                                                if (control != null)
                                                                                                                                  control.OnItemFocusedChanged((bool)e.OldValue, (bool)e.NewValue);      
                                                                                                                              })));
    /// <summary>
    /// Called whenever the value of the <see cref="ItemFocused"/> property changed.
    /// </summary>
    /// <param name="oldValue">old value</param>
    /// <param name="newValue">new value</param>
    protected virtual void OnItemFocusedChanged(bool oldValue, bool newValue)
    {
      // Only a GraphControl knows a current item; on a plain CanvasControl focus changes are kept
      // on this control alone.
      var control = Canvas as GraphControl;
      if (control != null)
      {
        // Update the focus state of the item
        if (newValue)
          control.CurrentItem = Item;
        else if (control.CurrentItem == Item)
          control.CurrentItem = null;
      }
    }

    /// <summary>
    /// Gets or sets the value whether the item is focused.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public bool ItemFocused
    {
      get
      {
        return (bool)GetValue(ItemFocusedProperty);
      }
      set
      {
        SetValue(ItemFocusedProperty, value);
      }
    }

    #endregion

    #region ItemHighlighted property

    /// <summary>
    /// Dependency Property for <see cref="ItemHighlighted"/> instances.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public static readonly DependencyProperty ItemHighlightedProperty =
        DependencyProperty.Register("ItemHighlighted", typeof(bool), typeof(SelectableItemControl<TModelItem>), new PropertyMetadata(false, OnItemHighlightedChanged));

    private static void OnItemHighlightedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      ((SelectableItemControl<TModelItem>)d).OnItemHighlightedChanged((bool)e.OldValue, (bool)e.NewValue);
    }

    /// <summary>
    /// Called whenever the value of the <see cref="ItemHighlighted"/> property changed.
    /// </summary>
    /// <param name="oldValue">old value</param>
    /// <param name="newValue">new value</param>
    protected virtual void OnItemHighlightedChanged(bool oldValue, bool newValue)
    {
      // Get the selection input mode from the canvas control
      if (Canvas != null)
      {
        // The input mode typed to this item type is tried first, and the return after it keeps the
        // general mode from also seeing the same change.
        var model = Canvas.InputModeContext.Lookup(typeof(SelectionInputMode<TModelItem>)) as SelectionInputMode<TModelItem>;
        if (model != null)
        {
          // Update the highlight state of the item
          if (newValue)
            model.AddHighlight(Item);
          else
            model.RemoveHighlight(Item);
          return;
        }
        // The general input mode for all model items is the fallback for canvases whose selection
        // mode is not specific to TModelItem.
        var model2 = Canvas.InputModeContext.Lookup(typeof(SelectionInputMode<IModelItem>)) as SelectionInputMode<IModelItem>;
        if (model2 != null)
        {
          // Update the highlight state of the item
          if (newValue)
            model2.AddHighlight(Item);
          else
            model2.RemoveHighlight(Item);
        }
      }
    }

    /// <summary>
    /// Gets or sets the value whether the item is highlighted.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public bool ItemHighlighted
    {
      get
      {
        return (bool)GetValue(ItemHighlightedProperty);
      }
      set
      {
        SetValue(ItemHighlightedProperty, value);
      }
    }
    #endregion

    #region Item property
    /// <summary>
    /// Dependency Property for <see cref="Item"/> instances.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public static readonly DependencyProperty ItemProperty =
        DependencyProperty.Register("Item", typeof(TModelItem), typeof(SelectableItemControl<TModelItem>), new PropertyMetadata(null));

    /// <summary>
    /// Gets or sets the item this decoration visualizes.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public TModelItem Item
    {
      get
      {
        return (TModelItem)GetValue(ItemProperty);
      }
      protected set
      {
        SetValue(ItemProperty, value);
      }
    }
    #endregion

    #region StyleTag property
    /// <summary>
    /// Dependency Property for <see cref="StyleTag"/> instances.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public static readonly DependencyProperty StyleTagProperty =
        DependencyProperty.Register("StyleTag", typeof(object), typeof(SelectableItemControl<TModelItem>), new PropertyMetadata(null));

    /// <summary>
    /// Gets or sets a style specific instance.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public object StyleTag
    {
      get
      {
        return GetValue(StyleTagProperty);
      }
      protected set
      {
        SetValue(StyleTagProperty, value);
      }
    }
    #endregion

    /// <summary>
    /// Pulls the current state from the canvas into this control. Setting the properties here runs
    /// the change callbacks, which write the same values back to the models; that round trip is
    /// harmless only because the values are equal.
    /// </summary>
    internal void UpdateItemState([CanBeNull] IPaintContext context, [NotNull] TModelItem item, [NotNull] IStyle<TModelItem> style)
    {
      if (style is IVisualStyle<TModelItem>)
      {
        StyleTag = ((IVisualStyle<TModelItem>)style).StyleTag;
      }

      // With no paint context or no canvas the selected, highlighted and focused flags keep their
      // previous values.
      if (context != null && context.Canvas != null)
      {
        CanvasControl canvas = context.Canvas;
        var selectionModel = canvas.Lookup(typeof(ISelectionModel)) as ISelectionModel;
        if (selectionModel != null)
          ItemSelected = selectionModel.IsSelected(item);
        // The highlight flag mirrors the selection model of the input mode, not the canvas
        // selection model used for ItemSelected.
        var selectionModel1 = canvas.InputModeContext.Lookup(typeof(SelectionInputMode<TModelItem>)) as SelectionInputMode<TModelItem>;
        if (selectionModel1 != null)
        {
          ItemHighlighted = selectionModel1.SelectionModel.IsSelected(item);
        }
        else
        {
          var selectionModel2 = canvas.InputModeContext.Lookup(typeof(SelectionInputMode<IModelItem>)) as SelectionInputMode<IModelItem>;
          if (selectionModel2 != null)
            ItemHighlighted = selectionModel2.SelectionModel.IsSelected(item);
        }
        // Focus is compared by reference against the focus paint manager, so the flag is true for
        // only one item at a time.
        if (canvas is GraphControl)
          ItemFocused = ((GraphControl)canvas).FocusPaintManager.FocusedItem == item;
      }
    }
  }
}
