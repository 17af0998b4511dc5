using System;
using System.Collections.Generic;
using System.Linq;
using zaldaNia.Canvas.Model;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Model;
using zaldaNia.Support;

namespace zaldaNia.jalsaTro.UI.Model
{
    /// <summary>
    /// Helpers that create maps, register them under a tag in an ITagRegistry, and return them for
    /// direct use.
    /// </summary>
    public static class TagRegistryExtensions
    {
        /// <summary>
        /// Creates a <see cref="WeakKeyMap{K,V}"/> with the given tag in this registry.
        /// This method is equiavelnt to
        /// <code>
        /// WeakKeyMap&lt;K,V&gt; m = new WeakKeyMap&lt;K,V&gt;();
        /// registry.SetMapper(tag, m);
        /// return m;
        /// </code>
        /// </summary>
        /// <remarks>
        /// This is a convenience method since a <see cref="WeakKeyMap{K,V}"/> provides a writable indexer
        /// and hence the new mapper instance can directly be initialized.
        /// <code>
        /// <see cref="ITagRegistry"/> registry = ...;
        /// <see cref="WeakKeyMap{K,V}"/> mapper = registry.CreateMapper&lt;<see cref="zaldaNia.Canvas.Model.IModelItem"/>, Color&gt;(MyTag);
        /// mapper[node] = Colors.Blue;
        /// mapper[edge] = Colors.Red;
        /// </code>
        /// </remarks>
        /// <typeparam name="K">The <see cref="System.Type"/> of the keys for the mapper.</typeparam>
        /// <typeparam name="V">The <see cref="System.Type"/> of the values that are assigned to the keys in the mapper.</typeparam>
        /// <param name="tag">The tag by which the new mapper is registered and can be retrieved.</param>
        /// <returns>A new <see cref="WeakKeyMap{K,V}"/> that is associated with the given tag.</returns>
        [NotNull]
        public static zaldaNia.Canvas.Model.WeakKeyMap<K, V> CreateMapper<K, V>([NotNull] this ITagRegistry registry, [NotNull] object tag)
        {
            // Registering under an existing tag goes through SetMapper, so whether the old map is
            // replaced depends on the registry.
            var m = new zaldaNia.Canvas.Model.WeakKeyMap<K, V>();
            registry.SetMapper(tag, m);
            return m;
        }

        /// <summary>
        /// Creates a <see cref="DefaultKeyMap{K,V}"/> with the given tag in this registry.
        /// This method is equiavelnt to
        /// <code>
        /// DefaultKeyMap&lt;K,V&gt; m = new DefaultKeyMap&lt;K,V&gt;();
        /// registry.SetMapper(tag, m);
        /// return m;
        /// </code>
        /// </summary>
        /// <remarks>
        /// This is a convenience method since a <see cref="DefaultKeyMap{K,V}"/> provides a writable indexer
        /// and hence the new mapper instance can directly be initialized.
        /// <code>
        /// <see cref="ITagRegistry"/> registry = ...;
        /// <see cref="DefaultKeyMap{K,V}"/> mapper = registry.CreateRemovableMapper&lt;<see cref="zaldaNia.Canvas.Model.IModelItem"/>, Color&gt;(MyTag);
        /// mapper[node] = Colors.Blue;
        /// mapper[edge] = Colors.Red;
        /// </code>
        /// </remarks>
        /// <typeparam name="K">The <see cref="System.Type"/> of the keys for the mapper.</typeparam>
        /// <typeparam name="V">The <see cref="System.Type"/> of the values that are assigned to the keys in the mapper.</typeparam>
        /// <param name="tag">The tag by which the new mapper is registered and can be retrieved.</param>
        /// <returns>A new <see cref="DefaultKeyMap{K,V}"/> that is associated with the given tag.</returns>
        [NotNull]
        public static zaldaNia.Canvas.Model.DefaultKeyMap<K, V> CreateRemovableMapper<K, V>([NotNull] this ITagRegistry registry, [NotNull] object tag)
        {
            var m = new zaldaNia.Canvas.Model.DefaultKeyMap<K, V>();
            registry.SetMapper(tag, m);
            return m;
        }

        /// <summary>
        /// Registers the given <see cref="zaldaNia.Canvas.Model.IRemovableMap{K,V}"/> with the give tag in this registry. 
        /// </summary>
        /// <param name="tag">The tag by which the new mapper is to be registered.</param>
        /// <param name="getter">The mapper delegate that implements the behaviors of the returned mapper's indexer.</param>
        /// <returns>A new <see cref="zaldaNia.Canvas.Model.IRemovableMap{K,V}"/> that is associated with the given tag and retrieves
        /// its values via the given mapper delegate.</returns>
        [NotNull]
        public static zaldaNia.Canvas.Model.IRemovableMap<K, V> SetMapper<K, V>([NotNull] this ITagRegistry registry, [NotNull] object tag, [NotNull] zaldaNia.Canvas.Model.KeyValueMapper<K,V> getter)
        {
            // The returned map only reads: writes and removals are ignored, and every read calls
            // the getter.
            var m = zaldaNia.Canvas.Model.MapperFactory.CreateDelegateMapper(getter);
            registry.SetMapper(tag, m);
            return m;
        }

