using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using zaldaNia.Controls;

namespace zxGs {
    /// <summary>
    /// Base class for controls that display a domain item inside a graph canvas.
    /// </summary>
    /// <remarks>
    /// <para>
    /// The displayed item is held in <see cref="Item"/>; its selection, focus and highlight state
    /// is mirrored in <see cref="ItemSelected"/>, <see cref="ItemFocused"/> and <see cref="ItemHighlighted"/>.
    /// </para>
    /// </remarks>
    public abstract class Wg3I<ye4M> : ContentControl where ye4M : class, GxZi {
        /// <summary>
        /// Identifies the <see cref="Canvas"/> dependency property.
        /// </summary>
        /// <see cref="Canvas"/>
        [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        [Fxfb]
        public static readonly DependencyProperty CanvasProperty =
                DependencyProperty.Register("Canvas", typeof(CanvasControl), typeof(Wg3I<ye4M>));

        /// <summary>
        /// The canvas where this style is used.
        /// </summary>
        [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        [CanBeNull]
        public CanvasControl Canvas {
            get { return (CanvasControl)GetValue(CanvasProperty); }
            protected set { SetValue(CanvasProperty, value); }
        }

        /// <summary>
        /// Identifies the <see cref="ItemSelected"/> dependency property.
        /// </summary>
        /// <see cref="Wg3I{T}.ItemSelected"/>
        [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        [Fxfb]
        public static readonly DependencyProperty ItemSelectedProperty =
                DependencyProperty.Register("ItemSelected", typeof(bool), typeof(Wg3I<ye4M>), new PropertyMetadata(false, OnItemSelectedChanged));

        /// <summary>
        /// Hard cast: this handler is registered only on Wg3I, so the sender is always a Wg3I
        /// instance; a wrong sender type would throw rather than be ignored.
        /// </summary>
        private static void OnItemSelectedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            ((Wg3I<ye4M>)d).b01R((bool)e.OldValue, (bool)e.NewValue);
        }

        ///<summary>
        /// Called when <see cref="ItemSelected"/> has changed; updates the selection of the item in the canvas.
        ///</summary>
        protected virtual void b01R(bool oldValue, bool newValue) {
            // Selection is written back only when the canvas offers a U3Bf; without a canvas or
            // that service the property changes locally and nothing else is told.
            U3Bf selection;
            if(Canvas != null && (selection = Canvas.Lookup(typeof(U3Bf)) as U3Bf) != null) {
                selection.SetSelected(Item, newValue);
            }
        }

        /// <summary>
        /// Gets or sets whether the item rendered with this given style is selected.
        /// </summary>
        /// <see cref="ItemSelectedProperty"/>
        [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        public bool ItemSelected {
            get { return (bool)GetValue(ItemSelectedProperty); }
            set { SetValue(ItemSelectedProperty, value); }
        }

        /// <summary>
        /// Identifies the <see cref="ItemFocused"/> dependency property.
        /// </summary>
        /// <see cref="Wg3I{T}.ItemFocused"/>
        [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        [Fxfb]
        public static readonly DependencyProperty ItemFocusedProperty =
                DependencyProperty.Register("ItemFocused", typeof(bool), typeof(Wg3I<ye4M>), new PropertyMetadata(OnItemFocusedChanged));

        /// <summary>
        /// Registered without a default value, so the default is false as for any bool dependency
        /// property and this handler only runs once a different value is set.
        /// </summary>
        private static void OnItemFocusedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            Wg3I<ye4M> wg3I;
            if((wg3I = d as Wg3I<ye4M>) != null) {
                wg3I.c01G((bool)e.OldValue, (bool)e.NewValue);
            }
        }

        ///<summary>
        /// Called when <see cref="ItemFocused"/> has changed; updates the current item of the graph control.
        ///</summary>
        protected virtual void c01G(bool oldValue, bool newValue) {
            // Focus is mirrored only on a GraphControl; on other canvases setting ItemFocused has
            // no effect beyond the property itself.
            if(Canvas is GraphControl) {
                GraphControl graphControl = (GraphControl)Canvas;
                if(newValue) {
                    // Setting true makes this item current even if another item was current
                    // before.
                    graphControl.CurrentItem = (GxZi)Item;
                } else if(graphControl.CurrentItem == Item) {
                    // Clearing only when this item is still current keeps a later focus on another
                    // item from being wiped out by an old control going false.
                    graphControl.CurrentItem = null;
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the item rendered with this given style may have the focus.
        /// </summary>
        /// <see cref="ItemFocusedProperty"/>
        [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        public bool ItemFocused {
            get { return (bool)GetValue(ItemFocusedProperty); }
            set { SetValue(ItemFocusedProperty, value); }
        }

        /// <summary>
        /// Identifies the <see cref="ItemHighlighted"/> dependency property.
        /// </summary>
        /// <see cref="Wg3I{T}.ItemHighlighted"/>
        [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        [Fxfb]
        public static readonly DependencyProperty ItemHighlightedProperty =
                DependencyProperty.Register("ItemHighlighted", typeof(bool), typeof(Wg3I<ye4M>), new PropertyMetadata(false, OnItemHighlightedChanged));

        private static void OnItemHighlightedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            ((Wg3I<ye4M>)d).j01K((bool)e.OldValue, (bool)e.NewValue);
        }

        ///<summary>
        /// Called when <see cref="ItemHighlighted"/> has changed; updates the highlight of the item in the canvas.
        ///</summary>
        protected virtual void j01K(bool oldValue, bool newValue) {
            if(Canvas != null) {
                // The manager typed for ye4M is tried first; the GxZi-typed one is used only when
                // it is absent, so at most one manager is updated per change.
                t3G1<ye4M> focusManager = Canvas.InputModeContext.Lookup(typeof(t3G1<ye4M>)) as t3G1<ye4M>;
                if(focusManager != null) {
                    if(newValue) {
                        focusManager.y0Oc(Item);
                    } else {
                        focusManager.d0Ow(Item);
                    }
                } else {
                    t3G1<GxZi> focusManager1 = Canvas.InputModeContext.Lookup(typeof(t3G1<GxZi>)) as t3G1<GxZi>;
                    if(focusManager1 != null) {
                        if(newValue) {
                            focusManager1.y0Oc((GxZi)Item);
                        } else {
                            focusManager1.d0Ow((GxZi)Item);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the item rendered with this given style is highlighted.
        /// </summary>
        /// <see cref="ItemHighlightedProperty"/>
        [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        public bool ItemHighlighted {
            get { return (bool)GetValue(ItemHighlightedProperty); }
            set { SetValue(ItemHighlightedProperty, value); }
        }

        /// <summary>
        /// Gets or sets the domain object to visualize.
        /// </summary>
        /// <see cref="ItemProperty"/>
        [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        [Fxfb]
        public ye4M Item {
            get { return (ye4M)GetValue(ItemProperty); }
            protected set { SetValue(ItemProperty, value); }
        }

        /// <summary>
        /// Identifies the <see cref="Item"/> dependency property.
        /// </summary>
        /// <see cref="Item"/>
        [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        [Fxfb]
        public static readonly DependencyProperty ItemProperty =
                DependencyProperty.Register("Item", typeof(ye4M), typeof(Wg3I<ye4M>));

        /// <summary>
        /// Identifies the <see cref="StyleTag"/> dependency property.
        /// </summary>
        /// <see cref="StyleTag"/>
        [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        [Fxfb]
        public static readonly DependencyProperty StyleTagProperty =
                DependencyProperty.Register("StyleTag", typeof(object), typeof(Wg3I<ye4M>));

        /// <summary>
        /// Gets or sets the style's style tag-value.
        /// </summary>
        [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        [CanBeNull]
        public object StyleTag {
            get { return GetValue(StyleTagProperty); }
            protected set { SetValue(StyleTagProperty, value); }
        }

        /// <summary>
        /// Pulls the current state in from the canvas when the control is set up; each state
        /// property is assigned only when its service exists, so missing services leave the earlier
        /// values in place.
        /// </summary>
        internal void Fg32([CanBeNull] BxAn context, [Fxfb] ye4M item, [Fxfb] sgxl<ye4M> style) {
            Item = item;
            if (style != null) {
                StyleTag = style.StyleTag;
            }
            // A null context, or a context without a canvas, leaves the selection, highlight and
            // focus properties untouched.
            if (context != null && context.Q0Zo != null) {
                CanvasControl canvasComponent = context.Q0Zo;
                U3Bf selection = canvasComponent.Lookup(typeof(U3Bf)) as U3Bf;
                if (selection != null) {
                    // Assigning ItemSelected here raises b01R, which writes the same value back to
                    // the selection; that is harmless because the value comes from the selection.
                    ItemSelected = selection.IsSelected(item);
                }
                t3G1<ye4M> highlightManager = canvasComponent.InputModeContext.Lookup(typeof(t3G1<ye4M>)) as t3G1<ye4M>;
                if (highlightManager != null) {
                    ItemHighlighted = highlightManager.k3GD.IsSelected(item);
                }
                // Both managers are checked here, unlike in j01K; when both exist the GxZi-typed
                // result wins because it is assigned last.
                t3G1<GxZi> highlightManager1 = canvasComponent.InputModeContext.Lookup(typeof(t3G1<GxZi>)) as t3G1<GxZi>;
                if (highlightManager1 != null) {
                    ItemHighlighted = highlightManager1.k3GD.IsSelected((GxZi)item);
                }
                if (canvasComponent is GraphControl) {
                    // Compared by reference: only the very item instance counts as focused.
                    ItemFocused = ((GraphControl)canvasComponent).FocusIndicatorManager.FocusedItem == item;
                }
            }
        }

        /// <summary>
        /// Identifies the <see cref="SanitizeIncompleteTouchOrMouseEvents"/> dependency property.
        /// </summary>
        /// <see cref="Wg3I{T}.SanitizeIncompleteTouchOrMouseEvents"/>
        [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        [Fxfb]
        public static readonly DependencyProperty SanitizeIncompleteTouchOrMouseEventsProperty =
                DependencyProperty.Register("SanitizeIncompleteTouchOrMouseEvents", typeof(bool), typeof(Wg3I<ye4M>));

        /// <summary>
        /// One flag per input kind; each pairs one press with the next release and is reset by
        /// every release, matched or not.
        /// </summary>
        private bool mouseDownSeen;
        private bool touchDownSeen;

        ///<summary>
        /// Enable / disable handling of incomplete touch or mouse events.
        /// </summary>
        /// <remarks>
        /// <para>
        /// Sometimes, mouse buttons are swallowed in the visualization, e.g. when a touch/pen input is active while a mouse button is pressed.
        /// This can lead to MouseDown events without corresponding MouseUp events (or similarly for touch events).
        /// If SanitizeIncompleteTouchOrMouseEvents is enabled, such release events are swallowed as well to keep consistency for consumers of MouseDown/Up or TouchDown/Up events.
        /// </para>
        /// </remarks>
        /// <value>
        /// Enabled or disabled (defaults to false).
        /// </value>
        [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        [System.ComponentModel.DefaultValue(false)]
        public bool SanitizeIncompleteTouchOrMouseEvents {
            get { return (bool)GetValue(SanitizeIncompleteTouchOrMouseEventsProperty); }
            set { SetValue(SanitizeIncompleteTouchOrMouseEventsProperty, value); }
        }

        /// <summary>
        /// Called when a <see cref="UIElement.TouchDown"/> event is raised.
        /// </summary>
        /// <param name="evt">The event argument for this notification.</param>
        protected override void OnTouchDown(TouchEventArgs evt) {
            // Set before the base call so handlers of the press can already rely on the flag.
            touchDownSeen = true;
            base.OnTouchDown(evt);
        }

        /// <summary>
        /// Called when a <see cref="UIElement.TouchUp"/> event is raised.
        /// </summary>
        /// <param name="evt">The event argument for this notification.</param>
        protected override void OnTouchUp(TouchEventArgs evt) {
            // An unmatched release is marked handled only when sanitizing is on; otherwise it
            // passes through unchanged.
            if (!touchDownSeen && SanitizeIncompleteTouchOrMouseEvents) {
                evt.Handled = true;
            }
            // Reset on every release so a later release without a new press counts as unmatched.
            touchDownSeen = false;
            base.OnTouchUp(evt);
        }

        /// <summary>
        /// Called when a <see cref="UIElement.MouseDown"/> event is raised.
        /// </summary>
        /// <param name="evt">The event argument for this notification.</param>
        protected override void OnMouseDown(System.Windows.Input.MouseButtonEventArgs evt) {
            mouseDownSeen = true;
            base.OnMouseDown(evt);
        }

        /// <summary>
        /// Called when a <see cref="UIElement.MouseUp"/> event is raised.
        /// </summary>
        /// <param name="evt">The event argument for this notification.</param>
        protected override void OnMouseUp(System.Windows.Input.MouseButtonEventArgs evt) {
            // Same rule as for touch: a mouse release with no press seen since the last release is
            // swallowed only when sanitizing is enabled.
            if (!mouseDownSeen && SanitizeIncompleteTouchOrMouseEvents) {
                evt.Handled = true;
            }
            // Any mouse button release clears the flag, so pressing two buttons and releasing both
            // leaves the second release unmatched.
            mouseDownSeen = false;
            base.OnMouseUp(evt);
        }
    }
}
