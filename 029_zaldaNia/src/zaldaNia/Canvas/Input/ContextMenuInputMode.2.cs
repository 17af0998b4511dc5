using System;
using zaldaNia.Canvas.Geometry;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Support.Annotations;

namespace zaldaNia.Canvas.Input
{
    /// <summary>
    /// Allows to trigger a context menu popups over the canvas.
    /// <para>
    /// <seealso cref="ContextMenu"/>
    /// </para>
    /// </summary>
    public class ContextMenuInputMode : InputMode
    {
        /// <summary>
        /// Constructs a new instance.
        /// </summary>
        public ContextMenuInputMode() : this(null) { }

        /// <summary>
        /// Constructs a new instance that opens the given context menu.
        /// </summary>
        /// <param name="menu">The context menu to be used or <c>null</c> if a new default context menu instance should be used.</param>
        public ContextMenuInputMode([CanBeNull] ContextMenu menu)
        {
            // Goes through the Menu setter. A null argument leaves the field empty, so the getter
            // creates a default menu on first access. A supplied menu that already has items turns
            // ClearMenu off.
            Menu = menu;
        }

        private ContextMenu contextMenu;
        private ContextMenu originalMenu;
        private Mouse2DEventArgs lastMousePressedArgs;
        /// <summary>
        /// The default accepts every location. A null value is also treated as accepting every
        /// location in OnContextMenuOpening.
        /// </summary>
        private IHitTestable validLocationHitTestable = HitTestability.Always;
        private bool clearMenu = true;
        private bool captureMouseClicks;

        /// <summary>
        /// Called to create the context menu if one has not been set explicitly or its <see cref="Menu"/>
        /// property has been accessed.
        /// </summary>
        /// <returns> A context menu instance.</returns>
        protected virtual ContextMenu CreateMenu()
        {
            return new ContextMenu();
        }

        /// <summary>
        /// Called when this input mode is installed into the given input mode context.
        /// </summary>
        /// <param name="canvas">The canvas context.</param>
        public override void Install(InputModeContext2 canvas)
        {
            base.Install(canvas);
            // The canvas's previous menu is kept so Uninstall can put it back.
            originalMenu = this.Canvas.ContextMenu;
            // Reading Menu here creates the default menu when none has been set.
            this.Canvas.ContextMenu = Menu;
            Menu.PlacementTarget = this.Canvas;
            this.Canvas.ContextMenuOpening += OnContextMenuOpening;
            this.Canvas.Mouse2DPressed += OnMouse2DPressed;
        }

        /// <summary>
        /// Gets or sets the <see cref="ContextMenu"/> to use.
        /// <para>
        /// Note: Set to <c>null</c> to use a default context menu. This is the initial state.
        /// </para>
        /// </summary>
        [CanBeNull]
        public ContextMenu Menu
        {
            get
            {
                if (contextMenu == null)
                {
                    contextMenu = CreateMenu();
                    // The closed handler is attached once, when the menu is created. The setter
                    // detaches it from a menu that is being replaced.
                    contextMenu.Closed += OnMenuClosed;
                }
                return contextMenu;
            }
            set
            {
                if (contextMenu != null)
                {
                    // An open menu is hidden before it is replaced so it does not stay on screen
                    // without an owner.
                    if (contextMenu.IsVisible)
                    {
                        contextMenu.IsOpen = false;
                    }
                    contextMenu.Closed -= OnMenuClosed;
                    biqkhajlgnfm();
                }
                contextMenu = value ?? (this.Canvas != null ? CreateMenu() : null);
                if (contextMenu != null)
                {
                    // A menu that arrives with items keeps them across openings. An empty one is
                    // cleared on each opening before listeners fill it.
                    ClearMenu = contextMenu.Items.Count == 0;
                    // Before Install there is no canvas, and Install assigns the menu later.
                    if (this.Canvas != null)
                    {
                        this.Canvas.ContextMenu = contextMenu;
                        contextMenu.PlacementTarget = this.Canvas;
                    }
                    contextMenu.Closed += OnMenuClosed;
                }
            }
        }

        /// <summary>
        /// Removes both the swallowing preview handler and itself, so mouse capture lasts for only
        /// one opening.
        /// </summary>
        void OnMenuClosedAfterCapture(object sender, RoutedEventArgs e)
        {
            this.Canvas.PreviewMouseDown -= OnCanvasPreviewMouseDown;
            contextMenu.Closed -= OnMenuClosedAfterCapture;
        }

        private void OnCanvasPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Marking the preview event handled keeps mouse presses from reaching the canvas while
            // the menu is open.
            e.Handled = true;
        }

        private void OnMenuClosed(object sender, RoutedEventArgs e)
        {
            biqkhajlgnfm();
        }


        /// <summary>
        /// Gets/Sets whether all content of the context menu is removed if it is opened.
        /// </summary>
        public bool ClearMenu
        {
            get { return clearMenu; }
            set { clearMenu = value; }
        }

        /// <summary>
        /// Gets or sets whether mouse presses on the canvas are swallowed while the context menu is open.
        /// The default value is <c>false</c>.
        /// </summary>
        public bool CaptureMouseClicks
        {
            get { return captureMouseClicks; }
            set { captureMouseClicks = value; }
        }

        /// <summary>
        /// Raised when the context menu is about to be opened so that listeners can populate it.
        /// </summary>
        public event EventHandler<ContextMenuQueryArgs> PopulateContextMenu;