        /// <summary>
        /// Registers the given constant <see cref="zaldaNia.Canvas.Model.IRemovableMap{K,V}"/> with the give tag in this registry. 
        /// </summary>
        /// <param name="tag">The tag by which the new mapper is to be registered.</param>
        /// <param name="constant">The constant value the new mapper should always return.</param>
        /// <returns>A new <see cref="zaldaNia.Canvas.Model.IRemovableMap{K,V}"/> that is associated with the given tag and always returns the given value.</returns>
        [NotNull]
        public static zaldaNia.Canvas.Model.IRemovableMap<K, V> SetConstantMapper<K, V>([NotNull] this ITagRegistry registry, [NotNull] object tag, V constant)
        {
            // Every key reads back the constant, and writes do not change it.
            var m = zaldaNia.Canvas.Model.MapperFactory.CreateConstantMapper<K, V>(constant);
            registry.SetMapper(tag, m);
            return m;
        }

        /// <summary>
        /// Returns an untyped <see cref="zaldaNia.Canvas.Model.IRemovableMap{K,V}"/> wrapper for the typed <see cref="zaldaNia.Canvas.Model.IRemovableMap{K, V}"/>
        /// with the given tag in this registry.
        /// </summary>
        /// <remarks>
        /// This wrapper will forward method invocations of its
        /// <see cref="zaldaNia.Canvas.Model.IRemovableMap{K,V}.RemoveValue"/> and
        /// ith indexer to the wrapped instance. If the given <see paramref="key"/> cannot be cast to the
        /// appropriate generic type, the <see cref="zaldaNia.Canvas.Model.IRemovableMap{K,V}.RemoveValue"/> is ignored
        /// and <see langword="null" /> will be returned from any attempt to query the mapped value for an invalid key.
        /// </remarks>
        [CanBeNull]
        public static zaldaNia.Canvas.Model.IRemovableMap<object, object> GetUntypedMapper([NotNull] this ITagRegistry registry, [NotNull] object tag)
        {
            // If the map was registered with object keys and values, it is returned directly with
            // no wrapper.
            var mapper = registry.GetMapper<object, object>(tag);
            if (mapper != null)
            {
                return mapper;
            }
            else
            {
                // Without metadata the key and value types cannot be known, so no wrapper can be
                // built.
                var metadata = registry.GetMetadata(tag);
                if (metadata == null)
                {
                    return null;
                }
                else
                {
                    // The wrapper is closed over the registered types at run time, because those
                    // types are known only as Type objects.
                    var types = new[] { metadata.KeyType,metadata.ValueType };
                    var makeGenericMethod = typeof(UntypedMapper<,>);

                    try
                    {
                        var constructor = makeGenericMethod.MakeGenericType(types).GetConstructor(new[] { typeof(ITagRegistry), typeof(object) });
                        // Reflection wraps a constructor failure, such as KeyNotFoundException
                        // when no typed map exists, in an exception that the catch below turns
                        // into null.
                        return constructor.Invoke(new object[]
                                                             {
                                                                 registry,
                                                                 tag
                                                             }) as zaldaNia.Canvas.Model.IRemovableMap<object, object>;
                    }
                    catch (Exception)
                    {
                        return null;
                    }
                }
            }
        }

        /// <summary>
        /// Adapts a typed map to object keys and values. A key or value of the wrong type becomes a
        /// no-op on write or removal, and a null on read.
        /// </summary>
        private class UntypedMapper<TKey,TValue>:zaldaNia.Canvas.Model.IRemovableMap<object, object>
        {
            private readonly zaldaNia.Canvas.Model.IRemovableMap<TKey, TValue> wrapped;
            public UntypedMapper(ITagRegistry registry, object tag)
            {
                // This fails early if there is no map for the tag with exactly these type
                // arguments.
                wrapped = registry.GetMapper<TKey, TValue>(tag);
                if (wrapped == null)
                {
                    throw new KeyNotFoundException("Key " + tag + " not in registry for type " + typeof (TKey) + "," + typeof (TValue));
                    
                }
            }

            public void RemoveValue(object key)
            {
                if (key is TKey)
                {
                    wrapped.RemoveValue((TKey) key);
                }
            }

            public object this[object key]
            {
                get
                {
                    // Null keys fail the "is" test, so they read as null even when the wrapped map
                    // could handle them.
                    if (key is TKey)
                    {
                        var key1 = (TKey) key;
                        return wrapped[key1];
                    }
                    return null;
                }
                set
                {
                    // Both the key and the value must have the right type. A null value is never
                    // written, because "is" is false for null.
                    if (key is TKey && value is TValue)
                    {
                        var key1 = (TKey) key;
                        var value1 = (TValue) value;
                        wrapped[key1] = value1;
                    }
                }
            }
        }
    }
}
