namespace zxGs
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Windows.Markup;

    /// <summary>
    /// Adapts a TypeConverter to the ValueSerializer API. The capability checks ignore the value
    /// and ask only whether the converter handles strings.
    /// </summary>
    internal class TypeConverterValueSerializer : ValueSerializer
    {
        /// <summary>
        /// The type converter used for dealing with the unknown type.
        /// </summary>
        private readonly TypeConverter converter;

        public TypeConverterValueSerializer(TypeConverter converter)
        {
            this.converter = converter;
        }

        /// <summary>
        /// Returns whether the value can be converted into a string.
        /// </summary>
        public override bool CanConvertToString(object? value, IValueSerializerContext context)
        {
            return converter.CanConvertTo(context, typeof(string));
        }

        /// <summary>
        /// Returns whether the value can be converted from a string.
        /// </summary>
        public override bool CanConvertFromString(string value, IValueSerializerContext context)
        {
            return converter.CanConvertFrom(context, typeof(string));
        }

        /// <summary>
        /// Returns the value converted to a string
        /// </summary>
        public override string ConvertToString(object? value, IValueSerializerContext context)
        {
            // This TypeConverter overload converts with the invariant culture.
            return converter.ConvertToString(context, CultureInfo.InvariantCulture, value)!;
        }

        /// <summary>
        /// Returns the value based on the string
        /// </summary>
        public override object ConvertFromString(string value, IValueSerializerContext context)
        {
            // The result may be null even though the signature promises an object.
            return converter.ConvertFromString(context, CultureInfo.InvariantCulture, value)!;
        }
    }
    /// <summary>
    /// Basic implementation of <see cref="IValueSerializerContext"/> used when writing.
    /// </summary>
    public class TypeDescriptorContext : IValueSerializerContext, vxfS
    {
        /// <summary>
        /// The nested context of the type descriptor.
        /// </summary>
        private IValueSerializerContext? nestedContext;
        /// <summary>
        /// Returns the context.
        /// </summary>
        private readonly exai writeContext;
        /// <summary>
        /// Returns the property descriptor.
        /// </summary>
        private System.ComponentModel.PropertyDescriptor? propertyDescriptor;
        /// <summary>
        /// Stores the value indicating whether the the nested context has already been resolved.
        /// </summary>
        private bool nestedContextResolved;
        /// <summary>
        /// Returns the instance.
        /// </summary>
        private object? instance;
        /// <summary>
        /// Returns the container.
        /// </summary>
        private IContainer? container;
        /// <summary>
        /// Initializes a new instance of the <see cref="TypeDescriptorContext"/> class.
        /// </summary>
        public TypeDescriptorContext([DisallowNull] exai context)
        {
            writeContext = context;
        }

        /// <summary>
        /// Gets the service.
        /// </summary>
        [return: MaybeNull]
        public virtual object GetService([DisallowNull] Type serviceType)
        {
            // The write context itself is answered before any lookup, so serializers can always
            // reach it.
            if (serviceType == typeof(exai))
            {
                return writeContext;
            }

            // This is the same object that GetPrefix records prefixes in.
            if (serviceType == typeof(xxav))
            {
                return writeContext.o0Lm.Q0yb;
            }

            object service;
            // Services registered on the write context take precedence over the built-in
            // IUriContext and over the nested context.
            if ((service = writeContext.Lookup(serviceType)) != null)
            {
                return service;
            }

            if (serviceType == typeof(IUriContext))
            {
                string baseUri;
                // Only null skips this branch. The stored string must be an absolute URI, or new
                // Uri throws.
                if ((baseUri = writeContext.i0Ln<string>(kxfZ.Wxfk)) != null)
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
        /// Returns the value serializer for the type.
        /// </summary>
        public virtual ValueSerializer? GetValueSerializerFor(Type type)
        {
            ValueSerializer? serializer = this.GetNestedContext()?.GetValueSerializerFor(type);
            // Unlike the reading context, writing requires conversion both to and from string. The
            // converter comes from TypeDescriptor, not from a context service.
            if (serializer is null && type != typeof(string))
            {
                TypeConverter converter = TypeDescriptor.GetConverter(type);
                if (converter.CanConvertTo(typeof(string)) && converter.CanConvertFrom(typeof(string)))
                {
                    return new TypeConverterValueSerializer(converter);
                }
            }
            return serializer;
        }

        /// <summary>
        /// Returns the nested context, resolving it on first use.
        /// </summary>
        private IValueSerializerContext? GetNestedContext()
        {
            // The factory runs at most once, and a null result is cached too. Instance, Container
            // and PropertyDescriptor must be set before the first request.
            if (!nestedContextResolved)
            {
                E3h9 factory;

                if ((factory = writeContext.i0Ln<E3h9>(kxfZ.WxfY)) != null)
                {
                    nestedContext = factory(Instance!, Container!, PropertyDescriptor!);
                }

                nestedContextResolved = true;
            }

            return nestedContext;
        }

        /// <summary>
        /// Gets the container.
        /// </summary>
        public IContainer? Container
        {
            get { return container; }
            internal set { container = value; }
        }

        /// <summary>
        /// Gets the instance.
        /// </summary>
        public object? Instance
        {
            get { return instance; }
            internal set { instance = value; }
        }

        /// <summary>
        /// Gets the property descriptor.
        /// </summary>
        public PropertyDescriptor? PropertyDescriptor
        {
            get { return propertyDescriptor; }
            internal set { propertyDescriptor = value; }
        }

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
        /// Returns the value serializer for the type or properties type.
        /// </summary>
        public virtual ValueSerializer? GetValueSerializerFor(PropertyDescriptor property)
        {
            return this.GetNestedContext()?.GetValueSerializerFor(property);
        }

        /// <summary>
        /// Gets or sets the owner of this context.
        /// </summary>
        [MaybeNull]
        public object? Owner
        {
            get => owner;
            set => owner = value;
        }
        private object? owner;

        #region Implementation of IValueSerializerContextOwner

        /// <summary>Returns the associated owner/parent.</summary>
        /// <returns>The associated owner/parent.</returns>
        object? vxfS.a()
        {
            return Owner;
        }

        #endregion
    }

    /// <summary>
    /// Holds the base address handed to markup extensions through IUriContext.
    /// </summary>
    internal class UriContext : IUriContext
    {
        private Uri? baseUri;
        public Uri? BaseUri
        {
            get => baseUri;
            set => baseUri = value;
        }
    }
}
