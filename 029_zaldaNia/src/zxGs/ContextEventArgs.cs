using System;
using System.Windows;
using zaldaNia.Annotations;

namespace zxGs
{
    /// <summary>
    /// Routed event arguments that carry a context.
    /// </summary>
    public class ContextEventArgs : RoutedEventArgs
    {
        [Fxfb]
        private BxAn context;

        /// <summary>
        /// Creates a new instance.
        /// </summary>
        /// <param name="routedEvent"></param>
        /// <param name="source"></param>
        /// <param name="context"></param>
        public ContextEventArgs([Fxfb] RoutedEvent routedEvent, [CanBeNull] object source, [Fxfb] BxAn context) : base(routedEvent, source)
        {
            // The context is never null; both the constructor and the setter reject null.
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            this.context = context;
        }

        /// <summary>
        /// Gets or sets the context.
        /// </summary>
        [Fxfb]
        public BxAn Context
        {
            get {
                return context;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException();
                }

                context = value;
            }
        }
    }
}
