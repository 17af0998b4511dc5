using System;
using System.Security;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using zaldaNia.Support.Annotations;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Drawing;

namespace zaldaNia.Canvas.Input
{
  /// <summary>
  /// Event args for the <see cref="ContextMenuInputMode.PopulateContextMenu"/> event.
  /// </summary>
  public class ContextMenuQueryEventArgs : InputContextEventArgs
  {
    private readonly PointD location;
    private readonly ContextMenu menu;
    private bool handled;
    /// <summary>
    /// Defaults to true, so a listener that only sets Handled still gets the menu shown.
    /// </summary>
    private bool showMenu = true;

    /// <summary>
    /// Initialises a new instance of <see cref="ContextMenuQueryEventArgs"/>.
    /// </summary>
    /// <param name="context">The context.</param>
    /// <param name="queryLocation">Coordinates of the query.</param>
    /// <param name="contextMenu">The context menu.</param>
    public ContextMenuQueryEventArgs([NotNull] IInputModeContext context, PointD queryLocation, [NotNull] ContextMenu contextMenu)
      : base(context)
    {
      location = queryLocation;
      menu = contextMenu;
    }

    /// <summary>
    /// Gets the query location.
    /// </summary>
    public PointD QueryLocation
    {
      get
      {
        return location;
      }
    }

    /// <summary>
    /// Gets the context menu.
    /// </summary>
    [NotNull]
    public ContextMenu ContextMenu
    {
      get
      {
        return menu;
      }
    }


    /// <summary>
    /// Indicates whether or not the event is handled, that is, populating the context menu is complete, and it shouldn't
    /// be populated any more.
    /// </summary>
    public bool Handled { get { return handled; } set { handled = value; } }

    /// <summary>
    /// Indicated whether or not the context menu should be shown at all.
    /// </summary>
    /// <remarks>
    /// Setting <see cref="ShowMenu"/> also causes <see cref="Handled" /> to be set to <see langword="true"/>.
    /// </remarks>
    public bool ShowMenu
    {
      get { return showMenu; }
      set
      {
        showMenu = value;
        // Any assignment, even to the current value, ends population: ShouldShowMenu then returns
        // ShowMenu instead of checking whether the menu has items.
        handled = true;
      }
    }    
  }

  /// <summary>
  /// An input mode for context menus.
  /// </summary>
  /// <remarks>
  /// The displayed context menu can either be set via <see cref="Menu"/>, or it is created by <see cref="CreateMenu"/>.
  /// 
  /// You can populate its contents by subscribing to the <see cref="PopulateContextMenu"/> event.
  /// </remarks>
  public class ContextMenuInputMode : InputModeBase
  {
    /// <summary>
    /// Determines whether or not context menus of child elements are suppressed while this mode is disabled.
    /// </summary>
    public bool SuppressChildMenus { get; set; }

    /// <summary>
    /// Determines whether or not the context menu will be cleared before it is populated.
    /// </summary>
    /// <remarks>
    /// The default value is <see langword="true" />. Setting <see cref="Menu"/> sets this property to whether
    /// the new menu has no items.
    /// </remarks>
    public bool ClearMenu
    {
      get { return clearMenu; }
      set { clearMenu = value; }
    }

    /// <summary>
    /// Determines whether or not mouse clicks are captured while the context menu is open.
    /// </summary>
    public bool CaptureMouseClicks { get; set; }

    /// <summary>
    /// Occurs when a context menu is going to be shown.
    /// </summary>
    public event EventHandler<ContextMenuQueryEventArgs> PopulateContextMenu;


    private System.Windows.Controls.ContextMenu contextMenu;
    private System.Windows.Controls.ContextMenu previousMenu;
    /// <summary>
    /// Defaults to a test that always hits, so by default the menu may open anywhere.
    /// </summary>
    private IHitTestable validLocationHitTestable = HitTests.Always;
    private MouseInputEventArgs lastPressedArgs;
    private bool clearMenu = true;

    /// <summary>
    /// Gets or sets the hit-testable object determining the locations relative to the current content at which
    /// the context menu may be shown.
    /// </summary>
    public IHitTestable ValidContextMenuLocationHitTestable { get { return this.validLocationHitTestable; } set { this.validLocationHitTestable = value; } }

