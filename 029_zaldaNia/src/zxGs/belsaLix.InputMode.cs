using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Input;
using zaldaNia.Controls;
using zaldaNia.Geometry;
using zaldaNia.Graph;

namespace zxGs
{
    /// <summary>
    ///   An input mode that tracks the item under the mouse and notifies about hover state changes.
    /// </summary>
    public class ItemHoverInputMode : qx6N
    {
        private ex9E inputModeContext;
        private CVaG controller;
        private int priority;
        private GxZi hoveredItem;
        private Cursor hoverCursor;
        private GraphItemTypes hoverItems;
        private bool stopAtInvalidItems;
        private bool exclusive = true;
        private bool enabled = true;
        private PointD lastLocation = PointD.Origin;

        /// <summary>
        ///   Occurs when the hovered item has changed.
        /// </summary>
        public event EventHandler<xSax> HoveredItemChanged;

        /// <summary>
        ///   Initializes a new instance of the <see cref="ItemHoverInputMode" /> class.
        /// </summary>
        public ItemHoverInputMode()
        {
            StopAtInvalidItems = true;
            HoverItems = GraphItemTypes.All;
        }

        public int Priority
        {
            get => priority;
            set
            {
                // The controller is only notified about actual changes to the priority.
                if (priority != value)
                {
                    priority = value;
                    if (Controller != null)
                    {
                        Controller.lVaL();
                    }
                }
            }
        }

        public bool Exclusive
        {
            get => exclusive;
            set
            {
                if (exclusive != value)
                {
                    exclusive = value;
                    if (Controller != null)
                    {
                        Controller.pVa9(exclusive);
                    }
                }
            }
        }

        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public virtual bool Enabled
        {
            get => enabled;
            set
            {
                if (enabled != value)
                {
                    enabled = value;
                    if (controller != null)
                    {
                        // The controller stays disabled while the mode is not installed, even if
                        // Enabled is true.
                        controller.Enabled = inputModeContext != null & value;
                    }
                }
            }
        }

        public virtual bool TryStop()
        {
            // Stopping is refused while the controller reports GVaK, so the caller has to retry
            // later.
            if (controller != null && controller.GVaK())
            {
                return false;
            }

            OnStopped();
            return true;
        }

        public virtual void Cancel()
        {
            // Toggling the controller off and on resets its state; OnCanceled runs only if it was
            // enabled. Hover is cleared in every case.
            if (Controller.Enabled)
            {
                Controller.Enabled = false;
                Controller.Enabled = true;
                OnCanceled();
            }

            SetHoveredItem(null);
        }

        public ex9E InputModeContext => inputModeContext;

        [CanBeNull]
        internal CanvasControl Canvas => inputModeContext == null ? null : inputModeContext.Q0Zo;

        [Browsable(false)]
        [CanBeNull]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected CVaG Controller
        {
            get => controller;
            private set
            {
                if (controller != value)
                {
                    if (controller != null)
                    {
                        // The outgoing controller is disabled and unsubscribed so it no longer
                        // drives this mode.
                        controller.Enabled = false;
                        controller.JVa2(new EventHandler<EventArgs>(OnControllerActiveChanged));
                    }

                    controller = value;
                    if (controller != null)
                    {
                        controller.VVav(new EventHandler<EventArgs>(OnControllerActiveChanged));
                        // A new controller takes on the current Exclusive and Enabled values.
                        controller.pVa9(Exclusive);
                        controller.Enabled = Enabled;
                    }
                }
            }
        }

        private void OnControllerActiveChanged(object sender, EventArgs args)
        {
            if (controller.Active)
            {
                OnControllerActivated();
                return;
            }

            OnControllerDeactivated();
        }

        protected virtual void OnControllerActivated()
        {
        }

        protected virtual void OnControllerDeactivated()
        {
            if (controller != null && controller.GVaK())
            {
                controller.iVaa();
            }

            // Clears the controller cursor so the hover cursor is not left behind once the mode is
            // inactive.
            Controller.JVaO = null;
        }

        protected virtual void OnStopped()
        {
        }

        protected virtual void OnCanceled()
        {
        }

        /// <summary>
        ///   The currently hovered item.
        /// </summary>
        [CanBeNull]
        public GxZi HoveredItem => hoveredItem;

        /// <summary>
        ///   Gets or sets the types of the items that can be marked as hovered by the mode.
        /// </summary>
        /// <remarks>
        ///   Graph item types are flags, so multiple types may be set.
        /// </remarks>
        public GraphItemTypes HoverItems
        {
            get => hoverItems;
            set => hoverItems = value;
        }

