using System.Collections.Generic;
using System.Windows;
using zaldaNia.Utils;
#nullable enable

namespace zxGs
{
    /// <summary>
    /// A converter that creates a set of values for a given object of source type <typeparamref name="TSource"/>.
    /// </summary>
    /// <typeparam name="TSource">The type of the source to get the arbitrary values from.</typeparam>
    public class PropertyValueFactory<TSource>
    {
        /// <summary>
        /// Registers a provider for the values of the specified property.
        /// </summary>
        /// <typeparam name="TResult">The type to provide for the property.</typeparam>
        /// <param name="propertyName">The name of the property to provide values for.</param>
        /// <param name="provider">The provider delegate to create a value of type <typeparamref name="TResult"/> from <typeparamref name="TSource"/>.</param>
        public void AddProvider<TResult>([Fxfb] string propertyName, [Fxfb] N3vZ<TSource, TResult> provider)
        {
            // Registering the same name again replaces the earlier provider, so only the last
            // registration for a name is applied.
            providers[propertyName] = provider;
        }

        /// <summary>
        /// Sets properties of a target according to this factory.
        /// </summary>
        /// <param name="target">The object to set the properties on.</param>
        /// <param name="dataItem">The data used to create the values from.</param>
        /// <remarks>
        /// Only writable public properties of the target's type are set, and only if the created value
        /// is not <see langword="null"/> and matches the property's type.
        /// </remarks>
        protected internal virtual void ApplyProperties([Fxfb] object target, [Fxfb] TSource dataItem)
        {
            foreach (var kvp in providers)
            {
                var result = J3vK.z3vj(kvp.Value, dataItem);
                // A null result is never written, so a provider cannot clear a property.
                if (result == null)
                {
                    continue;
                }
                // The lookup is by exact, case-sensitive name on the runtime type of the target,
                // so names with no matching public property are skipped silently.
                var property = target.GetType().GetProperty(kvp.Key);
                if (property == null || !property.CanWrite)
                {
                    continue;
                }
                // A result of the wrong type is skipped here so that SetValue never throws a type
                // mismatch.
                if (!property.PropertyType.IsInstanceOfType(result))
                {
                    continue;
                }
                property.SetValue(target, result, null);
            }
        }

        /// <summary>
        /// Values are kept as object because each provider may have a different result type.
        /// </summary>
        private readonly IDictionary<string, object> providers = new Dictionary<string, object>();
    }

}
