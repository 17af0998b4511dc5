namespace zxGs
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows.Markup;

    /// <summary>
    /// Basic implementation of <see cref="IValueSerializerContext"/>
    /// </summary>
    public class TypeSerializerContext : IValueSerializerContext, vxfS
    {
        /// <summary>
        /// The nested context of the type descriptor.
        /// </summary>
        private IValueSerializerContext nestedContext;
        /// <summary>
        /// Returns the context.
        /// </summary>
        private readonly YxaD parseContext;
        /// <summary>
        /// Stores the value indicating whether the the nested context has already been resolved.
        /// </summary>
        private bool nestedContextResolved;
        /// <summary>
        /// Initializes a new instance of the <see cref="TypeSerializerContext"/> class.
        /// </summary>
        public TypeSerializerContext([DisallowNull] YxaD context)
        {
            parseContext = context;
        }

        /// <summary>
        /// Gets the service.
        /// </summary>
        [return: System.Diagnostics.CodeAnalysis.MaybeNull]
        public virtual object GetService([DisallowNull] Type serviceType)
        {
            // The parse context itself is answered before any lookup, so markup extensions can
            // always reach it.
            if (serviceType == typeof(YxaD))
            {
                return parseContext;
            }

            object service;
            // Services registered on the parse context take precedence over the built-in
            // IUriContext and over the nested context.
            if ((service = parseContext.Lookup(serviceType)) != null)
            {
                return service;
            }

            if (serviceType == typeof(IUriContext))
            {
                // A base URI is supplied only when a non-empty one was stored. Otherwise the
                // request falls through to the nested context. The stored string must be an
                // absolute URI, or new Uri throws.
                string baseUri = parseContext.C0y8<string>(kxfZ.Wxfk);
                if (!string.IsNullOrEmpty(baseUri))
                {
                    UriContext uriContext = new UriContext();
                    uriContext.BaseUri = new Uri(baseUri);
                    return uriContext;
                }
            }

            // Anything not handled here is delegated. Without a nested context the result is null.
            if (this.GetNestedContext() != null)
            {
                return GetNestedContext().GetService(serviceType);
            }

            return null;
        }

        /// <summary>
        /// Returns the nested context, resolving it on first use.
        /// </summary>
        private IValueSerializerContext GetNestedContext()
        {
            // The factory runs at most once, and a null result is cached too. Instance, Container
            // and PropertyDescriptor are read at that moment, so they must be set before the first
            // service or serializer request.
            if (!nestedContextResolved)
            {
                E3h9 factory;
                if ((factory = parseContext.C0y8<E3h9>(kxfZ.WxfY)) != null)
                {
                    nestedContext = factory(Instance!, Container!, PropertyDescriptor!);
                }

                nestedContextResolved = true;
            }

            return nestedContext;
        }

        /// <summary>
        /// Returns the value serializer for the type
        /// </summary>
        public virtual ValueSerializer GetValueSerializerFor(Type type)
        {
            ValueSerializer? value = this.GetNestedContext()?.GetValueSerializerFor(type);
            // A type converter is tried only when the nested context offers no serializer. Strings
            // are excluded because they need no conversion. Reading only requires conversion from
            // string.
            if (value is null && type != typeof(string) && parseContext != null)
            {
                TypeConverter converter = PxaH.ixa1<fVP9>(parseContext).sVPQ(type).d();
                if (converter.CanConvertFrom(this, typeof(string)))
                {
                    return new TypeConverterValueSerializer(converter);
                }
            }

            return value;
        }

        /// <summary>
        /// Gets the container.
        /// </summary>
        public IContainer? Container
        {
            get { return container; }
            internal set { container = value; }
        }

        private IContainer? container;
        /// <summary>
        /// Gets the instance.
        /// </summary>
        public object? Instance
        {
            get { return instance; }
            internal set { instance = value; }
        }

        private object? instance;
        /// <summary>
        /// Gets the property descriptor.
        /// </summary>
        public PropertyDescriptor? PropertyDescriptor
        {
            get { return propertyDescriptor; }
            internal set { propertyDescriptor = value; }
        }

        private PropertyDescriptor? propertyDescriptor;

        /// <summary>
        /// Called before a component's value is getting changed.
        /// </summary>
        /// <returns>False if the component may not be changed.</returns>
        public bool OnComponentChanging()
        {
            return true;
        }

        /// <summary>
        /// Called before a component's value is getting changed
        /// </summary>
        public void OnComponentChanged()
        {
        }

        /// <summary>
        /// Returns the value serializer for the type or properties type
        /// </summary>
        public virtual ValueSerializer? GetValueSerializerFor(PropertyDescriptor property)
        {
            return this.GetNestedContext()?.GetValueSerializerFor(property);
        }

        /// <summary>
        /// Gets or sets the owner of this context
        /// </summary>
        [System.Diagnostics.CodeAnalysis.MaybeNull]
        public object? Owner
        {
            get => owner;
            set => owner = value;
        }
        private object? owner;

        /// <summary>Returns the associated owner/parent.</summary>
        /// <returns>The associated owner/parent.</returns>
        object? vxfS.a()
        {
            return Owner;
        }
    }
}
