using System;
using zaldaNia.Canvas.Model;

namespace zaldaNia.Support {
    /// <summary>
    /// Utility methods for handling global and local context lookups.
    /// </summary>
    /// <remarks>
    /// The lookup framework in jalsaTro is designed to resolve objects given a given type. The type is usually given by generic methods.
    /// </remarks>
    public static class Lookups {
        /// <summary>
        /// Retrieves an instance of the given subtype from the given lookup.
        /// </summary>
        public static T Get<T>(ILookupSource lookup) where T : class {
            // The "as" cast turns a result of the wrong type into null instead of throwing, so
            // callers must check for null.
            return lookup.Lookup(typeof(T)) as T;
        }

        /// <summary>
        /// Retrieves an instance of the given subtype from the given lookup or the specified fallback instance provider.
        /// </summary>
        public static T Get<T>(ILookupSource lookup, T fallback) where T : class {
            T value = lookup.Lookup(typeof(T)) as T;
            // The fallback is also used when the lookup returned an object that is not a T.
            return value ?? fallback;
        }

        /// <summary>
        /// Retrieves an instance of the given subtype from the given context lookup.
        /// </summary>
        public static T Get<T>(object context, ITypeLookup lookup) where T : class
        {
            return lookup.Lookup(context, typeof(T)) as T;
        }

        /// <summary>
        /// Retrieves an instance of the given subtype from the given context lookup or the fallback instance provider.
        /// </summary>
        public static T Get<T>(object context, ITypeLookup lookup, T fallback) where T : class
        {
            T value = lookup.Lookup(context, typeof(T)) as T;
            return value ?? fallback;
        }

        /// <summary>
        /// Gets a global, shared default lookup.
        /// </summary>
        public static ILookupSource Default {
            get { return defaultLookup; }
        }

        /// <summary>
        /// Create a lookup instance for a given subject and type.
        /// </summary>
        /// <remarks>
        /// The subject is only returned if exactly the given type is requested. If any other type
        /// is requested, nothing will be returned by the lookup.
        /// </remarks>
        /// <param name="subject">The subject of the lookup.</param>
        /// <param name="type">The type of the lookup. Must be assignable from the type of <paramref name="subject"/>.</param>
        public static ILookupSource Single(object subject, Type type) {
            // Matching is by exact type equality, so asking for a base type or an interface of the
            // subject returns null.
            return new Lookups.SingleLookup(subject, type);
        }

        /// <summary>
        /// Creates a lookup instance for the given subject based on the type the subject is statically typed to.
        /// </summary>
        /// <typeparam name="T">The statically typed subject type of the lookup instance being returned.</typeparam>
        /// <param name="subject">The subject of the lookup.</param>
        public static ILookupSource Single<T>(T subject) {
            // Uses the static type T, not the runtime type, so Single<object>(x) only answers
            // requests for object.
            return new Lookups.SingleLookup(subject, typeof(T));
        }