        /// <summary>
        ///   Installs the mode in an input mode context.
        /// </summary>
        /// <param name="context">The context to use.</param>
        /// <param name="controller">The controller that coordinates this mode with other modes.</param>
        public virtual void Install(ex9E context, CVaG controller)
        {
            inputModeContext = context;
            hoveredItem = null;
            // Mouse exit goes through the same handler, so leaving the canvas triggers a fresh hit
            // test at the exit location.
            Canvas.Mouse2DMoved += OnMouseMoved;
            Canvas.Mouse2DDragged += OnMouseMoved;
            Canvas.Mouse2DExited += OnMouseMoved;
            // The controller is assigned last, after the context is set, so Enabled can take
            // effect through the controller setter.
            Controller = controller;
        }

        /// <summary>
        ///   Removes the mode from an input mode context.
        /// </summary>
        /// <param name="context">The context to use.</param>
        public virtual void Uninstall(ex9E context)
        {
            Canvas.Mouse2DMoved -= OnMouseMoved;
            Canvas.Mouse2DDragged -= OnMouseMoved;
            Canvas.Mouse2DExited -= OnMouseMoved;
            // Hover is cleared while the controller is still attached, so its cursor can be reset
            // and the change event is raised.
            SetHoveredItem(null);
            Controller = null;
            inputModeContext = null;
        }

        /// <summary>
        ///   Gets the items at the given location.
        /// </summary>
        [Fxfb]
        protected virtual IEnumerable<GxZi> GetHitItemsAt(PointD location)
        {
            // The hit test runs in a child context; with no hit tester in the context, the result
            // is empty.
            ex9E context = SVoF.MVoz(this, InputModeContext, hx8r.ix82);
            G3Gs<GxZi> hitTester = PxaH.TxaJ<G3Gs<GxZi>>(InputModeContext);
            if (hitTester != null)
            {
                return hitTester.d0Ox(context, location);
            }

            return xxDX<GxZi>.YxDD;
        }

        private void OnMouseMoved(object sender, I3LX args)
        {
            if (controller == null)
            {
                return;
            }

            // The location is always remembered, so UpdateHover() without arguments can repeat the
            // test at the last pointer position.
            if (Controller.Active && HoverItems != GraphItemTypes.None)
            {
                UpdateHover(new PointD?(lastLocation = args.Location));
                return;
            }

            lastLocation = args.Location;
        }

        /// <summary>
        ///   Updates the hover state.
        /// </summary>
        public void UpdateHover(PointD? location = default(PointD?))
        {
            GxZi newHoveredItem = null;
            PointD point = location ?? lastLocation;
            // The first valid hit wins. With StopAtInvalidItems, an invalid topmost hit ends the
            // search so items underneath are never hovered through it.
            using (IEnumerator<GxZi> enumerator = GetHitItemsAt(point).GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    GxZi item = enumerator.Current;
                    if (IsValidHoverItem(item))
                    {
                        newHoveredItem = item;
                        break;
                    }

                    if (StopAtInvalidItems)
                    {
                        break;
                    }
                }
            }

            SetHoveredItem(newHoveredItem);
        }

        private void SetHoveredItem([CanBeNull] GxZi item)
        {
            if (hoveredItem != item)
            {
                // The cursor and the field are updated before the event is raised, and the event
                // receives both the new and the previous item.
                Controller.JVaO = item != null ? HoverCursor : null;
                GxZi oldItem = hoveredItem;
                hoveredItem = item;
                OnHoveredItemChanged(new xSax(item, oldItem));
            }
        }

        /// <summary>
        ///   Gets or sets the cursor that is shown while an item is hovered.
        /// </summary>
        [CanBeNull]
        public Cursor HoverCursor
        {
            get => hoverCursor;
            set
            {
                CVaG currentController = Controller;
                // A new cursor is applied right away only while something is hovered; otherwise it
                // first appears on the next hover.
                if (currentController != null && IsHovering())
                {
                    currentController.JVaO = value;
                }

                hoverCursor = value;
            }
        }

        private bool IsHovering() => hoveredItem != null;

        /// <summary>
        ///   Gets or sets whether the search for a hovered item ends at the first item that is not valid.
        /// </summary>
        [DefaultValue(true)]
        public bool StopAtInvalidItems
        {
            get => stopAtInvalidItems;
            set => stopAtInvalidItems = value;
        }

        /// <summary>
        ///   Validates whether the given item can be marked as hovered by the mode.
        /// </summary>
        /// <remarks>
        ///   The item is checked against the hover item types.
        /// </remarks>
        /// <param name="item">The item to validate.</param>
        protected virtual bool IsValidHoverItem([Fxfb] GxZi item)
        {
            // Matches the item against the HoverItems flags.
            return XxZq.cxZ7(HoverItems, item);
        }

        protected virtual void OnHoveredItemChanged([Fxfb] xSax hoveredItemChangedEventArgs)
        {
            if (HoveredItemChanged != null)
            {
                HoveredItemChanged(this, hoveredItemChangedEventArgs);
            }
        }
    }
}
