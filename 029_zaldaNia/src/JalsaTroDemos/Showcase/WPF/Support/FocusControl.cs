using System.ComponentModel;
using zaldaNia.Annotations;
using zaldaNia.Canvas;
using zaldaNia.Controls;
using zaldaNia.Graph;

namespace JalsaTroDemos.Showcase.WPF.Support
{
  /// <summary>
  /// A focus control that adds a visual focus indicator to the currently set item.
  /// </summary>
  /// <typeparam name="TItem">the type of the item that to be highlighted</typeparam>
  public class FocusControl<TItem> : DecorationControl<TItem>, INotifyPropertyChanged where TItem : ILookup
  {
    public FocusControl()
    {
    }

    /// <summary>
    /// Fired if a property of this control changes.
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Gets or sets the item that is to be highlighted.
    /// </summary>
    [CanBeNull]
    public TItem FocusedItem {
      get { return focusedItem; }
      set {
        // Any change first removes the indicator of the previous item, then reinstalls it for the
        // new item only if the current mode and focus state allow it.
        if (!Equals(value, focusedItem)) {
          Update(false);
          focusedItem = value;
          Invalidate();
          OnPropertyChanged(FocusedItemChangedEventArgs);
          var canvasControl = Canvas;
          if (canvasControl != null) {
            // The canvas is told to refresh its own focus handling after listeners have seen the
            // new item; with no canvas attached only the local state changes.
            canvasControl.UpdateFocus();
          }
        }
      }
    }

    protected override void OnEnabled()
    {
      Invalidate();
    }

    protected override void OnDisabled()
    {
      Invalidate();
    }

    protected override ICanvasObject GetCanvasObject(TItem item)
    {
      return null;
    }

    protected override void UpdateCanvasObject(TItem item)
    {
    }

    /// <summary>
    /// The indicator is shown only while the control is enabled, and then either while the canvas
    /// has focus or, in FOREGROUND mode, at all times. Every other combination removes it.
    /// </summary>
    private void Invalidate()
    {
      if (Enabled) {
        if (CanvasHasFocus) {
          Update(true);
        }
        else if (FocusHighlightMode == FocusRenderMode.FOREGROUND) {
          Update(true);
        }
        else {
          Update(false);
        }
      }
      else {
        Update(false);
      }
    }

    /// <summary>
    /// Determines whether the focus visual is shown regardless of whether the canvas has the focus.
    /// </summary>
    [DefaultValue(FocusRenderMode.BEHIND)]
    public FocusRenderMode FocusHighlightMode {
      get { return focusHighlightMode; }
      set {
        if (focusHighlightMode != value) {
          focusHighlightMode = value;
          Invalidate();
        }
      }
    }

    /// <summary>
    /// Updates this focus control according to a modified <see cref="FocusedItem"/>
    /// </summary>
    /// <param name="addToCanvas">Indicates whether the focus visual should be added to the canvas or removed from it.</param>
    private void Update(bool addToCanvas)
    {
      if (addToCanvas) {
        // add the new visual
        if (focusCanvasObject == null) {
          // With no focused item (the default value) nothing is installed, so Update(true) stays a
          // no-op until an item is set.
          if (!Equals(focusedItem, default(TItem))) {
            // Install may yield null when the item offers no IFocusIndicatorInstaller; a later
            // Update(true) then tries again.
            focusCanvasObject = Install(focusedItem);
          }
        }
      } else if (focusCanvasObject != null) {
        // remove the old visual
        Remove(focusCanvasObject);
        // Clearing the reference lets the next Update(true) install a fresh indicator rather than
        // keeping a stale one.
        focusCanvasObject = null;
      }
    }

    /// <summary>
    /// Gets or sets whether the canvas currently has the focus.
    /// </summary>
    public bool CanvasHasFocus {
      get { return canvasHasFocus; }
      set {
        if (value != canvasHasFocus) {
          canvasHasFocus = value;
          OnCanvasHasFocusChanged();
        }
      }
    }

    protected virtual void OnCanvasHasFocusChanged()
    {
      Invalidate();
    }

    protected virtual void OnPropertyChanged([NotNull] PropertyChangedEventArgs args)
    {
      var eventHandler = PropertyChanged;
      if (eventHandler != null)
        eventHandler(this, args);
    }

    [CanBeNull]
    protected override ICanvasObjectInstaller GetInstaller([NotNull] TItem item)
    {
      // The indicator's appearance comes from the item itself; items without this installer get no
      // indicator.
      return item.Lookup<IFocusIndicatorInstaller>();
    }

    [CanBeNull]
    protected override ICanvasObjectGroup GetCanvasObjectGroup(TItem item)
    {
      var canvasControl = Canvas;
      if (canvasControl == null) {
        return null;
      }
      // Indicators go into the canvas focus group; without a canvas there is no group to add to.
      return canvasControl.FocusGroup;
    }

    /// <summary>
    /// Used by FocusedItem to notify the PropertyChanged event
    /// </summary>
    private static readonly PropertyChangedEventArgs FocusedItemChangedEventArgs =
      new PropertyChangedEventArgs("FocusedItem");

    /// <summary>
    /// The item that is to be highlighted.
    /// </summary>
    private TItem focusedItem;

    /// <summary>
    /// The canvas object of the visible focus visual.
    /// </summary>
    private ICanvasObject focusCanvasObject;

    /// <summary>
    /// Indicates whether the canvas has the focus.
    /// </summary>
    private bool canvasHasFocus = true;

    private FocusRenderMode focusHighlightMode = FocusRenderMode.BEHIND;
  }
}
