using System;
using System.Collections.Concurrent;
using System.Threading;

namespace zxGs
{
    /// <summary>
    /// Utility class that stores values in async-local slots by context key.
    /// </summary>
    internal static class AsyncLocalValues
    {
        /// <summary>
        /// Concurrent dictionary to store async locals.
        /// </summary>
        private static ConcurrentDictionary<String, AsyncLocal<Object>> locals = new ConcurrentDictionary<String, AsyncLocal<Object>>();

        /// <summary>
        /// Sets the value for a particular context key.
        /// </summary>
        /// <param name="key">context key.</param>
        /// <param name="value">value for context key</param>
        public static void SetValue(String key, Object value)
        {
            // Slots are created lazily and shared per key; the stored value flows with the async
            // context, so separate tasks see their own values.
            locals.GetOrAdd(key, (_a) => new AsyncLocal<Object>()).Value = value;
        }

        /// <summary>
        /// Gets the value for a particular context key.
        /// </summary>
        /// <param name="key">context key.</param>
        /// <returns>The stored value, or null if there is none.</returns>
        public static Object GetValue(String key)
        {
            AsyncLocal<Object> alo;
            Boolean isExist = locals.TryGetValue(key, out alo);
            // A key that was never set or has been removed gives null.
            return isExist ? alo.Value : null;
        }

        /// <summary>
        /// Removes the value holder for a context key.
        /// </summary>
        /// <param name="key">context key.</param>
        public static void Remove(String key)
        {
            // Removing the slot drops the value for every context that reads this key afterwards,
            // and a later SetValue starts a new, empty slot.
            locals.TryRemove(key, out _);
        }
    }
}