    /// <summary>
    /// Gets or sets the context menu this mode will use.
    /// </summary>
    [CanBeNull]
    public ContextMenu Menu
    {
      get
      {
        if (contextMenu == null)
        {
          // The menu is created lazily on first access, so this getter never returns null, even
          // after Menu was set to null.
          contextMenu = CreateMenu();
          // release ownership when the menu closes
          contextMenu.Closed += HandleMenuClosed;
        }
        return contextMenu;
      }
      set
      {
        if (contextMenu != null)
        {
          // An open menu being replaced is hidden first, so it does not stay on screen detached
          // from this mode.
          if (contextMenu.IsVisible)
          {
            contextMenu.IsOpen = false;
          }
          contextMenu.Closed -= HandleMenuClosed;
          ReleaseOwnership();
        }
        contextMenu = value ?? (this.Canvas != null ? CreateMenu() : null);

        if (contextMenu != null )
        {
          // A menu supplied with items is kept as it is, while an empty one is cleared before each
          // population. For example, a menu with 3 items sets ClearMenu to false.
          clearMenu = contextMenu.Items.Count == 0;
          // Before Install there is no Canvas, and Install attaches the menu then.
          if (this.Canvas != null)
          {
            this.Canvas.ContextMenu = contextMenu;
            contextMenu.PlacementTarget = this.Canvas;
          }
          contextMenu.Closed += HandleMenuClosed;
        }
      }
    }

    private void HandleMenuClosedAfterCapture(object sender, RoutedEventArgs e)
    {
      this.Canvas.PreviewMouseDown -= HandlePreviewContextMenuMouseDown;
      contextMenu.Closed -= HandleMenuClosedAfterCapture;
    }

    private void HandlePreviewContextMenuMouseDown(object sender, MouseButtonEventArgs e)
    {
      e.Handled = true;
    }

    private void HandleMenuClosed(object sender, RoutedEventArgs e)
    {
      ReleaseOwnership();
    }

    private void HandleContextMenuOpening(object sender, ContextMenuEventArgs e)
    {
      if (!Installed)
      {
        return;
      }

      // Only requests while this mode's current menu is the canvas menu are handled. Menus opened
      // by child elements are left to WPF, unless this mode is disabled with SuppressChildMenus set.
      if ((e.Source != this.Canvas && (Enabled || !SuppressChildMenus)) || this.Canvas.ContextMenu != contextMenu)
      {
        return;
      }

      if (!Enabled)
      {
        // While disabled, the menu is blocked. Child menus are blocked too when SuppressChildMenus
        // is set.
        if (SuppressChildMenus || AllowContextMenu(e))
        {
          e.Handled = true;
        }
        return;
      }

      bool placedOnCanvas;
      try
      {
        // Reading PlacementTarget can throw SecurityException in partial trust, in which case the
        // canvas is assumed to be the placement target.
        placedOnCanvas = contextMenu.PlacementTarget == this.Canvas;
      }
      catch (SecurityException)
      {
        placedOnCanvas = true;
      }

      if (!placedOnCanvas || !AllowContextMenu(e))
      {
        return;
      }

      // Uses the last mouse-press location, or the origin when there was none, for example when
      // the menu is opened from the keyboard.
      PointD queryLocation = lastPressedArgs != null ? lastPressedArgs.Location : PointD.Origin;

      if (this.validLocationHitTestable != null && !this.validLocationHitTestable.IsHit(queryLocation, this.GetCanvasContext()))
      {
        e.Handled = true;
      }
      else if (!ShouldShowMenu(this.Canvas.ContextMenu, queryLocation))
      {
        // no menu to show, either because a handler suppressed it or because it is empty
        e.Handled = true;
      }

      // If another mode cannot stop, the menu is suppressed rather than shown over that mode's
      // gesture.
      if (e.Handled || !CanStop())
      {
        e.Handled = true;
        return;
      }

      // Requesting and then at once releasing ownership stops competing modes without keeping them
      // blocked while the menu is open.
      RequestOwnership();
      ReleaseOwnership();
      if (CaptureMouseClicks && this.Canvas != null)
      {
        // While the menu is open, every mouse-down on the canvas is swallowed. The handler removes
        // itself when the menu closes.
        this.Canvas.PreviewMouseDown += HandlePreviewContextMenuMouseDown;
        contextMenu.Closed += HandleMenuClosedAfterCapture;
      }
    }

    bool AllowContextMenu(ContextMenuEventArgs e)
    {

      var allow = true;

      var fe = e.OriginalSource as FrameworkElement;
      // Walks up from the clicked element to the canvas. If any element on the way has its own
      // active context menu, the canvas menu yields to it.
      for (var i = 0; fe != null; fe = VisualTreeHelper.GetParent(fe) as FrameworkElement)
      {
        if (fe == this.Canvas)
        {
          break;
        }

        // The walk is capped at 256 ancestors so very deep or odd visual trees cannot stall the
        // check.
        if (i++ >= 255)
        {
          break;
        }

        if (ContextMenuService.GetContextMenu(fe) != null && ContextMenuService.GetIsEnabled(fe)
            && (fe.IsEnabled || ContextMenuService.GetShowOnDisabled(fe)))
        {
          allow = false;
          break;
        }
      }
      return allow;
    }

