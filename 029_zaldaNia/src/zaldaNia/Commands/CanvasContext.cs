using System;
using zaldaNia.Controls;
using zaldaNia.Controls.Input;
using zaldaNia.Utils;

namespace zaldaNia.Commands
{
    /// <summary>
    /// Factory methods for canvas contexts and input mode contexts.
    /// </summary>
    public static class CanvasContext
    {
        /// <summary>
        /// Context for a child input mode. It answers from its own lookup if one is given,
        /// otherwise from the parent's current context.
        /// </summary>
        class SubContext : IInputModeContext, ICanvasContext, IContextLookup
        {
            readonly IInputMode parent;
            readonly IContextLookup lookup;

            internal SubContext(IInputMode parent, IContextLookup lookup)
            {
                this.parent = parent;
                this.lookup = lookup;
            }

            #region IContextLookup Members

            public object Lookup(Type type)
            {
                // A given lookup answers alone. A null result from it is returned as is, with no
                // fallback to the parent's context or to the parent itself.
                if (lookup != null)
                {
                    return lookup.Lookup(type);
                }
                // Read on every call, so this follows whatever context the parent holds at that
                // moment.
                IInputModeContext context = parent.InputModeContext;
                if (context == null)
                {
                    return null;
                }
                object result = context.Lookup(type);
                if (result == null && type.IsInstanceOfType(parent))
                {
                    return parent;
                }
                return result;
            }

            #endregion

            #region ICanvasContext Members

            public IInputMode ParentInputMode
            {
                get
                {
                    return parent;
                }
            }

            public double Zoom { get { return CanvasControl.Zoom; } }
            public double HitTestRadius { get { return CanvasControl.CanvasContext.HitTestRadius; } }
            /// <summary>
            /// Requires the parent to have an input mode context when read. Zoom and HitTestRadius
            /// both go through this property.
            /// </summary>
            public CanvasControl CanvasControl { get { return parent.InputModeContext.CanvasControl; } }

            #endregion
        }

        /// <summary>
        /// Layers a lookup over another input mode context and takes the canvas, zoom and hit test
        /// radius from that context.
        /// </summary>
        class AggregatedContext : IInputModeContext, ICanvasContext, IContextLookup
        {
            readonly IInputMode parent;
            readonly IInputModeContext parentContext;
            readonly IContextLookup lookup;

            internal AggregatedContext(IInputMode parent, IInputModeContext parentContext, IContextLookup lookup)
            {
                this.parent = parent;
                this.parentContext = parentContext;
                this.lookup = lookup;
            }
            #region ICanvasContext Members

            public IInputMode ParentInputMode
            {
                get { return parent; }
            }

            public double Zoom { get { return CanvasControl.Zoom; } }
            public double HitTestRadius { get { return CanvasControl.CanvasContext.HitTestRadius; } }
            public CanvasControl CanvasControl { get { return parentContext.CanvasControl; } }

            #endregion

            #region IContextLookup Members

            public object Lookup(Type type)
            {
                // The lookup is queried before the parent context, so it must not be null.
                object val = lookup.Lookup(type);
                if (null != val)
                {
                    return val;
                }
                // Skips the parent context when it is the same object as the lookup, so that
                // object is not queried twice.
                if (!ReferenceEquals(lookup, parentContext))
                {
                    val = parentContext.Lookup(type);
                }
                // The parent input mode is the last fallback. It is used only when nothing else
                // yields a value and the requested type is one the parent implements.
                if (null == val && type.IsInstanceOfType(parent))
                {
                    return parent;
                }
                return val;
            }

            #endregion
        }

        /// <summary>
        /// A canvas context without a canvas, with a zoom of 1 and a hit test radius of 3.
        /// </summary>
        public static readonly ICanvasContext Default = CreateCanvasContext(null, 1d, 3d);

        /// <summary>
        /// Creates a new canvas context.
        /// </summary>
        /// <param name="canvas">The canvas of the context.</param>
        /// <param name="zoom">The zoom of the context.</param>
        /// <param name="hitTestRadius">The hit test radius of the context.</param>
        /// <returns>The new context.</returns>
        public static ICanvasContext CreateCanvasContext(CanvasControl canvas, double zoom = 0d, double hitTestRadius = -1d)
        {
            return new SimpleCanvasContext(canvas, zoom, hitTestRadius);
        }

        /// <summary>
        /// Creates a new input mode context for the given parent input mode.
        /// </summary>
        /// <param name="parent">The parent input mode of the new context.</param>
        /// <param name="lookup">The lookup to use. If null, lookups are delegated to the parent's context.</param>
        /// <returns>The new context.</returns>
        public static IInputModeContext ChildContext(IInputMode parent, IContextLookup lookup = null)
        {
            return new SubContext(parent, lookup);
        }

        /// <summary>
        /// Creates a new input mode context for the given parent input mode.
        /// </summary>
        /// <param name="parent">The parent input mode of the new context.</param>
        /// <param name="lookupCallback">A lookup callback to use for finding other context's objects.</param>
        /// <returns>The new context.</returns>
        public static IInputModeContext ChildContext(IInputMode parent, LookupCallback lookupCallback)
        {
            // Unlike the aggregated callback overload, this passes the parent to the callback
            // lookup as well.
            return new SubContext(parent, new CallbackLookup(lookupCallback, parent));
        }

        internal static IInputModeContext CreateChildContext(IInputMode parent)
        {
            // Passes no lookup, so every query is delegated to the parent's context.
            return ChildContext(parent);
        }

        /// <summary>
        /// Creates a new input mode context that combines a lookup with a parent context.
        /// </summary>
        /// <param name="parent">The parent input mode of the new context.</param>
        /// <param name="parentContext">The context that provides the canvas and further lookups.</param>
        /// <param name="lookup">The lookup that is queried first.</param>
        /// <returns>The new context.</returns>
        public static IInputModeContext AggregateWithContext(IInputMode parent, IInputModeContext parentContext, IContextLookup lookup)
        {
            return new AggregatedContext(parent, parentContext, lookup);
        }

        /// <summary>
        /// Creates a new input mode context that combines a lookup callback with a parent context.
        /// </summary>
        /// <param name="parent">The parent input mode of the new context.</param>
        /// <param name="parentContext">The context that provides the canvas and further lookups.</param>
        /// <param name="lookupCallback">A lookup callback that is queried first.</param>
        /// <returns>The new context.</returns>
        public static IInputModeContext AggregateWithContext(IInputMode parent, IInputModeContext parentContext, LookupCallback lookupCallback)
        {
            return new AggregatedContext(parent, parentContext, new CallbackLookup(lookupCallback));
        }

        /// <summary>
        /// Creates a new input mode context.
        /// </summary>
        /// <param name="canvas">The canvas to use.</param>
        /// <param name="parent">The parent input mode or null.</param>
        /// <param name="lookup">The lookup to use. If this is null, an empty lookup is used.</param>
        /// <returns>The new context.</returns>
        public static IInputModeContext CreateContext(CanvasControl canvas, IInputMode parent = null, IContextLookup lookup = null)
        {
            // A null lookup is swapped for the empty one, whose queries all yield null.
            return new SimpleInputModeContext(canvas, parent, lookup ?? Lookups.Empty);
        }

        /// <summary>
        /// An input mode context without canvas and parent input mode that yields null for all lookups.
        /// </summary>
        public static readonly IInputModeContext EmptyContext = new SimpleInputModeContext(null, null, Lookups.Empty);
    }
}
