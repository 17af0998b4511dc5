using System;
using System.Collections.Generic;
using System.Reflection;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.GraphML.Writer {
    /// <summary>
    /// Indicates that a concrete serializer should be used for serializing instances of the tagged type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property)]
    [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public class GraphMLSerializerAttribute : Attribute {
        /// <summary>
        /// Results are cached per tagged type, including null when there is no attribute or the
        /// serializer cannot be created, so a failed creation is not retried.
        /// </summary>
        internal static readonly Dictionary<Type, IItemSerializer> serializerCache = new Dictionary<Type, IItemSerializer>();
        private readonly Type serializerType;

        /// <summary>
        /// Creates an instance of GraphMLSerializerAttribute using the serializer type of the constructor argument.
        /// </summary>
        /// <param name="serializerType"></param>
        public GraphMLSerializerAttribute(Type serializerType) {
            this.serializerType = serializerType;
        }

        /// <summary>
        /// Gets the serializer type associated with this serializer attribute. The value is exactly the value passed in the constructor.
        /// </summary>
        public Type SerializerType {
            get { return serializerType; }
        }

        /// <summary>
        /// Looks up the serializer according to the GraphMLSerializerAttribute attached to <code>type</code>.
        /// </summary>
        /// <param name="type">The type to query the GraphMLSerializerAttribute for.</param>
        /// <returns>The serializer or <code>null</code>.</returns>
        [CanBeNull]
        internal static IItemSerializer GetSerializer([NotNull] Type type) {
            IItemSerializer serializer;
            if (!serializerCache.TryGetValue(type, out serializer)) {
                // A type without the attribute leaves the serializer null, and that null is cached
                // below.
                var attribute = AttributeLookup.a<GraphMLSerializerAttribute>(type);
                if (attribute != null) {
                    try {
                        Type serializerType = attribute.SerializerType;
                        // Any exception while creating the serializer is swallowed, so
                        // GetSerializer returns null instead of throwing for a bad serializer
                        // type.
                        serializer = TypeActivator.CreateInstance<IItemSerializer>(serializerType);
                    } catch {
                        // ignore potential exceptions
                    }
                }
                // Stored even when null, so each type pays the attribute lookup and creation cost
                // only once. Like the other caches, this dictionary has no locking.
                serializerCache[type] = serializer;
            }
            return serializer;
        }
    }
}