    /// <summary>
    /// Populates the context menu and determines whether it should be shown.
    /// </summary>
    /// <param name="menu">The context menu to populate.</param>
    /// <param name="position">The position at which the menu will be shown.</param>
    /// <returns>A boolean value indicating whether the context menu should be shown.</returns>
    protected virtual bool ShouldShowMenu(ContextMenu menu, PointD position)
    {
      if (ClearMenu)
      {
        // Clearing happens before listeners run, so each query starts from an empty menu unless
        // ClearMenu is off.
        menu.Items.Clear();
      }
      ContextMenuQueryEventArgs args = new ContextMenuQueryEventArgs(CreateContext(), position, menu);
      OnPopulateContextMenu(args);
      if (args.Handled)
      {
        return args.ShowMenu;
      }
      else
      {
        // With no listener deciding, an empty menu is not shown.
        return menu.Items.Count > 0;
      }
    }

    /// <summary>
    /// Called by <see cref="ShouldShowMenu(ContextMenu, PointD)"/> to trigger the context menu event.
    /// </summary>
    /// <remarks>
    /// Subclasses may set the <see cref="ContextMenuQueryEventArgs.ShowMenu"/> property to modify the return value of
    /// <see cref="ShouldShowMenu(ContextMenu, PointD)"/>. Setting the property makes the event <see cref="ContextMenuQueryEventArgs.Handled"/>.
    /// </remarks>
    /// <param name="args">The current arguments.</param>
    protected virtual void OnPopulateContextMenu(ContextMenuQueryEventArgs args)
    {
      if (PopulateContextMenu != null)
      {
        PopulateContextMenu(this, args);
      }
    }

    /// <summary>
    /// Creates the context that is passed to the event args.
    /// </summary>
    /// <returns>A <see cref="IInputModeContext"/> instance that describes the context.</returns>
    protected virtual IInputModeContext CreateContext()
    {
      return InputModeContext2.Create(this);
    }

    /// <summary>
    /// Initialises a new instance of <see cref="ContextMenuInputMode"/>.
    /// </summary>
    public ContextMenuInputMode()
      : this(null)
    { }

    /// <summary>
    /// Initialises a new instance of <see cref="ContextMenuInputMode"/> with the specified context menu.
    /// </summary>
    /// <param name="menu">The context menu.</param>
    public ContextMenuInputMode([CanBeNull] System.Windows.Controls.ContextMenu menu)
    {
      SuppressChildMenus = true;
      // Goes through the Menu setter, so a null menu is replaced lazily and ClearMenu follows the
      // supplied menu's item count.
      Menu = menu;
    }

    /// <summary>
    /// Returns the default context menu
    /// </summary>
    /// <returns>a context menu instance</returns>
    protected virtual System.Windows.Controls.ContextMenu CreateMenu()
    {
      return new System.Windows.Controls.ContextMenu();
    }

    /// <inheritdoc/>
    public override void Install(IInputModeContext canvas)
    {
      base.Install(canvas);
      // The canvas's previous menu is stored so Uninstall can restore it.
      previousMenu = this.Canvas.ContextMenu;
      // Reading Menu here creates the default menu if none was set.
      this.Canvas.ContextMenu = Menu;
      Menu.PlacementTarget = this.Canvas;
      this.Canvas.ContextMenuOpening += HandleContextMenuOpening;
      this.Canvas.Mouse2DPressed += HandleMouse2DPressed;
    }

    private void HandleMouse2DPressed(object sender, MouseInputEventArgs e)
    {
      lastPressedArgs = e;
    }

    /// <inheritdoc/>
    public override void Cancel()
    {
      if (contextMenu != null)
      {
        if (this.Canvas.ContextMenu == contextMenu)
        {
          // The menu is only closed while it is still the canvas menu, so a menu that has since
          // been replaced on the canvas is left alone.
          contextMenu.IsOpen = false;
        }
      }
      base.Cancel();
    }

    /// <inheritdoc/>
    public override bool Stop()
    {
      if (contextMenu != null)
      {
        if (this.Canvas.ContextMenu == contextMenu)
        {
          contextMenu.IsOpen = false;
          ReleaseOwnership();
        }
      }
      return base.Stop();
    }
    /// <inheritdoc/>
    public override void Uninstall(IInputModeContext context)
    {
      // Restores the menu the canvas had before Install.
      this.Canvas.ContextMenu = previousMenu;
      this.Canvas.Mouse2DPressed -= HandleMouse2DPressed;
      this.Canvas.ContextMenuOpening -= HandleContextMenuOpening;
      base.Uninstall(context);
    }
  }
}