        /// <summary>
        /// Creates a context lookup fragment that returns objects of the given type and provides the given instance.
        /// </summary>
        /// <param name="type">The type to customize the instance for.</param>
        /// <param name="instance">The instance to provide for the given type.</param>
        /// <returns>An <see cref="ITypeLookup"/> instance to be used with this framework.</returns>
        public static IChainedLookup ForInstanceOfType(Type type, object instance)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }
            // A null instance is accepted and makes the fragment answer its type with null without
            // consulting the rest of the chain.
            if (instance != null && !type.IsInstanceOfType(instance))
            {
                throw new ArgumentOutOfRangeException("instance", instance, "Not of type " + type);
            }
            return new Lookups.InstanceLookup(type, instance);
        }

        /// <summary>
        /// Creates a context lookup fragment that returns the given instances given an appropriate lookup.
        /// </summary>
        /// <param name="lookup">The lookup instance to use to answer context lookup requests.</param>
        /// <returns>An <see cref="ITypeLookup"/> instance to be used with this framework.</returns>
        public static IChainedLookup ForLookup(ILookupSource lookup)
        {
            return new Lookups.LookupAdapter(lookup);
        }

        /// <summary>
        /// Returns a context lookup fragment that handles the specified callback.
        /// </summary>
        /// <param name="callback">The callback to use to provide objects on context lookup.</param>
        /// <returns>An instance to be used with this framework.</returns>
        public static IChainedLookup FromCallback(LookupHandler callback) {
            return new Lookups.CallbackLookup(callback);
        }
        
        /// <summary>
        /// Creates a lookup instance that tries to answer lookup requests using the <paramref name="additionalLookup"/> and if that 
        /// fails the lookup requests are mapped to <paramref name="basicLookup"/>.
        /// </summary>
        /// <param name="basicLookup">The lookup instance to fall back to if <paramref name="additionalLookup"/> can not handle the request.</param>
        /// <param name="additionalLookup">The lookup instance that interprets the request.</param>
        public static ILookupSource Wrapped(ILookupSource basicLookup, ILookupSource additionalLookup) {
            // The argument order is the reverse of the query order: additionalLookup is asked
            // first, basicLookup only when it returns null.
            return new Lookups.CompositeLookup(basicLookup, additionalLookup);
        }

        /// <summary>
        /// Creates a context lookup fragment which answers requests for the specified type with <c>null</c> whereas all other types
        /// are passed on further down the lookup chain.
        /// </summary>
        /// <param name="type">The type that should be 'hidden', i.e. for which no fragments located further down the chain will be invoked.</param>
        /// <returns>An instance to be used with this framework.</returns>
        public static IChainedLookup ForType(Type type) {
            // Unlike the other fragments, a match here stops the chain, so earlier links never see
            // requests for the hidden type.
            return new Lookups.TypeLookup(type);
        }

        /// <summary>
        /// Creates a context lookup fragment which answers requests for the specified target type with the result of the given factory
        /// if the context argument for that call is an instance of the source type.
        /// </summary>
        /// <typeparam name="TContext">The source type to generate something with.</typeparam>
        /// <typeparam name="TResult">The target type to generate something of.</typeparam>
        /// <param name="factory">The instance responsible for mapping the source instance to something of the target type.</param>
        /// <returns>An instance to be used with this framework.</returns>
        public static IChainedLookup FromFactory<TContext, TResult>(ContextResolver<TResult, TContext> factory) {
            // Only the factory is checked; the context type is tested later on each lookup, not
            // here.
            if (factory == null) {
                throw new ArgumentNullException("factory");
            }
            return new Lookups.FactoryLookup<TContext, TResult>(factory);
        }

        /// <summary>
        /// Creates a lookup instance that provides a lookup for a single instance.
        /// </summary>
        /// <param name="instance">The instance that shall be affected by the context.</param>
        /// <returns>An instance to be used with this framework.</returns>
        public static IChainedLookup ForObject(object instance) {
            return new Lookups.ObjectLookup(instance);
        }

        /// <summary>
        /// Creates a lookup instance that returns the given subject for every type the subject is an instance of.
        /// </summary>
        /// <param name="subject">The subject of the lookup.</param>
        public static ILookupSource Dynamic(object subject) {
            return new Lookups.DynamicLookup(subject);
        }

        public static readonly ILookupSource Empty = new Lookups.EmptyLookup();

        public static readonly ITypeLookup EmptyContextLookup = new Lookups.EmptyLookup();

        /// <summary>
        /// Every caller of Default shares this single map, so registrations made through it are
        /// visible everywhere.
        /// </summary>
        private static readonly ILookupSource defaultLookup = new TypeObjectMap();

        /// <summary>
        /// Lookup instance that answers all requests with <c>null</c>.
        /// </summary>
        class EmptyLookup : ILookupSource, ITypeLookup {
            public object Lookup(Type type) {
                return null;
            }
            public object Lookup(object item, Type type) {
                return null;
            }
        }

        /// <summary>
        /// Context lookup fragment suitable for lookup of special instances with respect to a context provided as an argument during lookup.
        /// </summary>
        internal class CallbackLookup : LookupLinkBase
        {
            readonly LookupHandler callback;

            /// <summary>
            /// Creates a new mutator using the given callback to lookup or generate instances.
            /// </summary>
            /// <param name="callback">The callback to use to lookup / generate instances.</param>
            public CallbackLookup(LookupHandler callback)
            {
                this.callback = callback;
            }

            /// <inheritdoc />
            public override object Lookup(object item, Type type)
            {
                object result = callback(item, type);
                // A null from the callback falls through to the next link, so a callback cannot
                // hide a type by returning null; ForType is for that.
                return result ?? base.Lookup(item, type);
            }
        }

        /// <summary>
        /// Context lookup fragment that provides instances to be used with
        /// other parts of the framework.
        /// </summary>
        /// <typeparam name="T0">The source type of the given generic instance.</typeparam>
        /// <typeparam name="T1">The target type of the given generic instance.</typeparam>
        class FactoryLookup<T0, T1> : IChainedLookup {
            private readonly ContextResolver<T1, T0> factory;
            private ITypeLookup next;

            /// <summary>
            /// Creates a new mutator using the given callback to lookup or generate instances.
            /// </summary>
            /// <param name="factory">The callback to use to lookup / generate instances.</param>
            internal FactoryLookup(ContextResolver<T1, T0> factory)
            {
                this.factory = factory;
            }

            /// <inheritdoc />
            public void SetNext(ITypeLookup next) {
                this.next = next;
            }

            /// <inheritdoc />
            public object Lookup(object item, Type type) {
                // Requires exact type equality for the requested type but only an instance check
                // for the item, so subclasses of T0 also match.
                if (type == typeof(T1) && item is T0) {
                    // The factory's result is returned even when null, which ends the chain for
                    // this type.
                    return factory((T0)item);
                }
                if (next != null) {
                    return next.Lookup(item, type);
                }
                return null;
            }
        }

        /// <summary>
        /// Context lookup fragment suitable for hiding or filtering certain types away in subsequent lookups.
        /// </summary>
        class TypeLookup : IChainedLookup {
            readonly Type hiddenType;
            ITypeLookup next;

            /// <summary>
            /// Creates a new fragment that hides the given type.
            /// </summary>
            /// <param name="type">The type to hide.</param>
            public TypeLookup(Type type) {
                this.hiddenType = type;
            }

            /// <inheritdoc />
            public void SetNext(ITypeLookup next) {
                this.next = next;
            }

            /// <inheritdoc />
            public object Lookup(object item, Type type) {
                // Returns null even when no next link is set, so hiding works at any position in
                // the chain.
                if (type == this.hiddenType) {
                    return null;
                }
                if (next != null) {
                    return next.Lookup(item, type);
                }
                return null;
            }
        }

        /// <summary>
        /// Context lookup fragment suitable for providing objects with respect to being customized to work with a certain object.
        /// </summary>
        class InstanceLookup : IChainedLookup {
            private readonly Type type;
            private readonly object instance;
            private ITypeLookup next;

            /// <summary>
            /// Creates a new mutator using the given type and providing the specified instance if encountered.
            /// </summary>
            /// <param name="type">The type of the lookup.</param>
            /// <param name="instance">The instance to provide if this lookup matches.</param>
            public InstanceLookup(Type type, object instance) {
                this.type = type;
                this.instance = instance;
            }

            /// <inheritdoc />
            public void SetNext(ITypeLookup next) {
                this.next = next;
            }

            /// <inheritdoc />
            public object Lookup(object item, Type type) {
                if (type == this.type) {
                    // Returned even when null, which shadows every later link for this exact type.
                    return this.instance;
                }
                if (this.next != null) {
                    return this.next.Lookup(item, type);
                }
                return null;
            }
        }

        /// <summary>
        /// Context lookup fragment which returns instances that are assignment compatible with the specified type.
        /// </summary>
        class ObjectLookup : IChainedLookup {
            private readonly object instance;
            private ITypeLookup next;

            /// <summary>
            /// Creates a new fragment that provides the given instance.
            /// </summary>
            /// <param name="instance">The instance to lookup dynamically.</param>
            public ObjectLookup(object instance) {
                this.instance = instance;
            }

            /// <inheritdoc />
            public void SetNext(ITypeLookup next) {
                this.next = next;
            }

            /// <inheritdoc />
            public object Lookup(object item, Type type) {
                // IsInstanceOfType is false for a null instance, so a null subject never matches
                // and every request passes on.
                if (type.IsInstanceOfType(this.instance)) {
                    return this.instance;
                }
                if (this.next != null) {
                    return this.next.Lookup(item, type);
                }
                return null;
            }
        }

        /// <summary>
        /// Context lookup fragment that answers with the results of the given lookup.
        /// </summary>
        class LookupAdapter : IChainedLookup {
            private readonly ILookupSource lookup;
            ITypeLookup next;

            /// <summary>
            /// Creates a new instance using the given callback to lookup instances for local lookups.
            /// </summary>
            /// <param name="lookup">The lookup to use to answer requests.</param>
            public LookupAdapter(ILookupSource lookup) {
                this.lookup = lookup;
            }

            /// <inheritdoc />
            public void SetNext(ITypeLookup next) {
                this.next = next;
            }

            /// <inheritdoc />
            public object Lookup(object item, Type type) {
                // The item is not passed on; the wrapped lookup answers only by type.
                object result = lookup.Lookup(type);
                if (result != null) {
                    return result;
                }
                if (next != null) {
                    return next.Lookup(item, type);
                }
                return null;
            }
        }

        /// <summary>
        /// Lookup instance that maps lookup calls to the wrapped basic lookup if the specified additional lookup can't answer the request.
        /// </summary>
        class CompositeLookup : ILookupSource
        {
            readonly ILookupSource basicLookup;
            readonly ILookupSource additionalLookup;

            /// <summary>
            /// Creates a new instance for the given <paramref name="basicLookup"/> and <paramref name="additionalLookup"/>.
            /// </summary>
            /// <param name="basicLookup">The default lookup instance.</param>
            /// <param name="additionalLookup">The custom lookup instance.</param>
            public CompositeLookup(ILookupSource basicLookup, ILookupSource additionalLookup)
            {
                this.basicLookup = basicLookup;
                this.additionalLookup = additionalLookup;
            }

            /// <inheritdoc />
            public object Lookup(Type type)
            {
                // A null from additionalLookup cannot be told apart from "unknown", so it never
                // masks basicLookup.
                var value = this.additionalLookup.Lookup(type);
                if (value == null)
                {
                    value = this.basicLookup.Lookup(type);
                }
                return value;
            }
        }

        /// <summary>
        /// Lookup instance that evaluates object / type pairs.
        /// </summary>
        class SingleLookup : ILookupSource {
            private readonly Type type;
            private readonly object subject;

            public SingleLookup(object subject, Type type) {
                this.subject = subject;
                this.type = type;

                // The fields are assigned before this check, but the object is discarded if the
                // check throws; a null subject always fails it.
                if (!type.IsInstanceOfType(subject)) {
                    throw new ArgumentException("subject must be assignable to type");
                }
            }

            public object Lookup(Type type) {
                if (type == this.type) {
                    return this.subject;
                } 
                
                return null;
            }
        }

        /// <summary>
        /// Lookup instance that returns the subject for every type the subject is an instance of.
        /// </summary>
        class DynamicLookup : ILookupSource {
            readonly object subject;

            /// <summary>
            /// Creates a new lookup instance for the given instance.
            /// </summary>
            /// <param name="instance">The instance to reduce to its actual type during lookup.</param>
            internal DynamicLookup(object instance) {
                this.subject = instance;
            }

            object ILookupSource.Lookup(Type type)
            {
                // Matches base classes and interfaces too; a null subject never matches.
                return type.IsInstanceOfType(this.subject) ? this.subject : null;
            }
        }
    }
}
