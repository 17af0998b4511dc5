using System;
using System.Linq;
using System.ComponentModel;

using zaldaNia.Support;
using zaldaNia.Support.Annotations;
using zaldaNia.Support.Extensions;
using zaldaNia.Canvas.Input;
using zaldaNia.Canvas;
using zaldaNia.Canvas.Drawing;

namespace zaldaNia.Canvas.Model
{
  /// <summary>
  /// This class manages the focus indicator of the focused item.
  /// </summary>
  /// <typeparam name="T">The type of the items this focus indicator manager supports.</typeparam>
  public class FocusHighlightModel<T> : InstallingCanvasModel<T>, INotifyPropertyChanged, ICanvasObjectInstaller<T>
                                              where T : ILookupSource
  {
    // Context used for lookups of the installed items
    private IInputModeContext inputModeContext;

    // Context without an input mode that only provides the canvas of its owner.
    private class NullInputModeContext : IInputModeContext
    {
      /// <summary>
      /// Holds the owning model so the canvas is read lazily; the owner's canvas field is set by
      /// the base constructor.
      /// </summary>
      private readonly FocusHighlightModel<T> owner;

      public NullInputModeContext(FocusHighlightModel<T> owner)
      {
        this.owner = owner;
      }

      public CanvasControl CanvasControl
      {
        get { return owner.canvas; }
      }

      public IInputMode ParentInputMode
      {
        get { return null; }
      }

      /// <summary>
      /// Resolves nothing, so installers looking up input mode services get null until a real
      /// context is assigned.
      /// </summary>
      public object Lookup(Type type)
      {
        return null;
      }
    }

    // Provides the canvas, the input mode and the lookup of an input mode owner.
    private class InputModeContextAdapter : IInputModeContext
    {
      private readonly IInputModeOwner inputMode;

      internal InputModeContextAdapter(IInputModeOwner inputMode)
      {
        this.inputMode = inputMode;
      }

      public CanvasControl CanvasControl
      {
        get { return inputMode.Canvas; }
      }

      public IInputMode ParentInputMode
      {
        get { return inputMode; }
      }

      /// <summary>
      /// The owner's context can be absent, in which case every lookup yields null instead of
      /// throwing.
      /// </summary>
      public object Lookup(Type type)
      {
        var context = inputMode.InputModeContext;
        return context == null ? null : context.Lookup(type);
      }
    }

    #region Enabled

    private bool enabled = true;

    /// <summary>
    /// Gets or sets whether the focus indicator is shown at all.
    /// </summary>
    public bool Enabled
    {
      get { return enabled; }
      set
      {
        // Repeated assignment of the same value does nothing, so the hooks run only on a real
        // change.
        if (enabled != value)
        {
          enabled = value;

          if (!enabled)
          {
            OnDisabled();
          }
          else
          {
            OnEnabled();
          }
        }
      }
    }

    /// <summary>
    /// Called whenever the <see cref="Enabled"/> property is set from <c>true</c> to <c>false</c>.
    /// </summary>
    protected virtual void OnDisabled()
    {
      UpdateFocusedItem();
    }

    /// <summary>
    /// Called whenever the <see cref="Enabled"/> property is set from <c>false</c> to <c>true</c>.
    /// </summary>
    protected virtual void OnEnabled()
    {
      UpdateFocusedItem();
    }

    #endregion

    #region FocusableItem

    /// <summary>
    /// Creates a new <see cref="FocusHighlightModel{T}"/> instance that installs its
    /// focus indicators into the <see cref="CanvasControl"/> that the input mode <paramref name="inputMode"/>
    /// belongs to.
    /// </summary>
    /// <param name="inputMode">The input mode to get the <see cref="CanvasControl"/> instance from.</param>
    public FocusHighlightModel(IInputModeOwner inputMode)
      : this(inputMode.Canvas)
    {
      // Replaces the NullInputModeContext set by the chained constructor, so lookups go through
      // the input mode owner.
      inputModeContext = new InputModeContextAdapter(inputMode);
    }

    private T focusedItem;
    private static readonly PropertyChangedEventArgs FOCUSED_ITEM_CHANGED_EVENT_ARGS = new PropertyChangedEventArgs("FocusedItem");

    private ICanvasObjectWrapper<T> descriptorRegistration;

    /// <summary>
    /// Creates a new <see cref="FocusHighlightModel{T}"/> instance that installs its
    /// focus indicators into the <see cref="CanvasControl"/> specified by <paramref name="canvas"/>.
    /// </summary>
    /// <param name="canvas">The <see cref="CanvasControl"/> to install the focus indicators into.</param>
    public FocusHighlightModel(CanvasControl canvas)
      : base(canvas)
    {
      // A placeholder context keeps InputModeContext non-null, which LookupItem relies on when it
      // calls Lookup.
      inputModeContext = new NullInputModeContext(this);

      // The model is its own installer, so each added item is installed through Install below.
      AddInstaller(this);
    }

    /// <summary>
    /// Gets or sets the input mode context that is used for lookups of the installed items.
    /// </summary>
    /// <value>The input mode context.</value>
    public IInputModeContext InputModeContext
    {
      get { return inputModeContext; }
      set { inputModeContext = value; }
    }

    /// <summary>
    /// The event raised every time a property value was changed.
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Gets or sets the item that shows the focus indicator.
    /// This property gets notified if the value is changed.
    /// </summary>
    /// <value>The item that shows a focus indicator; or <c>null</c>.</value>
    [CanBeNull]
    public T FocusedItem
    {
      get { return focusedItem; }
      set
      {
        if (!Equals(value, focusedItem))
        {
          // The indicator of the old item is removed before the field changes; otherwise its
          // registration would be lost and never removed.
          SetFocusIndicator(false);

          focusedItem = value;

          // Re-adds the indicator for the new item only when Enabled, Focused and ShowFocusPolicy
          // allow it.
          UpdateFocusedItem();

          OnPropertyChanged(FOCUSED_ITEM_CHANGED_EVENT_ARGS);
          // Redraw is requested after listeners are notified, so a repaint sees the final state.
          Canvas.Invalidate();
        }
      }
    }

    // Applies the changes of FocusedItem, Focused and ShowFocusPolicy 
    private void UpdateFocusedItem()
    {
      bool showFocusIndicator;
      // Precedence is Enabled, then Focused, then policy: disabled hides always, focused shows
      // always, otherwise only ShowFocusPolicy.Always shows.
      if (!Enabled)
      {
        showFocusIndicator = false;
      }
      else
      {
        if (Focused)
        {
          showFocusIndicator = true;
        }
        else
        {
          showFocusIndicator = ShowFocusPolicy == ShowFocusPolicy.Always;
        }
      }

      SetFocusIndicator(showFocusIndicator);
    }

    private ShowFocusPolicy showFocusPolicy = ShowFocusPolicy.WhenFocused;

    /// <summary>
    /// Determines when to show the focus indicator.
    /// </summary>
    [DefaultValue(ShowFocusPolicy.WhenFocused)]
    public ShowFocusPolicy ShowFocusPolicy
    {
      get { return showFocusPolicy; }
      set
      {
        if (showFocusPolicy != value)
        {
          showFocusPolicy = value;
          // apply change to FocusIndicator
          UpdateFocusedItem();
        }
      }
    }

    // Adds or removes the focus indicator
    private void SetFocusIndicator(bool showFocusIndicator)
    {
      // At most one registration exists; showing twice does not add a second one and hiding when
      // none exists does nothing.
      if (!showFocusIndicator)
      {
        if (descriptorRegistration != null)
        {
          RemoveDescriptor(descriptorRegistration);
          descriptorRegistration = null;   
        }
      }
      else if (descriptorRegistration == null)
      {
        // Nothing is added for a default item, so setting FocusedItem to null simply clears the
        // indicator.
        if (!Equals(focusedItem, default(T)))
        {
          descriptorRegistration = Add(focusedItem);
        }
      }
    }

    /// <summary>
    /// Starts true so that with the default WhenFocused policy the indicator appears as soon as an
    /// item gets focus.
    /// </summary>
    private bool focused = true;

    /// <summary>
    /// Gets or sets the focused state.
    /// When the <see cref="ShowFocusPolicy"/> is set to <see cref="ShowFocusPolicy.WhenFocused"/> this property
    /// controls the visibility of the focus indicator.
    /// </summary>
    public bool Focused
    {
      get { return focused; }
      set
      {
        if (value != focused)
        {
          focused = value;
          OnFocusedChanged();
        }
      }
    }

    /// <summary>
    /// Called every time the <see cref="Focused"/> property is changed.
    /// </summary>
    protected virtual void OnFocusedChanged()
    {
      UpdateFocusedItem();
    }

    /// <summary>
    /// Called every time the <see cref="PropertyChanged"/> event needs to be raised.
    /// </summary>
    /// <param name="args"> The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
    protected virtual void OnPropertyChanged(PropertyChangedEventArgs args)
    {
      if (PropertyChanged != null)
      {
        PropertyChanged(this, args);
      }
    }

    #endregion

    /// <summary>
    /// Installs the focus indicator of the specified item.
    /// </summary>
    /// <param name="context">current install context.</param>
    /// <param name="item">The item to install the focus indicator for.</param>
    public void Install(ICanvasInstallContext context, T item)
    {
      // Items without a FocusPaintableKey are installed without any focus indicator.
      var installer = GetFocusIndicatorInstaller(item);
      if (installer != null)
      {
        installer.Install(context, item);
      }
    }

    /// <summary>
    /// Creates the install context whose lookups are resolved by <see cref="InputModeContext"/>.
    /// </summary>
    /// <param name="member">member a focus indicator is installed for.</param>
    protected override DefaultInstallContext CreateInstallerContext(T member)
    {
      var context = base.CreateInstallerContext(member);
      // Routes install context lookups through LookupItem so installers see this model's input
      // mode context.
      context.LookupHandler = new LookupHandler(LookupItem);
      return context;
    }

    /// <summary>
    /// Called to determine the focus indicator installer for the specified item.
    /// </summary>
    /// <param name="item">The item to get the installer for.</param>
    /// <returns>A custom focus indicator installer or <c>null</c>.</returns>
    [CanBeNull]
    protected virtual FocusPaintableKey GetFocusIndicatorInstaller(T item)
    {
      return item.Get<FocusPaintableKey>();
    }

    /// <summary>
    /// Resolves lookups of the install context through the <see cref="InputModeContext"/>.
    /// </summary>
    private object LookupItem(object item, Type type)
    {
      // The context itself is answered directly, as its own Lookup would not return itself.
      if (type == typeof(IInputModeContext))
      {
        return InputModeContext;
      }
      else
      {
        return InputModeContext.Lookup(type);
      }
    }
  }
}
