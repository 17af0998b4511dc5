/*
 * Adapts a YGraphMLContext to IServiceProvider. A request for the YGraphMLContext type returns the
 * wrapped context itself, even when it is null. Any other type returns null without a context, and
 * otherwise whatever the context's Lookup returns.
 */
using System;

namespace zxGs
{
    /// <summary>
    /// Provides the services of a <see cref="YGraphMLContext"/>.
    /// </summary>
    internal sealed class ContextServiceProvider : IServiceProvider
    {
        private readonly YGraphMLContext context;

        public ContextServiceProvider([CanBeNull] YGraphMLContext context)
        {
            this.context = context;
        }

        public object GetService(Type serviceType)
        {
            if (serviceType == typeof(YGraphMLContext))
            {
                return context;
            }
            if (context == null)
            {
                return null;
            }
            return context.Lookup(serviceType);
        }
    }
} /* End of File */