        /// <summary>
        /// Gets or sets the hit testable used to determine valid locations for opening the context menu.
        /// </summary>
        public IHitTestable ValidContextMenuLocationHitTestable
        {
            get { return validLocationHitTestable; }
            set { validLocationHitTestable = value; }
        }

        private void OnContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // Openings raised for child elements, or for a menu this mode does not own, are left
            // alone.
            if (e.Source != this.Canvas || this.Canvas.ContextMenu != contextMenu)
            {
                return;
            }

            // Setting Handled suppresses the menu entirely while the mode is not installed or is
            // disabled.
            if (!Installed || !Enabled)
            {
                e.Handled = true;
                return;
            }

            bool flag;
            // Reading PlacementTarget can throw a SecurityException. In that case the target is
            // assumed to be the canvas.
            try
            {
                flag = contextMenu.PlacementTarget == this.Canvas;
            }
            catch (System.Security.SecurityException)
            {
                flag = true;
            }
            if (!flag)
            {
                e.Handled = true;
                return;
            }

            PointD location;
            // Without a recorded press, for example when the menu is opened from the keyboard, the
            // origin is tested instead.
            if (lastMousePressedArgs != null)
            {
                location = lastMousePressedArgs.Location;
            }
            else
            {
                location = PointD.Origin;
            }
            if (this.validLocationHitTestable == null || this.validLocationHitTestable.IsHit(location, cdlpqarstpticgcn()))
            {
                // Setting Handled suppresses the menu, so an empty menu is never shown even if a
                // listener asked for it.
                if (!ShowContextMenu(this.Canvas.ContextMenu, location) || this.Canvas.ContextMenu.Items.Count == 0)
                {
                    //  make sure context menu is not shown if empty
                    e.Handled = true;
                }
            }
            else
            {
                e.Handled = true;
            }

            // When htkkpptdeodifse returns false, the menu is suppressed and no capture hooks are
            // added.
            if (!htkkpptdeodifse())
            {
                e.Handled = true;
                return;
            }
            eifgqgqsbrlo();
            biqkhajlgnfm();
            // These handlers are subscribed for each opening. OnMenuClosedAfterCapture removes
            // both when the menu closes.
            if (CaptureMouseClicks && this.Canvas != null && !e.Handled)
            {
                this.Canvas.PreviewMouseDown += OnCanvasPreviewMouseDown;
                contextMenu.Closed += OnMenuClosedAfterCapture;
            }
        }

        /// <summary>
        /// Gets the new <see cref="ContextMenu" /> to use and fires an event to notify listeners.
        /// <seealso cref="PopulateContextMenu"/>
        /// </summary>
        /// <param name="menu">The menu.</param>
        /// <param name="position">The position.</param>
        /// <returns><value>true</value> if menu should be shown, <value>false</value> otherwise.</returns>
        protected virtual bool ShowContextMenu(ContextMenu menu, PointD position)
        {
            // Removes the items left from the previous opening before listeners populate the menu
            // again.
            if (ClearMenu)
            {
                menu.Items.Clear();
            }
            var args = new ContextMenuQueryArgs(CreateInputModeContext(), position, menu);
            OnPopulateContextMenu(args);
            // A listener that marks the args handled decides visibility through ShowMenu.
            // Otherwise the menu shows only if it has items.
            if (args.Handled)
            {
                return args.ShowMenu;
            }
            return menu.Items.Count > 0;
        }

        /// <summary>
        /// Raises the <see cref="PopulateContextMenu"/> event.
        /// </summary>
        /// <param name="args"></param>
        protected virtual void OnPopulateContextMenu(ContextMenuQueryArgs args)
        {
            if (PopulateContextMenu != null)
            {
                PopulateContextMenu.Invoke(this, args);
            }
        }

        /// <summary>
        /// Gets a default argument for onPopulateContextMenu events.
        /// </summary>
        /// <returns>An empty context that is also an IInputModeContext.</returns>
        protected virtual InputModeContext2 CreateInputModeContext()
        {
            return InputModeContextFactory.Create(this);
        }

        private void OnMouse2DPressed(object sender, Mouse2DEventArgs e)
        {
            // The last press is kept so the location test uses the point where the user clicked.
            lastMousePressedArgs = e;
        }

        /// <summary>
        /// Cancels this input mode and closes the context menu if it is open.
        /// </summary>
        public override void Cancel()
        {
            // The menu is closed only while it is still the canvas's menu, since another menu may
            // have replaced it.
            if (contextMenu != null && Canvas.ContextMenu == contextMenu)
            {
                contextMenu.IsOpen = false;
            }
            base.Cancel();
        }

        /// <summary>
        /// Stops the gesture started via the trigger.
        /// </summary>
        public override bool Stop()
        {
            if (contextMenu != null && Canvas.ContextMenu == contextMenu)
            {
                contextMenu.IsOpen = false;
                biqkhajlgnfm();
            }
            return base.Stop();
        }

        /// <summary>
        /// Callback Called by the canvas component when this input model is uninstalled.
        /// </summary>
        /// <param name="context">The canvas context.</param>
        public override void Uninstall(InputModeContext2 context)
        {
            // Restores the menu the canvas had before Install.
            Canvas.ContextMenu = originalMenu;
            Canvas.Mouse2DPressed -= OnMouse2DPressed;
            this.Canvas.ContextMenuOpening -= OnContextMenuOpening;
            base.Uninstall(context);
        }
    }
}
