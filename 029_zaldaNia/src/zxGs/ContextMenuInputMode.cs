using zaldaNia;
using System;
using System.Windows.Input;
using System.Windows.Controls;
using System.Security;
using System.Windows;
using System.Windows.Media;
using zaldaNia.Geometry;
namespace zxGs
{
	/// <summary>
	/// An input mode that shows the canvas context menu when the ContextMenuOpening event occurs.
	/// </summary>
	/// <remarks>
	/// The menu is only shown at locations accepted by <see cref="ValidMenuLocationHitTester" />
	/// and if it has items after the <see cref="PopulateMenu" /> handlers have run.
	/// </remarks>
	public class ContextMenuInputMode : qx6N
	{
		/// <summary>
		/// Assigned by Install and cleared by Uninstall; while it is null the Canvas property
		/// returns null.
		/// </summary>
		private ex9E inputModeContext;
		private CVaG controller;
		private int focusPolicy;
		private ContextMenu contextMenu;
		/// <summary>
		/// Holds the canvas menu found at Install so that Uninstall can put it back.
		/// </summary>
		private ContextMenu previousCanvasMenu;
		private Cursor validMenuLocationCursor;
		/// <summary>
		/// Passed to every controller this mode is given, and again whenever the value changes.
		/// </summary>
		private bool focusableByPointer = true;
		private bool enabled = true;
		/// <summary>
		/// Gets or sets the focus policy.
		/// </summary>
		public int FocusPolicy
		{
			get
			{
				return focusPolicy;
			}
			set
			{
				if (focusPolicy != value)
				{
					focusPolicy = value;
					if (Controller != null)
					{
						// Only a change notifies the controller, so setting the same value again
						// does nothing.
						Controller.lVaL();
					}
				}
			}
		}
		/// <summary>
		/// Gets or sets whether focus can be queried by the context menu.
		/// </summary>
		public bool FocusableByPointer
		{
			get
			{
				return focusableByPointer;
			}
			set
			{
				if (focusableByPointer != value)
				{
					focusableByPointer = value;
					if (Controller != null)
					{
						Controller.pVa9(focusableByPointer);
					}
				}
			}
		}
		/// <summary>
		/// Gets or sets whether this mode should be Enabled.
		/// </summary>
		[global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Hidden), global::System.ComponentModel.Browsable(false), global::System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		public virtual bool Enabled
		{
			get
			{
				return enabled;
			}
			set
			{
				if (enabled != value)
				{
					enabled = value;
					if (controller != null)
					{
						// The flag is stored even without a controller, and the Controller setter
						// copies it to the next controller it gets.
						controller.Enabled = value;
					}
				}
			}
		}
		/// <summary>
		/// Gets the assigned input mode context.
		/// </summary>
		public ex9E InputModeContext
		{
			get
			{
				return inputModeContext;
			}
		}
		/// <summary>
		/// Gets the canvas this mode is assigned to.
		/// </summary>
		[CanBeNull]
		internal zaldaNia.Controls.CanvasControl Canvas
		{
			get
			{
				if (inputModeContext == null)
				{
					return null;
				}
				return inputModeContext.Q0Zo;
			}
		}
		/// <summary>
		/// Gets the controller of this mode.
		/// </summary>
		[CanBeNull, global::System.ComponentModel.Browsable(false), global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Hidden)]
		protected CVaG Controller
		{
			get
			{
				return controller;
			}
			private set
			{
				// The old controller is disabled and unsubscribed before the new one is taken, so
				// it cannot raise active changes into this mode afterwards.
				if (controller != value)
				{
					if (controller != null)
					{
						controller.Enabled = false;
						controller.JVa2(new global::System.EventHandler<global::System.EventArgs>(OnControllerActiveChanged));
					}
					controller = value;
					if (controller != null)
					{
						// The new controller takes over the current focus and enabled settings, so
						// values set before Install still apply.
						controller.VVav(new global::System.EventHandler<global::System.EventArgs>(OnControllerActiveChanged));
						controller.pVa9(FocusableByPointer);
						controller.Enabled = Enabled;
					}
				}
			}
		}
		private void OnControllerActiveChanged(object sender, global::System.EventArgs args)
		{
			if (controller.Active)
			{
				ActiveChanged();
			}
			else
			{
				// When the controller becomes inactive, an open menu is closed and the cursor is
				// reset.
				RemoveBlocker();
			}
		}
		/// <summary>
		/// Provides the child input mode context that is used for hit testing menu locations.
		/// </summary>
		/// <returns>The child input mode context.</returns>
		private ex9E CreateChildContext()
		{
			return SVoF.MVoz(this, inputModeContext, hx8r.ix82);
		}
		/// <summary>
		/// Called when the controller of this mode has become active.
		/// </summary>
		protected virtual void ActiveChanged()
		{
		}
		/// <summary>
		/// Called when the controller of this mode has become inactive.
		/// Closes the context menu if it is shown on the <see cref="Canvas" /> and releases the controller.
		/// </summary>
		protected virtual void RemoveBlocker()
		{
			// The menu is closed only while it is still the canvas menu, so a menu that was
			// replaced from outside is left alone.
			if (contextMenu != null && Canvas.ContextMenu == contextMenu)
			{
				contextMenu.IsOpen = false;
			}
			if (controller != null)
			{
				ReleaseController();
				// Clears the cursor that UpdateCursor may have set for a valid menu location.
				controller.JVaO = null;
			}
		}
		/// <summary>
		/// Called when this mode has been stopped.
		/// </summary>
		protected virtual void OnStopped()
		{
		}
		/// <summary>
		/// Called when this mode has been canceled.
		/// </summary>
		protected virtual void OnCanceled()
		{
		}
		/// <summary>
		/// The constructor sets this to true, so by default no canvas menu opens while the
		/// controller is inactive.
		/// </summary>
		private bool suppressAllMenusWhenInactive;
		/// <summary>
		/// Gets or sets whether all context menus on the canvas are suppressed while this mode is inactive.
		/// </summary>
		public bool SuppressAllMenusWhenInactive
		{
			get
			{
				return suppressAllMenusWhenInactive;
			}
			set
			{
				suppressAllMenusWhenInactive = value;
			}
		}
		/// <summary>
		/// Gets or sets whether the menu items are cleared before the menu is populated.
		/// </summary>
		public bool ClearItems
		{
			get
			{
				return clearItems;
			}
			set
			{
				clearItems = value;
			}
		}
		private bool swallowCanvasClicksWhileOpen;
		/// <summary>
		/// Gets or sets whether mouse presses on the canvas are swallowed while the menu is open.
		/// </summary>
		public bool SwallowCanvasClicksWhileOpen
		{
			get
			{
				return swallowCanvasClicksWhileOpen;
			}
			set
			{
				swallowCanvasClicksWhileOpen = value;
			}
		}
		/// <summary>
		/// Occurs when the context menu items should be populated.
		/// </summary>
		public event global::System.EventHandler<kgs8> PopulateMenu;
		/// <summary>
		/// Gets or sets the hit tester that decides at which locations the context menu may be shown.
		/// </summary>
		/// <value>The hit tester.</value>
		[CanBeNull]
		public ix1k ValidMenuLocationHitTester
		{
			get
			{
				return validMenuLocationHitTester;
			}
			set
			{
				validMenuLocationHitTester = value;
			}
		}
		/// <summary>
		/// With the hit tester set to null, every location counts as valid (see
		/// IsValidMenuLocation).
		/// </summary>
		private ix1k validMenuLocationHitTester = Vxka.Uxkd;
		/// <summary>
		/// Reset by the Menu setter: true only if the assigned menu has no items, so the items of a
		/// prefilled menu are kept.
		/// </summary>
		private bool clearItems = true;
		/// <summary>
		/// Gets or sets the cursor that should be used if a context menu can be shown at the 
		/// current location, i.e., the hit tester accepted the current mouse location.
		/// </summary>
		/// <value>The cursor that should be used if the current mouse location is valid for
		/// the context menu.</value>
		[CanBeNull, global::System.Reflection.Obfuscation(StripAfterObfuscation=false, Exclude=true)]
		public Cursor ValidMenuLocationCursor
		{
			get
			{
				return validMenuLocationCursor;
			}
			set
			{
				validMenuLocationCursor = value;
				// The new cursor is applied at once only if the last pointer location is valid;
				// otherwise it takes effect on the next pointer event.
				if (Controller != null && IsValidMenuLocation())
				{
					Controller.JVaO = validMenuLocationCursor;
				}
			}
		}
		/// <summary>
		/// Gets or sets the context menu.
		/// </summary>
		/// <value>The actual instance of the context menu.</value>
		[CanBeNull]
		public ContextMenu Menu
		{
			get
			{
				if (contextMenu == null)
				{
					// The menu is created lazily, and Closed is subscribed here because the setter
					// is never used on this path.
					contextMenu = CreateMenu();
					contextMenu.Closed += OnMenuClosed;
				}
				return contextMenu;
			}
			set
			{
				if (contextMenu != null)
				{
					if (contextMenu.IsVisible)
					{
						// A menu that is being replaced is closed, then unhooked, so its later Closed
						// events no longer release the controller.
						contextMenu.IsOpen = false;
					}
					contextMenu.Closed -= OnMenuClosed;
					ReleaseController();
				}
				contextMenu = value ?? (Canvas != null ? CreateMenu() : null);
				if (contextMenu == null)
				{
					return;
				}
				// A menu that already has items keeps them when it is populated, because
				// ClearItems becomes false.
				clearItems = contextMenu.Items.Count == 0;
				// Before Install there is no canvas yet, and Install attaches the menu then.
				if (Canvas != null)
				{
					Canvas.ContextMenu = contextMenu;
					contextMenu.PlacementTarget = Canvas;
				}
				contextMenu.Closed += OnMenuClosed;
			}
		}
		private void OnMenuClosedAfterOpening(object sender, global::System.Windows.RoutedEventArgs args)
		{
			// Removes the click swallowing added when the menu opened; the handler unsubscribes
			// itself, so each opening hooks it only once.
			Canvas.PreviewMouseDown -= OnCanvasPreviewMouseDown;
			contextMenu.Closed -= OnMenuClosedAfterOpening;
		}
		private void OnCanvasPreviewMouseDown(object sender, MouseButtonEventArgs args)
		{
			// Marks the press as handled so that canvas clicks do not reach other handlers while
			// the menu is open.
			args.Handled = true;
		}
		private void OnMenuClosed(object sender, global::System.Windows.RoutedEventArgs args)
		{
			ReleaseController();
		}
		private void OnContextMenuOpening(object sender, global::System.Windows.RoutedEventArgs args)
		{
			if (inputModeContext == null || controller == null)
			{
				return;
			}
			ContextMenuEventArgs eventArgs = (ContextMenuEventArgs)args;
			xgsb source = xgsb.Mouse;
			// WPF reports -1/-1 cursor coordinates when the menu was requested from the keyboard.
			if (eventArgs.CursorLeft == -1.0 && eventArgs.CursorTop == -1.0)
			{
				source = xgsb.Keyboard;
			}
			// Ignores requests from other elements, unless all menus are suppressed while inactive,
			// and requests made while someone else's menu is set on the canvas.
			if ((eventArgs.Source != Canvas && (controller.Active || !SuppressAllMenusWhenInactive)) || Canvas.ContextMenu != contextMenu)
			{
				return;
			}
			if (!controller.Active)
			{
				// Setting Handled stops WPF from opening the menu. A child element with its own
				// menu still gets it unless all menus are suppressed.
				if (SuppressAllMenusWhenInactive || IsCanvasMenuTarget(eventArgs))
				{
					eventArgs.Handled = true;
				}
				return;
			}
			bool placedOnCanvas;
			try
			{
				// A SecurityException while reading PlacementTarget is treated as if the menu were
				// placed on the canvas.
				placedOnCanvas = contextMenu.PlacementTarget == Canvas;
			}
			catch (SecurityException)
			{
				placedOnCanvas = true;
			}
			if (!placedOnCanvas || !IsCanvasMenuTarget(eventArgs))
			{
				return;
			}
			// The position comes from the last tracked mouse or touch event and not from the event
			// data, which holds -1/-1 for keyboard requests.
			PointD location = lastLocation;
			if (!IsValidMenuLocation() || !PrepareMenu(Canvas.ContextMenu, location, source))
			{
				eventArgs.Handled = true;
			}
			// The menu opens only if no step suppressed it and the controller still exists and
			// wVaj returns true.
			if (eventArgs.Handled || controller == null || !controller.wVaj())
			{
				eventArgs.Handled = true;
				return;
			}
			controller.KVa8();
			controller.iVaa();
			if (SwallowCanvasClicksWhileOpen && Canvas != null)
			{
				// Click swallowing is hooked per opening and removed again by
				// OnMenuClosedAfterOpening.
				Canvas.PreviewMouseDown += OnCanvasPreviewMouseDown;
				contextMenu.Closed += OnMenuClosedAfterOpening;
			}
		}
		private bool IsCanvasMenuTarget(ContextMenuEventArgs args)
		{
			bool isCanvasTarget = true;
			FrameworkElement element = args.OriginalSource as FrameworkElement;
			int depth = 0;
			// Walks up the visual tree until it reaches the canvas, with at most 255 steps so that
			// a deep or unusual tree cannot loop for long.
			while (element != null && element != Canvas && depth++ < 255)
			{
				if (ContextMenuService.GetContextMenu(element) != null)
				{
					// An element counts as showing its own menu if its menu service is enabled and
					// the element is enabled or allows menus when disabled.
					bool showsOwnMenu = ContextMenuService.GetIsEnabled(element)
						&& (element.IsEnabled || ContextMenuService.GetShowOnDisabled(element));
					if (showsOwnMenu)
					{
						isCanvasTarget = false;
						break;
					}
				}
				element = VisualTreeHelper.GetParent(element) as FrameworkElement;
			}
			return isCanvasTarget;
		}
		/// <summary>
		/// Populates the context menu and determines whether it should be shown.
		/// </summary>
		/// <param name="menu">The context menu that should be shown.</param>
		/// <param name="location">The location at which the context menu is requested.</param>
		/// <param name="source">The source of the current context menu event.</param>
		/// <returns>
		/// <see langword="true" /> if the context menu should be shown, <see langword="false" /> otherwise.
		/// </returns>
		/// <remarks>
		/// Clears the items if <see cref="ClearItems" /> is set and raises <see cref="PopulateMenu" />.
		/// Unless a handler decided, the menu is shown if it has items.
		/// </remarks>
		protected virtual bool PrepareMenu([Fxfb] ContextMenu menu, PointD location, xgsb source)
		{
			if (ClearItems)
			{
				// Clearing happens before the handlers run, so they always start from an empty
				// menu when ClearItems is set.
				menu.Items.Clear();
			}
			kgs8 args = new kgs8(CreatePopulateMenuContext(), location, menu, source);
			OnPopulateMenu(args);
			// If a handler made a decision, that decision wins over the item count.
			if (args.Hgsl())
			{
				return args.igs5();
			}
			// With no decision, a menu left empty is never shown.
			return menu.Items.Count > 0;
		}
		/// <summary>
		/// Raises the <see cref="PopulateMenu" /> event.
		/// </summary>
		/// <param name="args">The populate menu request arguments.</param>
		protected virtual void OnPopulateMenu([Fxfb] kgs8 args)
		{
			if (PopulateMenu != null)
			{
				PopulateMenu(this, args);
			}
		}
		/// <summary>
		/// Provides the context that is passed to the <see cref="PopulateMenu" /> handlers.
		/// </summary>
		/// <returns>The context for populating the menu.</returns>
		[Fxfb]
		protected virtual ex9E CreatePopulateMenuContext()
		{
			return SVoF.sVoY(this, null);
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="ContextMenuInputMode"/> class.
		/// </summary>
		public ContextMenuInputMode()
			: this((ContextMenu)null)
		{
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="ContextMenuInputMode"/> class.
		/// </summary>
		/// <param name="menu">An optional context menu for this mode.</param>
		public ContextMenuInputMode([CanBeNull] ContextMenu menu)
		{
			// Set before Menu so the default is in place; Menu creates nothing here when it is
			// given null, and the menu is created lazily on Install.
			SuppressAllMenusWhenInactive = true;
			Menu = menu;
		}
		/// <summary>
		/// Provides a new, empty context menu.
		/// </summary>
		/// <returns>A new, empty context menu.</returns>
		[Fxfb]
		protected virtual ContextMenu CreateMenu()
		{
			return new ContextMenu();
		}
		/// <summary>
		/// Installs this mode on a given input mode context.
		/// </summary>
		/// <param name="context">The context on which this mode is about to be installed.</param>
		/// <param name="controller">The controller of this mode.</param>
		/// <remarks>This also sets the <see cref="InputModeContext" /> property.</remarks>
		public virtual void Install(ex9E context, CVaG controller)
		{
			inputModeContext = context;
			// Reading Canvas here depends on inputModeContext being set on the line above.
			previousCanvasMenu = Canvas.ContextMenu;
			Canvas.ContextMenu = Menu;
			Menu.PlacementTarget = Canvas;
			Canvas.ContextMenuOpening += OnContextMenuOpening;
			Canvas.Mouse2DPressed += OnMouseEvent;
			Canvas.Mouse2DMoved += OnMouseEvent;
			Canvas.Touch2DDown += OnTouchEvent;
			Canvas.Touch2DMoved += OnTouchEvent;
			// The controller is set last, after all canvas handlers are hooked.
			Controller = controller;
		}
		/// <summary>
		/// Sets the last used location to the touch event location.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="args">The touch event data.</param>
		private void OnTouchEvent(object sender, T3y8 args)
		{
			if (args.x3yy.hVBP())
			{
				// Touch positions are stored only when x3yy.hVBP() is true; the cursor is updated
				// either way.
				lastLocation = args.Location;
			}
			UpdateCursor();
		}
		private void OnMouseEvent(object sender, I3LX args)
		{
			lastLocation = args.Location;
			UpdateCursor();
		}
		private bool IsValidMenuLocation()
		{
			// Evaluated on every pointer event, with a new child context for each hit test.
			return validMenuLocationHitTester == null || validMenuLocationHitTester.IsHit(CreateChildContext(), lastLocation);
		}
		private void UpdateCursor()
		{
			if (controller != null)
			{
				controller.JVaO = (IsValidMenuLocation() ? ValidMenuLocationCursor : null);
			}
		}
		/// <summary>
		/// Cancels this mode.
		/// </summary>
		public virtual void Cancel()
		{
			if (controller != null && controller.Enabled)
			{
				// Disabling and enabling again makes the controller drop its current state while
				// leaving the mode usable.
				controller.Enabled = false;
				controller.Enabled = true;
				this.OnCanceled();
			}
		}
		private PointD lastLocation = PointD.Origin;
		/// <summary>
		/// Tries to stop this mode.
		/// If the context menu is currently shown on the canvas, it is closed.
		/// </summary>
		/// <returns><see langword="true" /> if this mode has been stopped, 
		/// <see langword="false" /> otherwise.</returns>
		public virtual bool TryStop()
		{
			if (contextMenu != null && Canvas.ContextMenu == contextMenu)
			{
				contextMenu.IsOpen = false;
				// The controller is released only when the mode's own menu is on the canvas.
				ReleaseController();
			}
			if (controller != null && controller.GVaK())
			{
				// Stopping is refused while controller.GVaK() returns true, and OnStopped is not
				// called then.
				return false;
			}
			OnStopped();
			return true;
		}
		/// <summary>
		/// Uninstalls this mode from a given input mode context.
		/// </summary>
		/// <param name="context">The context from which this mode is about to be uninstalled.</param>
		/// <remarks>This also sets the <see cref="InputModeContext" /> property to <see langword="null" />.</remarks>
		public virtual void Uninstall(ex9E context)
		{
			// The controller is dropped first so that no active change arrives while the handlers
			// are being removed.
			Controller = null;
			// Puts back the canvas menu that was saved at Install.
			Canvas.ContextMenu = previousCanvasMenu;
			previousCanvasMenu = null;
			Canvas.Mouse2DPressed -= OnMouseEvent;
			Canvas.Mouse2DMoved -= OnMouseEvent;
			Canvas.Touch2DDown -= OnTouchEvent;
			Canvas.Touch2DMoved -= OnTouchEvent;
			Canvas.ContextMenuOpening -= OnContextMenuOpening;
			inputModeContext = null;
		}
		private void ReleaseController()
		{
			if (controller != null)
			{
				controller.iVaa();
			}
		}
	}
}
