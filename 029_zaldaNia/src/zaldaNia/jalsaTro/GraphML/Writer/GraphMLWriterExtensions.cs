#pragma warning disable 1591 // Missing XML comment for publicly visible type or member '{0}'
using zaldaNia.Support;
using zaldaNia.Support.Annotations;
using xaml = zaldaNia.jalsaTro.GraphML.Xaml;
namespace zaldaNia.jalsaTro.GraphML.Writer {
    /// <summary>
    /// Extension methods for <see cref="IWriteContext"/>.
    /// </summary>
    public static class GraphMLWriterExtensions {
        /// <summary>
        /// Serializes the given item in the context.
        /// </summary>
        /// <param name="context">The context in which serialization is performed.</param>
        /// <param name="item">The item to serialize.</param>
        public static void Serialize<T>([NotNull] this IWriteContext context, T item) {
            // The item currently being serialized is read back from the context to decide whether
            // a nested child context is needed.
            object currentItem = context.GetContextValue<object>(SerializationProperties.CurrentSerializedItem);
            // Only a different item gets its own child context; serializing the current item again
            // reuses the caller's context unchanged.
            if (currentItem != null && !currentItem.Equals(item)) {
                var childContext = new ChildWriteContext(context);
                // A nested item starts with automatic sharing instead of inheriting the parent's
                // sharing setting.
                childContext.SetKeyed(SerializationProperties.SharedCurrentObject, xaml.GraphMLSharingMode.Auto);
                // The child context records the nested item as current, so a further call with
                // that same item takes the plain path below.
                childContext.SetKeyed<object>(SerializationProperties.CurrentSerializedItem, item);
                context.Serialize(childContext, item);
            } else {
                context.Serialize(context, item);
            }
        }
        /// <summary>
        /// Serializes the given item in the context assuming the specified type.
        /// </summary>
        /// <param name="context">The context in which serialization is performed.</param>
        /// <param name="item">The item to serialize.</param>
        /// <param name="t">The type to serialize the item as.</param>
        public static void Serialize([NotNull] this IWriteContext context, [CanBeNull] object item, [NotNull] System.Type t) {
            // The reflection invoker lets a runtime Type pick the generic overload, so the item is
            // serialized as t rather than as its own runtime type.
            new SerializeInvoker(context).InvokeM1(t, item);
        }
        /// <summary>
        /// Overrides the default serialization behavior and replaces the node for the current object with the provided substitute object.
        /// </summary>
        /// <param name="replacement">The replacement object to serialize in place of the original object.</param>
        public static void SerializeReplacement<T>([NotNull] this IWriteContext context, [CanBeNull] object originalItem, T replacement) {
            var safeContext = new ChildWriteContext(context);
            // The pair keeps the original item next to its replacement, so code reading the child
            // context can still reach the object being substituted.
            safeContext.SetKeyed(SerializationProperties.WrappedObject, new System.Collections.Generic.KeyValuePair<object, object>(originalItem, replacement));
            context.Serialize(safeContext, replacement);
        }
        /// <summary>
        /// Returns the current object of the context as <typeparamref name="T"/>.
        /// </summary>
        public static T GetCurrentObject<T>([NotNull] this IWriteContext context) {
            // An unchecked cast, so a current object of another type throws InvalidCastException.
            return (T)context.CurrentObject;
        }

        private sealed class SerializeInvoker : GenericMethodInvoker<object, object> {
            private readonly IWriteContext context;
            internal SerializeInvoker(IWriteContext context) {
                this.context = context;
            }
            public override object M1<T>(object args) {
                // The cast throws for a non-null item of an unrelated type; a null item casts only
                // when T is a reference or nullable type.
                Serialize<T>(context, (T)args);
                return null;
            }
        }
    }
}
#pragma warning restore 1591 // Missing XML comment for publicly visible type or member '{0}'
