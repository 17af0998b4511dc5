using System;
using System.Windows;
using zaldaNia.Canvas.Drawing;

namespace zaldaNia.Canvas
{
    /// <summary>
    /// A specialized routed event which provides information about the currently
    /// active <see cref="zaldaNia.Canvas.Drawing.IPaintContext"/>
    /// </summary>    
    public class DrawingContextEventArgs : RoutedEventArgs
    {
        private IPaintContext context;

        /// <summary>
        /// Creates a new instance.
        /// </summary>
        /// <param name="routedEvent">the event to raised.</param>
        /// <param name="source">the source</param>
        /// <param name="context">the active context</param>
        public DrawingContextEventArgs(RoutedEvent routedEvent,  object source, IPaintContext context)
            : base(routedEvent, source)
        {
            // The context is required from construction on, so Context never returns null.
            if (context == null) throw new ArgumentNullException("context");
            this.context = context;
        }

        /// <summary>
        /// Returns the currently active <see cref="zaldaNia.Canvas.Drawing.IPaintContext"/>
        /// </summary>
        public IPaintContext Context
        {

            get { return context; } 
            set
            {
                // The setter keeps the same rule as the constructor: a context can be replaced but
                // never cleared.
                if (value == null) throw new ArgumentNullException();
                context = value;
            }
        }
    }
}
